/*
 * Defines a DataSet with one instance-application table of three text columns. The constructor
 * builds it with a composite key, so each new instance starts empty and keyed.
 */
using System.Data;

namespace SYVIZA.WorkFlow.Engine
{
	/// <summary>
	//  T_E_WF_InstanceApp 表的DataSet描述
	/// </summary>
	public class DataInstanceApp : DataSet
	{
		//T_E_WF_InstanceApp 表的名称，在DataSetType枚举的DataInstanceApp中使用到
		public const string INSTANCEAPP_TABLENAME					= "T_E_WF_InstanceApp";
		
		//在DataSetType枚举中DataInstanceApp中使用到
		public const string APPNAME									= "AppName";
		public const string INSTANCEID								= "InstanceID";
		public const string APPDATAID								= "AppDataID";
		/// <summary>
		/// 构建相应的表
		/// </summary>
		private void BuildTables()
		{
			DataTable table = new DataTable(INSTANCEAPP_TABLENAME);   
			table.Columns.Add(APPNAME,typeof(string));
			table.Columns.Add(INSTANCEID,typeof(string));
			table.Columns.Add(APPDATAID,typeof(string));

			// The key is InstanceID plus AppDataID and leaves out AppName. Two rows with the same
			// instance and data ID but different AppName values still clash.
			DataColumn[] myPrimaryKeyColumn = new DataColumn[2];
			myPrimaryKeyColumn[0] = table.Columns[INSTANCEID];
			myPrimaryKeyColumn[1] = table.Columns[APPDATAID];
			table.PrimaryKey = myPrimaryKeyColumn;

			this.Tables.Add(table);				
		}

		public DataInstanceApp()
		{
			this.BuildTables();    
		}
	}
	
}
