/*
 * Reports the progress of workflow activities and tasks by querying tables through Utility. An
 * activity's state comes from two lookups in a fixed order: a row in the handled-activity table
 * means Finished, otherwise a row in the current-activity table means Ondeal, otherwise WaitStart.
 * The activity overloads differ only in taking an Instance and Activity or raw IDs, and in whether
 * a transaction is passed. A task's state comes from scanning the instance's on-deal task list for
 * a matching task ID.
 */
using System.Data;

namespace SYVIZA.WorkFlow.Engine
{
	public class MonitorEngine
	{
		public MonitorEngine()
		{
			
		}

		public enum ActivityState
		{
			Finished,
			Ondeal,
			WaitStart
		}

		public enum TaskState
		{
			Ondeal,
			UnKnown
		}

		/// <summary>
		/// The object overloads use instance.InstanceID and act.GetId() as the lookup keys.
		/// </summary>
		public ActivityState CheckActivityState(Instance instance,XPDLParser.Elements.Activity act, IDbTransaction trans)
		{
			System.Data.DataSet datahandle = Utility.GetHandledActivity(instance.InstanceID,act.GetId(),trans);
			// The handled table is checked first, so an activity with rows in both tables reports
			// Finished.
			if(datahandle.Tables["T_E_WF_HandledActivity"].Rows.Count> 0) return ActivityState.Finished;
			System.Data.DataSet datacurrent = Utility.GetCurrentActivity(instance.InstanceID,act.GetId(),trans);
			if(datacurrent.Tables["T_E_WF_CurrentActivity"].Rows.Count>0) return ActivityState.Ondeal;
			return ActivityState.WaitStart;
		}
		
		public  ActivityState CheckActivityState(Instance instance,XPDLParser.Elements.Activity act )
		{
			System.Data.DataSet datahandle = Utility.GetHandledActivity(instance.InstanceID,act.GetId());
			if(datahandle.Tables["T_E_WF_HandledActivity"].Rows.Count> 0) return ActivityState.Finished;
			System.Data.DataSet datacurrent = Utility.GetCurrentActivity(instance.InstanceID,act.GetId());
			if(datacurrent.Tables["T_E_WF_CurrentActivity"].Rows.Count>0) return ActivityState.Ondeal;
			return ActivityState.WaitStart;
		}
		public ActivityState CheckActivityState(string instanceID,string activityID,IDbTransaction trans)
		{
			System.Data.DataSet datahandle = Utility.GetHandledActivity(instanceID,activityID,trans);
			if(datahandle.Tables["T_E_WF_HandledActivity"].Rows.Count> 0) return ActivityState.Finished;
			System.Data.DataSet datacurrent = Utility.GetCurrentActivity(instanceID,activityID,trans);
			if(datacurrent.Tables["T_E_WF_CurrentActivity"].Rows.Count>0) return ActivityState.Ondeal;
			return ActivityState.WaitStart;
		}
		
		public  ActivityState CheckActivityState(string instanceID,string activityID )
		{
			System.Data.DataSet datahandle = Utility.GetHandledActivity(instanceID,activityID);
			if(datahandle.Tables["T_E_WF_HandledActivity"].Rows.Count> 0) return ActivityState.Finished;
			System.Data.DataSet datacurrent = Utility.GetCurrentActivity(instanceID,activityID);
			if(datacurrent.Tables["T_E_WF_CurrentActivity"].Rows.Count>0) return ActivityState.Ondeal;
			return ActivityState.WaitStart;
		}

		/// <summary>
		/// Uses a linear, case-sensitive scan; any task not in the on-deal list, including a
		/// finished or unknown one, yields UnKnown.
		/// </summary>
		public TaskState CheckTaskState(string instanceID,string taskID)
		{
			DataTask tasks=Utility.GetOnDealTask(instanceID);
			bool onDeal=false;
			for(int i=0;i<tasks.Tables["T_E_WF_Task"].Rows.Count;i++)
			{
				if(tasks.Tables["T_E_WF_Task"].Rows[i]["TaskID"].ToString()==taskID) 
				{
					onDeal=true;
					break;
				}
			}
			if(onDeal) return TaskState.Ondeal;
			return TaskState.UnKnown;
		}
		/// <summary>
		/// Same scan, with the on-deal query run inside the given transaction.
		/// </summary>
		public TaskState CheckTaskState(string instanceID,string taskID,IDbTransaction trans)
		{
			DataTask tasks=Utility.GetOnDealTask(instanceID,trans);
			bool onDeal=false;
			for(int i=0;i<tasks.Tables["T_E_WF_Task"].Rows.Count;i++)
			{
				if(tasks.Tables["T_E_WF_Task"].Rows[i]["TaskID"].ToString()==taskID) 
				{
					onDeal=true;
					break;
				}
			}
			if(onDeal) return TaskState.Ondeal;
			return TaskState.UnKnown;
		}
	}
}
