/*
 * Defines a DataSet with one instance-state table of five columns keyed on StateID. The
 * constructor builds it, so each new instance starts with the empty schema.
 */
using System.Data;

namespace SYVIZA.WorkFlow.Engine
{
	/// <summary>
	//  T_E_WF_InstanceState 表的DataSet描述
	/// </summary>
	public class DataInstanceState : DataSet
	{
		//T_E_WF_InstanceState 表的名称，在DataSetType枚举的DataInstanceState中使用到
		public const string INSTANCESTATE_TABLENAME		 = "T_E_WF_InstanceState";

		//在DataSetType枚举中DataInstanceState中使用到
		public const string STATEID						 = "StateID";
		public const string INSTANCEID					 = "InstanceID";
		public const string STATETYPE					 = "StateType";
		public const string DEALUSER					 = "DealUser";
		public const string DEALTIME					 = "DealTime";
		/// <summary>
		/// 构建相应的表
		/// </summary>
		private void BuildTables()
		{
			DataTable table = new DataTable(INSTANCESTATE_TABLENAME);
			table.Columns.Add(STATEID,typeof(string));
			table.Columns.Add(INSTANCEID,typeof(string));
			table.Columns.Add(STATETYPE,typeof(string));
			table.Columns.Add(DEALUSER,typeof(string));
			// DealTime is a string column, unlike the DateTime columns of the instance table.
			// Times are stored and compared as text, and any format is accepted.
			table.Columns.Add(DEALTIME,typeof(string));
			DataColumn[] myPrimaryKeyColumn = new DataColumn[1];
			myPrimaryKeyColumn[0] = table.Columns[STATEID];
			table.PrimaryKey = myPrimaryKeyColumn;

			this.Tables.Add(table);				
		}

		public DataInstanceState ()
		{
			this.BuildTables();    
		}
	}
	
}
