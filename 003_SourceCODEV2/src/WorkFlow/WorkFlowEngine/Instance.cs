/*
 * Builds a read-only snapshot of one workflow instance from a data row. Each constructor first
 * copies the instance columns into string fields. It then looks up the instance-state table by the
 * instance ID to fill the state code, deal time and deal user. The transaction overload passes its
 * transaction to that lookup. The getters return the stored values, except two: InstanceState maps
 * the stored code to an enum, and XPDL parses the stored text into a new XmlDocument on every
 * read.
 */
using System;
using System.Data;
using System.Xml;
using System.IO;
using System.Text;
using SYVIZA.WorkFlow.Engine;

namespace SYVIZA.WorkFlow.Engine
{
	[Serializable()]
	public class Instance
	{
		private string instanceID="";
		private string createUser="";
		private string createTime="";
		private string endTime="";
		private string instanceName="";
		/// <summary>
		/// Raw state code from StateType; it stays 0 (Normal) when no state row exists.
		/// </summary>
		private int instanceState=0;
		private string dealTime="";
		private string dealUser="";
		private string remark="";
		private string workflowProcessID="";
		private string workflowID="";
		private string xpdl="";

		/// <summary>
		/// Every named column must exist in the row or the indexer throws; a DBNull value becomes
		/// an empty string through ToString.
		/// </summary>
		public Instance(DataRow dr)
		{
			instanceID = dr["InstanceID"].ToString();
			createUser = dr["CreateUser"].ToString();
			createTime = dr["CreateTime"].ToString();
			endTime =dr["EndTime"].ToString();
			instanceName = dr["InstanceName"].ToString();
			remark = dr["Remark"].ToString();
			workflowProcessID = dr["WorkFlowProcessID"].ToString();
			workflowID = dr["WorkFlowId"].ToString();
			xpdl = dr["XPDL"].ToString();
			
			DataInstanceState data = Utility.GetWorkFlowInstanceStateByInstanceID(instanceID);
			// Only the first state row is used; with no rows, the state code keeps 0 and the deal
			// time and deal user stay empty.
			if(data.Tables["T_E_WF_InstanceState"].Rows.Count>0)
			{
				// int.Parse throws if StateType is empty or not numeric.
				instanceState = int.Parse(data.Tables["T_E_WF_InstanceState"].Rows[0]["StateType"].ToString());
				dealTime = data.Tables["T_E_WF_InstanceState"].Rows[0]["DealTime"].ToString();
				dealUser = data.Tables["T_E_WF_InstanceState"].Rows[0]["DealUser"].ToString();
			}
		}

		/// <summary>
		/// Same as the other constructor, but the state lookup runs inside the given transaction.
		/// </summary>
		public Instance(DataRow dr,IDbTransaction trans)
		{
			instanceID = dr["InstanceID"].ToString();
			createUser = dr["CreateUser"].ToString();
			createTime = dr["CreateTime"].ToString();
			endTime =dr["EndTime"].ToString();
			instanceName = dr["InstanceName"].ToString();
			remark = dr["Remark"].ToString();
			workflowProcessID = dr["WorkFlowProcessID"].ToString();
			workflowID = dr["WorkFlowId"].ToString();
			xpdl = dr["XPDL"].ToString();
			
			DataInstanceState data = Utility.GetWorkFlowInstanceStateByInstanceID(instanceID,trans);
			if(data.Tables["T_E_WF_InstanceState"].Rows.Count>0)
			{
				instanceState = int.Parse(data.Tables["T_E_WF_InstanceState"].Rows[0]["StateType"].ToString());
				dealTime = data.Tables["T_E_WF_InstanceState"].Rows[0]["DealTime"].ToString();
				dealUser = data.Tables["T_E_WF_InstanceState"].Rows[0]["DealUser"].ToString();
			}
		}

		public string CreateTime 
		{
			get
			{
				return createTime;
			}

		}

		public string CreateUser 
		{
			get
			{
				return createUser;
			}
		}

		public string EndTime 
		{
			get
			{
				return endTime;
			}
		}

		public TaskCollection GetActivityTask()
		{
			return null;
		}

		public TaskCollection GetAllTask()
		{
			return null;
		}

		public TaskCollection GetUnArriveTask()
		{
			return null;
		}

		public string InstanceID
		{
			get
			{
				return instanceID;
			}
		}

		public string InstanceName 
		{
			get
			{
				return instanceName;
			}
		}

		public InstanceState InstanceState
		{
			get
			{
				// Example: a code of 1 gives HangUp; any code outside 0 to 2, such as 7, falls
				// through to Normal.
				switch(instanceState)
				{
					case 0:
						return InstanceState.Normal;
					case 1:
						return InstanceState.HangUp;
					case 2:
						return InstanceState.Stop;
				}
				return InstanceState.Normal;
			}
		}

		public string DealTime 
		{
			get
			{
				return dealTime;
			}
		}

		public string DealUser 
		{
			get
			{
				return dealUser;
			}
		}

		public string Remark 
		{
			get
			{
				return remark;
			}
		}
	
		public string WorkFlowProcessID 
		{
			get
			{
				return workflowProcessID;
			}
		}

		public string WorkFlowID 
		{
			get
			{
				return workflowID;
			}
		}

		/// <summary>
		/// Parses the stored text anew on each read, so edits to the returned document do not
		/// change the instance; an empty or malformed xpdl string makes Load throw.
		/// </summary>
		public XmlDocument XPDL
		{
			get
			{
				Encoding encode = Encoding.UTF8; 
				byte [] byteArray = encode.GetBytes(xpdl); 
				MemoryStream stream = new MemoryStream(byteArray); 
				XmlDocument doc = new XmlDocument();
				// A null resolver stops the parser from fetching external DTDs or entities while
				// loading.
				doc.XmlResolver = null;
				doc.Load(stream);
				stream.Close();
				return doc;
			}					
		}
	}
}
