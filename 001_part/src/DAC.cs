/*
 * Gives the rest of the program one static entry point for database work and hands every call to a
 * single IDB object. The static constructor finds a type by its name string, creates one instance
 * of it and keeps that instance in a static field, and every public method then forwards its
 * arguments to it unchanged and returns its result. The Execute and FillDataSet overloads come in
 * three families, keyed by a connection object, a connection string or an open transaction. Within
 * each family there are variants for command text with IDataParameter objects, command text alone,
 * and a procedure name with bare values.
 */
using System;
using System.Data;


namespace SYVIZA.DB
{
	public class DAC
	{
		#region SqlDatabase
		
		/// <summary>
		/// Assembly-unqualified type name in which '+' marks SqlDAC as a type nested inside
		/// DBKernel; because no assembly is named, Type.GetType looks only in the calling assembly
		/// and the core library.
		/// </summary>
		private const string _DBType = "SYVIZA.DB.DBKernel+SqlDAC";

		#endregion SqlDatabase

		#region DBKernel+SqlDAC
		/// <summary>
		/// The one IDB instance behind every method; it is created once per application domain and
		/// shared by all callers and threads, and nothing here locks around it.
		/// </summary>
		private static IDB DBAccessParent;
		/// <summary>
		/// Type resolved from _DBType, kept after the instance is created.
		/// </summary>
		private static Type objtype;
		#endregion DBKernel+SqlDAC

		#region constructor
		
		/// <summary>
		/// Runs once, before the first use of any DAC member; if either step throws, the runtime
		/// wraps the error in a TypeInitializationException and every later access to DAC throws
		/// again for the life of the domain.
		/// </summary>
		static DAC()
		{
			// The first true makes a bad or unresolvable name throw instead of returning null, and
			// the second makes the name match case-insensitively.
			objtype = Type.GetType(_DBType, true, true); 
			// Needs a public parameterless constructor on the resolved type; the cast throws
			// InvalidCastException if that type does not implement IDB.
			DBAccessParent = (IDB) Activator.CreateInstance(objtype);
		}

		#endregion constructor

		#region DAC Functiones

		#region ExecuteScalar functiones
		
		/// <summary>
		/// Runs on a caller-supplied connection, so opening and closing it stay with the caller or
		/// the IDB implementation; params lets callers list parameters inline or pass none.
		/// </summary>
		public static object ExecuteScalar(IDbConnection Con, CommandType CmdType, string CmdText, params IDataParameter[]
CmdParam)
		{
			return DBAccessParent.ExecuteScalar(Con, CmdType, CmdText, CmdParam);

		} 

		public static object ExecuteScalar(IDbConnection Con, CommandType CmdType, string CmdText)
		{
			return DBAccessParent.ExecuteScalar(Con, CmdType, CmdText);

		} 
		
		/// <summary>
		/// Takes a procedure name and bare values rather than prepared IDataParameter objects; how
		/// the values are matched to the procedure's parameters is left to the IDB implementation.
		/// A call such as ExecuteScalar(con, "name") with no values binds here with an empty array.
		/// </summary>
		public static object ExecuteScalar(IDbConnection Con, string spName, params object[] paramvalue)
		{
			return DBAccessParent.ExecuteScalar(Con, spName, paramvalue);
		} 

		/// <summary>
		/// Unlike the connection-object overload, this parameter array is not params, so callers
		/// must build the array themselves.
		/// </summary>
		public static object ExecuteScalar(string ConnectionString, CommandType CmdType, string CmdText, IDataParameter[]
CmdParam)
		{
			return DBAccessParent.ExecuteScalar(ConnectionString, CmdType, CmdText, CmdParam);	

		} 

		public static object ExecuteScalar(string ConnectionString, string spName, params object[] paramValue)
		{
			return DBAccessParent.ExecuteScalar(ConnectionString, spName, paramValue);	

		} 

	
		public static object ExecuteScalar(string ConnectionString, CommandType CmdType, string CmdText)
		{
			return DBAccessParent.ExecuteScalar(ConnectionString, CmdType, CmdText);	

		} 		

		/// <summary>
		/// No connection argument is taken; the transaction is the only link to a connection in
		/// this family.
		/// </summary>
		public static object ExecuteScalar(IDbTransaction Trans, CommandType CmdType, string CmdText, IDataParameter[]
CmdParam)
		{
			return DBAccessParent.ExecuteScalar(Trans, CmdType, CmdText, CmdParam);

		} 

		public static object ExecuteScalar(IDbTransaction Trans, CommandType CmdType, string CmdText)
		{
			return DBAccessParent.ExecuteScalar(Trans, CmdType, CmdText);

		} 
		
		public static object ExecuteScalar(IDbTransaction Trans, string spName, params object[] paramValue)
		{
			return DBAccessParent.ExecuteScalar(Trans, spName, paramValue);
		} 
		

		#endregion ExecuteScalar functiones

		#region ExecuteNonQuery functiones
		
		/// <summary>
		/// Forwards the int that the IDB implementation returns, unchanged.
		/// </summary>
		public static int ExecuteNonQuery(IDbConnection Con, CommandType CmdType, string CmdText, params IDataParameter[]
CmdParam)
		{
			return DBAccessParent.ExecuteNonQuery(Con, CmdType, CmdText, CmdParam);

		} 

		public static int ExecuteNonQuery(IDbConnection Con, CommandType CmdType, string CmdText)
		{
			return DBAccessParent.ExecuteNonQuery(Con, CmdType, CmdText);

		} 
	
		public static int ExecuteNonQuery(IDbConnection Con, string spName, params object[] paramvalue)
		{
			return DBAccessParent.ExecuteNonQuery(Con, spName, paramvalue);
		} 

		public static int ExecuteNonQuery(string ConnectionString, CommandType CmdType, string CmdText, IDataParameter[]
CmdParam)
		{
			return DBAccessParent.ExecuteNonQuery(ConnectionString, CmdType, CmdText, CmdParam);
	
		} 

		public static int ExecuteNonQuery(string ConnectionString, string spName, params object[] paramValue)
		{
			return DBAccessParent.ExecuteNonQuery(ConnectionString, spName, paramValue);

		} 

		public static int ExecuteNonQuery(string ConnectionString, CommandType CmdType, string CmdText)
		{
			return DBAccessParent.ExecuteNonQuery(ConnectionString, CmdType, CmdText);
		} 

		public static int ExecuteNonQuery(IDbTransaction Trans, CommandType CmdType, string CmdText, IDataParameter[]
CmdParam)
		{
			return DBAccessParent.ExecuteNonQuery(Trans, CmdType, CmdText, CmdParam);

		} 

		public static int ExecuteNonQuery(IDbTransaction Trans, CommandType CmdType, string CmdText)
		{
			return DBAccessParent.ExecuteNonQuery(Trans, CmdType, CmdText);

		} 
	
		public static int ExecuteNonQuery(IDbTransaction Trans, string spName, params object[] paramValue)
		{
			return DBAccessParent.ExecuteNonQuery(Trans, spName, paramValue);
		} 
		
		#endregion ExecuteNonQuery functiones

		#region ExecuteReader functiones
		
		/// <summary>
		/// The reader comes straight back from the IDB instance; nothing in this class closes the
		/// reader or the connection it reads from.
		/// </summary>
		public static IDataReader ExecuteReader(IDbConnection Con, CommandType CmdType, string CmdText, params IDataParameter[]
CmdParam)
		{
			return DBAccessParent.ExecuteReader(Con, CmdType, CmdText, CmdParam);

		} 

		public static IDataReader ExecuteReader(IDbConnection Con, CommandType CmdType, string CmdText)
		{
			return DBAccessParent.ExecuteReader(Con, CmdType, CmdText);

		} 

		/// <summary>
		/// This connection-string variant takes params, while the matching ExecuteScalar and
		/// ExecuteNonQuery variants need an explicit array.
		/// </summary>
		public static IDataReader ExecuteReader(string ConnectionString, CommandType CmdType, string CmdText, params IDataParameter[]
CmdParam)
		{
			return DBAccessParent.ExecuteReader(ConnectionString, CmdType, CmdText, CmdParam);

		} 

		public static IDataReader ExecuteReader(string ConnectionString, CommandType CmdType, string CmdText)
		{
			return DBAccessParent.ExecuteReader(ConnectionString, CmdType, CmdText);

		} 

	
		public static IDataReader ExecuteReader(IDbConnection Con, string spName, params object[] paramValue)
		{
			return DBAccessParent.ExecuteReader(Con, spName, paramValue);
		} 

		public static IDataReader ExecuteReader(IDbTransaction Trans, CommandType CmdType, string CmdText, IDataParameter[]
CmdParam)
		{
			return DBAccessParent.ExecuteReader(Trans, CmdType, CmdText, CmdParam);

		} 

		public static IDataReader ExecuteReader(IDbTransaction Trans, CommandType CmdType, string CmdText)
		{
			return DBAccessParent.ExecuteReader(Trans, CmdType, CmdText);

		} 
	
		public static IDataReader ExecuteReader(IDbTransaction Trans, string spName, params object[] paramValue)
		{
			return DBAccessParent.ExecuteReader(Trans, spName, paramValue);
		} 
		
		#endregion ExecuteReader functiones

		#region ExecuteDataset functiones
		
		/// <summary>
		/// Returns a DataSet built by the IDB implementation, whereas FillDataSet below loads into
		/// a DataSet the caller already holds.
		/// </summary>
		public static DataSet ExecuteDataset(IDbConnection Con, CommandType CmdType, string CmdText, params IDataParameter[]
CmdParam)
		{
			return DBAccessParent.ExecuteDataset(Con, CmdType, CmdText, CmdParam);

		} 

		public static DataSet ExecuteDataset(IDbConnection Con, CommandType CmdType, string CmdText)
		{
			return DBAccessParent.ExecuteDataset(Con, CmdType, CmdText);

		} 
		
		public static DataSet ExecuteDataset(IDbConnection Con, string spName, params object[] paramValue)
		{
			return DBAccessParent.ExecuteDataset(Con, spName, paramValue);
		} 

		public static DataSet ExecuteDataset(string ConnectionString, CommandType CmdType, string CmdText, params IDataParameter[]
CmdParam)
		{
			return DBAccessParent.ExecuteDataset(ConnectionString, CmdType, CmdText, CmdParam);

		} 

		public static DataSet ExecuteDataset(string ConnectionString, CommandType CmdType, string CmdText)
		{
			return DBAccessParent.ExecuteDataset(ConnectionString, CmdType, CmdText);

		} 
		
		public static DataSet ExecuteDataset(string ConnectionString, string spName, params object[] paramValue)
		{
			return DBAccessParent.ExecuteDataset(ConnectionString, spName, paramValue);
		} 

		public static DataSet ExecuteDataset(IDbTransaction Trans, CommandType CmdType, string CmdText, params IDataParameter[]
CmdParam)
		{
			return DBAccessParent.ExecuteDataset(Trans, CmdType, CmdText, CmdParam);

		} 

		public static DataSet ExecuteDataset(IDbTransaction Trans, CommandType CmdType, string CmdText)
		{
			return DBAccessParent.ExecuteDataset(Trans, CmdType, CmdText);

		} 
		
		public static DataSet ExecuteDataset(IDbTransaction Trans, string spName, params object[] paramValue)
		{
			return DBAccessParent.ExecuteDataset(Trans, spName, paramValue);
		} 
		
		#endregion ExecuteDataset functiones

		#region FillDataset functiones
		
		/// <summary>
		/// Takes both a connection and a transaction, and a plain array instead of params, so all
		/// seven arguments must be given.
		/// </summary>
		public static void FillDataSet(IDbConnection Con, IDbTransaction Trans, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames, 
IDataParameter[] CmdParam)
		{
			DBAccessParent.FillDataSet(Con, Trans, CmdType, CmdText, ds, tableNames, CmdParam);

		} 
		
		/// <summary>
		/// Loads into the caller's ds in place and returns nothing; tableNames is passed through
		/// for the implementation to use with the loaded tables.
		/// </summary>
		public static void FillDataSet(IDbConnection Con, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames, 
params IDataParameter[] CmdParam)
		{
			DBAccessParent.FillDataSet(Con, CmdType, CmdText, ds, tableNames, CmdParam);

		} 		
		
		public static void FillDataSet(IDbConnection Con, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames)
		{
			DBAccessParent.FillDataSet(Con, CmdType, CmdText, ds, tableNames);

		} 				
		
		/// <summary>
		/// The values come last as params, after ds and tableNames, so a call like FillDataSet(con,
		/// "name", ds, names, 1, 2) passes 1 and 2 as procedure values.
		/// </summary>
		public static void FillDataSet(IDbConnection Con, string spName, DataSet ds, string[] tableNames, params object[] paramValue)
		{
			DBAccessParent.FillDataSet(Con, spName, ds, tableNames, paramValue);
		} 
		
		public static void FillDataSet(string ConnectionString, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames, 
params IDataParameter[] CmdParam)
		{
			DBAccessParent.FillDataSet(ConnectionString, CmdType, CmdText, ds, tableNames, CmdParam);

		} 		
		
		public static void FillDataSet(string ConnectionString, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames)
		{
			DBAccessParent.FillDataSet(ConnectionString, CmdType, CmdText, ds, tableNames);

		} 				
		
		public static void FillDataSet(string ConnectionString, string spName, DataSet ds, string[] tableNames, params object[] paramValue)
		{
			DBAccessParent.FillDataSet(ConnectionString, spName, ds, tableNames, paramValue);
		} 
		
		public static void FillDataSet(IDbTransaction Trans, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames,  
params IDataParameter[] CmdParam)
		{
			DBAccessParent.FillDataSet(Trans, CmdType, CmdText, ds, tableNames, CmdParam);

		} 		
		
		public static void FillDataSet(IDbTransaction Trans, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames)
		{
			DBAccessParent.FillDataSet(Trans, CmdType, CmdText, ds, tableNames);

		} 				
		
		public static void FillDataSet(IDbTransaction Trans, string spName, DataSet ds, string[] tableNames, params object[] paramValue)
		{
			DBAccessParent.FillDataSet(Trans, spName, ds, tableNames, paramValue);
		} 
		
		#endregion FillDataset functiones

		#region Update DataSet functions
		
		/// <summary>
		/// The three commands share one type and are ordered insert, delete, update, so swapping
		/// two at a call site still compiles but hands the wrong command to each role.
		/// </summary>
		public static void UpdateDataset(IDbCommand insertCommand, IDbCommand deleteCommand, IDbCommand updateCommand, DataSet dataSet, string tableName)
		{
			DBAccessParent.UpdateDataset(insertCommand, deleteCommand, updateCommand, dataSet, tableName);

		} 
		#endregion

		#region CreateDbParameter functions
		
		/// <summary>
		/// Parameters are created through the IDB instance, so their concrete type matches whatever
		/// provider _DBType resolves to.
		/// </summary>
		public static IDataParameter CreateParameter()
		{
			return DBAccessParent.CreateParameter();
		} 
		#endregion

		#region CreateConnection functions
		
		/// <summary>
		/// Returns the connection the IDB instance builds; this class does not open it or track it.
		/// </summary>
		public static IDbConnection CreateConnection(string connectionString)
		{

			return DBAccessParent.CreateConnection(connectionString);

		} 
		#endregion

		#region CreateDbParameterArray functions
		
		/// <summary>
		/// Lets the IDB implementation decide what the returned array holds for the given size.
		/// </summary>
		public static IDataParameter[] CreateParameterArray(int arrayDimension)
		{
			return DBAccessParent.CreateParameterArray(arrayDimension);
		} 
		#endregion

		#region CreateDbTransaction functions

		/// <summary>
		/// Takes no connection, so how the returned transaction is bound to one is up to the IDB
		/// implementation.
		/// </summary>
		public static IDbTransaction CreateTransaction()
		{
			return DBAccessParent.CreateTransaction();
		}
		#endregion

		#region CreateDbCommand functions
		
		/// <summary>
		/// Parameterless command creation, unlike the overload below that derives a command from an
		/// adapter.
		/// </summary>
		public static IDbCommand CreateCommand()
		{
			return DBAccessParent.CreateCommand();
		
		}
		#endregion

		#region CreateDbAdapter functions

		/// <summary>
		/// Builds an adapter from select text and a connection, which the overload below can then
		/// turn into a command of the requested BuilderCommandType.
		/// </summary>
		public static IDataAdapter CreateAdapter(string selectCommandText, IDbConnection conn)
		{
			return DBAccessParent.CreateAdapter(selectCommandText, conn);
		}

		/// <summary>
		/// Pairs with CreateAdapter and UpdateDataset: commands obtained here for each
		/// BuilderCommandType can be passed as the insert, delete and update arguments of
		/// UpdateDataset.
		/// </summary>
		public static IDbCommand CreateCommand(IDataAdapter adapter, BuilderCommandType type)
		{
			return DBAccessParent.CreateCommand(adapter, type);
		}
		#endregion

		#endregion DAC Functiones
	}
}
