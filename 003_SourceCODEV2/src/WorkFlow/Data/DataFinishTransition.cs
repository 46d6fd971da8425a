/*
 * Defines a DataSet with one finished-transition table of four text columns. The constructor
 * builds it and sets a two-column key, so each instance starts as an empty, keyed table.
 */
using System.Data;

namespace SYVIZA.WorkFlow.Engine
{
	/// <summary>
	//  T_E_WF_FinishTransition 表的DataSet描述
	/// </summary>
	public class DataFinishTransition : DataSet
	{
		//T_E_WF_FinishTransition 表的名称，在DataSetType枚举的DataFinishTransition中使用到
		public const string FINISHTRANSITION_TABLENAME	= "T_E_WF_FinishTransition";

		//在DataSetType枚举中DataFinishTransition中使用到
		public const string INSTANCEID					= "InstanceID";
		public const string TRANSITIONID				= "TransitionID";
		public const string FROMACTIVITY				= "FromActivity";
		public const string ENDACTIVITY					= "EndActivity";
		/// <summary>
		/// 构建相应的表
		/// </summary>
		private void BuildTables()
		{
			DataTable table = new DataTable(FINISHTRANSITION_TABLENAME);
			table.Columns.Add(INSTANCEID,typeof(string));
			table.Columns.Add(TRANSITIONID,typeof(string));
			table.Columns.Add(FROMACTIVITY,typeof(string));
			table.Columns.Add(ENDACTIVITY,typeof(string));
			
			// The key pairs InstanceID with TransitionID, so a transition is recorded once per
			// instance. Rows (A, T1) and (B, T1) are both accepted, while a second (A, T1) is
			// rejected; Rows.Find takes both values in this order.
			DataColumn[] myPrimaryKeyColumn = new DataColumn[2];
			myPrimaryKeyColumn[0] = table.Columns[INSTANCEID];
			myPrimaryKeyColumn[1] = table.Columns[TRANSITIONID];
			table.PrimaryKey = myPrimaryKeyColumn;

			this.Tables.Add(table);				
		}

		public DataFinishTransition()
		{
			this.BuildTables();    
		}
	}
	
}
