// SQL Server 的替身 (stand-in for SQL Server)：本机没有 SQL Server，这些内部类以 System.Data.SqlClient 的名字
// 代替 System.Data 中的同名类，把数据保存在 SQLite 文件中（Debian 的 Mono.Data.Sqlite）。
// 连接字符串保持 SQL Server 的形式：server (Data Source) 是数据库文件所在的文件夹，database (Initial Catalog)
// 是其中的文件 <database>.db；user 与 password 接受但不使用。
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
		internal readonly SqliteConnection Inner = new SqliteConnection();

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
				Inner.ConnectionString = "Data Source=" + Path.Combine(dataSource, database + ".db");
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
		public override string ServerVersion { get { return Inner.ServerVersion; } }
		public override ConnectionState State { get { return Inner.State; } }

		public override void ChangeDatabase(string databaseName)
		{
			throw new NotSupportedException();
		}

		//WAL 模式下其他连接的读取不会被未提交的事务阻塞
		public override void Open()
		{
			Inner.Open();
			using (SqliteCommand pragma = new SqliteCommand("PRAGMA journal_mode=WAL", Inner))
				pragma.ExecuteNonQuery();
		}

		public override void Close()
		{
			Inner.Close();
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			return new SqlTransaction(this, Inner.BeginTransaction(IsolationLevel.ReadCommitted));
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
				Inner.Dispose();
			base.Dispose(disposing);
		}
	}

	internal sealed class SqlTransaction : DbTransaction
	{
		private SqlConnection connection;
		internal readonly SqliteTransaction Inner;

		internal SqlTransaction(SqlConnection connection, SqliteTransaction inner)
		{
			this.connection = connection;
			Inner = inner;
		}

		//和 SqlClient 一样,提交或回滚后事务不再有连接
		public new SqlConnection Connection { get { return connection; } }
		protected override DbConnection DbConnection { get { return connection; } }
		public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }

		public override void Commit()
		{
			Inner.Commit();
			connection = null;
		}

		public override void Rollback()
		{
			Inner.Rollback();
			connection = null;
		}
	}
}
