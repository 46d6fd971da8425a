/*
 * Exercises the DAC data-access helpers with the connection string from TestDatabase.Create, taken
 * anew for each test instance. The tests cover plain SQL with parameters and with batches that
 * have no ';' separators, transactions on an explicit connection, stored procedures called by name
 * with positional values, and writing a changed DataSet back through builder-generated commands.
 * Each test reads back through DAC what it wrote, so a passing test shows that the T-SQL text
 * reached the database in a form it could run.
 */
using System;
using System.Data;
using SYVIZA.DB;
using Xunit;

namespace SYVIZA.Tests
{
	public class DACTests
	{
		/// <summary>
		/// xUnit builds a new instance of the class for every test, so each test gets its own call
		/// to TestDatabase.Create.
		/// </summary>
		private readonly string cs = TestDatabase.Create();

		/// <summary>
		/// Builds a parameter through DAC.CreateParameter, so its type matches the provider that
		/// DAC uses.
		/// </summary>
		private IDataParameter Param(string name, object value)
		{
			IDataParameter p = DAC.CreateParameter();
			p.ParameterName = name;
			p.Value = value;
			return p;
		}

		// L1：带参数的查询、批语句填充两个命名表、事务的提交与回滚
		[Fact]
		public void SqlTextOnConnectionStringConnectionAndTransaction()
		{
			// The insert omits INTO, as T-SQL allows, and binds a Chinese name through @name; the
			// scalar read that follows checks that the text comes back unchanged.
			DAC.ExecuteNonQuery(cs, CommandType.Text, "insert T_E_Sys_Employee (EmployeeID,EmployeeName) values (@id,@name)", new IDataParameter[] { Param("@id", "e1"), Param("@name", "张三") });
			Assert.Equal("张三", DAC.ExecuteScalar(cs, CommandType.Text, "select EmployeeName from T_E_Sys_Employee where EmployeeID=@id", new IDataParameter[] { Param("@id", "e1") }));

			DataSet ds = new DataSet();
			// Two selects with no ';' between them fill two named tables in order. The second
			// select also uses top 1 and isnull(...). The test expects dept to be empty, because
			// the test inserts no department rows.
			DAC.FillDataSet(cs, CommandType.Text, "select EmployeeID from T_E_Sys_Employee select top 1 isnull(DeptName,'none') from T_E_Sys_Department", ds, new string[] { "emp", "dept" });
			Assert.Equal(1, ds.Tables["emp"].Rows.Count);
			Assert.Equal(0, ds.Tables["dept"].Rows.Count);

			IDbConnection conn = DAC.CreateConnection(cs);
			conn.Open();
			IDbTransaction trans = conn.BeginTransaction();
			DAC.ExecuteNonQuery(trans, CommandType.Text, "insert T_E_Sys_Employee (EmployeeID,EmployeeName) values ('e2','李四')");
			trans.Rollback();
			trans = conn.BeginTransaction();
			DAC.ExecuteNonQuery(trans, CommandType.Text, "insert T_E_Sys_Employee (EmployeeID,EmployeeName) values ('e3','王五')");
			// Counts 2 rows, e1 and e3: the rollback of the first transaction discarded e2. The
			// select runs inside the open transaction, so it also sees the uncommitted e3.
			Assert.Equal(2, DAC.ExecuteDataset(trans, CommandType.Text, "select * from T_E_Sys_Employee").Tables[0].Rows.Count);
			trans.Commit();
			conn.Close();

			// After the commit and close, ordering by ID must give exactly e1 then e3. This shows
			// the commit persisted and the rollback did not.
			using(IDataReader reader = DAC.ExecuteReader(cs, CommandType.Text, "select EmployeeID from T_E_Sys_Employee order by EmployeeID"))
			{
				Assert.True(reader.Read());
				Assert.Equal("e1", reader.GetString(0));
				Assert.True(reader.Read());
				Assert.Equal("e3", reader.GetString(0));
				Assert.False(reader.Read());
			}
		}

		// L2：按名称调用存储过程并按顺序给出参数值
		[Fact]
		public void StoredProcedureByNameWithValues()
		{
			// The procedures are created with plain SQL text, and their parameter lists give the
			// order in which the by-name overloads below bind their values.
			DAC.ExecuteNonQuery(cs, CommandType.Text, "create procedure AddRole @RoleID varchar(50), @RoleName nvarchar(50) as insert T_E_Sys_Role (RoleID,RoleName) values (@RoleID,@RoleName)");
			DAC.ExecuteNonQuery(cs, CommandType.Text, "create procedure GetRole @RoleID varchar(50) as select RoleName from T_E_Sys_Role where RoleID=@RoleID");

			DAC.ExecuteNonQuery(cs, "AddRole", "r1", "经理");
			Assert.Equal("经理", DAC.ExecuteScalar(cs, "GetRole", "r1"));
			DataSet ds = new DataSet();
			DAC.FillDataSet(cs, "GetRole", ds, new string[] { "role" }, "r1");
			Assert.Equal("经理", ds.Tables["role"].Rows[0][0]);
			// Passing more values than GetRole declares must raise ArgumentException rather than
			// silently dropping the extra value.
			Assert.Throws<ArgumentException>(() => DAC.ExecuteScalar(cs, "GetRole", "r1", "extra"));
		}

		// L3：命令生成器生成的插入、更新、删除命令把数据集写回数据库
		[Fact]
		public void DataSetWrittenBackThroughBuilderCommands()
		{
			// Two inserts in one batch, with neither INTO nor ';', must both land: r1 and r2.
			DAC.ExecuteNonQuery(cs, CommandType.Text, "insert T_E_Sys_Role (RoleID,RoleName) values ('r1','a') insert T_E_Sys_Role (RoleID,RoleName) values ('r2','b')");
			DataSet ds = new DataSet();
			DAC.FillDataSet(cs, CommandType.Text, "select RoleID,RoleName from T_E_Sys_Role select EmployeeID,EmployeeName from T_E_Sys_Employee", ds, new string[] { "T_E_Sys_Role", "T_E_Sys_Employee" });
			ds.Tables[1].Rows.Add(new object[] { "e9", "王九" });
			ds.Tables[0].Rows[0]["RoleName"] = "changed";
			// Delete marks r2 as deleted instead of removing it, so UpdateDataset can send a
			// delete for it. After the write-back the table should hold r1, renamed to changed,
			// and the new r3.
			ds.Tables[0].Rows[1].Delete();
			ds.Tables[0].Rows.Add(new object[] { "r3", "new" });

			IDbConnection conn = DAC.CreateConnection(cs);
			// The where 1=2 filter returns no rows; the adapter is only a source from which the
			// builder commands are generated.
			IDataAdapter adapter = DAC.CreateAdapter("select RoleID,RoleName from T_E_Sys_Role where 1=2", conn);
			IDbCommand insert = DAC.CreateCommand(adapter, BuilderCommandType.insertCommand);
			IDbCommand update = DAC.CreateCommand(adapter, BuilderCommandType.updateCommand);
			IDbCommand delete = DAC.CreateCommand(adapter, BuilderCommandType.deleteCommand);
			// The argument order is insert, delete, update. This differs from the order in which
			// the commands were created just above.
			DAC.UpdateDataset(insert, delete, update, ds, "T_E_Sys_Role");
			adapter = DAC.CreateAdapter("select EmployeeID,EmployeeName from T_E_Sys_Employee where 1=2", conn);
			DAC.UpdateDataset(DAC.CreateCommand(adapter, BuilderCommandType.insertCommand), DAC.CreateCommand(adapter, BuilderCommandType.deleteCommand), DAC.CreateCommand(adapter, BuilderCommandType.updateCommand), ds, "T_E_Sys_Employee");
			Assert.Equal("王九", DAC.ExecuteScalar(cs, CommandType.Text, "select EmployeeName from T_E_Sys_Employee where EmployeeID='e9'"));

			DataTable t = DAC.ExecuteDataset(cs, CommandType.Text, "select RoleID,RoleName from T_E_Sys_Role order by RoleID").Tables[0];
			Assert.Equal(2, t.Rows.Count);
			Assert.Equal("changed", t.Rows[0]["RoleName"]);
			Assert.Equal("r3", t.Rows[1]["RoleID"]);

			SYVIZA.WorkFlow.Engine.DataManager dm = new SYVIZA.WorkFlow.Engine.DataManager();
			conn.Open();
			// The assertion requires DataManager.Transaction to read null once the transaction it
			// holds has been committed.
			dm.Transaction = conn.BeginTransaction();
			dm.Transaction.Commit();
			Assert.Null(dm.Transaction);
			conn.Close();
		}
	}
}
