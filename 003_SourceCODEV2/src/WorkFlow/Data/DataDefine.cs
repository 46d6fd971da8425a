/*
 * Defines a DataSet with one workflow definition table keyed on WorkFlowId. The constructor
 * creates its columns, so each instance starts with the empty schema.
 */
using System;
using System.Data;

namespace SYVIZA.WorkFlow.Engine
{
	/// <summary>
	//  T_E_WF_Define 表的DataSet描述
	/// </summary>
	public class DataDefine : DataSet
	{
		//T_E_WF_Define 表的名称，在DataSetType枚举的DataDefine中使用到
		public const string DEFINE_TABLENAME				= "T_E_WF_Define";

		//在DataSetType枚举中DataDefine中使用到
		public const string WORKFLOWID						= "WorkFlowId";
		public const string WORKFLOWNAME					= "WorkFlowName";
		public const string WORKFLOWCATALOG					= "WorkFlowCatalog";
		public const string XPDL							= "XPDL";
		public const string WORKFLOWIMAGE					= "WorkFlowImage";
		public const string ISDEL							= "IsDel";
		/// <summary>
		/// 构建相应的表
		/// </summary>
		private void BuildTables()
		{
			DataTable table = new DataTable(DEFINE_TABLENAME);
			table.Columns.Add(WORKFLOWID,typeof(string));
			table.Columns.Add(WORKFLOWNAME,typeof(string));
			table.Columns.Add(WORKFLOWCATALOG,typeof(string));
			table.Columns.Add(XPDL,typeof(string));
			table.Columns.Add(WORKFLOWIMAGE,typeof(string));
			// IsDel is a 16-bit integer, unlike the text columns, so values assigned to it must
			// convert to Int16, which holds -32768 to 32767. A value such as 1 fits.
			table.Columns.Add(ISDEL,typeof(Int16));
			DataColumn[] myPrimaryKeyColumn = new DataColumn[1];
			myPrimaryKeyColumn[0] = table.Columns[WORKFLOWID];
			table.PrimaryKey = myPrimaryKeyColumn;

			this.Tables.Add(table);				
		}

		public DataDefine()
		{
			this.BuildTables();    
		}
	}
	
}
