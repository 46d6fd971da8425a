/*
 * Reads and writes workflow data (tasks, instances, definitions, user assignments, finished
 * transitions and handled or current activities) through the DAC helper. Most readers are pairs:
 * one overload opens its own connection from ApplicationConfiguration.ConnectionString, and the
 * other runs inside a caller's IDbTransaction so it sees that transaction's uncommitted changes.
 * Each pair builds its parameters with CreateParameter and fills a fresh typed DataSet under a
 * fixed table name. The instance application data methods work in two steps: first they read the
 * AppName/AppDataID pairs from T_E_WF_InstanceApp, then they build one batched SQL text over those
 * per-form tables. TaskUI and SaveData sit on top of that data to render and store form tables
 * through the UI layer, and the RemoveUserTask overloads mark assignment rows deleted and hand
 * them to DataManager.
 */
using System;
using System.Data;
using System.Xml;
using System.Collections;
using System.Text;  

using SYVIZA.DB;
using SYVIZA.SystemFramework;

 
namespace SYVIZA.WorkFlow.Engine
{
	/// <summary>
	/// Static-only helper class; the instance constructor does nothing, and all state lives in the
	/// database, so callers never need an instance.
	/// </summary>
	public class Utility
	{
		
		#region Select
		/// <summary>
		/// Fetches every task row of one activity within one instance; the same column list is
		/// shared by the other three task queries, so the typed DataTask receives the same shape
		/// whichever query filled it.
		/// </summary>
		const string DATATASK_SELECT = "SELECT ActivityId,ArriveTime,CanAssignPerformer,CanHangUp,CanRelegateTo,CanRollBack,CanStopInstance,InstanceID,TaskDefineType,TaskID,TaskName,TaskType,CanSeeAttachment,CanSeeDealInfo,RollBackFrom,RollFromTask,ActivityInRollBackRoute,FinishTransitionInRollBackRoute FROM T_E_WF_Task WHERE InstanceID=@instanceID AND ActivityId=@activityID";
		/// <summary>
		/// Reaches deal records through a subquery on T_E_WF_Task, so it returns the records of
		/// every task the instance created for that activity, not just one task.
		/// </summary>
		const string DATATASKDEALINFO_SELECT = "SELECT DealAdvice,DealInfoID,DealTime,DealType,DealUser,TaskID FROM T_E_WF_UserDealInfo WHERE TaskID IN (SELECT TaskID FROM T_E_WF_Task WHERE InstanceID=@instanceID AND ActivityId=@activityID)";		
		/// <summary>
		/// Resolves the definition in two hops: instance to WorkFlowId, then WorkFlowId to the
		/// definition row. An instance with no T_E_WF_Instance row yields an empty table.
		/// </summary>
		const string DATAWORKFLOWDEFINE_BY_INSTANCEID_SELECT = "SELECT WorkFlowId,WorkFlowCatalog,WorkFlowName,XPDL,WorkFlowImage,IsDel FROM T_E_WF_Define WHERE WorkFlowId=(SELECT WorkFlowId FROM T_E_WF_Instance WHERE InstanceID=@instanceID)";
		const string DATAWORKFLOWDEFINE_BY_ID_SELECT = "SELECT WorkFlowId,WorkFlowCatalog,WorkFlowName,XPDL,WorkFlowImage,IsDel FROM T_E_WF_Define WHERE WorkFlowId=@workflowID";
		/// <summary>
		/// Returns every state row of the instance; no ordering is applied, so callers that need
		/// the latest state must sort DealTime themselves.
		/// </summary>
		const string DATAWORKFLOWINSTANCESTATE_BY_INSTANCEID_SELECT = "SELECT InstanceID,DealTime,DealUser,StateID,StateType FROM T_E_WF_InstanceState WHERE InstanceID=@instanceID";
		/// <summary>
		/// Full instance row including its XPDL column.
		/// </summary>
		const string DATAINSTANCE_BY_INSTANCEID_SELECT = "SELECT InstanceID,InstanceName,CreateTime,CreateUser,EndTime,WorkFlowId,WorkFlowProcessID,Remark,XPDL FROM T_E_WF_Instance WHERE InstanceID=@instanceID";
		/// <summary>
		/// Returns instances in which the user has at least one deal record, reached through a join
		/// of tasks and deal info. NULL AS XPDL keeps the column list identical to the full
		/// instance query, so the same DataInstance schema fills without loading the process text.
		/// </summary>
		const string DATAINSTANCEUSERPARTICIPATE_BY_USERNAME_SELECT = "SELECT InstanceID,InstanceName,CreateTime,CreateUser,EndTime,WorkFlowId,WorkFlowProcessID,Remark,NULL AS XPDL FROM T_E_WF_Instance WHERE InstanceID IN (SELECT DISTINCT InstanceID FROM T_E_WF_Task,T_E_WF_UserDealInfo WHERE T_E_WF_Task.TaskID=T_E_WF_UserDealInfo.TaskID AND T_E_WF_UserDealInfo.DealUser=@UserName)";
		/// <summary>
		/// Assignment rows of one task in T_E_WF_UserTask; RemoveUserTask(taskID) loads these
		/// before marking them deleted.
		/// </summary>
		const string DATAUSERTASK_BY_TASKID_SELECT = "SELECT UserTaskID,EmployeeID,IsTransmit,OrignalTaskID,TaskID,InstanceID,WorkFlowID FROM T_E_WF_UserTask WHERE TaskID=@taskID";		
		const string DATATASK_BY_TASKID_SELECT = "SELECT ActivityId,ArriveTime,CanAssignPerformer,CanHangUp,CanRelegateTo,CanRollBack,CanStopInstance,InstanceID,TaskDefineType,TaskID,TaskName,TaskType,CanSeeAttachment,CanSeeDealInfo,RollBackFrom,RollFromTask,ActivityInRollBackRoute,FinishTransitionInRollBackRoute FROM T_E_WF_Task WHERE TaskID=@taskID";
		/// <summary>
		/// Same text as DATATASK_SELECT without the activity filter; both GetAllTask and
		/// GetTaskByInstanceID use it.
		/// </summary>
		const string DATATASK_BY_INSTANCEID_SELECT = "SELECT ActivityId,ArriveTime,CanAssignPerformer,CanHangUp,CanRelegateTo,CanRollBack,CanStopInstance,InstanceID,TaskDefineType,TaskID,TaskName,TaskType,CanSeeAttachment,CanSeeDealInfo,RollBackFrom,RollFromTask,ActivityInRollBackRoute,FinishTransitionInRollBackRoute FROM T_E_WF_Task WHERE InstanceID=@instanceID";
		const string DATATASK_ONDEAL_SELECT = "SELECT ActivityId,ArriveTime,CanAssignPerformer,CanHangUp,CanRelegateTo,CanRollBack,CanStopInstance,InstanceID,TaskDefineType,TaskID,TaskName,TaskType,CanSeeAttachment,CanSeeDealInfo,RollBackFrom,RollFromTask,ActivityInRollBackRoute,FinishTransitionInRollBackRoute FROM T_E_WF_Task WHERE InstanceID=@instanceID  AND TaskID IN (SELECT TaskID FROM T_E_WF_UserTask WHERE InstanceID=@instanceID UNION SELECT TaskID FROM T_E_WF_UserShareTask WHERE InstanceID=@instanceID)";
		/// <summary>
		/// Assignment rows for every task of the given activity in the instance, used by the
		/// instance/activity overload of RemoveUserTask.
		/// </summary>
		const string DATAUSERTASK_BY_INSTANCEIDACTIVITYID_SELECT = "SELECT UserTaskID,EmployeeID,IsTransmit,OrignalTaskID,TaskID,InstanceID,WorkFlowID FROM T_E_WF_UserTask WHERE TaskID IN (SELECT TaskID FROM T_E_WF_Task WHERE InstanceID=@instanceID AND ActivityId=@activityID)";
		/// <summary>
		/// Despite the ACTIVITYID suffix in its name, this filters only on InstanceID and returns
		/// every assignment row of the instance.
		/// </summary>
		const string ALLDATAUSERTASK_BY_INSTANCEIDACTIVITYID_SELECT = "SELECT UserTaskID,EmployeeID,IsTransmit,OrignalTaskID,TaskID,InstanceID,WorkFlowID FROM T_E_WF_UserTask WHERE InstanceID=@instanceID";		
		/// <summary>
		/// Shared assignment rows of one task; IsApply is listed last here but third in the two
		/// queries below, which does not matter because the typed DataSet maps columns by name.
		/// </summary>
		const string DATASHAREUSERTASK_BY_TASKID_SELECT = "SELECT ShareUserTaskID,EmployeeID,TaskID,InstanceID,WorkFlowID,IsApply FROM T_E_WF_UserShareTask WHERE TaskID=@taskID";
		const string DATASHAREUSERTASK_BY_INSTANCEIDACTIVITYID_SELECT = "SELECT ShareUserTaskID,EmployeeID,IsApply,TaskID,InstanceID,WorkFlowID FROM T_E_WF_UserShareTask WHERE TaskID IN (SELECT TaskID FROM T_E_WF_Task WHERE InstanceID=@instanceID AND ActivityId=@activityID)";
		/// <summary>
		/// Like ALLDATAUSERTASK, the name mentions an activity but only the instance is filtered.
		/// </summary>
		const string ALLDATASHAREUSERTASK_BY_INSTANCEIDACTIVITYID_SELECT = "SELECT ShareUserTaskID,EmployeeID,IsApply,TaskID,InstanceID,WorkFlowID FROM T_E_WF_UserShareTask WHERE InstanceID=@instanceID";	
		/// <summary>
		/// Finished transitions that end at the given activity, i.e. the incoming side;
		/// FromActivity tells where each one came from.
		/// </summary>
		const string IN_DATAFINISHTRANSITIO_BY_INSTANCEIDACTIVITYID_SELECT = "SELECT InstanceID,TransitionID,FromActivity,EndActivity FROM T_E_WF_FinishTransition WHERE InstanceID=@instanceID AND EndActivity=@activityID";
		/// <summary>
		/// Handled-activity rows for one activity in one instance.
		/// </summary>
		const string HANDLEDACTIVITY_BY_INSTANCEIDACTIVITYID_SELECT = "SELECT ActivityId,HandleId,InstanceID,TempDataID,WorkFlowID FROM T_E_WF_HandledActivity WHERE InstanceID=@instanceID AND ActivityId=@activityID";
		const string HANDLEDACTIVITY_BY_INSTANCEID_SELECT = "SELECT ActivityId,HandleId,InstanceID,TempDataID,WorkFlowID FROM T_E_WF_HandledActivity WHERE InstanceID=@instanceID";
		/// <summary>
		/// Current activities of the instance; more than one row can come back when several
		/// activities are active at once.
		/// </summary>
		const string CURRENTACTIVITY_BY_INSTANCEID_SELECT = "SELECT ActivityId,StateID,InstanceID,WorkFlowID FROM T_E_WF_CurrentActivity WHERE InstanceID=@instanceID";
		const string CURRENTACTIVITY_BY_INSTANCEIDACTIVITYID_SELECT = "SELECT ActivityId,StateID,InstanceID,WorkFlowID FROM T_E_WF_CurrentActivity WHERE InstanceID=@instanceID AND ActivityId=@activityID";
		/// <summary>
		/// Every finished transition of the instance, regardless of end activity.
		/// </summary>
		const string DATAFINISHTRANSITIO_BY_INSTANCEID_SELECT = "SELECT InstanceID,TransitionID,FromActivity,EndActivity FROM T_E_WF_FinishTransition WHERE InstanceID=@instanceID";
		/// <summary>
		/// DISTINCT collapses repeated (instance, activity, employee) triples so each dealing
		/// employee is listed once per activity.
		/// </summary>
		const string TASKDEALUSER_BY_INSTANCEIDACTIVITYID_SELECT = "SELECT DISTINCT InstanceID,ActivityID,EmployeeID FROM T_E_WF_DealUser WHERE InstanceID=@InstanceID AND ActivityID=@activityID";
		
	 
		#region 获取指定实例的相关流程
		
		#region  INSTANCE_BY_WORKFLOWID_SELECT

		/// <summary>
		/// Base text for the instance list methods; it has no WHERE clause, so each caller appends
		/// one (EndTime filter or 1=1) before an optional WorkFlowId IN list and the ORDER BY.
		/// </summary>
		const string INSTANCE_BY_WORKFLOWID_SELECT = 
			"SELECT " +
			 
			"WorkFlowId," + 
			"WorkFlowProcessID," + 
			"InstanceID," + 
			"InstanceName," +      	 
			"Remark," + 
			"EndTime," +        	
			"CreateUser," +  
			"XPDL," + 
			"CreateTime " + 
            "FROM T_E_WF_Instance";
		#endregion 
		 	    
		#region INSTANCE_BY_WORKFLOWID_SELECT_WITHEMPLYEENAME

		/// <summary>
		/// Same as INSTANCE_BY_WORKFLOWID_SELECT except that CreateUser is replaced by a correlated
		/// scalar subquery on T_E_Sys_Employee, so the column holds the creator's name; when no
		/// employee row matches, it comes back NULL.
		/// </summary>
		const string INSTANCE_BY_WORKFLOWID_SELECT_WITHEMPLYEENAME = 
			"SELECT " +
			 
			"WorkFlowId," + 
			"WorkFlowProcessID," + 
			"InstanceID," + 
			"InstanceName," +        	 
			"Remark," + 
			"EndTime," +        	
			"(SELECT EmployeeName FROM T_E_Sys_Employee WHERE EmployeeID=T_E_WF_Instance.CreateUser) AS CreateUser," +  
			"XPDL," + 
			"CreateTime " + 
            "FROM T_E_WF_Instance";
		#endregion 		 
		
		

		#endregion 	 

    
	    #endregion

	    #region 构造函数
	    /// <summary>
	    /// Empty: every member of Utility is static.
	    /// </summary>
	    public Utility()
		{
			 
		}
        #endregion

        

		#region 方法

		/// <summary>
		/// 创建字符串类型的参数
		/// </summary>
		/// <param name="parameterName">参数名</param>
		/// <param name="dbType">参数类型</param>
		/// <param name="value">参数值</param>
		/// <returns>参数</returns>
		private static IDataParameter CreateParameter(string parameterName, DbType dbType, object value)
		{
			// Builds a provider parameter through DAC and sets its name, type and value; every
			// call site in this class passes DbType.String. The name must match the placeholder in
			// the SQL text exactly, because several methods list their parameters in a different
			// order than the SQL mentions them.
			IDataParameter parameter = DAC.CreateParameter();
			parameter.ParameterName = parameterName;
			parameter.DbType = dbType;
			parameter.Value = value;
			return parameter;
		}

		/// <summary>
		/// 转义SQL字符串中的单引号
		/// </summary>
		/// <param name="value">字符串</param>
		/// <returns>转义后的字符串</returns>
		private static string EscapeSqlValue(string value)
		{
			// Doubles each single quote so the value stays inside one quoted SQL literal, e.g.
			// O'Neil becomes O''Neil. Null passes through as null, and string concatenation then
			// turns it into an empty literal ('').
			return value == null ? null : value.Replace("'", "''");
		}

        #region 获取方法
		/// <summary>
		/// 获取指定实例和环节的任务
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="activityID">环节标识</param>
		/// <returns>指定实例和环节的任务</returns>
		public static DataTask GetTask(string instanceID , string activityID)
		{
			// Opens its own connection, so it does not see changes that are pending in another
			// transaction; use the trans overload inside a running transaction.
			DataTask dataTask = new DataTask();
            // Both values are bound as parameters, not spliced into the text.
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String,instanceID), CreateParameter("@activityID", DbType.String,activityID) };
            string[] tableNames = { "T_E_WF_Task" };
			// The table name array tells FillDataSet which DataTable of the typed set receives the
			// result rows; it has to match the name callers later use in Tables["T_E_WF_Task"].
			DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, DATATASK_SELECT, dataTask, tableNames, dataParameters );
			return dataTask;
		}
		/// <summary>
		/// 获取指定实例和环节的任务
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="activityID">环节标识</param>
		/// <param name="trans">事务</param>
		/// <returns>指定实例和环节的任务</returns>
		public static DataTask GetTask(string instanceID , string activityID , IDbTransaction trans)
		{
			DataTask dataTask = new DataTask();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String,instanceID), CreateParameter("@activityID", DbType.String,activityID) };
            string[] tableNames = { "T_E_WF_Task" };

			// Runs on the transaction's connection, so rows written earlier in the same
			// transaction are visible.
			DAC.FillDataSet( trans , CommandType.Text, DATATASK_SELECT, dataTask, tableNames, dataParameters );
			return dataTask;
		}
		/// <summary>
		/// 获取任务
		/// </summary>
		/// <param name="taskID">任务标识</param>
		/// <returns>任务</returns>
		public static DataTask GetTask(string taskID)
		{
			// Looks up by TaskID alone; the result holds at most the rows with that key, or an
			// empty table when the ID is unknown.
			DataTask dataTask = new DataTask();
            IDataParameter[] dataParameters = { CreateParameter("@taskID", DbType.String, taskID) };
            string[] tableNames = { "T_E_WF_Task" };
            DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, DATATASK_BY_TASKID_SELECT, dataTask, tableNames, dataParameters);
			return dataTask;
		}
		/// <summary>
		/// 获取指定实例和环节的任务处理信息
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="activityID">环节标识</param>
		/// <returns>指定实例和环节的任务处理信息</returns>
		public static DataTaskDealInfo GetTaskDealInfo(string instanceID , string activityID)
		{
			// Fills T_E_WF_UserDealInfo with the deal records of all tasks of the activity in the
			// instance, using the subquery in DATATASKDEALINFO_SELECT.
			DataTaskDealInfo dataTaskDealInfo = new DataTaskDealInfo();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID), CreateParameter("@activityID", DbType.String, activityID) };
            string[] tableNames = { "T_E_WF_UserDealInfo" };
            DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, DATATASKDEALINFO_SELECT, dataTaskDealInfo, tableNames, dataParameters);
			return dataTaskDealInfo;
		}
        /// <summary>
        /// 获取指定任务定义的任务处理信息
        /// </summary>
        /// <param name="instanceID">实例标识</param>
        /// <param name="activityID">环节标识</param>
        /// <param name="trans">事务</param>
        /// <returns>指定实例和环节的任务处理信息（DataTaskDealInfo）</returns>
        public static DataTaskDealInfo GetTaskDealInfo(string instanceID, string activityID, IDbTransaction trans)
        {
            // Transaction overload of the method above; same SQL and parameters.
            DataTaskDealInfo dataTaskDealInfo = new DataTaskDealInfo();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID), CreateParameter("@activityID", DbType.String, activityID) };
            string[] tableNames = { "T_E_WF_UserDealInfo" };
            DAC.FillDataSet(trans, CommandType.Text, DATATASKDEALINFO_SELECT, dataTaskDealInfo, tableNames, dataParameters);
            return dataTaskDealInfo;
        }
        
		
		/// <summary>
		/// 返回指定实例的流程定义
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <returns>指定实例的流程定义</returns>
		public static DataDefine GetWorkFlowDefineByInstanceID(string instanceID)
		{
			// Returns the definition (including XPDL and image columns) of the workflow the
			// instance was started from.
			DataDefine dataDefine = new DataDefine();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_Define" };
            DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, DATAWORKFLOWDEFINE_BY_INSTANCEID_SELECT, dataDefine, tableNames, dataParameters);
			return dataDefine;
		}
		/// <summary>
		/// 返回指定实例的流程定义
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="trans">事务</param>
		/// <returns>指定实例的流程定义</returns>
		public static DataDefine GetWorkFlowDefineByInstanceID(string instanceID , IDbTransaction trans)
		{
			// Transaction overload; lets the engine read the definition while it is updating the
			// same instance.
			DataDefine dataDefine = new DataDefine();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_Define" };
            DAC.FillDataSet(trans, CommandType.Text, DATAWORKFLOWDEFINE_BY_INSTANCEID_SELECT, dataDefine, tableNames, dataParameters);
			return dataDefine;
		}
		/// <summary>
		/// 返回指定的流程定义
		/// </summary>
		/// <param name="workflowID">流程定义标识</param>
		/// <returns>流程定义</returns>
		public static DataDefine GetWorkFlowDefineByID(string workflowID)
		{
			// Direct lookup by definition key; the IsDel column is returned but not filtered, so
			// deleted definitions are still found.
			DataDefine dataDefine = new DataDefine();
            IDataParameter[] dataParameters = { CreateParameter("@workflowID", DbType.String, workflowID) };
            string[] tableNames = { "T_E_WF_Define" };
            DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, DATAWORKFLOWDEFINE_BY_ID_SELECT, dataDefine, tableNames, dataParameters);
			return dataDefine;
		}

		/// <summary>
		/// 返回指定流程实例的状态信息
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <returns>指定流程实例的状态信息</returns>
		public static DataInstanceState GetWorkFlowInstanceStateByInstanceID(string instanceID, IDbTransaction trans = null)
		{
			// A single method covers both cases: a null trans, which is also the default, uses a
			// fresh connection, and any other value runs the query inside that transaction.
			DataInstanceState dataInstanceState = new DataInstanceState();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_InstanceState" };
            if (trans != null)
                DAC.FillDataSet(trans, CommandType.Text, DATAWORKFLOWINSTANCESTATE_BY_INSTANCEID_SELECT, dataInstanceState, tableNames, dataParameters);
            else
                DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, DATAWORKFLOWINSTANCESTATE_BY_INSTANCEID_SELECT, dataInstanceState, tableNames, dataParameters);
			return dataInstanceState;
		}
		/// <summary>
		/// 获取指定流程实例的应用数据
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <returns>指定流程实例的应用数据</returns> 
		public static DataSet GetInstanceAppData(string instanceID)
		{
			// The first query finds which application tables hold data for this instance; each row
			// pairs a table name (AppName) with a record key (AppDataID).
			string sql="";

			sql="SELECT AppName,AppDataID FROM T_E_WF_InstanceApp WHERE InstanceID='"+EscapeSqlValue(instanceID)+ "'";
			// A data reader keeps its connection busy, so it is closed before the batch below is
			// sent.
			IDataReader dr=DAC.ExecuteReader(ApplicationConfiguration.ConnectionString,CommandType.Text,sql);
			string strSql="";
			ArrayList arrTblName=new ArrayList();
			// Builds one batch with a SELECT per linked record. Example: rows (T_Leave, 5) and
			// (T_Cost, 7) give " SELECT * FROM T_Leave WHERE autoid=5 SELECT * FROM T_Cost WHERE
			// autoid=7" and names {T_Leave, T_Cost}.
			while(dr.Read())
			{

				// AppDataID is appended without quotes, so the autoid comparison is written as a
				// numeric literal, and the table name comes straight from the stored AppName.
				strSql+=" SELECT * FROM "+dr[0]+" WHERE autoid="+dr[1];
				arrTblName.Add(dr[0].ToString());
			}
			dr.Close();
			// Copies the names into an array in read order, so the n-th result set of the batch
			// gets the n-th table name.
			string[] strTblName=new string[arrTblName.Count];
			for(int i=0;i<arrTblName.Count;i++) strTblName[i]=arrTblName[i].ToString();
			DataSet ds=new DataSet("InstanceData");
			// When the instance has no linked records, nothing is queried and the DataSet is
			// returned with zero tables; TaskUI and SaveData read Tables.Count == 0 as "no form
			// data saved yet".
			if(strSql!="")	DAC.FillDataSet(ApplicationConfiguration.ConnectionString,CommandType.Text,strSql,ds,strTblName);
			return ds;
		}
		/// <summary>
		/// 获取指定流程实例的应用数据
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="trans">事务</param>
		/// <returns>指定流程实例的应用数据</returns>
		public static DataSet GetInstanceAppData(string instanceID, IDbTransaction trans)
		{
			string sql="";

			sql="SELECT AppName,AppDataID FROM T_E_WF_InstanceApp WHERE InstanceID='"+EscapeSqlValue(instanceID)+ "'";
			// Same two-step read as the overload above, but both the reader and the batch run in
			// the caller's transaction, so records inserted earlier in it are included.
			IDataReader dr=DAC.ExecuteReader(trans,CommandType.Text,sql);
			string strSql="";
			ArrayList arrTblName=new ArrayList();
			while(dr.Read())
			{

				strSql+=" SELECT * FROM "+dr[0]+" WHERE autoid="+dr[1];
				arrTblName.Add(dr[0].ToString());
			}
			// The reader must be closed before the batch runs, since both use the same transaction
			// connection.
			dr.Close();
			string[] strTblName=new string[arrTblName.Count];
			for(int i=0;i<arrTblName.Count;i++) strTblName[i]=arrTblName[i].ToString();
			DataSet ds=new DataSet("InstanceData");
			// The returned set is named "InstanceData" and holds one table per linked application
			// table, each named after that table.
			if(strSql!="")	DAC.FillDataSet(trans,CommandType.Text,strSql,ds,strTblName);
			return ds;
		}
		/// <summary>
		/// 删除指定流程实例的所有应用数据
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="trans">事务</param>
		public static void DeleteInstanceAppData(string instanceID, IDbTransaction trans)
		{
			string sql="";

			sql="SELECT AppName,AppDataID FROM T_E_WF_InstanceApp WHERE InstanceID='"+EscapeSqlValue(instanceID)+ "'";
			// Builds a batch of T-SQL style "DELETE table WHERE autoid=n" statements, one per
			// linked record, and runs it in the caller's transaction.
			IDataReader dr=DAC.ExecuteReader(trans,CommandType.Text,sql);
			string strSql="";
			while(dr.Read())
			{
				// Only the application records are deleted; the T_E_WF_InstanceApp link rows
				// themselves are left in place by this method.
				strSql+=" DELETE "+dr[0]+" WHERE autoid="+dr[1];
			}
			dr.Close();
			// Nothing is executed when the instance has no linked records.
			if(strSql!="")	DAC.ExecuteNonQuery(trans,CommandType.Text,strSql);
		}
		/// <summary>
		/// 删除指定流程实例的所有应用数据
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		public static void DeleteInstanceAppData(string instanceID)
		{
			string sql="";

			sql="SELECT AppName,AppDataID FROM T_E_WF_InstanceApp WHERE InstanceID='"+EscapeSqlValue(instanceID)+ "'";
			// Standalone variant: both the lookup and the batch delete use their own connections
			// from the connection string, so the two steps are not joined in one transaction.
			IDataReader dr=DAC.ExecuteReader(ApplicationConfiguration.ConnectionString,CommandType.Text,sql);
			string strSql="";
			while(dr.Read())
			{
				strSql+=" DELETE "+dr[0]+" WHERE autoid="+dr[1];
			}
			dr.Close();
			if(strSql!="")	DAC.ExecuteNonQuery(ApplicationConfiguration.ConnectionString,CommandType.Text,strSql);
		}
		/// <summary>
		/// 把应用数据结束标志设置为1
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="trans">事务</param>
		public static void EndInstanceAppData(string instanceID, IDbTransaction trans)
		{
			string sql="";
 
			sql="SELECT AppName,AppDataID FROM T_E_WF_InstanceApp WHERE InstanceID='"+EscapeSqlValue(instanceID)+ "'";
			// Marks every linked application record of the instance as finished by setting its
			// WorkFlowEnd column to 1, all within the caller's transaction.
			IDataReader dr=DAC.ExecuteReader(trans,CommandType.Text,sql);
			string strSql="";
			while(dr.Read())
			{
				// Every linked application table must therefore have a WorkFlowEnd column; one
				// table without it makes the whole batch fail.
				strSql+=" UPDATE "+dr[0]+" SET WorkFlowEnd=1 WHERE autoid="+dr[1];
			}
			dr.Close();
			if(strSql!="")	DAC.ExecuteNonQuery(trans,CommandType.Text,strSql);
		}

		/// <summary>
		/// 返回指定流程实例数据
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <returns>指定流程实例数据</returns>
		public static DataInstance GetInstanceData(string instanceID)
		{
			// Full instance row, including the XPDL text, read on a fresh connection.
			DataInstance dataInstance = new DataInstance();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_Instance" };
            DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, DATAINSTANCE_BY_INSTANCEID_SELECT, dataInstance, tableNames, dataParameters);
			return dataInstance;
		}
		/// <summary>
		/// 返回与指定用户有关的流程实例数据
		/// </summary>
		/// <param name="userName">用户名</param>
		/// <returns>与指定用户有关的流程实例数据</returns>
		public static DataInstance GetUserParticipateInstanceData(string userName)
		{
			// The user name is matched against T_E_WF_UserDealInfo.DealUser, so only instances
			// where that user left a deal record are returned, each once thanks to the DISTINCT
			// InstanceID subquery.
			DataInstance dataInstance = new DataInstance();
            IDataParameter[] dataParameters = { CreateParameter("@UserName", DbType.String, userName) };
            string[] tableNames = { "T_E_WF_Instance" };
            DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, DATAINSTANCEUSERPARTICIPATE_BY_USERNAME_SELECT, dataInstance, tableNames, dataParameters);
			return dataInstance;
		}
		/// <summary>
		/// 返回指定流程实例数据
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="trans">事务</param>
		/// <returns>指定流程实例数据</returns>
		public static DataInstance GetInstanceData(string instanceID , IDbTransaction trans)
		{
			// Transaction overload of GetInstanceData.
			DataInstance dataInstance = new DataInstance();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_Instance" };
            DAC.FillDataSet(trans, CommandType.Text, DATAINSTANCE_BY_INSTANCEID_SELECT, dataInstance, tableNames, dataParameters);
			return dataInstance;
		}

		/// <summary>
		/// 获取指定任务的用户任务对应关系
		/// </summary>
		/// <param name="taskID">任务标识</param>
		/// <returns>指定任务的用户任务对应关系</returns>
		public static DataUserTask GetUserTask(string taskID)
		{
			// Direct assignments of one task; shared assignments are read separately by
			// GetShareUserTask.
			DataUserTask dataUserTask = new DataUserTask();
            IDataParameter[] dataParameters = { CreateParameter("@taskID", DbType.String, taskID) };
            string[] tableNames = { "T_E_WF_UserTask" };
            DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, DATAUSERTASK_BY_TASKID_SELECT, dataUserTask, tableNames, dataParameters);
			return dataUserTask;
		}
		/// <summary>
		/// 获取指定任务的用户任务对应关系
		/// </summary>
		/// <param name="taskID">任务标识</param>
		/// <param name="trans">事务</param>
		/// <returns>指定任务的用户任务对应关系</returns>
		public static DataUserTask GetUserTask(string taskID , IDbTransaction trans)
		{
			// Transaction overload; RemoveUserTask(taskID, trans) uses it so the rows it deletes
			// are the ones visible in that transaction.
			DataUserTask dataUserTask = new DataUserTask();
            IDataParameter[] dataParameters = { CreateParameter("@taskID", DbType.String, taskID) };
            string[] tableNames = { "T_E_WF_UserTask" };
			DAC.FillDataSet(trans, CommandType.Text, DATAUSERTASK_BY_TASKID_SELECT, dataUserTask, tableNames, dataParameters);
			return dataUserTask;
		}
		/// <summary>
		/// 获取指定实例和环节标识的用户任务对应关系
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="activityID">环节标识</param>
		/// <returns>指定实例和环节标识的用户任务对应关系</returns>
		public static DataUserTask GetUserTask(string instanceID , string activityID)
		{
			DataUserTask dataUserTask = new DataUserTask();
            // The parameter array lists @activityID first while the SQL mentions @instanceID
            // first, so binding depends on the names matching the placeholders.
            IDataParameter[] dataParameters = { CreateParameter("@activityID", DbType.String, activityID), CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_UserTask" };

            // Returns direct assignments of every task created for the activity in the instance.
            DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, DATAUSERTASK_BY_INSTANCEIDACTIVITYID_SELECT, dataUserTask, tableNames, dataParameters);
			return dataUserTask;
		}
		/// <summary>
		/// 获取指定实例和环节标识的用户任务对应关系
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="activityID">环节标识</param>
		/// <param name="trans">事务</param>
		/// <returns>指定实例和环节标识的用户任务对应关系</returns>
		public static DataUserTask GetUserTask(string instanceID , string activityID , IDbTransaction trans)
		{
			DataUserTask dataUserTask = new DataUserTask();
            IDataParameter[] dataParameters = { CreateParameter("@activityID", DbType.String, activityID), CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_UserTask" };
            DAC.FillDataSet(trans, CommandType.Text, DATAUSERTASK_BY_INSTANCEIDACTIVITYID_SELECT, dataUserTask, tableNames, dataParameters);
			return dataUserTask;
		}
		
		/// <summary>
		/// 获取所有的用户任务对应关系
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="trans">事务</param>
		/// <returns>所有的用户任务对应关系</returns>
		public static DataUserTask GetAllUserTask(string instanceID , IDbTransaction trans)
		{
			// All direct assignments of the instance, read in the caller's transaction.
			DataUserTask dataUserTask = new DataUserTask();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_UserTask" };
            DAC.FillDataSet(trans, CommandType.Text, ALLDATAUSERTASK_BY_INSTANCEIDACTIVITYID_SELECT, dataUserTask, tableNames, dataParameters);
			return dataUserTask;
		}
		/// <summary>
		/// 获取所有的用户任务对应关系
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <returns>所有的用户任务对应关系</returns>
		public static DataUserTask GetAllUserTask(string instanceID)
		{
			// Connection-string variant of GetAllUserTask.
			DataUserTask dataUserTask = new DataUserTask();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_UserTask" };
            DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, ALLDATAUSERTASK_BY_INSTANCEIDACTIVITYID_SELECT, dataUserTask, tableNames, dataParameters);
			return dataUserTask;
		}
		/// <summary>
		/// 获取指定任务的共享用户任务对应关系
		/// </summary>
		/// <param name="taskID">任务标识</param>
		/// <returns>指定任务的共享用户任务对应关系</returns>
		public static DataShareUserTask GetShareUserTask(string taskID)
		{
			// Shared assignments (T_E_WF_UserShareTask) of one task, including the IsApply flag.
			DataShareUserTask dataShareUserTask = new DataShareUserTask();
            IDataParameter[] dataParameters = { CreateParameter("@taskID", DbType.String, taskID) };
            string[] tableNames = { "T_E_WF_UserShareTask" };
            DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, DATASHAREUSERTASK_BY_TASKID_SELECT, dataShareUserTask, tableNames, dataParameters);
			return dataShareUserTask;
		}
		/// <summary>
		/// 获取指定任务的共享用户任务对应关系
		/// </summary>
		/// <param name="taskID">任务标识</param>
		/// <param name="trans">事务</param>
		/// <returns>指定任务的共享用户任务对应关系</returns>
		public static DataShareUserTask GetShareUserTask(string taskID , IDbTransaction trans)
		{
			// Transaction overload; paired with GetUserTask(taskID, trans) in RemoveUserTask.
			DataShareUserTask dataShareUserTask = new DataShareUserTask();
            IDataParameter[] dataParameters = { CreateParameter("@taskID", DbType.String, taskID) };
            string[] tableNames = { "T_E_WF_UserShareTask" };

			DAC.FillDataSet(trans, CommandType.Text, DATASHAREUSERTASK_BY_TASKID_SELECT, dataShareUserTask, tableNames, dataParameters);
			return dataShareUserTask;
		}
		/// <summary>
		/// 获取指定实例和环节标识的共享用户任务对应关系
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="activityID">环节标识</param>
		/// <returns>指定实例和环节标识的共享用户任务对应关系</returns>
		public static DataShareUserTask GetShareUserTask(string instanceID , string activityID)
		{
			DataShareUserTask dataShareUserTask = new DataShareUserTask();
            // Shared assignments of every task of the activity in the instance; parameters are
            // bound by name, as in GetUserTask.
            IDataParameter[] dataParameters = { CreateParameter("@activityID", DbType.String, activityID), CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_UserShareTask" };
            DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, DATASHAREUSERTASK_BY_INSTANCEIDACTIVITYID_SELECT, dataShareUserTask, tableNames, dataParameters);
			return dataShareUserTask;
		}
		/// <summary>
		/// 获取指定实例和环节标识的共享用户任务对应关系
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="activityID">环节标识</param>
		/// <param name="trans">事务</param>
		/// <returns>指定实例和环节标识的共享用户任务对应关系</returns>
		public static DataShareUserTask GetShareUserTask(string instanceID , string activityID , IDbTransaction trans)
		{
			// Transaction overload used by RemoveUserTask(instanceID, activityID, trans).
			DataShareUserTask dataShareUserTask = new DataShareUserTask();
            IDataParameter[] dataParameters = { CreateParameter("@activityID", DbType.String, activityID), CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_UserShareTask" };
            DAC.FillDataSet(trans, CommandType.Text, DATASHAREUSERTASK_BY_INSTANCEIDACTIVITYID_SELECT, dataShareUserTask, tableNames, dataParameters);
			return dataShareUserTask;
		}		
		/// <summary>
		/// 获取所有的共享用户任务对应关系
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="trans">事务</param>
		/// <returns>所有的共享用户任务对应关系</returns>
		public static DataShareUserTask GetAllShareUserTask(string instanceID , IDbTransaction trans)
		{
			// All shared assignments of the instance within the caller's transaction.
			DataShareUserTask dataShareUserTask = new DataShareUserTask();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_UserShareTask" };
            DAC.FillDataSet(trans, CommandType.Text, ALLDATASHAREUSERTASK_BY_INSTANCEIDACTIVITYID_SELECT, dataShareUserTask, tableNames, dataParameters);
			return dataShareUserTask;
		}
		/// <summary>
		/// 获取所有的共享用户任务对应关系
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <returns>所有的共享用户任务对应关系</returns>
		public static DataShareUserTask GetAllShareUserTask(string instanceID)
		{
			// Connection-string variant of GetAllShareUserTask.
			DataShareUserTask dataShareUserTask = new DataShareUserTask();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_UserShareTask" };
            DAC.FillDataSet( ApplicationConfiguration.ConnectionString, CommandType.Text, ALLDATASHAREUSERTASK_BY_INSTANCEIDACTIVITYID_SELECT, dataShareUserTask, tableNames, dataParameters);
			return dataShareUserTask;
		}
		/// <summary>
		/// 获取取消指定任务的用户任务对应关系
		/// </summary>
		/// <param name="taskID">任务标识</param>
		/// <returns>取消指定任务的用户任务对应关系</returns>
		public static bool RemoveUserTask(string taskID)
		{
			
			// Both sets are read on separate connections before the transaction below exists, so
			// they reflect committed data only.
			DataUserTask dataUserTask=GetUserTask(taskID);
			DataShareUserTask dataShareUserTask=GetShareUserTask(taskID);
			// Delete() on rows that were loaded, not added, only marks them Deleted and keeps them
			// in Rows, so the index loop visits every row; DataManager later turns the marks into
			// DELETE statements.
			for(int i=0;i<dataUserTask.Tables["T_E_WF_UserTask"].Rows.Count;i++)
				dataUserTask.Tables["T_E_WF_UserTask"].Rows[i].Delete();
			for(int i=0;i<dataShareUserTask.Tables["T_E_WF_UserShareTask"].Rows.Count;i++)
				dataShareUserTask.Tables["T_E_WF_UserShareTask"].Rows[i].Delete();
			// The connection is opened here, and the transaction comes from conn.BeginTransaction;
			// that is the object that gets committed or rolled back.
			IDbConnection conn = DAC.CreateConnection( ApplicationConfiguration.ConnectionString );
			conn.Open();
			IDbTransaction trans = DAC.CreateTransaction(); 
			trans=conn.BeginTransaction();
			DataManager dmWorkFlow=new DataManager();
			// DataManager gets the transaction before either Deal_ call, so both deletions land in
			// the same transaction.
			dmWorkFlow.Transaction=trans;
			try
			{
				// Direct assignments are written before shared ones; if either call throws, the
				// catch rolls both back.
				dmWorkFlow.Deal_UserTask(dataUserTask);
				dmWorkFlow.Deal_ShareUserTask(dataShareUserTask);
				// Commit only after both tables are written, so the task loses all of its
				// assignees or none.
				trans.Commit();
				return true;
			}
			catch
			{
				// Any failure is reported as false rather than thrown; callers have to check the
				// result.
				trans.Rollback();
				return false;
			}
			finally
			{
				// Runs on every path, including after return true or false, so the connection
				// never stays open.
				conn.Close();
			} 
			 
		}
		/// <summary>
		/// 取消指定的任务对应的用户任务对应关系
		/// </summary>
		/// <param name="taskID">任务标识</param>
		/// <param name="trans">事务</param>
		/// <returns>取消指定的任务对应的用户任务对应关系</returns>
		public static bool RemoveUserTask(string taskID , IDbTransaction trans)
		{
			
			// Caller-owned transaction: this overload neither commits nor rolls back, and returns
			// false on error so the caller can decide whether to roll back the whole unit of work.
			DataUserTask dataUserTask=GetUserTask(taskID,trans);
			DataShareUserTask dataShareUserTask=GetShareUserTask(taskID,trans);
			for(int i=0;i<dataUserTask.Tables["T_E_WF_UserTask"].Rows.Count;i++)
				dataUserTask.Tables["T_E_WF_UserTask"].Rows[i].Delete();
			for(int i=0;i<dataShareUserTask.Tables["T_E_WF_UserShareTask"].Rows.Count;i++)
				dataShareUserTask.Tables["T_E_WF_UserShareTask"].Rows[i].Delete();
			// DataManager writes through the caller's transaction, so the deletions only take
			// effect when the caller commits.
			DataManager dmWorkFlow=new DataManager();
			dmWorkFlow.Transaction=trans;
			try
			{
				dmWorkFlow.Deal_UserTask(dataUserTask);
				dmWorkFlow.Deal_ShareUserTask(dataShareUserTask);
				// True means both delete sets were handed to DataManager without an exception, not
				// that any rows existed; an empty task also returns true.
				return true;
			}
			catch
			{
				// The exception is swallowed here; the transaction may hold partial work and must
				// be rolled back by the caller.
				return false;
			}
			 
		}
		/// <summary>
		/// 取消指定的任务对应的用户任务对应关系
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="activityID">环节标识</param>
		/// <param name="trans">事务</param>
		/// <returns>取消指定任务的用户任务对应关系</returns>
		public static bool RemoveUserTask(string instanceID , string activityID , IDbTransaction trans)
		{			
			// Removes direct and shared assignments for every task of the activity in the
			// instance, for example when the activity is left or rolled back, using the caller's
			// transaction.
			DataUserTask dataUserTask=GetUserTask(instanceID,activityID,trans);
			DataShareUserTask dataShareUserTask=GetShareUserTask(instanceID,activityID,trans);
			for(int i=0;i<dataUserTask.Tables["T_E_WF_UserTask"].Rows.Count;i++)
				dataUserTask.Tables["T_E_WF_UserTask"].Rows[i].Delete();
			for(int i=0;i<dataShareUserTask.Tables["T_E_WF_UserShareTask"].Rows.Count;i++)
				dataShareUserTask.Tables["T_E_WF_UserShareTask"].Rows[i].Delete();
			DataManager dmWorkFlow=new DataManager();
			dmWorkFlow.Transaction=trans;
			try
			{
				// Same order and error handling as the taskID overload with a transaction: nothing
				// is committed here.
				dmWorkFlow.Deal_UserTask(dataUserTask);
				dmWorkFlow.Deal_ShareUserTask(dataShareUserTask);
				return true;
			}
			catch
			{
				return false;
			}
			 
		}
		/// <summary>
		/// 获取指定实例的所有任务
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <returns>指定实例的所有任务</returns>
		public static DataTask GetAllTask(string instanceID)
		{
			// Every task of the instance; the same query as GetTaskByInstanceID.
			DataTask dataTask = new DataTask();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_Task" };
			DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, DATATASK_BY_INSTANCEID_SELECT, dataTask, tableNames, dataParameters);
			return dataTask;
		}
		/// <summary>
		/// 获取指定流程实例所有正在处理的任务
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <returns>指定流程实例所有正在处理的任务</returns>
		public static DataTask GetOnDealTask(string instanceID)
		{
			// Tasks that still have an assignee row (direct or shared), per
			// DATATASK_ONDEAL_SELECT.
			DataTask dataTask = new DataTask();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_Task" };
			DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, DATATASK_ONDEAL_SELECT, dataTask, tableNames, dataParameters);
			return dataTask;
		}
		/// <summary>
		/// 获取指定流程实例所有正在处理的任务
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="trans">事务</param>
		/// <returns>指定流程实例所有正在处理的任务</returns>
		public static DataTask GetOnDealTask(string instanceID,IDbTransaction trans)
		{
			// Transaction overload; after RemoveUserTask runs in the same transaction, the
			// affected tasks no longer appear here.
			DataTask dataTask = new DataTask();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_Task" };
			DAC.FillDataSet(trans, CommandType.Text, DATATASK_ONDEAL_SELECT, dataTask, tableNames, dataParameters);
			return dataTask;
		}

		/// <summary>
		/// 获取指定实例的所有任务
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <returns>指定实例的所有任务</returns>
		public static DataTask GetTaskByInstanceID(string instanceID)
		{
			// Identical SQL and result to GetAllTask.
			DataTask dataTask = new DataTask();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_Task" };
            DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, DATATASK_BY_INSTANCEID_SELECT, dataTask, tableNames, dataParameters);
			return dataTask;
		}

		 
		/// <summary>
		/// 获取点指定实例和环节，所有回收路线上的转出转移
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="activityID">环节标识</param>
		/// <returns>点指定实例和环节，所有回收路线上的转出转移</returns>
		public static DataFinishTransition GetInFinishTransition(string instanceID,string activityID)
		{
			// Finished transitions that end at the activity, i.e. the ways the instance has
			// already reached it; parameters are bound by name.
			DataFinishTransition dataFinishTransitio = new DataFinishTransition();
            IDataParameter[] dataParameters = { CreateParameter("@activityID", DbType.String, activityID), CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_FinishTransition" };

            DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, IN_DATAFINISHTRANSITIO_BY_INSTANCEIDACTIVITYID_SELECT, dataFinishTransitio, tableNames, dataParameters);
			return dataFinishTransitio;
		}
		/// <summary>
		/// 获取点指定实例和环节，所有回收路线上的转出转移
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="activityID">环节标识</param>
		/// <param name="trans">事务</param>
		/// <returns>点指定实例和环节，所有回收路线上的转出转移</returns>
		public static DataFinishTransition GetInFinishTransition(string instanceID , string activityID , IDbTransaction trans)
		{
			// Transaction overload of GetInFinishTransition.
			DataFinishTransition dataFinishTransitio = new DataFinishTransition();
            IDataParameter[] dataParameters = { CreateParameter("@activityID", DbType.String, activityID), CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_FinishTransition" };
			DAC.FillDataSet(trans,CommandType.Text,IN_DATAFINISHTRANSITIO_BY_INSTANCEIDACTIVITYID_SELECT,dataFinishTransitio,tableNames,dataParameters);
			return dataFinishTransitio;
		}
		/// <summary>
		/// 获取指定实例已经结束的所有转移
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="trans">事务</param>
		/// <returns>指定实例已经结束的所有转移</returns>
		public static DataFinishTransition GetFinishTransition(string instanceID , IDbTransaction trans)
		{
			// All finished transitions of the instance, seen through the caller's transaction.
			DataFinishTransition dataFinishTransition = new DataFinishTransition();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_FinishTransition" };
			DAC.FillDataSet(trans, CommandType.Text, DATAFINISHTRANSITIO_BY_INSTANCEID_SELECT, dataFinishTransition, tableNames, dataParameters);
			return dataFinishTransition;
		}
		/// <summary>
		/// 获取指定实例已经结束的所有转移
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <returns>指定实例已经结束的所有转移</returns>
		public static DataFinishTransition GetFinishTransition(string instanceID)
		{
			// Connection-string variant of GetFinishTransition.
			DataFinishTransition dataFinishTransition = new DataFinishTransition();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_FinishTransition" };
            DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, DATAFINISHTRANSITIO_BY_INSTANCEID_SELECT, dataFinishTransition, tableNames, dataParameters);
			return dataFinishTransition;
		}

		/// <summary>
		/// 获取指定实例和环节的处理过的环节
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="activityID">环节标识</param>
		/// <returns>指定实例和环节的处理过的环节</returns>
		public static DataHandledActivity GetHandledActivity(string instanceID , string activityID)
		{
			// Handled-activity rows of one activity; an empty table means the activity has not
			// been handled in this instance.
			DataHandledActivity dataHandledActivity = new DataHandledActivity();
            IDataParameter[] dataParameters = { CreateParameter("@activityID", DbType.String, activityID), CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_HandledActivity" };

			DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, HANDLEDACTIVITY_BY_INSTANCEIDACTIVITYID_SELECT, dataHandledActivity, tableNames, dataParameters);
			return dataHandledActivity;
		}
		/// <summary>
		/// 获取指定实例和环节的处理过的环节
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="activityID">环节标识</param>
		/// <param name="trans">事务</param>
		/// <returns>指定实例和环节的处理过的环节</returns>
		public static DataHandledActivity GetHandledActivity(string instanceID , string activityID , IDbTransaction trans)
		{
			// Transaction overload of GetHandledActivity.
			DataHandledActivity dataHandledActivity = new DataHandledActivity();
            IDataParameter[] dataParameters = { CreateParameter("@activityID", DbType.String, activityID), CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_HandledActivity" };

			DAC.FillDataSet(trans, CommandType.Text, HANDLEDACTIVITY_BY_INSTANCEIDACTIVITYID_SELECT,dataHandledActivity, tableNames, dataParameters);
			return dataHandledActivity;
		}
		/// <summary>
		/// 获取指定实例的处理过的环节
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <returns>指定实例的处理过的环节</returns>
		public static DataHandledActivity GetAllHandledActivity(string instanceID)
		{
			// Every handled activity of the instance.
			DataHandledActivity dataHandledActivity = new DataHandledActivity();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_HandledActivity" };
            DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, HANDLEDACTIVITY_BY_INSTANCEID_SELECT, dataHandledActivity, tableNames, dataParameters);
			return dataHandledActivity;
		}
		/// <summary>
		/// 获取指定实例的处理过的环节
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="trans">事务</param>
		/// <returns>指定实例的处理过的环节</returns>
		public static DataHandledActivity GetAllHandledActivity(string instanceID , IDbTransaction trans)
		{
			// Transaction overload of GetAllHandledActivity.
			DataHandledActivity dataHandledActivity = new DataHandledActivity();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_HandledActivity" };
            DAC.FillDataSet(trans, CommandType.Text, HANDLEDACTIVITY_BY_INSTANCEID_SELECT, dataHandledActivity, tableNames, dataParameters);
			return dataHandledActivity;
		}
		/// <summary>
		/// 获取指定实例的当前环节
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <returns>指定实例的当前环节</returns>
		public static DataCurrentActivity GetAllCurrentActivity(string instanceID)
		{
			// All current activities of the instance; there can be several when the process runs
			// parallel branches.
			DataCurrentActivity dataCurrentActivity = new DataCurrentActivity();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_CurrentActivity" };
			DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, CURRENTACTIVITY_BY_INSTANCEID_SELECT,dataCurrentActivity, tableNames, dataParameters);
			return dataCurrentActivity;
		}
		/// <summary>
		/// 获取指定实例的当前环节
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="trans">事务</param>
		/// <returns>指定实例的当前环节</returns>
		public static DataCurrentActivity GetAllCurrentActivity(string instanceID , IDbTransaction trans)
		{
			// Transaction overload of GetAllCurrentActivity.
			DataCurrentActivity dataCurrentActivity = new DataCurrentActivity();
            IDataParameter[] dataParameters = { CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_CurrentActivity" };
            DAC.FillDataSet(trans, CommandType.Text, CURRENTACTIVITY_BY_INSTANCEID_SELECT, dataCurrentActivity, tableNames, dataParameters);
			return dataCurrentActivity;
		}
		/// <summary>
		/// 获取指定实例和环节的当前环节
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="activityID">环节标识</param>
		/// <returns>指定实例和环节的当前环节</returns>
		public static DataCurrentActivity GetCurrentActivity(string instanceID , string activityID)
		{
			// Checks whether one particular activity is current: the table holds a row only if it
			// is.
			DataCurrentActivity dataCurrentActivity = new DataCurrentActivity();
            IDataParameter[] dataParameters = { CreateParameter("@activityID", DbType.String, activityID), CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_CurrentActivity" };

            DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, CURRENTACTIVITY_BY_INSTANCEIDACTIVITYID_SELECT, dataCurrentActivity, tableNames, dataParameters);
			return dataCurrentActivity;
		}
		/// <summary>
		/// 获取指定实例和环节的当前环节
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="activityID">环节标识</param>
		/// <param name="trans">事务</param>
		/// <returns>指定实例和环节的当前环节</returns>
		public static DataCurrentActivity GetCurrentActivity(string instanceID , string activityID , IDbTransaction trans)
		{
			// Transaction overload of GetCurrentActivity.
			DataCurrentActivity dataCurrentActivity = new DataCurrentActivity();
            IDataParameter[] dataParameters = { CreateParameter("@activityID", DbType.String, activityID), CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_CurrentActivity" };
			DAC.FillDataSet(trans, CommandType.Text, CURRENTACTIVITY_BY_INSTANCEIDACTIVITYID_SELECT, dataCurrentActivity, tableNames, dataParameters);
			return dataCurrentActivity;
		}
		
	 
		/// <summary>
		/// 将字符串装换成XmlDocument对象
		/// </summary>
		/// <param name="xmlStr">XML文本字符串</param>
		/// <returns>将字符串装换成XmlDocument对象</returns>
		public static XmlDocument XMLReadFromString(string xmlStr)
		{
			 // The string is turned into UTF-8 bytes and loaded from a stream; a null argument
			 // makes GetBytes throw ArgumentNullException.
			 System.Text.Encoding encoding=System.Text.Encoding.UTF8;
			 byte[] xmlByte=encoding.GetBytes(xmlStr);
            System.IO.MemoryStream stream = new System.IO.MemoryStream( xmlByte);
			XmlDocument doc=new XmlDocument();
			// With no resolver set, external DTDs and entities referenced by the text are not
			// fetched while loading.
			doc.XmlResolver=null;
			// Malformed XML surfaces as an XmlException from Load; in that case the stream is not
			// closed explicitly, but a MemoryStream holds no external resource.
			doc.Load(stream);
			stream.Close();
			return doc;

		}

		/// <summary>
		/// 获取表单输出字符串
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="tblName">数组，每一个值存入了对应的表名</param>
		/// <param name="tblID">数组，每一个值存入了对应的ID</param>
		/// <param name="canWriteCol">可更改的栏目</param>
		/// <param name="canReadCol">只读的栏目</param>
		/// <param name="hideCol">不见的栏目</param>
		/// <returns>表单输出字符串</returns>
		public static string TaskUI(System.Web.UI.Page page,string instanceID,string[] tblName,string[] tblID,ArrayList canWriteCol,ArrayList canReadCol,ArrayList hideCol)
		{
			// Reads the saved form records of the instance on its own connection; each table of ds
			// is named after its application table.
			DataSet ds=Utility.GetInstanceAppData(instanceID);
			// instanceTblID is parallel to tblName: slot i receives the autoid of the saved record
			// for tblName[i], or "" when none exists.
			string[] instanceTblID=new string[tblName.Length];
			// No saved data at all: every form will be rendered as a new, empty record.
			if(ds.Tables.Count==0)
			{
				for(int i=0;i<tblName.Length;i++) instanceTblID[i]="";	
			}
			else
			{
				// For each requested table, the inner loop scans ds for a table with the same
				// name; a mismatch writes "" and a match writes the key and stops, so the slot
				// ends up holding either the match or "".
				for(int i=0;i<tblName.Length;i++)
				{
					for(int j=0;j<ds.Tables.Count;j++)
					{
						if(tblName[i]==ds.Tables[j].TableName)
						{
							// Only the first row's autoid is used. Example: tblName {T_Leave,
							// T_Cost} with only T_Leave saved as autoid 5 gives {"5", ""}.
							instanceTblID[i]=ds.Tables[j].Rows.Count>0?ds.Tables[j].Rows[0]["autoid"].ToString():"";
							break;
						}
						else
						{
							instanceTblID[i]="";
						}
					}
				}
			}
			//调用后台建立表单
			SYVIZA.WorkFlow.UI.BuildUI bu=new SYVIZA.WorkFlow.UI.BuildUI(page);
			// BuildUI receives the page plus the three parallel arrays and the column lists, and
			// returns the form HTML that this method hands back unchanged.
			string sLocalHtml=bu.EditTblHtml(tblName, tblID, instanceTblID, canWriteCol, canReadCol, hideCol);
			return sLocalHtml;

		}

		/// <summary>
		/// 保存表单数据
		/// </summary>
		/// <param name="instance">流程实例</param>
		/// <param name="page">页面</param>
		/// <param name="trans">事务</param>
		/// <returns>保存表单数据是否成功</returns>
		public static bool SaveData(Instance instance,System.Web.UI.Page page,IDbTransaction trans)
		{
			
			// DriverEngine supplies the list of form tables attached to the instance.
			DriverEngine engine=new DriverEngine();

			ArrayList alTable=new ArrayList();
			// Each entry is a "tableID|tableName" string, e.g. "12|T_Leave", which the loops below
			// split on '|'.
			alTable=engine.GetInstanceTableWithID(instance);
			// Reads saved records inside the caller's transaction, so records inserted earlier in
			// it count as existing and are updated rather than inserted twice.
			DataSet ds=Utility.GetInstanceAppData(instance.InstanceID,trans);
			//调用前台类来保存数据
			SYVIZA.WorkFlow.UI.SaveData sv=new SYVIZA.WorkFlow.UI.SaveData(page);
			string strTblName="";
			string strTblID="";
			// Default mode; it is reassigned for every table before each TableManage call.
			SYVIZA.WorkFlow.UI.SaveData.TableManageType TblManage=SYVIZA.WorkFlow.UI.SaveData.TableManageType.Insert;
			
			string strAutoID="";
			try
			{
				// No saved records yet: every table is inserted with an empty autoid.
				if(ds.Tables.Count==0)	//当前流程中没有已保存的数据
				{
					for(int i=0;i<alTable.Count;i++)
					{
							// An entry without '|' has no index 1, which throws
							// IndexOutOfRangeException; the catch below turns it into a false
							// result.
							strTblID=alTable[i].ToString().Split('|')[0];
							strTblName=alTable[i].ToString().Split('|')[1];
							TblManage=SYVIZA.WorkFlow.UI.SaveData.TableManageType.Insert;
							sv.TableManage(trans,strTblName,strTblID,TblManage,instance.InstanceID,strAutoID);
					}
				}
				else
				{
					// isInsert starts true for each table and becomes false only when ds has a
					// table of the same name.
					bool isInsert=false;
					for(int i=0;i<alTable.Count;i++)
					{
						// Reset on every table so an autoid from the previous table never leaks
						// into an insert.
						strAutoID="";
						isInsert=true;
						strTblID=alTable[i].ToString().Split('|')[0];
						strTblName=alTable[i].ToString().Split('|')[1];
						// Linear scan over the saved tables by name; the count is small, one per
						// linked form.
						for(int j=0;j<ds.Tables.Count;j++)
						{
							if(strTblName==ds.Tables[j].TableName)
							{
								isInsert=false;
								break;
							}
						}
						// A saved table means update: the existing record is located by its
						// autoid.
						if(!isInsert)
						{
							TblManage=SYVIZA.WorkFlow.UI.SaveData.TableManageType.Update;
							// Takes the autoid from the first row; if that table came back with no
							// rows, Rows[0] throws and the catch returns false.
							strAutoID=ds.Tables[strTblName].Rows[0]["autoid"].ToString();
						}
						else
							TblManage=SYVIZA.WorkFlow.UI.SaveData.TableManageType.Insert;
						// Insert and update go through the same call; for an insert strAutoID is
						// "", and all writes use the caller's transaction.
						sv.TableManage(trans,strTblName,strTblID,TblManage,instance.InstanceID,strAutoID);
					} 
				}

				return true;
			}
			catch(Exception ex)
			{
				// The condition passed is the constant true, with a message naming SaveData and
				// the exception text; the method then reports false, and rollback is left to the
				// owner of trans.
				ApplicationAssert.CheckCondition(true,"在执行流程表单保存过程中出现错误，出现错误的函数或过程：" +"方法（SaveData）"+ "、错误信息："+ex.Message,ApplicationAssert.LineNumber);
				return false;
			}
 
			

		}
	 
		/// <summary>
		/// 获取指定实例和环节的处理人
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="activityID">环节标识</param>
		/// <returns>指定实例和环节的处理人</returns>
		public static DataDealUser GetTaskDealUser(string instanceID , string activityID)
		{
			// Distinct employees recorded as dealing with the activity in the instance; parameters
			// are bound by name.
			DataDealUser dataDealUser = new DataDealUser();
            IDataParameter[] dataParameters = { CreateParameter("@activityID", DbType.String, activityID), CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_DealUser" };
            DAC.FillDataSet(ApplicationConfiguration.ConnectionString, CommandType.Text, TASKDEALUSER_BY_INSTANCEIDACTIVITYID_SELECT, dataDealUser, tableNames, dataParameters);
			return dataDealUser;
		}
		/// <summary>
		/// 获取指定实例和环节的处理人
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <param name="activityID">环节标识</param>
		/// <param name="trans">事务</param>
		/// <returns>指定实例和环节的处理人</returns>
		public static DataDealUser GetTaskDealUser(string instanceID , string activityID , IDbTransaction trans)
		{
			// Transaction overload of GetTaskDealUser.
			DataDealUser dataDealUser = new DataDealUser();
            IDataParameter[] dataParameters = { CreateParameter("@activityID", DbType.String, activityID), CreateParameter("@instanceID", DbType.String, instanceID) };
            string[] tableNames = { "T_E_WF_DealUser" };

			DAC.FillDataSet(trans, CommandType.Text, TASKDEALUSER_BY_INSTANCEIDACTIVITYID_SELECT, dataDealUser, tableNames, dataParameters);
			return dataDealUser;
		}
		/// <summary>
		/// 获取指定部门中的员工
		/// </summary>
		/// <param name="deptID">部门标识</param>
		/// <returns>指定部门中的员工</returns>
		public static ArrayList GetDeptUser(string deptID)
		{
			ArrayList alUserName=new ArrayList();
			
			// The department key is quoted after EscapeSqlValue doubles its quotes; the result
			// lists EmployeeID strings in reader order.
			string strSQL="SELECT EmployeeID FROM Username WHERE Orgid='" +EscapeSqlValue(deptID)+"'";
			// The reader is drained fully and then closed before the list is returned.
			IDataReader dr=DAC.ExecuteReader(ApplicationConfiguration.ConnectionString,CommandType.Text,strSQL);
			while(dr.Read()) alUserName.Add(dr[0].ToString());
			dr.Close();

			return alUserName;
		}
		/// <summary>
		/// 获取指定部门中的员工
		/// </summary>
		/// <param name="deptArr">部门标识列表</param>
		/// <returns>指定部门序列表中的员工</returns>
		public static ArrayList GetDeptUser(params string[] deptArr)
		{
			// A call with exactly one string binds to the single-string overload above; this
			// params form is chosen for two or more values, or for an array.
			ArrayList al=new ArrayList();
			// An empty array returns an empty list without touching the database; a null array
			// throws NullReferenceException on Length.
			if (deptArr.Length>0)
			{
				string strDeptID="";
				for(int i=0;i<deptArr.Length;i++)
				{
					// Each ID is quoted and followed by a comma, e.g. {"D1","D2"} becomes
					// "'D1','D2',".
					strDeptID=strDeptID+"'"+EscapeSqlValue(deptArr[i])+"',";
				}
				// Drops the trailing comma, giving "'D1','D2'" for the IN list.
				strDeptID=strDeptID.Substring(0,strDeptID.Length-1);
				
				string strSQL="SELECT EmployeeID FROM Username WHERE Orgid IN("+strDeptID+")";
				IDataReader dr=DAC.ExecuteReader(ApplicationConfiguration.ConnectionString,CommandType.Text,strSQL);
				while(dr.Read()) al.Add(dr[0].ToString());
				dr.Close();
			}
			return al;
		}
		/// <summary>
		/// 获取指定角色中的员工
		/// </summary>
		/// <param name="roleID">角色标识</param>
		/// <returns>指定角色中的员工</returns>
		public static ArrayList GetRoleUser(string roleID)
		{
			ArrayList alUserName=new ArrayList();
			
			// Employees in one role, read from T_E_Sys_Role_Employee; IDs are returned as strings.
			string strSQL="SELECT EmployeeID FROM T_E_Sys_Role_Employee WHERE RoleID='" +EscapeSqlValue(roleID)+"'";
			IDataReader dr=DAC.ExecuteReader(ApplicationConfiguration.ConnectionString,CommandType.Text,strSQL);
			while(dr.Read()) alUserName.Add(dr[0].ToString());
			dr.Close();

			return alUserName;
		}
		/// <summary>
		/// 获取指定角色中的员工
		/// </summary>
		/// <param name="roleArr">角色表识列表</param>
		/// <returns>指定角色中的员工</returns>
		public static ArrayList GetRoleUser(params string[] roleArr)
		{
			ArrayList al=new ArrayList();
			if (roleArr.Length>0)
			{
				string strRoleID="";
				for(int i=0;i<roleArr.Length;i++)
				{
					strRoleID=strRoleID+"'"+EscapeSqlValue(roleArr[i])+"',";
				}
				// Same trailing-comma trim as GetDeptUser: {"R1","R2"} becomes "'R1','R2'".
				strRoleID=strRoleID.Substring(0,strRoleID.Length-1);
				
				// DISTINCT lists an employee who holds several of the requested roles only once.
				string strSQL="SELECT DISTINCT EmployeeID FROM T_E_Sys_Role_Employee WHERE RoleID IN ("+strRoleID+")";
				IDataReader dr=DAC.ExecuteReader(ApplicationConfiguration.ConnectionString,CommandType.Text,strSQL);
				while(dr.Read()) al.Add(dr[0].ToString());
				dr.Close();
			}
			return al;
		}
 
		
		/// <summary>
		/// 获取员工姓名
		/// </summary>
		/// <param name="userName">员工标识</param>
		/// <returns>员工姓名</returns>
		public static string GetEmployeeNameByUserName(string userName)
		{
			// userName.Length is read first, so a null argument throws NullReferenceException
			// before the check; an empty name is passed to ApplicationAssert with its message.
			ApplicationAssert.CheckCondition(userName.Length == 0,"用户名不能为空！",ApplicationAssert.LineNumber);
			string strName="";

			// Looks up the display name by EmployeeID in T_E_Sys_Employee.
			string strSql="select EmployeeName from T_E_Sys_Employee WHERE EmployeeID = '"+EscapeSqlValue(userName)+"'";
			IDataReader dr=DAC.ExecuteReader(ApplicationConfiguration.ConnectionString,CommandType.Text,strSql);
			// If several rows match, the last one read wins; when none match, the method returns
			// "".
			while(dr.Read())
			{
				strName=dr["EmployeeName"].ToString();
			}
			dr.Close();


			return strName;
		}
       
		/// <summary>
		/// 获取指定流程模版下的处于处理状态的流程实例
		/// </summary>
		/// <param name="listWorkFlowID">流程模版ID的集合</param>
		/// <returns>指定流程模版下的处于处理状态的流程实例</returns>
		public static DataInstance GetInDealInstance(ArrayList listWorkFlowID)
		{
			// EndTime IS NULL selects instances that have not finished yet.
			DataInstance dataInstance = new DataInstance();
			string strSQL=INSTANCE_BY_WORKFLOWID_SELECT+
				" WHERE EndTime  is NULL ";
			// An empty list adds no WorkFlowId filter, so every unfinished instance of every
			// workflow is returned.
			if(listWorkFlowID.Count>0)
			{
				// Builds a quoted IN list. Example: {"A","B"} gives "('A','B','" after the loop.
				string strworkflowid="('";
				for(int i=0;i<listWorkFlowID.Count;i++)
				{
					strworkflowid=strworkflowid+EscapeSqlValue(listWorkFlowID[i].ToString())+"','";
				}
				// Removing the last two characters (",'") and adding ")" turns "('A','B','" into
				// "('A','B')".
				strworkflowid=strworkflowid.Substring(0,strworkflowid.Length-2);
				strworkflowid+=")";
				strSQL+=" and WorkFlowId IN "+strworkflowid;
 
			}
            string[] tableNames = { "T_E_WF_Instance" };
			// Newest instances come first.
			strSQL = strSQL + " ORDER BY CreateTime DESC";
			// No parameters are passed, since all values are already inside the SQL text.
			DAC.FillDataSet( ApplicationConfiguration.ConnectionString, CommandType.Text, strSQL, dataInstance, tableNames);
			return dataInstance;
		}
		/// <summary>
		/// 获取指定流程模版下的处于完成状态的流程实例
		/// </summary>
		/// <param name="listWorkFlowID">流程模版ID的集合</param>
		/// <returns>指定流程模版下的处于完成状态的流程实例</returns>
		public static DataInstance GetFinishInstance(ArrayList listWorkFlowID)
		{
			// EndTime IS NOT NULL selects finished instances; the list handling matches
			// GetInDealInstance.
			DataInstance dataInstance = new DataInstance();
			string strSQL=INSTANCE_BY_WORKFLOWID_SELECT+
				" WHERE EndTime  is NOT NULL ";
			if(listWorkFlowID.Count>0)
			{
				string strworkflowid="('";
				for(int i=0;i<listWorkFlowID.Count;i++)
				{
					strworkflowid=strworkflowid+EscapeSqlValue(listWorkFlowID[i].ToString())+"','";
				}
				strworkflowid=strworkflowid.Substring(0,strworkflowid.Length-2);
				strworkflowid+=")";
				strSQL+=" and WorkFlowId IN "+strworkflowid;
 
			}
           
            string[] tableNames = { "T_E_WF_Instance" };
			strSQL = strSQL + " ORDER BY CreateTime DESC";
			DAC.FillDataSet(ApplicationConfiguration.ConnectionString,CommandType.Text,strSQL,dataInstance,tableNames);
			return dataInstance;
		}
		/// <summary>
		/// 获取指定流程模版下的流程实例
		/// </summary>
		/// <param name="listWorkFlowID">流程模版ID的集合</param>
		/// <returns>指定流程模版下的流程实例</returns>
		public static DataInstance GetAllInstance(ArrayList listWorkFlowID)
		{
			DataInstance dataInstance = new DataInstance();
			string strSQL=INSTANCE_BY_WORKFLOWID_SELECT +
				" WHERE 1=1";
			if(listWorkFlowID.Count>0)
			{
				string strworkflowid="('";
				for(int i=0;i<listWorkFlowID.Count;i++)
				{
					strworkflowid=strworkflowid+EscapeSqlValue(listWorkFlowID[i].ToString())+"','";
				}
				strworkflowid=strworkflowid.Substring(0,strworkflowid.Length-2);
				strworkflowid+=")";
				strSQL+=" and WorkFlowId IN "+strworkflowid;
 
			}
            string[] tableNames = { "T_E_WF_Instance" };
			strSQL = strSQL + " ORDER BY CreateTime DESC";
			DAC.FillDataSet( ApplicationConfiguration.ConnectionString, CommandType.Text, strSQL, dataInstance, tableNames);
			return dataInstance;
		}

		/// <summary>
		/// 获取指定流程模版下的处于处理状态的流程实例
		/// </summary>
		/// <param name="listWorkFlowID">流程模版ID的集合</param>
		/// <returns>指定流程模版下的处于处理状态的流程实例</returns>
		public static DataInstance GetInDealInstanceWithEmployeeName(ArrayList listWorkFlowID)
		{
			DataInstance dataInstance = new DataInstance();
			// Same result as GetInDealInstance, except that CreateUser holds the creator's name
			// (or NULL when no employee matches) instead of the ID.
			string strSQL=INSTANCE_BY_WORKFLOWID_SELECT_WITHEMPLYEENAME+
				" WHERE EndTime  is NULL ";
			if(listWorkFlowID.Count>0)
			{
				string strworkflowid="('";
				for(int i=0;i<listWorkFlowID.Count;i++)
				{
					strworkflowid=strworkflowid+EscapeSqlValue(listWorkFlowID[i].ToString())+"','";
				}
				strworkflowid=strworkflowid.Substring(0,strworkflowid.Length-2);
				strworkflowid+=")";
				strSQL+=" and WorkFlowId IN "+strworkflowid;
 
			}
            string[] tableNames = { "T_E_WF_Instance" };
			strSQL = strSQL + " ORDER BY CreateTime DESC";
			DAC.FillDataSet( ApplicationConfiguration.ConnectionString, CommandType.Text, strSQL, dataInstance, tableNames);
			return dataInstance;
		}
		/// <summary>
		/// 获取指定流程模版下的处于完成状态的流程实例
		/// </summary>
		/// <param name="listWorkFlowID">流程模版ID的集合</param>
		/// <returns>指定流程模版下的处于完成状态的流程实例</returns>
		public static DataInstance GetFinishInstanceWithEmployeeName(ArrayList listWorkFlowID)
		{
			DataInstance dataInstance = new DataInstance();
			// Finished instances with the creator's name in CreateUser.
			string strSQL=INSTANCE_BY_WORKFLOWID_SELECT_WITHEMPLYEENAME+
				" WHERE EndTime  is NOT NULL ";
			if(listWorkFlowID.Count>0)
			{
				string strworkflowid="('";
				for(int i=0;i<listWorkFlowID.Count;i++)
				{
					strworkflowid=strworkflowid+EscapeSqlValue(listWorkFlowID[i].ToString())+"','";
				}
				strworkflowid=strworkflowid.Substring(0,strworkflowid.Length-2);
				strworkflowid+=")";
				strSQL+=" and WorkFlowId IN "+strworkflowid;
 
			}
            string[] tableNames = { "T_E_WF_Instance" };
			strSQL = strSQL + " ORDER BY CreateTime DESC";
			DAC.FillDataSet(ApplicationConfiguration.ConnectionString,CommandType.Text,strSQL,dataInstance,tableNames);
			return dataInstance;
		}
		/// <summary>
		/// 获取指定流程模版下的流程实例
		/// </summary>
		/// <param name="listWorkFlowID">流程模版ID的集合</param>
		/// <returns>指定流程模版下的流程实例</returns>
		public static DataInstance GetAllInstanceWithEmployeeName(ArrayList listWorkFlowID)
		{
			DataInstance dataInstance = new DataInstance();
			// All instances with the creator's name in CreateUser; an empty list means no
			// WorkFlowId filter.
			string strSQL=INSTANCE_BY_WORKFLOWID_SELECT_WITHEMPLYEENAME +
				" WHERE 1=1";
			if(listWorkFlowID.Count>0)
			{
				string strworkflowid="('";
				for(int i=0;i<listWorkFlowID.Count;i++)
				{
					strworkflowid=strworkflowid+EscapeSqlValue(listWorkFlowID[i].ToString())+"','";
				}
				strworkflowid=strworkflowid.Substring(0,strworkflowid.Length-2);
				strworkflowid+=")";
				strSQL+=" and WorkFlowId IN "+strworkflowid;
 
			}
           
            string[] tableNames = { "T_E_WF_Instance" };
			strSQL = strSQL + " ORDER BY CreateTime DESC";
			DAC.FillDataSet(ApplicationConfiguration.ConnectionString,CommandType.Text,strSQL,dataInstance,tableNames);
			return dataInstance;
		}

		#endregion
 
		/// <summary>
		/// 删除指定流程实例
		/// </summary>
		/// <param name="instanceID">实例标识</param>
		/// <returns>是否删除成功</returns>
		public static bool DeleteInstance(string instanceID)
		{
			// Any exception, whether from loading or from DataManager, is turned into a false
			// result.
			try
			{
				// Loads the instance row on its own connection; an unknown ID leaves the table
				// empty and the method still returns true.
				DataInstance dataInstance=GetInstanceData(instanceID);
				// Marks the loaded rows Deleted; tasks, assignments and application data are not
				// touched by this method.
				for(int i=0;i<dataInstance.Tables["T_E_WF_Instance"].Rows.Count;i++)
					dataInstance.Tables["T_E_WF_Instance"].Rows[i].Delete();
				// No transaction is assigned to this DataManager, unlike in RemoveUserTask, so the
				// delete is handed over without any caller-owned transaction.
				DataManager dmWorkFlow=new DataManager();
				dmWorkFlow.Deal_Instance(dataInstance);
			
				return true;
			}
			catch
			{
				// Failure is signalled only through the return value; the exception is not
				// rethrown or logged here.
				return false;
			}
			 
		}
		#endregion

	}

}
