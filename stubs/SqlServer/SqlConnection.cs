// SQL Server 的替身 (stand-in for SQL Server)：本机没有 SQL Server，这些内部类以 System.Data.SqlClient 的名字
// 代替 System.Data 中的同名类，把数据保存在 SQLite 文件中（Debian 的 Mono.Data.Sqlite）。
// 连接字符串保持 SQL Server 的形式：server (Data Source) 是数据库文件所在的文件夹，database (Initial Catalog)
// 是其中的文件 <database>.db；user 与 password 接受但不使用。
// SQLite 同时只允许一个连接写入，而 SQL Server 允许另一个连接在其他表上写入：所以同一线程中打开的、指向同一数据库的
// 连接共用一个 SQLite 连接，另一个连接的语句在已打开的事务中执行。在已打开的事务中开始的事务是一个 SQLite
// SAVEPOINT：回滚只撤销它自己的工作，外层事务仍然打开；提交把它的工作留在外层事务中。
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlClient
{
	internal sealed class SqlConnection : DbConnection
	{
		private string connectionString = "";
		private string database = "";
		private string dataSource = "";
		private string sqliteConnectionString = "";
		private bool open;
		internal SqliteConnection Inner;
		private Shared current;

		private sealed class Shared
		{
			public SqliteConnection Connection;
			public int Users;
			public SqliteTransaction Transaction;
		}

		[ThreadStatic]
		private static Dictionary<string, Shared> shared;

		public SqlConnection()
		{
		}

		public SqlConnection(string connectionString)
		{
			ConnectionString = connectionString;
		}

		public override string ConnectionString
		{
			get { return connectionString; }
			set
			{
				connectionString = value == null ? "" : value;
				DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
				builder.ConnectionString = connectionString;
				dataSource = Item(builder, "server", "data source", "address", "addr");
				database = Item(builder, "database", "initial catalog");
				sqliteConnectionString = "Data Source=" + Path.Combine(dataSource, database + ".db") + ";Journal Mode=WAL";
			}
		}

		private static string Item(DbConnectionStringBuilder builder, params string[] keys)
		{
			object value;
			foreach (string key in keys)
			{
				if (builder.TryGetValue(key, out value))
					return value.ToString();
			}
			return "";
		}

		public override string Database { get { return database; } }
		public override string DataSource { get { return dataSource; } }
		/// <summary>
		/// Returns the SQLite library's version string, not a SQL Server version as the real class
		/// does.
		/// </summary>
		public override string ServerVersion { get { return Inner.ServerVersion; } }
		public override ConnectionState State { get { return open ? ConnectionState.Open : ConnectionState.Closed; } }

		public override void ChangeDatabase(string databaseName)
		{
			// The real SqlConnection switches to the named database here. This stub always throws
			// NotSupportedException, so the database can only be chosen through the connection
			// string.
			throw new NotSupportedException();
		}

		//WAL 模式（连接字符串的 Journal Mode）下其他连接的读取不会被未提交的事务阻塞
		public override void Open()
		{
			if (open)
				throw new InvalidOperationException("The connection was not closed.");
			if (shared == null)
				shared = new Dictionary<string, Shared>();
			Shared s;
			if (!shared.TryGetValue(sqliteConnectionString, out s))
			{
				s = new Shared();
				s.Connection = new SqliteConnection(sqliteConnectionString);
				s.Connection.Open();
				shared[sqliteConnectionString] = s;
			}
			s.Users++;
			current = s;
			Inner = s.Connection;
			open = true;
		}

		public override void Close()
		{
			if (!open)
				return;
			open = false;
			Shared s;
			if (shared.TryGetValue(sqliteConnectionString, out s) && --s.Users == 0)
			{
				shared.Remove(sqliteConnectionString);
				s.Connection.Close();
			}
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			if (current.Transaction != null && current.Transaction.Connection != null)
				return new SqlTransaction(this, current.Transaction, true);
			// The isolationLevel argument is ignored and ReadCommitted is always used, whereas the
			// real SqlConnection begins the transaction at the requested level.
			current.Transaction = Inner.BeginTransaction(IsolationLevel.ReadCommitted);
			return new SqlTransaction(this, current.Transaction, false);
		}

		protected override DbCommand CreateDbCommand()
		{
			SqlCommand command = new SqlCommand();
			command.Connection = this;
			return command;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Close();
			base.Dispose(disposing);
		}
	}

	internal sealed class SqlTransaction : DbTransaction
	{
		private SqlConnection connection;
		internal readonly SqliteTransaction Inner;
		private readonly bool savepoint;

		internal SqlTransaction(SqlConnection connection, SqliteTransaction inner, bool savepoint)
		{
			this.connection = connection;
			Inner = inner;
			this.savepoint = savepoint;
			if (savepoint)
				Execute("SAVEPOINT nested");
		}

		private void Execute(string sql)
		{
			using (SqliteCommand command = new SqliteCommand(sql, Inner.Connection, Inner))
				command.ExecuteNonQuery();
		}

		//和 SqlClient 一样,提交或回滚后事务不再有连接
		public new SqlConnection Connection { get { return connection; } }
		protected override DbConnection DbConnection { get { return connection; } }
		public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }

		public override void Commit()
		{
			if (savepoint)
				Execute("RELEASE nested");
			else
				Inner.Commit();
			connection = null;
		}

		public override void Rollback()
		{
			if (savepoint)
				Execute("ROLLBACK TO nested; RELEASE nested");
			else
				Inner.Rollback();
			connection = null;
		}
	}
}
