// SQL Server 的替身 (stand-in for SQL Server)：命令与参数。命令文本先由 TSql 从 T-SQL 改写为 SQLite 的 SQL，
// 再在 SQLite 上真正执行；存储过程由 "create procedure" 保存在数据库文件中，执行时带上参数运行。
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlClient
{
	internal sealed class SqlCommand : DbCommand
	{
		private const string ProcedureTable = "sqlserver_procedures";
		private SqlConnection connection;
		private SqlTransaction transaction;
		private readonly SqlParameterCollection parameters = new SqlParameterCollection();
		private string commandText = "";
		private CommandType commandType = CommandType.Text;
		private int commandTimeout = 30;

		public SqlCommand()
		{
		}

		public SqlCommand(string cmdText)
		{
			CommandText = cmdText;
		}

		public SqlCommand(string cmdText, SqlConnection connection)
		{
			CommandText = cmdText;
			this.connection = connection;
		}

		public override string CommandText { get { return commandText; } set { commandText = value == null ? "" : value; } }
		public override int CommandTimeout { get { return commandTimeout; } set { commandTimeout = value; } }
		public override CommandType CommandType { get { return commandType; } set { commandType = value; } }
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }
		public new SqlConnection Connection { get { return connection; } set { connection = value; } }
		public new SqlTransaction Transaction { get { return transaction; } set { transaction = value; } }
		public new SqlParameterCollection Parameters { get { return parameters; } }
		protected override DbConnection DbConnection { get { return connection; } set { connection = (SqlConnection)value; } }
		protected override DbParameterCollection DbParameterCollection { get { return parameters; } }
		protected override DbTransaction DbTransaction { get { return transaction; } set { transaction = (SqlTransaction)value; } }

		/// <summary>
		/// Does nothing here; SqlClient's Cancel asks the server to stop the running command.
		/// </summary>
		public override void Cancel()
		{
		}

		/// <summary>
		/// Does nothing here; SqlClient prepares the statement on the server.
		/// </summary>
		public override void Prepare()
		{
		}

		protected override DbParameter CreateDbParameter()
		{
			return new SqlParameter();
		}

		public override int ExecuteNonQuery()
		{
			using (SqliteCommand command = Build())
				return command.ExecuteNonQuery();
		}

		public override object ExecuteScalar()
		{
			using (SqliteCommand command = Build())
				return command.ExecuteScalar();
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			//SQLite 语句要在命令释放后才结束;读取器打开时释放命令,由读取器关闭时结束
			SqliteCommand command = Build();
			DbDataReader reader = command.ExecuteReader(behavior & ~CommandBehavior.CloseConnection);
			command.Dispose();
			return new SqlDataReader(reader, (behavior & CommandBehavior.CloseConnection) != 0 ? connection : null);
		}

		//把命令改写为 SQLite 命令；"create procedure" 改为保存过程的语句
		private SqliteCommand Build()
		{
			if (connection == null || connection.State != ConnectionState.Open)
				throw new InvalidOperationException("ExecuteReader requires an open and available Connection.");
			string text = commandType == CommandType.StoredProcedure ? ProcedureBody(commandText) : commandText;
			TSql.Procedure procedure = TSql.ParseProcedure(text);
			SqliteCommand command = Inner("");
			if (procedure != null)
			{
				using (SqliteCommand create = Inner("create table if not exists " + ProcedureTable + " (name text primary key collate nocase, params text, body text)"))
					create.ExecuteNonQuery();
				// Creating a procedure that already exists silently replaces it here, while SQL
				// Server reports that the object already exists.
				command.CommandText = "insert or replace into " + ProcedureTable + " (name, params, body) values (@name, @params, @body)";
				command.Parameters.Add(new SqliteParameter("@name", procedure.Name));
				command.Parameters.Add(new SqliteParameter("@params", string.Join(",", procedure.Parameters.ToArray())));
				command.Parameters.Add(new SqliteParameter("@body", procedure.Body));
				return command;
			}
			command.CommandText = TSql.Translate(text);
			foreach (DbParameter p in parameters)
			{
				// Return-value parameters are skipped and no output value is ever written back,
				// unlike SqlClient, which fills ReturnValue and Output parameters after execution.
				if (p.Direction == ParameterDirection.ReturnValue)
					continue;
				string name = p.ParameterName.StartsWith("@") ? p.ParameterName : "@" + p.ParameterName;
				// A null Value is sent as NULL here, while SqlClient sends no value for it and the
				// server reports the parameter as not supplied.
				command.Parameters.Add(new SqliteParameter(name, p.Value == null ? DBNull.Value : p.Value));
			}
			return command;
		}

		private SqliteCommand Inner(string text)
		{
			SqliteCommand command = new SqliteCommand(text, connection.Inner);
			command.CommandTimeout = commandTimeout;
			if (transaction != null)
				command.Transaction = transaction.Inner;
			return command;
		}

		private string[] ProcedureInfo(string name)
		{
			using (SqliteCommand command = Inner("select params, body from " + ProcedureTable + " where name = @name"))
			try
			{
				command.Parameters.Add(new SqliteParameter("@name", name.Trim()));
				using (IDataReader reader = command.ExecuteReader())
				{
					if (reader.Read())
						return new string[] { reader.GetString(0), reader.GetString(1) };
				}
			}
			catch (SqliteException)
			{
			}
			// A missing procedure gives InvalidOperationException here; SqlClient throws
			// SqlException.
			throw new InvalidOperationException("Could not find stored procedure '" + name + "'.");
		}

		private string ProcedureBody(string name)
		{
			return ProcedureInfo(name)[1];
		}

		internal string[] ProcedureParameters()
		{
			string names = ProcedureInfo(commandText)[0];
			return names.Length == 0 ? new string[0] : names.Split(',');
		}
	}

	internal sealed class SqlParameter : DbParameter
	{
		private string parameterName = "";
		private string sourceColumn = "";
		private SqlDbType sqlDbType = SqlDbType.NVarChar;
		private DbType dbType = DbType.String;

		public SqlParameter()
		{
			Direction = ParameterDirection.Input;
			SourceVersion = DataRowVersion.Current;
		}

		public SqlParameter(string parameterName, object value) : this()
		{
			ParameterName = parameterName;
			Value = value;
		}

		public override DbType DbType { get { return dbType; } set { dbType = value; } }
		public SqlDbType SqlDbType { get { return sqlDbType; } set { sqlDbType = value; } }
		public override ParameterDirection Direction { get; set; }
		public override bool IsNullable { get; set; }
		public override string ParameterName { get { return parameterName; } set { parameterName = value == null ? "" : value; } }
		public override int Size { get; set; }
		public override string SourceColumn { get { return sourceColumn; } set { sourceColumn = value == null ? "" : value; } }
		public override bool SourceColumnNullMapping { get; set; }
		public override DataRowVersion SourceVersion { get; set; }
		/// <summary>
		/// Setting Value leaves DbType as String here, while SqlParameter infers its type from the
		/// value.
		/// </summary>
		public override object Value { get; set; }

		public override void ResetDbType()
		{
			dbType = DbType.String;
		}
	}

	internal sealed class SqlParameterCollection : DbParameterCollection
	{
		private readonly List<DbParameter> items = new List<DbParameter>();

		public new DbParameter this[int index] { get { return items[index]; } set { items[index] = value; } }
		public override int Count { get { return items.Count; } }
		public override bool IsFixedSize { get { return false; } }
		public override bool IsReadOnly { get { return false; } }
		public override bool IsSynchronized { get { return false; } }
		public override object SyncRoot { get { return items; } }

		public SqlParameter AddWithValue(string parameterName, object value)
		{
			SqlParameter p = new SqlParameter(parameterName, value);
			items.Add(p);
			return p;
		}

		public override int Add(object value)
		{
			items.Add((DbParameter)value);
			return items.Count - 1;
		}

		public override void AddRange(Array values)
		{
			foreach (object value in values)
				Add(value);
		}

		public override void Clear()
		{
			items.Clear();
		}

		public override bool Contains(object value)
		{
			return items.Contains((DbParameter)value);
		}

		public override bool Contains(string value)
		{
			return IndexOf(value) != -1;
		}

		public override void CopyTo(Array array, int index)
		{
			((ICollection)items).CopyTo(array, index);
		}

		public override IEnumerator GetEnumerator()
		{
			return items.GetEnumerator();
		}

		public override int IndexOf(object value)
		{
			return items.IndexOf((DbParameter)value);
		}

		public override int IndexOf(string parameterName)
		{
			return items.FindIndex(p => string.Compare(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase) == 0);
		}

		public override void Insert(int index, object value)
		{
			items.Insert(index, (DbParameter)value);
		}

		public override void Remove(object value)
		{
			items.Remove((DbParameter)value);
		}

		public override void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}

		public override void RemoveAt(string parameterName)
		{
			items.RemoveAt(IndexOf(parameterName));
		}

		protected override DbParameter GetParameter(int index)
		{
			return items[index];
		}

		protected override DbParameter GetParameter(string parameterName)
		{
			return items[IndexOf(parameterName)];
		}

		protected override void SetParameter(int index, DbParameter value)
		{
			items[index] = value;
		}

		protected override void SetParameter(string parameterName, DbParameter value)
		{
			items[IndexOf(parameterName)] = value;
		}
	}
}
