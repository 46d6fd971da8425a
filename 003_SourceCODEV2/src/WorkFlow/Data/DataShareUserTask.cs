/*
 * Defines a DataSet with one shared-task table of six text columns keyed on ShareUserTaskID. The
 * constructor builds the schema, so every new instance is ready to be filled.
 */
using System.Data;

namespace SYVIZA.WorkFlow.Engine
{
	/// <summary>
	//  T_E_WF_UserShareTask 表的DataSet描述
	/// </summary>
	public class DataShareUserTask : DataSet
	{
		//T_E_WF_UserShareTask 表的名称，在DataSetType枚举的DataShareUserTask中使用到
		public const string SHAREUSERTASK_TABLENAME		  = "T_E_WF_UserShareTask";

		//在DataSetType枚举中DataShareUserTask中使用到
		public const string SHAREUSERTASKID				  = "ShareUserTaskID";
		public const string INSTANCEID					  = "InstanceID";
		public const string WORKFLOWID					  = "WorkFlowID";
		public const string TASKID						  = "TaskID";
		public const string EMPLOYEEID					  = "EmployeeID";
		public const string ISAPPLY						  = "IsApply";
		/// <summary>
		/// 构建相应的表
		/// </summary>
		private void BuildTables()
		{
			DataTable table = new DataTable(SHAREUSERTASK_TABLENAME);   
			table.Columns.Add(SHAREUSERTASKID,typeof(string));
			table.Columns.Add(TASKID,typeof(string));
			table.Columns.Add(EMPLOYEEID,typeof(string));
			// IsApply is kept as text rather than a boolean, so callers read and write it as a
			// string value.
			table.Columns.Add(ISAPPLY,typeof(string));
			table.Columns.Add(INSTANCEID,typeof(string));
			table.Columns.Add(WORKFLOWID,typeof(string));

			// Only ShareUserTaskID is the key, so the same task may be shared with the same
			// employee in more than one row, as long as each row has its own ID.
			DataColumn[] myPrimaryKeyColumn = new DataColumn[1];
			myPrimaryKeyColumn[0] = table.Columns[SHAREUSERTASKID];
			table.PrimaryKey = myPrimaryKeyColumn;

			this.Tables.Add(table);				
		}

		public DataShareUserTask()
		{
			this.BuildTables();    
		}
	}
	
}
