/*
 * Defines a DataSet with one workflow instance table whose nine columns are named by the public
 * constants and keyed on InstanceID. The constructor builds it, so every new instance holds the
 * empty table, ready to be filled or merged.
 */
using System;
using System.Data;

namespace SYVIZA.WorkFlow.Engine
{
	/// <summary>
	//  T_E_WF_Instance 表的DataSet描述
	/// </summary>
	public class DataInstance : DataSet
	{
		//T_E_WF_Instance 表的名称，在DataSetType枚举的Instance中使用到
		public const string INSTANCE_TABLENAME				= "T_E_WF_Instance";
		
		//在DataSetType枚举中Instance中使用到
		public const string INSTANCEID						= "InstanceID";
		public const string WORKFLOWID						= "WorkFlowId";
		public const string WORKFLOWPROCESSID				= "WorkFlowProcessID";
		public const string INSTANCENAME					= "InstanceName";
		public const string CREATEUSER						= "CreateUser";
		public const string CREATETIME						= "CreateTime";
		public const string ENDTIME							= "EndTime";
		public const string REMARK							= "Remark";
		public const string XPDL							= "XPDL";

		/// <summary>
		/// 构建相应的表
		/// </summary>
		private void BuildTables()
		{
			DataTable table = new DataTable(INSTANCE_TABLENAME);   
			table.Columns.Add(INSTANCEID,typeof(string));
			table.Columns.Add(WORKFLOWID,typeof(string));
			table.Columns.Add(WORKFLOWPROCESSID,typeof(string));
			table.Columns.Add(INSTANCENAME,typeof(string));
			table.Columns.Add(CREATEUSER,typeof(string));
			// CreateTime and EndTime are typed DateTime, so they accept date values or DBNull.
			// Text that does not parse as a date is rejected when assigned.
			table.Columns.Add(CREATETIME,typeof(DateTime));
			table.Columns.Add(ENDTIME,typeof(DateTime));
			table.Columns.Add(REMARK,typeof(string));
			table.Columns.Add(XPDL,typeof(string));
			

			// The single-column key makes InstanceID unique and non-null, so one row stands for
			// one instance and Rows.Find can locate it by that ID alone.
			DataColumn[] myPrimaryKeyColumn = new DataColumn[1];
			myPrimaryKeyColumn[0] = table.Columns[INSTANCEID];
			table.PrimaryKey = myPrimaryKeyColumn;

			this.Tables.Add(table);				
		}

		public DataInstance()
		{
			this.BuildTables();    
		}
	}
	
}
