/*
 * Defines a DataSet with one deal-user table of three text columns. The constructor builds it, so
 * every new instance is ready to be filled.
 */
using System.Data;

namespace SYVIZA.WorkFlow.Engine
{
	/// <summary>
	//  T_E_WF_DealUser 表的DataSet描述
	/// </summary>
	public class DataDealUser : DataSet
	{
		//T_E_WF_DealUser 表的名称，在DataSetType枚举的DataDealUser中使用到
		public const string DEALUSER_TABLENAME			  = "T_E_WF_DealUser";

		//在DataSetType枚举中DataDealUser中使用到
		public const string INSTANCEID					  = "InstanceID";
		public const string EMPLOYEEID					  = "EmployeeID";
		public const string ACTIVITYID					  = "ActivityID";
		/// <summary>
		/// 构建相应的表
		/// </summary>
		private void BuildTables()
		{
			DataTable table = new DataTable(DEALUSER_TABLENAME);   
			table.Columns.Add(INSTANCEID,typeof(string));
			table.Columns.Add(EMPLOYEEID,typeof(string));
			table.Columns.Add(ACTIVITYID,typeof(string));

			// The key spans all three columns, so the same employee may appear for many instances
			// or activities. A repeated instance-employee-activity triple is rejected, and none of
			// the three may be null.
			DataColumn[] myPrimaryKeyColumn = new DataColumn[3];
			myPrimaryKeyColumn[0] = table.Columns[INSTANCEID];
			myPrimaryKeyColumn[1] = table.Columns[EMPLOYEEID];
			myPrimaryKeyColumn[2] = table.Columns[ACTIVITYID];
			table.PrimaryKey = myPrimaryKeyColumn;

			this.Tables.Add(table);				
		}

		public DataDealUser()
		{
			this.BuildTables();    
		}
	}
	
}
