/*
 * Builds a DataSet with a single table keyed on UserTaskID that links an employee ID to a task ID,
 * along with instance and workflow IDs, an Int16 IsTransmit flag and an OrignalTaskID. The public
 * constants name the table and its columns, and the table is in place once the constructor
 * returns.
 */
using System;
using System.Data;
namespace SYVIZA.WorkFlow.Engine
{
	/// <summary>
	/// This class	defines a DataSet to hold Users Binding to Task information.
	/// </summary>
    public class DataUserTask : DataSet
    {
        public const string USERTASK_TABLENAME          = "T_E_WF_UserTask";
        public const string USERTASKID                  = "UserTaskID";
        public const string TASKID  				    = "TaskID";
        public const string INSTANCEID                  = "InstanceID";
        public const string WORKFLOWID                  = "WorkFlowID";
        public const string EMPLOYEEID  				= "EmployeeID";
        public const string ISTRANSMIT                  = "IsTransmit";
        public const string ORIGNALTASKID               = "OrignalTaskID";
        private void BuildTables()
        {
            // The columns are added in a different order than the constants are declared:
            // UserTaskID, TaskID, EmployeeID, IsTransmit, OrignalTaskID, InstanceID, WorkFlowID.
            // Code that reads columns by index must follow this order.
            DataTable userTaskTable = new DataTable(USERTASK_TABLENAME);
            userTaskTable.Columns.Add(USERTASKID);
            userTaskTable.Columns.Add(TASKID); 
            userTaskTable.Columns.Add(EMPLOYEEID);  
            // IsTransmit is the only typed column here, and it holds Int16 values, while every
            // other column stores strings.
            userTaskTable.Columns.Add(ISTRANSMIT, typeof(Int16)); 
            userTaskTable.Columns.Add(ORIGNALTASKID);
            userTaskTable.Columns.Add(INSTANCEID);
            userTaskTable.Columns.Add(WORKFLOWID);
            // Because UserTaskID is the key, a repeated or null UserTaskID is rejected when a row
            // is added.
            DataColumn[] pk = new DataColumn[1];
            pk[0] = userTaskTable.Columns[USERTASKID];
            userTaskTable.PrimaryKey = pk;
            this.Tables.Add(userTaskTable);
        }

        public DataUserTask()
        {
            BuildTables();
        } 		
	}
}
