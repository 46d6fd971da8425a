/*
 * Defines a DataSet holding one attachment table whose six text columns are named by the public
 * constants, so callers fill, read or find rows by these names. The constructor builds the schema,
 * so every new instance already contains the empty table, keyed on the attachment ID.
 */
using System.Data;

namespace SYVIZA.WorkFlow.Engine
{
	/// <summary>
	//  T_E_WF_Attachment 表的DataSet描述
	/// </summary>
	public class DataAttachment : DataSet
	{
		//T_E_WF_Attachment 表的名称，在DataSetType枚举的Attachment中使用到
		public const string ATTACHMENT_TABLENAME		  = "T_E_WF_Attachment";

		//在DataSetType枚举中Attachment中使用到
		public const string ATTACHMENTID				  = "AttachmentID";
		public const string DEALINFOID					  = "DealInfoID";
		public const string TASKID						  = "TaskID";
		public const string INSTANCEID					  = "InstanceID";
		public const string ATTACHMENTNAME				  = "AttachmentName";
		public const string CONTENT						  = "Content";
		/// <summary>
		/// 构建相应的表
		/// </summary>
		private void BuildTables()
		{
			DataTable table = new DataTable(ATTACHMENT_TABLENAME);   
			table.Columns.Add(ATTACHMENTID,typeof(string));
			table.Columns.Add(DEALINFOID,typeof(string));
			table.Columns.Add(INSTANCEID,typeof(string));
			table.Columns.Add(TASKID,typeof(string));
			table.Columns.Add(ATTACHMENTNAME,typeof(string));
			table.Columns.Add(CONTENT,typeof(string));

			// Setting the primary key makes AttachmentID unique and non-null. Rows.Find can then
			// look up by it, and adding a second row with the same ID throws.
			DataColumn[] myPrimaryKeyColumn = new DataColumn[1];
			myPrimaryKeyColumn[0] = table.Columns[ATTACHMENTID];
			table.PrimaryKey = myPrimaryKeyColumn;

			this.Tables.Add(table);				
		}

		public DataAttachment()
		{
			this.BuildTables();    
		}
	}
	
}
