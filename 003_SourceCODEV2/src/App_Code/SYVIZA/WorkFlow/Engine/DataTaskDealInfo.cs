/*
 * Builds a DataSet holding one table whose columns are named by the public constants, so callers
 * can use those constants to find the table and its fields. The table exists as soon as the
 * constructor returns, keyed on DealInfoID, with DealTime stored as DateTime and DealType as
 * Int16.
 */
using System;
using System.Data;

namespace SYVIZA.WorkFlow.Engine
{
	/// <summary>
	/// This class	defines a DataSet to hold TaskDealInfoBag information.
	/// </summary>
	public class DataTaskDealInfo : DataSet
	{
		public const string TASKDEALINFO_TABLENAME          = "T_E_WF_UserDealInfo";
        public const string DEALINFOID                      = "DealInfoID";
		public const string TASKID  				        = "TaskID";
		public const string DEALUSER  				        = "DealUser";
		public const string DEALADVICE      		        = "DealAdvice";
		public const string DEALTIME     			        = "DealTime";
		public const string DEALTYPE         		        = "DealType";
		/// <summary>
		/// Columns added without a type are string columns, so DealInfoID, TaskID, DealUser and
		/// DealAdvice all hold text.
		/// </summary>
		private void BuildTables()
		{
			DataTable  taskTable = new DataTable(TASKDEALINFO_TABLENAME);
            taskTable.Columns.Add(DEALINFOID);  
            taskTable.Columns.Add(TASKID); 
            taskTable.Columns.Add(DEALUSER);              
            taskTable.Columns.Add(DEALADVICE);            
            taskTable.Columns.Add(DEALTIME,       typeof(DateTime));              
            taskTable.Columns.Add(DEALTYPE,  typeof(Int16));            
            // Setting the primary key makes DealInfoID unique and non-null, so adding a row with a
            // repeated or null DealInfoID throws.
            DataColumn[] pk = new DataColumn[1];
            pk[0] = taskTable.Columns[DEALINFOID];
            taskTable.PrimaryKey = pk;
            this.Tables.Add(taskTable);
		} 

		/// <summary>
		/// The table is built here, so Tables[TASKDEALINFO_TABLENAME] can be used right after
		/// construction.
		/// </summary>
		public DataTaskDealInfo()
		{
			BuildTables();
		} 
	}
}
