using System;
using System.Data;
using SYVIZA.DB;
using SYVIZA.SystemFramework;

namespace SYVIZA.WorkFlow.Engine
{
	/// <summary>
	/// DataManager 的摘要说明。
	/// </summary>
	public class DataManager
	{
		//将DataSet中的数据更新到数据库中使用
		//T_E_WF_Define 表的选择命令字符串
		public const string DEFINE_SELECT_COMMAND			   = "SELECT WorkFlowId,  WorkFlowName,  WorkFlowCatalog,  XPDL, WorkFlowImage, IsDel FROM T_E_WF_Define";
		//T_E_WF_Instance 表的选择命令字符串
		public const string INSTANCE_SELECT_COMMAND			   = "SELECT WorkFlowId,  WorkFlowProcessID,  InstanceID,  InstanceName,  Remark,  EndTime,  CreateUser,  CreateTime, XPDL FROM T_E_WF_Instance";
		//T_E_WF_Task 表的选择命令字符串
		public const string TASK_SELECT_COMMAND				   = "SELECT ActivityId,  ArriveTime,  CanAssignPerformer,  CanHangUp,  CanRelegateTo,  CanRollBack,  CanStopInstance,  InstanceID,  TaskDefineType,  TaskID,  TaskName,  TaskType,CanSeeAttachment,CanSeeDealInfo,RollFromTask,ActivityInRollBackRoute,FinishTransitionInRollBackRoute,RollBackFrom FROM T_E_WF_Task";
		//T_E_WF_UserDealInfo 表的选择命令字符串
		public const string TASKDEALINFO_SELECT_COMMAND		   = "SELECT DealAdvice,  DealInfoID,  DealTime,  DealType,  DealUser,  TaskID FROM T_E_WF_UserDealInfo";
		//T_E_WF_UserTask 表的选择命令字符串
		public const string USERTASK_SELECT_COMMAND			   = "SELECT EmployeeID,  IsTransmit,  OrignalTaskID,  TaskID,  UserTaskID,  WorkFlowID,  InstanceID FROM T_E_WF_UserTask";
		//T_E_WF_InstanceApp 表的选择命令字符串
		public const string INSTANCEAPP_SELECT_COMMAND		   = "SELECT AppDataID,  AppName,  InstanceID FROM T_E_WF_InstanceApp";
		//T_E_WF_InstanceState 表的选择命令字符串
		public const string INSTANCESTATE_SELECT_COMMAND	   = "SELECT DealTime,  DealUser, InstanceID, StateID, StateType FROM T_E_WF_InstanceState";
		//T_E_WF_Attachment 表的选择命令字符串
		public const string ATTACHMENT_SELECT_COMMAND		   = "SELECT AttachmentID,  DealInfoID, AttachmentName, Content, TaskID, InstanceID FROM T_E_WF_Attachment";
		//T_E_WF_DealUser 表的选择命令字符串
		public const string DEALUSER_SELECT_COMMAND			   = "SELECT ActivityID,  InstanceID, EmployeeID FROM T_E_WF_DealUser";
		//T_E_WF_UserShareTask 表的选择命令字符串
		public const string SHAREUSERTASK_SELECT_COMMAND	   = "SELECT ShareUserTaskID,  TaskID, EmployeeID, IsApply, WorkFlowID, InstanceID FROM T_E_WF_UserShareTask";
		//T_E_WF_FinishTransition 表的选择命令字符串
		public const string FINISHTRANSITION_SELECT_COMMAND	   = "SELECT TransitionID,  EndActivity, FromActivity, InstanceID FROM T_E_WF_FinishTransition";
		//T_E_WF_CurrentActivity 表的选择命令字符串
		public const string CURRENTACTIVITY_SELECT_COMMAND	   = "SELECT ActivityId,  InstanceID, StateID, WorkFlowID FROM T_E_WF_CurrentActivity";
		//T_E_WF_HandledActivity 表的选择命令字符串
		public const string HANDLEDACTIVITY_SELECT_COMMAND	   = "SELECT ActivityId,  HandleId, InstanceID, TempDataID, WorkFlowID FROM T_E_WF_HandledActivity";

		/// <summary>
		/// 为获得一个廉价的选择所有数据的where条件，
		/// 即确保不返回记录的where子句语句中
		/// 使用的条件
		/// </summary>
		private static string WHERESTR						   = " where 1=2";

		/// <summary>
		/// 数据集的类别：流程,  实例,进行节点意见,  处理人,  任务,  应用程序数据, 实例状态, 附加信息, 节点处理人, 节点共享处理人，转移，当前节点，待处理节点
		/// </summary>
		public enum DataSetType
		{
			/// <summary>
			/// ExecuteCommand and BuilderCommandText both switch on these values. A new member
			/// needs a case in each, otherwise the select text, table name and command text stay
			/// empty.
			/// </summary>
			DataDefine,
			DataInstance,
			DataTaskDealInfo,
			DataUserTask,
			DataTask,
			DataInstanceApp,
			DataInstanceState,
			DataAttachment,
			DataDealUser,
			DataShareUserTask,
			DataFinishTransition,
			DataCurrentActivity,
			DataHandledActivity
		}	
		/// <summary>
		/// This is the outer transaction. When it is set and its connection is open, ExecuteCommand
		/// joins it and leaves commit, rollback and closing to its owner.
		/// </summary>
		private IDbTransaction transaction = null;
		/// <summary>
		/// True by default, so update and delete commands keep what DAC.CreateCommand produced.
		/// False swaps in the text from BuilderCommandText. Insert commands always come from DAC.
		/// </summary>
		private bool autoBuild = true;

		///**//// <summary>
		/// 构造函数
		/// </summary>
		public DataManager()
		{
			
		}

		///**//// <summary>
		/// 处理任务信息(T_E_WF_Task)
		/// </summary>
		/// <returns></returns>
		public bool Deal_Task(DataTask taskData)
		{
			//参数为NULL的情况,返回失败
			if(taskData == null)
				return false;

			//更新的值为NULL,返回成功
			if(taskData.GetChanges() == null)
				return true;

			// A null set returns false. A set with no pending changes returns true without
			// touching the database. The other Deal_ methods follow the same pattern.
			return ExecuteCommand(DataSetType.DataTask, taskData);
		}


		///**//// <summary>
		/// 处理输入参数(T_E_WF_UserTask)
		/// </summary>
		/// <returns></returns>
		public bool Deal_UserTask(DataUserTask userTaskData)
		{
			//参数为NULL的情况,返回失败
			if(userTaskData == null)
				return false;

			//无更新的值, 返回成功
			if(userTaskData.GetChanges() == null)
				return true;

			return ExecuteCommand(DataSetType.DataUserTask, userTaskData);   
		}

		///**//// <summary>
		/// 处理每个任务的处理信息(T_E_WF_UserDealInfo)
		/// </summary>
		/// <returns></returns>
		public bool Deal_TaskDealInfo(DataTaskDealInfo taskDealInfoData)
		{
			//参数为NULL的情况,返回失败
			if(taskDealInfoData == null)
				return false;
			
			//无更新的值, 返回成功
			if(taskDealInfoData.GetChanges() == null)
				return true;

			return ExecuteCommand(DataSetType.DataTaskDealInfo, taskDealInfoData);   
		}

		///**//// <summary>
		/// 处理流程实例(T_E_WF_Instance)
		/// </summary>
		/// <returns></returns>
		public bool Deal_Instance(DataInstance instanceData)
		{
			//参数为NULL的情况,返回失败
			if(instanceData == null)
				return false;

			//无更新的值, 返回成功
			if(instanceData.GetChanges() == null)
				return true;

			return ExecuteCommand(DataSetType.DataInstance, instanceData);   
		}

		///**//// <summary>
		/// 处理流程定义(T_E_WF_Define)
		/// </summary>
		/// <returns></returns>
		public bool Deal_Define(DataDefine defineData)
		{
			//参数为NULL的情况,返回失败
			if(defineData == null)
				return false;

			//无更新的值, 返回成功
			if(defineData.GetChanges() == null)
				return true;

			return ExecuteCommand(DataSetType.DataDefine, defineData);   
		}

		///**//// <summary>
		/// 处理应用程序数据(T_E_WF_InstanceApp)
		/// </summary>
		/// <returns></returns>
		public bool Deal_InstanceApp(DataInstanceApp instanceAppData)
		{
			//参数为NULL的情况,返回失败
			if(instanceAppData == null)
				return false;

			//无更新的值, 返回成功
			if(instanceAppData.GetChanges() == null)
				return true;

			return ExecuteCommand(DataSetType.DataInstanceApp, instanceAppData);   
		}

		///**//// <summary>
		/// 处理流程实例状态(T_E_WF_InstanceState)
		/// </summary>
		/// <returns></returns>
		public bool Deal_InstanceState(DataInstanceState instanceStateData)
		{
			//参数为NULL的情况,返回失败
			if(instanceStateData == null)
				return false;

			//无更新的值, 返回成功
			if(instanceStateData.GetChanges() == null)
				return true;

			return ExecuteCommand(DataSetType.DataInstanceState, instanceStateData);   
		}

		///**//// <summary>
		/// 处理本节点附加信息(T_E_WF_Attachment)
		/// </summary>
		/// <returns></returns>
		public bool Deal_Attachment(DataAttachment attachmentData)
		{
			//参数为NULL的情况,返回失败
			if(attachmentData == null)
				return false;

			// There is no GetChanges check here, so an unchanged set still reaches ExecuteCommand,
			// which opens a connection and transaction when no outer one is set.
			return ExecuteCommand(DataSetType.DataAttachment, attachmentData);   
		}

		///**//// <summary>
		/// 处理节点处理人(T_E_WF_DealUser)
		/// </summary>
		/// <returns></returns>
		public bool Deal_DealUser(DataDealUser dealUserData)
		{
			//参数为NULL的情况,返回失败
			if(dealUserData == null)
				return false;

			//无更新的值, 返回成功
			if(dealUserData.GetChanges() == null)
				return true;

			return ExecuteCommand(DataSetType.DataDealUser, dealUserData);   
		}

		///**//// <summary>
		/// 处理节点共享处理人(T_E_WF_UserShareTask)
		/// </summary>
		/// <returns></returns>
		public bool Deal_ShareUserTask(DataShareUserTask shareUserTaskData)
		{
			//参数为NULL的情况,返回失败
			if(shareUserTaskData == null)
				return false;

			//无更新的值, 返回成功
			if(shareUserTaskData.GetChanges() == null)
				return true;

			return ExecuteCommand(DataSetType.DataShareUserTask, shareUserTaskData);   
		} 

		///**//// <summary>
		/// 处理转移(T_E_WF_FinishTransition)
		/// </summary>
		/// <returns></returns> 
		public bool Deal_FinishTransition(DataFinishTransition finishTransitionData)
		{
			//参数为NULL的情况,返回失败
			if(finishTransitionData == null)
				return false;

			// As in Deal_Attachment, there is no GetChanges check before writing.
			return ExecuteCommand(DataSetType.DataFinishTransition, finishTransitionData);   
		}
		
		
		///**//// <summary>
		/// 处理当前节点(T_E_WF_CurrentActivity)
		/// </summary>
		/// <returns></returns> 
		public bool Deal_CurrentActivity(DataCurrentActivity currentActivityData)
		{
			//参数为NULL的情况,返回失败
			if(currentActivityData == null)
				return false;

			// As in Deal_Attachment, there is no GetChanges check before writing.
			return ExecuteCommand(DataSetType.DataCurrentActivity, currentActivityData);   
		}

		///**//// <summary>
		/// 处理待处理节点(T_E_WF_HandledActivity)
		/// </summary>
		/// <returns></returns> 
		public bool Deal_HandledActivity(DataHandledActivity handledActivityData)
		{
			//参数为NULL的情况,返回失败
			if(handledActivityData == null)
				return false;

			// As in Deal_Attachment, there is no GetChanges check before writing.
			return ExecuteCommand(DataSetType.DataHandledActivity, handledActivityData);   
		}
		

		///**//// <summary>
		/// 在当前引擎平台中运行SQL,完成数据库的读写操作
		/// </summary>
		/// <param name="dataSetType">数据集类型</param>
		/// <param name="dataSet">要更新到数据库中的数据集</param>
		/// <returns></returns>
		private bool ExecuteCommand(DataSetType dataSetType, DataSet dataSet)
		{
			// A fresh connection is created on every call. It is opened only when no outer
			// transaction is in use.
			IDbConnection conn = DAC.CreateConnection(ApplicationConfiguration.ConnectionString);
			IDbTransaction trans = DAC.CreateTransaction();

			//根据不同的类型生成不同的选择命令和表名
			string selectCommand = "";
			string tableName = "";
			// Each select gets WHERESTR appended, e.g. "SELECT ... FROM T_E_WF_Define where 1=2".
			// The condition is always false, so the adapter gets the column layout without reading
			// any rows.
			switch(dataSetType)
			{
				case DataSetType.DataDefine:
					selectCommand = DEFINE_SELECT_COMMAND + WHERESTR;
					tableName = DataDefine.DEFINE_TABLENAME;
					break;
				case DataSetType.DataInstance:
					selectCommand = INSTANCE_SELECT_COMMAND + WHERESTR;
					tableName = DataInstance.INSTANCE_TABLENAME;
					break;
				case DataSetType.DataTaskDealInfo:
					selectCommand = TASKDEALINFO_SELECT_COMMAND + WHERESTR;
					tableName = "T_E_WF_UserDealInfo";
					break;
				case DataSetType.DataUserTask:
					selectCommand = USERTASK_SELECT_COMMAND + WHERESTR;
					tableName = "T_E_WF_UserTask";
					break;
				case DataSetType.DataTask:
					selectCommand = TASK_SELECT_COMMAND + WHERESTR;
					tableName = "T_E_WF_Task";
					break;
				case DataSetType.DataInstanceApp:
					selectCommand = INSTANCEAPP_SELECT_COMMAND + WHERESTR;
					tableName = DataInstanceApp.INSTANCEAPP_TABLENAME;
					break;
				case DataSetType.DataInstanceState:
					selectCommand = INSTANCESTATE_SELECT_COMMAND + WHERESTR;
					tableName = DataInstanceState.INSTANCESTATE_TABLENAME;
					break;
				case DataSetType.DataAttachment:
					selectCommand = ATTACHMENT_SELECT_COMMAND + WHERESTR;
					tableName = DataAttachment.ATTACHMENT_TABLENAME;
					break;
				case DataSetType.DataDealUser:
					selectCommand = DEALUSER_SELECT_COMMAND + WHERESTR;
					tableName = DataDealUser.DEALUSER_TABLENAME;
					break;
				case DataSetType.DataShareUserTask:
					selectCommand = SHAREUSERTASK_SELECT_COMMAND + WHERESTR;
					tableName = DataShareUserTask.SHAREUSERTASK_TABLENAME;
					break;
				case DataSetType.DataFinishTransition:
					selectCommand = FINISHTRANSITION_SELECT_COMMAND + WHERESTR;
					tableName = DataFinishTransition.FINISHTRANSITION_TABLENAME;
					break;
				case DataSetType.DataCurrentActivity:
					selectCommand = CURRENTACTIVITY_SELECT_COMMAND + WHERESTR;
					tableName = DataCurrentActivity.CURRENTACTIVITY_TABLENAME;
					break;
				case DataSetType.DataHandledActivity:
					selectCommand = HANDLEDACTIVITY_SELECT_COMMAND + WHERESTR;
					tableName = DataHandledActivity.HANDLEDACTIVITY_TABLENAME;
					break;
			}
			// DAC.CreateCommand derives the insert, update and delete commands from the adapter
			// built on this select.
			IDataAdapter adapter = DAC.CreateAdapter(selectCommand,conn);

			//创建命令,用于向数据库中添加数据
			IDbCommand insertCommand = DAC.CreateCommand(adapter, BuilderCommandType.insertCommand);
			
			//创建命令,用于更新数据库中的值
			IDbCommand updateCommand = DAC.CreateCommand(adapter, BuilderCommandType.updateCommand);
			// Only CommandText is replaced. The command object keeps whatever parameters
			// DAC.CreateCommand attached, so the hand-written text has to work with those
			// parameters.
			if( !this.AutoBuild)
				updateCommand.CommandText = BuilderCommandText(dataSetType, BuilderCommandType.updateCommand);

			//创建命令,用于删除数据库中对应的行
			IDbCommand deleteCommand = DAC.CreateCommand(adapter, BuilderCommandType.deleteCommand);
			if( !this.AutoBuild)
				deleteCommand.CommandText = BuilderCommandText(dataSetType, BuilderCommandType.deleteCommand);
			
			//如果外部没有设置Transcation的值的话,则由本类中生成,进行事务处理
			if(this.Transaction == null)
			{
				conn.Open();
				// All three commands share this transaction, so every insert, update and delete
				// from the set commits or rolls back together.
				trans = conn.BeginTransaction();

				updateCommand.Transaction = trans;
				deleteCommand.Transaction = trans;
				insertCommand.Transaction = trans;

				//更新数据集到数据库中
				try
				{
					DAC.UpdateDataset(insertCommand,deleteCommand,updateCommand, dataSet, tableName);
					trans.Commit();
					return true;
				}
				catch(Exception exp)
				{
					// Any failure rolls back the whole set, reports the message through
					// ApplicationAssert and returns false instead of throwing.
					trans.Rollback();
					ApplicationAssert.CheckCondition(true,"数据源操作发生错误：" + exp.Message, ApplicationAssert.LineNumber);
					return false;
				}
				finally
				{
					// This runs on success and failure alike, so the local connection is closed
					// after every call.
					conn.Close();
				}		
			}
			else
			{
				// Commands are moved onto the outer transaction's connection, since a command's
				// transaction must belong to the command's own connection.
				updateCommand.Connection = this.Transaction.Connection;
				deleteCommand.Connection = this.Transaction.Connection;
				insertCommand.Connection = this.Transaction.Connection;
				
				updateCommand.Transaction = this.Transaction;
				deleteCommand.Transaction = this.Transaction;
				insertCommand.Transaction = this.Transaction;
				//更新数据集到数据库中
				DAC.UpdateDataset(insertCommand,deleteCommand,updateCommand, dataSet, tableName);

				// Nothing here catches errors. An exception from UpdateDataset reaches the caller,
				// and nothing is committed, rolled back or closed here; the transaction's owner
				// does that.
				return true;
			}
		}//end function

		///**//// <summary>
		/// 生成命令文本
		/// </summary>
		/// <param name="dataSetType">数据集类型,如流程,实例等</param>
		/// <param name="builderCommandType">命令文本类型,如更新命令,插入命令等</param>
		/// <returns></returns>
		private string BuilderCommandText(DataSetType dataSetType, BuilderCommandType builderCommandType)
		{
			// Any type other than updateCommand gets the DELETE text, and a set type without a
			// case returns an empty string.
			string commandText = "";
			switch(dataSetType)
			{
				case DataSetType.DataDefine:
					// Each UPDATE sets every column, key included, and finds the row by key in
					// WHERE through a separate parameter, e.g. WorkFlowId = @p1 in SET and
					// WorkFlowId = @p7 in WHERE.
					if(builderCommandType == BuilderCommandType.updateCommand)
						commandText = "UPDATE T_E_WF_Define SET WorkFlowId = @p1 , WorkFlowName = @p2 , WorkFlowCatalog = @p3 , XPDL = @p4, WorkFlowImage=@p5, IsDel=@p6  WHERE  WorkFlowId = @p7";
					else
						commandText = "DELETE FROM  T_E_WF_Define WHERE  (WorkFlowId = @p1)";
					break;
				case DataSetType.DataInstance:
					if(builderCommandType == BuilderCommandType.updateCommand)
						commandText = "UPDATE T_E_WF_Instance SET WorkFlowId = @p1 , WorkFlowProcessID = @p2 , InstanceID = @p3 , InstanceName = @p4 , Remark = @p5 , EndTime = @p6 , CreateUser = @p7 , CreateTime = @p8 , XPDL=@p9 WHERE (InstanceID = @p13)";
					else
						commandText = "DELETE FROM  T_E_WF_Instance WHERE (InstanceID = @p5) ";
					break;
				case DataSetType.DataTaskDealInfo:
					if(builderCommandType == BuilderCommandType.updateCommand)
						commandText = "UPDATE T_E_WF_UserDealInfo SET DealAdvice = @p1 , DealInfoID = @p2 , DealTime = @p3 , DealType = @p4 , DealUser = @p5 , TaskID = @p6 WHERE ( DealInfoID = @p9)";
					else
						commandText = "DELETE FROM  T_E_WF_UserDealInfo WHERE ( DealInfoID = @p3)";
					break;
				case DataSetType.DataUserTask:
					if(builderCommandType == BuilderCommandType.updateCommand)
						commandText = "UPDATE T_E_WF_UserTask SET EmployeeID = @p1 , IsTransmit = @p2 , OrignalTaskID = @p3 , TaskID = @p4 , UserTaskID = @p5 , WorkFlowID = @p6 , InstanceID = @p7 WHERE  (UserTaskID = @p16) ";
					else
						commandText = "DELETE FROM  T_E_WF_UserTask WHERE  (UserTaskID = @p9) ";
					break;
				case DataSetType.DataTask:
					if(builderCommandType == BuilderCommandType.updateCommand)
						commandText = "UPDATE T_E_WF_Task SET ActivityId = @p1 , ArriveTime = @p2 , CanAssignPerformer = @p3 , CanHangUp = @p4 , CanRelegateTo = @p5 , CanRollBack = @p6 , CanStopInstance = @p7 , InstanceID = @p8 , TaskDefineType = @p9 , TaskID = @p10 , TaskName = @p11 , TaskType = @p12 , CanSeeAttachment=@p13 , CanSeeDealInfo=@p14 ,RollBackFrom=@p15,RollFromTask=@p16,ActivityInRollBackRoute=@p17,FinishTransitionInRollBackRoute=@p18 WHERE (TaskID = @p34) ";
					else
						commandText = "DELETE FROM  T_E_WF_Task WHERE (TaskID = @p19)";
					break;
				case DataSetType.DataInstanceApp:
					if(builderCommandType == BuilderCommandType.updateCommand)
						commandText = "UPDATE T_E_WF_InstanceApp SET AppDataID = @p1 , AppName = @p2 , InstanceID = @p3 WHERE ( (AppName = @p6) AND (InstanceID = @p7) )";
					else
						commandText = "DELETE FROM  T_E_WF_InstanceApp WHERE ( (AppName = @p3) AND (InstanceID = @p4) )";
					break;
				case DataSetType.DataInstanceState:
					if(builderCommandType == BuilderCommandType.updateCommand)
						commandText = "UPDATE  T_E_WF_InstanceState  SET DealTime = @p1 , DealUser = @p2 , InstanceID = @p3 , StateID = @p4 , StateType = @p5 WHERE ( StateID = @p12) ";
					else
						commandText = "DELETE FROM  T_E_WF_InstanceState WHERE ( StateID = @p7) ";
					break;
				case DataSetType.DataAttachment:
					if(builderCommandType == BuilderCommandType.updateCommand)
						commandText = "UPDATE  T_E_WF_Attachment  SET AttachmentID = @p1 , DealInfoID = @p2 , AttachmentName = @p3 , Content = @p4 , TaskID = @p5 , InstanceID = @p6 WHERE ( AttachmentID = @p7) ";
					else
						commandText = "DELETE FROM  T_E_WF_Attachment WHERE ( AttachmentID = @p1) ";
					break;
				case DataSetType.DataDealUser:
					if(builderCommandType == BuilderCommandType.updateCommand)
						commandText = "UPDATE  T_E_WF_DealUser  SET ActivityID = @p1 , InstanceID = @p2 , EmployeeID = @p3 WHERE  ( (ActivityID = @p4) AND (InstanceID = @p5) AND (EmployeeID = @p6) )";
					else
						commandText = "DELETE FROM  T_E_WF_DealUser WHERE ( (ActivityID = @p1) AND (InstanceID = @p2) AND (EmployeeID = @p3) )";
					break;
				case DataSetType.DataShareUserTask:
					if(builderCommandType == BuilderCommandType.updateCommand)
						commandText = "UPDATE  T_E_WF_UserShareTask  SET ShareUserTaskID = @p1 , TaskID = @p2 , EmployeeID = @p3 , IsApply = @p4 , WorkFlowID = @p5 , InstanceID = @p6 WHERE  (ShareUserTaskID = @p7) ";
					else
						commandText = "DELETE FROM  T_E_WF_UserShareTask WHERE ( ShareUserTaskID = @p1)";
					break;
				case DataSetType.DataFinishTransition:
					if(builderCommandType == BuilderCommandType.updateCommand)
						commandText = "UPDATE  T_E_WF_FinishTransition  SET TransitionID = @p1 , EndActivity = @p2 , FromActivity = @p3 , InstanceID = @p4 WHERE  ( TransitionID = @p5 AND InstanceID = @p10)";
					else
						commandText = "DELETE FROM  T_E_WF_FinishTransition WHERE ( TransitionID = @p1 AND InstanceID = @p6)";
					break;
				case DataSetType.DataCurrentActivity:
					if(builderCommandType == BuilderCommandType.updateCommand)
						commandText = "UPDATE  T_E_WF_CurrentActivity  SET ActivityId = @p1 , InstanceID = @p2 , StateID = @p3 , WorkFlowID = @p4 WHERE  ( StateID = @p9 )";
					else
						commandText = "DELETE FROM  T_E_WF_CurrentActivity WHERE ( StateID = @p5 )";
					break;
				case DataSetType.DataHandledActivity:
					if(builderCommandType == BuilderCommandType.updateCommand)
						commandText = "UPDATE  T_E_WF_HandledActivity  SET ActivityId = @p1 , HandleId = @p2 , InstanceID = @p3 , TempDataID = @p4 , WorkFlowID = @p5  WHERE  ( HandleId = @p8 )";
					else
						commandText = "DELETE FROM  T_E_WF_HandledActivity WHERE ( HandleId = @p3 )";
					break;
			}

			return commandText;
		}

		/// <summary>
		/// ExecuteCommand reads this on each call, so a change affects only later writes.
		/// </summary>
		public bool AutoBuild
		{
			get{ return this.autoBuild;}
			set{ this.autoBuild = value;}
		}
		
		public IDbTransaction Transaction 
		{
			get {        
				// A transaction whose connection is null or not Open is reported as null, which
				// makes ExecuteCommand manage its own transaction.
				if (transaction != null && (transaction.Connection == null || transaction.Connection.State != ConnectionState.Open)) 
					return null;
				return transaction;
			}

			set {
				// Assigning null clears the outer transaction. A transaction without a connection
				// is refused with ArgumentException.
				if (value != null && value.Connection == null) 
					throw new ArgumentException("事务的数据库连接为空！必须为事务设置一个活动的数据库连接。");
				transaction = value;
			}
		}
	}//end class
}//end namespace
