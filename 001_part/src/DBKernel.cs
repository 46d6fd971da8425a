/*
 * Wraps SqlClient for the IDB interface. Every public overload passes to one private helper for
 * its kind of result (Scalar, NonQuery, Reader, Dataset, Fill), and each helper builds its command
 * through PrepareCommand. Stored-procedure overloads first call SpParameters, which asks the
 * server for the procedure's parameters and fills them with positional values. A helper closes a
 * connection only if it opened it, except that a reader takes over that close through
 * CommandBehavior.CloseConnection. Connections, transactions, adapters and commands are cast to
 * SqlClient types, so objects from other providers fail with InvalidCastException.
 */
using System;
using System.Data;
using System.Data.SqlClient;


namespace SYVIZA.DB
{
	/// <summary>
	/// 数据库内核：DAC 通过类型名 "SYVIZA.DB.DBKernel+SqlDAC" 创建其中的数据库类。
	/// </summary>
	public class DBKernel
	{
		/// <summary>
		/// SQL Server 数据访问类（SqlHelper 方式）：连接字符串重载自行打开和关闭连接，
		/// 连接重载使用已打开的连接，事务重载使用事务的连接和事务。
		/// </summary>
		public class SqlDAC : IDB
		{
			#region private functiones

			//把参数加到命令中,空值改为DBNull
			private static void AttachParameters(SqlCommand Cmd, IDataParameter[] CmdParam)
			{
				// A null array means no parameters, and null entries are skipped too, so a partly
				// filled array from CreateParameterArray can be passed.
				if(CmdParam == null)
					return;
				foreach(IDataParameter p in CmdParam)
				{
					if(p == null)
						continue;
					// SqlClient treats a parameter whose Value is null as not supplied, and the
					// server then reports it missing, so input values are switched to DBNull.
					// Output and ReturnValue parameters are left as given.
					if((p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput) && p.Value == null)
						p.Value = DBNull.Value;
					// The caller's parameter object itself is added, so it belongs to this
					// command's collection until that collection is cleared.
					Cmd.Parameters.Add(p);
				}
			}

			//准备命令,连接未打开时打开它并由调用者关闭
			private static SqlCommand PrepareCommand(IDbConnection Con, IDbTransaction Trans, CommandType CmdType, string CmdText, IDataParameter[] CmdParam, out bool mustClose)
			{
				// A connection is opened here only if it is not already Open, and mustClose tells
				// the caller it owns that close. A connection that came in open, including a
				// transaction's, is never closed by this class.
				mustClose = Con.State != ConnectionState.Open;
				if(mustClose)
					Con.Open();
				SqlCommand Cmd = new SqlCommand(CmdText, (SqlConnection)Con);
				Cmd.CommandType = CmdType;
				// A command on a connection with a pending transaction must carry that
				// transaction, or SqlClient refuses to execute it.
				if(Trans != null)
					Cmd.Transaction = (SqlTransaction)Trans;
				AttachParameters(Cmd, CmdParam);
				return Cmd;
			}

			//取得存储过程的参数,并按顺序赋值
			private static IDataParameter[] SpParameters(IDbConnection Con, IDbTransaction Trans, string spName, object[] paramValue)
			{
				bool mustClose;
				// DeriveParameters queries the server, so the connection is opened through
				// PrepareCommand with no parameters and with the transaction attached when there
				// is one.
				SqlCommand Cmd = PrepareCommand(Con, Trans, CommandType.StoredProcedure, spName, null, out mustClose);
				try
				{
					SqlCommandBuilder.DeriveParameters(Cmd);
				}
				finally
				{
					// The connection is closed here only if it was opened here.
					if(mustClose)
						Con.Close();
				}
				System.Collections.ArrayList list = new System.Collections.ArrayList();
				foreach(SqlParameter p in Cmd.Parameters)
				{
					// The return-value slot is dropped so the remaining parameters line up one to
					// one with paramValue, in declaration order.
					if(p.Direction != ParameterDirection.ReturnValue)
						list.Add(p);
				}
				// Clearing detaches the derived SqlParameter objects so they can be added to the
				// executing command, because a SqlParameter may belong to only one collection at a
				// time.
				Cmd.Parameters.Clear();
				if(paramValue == null)
					paramValue = new object[0];
				// A null paramValue counts as zero values, which fits a procedure with no
				// parameters. Any other count mismatch throws ArgumentException before the
				// procedure runs.
				if(list.Count != paramValue.Length)
					throw new ArgumentException("存储过程 " + spName + " 的参数个数与给出的值个数不一致。");
				IDataParameter[] CmdParam = (IDataParameter[])list.ToArray(typeof(IDataParameter));
				// Example: a procedure declaring @a and @b derives three parameters (return value,
				// @a, @b). Values {5, null} give @a = 5 and @b = DBNull.Value. Output parameters
				// also receive a value here.
				for(int i = 0; i < CmdParam.Length; i++)
					CmdParam[i].Value = paramValue[i] == null ? DBNull.Value : paramValue[i];
				return CmdParam;
			}

			//执行命令：scalar 为 true 时取第一行第一列，否则返回影响的行数
			private static object Execute(IDbConnection Con, IDbTransaction Trans, CommandType CmdType, string CmdText, IDataParameter[] CmdParam, bool scalar)
			{
				bool mustClose;
				SqlCommand Cmd = PrepareCommand(Con, Trans, CmdType, CmdText, CmdParam, out mustClose);
				try
				{
					// ExecuteScalar yields the first column of the first row, or null when there
					// are no rows. The count from ExecuteNonQuery is boxed here and unboxed by
					// NonQuery.
					object retval = scalar ? Cmd.ExecuteScalar() : Cmd.ExecuteNonQuery();
					// Clearing after execution frees the caller's parameter objects for use in
					// another command, and output values stay readable on those objects.
					Cmd.Parameters.Clear();
					return retval;
				}
				finally
				{
					if(mustClose)
						Con.Close();
				}
			}

			private static object Scalar(IDbConnection Con, IDbTransaction Trans, CommandType CmdType, string CmdText, IDataParameter[] CmdParam)
			{
				return Execute(Con, Trans, CmdType, CmdText, CmdParam, true);
			}

			private static int NonQuery(IDbConnection Con, IDbTransaction Trans, CommandType CmdType, string CmdText, IDataParameter[] CmdParam)
			{
				// The cast needs the int that ExecuteNonQuery returned. SqlClient returns -1 for
				// statements that report no row count, such as a plain SELECT.
				return (int)Execute(Con, Trans, CmdType, CmdText, CmdParam, false);
			}

			//由本类打开的连接在读取器关闭时一起关闭
			private static IDataReader Reader(IDbConnection Con, IDbTransaction Trans, CommandType CmdType, string CmdText, IDataParameter[] CmdParam)
			{
				bool mustClose;
				SqlCommand Cmd = PrepareCommand(Con, Trans, CmdType, CmdText, CmdParam, out mustClose);
				try
				{
					// When this call opened the connection, CloseConnection makes closing the
					// reader also close the connection, so the caller must dispose the reader. A
					// connection the caller opened stays open after the reader closes.
					return Cmd.ExecuteReader(mustClose ? CommandBehavior.CloseConnection : CommandBehavior.Default);
				}
				catch
				{
					// If execution fails, no reader exists to close the connection, so a
					// connection opened here is closed before the exception is rethrown.
					if(mustClose)
						Con.Close();
					throw;
				}
			}

			//结果集按顺序映射到 tableNames ("Table", "Table1", ...)
			private static void Fill(IDbConnection Con, IDbTransaction Trans, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames, IDataParameter[] CmdParam)
			{
				bool mustClose;
				SqlCommand Cmd = PrepareCommand(Con, Trans, CmdType, CmdText, CmdParam, out mustClose);
				try
				{
					using(SqlDataAdapter da = new SqlDataAdapter(Cmd))
					{
						// The adapter names result sets Table, Table1, Table2 and so on, and each
						// is mapped to tableNames[i]. Example: {"Orders", "Lines"} maps Table to
						// Orders and Table1 to Lines. Any further result sets keep their default
						// names.
						if(tableNames != null)
						{
							for(int i = 0; i < tableNames.Length; i++)
								da.TableMappings.Add(i == 0 ? "Table" : "Table" + i.ToString(), tableNames[i]);
						}
						// Fill adds to the caller's DataSet, so a table already there under a
						// mapped name receives the new rows.
						da.Fill(ds);
						Cmd.Parameters.Clear();
					}
				}
				finally
				{
					if(mustClose)
						Con.Close();
				}
			}

			private static DataSet Dataset(IDbConnection Con, IDbTransaction Trans, CommandType CmdType, string CmdText, IDataParameter[] CmdParam)
			{
				// The DataSet is new and has no mappings, so its tables are named Table, Table1
				// and so on.
				DataSet ds = new DataSet();
				Fill(Con, Trans, CmdType, CmdText, ds, null, CmdParam);
				return ds;
			}

			#endregion private functiones

			#region ExecuteScalar functiones

			/// <summary>
			/// With the existing-connection overloads the connection may be open or closed. If it
			/// is closed, it is opened and closed again inside the call.
			/// </summary>
			public object ExecuteScalar(IDbConnection Con, CommandType CmdType, string CmdText, params IDataParameter[] CmdParam)
			{
				return Scalar(Con, null, CmdType, CmdText, CmdParam);
			}

			public object ExecuteScalar(IDbConnection Con, CommandType CmdType, string CmdText)
			{
				return Scalar(Con, null, CmdType, CmdText, null);
			}

			/// <summary>
			/// Parameters are derived and filled from paramValue on the same connection before the
			/// scalar runs.
			/// </summary>
			public object ExecuteScalar(IDbConnection Con, string spName, params object[] paramValue)
			{
				return Scalar(Con, null, CommandType.StoredProcedure, spName, SpParameters(Con, null, spName, paramValue));
			}

			/// <summary>
			/// The connection-string overloads create and dispose their own connection, so nothing
			/// stays open after they return.
			/// </summary>
			public object ExecuteScalar(string ConnectionString, CommandType CmdType, string CmdText, IDataParameter[] CmdParam)
			{
				using(SqlConnection Con = new SqlConnection(ConnectionString))
					return Scalar(Con, null, CmdType, CmdText, CmdParam);
			}

			/// <summary>
			/// The new connection is handed to the connection overload, so it is opened and closed
			/// once to derive the parameters and once more to execute.
			/// </summary>
			public object ExecuteScalar(string ConnectionString, string spName, params object[] paramValue)
			{
				using(SqlConnection Con = new SqlConnection(ConnectionString))
					return ExecuteScalar(Con, spName, paramValue);
			}

			public object ExecuteScalar(string ConnectionString, CommandType CmdType, string CmdText)
			{
				return ExecuteScalar(ConnectionString, CmdType, CmdText, null);
			}

			/// <summary>
			/// The transaction overloads run on Trans.Connection with Trans attached, and an open
			/// transaction connection is left open.
			/// </summary>
			public object ExecuteScalar(IDbTransaction Trans, CommandType CmdType, string CmdText, IDataParameter[] CmdParam)
			{
				return Scalar(Trans.Connection, Trans, CmdType, CmdText, CmdParam);
			}

			public object ExecuteScalar(IDbTransaction Trans, CommandType CmdType, string CmdText)
			{
				return Scalar(Trans.Connection, Trans, CmdType, CmdText, null);
			}

			public object ExecuteScalar(IDbTransaction Trans, string spName, params object[] paramValue)
			{
				return Scalar(Trans.Connection, Trans, CommandType.StoredProcedure, spName, SpParameters(Trans.Connection, Trans, spName, paramValue));
			}

			#endregion ExecuteScalar functiones

			#region ExecuteNonQuery functiones

			/// <summary>
			/// Same set of overloads as ExecuteScalar, returning the affected-row count through
			/// NonQuery.
			/// </summary>
			public int ExecuteNonQuery(IDbConnection Con, CommandType CmdType, string CmdText, params IDataParameter[] CmdParam)
			{
				return NonQuery(Con, null, CmdType, CmdText, CmdParam);
			}

			public int ExecuteNonQuery(IDbConnection Con, CommandType CmdType, string CmdText)
			{
				return NonQuery(Con, null, CmdType, CmdText, null);
			}

			public int ExecuteNonQuery(IDbConnection Con, string spName, params object[] paramValue)
			{
				return NonQuery(Con, null, CommandType.StoredProcedure, spName, SpParameters(Con, null, spName, paramValue));
			}

			public int ExecuteNonQuery(string ConnectionString, CommandType CmdType, string CmdText, IDataParameter[] CmdParam)
			{
				using(SqlConnection Con = new SqlConnection(ConnectionString))
					return NonQuery(Con, null, CmdType, CmdText, CmdParam);
			}

			public int ExecuteNonQuery(string ConnectionString, string spName, params object[] paramValue)
			{
				using(SqlConnection Con = new SqlConnection(ConnectionString))
					return ExecuteNonQuery(Con, spName, paramValue);
			}

			public int ExecuteNonQuery(string ConnectionString, CommandType CmdType, string CmdText)
			{
				return ExecuteNonQuery(ConnectionString, CmdType, CmdText, null);
			}

			public int ExecuteNonQuery(IDbTransaction Trans, CommandType CmdType, string CmdText, IDataParameter[] CmdParam)
			{
				return NonQuery(Trans.Connection, Trans, CmdType, CmdText, CmdParam);
			}

			public int ExecuteNonQuery(IDbTransaction Trans, CommandType CmdType, string CmdText)
			{
				return NonQuery(Trans.Connection, Trans, CmdType, CmdText, null);
			}

			public int ExecuteNonQuery(IDbTransaction Trans, string spName, params object[] paramValue)
			{
				return NonQuery(Trans.Connection, Trans, CommandType.StoredProcedure, spName, SpParameters(Trans.Connection, Trans, spName, paramValue));
			}

			#endregion ExecuteNonQuery functiones

			#region ExecuteReader functiones

			/// <summary>
			/// The reader overloads close nothing themselves. Whoever holds the reader must close
			/// it, and that also closes any connection this class opened.
			/// </summary>
			public IDataReader ExecuteReader(IDbConnection Con, CommandType CmdType, string CmdText, params IDataParameter[] CmdParam)
			{
				return Reader(Con, null, CmdType, CmdText, CmdParam);
			}

			public IDataReader ExecuteReader(IDbConnection Con, CommandType CmdType, string CmdText)
			{
				return Reader(Con, null, CmdType, CmdText, null);
			}

			public IDataReader ExecuteReader(string ConnectionString, CommandType CmdType, string CmdText, params IDataParameter[] CmdParam)
			{
				// The new SqlConnection is not disposed here. Because it starts closed, Reader
				// opens it with CloseConnection, and closing the reader releases it.
				return Reader(new SqlConnection(ConnectionString), null, CmdType, CmdText, CmdParam);
			}

			public IDataReader ExecuteReader(string ConnectionString, CommandType CmdType, string CmdText)
			{
				return Reader(new SqlConnection(ConnectionString), null, CmdType, CmdText, null);
			}

			/// <summary>
			/// The connection may be opened twice: SpParameters opens and closes it, then Reader
			/// opens it again and ties it to the reader.
			/// </summary>
			public IDataReader ExecuteReader(IDbConnection Con, string spName, params object[] paramValue)
			{
				return Reader(Con, null, CommandType.StoredProcedure, spName, SpParameters(Con, null, spName, paramValue));
			}

			public IDataReader ExecuteReader(IDbTransaction Trans, CommandType CmdType, string CmdText, IDataParameter[] CmdParam)
			{
				return Reader(Trans.Connection, Trans, CmdType, CmdText, CmdParam);
			}

			public IDataReader ExecuteReader(IDbTransaction Trans, CommandType CmdType, string CmdText)
			{
				return Reader(Trans.Connection, Trans, CmdType, CmdText, null);
			}

			public IDataReader ExecuteReader(IDbTransaction Trans, string spName, params object[] paramValue)
			{
				return Reader(Trans.Connection, Trans, CommandType.StoredProcedure, spName, SpParameters(Trans.Connection, Trans, spName, paramValue));
			}

			#endregion ExecuteReader functiones

			#region ExecuteDataset functiones

			/// <summary>
			/// The Dataset overloads return a new DataSet filled through Fill with default table
			/// names; they differ only in how the connection is handled.
			/// </summary>
			public DataSet ExecuteDataset(IDbConnection Con, CommandType CmdType, string CmdText, params IDataParameter[] CmdParam)
			{
				return Dataset(Con, null, CmdType, CmdText, CmdParam);
			}

			public DataSet ExecuteDataset(IDbConnection Con, CommandType CmdType, string CmdText)
			{
				return Dataset(Con, null, CmdType, CmdText, null);
			}

			public DataSet ExecuteDataset(IDbConnection Con, string spName, params object[] paramValue)
			{
				return Dataset(Con, null, CommandType.StoredProcedure, spName, SpParameters(Con, null, spName, paramValue));
			}

			public DataSet ExecuteDataset(string ConnectionString, CommandType CmdType, string CmdText, params IDataParameter[] CmdParam)
			{
				using(SqlConnection Con = new SqlConnection(ConnectionString))
					return Dataset(Con, null, CmdType, CmdText, CmdParam);
			}

			public DataSet ExecuteDataset(string ConnectionString, CommandType CmdType, string CmdText)
			{
				return ExecuteDataset(ConnectionString, CmdType, CmdText, null);
			}

			public DataSet ExecuteDataset(string ConnectionString, string spName, params object[] paramValue)
			{
				using(SqlConnection Con = new SqlConnection(ConnectionString))
					return ExecuteDataset(Con, spName, paramValue);
			}

			public DataSet ExecuteDataset(IDbTransaction Trans, CommandType CmdType, string CmdText, params IDataParameter[] CmdParam)
			{
				return Dataset(Trans.Connection, Trans, CmdType, CmdText, CmdParam);
			}

			public DataSet ExecuteDataset(IDbTransaction Trans, CommandType CmdType, string CmdText)
			{
				return Dataset(Trans.Connection, Trans, CmdType, CmdText, null);
			}

			public DataSet ExecuteDataset(IDbTransaction Trans, string spName, params object[] paramValue)
			{
				return Dataset(Trans.Connection, Trans, CommandType.StoredProcedure, spName, SpParameters(Trans.Connection, Trans, spName, paramValue));
			}

			#endregion ExecuteDataset functiones

			#region FillDataset functiones

			/// <summary>
			/// The FillDataSet overloads fill the caller's DataSet and apply tableNames. This one
			/// takes a connection and a transaction together, and Trans may be null.
			/// </summary>
			public void FillDataSet(IDbConnection Con, IDbTransaction Trans, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames, IDataParameter[] CmdParam)
			{
				Fill(Con, Trans, CmdType, CmdText, ds, tableNames, CmdParam);
			}

			public void FillDataSet(IDbConnection Con, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames, params IDataParameter[] CmdParam)
			{
				Fill(Con, null, CmdType, CmdText, ds, tableNames, CmdParam);
			}

			public void FillDataSet(IDbConnection Con, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames)
			{
				Fill(Con, null, CmdType, CmdText, ds, tableNames, null);
			}

			public void FillDataSet(IDbConnection Con, string spName, DataSet ds, string[] tableNames, params object[] paramValue)
			{
				Fill(Con, null, CommandType.StoredProcedure, spName, ds, tableNames, SpParameters(Con, null, spName, paramValue));
			}

			public void FillDataSet(string ConnectionString, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames, params IDataParameter[] CmdParam)
			{
				using(SqlConnection Con = new SqlConnection(ConnectionString))
					Fill(Con, null, CmdType, CmdText, ds, tableNames, CmdParam);
			}

			public void FillDataSet(string ConnectionString, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames)
			{
				FillDataSet(ConnectionString, CmdType, CmdText, ds, tableNames, null);
			}

			public void FillDataSet(string ConnectionString, string spName, DataSet ds, string[] tableNames, params object[] paramValue)
			{
				using(SqlConnection Con = new SqlConnection(ConnectionString))
					FillDataSet(Con, spName, ds, tableNames, paramValue);
			}

			public void FillDataSet(IDbTransaction Trans, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames, params IDataParameter[] CmdParam)
			{
				Fill(Trans.Connection, Trans, CmdType, CmdText, ds, tableNames, CmdParam);
			}

			public void FillDataSet(IDbTransaction Trans, CommandType CmdType, string CmdText, DataSet ds, string[] tableNames)
			{
				Fill(Trans.Connection, Trans, CmdType, CmdText, ds, tableNames, null);
			}

			public void FillDataSet(IDbTransaction Trans, string spName, DataSet ds, string[] tableNames, params object[] paramValue)
			{
				Fill(Trans.Connection, Trans, CommandType.StoredProcedure, spName, ds, tableNames, SpParameters(Trans.Connection, Trans, spName, paramValue));
			}

			#endregion FillDataset functiones

			#region Create functiones

			/// <summary>
			/// The three commands are cast to SqlCommand. A null command is accepted until a
			/// changed row needs it, at which point Update throws. Update runs an insert, update or
			/// delete for each changed row of tableName, and AcceptChanges then marks every row of
			/// that table unchanged.
			/// </summary>
			public void UpdateDataset(IDbCommand insertCommand, IDbCommand deleteCommand, IDbCommand updateCommand, DataSet dataSet, string tableName)
			{
				using(SqlDataAdapter da = new SqlDataAdapter())
				{
					da.InsertCommand = (SqlCommand)insertCommand;
					da.DeleteCommand = (SqlCommand)deleteCommand;
					da.UpdateCommand = (SqlCommand)updateCommand;
					da.Update(dataSet, tableName);
					dataSet.Tables[tableName].AcceptChanges();
				}
			}

			/// <summary>
			/// Returns a bare SqlParameter whose null Value is turned into DBNull by
			/// AttachParameters if it stays an input.
			/// </summary>
			public IDataParameter CreateParameter()
			{
				return new SqlParameter();
			}

			public IDbConnection CreateConnection(string connectionString)
			{
				return new SqlConnection(connectionString);
			}

			public IDataParameter[] CreateParameterArray(int arrayDimension)
			{
				// The array's slots are all null for the caller to fill, and AttachParameters
				// skips any left empty.
				return new SqlParameter[arrayDimension];
			}

			//调用者都改用 connection.BeginTransaction()
			public IDbTransaction CreateTransaction()
			{
				return null;
			}

			public IDbCommand CreateCommand()
			{
				return new SqlCommand();
			}

			/// <summary>
			/// CreateCommand(adapter, type) builds its commands from this adapter's select command.
			/// </summary>
			public IDataAdapter CreateAdapter(string selectCommandText, IDbConnection connection)
			{
				return new SqlDataAdapter(selectCommandText, (SqlConnection)connection);
			}

			//由命令生成器生成插入、更新或删除命令
			public IDbCommand CreateCommand(IDataAdapter adapter, BuilderCommandType type)
			{
				// SqlCommandBuilder derives its statements from the adapter's SelectCommand, so
				// the adapter must be a SqlDataAdapter with one set. Update and delete also need
				// key columns in that select.
				SqlCommandBuilder builder = new SqlCommandBuilder((SqlDataAdapter)adapter);
				switch(type)
				{
					case BuilderCommandType.insertCommand:
						return builder.GetInsertCommand();
					case BuilderCommandType.updateCommand:
						return builder.GetUpdateCommand();
					// Any type other than insertCommand or updateCommand yields the delete
					// command.
					default:
						return builder.GetDeleteCommand();
				}
			}

			#endregion Create functiones
		}
	}
}
