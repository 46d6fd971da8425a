using System;
using System.Data;

namespace SYVIZA.WorkFlow.Engine
{
	/// <summary>
	/// This class	defines a DataSet to hold TaskBag information.
	/// </summary>
	public class DataTask : DataSet
	{
		/// <summary>
		/// Callers look up the table and its columns by these strings, so changing a value breaks
		/// any lookup that uses the old text.
		/// </summary>
		public const string TASK_TABLENAME          = "T_E_WF_Task";
		public const string TASKID  				= "TaskID";
		public const string TASKNAME  				= "TaskName";
		public const string INSTANCEID      		= "InstanceID";
		public const string ACTIVITYID     			= "ActivityId";
		public const string ARRIVETIME         		= "ArriveTime";
		public const string CANASSIGNPERFORMER      = "CanAssignPerformer";
		public const string CANRELEGATETO           = "CanRelegateTo";
		public const string CANHANGUP               = "CanHangUp";
		public const string CANROLLBACK             = "CanRollBack";
		public const string CANSTOPINSTANCE         = "CanStopInstance";
		public const string CANSEEATTACHMENT        = "CanSeeAttachment";
		public const string CANSEEDEALINFO          = "CanSeeDealInfo";
		public const string TASKDEFINETYPE			= "TaskDefineType";
		public const string TASKTYPE				= "TaskType";
		public const string ROLLBACKFROM			= "RollBackFrom";
        public const string ROLLFROMTASK            = "RollFromTask";
        public const string ACTIVITYINROLLBACKROUTE = "ActivityInRollBackRoute";
        public const string FINISHTRANSITIONINROLLBACKROUTE = "FinishTransitionInRollBackRoute";
		private void BuildTables()
		{
			DataTable  taskTable = new DataTable(TASK_TABLENAME);
			taskTable.Columns.Add(TASKID,   typeof(string));          
            // Columns added without a type are string columns.
            taskTable.Columns.Add(TASKNAME); 
            taskTable.Columns.Add(INSTANCEID);              
            taskTable.Columns.Add(ACTIVITYID);            
            taskTable.Columns.Add(ARRIVETIME,       typeof(DateTime));              
            // The Can* flags and TaskType are stored as Int16, not bool, so callers read and
            // compare them as numbers.
            taskTable.Columns.Add(CANASSIGNPERFORMER,  typeof(Int16));            
            taskTable.Columns.Add(CANRELEGATETO,    typeof(Int16));              
            taskTable.Columns.Add(CANHANGUP, typeof(Int16));            
            taskTable.Columns.Add(CANROLLBACK, typeof(Int16));               
            taskTable.Columns.Add(CANSTOPINSTANCE, typeof(Int16));               
            taskTable.Columns.Add(CANSEEATTACHMENT, typeof(Int16));          
            taskTable.Columns.Add(CANSEEDEALINFO, typeof(Int16));
            taskTable.Columns.Add(TASKDEFINETYPE, typeof(string)); 
            taskTable.Columns.Add(TASKTYPE, typeof(Int16)); 
            taskTable.Columns.Add(ROLLBACKFROM, typeof(string)); 
            taskTable.Columns.Add(ROLLFROMTASK, typeof(string));
            taskTable.Columns.Add(ACTIVITYINROLLBACKROUTE, typeof(string));
            taskTable.Columns.Add(FINISHTRANSITIONINROLLBACKROUTE, typeof(string));
            // Making TaskID the primary key forces it to be unique and non-null. Adding a row with
            // a duplicate or null TaskID throws.
            DataColumn[] pk = new DataColumn[1];
            pk[0] = taskTable.Columns[TASKID];
            taskTable.PrimaryKey = pk;
            this.Tables.Add(taskTable);
		} 

		/// <summary>
		/// Every instance starts with one empty task table under TASK_TABLENAME.
		/// </summary>
		public DataTask()
		{
			BuildTables();
		} 
	}
}
