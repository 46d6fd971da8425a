/*
 * Declares a provider-neutral data access contract. Every operation takes one of three things as
 * its first argument: an open IDbConnection, a connection string or an IDbTransaction. The command
 * is given either as a CommandType plus text with IDataParameter values, or as a stored-procedure
 * name with bare parameter values. The Execute groups differ only in what they return: the first
 * value, an affected count, a reader or a new DataSet. FillDataSet loads into a DataSet the caller
 * supplies. The Create members build ADO.NET objects, so callers such as ClsMail can fill
 * parameters without naming a provider.
 */
using System;
using System.Data;


namespace SYVIZA.DB
{
	/// <summary>
	/// 数据访问接口：DAC 的每个方法都转发到这里，由 DBKernel 中的具体数据库类实现。
	/// </summary>
	public interface IDB
	{
		#region ExecuteScalar functiones

		/// <summary>
		/// Each group repeats the same pattern of overloads, keyed on the first argument:
		/// connection, connection string or transaction.
		/// </summary>
		object ExecuteScalar(IDbConnection Con, CommandType CmdType, string CmdText, params IDataParameter[] CmdParam);
		object ExecuteScalar(IDbConnection Con, CommandType CmdType, string CmdText);
		/// <summary>
		/// The spName forms take plain values instead of named IDataParameter objects, so only the
		/// order of paramValue links each value to a procedure parameter.
		/// </summary>
		object ExecuteScalar(IDbConnection Con, string spName, params object[] paramValue);
		/// <summary>
		/// Unlike the connection overload above, CmdParam here is not params, so a caller must pass
		/// an explicit array rather than a list of arguments.
		/// </summary>
		object ExecuteScalar(string ConnectionString, CommandType CmdType, string CmdText, IDataParameter[] CmdParam);
		object ExecuteScalar(string ConnectionString, string spName, params object[] paramValue);
		object ExecuteScalar(string ConnectionString, CommandType CmdType, string CmdText);
		object ExecuteScalar(IDbTransaction Trans, CommandType CmdType, string CmdText, IDataParameter[] CmdParam);
		object ExecuteScalar(IDbTransaction Trans, CommandType CmdType, string CmdText);
		object ExecuteScalar(IDbTransaction Trans, string spName, params object[] paramValue);

		#endregion ExecuteScalar functiones

		#region ExecuteNonQuery functiones

		/// <summary>
		/// Returns an int count; the callers in this document discard it.
		/// </summary>
		int ExecuteNonQuery(IDbConnection Con, CommandType CmdType, string CmdText, params IDataParameter[] CmdParam);
		int ExecuteNonQuery(IDbConnection Con, CommandType CmdType, string CmdText);
		int ExecuteNonQuery(IDbConnection Con, string spName, params object[] paramValue);
		int ExecuteNonQuery(string ConnectionString, CommandType CmdType, string CmdText, IDataParameter[] CmdParam);
		int ExecuteNonQuery(string ConnectionString, string spName, params object[] paramValue);
		int ExecuteNonQuery(string ConnectionString, CommandType CmdType, string CmdText);
		int ExecuteNonQuery(IDbTransaction Trans, CommandType CmdType, string CmdText, IDataParameter[] CmdParam);
		int ExecuteNonQuery(IDbTransaction Trans, CommandType CmdType, string CmdText);
		int ExecuteNonQuery(IDbTransaction Trans, string spName, params object[] paramValue);

		#endregion ExecuteNonQuery functiones

		#region ExecuteReader functiones

		/// <summary>
		/// This group has eight overloads, one fewer than the others, because there is no
		/// connection-string plus stored-procedure form.
		/// </summary>
		IDataReader ExecuteReader(IDbConnection Con, CommandType CmdType, string CmdText, params IDataParameter[] CmdParam);
		IDataReader ExecuteReader(IDbConnection Con, CommandType CmdType, string CmdText);
		IDataReader ExecuteReader(string ConnectionString, CommandType CmdType, string CmdText, params IDataParameter[] CmdParam);
		IDataReader ExecuteReader(string ConnectionString, CommandType CmdType, string CmdText);
		IDataReader ExecuteReader(IDbConnection Con, string spName, params object[] paramValue);
		IDataReader ExecuteReader(IDbTransaction Trans, CommandType CmdType, string CmdText, IDataParameter[] CmdParam);
		IDataReader ExecuteReader(IDbTransaction Trans, CommandType CmdType, string CmdText);
		IDataReader ExecuteReader(IDbTransaction Trans, string spName, params object[] paramValue);

		#endregion ExecuteReader functiones

		#region ExecuteDataset functiones

		/// <summary>
		/// ExecuteDataset returns a new DataSet, while FillDataSet below writes into a DataSet the
		/// caller supplies.
		/// </summary>
		DataSet ExecuteDataset(IDbConnection Con, CommandType CmdType, string CmdText, params IDataParameter[] CmdParam);
		DataSet ExecuteDataset(IDbConnection Con, CommandType CmdType, string CmdText);
		DataSet ExecuteDataset(IDbConnection Con, string spName, params object[] paramValue);
		DataSet ExecuteDataset(string ConnectionString, CommandType CmdType, string CmdText, params IDataParameter[] CmdParam);
		DataSet ExecuteDataset(string ConnectionString, CommandType CmdType, string CmdText);
		DataSet ExecuteDataset(string ConnectionString, string spName, params object[] paramValue);
		DataSet ExecuteDataset(IDbTransaction Trans, CommandType CmdType, string CmdText, params IDataParameter[] CmdParam);
		DataSet ExecuteDataset(IDbTransaction Trans, CommandType CmdType, string CmdText);
		DataSet ExecuteDataset(IDbTransaction Trans, string spName, params object[] paramValue);

		#endregion ExecuteDataset functiones

		#region FillDataset functiones

		/// <summary>
		/// This is the only member that takes both a connection and a transaction. frmseltype
		/// passes a single table name but still reads the result through Tables[0].
		/// </summary>
		void FillDataSet(IDbConnection Con, IDbTransaction Trans, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames, IDataParameter[] CmdParam);
		void FillDataSet(IDbConnection Con, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames, params IDataParameter[] CmdParam);
		void FillDataSet(IDbConnection Con, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames);
		void FillDataSet(IDbConnection Con, string spName, DataSet ds, string[] tableNames, params object[] paramValue);
		void FillDataSet(string ConnectionString, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames, params IDataParameter[] CmdParam);
		void FillDataSet(string ConnectionString, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames);
		void FillDataSet(string ConnectionString, string spName, DataSet ds, string[] tableNames, params object[] paramValue);
		void FillDataSet(IDbTransaction Trans, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames, params IDataParameter[] CmdParam);
		void FillDataSet(IDbTransaction Trans, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames);
		void FillDataSet(IDbTransaction Trans, string spName, DataSet ds, string[] tableNames, params object[] paramValue);

		#endregion FillDataset functiones

		#region Create functiones

		/// <summary>
		/// The insert, delete and update commands are passed separately; each can be built with
		/// CreateCommand(adapter, BuilderCommandType) below.
		/// </summary>
		void UpdateDataset(IDbCommand insertCommand, IDbCommand deleteCommand, IDbCommand updateCommand, DataSet dataSet, string tableName);
		IDataParameter CreateParameter();
		IDbConnection CreateConnection(string connectionString);
		/// <summary>
		/// Returns an array that the caller fills by index; ClsMail asks for 6 and assigns each
		/// slot from CreateParameter.
		/// </summary>
		IDataParameter[] CreateParameterArray(int arrayDimension);
		IDbTransaction CreateTransaction();
		IDbCommand CreateCommand();
		IDataAdapter CreateAdapter(string selectCommandText, IDbConnection connection);
		/// <summary>
		/// Asks for the insert, update or delete command that the adapter's command builder
		/// produces, selected by the BuilderCommandType value.
		/// </summary>
		IDbCommand CreateCommand(IDataAdapter adapter, BuilderCommandType type);

		#endregion Create functiones
	}

	/// <summary>
	/// 由数据适配器的命令生成器生成的命令类型
	/// </summary>
	public enum BuilderCommandType
	{
		/// <summary>
		/// The three values map one-to-one onto the three commands that UpdateDataset accepts.
		/// </summary>
		insertCommand,
		updateCommand,
		deleteCommand
	}
}
