/*
 * Defines a DataSet with one handled-activity table of five text columns keyed on HandleId. The
 * constructor creates the schema, so each new instance is ready to receive rows.
 */
using System.Data;

namespace SYVIZA.WorkFlow.Engine
{
	/// <summary>
	//  T_E_WF_HandledActivity 表的DataSet描述
	/// </summary>
	public class DataHandledActivity : DataSet
	{
		//T_E_WF_HandledActivity 表的名称，在DataSetType枚举的DataHandledActivity中使用到
		public const string HANDLEDACTIVITY_TABLENAME	  = "T_E_WF_HandledActivity";

		//在DataSetType枚举中DataHandledActivity中使用到
		public const string HANDLEID					  = "HandleId";
		public const string INSTANCEID					  = "InstanceID";
		public const string WORKFLOWID					  = "WorkFlowID";
		public const string ACTIVITYID					  = "ActivityId";
		public const string TEMPDATAID					  = "TempDataID";
		/// <summary>
		/// 构建相应的表
		/// </summary>
		private void BuildTables()
		{
			DataTable table = new DataTable(HANDLEDACTIVITY_TABLENAME);
			// The column order here differs from the constant order, so positional access sees
			// HandleId, ActivityId, TempDataID, InstanceID and WorkFlowID in that order.
			table.Columns.Add(HANDLEID,typeof(string));
			table.Columns.Add(ACTIVITYID,typeof(string));
			table.Columns.Add(TEMPDATAID,typeof(string));
			table.Columns.Add(INSTANCEID,typeof(string));
			table.Columns.Add(WORKFLOWID,typeof(string));
			
			// Only HandleId is the key, so one activity may appear in many rows of the same
			// instance as long as each HandleId differs.
			DataColumn[] myPrimaryKeyColumn = new DataColumn[1];
			myPrimaryKeyColumn[0] = table.Columns[HANDLEID];
			table.PrimaryKey = myPrimaryKeyColumn;

			this.Tables.Add(table);				
		}

		public DataHandledActivity()
		{
			this.BuildTables();    
		}
	}
	
}
