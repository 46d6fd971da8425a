/*
 * Loads one workflow task from a data row and exposes it read-only. The constructor copies the
 * row, parsing the type and permission columns as Int16. It then loads the owning instance row by
 * ID and builds an Instance, which runs its own state query. The transaction constructor keeps its
 * transaction and uses it for that load and for later TaskState reads. OnEndTask gives the stored
 * instance and this task to DriverEngine.CheckNextTask and returns its list.
 */
using System;
using System.Data;
using System.Collections;
using SYVIZA.WorkFlow.Engine;
using SYVIZA.DB;

namespace SYVIZA.WorkFlow.Engine
{
	[Serializable()]
	public class Task
	{
		private string taskID="";
		private string taskName="";
		private string instanceID="";
		private string activityID="";
		/// <summary>
		/// Both constructors overwrite this with the row's ArriveTime.
		/// </summary>
		private DateTime arriveTime=System.DateTime.Now;
		/// <summary>
		/// Raw type code, mapped to TaskType by the Type property.
		/// </summary>
		private int taskType=0;
		private string taskDefineType="";
		/// <summary>
		/// Permission flags are stored as ints; the Can* getters treat any nonzero value as true.
		/// </summary>
		private int canHangUp=0;
		private int canRollBack=0;
		private int canTerminate=0;
		private int canSeeAttachment=0;
		private int canSeeDealInfo=0;
		private int canAssignTask=0;
		private int canAssignNextPerfomer=0;
		private string rollBackFrom="";
		private Instance instance=null;
		private string rollBackFromTask="";
		private string activityInRollBackRoute="";
		private string finishTransitionInRollBackRoute="";
		/// <summary>
		/// Null when built by the first constructor; TaskState then queries without a transaction.
		/// </summary>
		private IDbTransaction iTrans=null;

		/// <summary>
		/// Every named column must exist; the Int16 columns must hold numbers within -32768 to
		/// 32767, or Parse throws, and ArriveTime must be a date string Convert.ToDateTime can
		/// read.
		/// </summary>
		public Task(DataRow drTask)
		{
			taskID = drTask["TaskID"].ToString();
			taskName = drTask["TaskName"].ToString();
			instanceID = drTask["InstanceID"].ToString();
			activityID = drTask["ActivityId"].ToString();
			arriveTime =  Convert.ToDateTime(drTask["ArriveTime"].ToString());
			taskType = System.Int16.Parse(drTask["TaskType"].ToString());
			taskDefineType = drTask["TaskDefineType"].ToString();
			canHangUp = System.Int16.Parse(drTask["CanHangUp"].ToString());
			canRollBack = System.Int16.Parse(drTask["CanRollBack"].ToString());
			canTerminate = System.Int16.Parse(drTask["CanStopInstance"].ToString());
			canSeeAttachment = System.Int16.Parse(drTask["CanSeeAttachment"].ToString());
			canSeeDealInfo = System.Int16.Parse(drTask["CanSeeDealInfo"].ToString());
			canAssignTask = System.Int16.Parse(drTask["CanRelegateTo"].ToString());
			canAssignNextPerfomer = System.Int16.Parse(drTask["CanAssignPerformer"].ToString());
			rollBackFromTask = drTask["RollFromTask"].ToString();
			activityInRollBackRoute = drTask["ActivityInRollBackRoute"].ToString();
			finishTransitionInRollBackRoute = drTask["FinishTransitionInRollBackRoute"].ToString();
			// An existing column never yields null here, because a DBNull value is not null; a
			// DBNull value becomes an empty string.
			if(drTask["RollBackFrom"] != null)
				rollBackFrom = drTask["RollBackFrom"].ToString();
			// Rows[0] throws if no instance row matches instanceID.
			DataInstance data=Utility.GetInstanceData(instanceID);	
			instance=new Instance(data.Tables["T_E_WF_Instance"].Rows[0]);
		}

		public Task(DataRow drTask,IDbTransaction trans)
		{
			// Kept for TaskState, which reuses it on every read, so the transaction must still be
			// usable then.
			iTrans=trans;
			taskID = drTask["TaskID"].ToString();
			taskName = drTask["TaskName"].ToString();
			instanceID = drTask["InstanceID"].ToString();
			activityID = drTask["ActivityId"].ToString();
			arriveTime =  Convert.ToDateTime(drTask["ArriveTime"].ToString());
			taskType = System.Int16.Parse(drTask["TaskType"].ToString());
			taskDefineType = drTask["TaskDefineType"].ToString();
			canHangUp = System.Int16.Parse(drTask["CanHangUp"].ToString());
			canRollBack = System.Int16.Parse(drTask["CanRollBack"].ToString());
			canTerminate = System.Int16.Parse(drTask["CanStopInstance"].ToString());
			canSeeAttachment = System.Int16.Parse(drTask["CanSeeAttachment"].ToString());
			canSeeDealInfo = System.Int16.Parse(drTask["CanSeeDealInfo"].ToString());
			canAssignTask = System.Int16.Parse(drTask["CanRelegateTo"].ToString());
			canAssignNextPerfomer = System.Int16.Parse(drTask["CanAssignPerformer"].ToString());
			rollBackFromTask = drTask["RollFromTask"].ToString();
			activityInRollBackRoute = drTask["ActivityInRollBackRoute"].ToString();
			finishTransitionInRollBackRoute = drTask["FinishTransitionInRollBackRoute"].ToString();
			if(drTask["RollBackFrom"] != null)
				rollBackFrom = drTask["RollBackFrom"].ToString();
			DataInstance data=Utility.GetInstanceData(instanceID,iTrans);	
			instance=new Instance(data.Tables["T_E_WF_Instance"].Rows[0],iTrans);
		}

		public string TaskID 
		{
			get
			{
				return taskID;
			}
		}

		public string TaskName 
		{
			get
			{
				return taskName;
			}
		}

		public string InstanceID
		{
			get
			{
				return instanceID;
			}
		}

		public string ActivityID
		{
			get
			{
				return activityID;
			}
		}

		public DateTime ArriveTime
		{
			get
			{
				return arriveTime;
			}
		}

		public TaskType Type
		{
			get
			{
				TaskType tt;
				// Example: code 4 gives RollBackShare; an unlisted code such as 9 gives Normal.
				switch(taskType)
				{
					case 0:
						tt = TaskType.Normal;
						break;
					case 1:
						tt = TaskType.RollBack;
						break;
					case 2:
						tt = TaskType.Share;
						break;
					case 3:
						tt = TaskType.Sign;
						break;
					case 4:
						tt = TaskType.RollBackShare;
						break;
					default:
						tt = TaskType.Normal;
						break;
				}
				return tt;
			}
		}

		public TaskDefineType DefineType
		{
			get
			{
				// Matching is case-sensitive, so "start" or an empty value falls through to
				// Normal.
				switch(taskDefineType)
				{
					case "Start":
						return TaskDefineType.Start;
					case "Normal":
						return TaskDefineType.Normal;
					case "CallDLL":
						return TaskDefineType.CallDLL;
					case "MailBroadCast":
						return TaskDefineType.MailBroadCast;
					case "Sign":
						return TaskDefineType.Sign;
				}
				return TaskDefineType.Normal;
			}
		}

		public bool CanHangUp
		{
			get
			{
				// Example: a stored 2 or -1 reads as true; only 0 reads false.
				return canHangUp==0?false:true;
			}
		}

		public bool CanRollBack
		{
			get
			{
				return canRollBack==0?false:true;
			}
		}

		public bool CanTerminate
		{
			get
			{
				return canTerminate==0?false:true;
			}
		}

		public bool CanSeeAttachment
		{
			get
			{
				return canSeeAttachment==0?false:true;
			}
		}

		public bool CanSeeDealInfo
		{
			get
			{
				return canSeeDealInfo==0?false:true;
			}
		}

		public bool CanAssignTask
		{
			get
			{
				return canAssignTask==0?false:true;
			}
		}

		public bool CanAssignNextPerfomer
		{
			get
			{
				return canAssignNextPerfomer==0?false:true;
			}
		}

		public string RollBackFrom 
		{
			get
			{
				return rollBackFrom;
			}
		}

		public Instance Instance 
		{
			get
			{
				return instance;
			}
		}

		public MonitorEngine.TaskState TaskState 
		{
			get
			{
				// Queries the database again on each read, so the value follows the current
				// on-deal list.
				MonitorEngine monitor = new MonitorEngine();
				if(iTrans==null)	return monitor.CheckTaskState(instanceID,taskID);
				else return monitor.CheckTaskState(instanceID,taskID,iTrans);
			}
		}

		public string RollBackFromTask 
		{
			get
			{
				return rollBackFromTask;
			}
		}

		public string ActivityInRollBackRoute 
		{
			get
			{
				return activityInRollBackRoute;
			}
		}

		public string FinishTransitionInRollBackRoute 
		{
			get
			{
				return finishTransitionInRollBackRoute;
			}
		}

		public ArrayList OnEndTask()
		{
			ArrayList onDealTask=new ArrayList();
			DriverEngine driverEngine = new DriverEngine();
			// The result is whatever CheckNextTask returns for the stored instance and this task.
			onDealTask = driverEngine.CheckNextTask(instance,this);
			return onDealTask;
		}

		public ArrayList OnEndTask(IDbTransaction trans)
		{
			ArrayList onDealTask=new ArrayList();
			DriverEngine driverEngine = new DriverEngine();
			// Uses the transaction passed in here, not the one stored by the constructor.
			onDealTask = driverEngine.CheckNextTask(instance,this,trans);
			return onDealTask;
		}
	}
}
