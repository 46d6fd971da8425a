/*
 * Defines a DataSet with one current-activity table of four text columns keyed on StateID. The
 * constructor creates the schema, so each new instance is ready to be filled.
 */
using System.Data;

namespace SYVIZA.WorkFlow.Engine
{
	/// <summary>
	//  T_E_WF_CurrentActivity 表的DataSet描述
	/// </summary>
	public class DataCurrentActivity : DataSet
	{
		//T_E_WF_CurrentActivity 表的名称，在DataSetType枚举的DataCurrentActivity中使用到
		public const string CURRENTACTIVITY_TABLENAME = "T_E_WF_CurrentActivity";

		//在DataSetType枚举中DataCurrentActivity中使用到
		public const string STATEID						 = "StateID";
		public const string INSTANCEID					 = "InstanceID";
		public const string WORKFLOWID					 = "WorkFlowID";
		public const string ACTIVITYID					 = "ActivityId";
		/// <summary>
		/// 构建相应的表
		/// </summary>
		private void BuildTables()
		{
			DataTable table = new DataTable(CURRENTACTIVITY_TABLENAME);
			table.Columns.Add(STATEID,typeof(string));
			// Columns are added in this order, not in the order of the constants. Code that sets a
			// row by position through ItemArray must put ActivityId second and InstanceID third.
			table.Columns.Add(ACTIVITYID,typeof(string));
			table.Columns.Add(INSTANCEID,typeof(string));
			table.Columns.Add(WORKFLOWID,typeof(string));
			
			DataColumn[] myPrimaryKeyColumn = new DataColumn[1];
			myPrimaryKeyColumn[0] = table.Columns[STATEID];
			table.PrimaryKey = myPrimaryKeyColumn;

			this.Tables.Add(table);				
		}

		public DataCurrentActivity ()
		{
			this.BuildTables();    
		}
	}
	
}
