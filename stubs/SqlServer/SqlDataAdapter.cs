// SQL Server 的替身 (stand-in for SQL Server)：数据适配器和命令生成器。填充与更新由 System.Data 的
// DbDataAdapter 完成；命令生成器由 DbCommandBuilder 按 SQLite 返回的键信息生成插入、更新、删除命令。
using System.Data.Common;

namespace System.Data.SqlClient
{
	internal sealed class SqlDataAdapter : DbDataAdapter
	{
		public SqlDataAdapter()
		{
		}

		public SqlDataAdapter(SqlCommand selectCommand)
		{
			SelectCommand = selectCommand;
		}

		public SqlDataAdapter(string selectCommandText, SqlConnection selectConnection)
		{
			SelectCommand = new SqlCommand(selectCommandText, selectConnection);
		}

		public new SqlCommand SelectCommand { get { return (SqlCommand)base.SelectCommand; } set { base.SelectCommand = value; } }
		public new SqlCommand InsertCommand { get { return (SqlCommand)base.InsertCommand; } set { base.InsertCommand = value; } }
		public new SqlCommand UpdateCommand { get { return (SqlCommand)base.UpdateCommand; } set { base.UpdateCommand = value; } }
		public new SqlCommand DeleteCommand { get { return (SqlCommand)base.DeleteCommand; } set { base.DeleteCommand = value; } }
	}

	internal sealed class SqlCommandBuilder : DbCommandBuilder
	{
		public SqlCommandBuilder(SqlDataAdapter adapter)
		{
			DataAdapter = adapter;
		}

		public new SqlCommand GetInsertCommand()
		{
			return (SqlCommand)base.GetInsertCommand();
		}

		public new SqlCommand GetUpdateCommand()
		{
			return (SqlCommand)base.GetUpdateCommand();
		}

		public new SqlCommand GetDeleteCommand()
		{
			return (SqlCommand)base.GetDeleteCommand();
		}

		//按 "create procedure" 中声明的顺序给出存储过程的参数
		public static void DeriveParameters(SqlCommand command)
		{
			// Unlike SqlClient, no @RETURN_VALUE entry is added, and each parameter stays Input
			// with no type taken from the procedure.
			command.Parameters.Clear();
			foreach (string name in command.ProcedureParameters())
				command.Parameters.Add(new SqlParameter(name, null));
		}

		/// <summary>
		/// Leaves parameter types unset, where SqlCommandBuilder copies type, size, precision and
		/// scale from the schema.
		/// </summary>
		protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
		{
		}

		protected override string GetParameterName(int parameterOrdinal)
		{
			return "@p" + parameterOrdinal.ToString();
		}

		protected override string GetParameterName(string parameterName)
		{
			return "@" + parameterName;
		}

		protected override string GetParameterPlaceholder(int parameterOrdinal)
		{
			return "@p" + parameterOrdinal.ToString();
		}

		//命令只通过 Get...Command 取出使用,不挂到适配器的 RowUpdating 事件上
		protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
		{
		}
	}
}
