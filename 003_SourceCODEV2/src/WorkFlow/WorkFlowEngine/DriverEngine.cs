/*
 * Drives workflow instances from the XPDL definition stored on each instance. It creates instances
 * and start tasks, chooses and creates successor tasks, and counts countersign votes. It also
 * falls back to Otherwise or Exception branches, rolls routes back and forward, and ends,
 * terminates, hangs up or resumes instances. A finished task enters CheckNextTask, which tests
 * outgoing transitions with CheckSplitCondition and then calls BeforeNewTask, NewTask and
 * AfterNewTask in that order for each chosen target. NewTask checks the target's join against
 * recorded transitions and may call CheckNextTask again, so chained automatic steps share one
 * transaction. Progress lives in the T_E_WF_* tables; the only object state is tempList, used by
 * the reachability helpers.
 */
using System;
using System.Data;
using System.Xml;
using System.Reflection;
using System.Collections;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using SYVIZA.SystemFramework;
using SYVIZA.DB;
using SYVIZA.Mail;
using SYVIZA.WorkFlow.XPDL.Utility;
using SYVIZA.WorkFlow.XPDLParser;
using SYVIZA.WorkFlow.XPDLParser.Elements;

namespace SYVIZA.WorkFlow.Engine
{
    /// <summary>
    /// 该类实现流程控制的核心流程引擎类。该类是整个工作流引擎的核心类。其代码结构如下：
    /// 工作流引擎
    ///     |-工具类方法
    ///      |- GetActivityByID    根据节点ID返回节点实体类
    ///      |- GetAllActivityPre  获取指定节点所有前继节点
    ///      |- GetAllActivitySith 获取指定节点所有紧后节点
    ///      |- GetCondition       获取流程实例中的转移条件
    ///      |- GetInstanceTable   获取流程实体中的流程数据表集合
    ///      |- GetInstanceTableWithID 获取流程实体中的流程数据表集合,含ID
    ///      |- GetJoinType        获取活动节点的合并类型
    ///      |- GetNextActivity    计算当前任务的下一个活动节点的集合
    ///      |- GetPreActivity     获取任务的直接前继节点
    ///      |- GetSplitType       获取活动节点的分支类型
    ///      |- GetStartWorkFlowUser       获取开始活动节点的执行者集合
    ///      |- GetTaskUser                获取指定任务或活动节点的处理人
    ///     |-关键方法
    ///      |- AssignUserTask             委托他人处理任务方法
    ///      |- CanStartWorkFlow           判断用户是否能发起该流程
    ///      |- CheckExceptionTask         异常任务处理方法
    ///      |- CheckJoinCondition         计算活动节点转移条件的真实性
    ///      |- CheckNextTask              计算并创建下一个任务方法
    ///      |- CheckSplitCondition        计算活动节点分支条件的真实性
    ///      |- DirectSendRollBackTask     实现流程回退任务的直接送达处理方法
    ///      |- DoWhenTaskEnd              完成任务时的处理方法（未使用）
    ///      |- NewInstanceApp             新建流程实体数据方法
    ///      |- NewRollBackTask            创建流程回退任务方法
    ///      |- NewTask                    创建新的活动任务方法
    ///      |- NewWorkFlowInstance        新建流程实例方法
    ///      |- New_OtherWise_Exception_Task   创建异常分支的活动任务方法
    ///      |- ResumInstance              流程恢复方法
    ///      |- RollBackSytemTask          创建系统回退任务方法
    ///      |- RollBackTask               最终用户启动节点回退方法
    ///      |- StartWorkFlowInstance      启动流程实例方法
    ///   			 |- TerminateInstance          终止流程方法
    ///      |- ShowTaskUI                 显示任务界面方法，返回任务界面字符串
    /// </summary>
	/// <history>
    /// V1.0 2005-11-8 创建
    /// V1.1 2005-11-16 添加
    /// V1.1.1 2005-12-15 修改
    /// V1.2 2005-12-20 修改
    /// V1.2.1 2005-12-24 将原有节点相关继承变更为流程相关继承，即继承的应用节点为自定义
    /// V1.2.2 2005-12-29 修改NewTask方法，去掉对DataSet记录的判断，当分支节点的分支未通过时，只创建对应的DataTask，不操作对应的FinishTransition表
    /// V1.2.3 2006-01-12 新增CanStartWorkFlow方法，用来判断用户是否能启动工作流，弃用LaunchWorkFlow方法
    ///                                             新增AssignUserTask方法，用来将任务委托他人处理，弃用DelegateTask方法
    /// V1.2.4 2006-01-13 修改CheckNextTask方法，在该方法中对用户任务表的操作属于任务处理类型的操作，而不是新建任务类型的操作
    /// V1.2.6 2006-01-24 SYSTEM回退任务的回退前处理方法
    /// V1.2.7 2006-04-11 添加了对于同一节点出现多次的情况的处理
    /// V1.2.7.1 2006-08-07 修正了一个错误
    /// </history>
    ///流程引擎类。

    public class DriverEngine
    {
        /// <summary>
        /// Visited list and also the result of GetAllActivitySith and GetAllActivityPre. Each of
        /// those calls replaces it with a new list before walking, so a list handed out earlier
        /// keeps its contents, but two walks running on the same engine object at the same time
        /// would share one list.
        /// </summary>
        private ArrayList tempList=new ArrayList();

        //功能：检查流程转移条件
        public bool CheckJoinCondition(Instance instance, Transition transition, IDbTransaction trans)
        {
            //获取转移条件
            Condition condition = transition.GetCondition();
            // Decides whether an incoming transition lets its target activity start; NewTask and
            // DirectSendRollBackTask call it while checking a join. Empty or null text and AGREE
            // or REJECT transitions count as satisfied at once, because those branches are chosen
            // by countersign votes rather than by data. Unlike CheckSplitCondition, it records
            // nothing in T_E_WF_FinishTransition.
            string conditionText = condition.GetText();

            //如果转移条件为空，则返回true
            if ((conditionText == "") || (conditionText == null) || (transition.GetCondition().GetConditionType() == ConditionType.AGREE) || (transition.GetCondition().GetConditionType() == ConditionType.REJECT))
                return true;

            //获取数据DataSet，先获取流程实体DataSet，
            Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(instance.XPDL);
            Package package = new Package(XPDLNode);

            //替换转移条件中的Exclusive Or项目。
           	conditionText = conditionText.Replace("xor","not or");

            //将转移条件中涉及到的应用表的项目的真实值赋予转移条件。
            //获取本流实体涉及到的应用数据表的DataSet数据集。注意：此处没有获取该工作流涉及的所有的出入参数
            DataSet tables=Utility.GetInstanceAppData(instance.InstanceID,trans);//获取DataSet，里面是相关数据表

            //执行条件返回查询结果，如果结果集有记录，则返回true，否则返回false；
			try
			{
			// The condition text is run as a SQL WHERE clause whose "Table.Column" references are
			// bound to the instance's application data, read inside trans. For example,
			// "Order.Amount > 1000" with Amount 1500 in the first Order row returns true.
			return EvaluateCondition(conditionText, tables);
			}
				//如果发生错误则返回false
			catch
			{
			 // Only the evaluation is guarded. A SQL or binding error makes the join fail quietly
			 // with false, so the target waits instead of the whole step being aborted. Reading
			 // the application data above is outside the guard and still throws.
			 return false;
			}
           
        }

#region CheckSplitCondition

        //该方法检查流程在某节点的分支类型为条件（Condition）分支的方法
        public bool CheckSplitCondition(Instance instance,Transition transition,IDbTransaction trans)
        {

            //获取转移条件
            Condition condition=transition.GetCondition();
            // Tests one outgoing transition of the activity being left; CheckNextTask and
            // CheckExceptionTask use it to pick branches. Empty or null text is true without a
            // query. Errors while evaluating are not caught here and reach the caller, unlike in
            // CheckJoinCondition.
            string conditionText=condition.GetText();
            // Starts false and is set either by the empty-text shortcut or by the query result.
            bool result=false;//用来返回条件的真实性，如果条件为真返回true。否则false。

            //如果转移条件为空，则返回true
            if ((conditionText == "") || (conditionText == null))
                result = true;

            //如果转移是通过类型的转移。
            else
            {
                //获取数据DataSet，先获取流程实体DataSet，
                Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(instance.XPDL);
                Package package = new Package(XPDLNode);

                //替换转移条件中的Exclusive Or项目。
                conditionText = conditionText.Replace("xor", "not or");


                //将转移条件中涉及到的应用表的项目的真实值赋予转移条件。
                //获取本流实体涉及到的应用数据表的DataSet数据集。注意：此处没有获取该工作流涉及的所有的出入参数
                DataSet tables = Utility.GetInstanceAppData(instance.InstanceID, trans);//获取DataSet，里面是相关数据表

                //执行条件返回查询结果，如果结果集有记录，则返回true，否则返回false；
                result = EvaluateCondition(conditionText, tables);
            }

            // The transition is recorded whether the condition held or not. NewTask later matches
            // these rows against a target's incoming transitions to see which branches have
            // arrived, and then re-evaluates each one with CheckJoinCondition. If recording fails,
            // the result is forced to false so callers create no task behind an unrecorded
            // transition.
            try
            {
                //将检测到的转移条件存入相应的表中
                SaveCheckedTransition(instance, transition, trans);
            }
            catch
            {
                result = false;
            }
            return result;
        }

        //将转移条件中的“表名.列名”以参数形式绑定应用数据后执行，有记录则返回true
        private static bool EvaluateCondition(string conditionText, DataSet tables)
        {
            // Rewrites each "Table.Column" reference found in the condition into a SQL parameter
            // holding the value from row 0 of that table. It then runs "SELECT 1 WHERE condition"
            // and reports whether a row came back. Only the first row of each application table is
            // ever consulted.
            SqlCommand command = new SqlCommand();
            // Counter for parameter names. A column gets a number only when its reference actually
            // occurs, so the names run @wfp0x, @wfp1x and so on without gaps.
            int n = 0;
            for (int k = 0; k < tables.Tables.Count; k++)
            {
                // Tables without rows contribute no parameters, so references to their columns
                // stay in the SQL as plain text.
                if (tables.Tables[k].Rows.Count == 0)
                    continue;
                for (int i = 0; i < tables.Tables[k].Columns.Count; i++)
                {
                    // Built from the DataSet's own table and column names, so the condition must
                    // spell them the same way. Regex escaping below turns the dot and any other
                    // special characters into literals.
                    string reference = tables.Tables[k].TableName + "." + tables.Tables[k].Columns[i].ColumnName;
                    //只替换完整的“表名.列名”，不替换更长名称中的一段
                    string pattern = @"(?<![\w.])" + System.Text.RegularExpressions.Regex.Escape(reference) + @"(?!\w)";
                    // The lookbehind rejects a word character or dot before the match, and the
                    // lookahead rejects a word character after it. For "Order.Amount", the text
                    // "Order.Amount>5" matches, while "MyOrder.Amount" and "Order.AmountTax" do
                    // not. Columns the condition does not mention add no parameter.
                    if (!System.Text.RegularExpressions.Regex.IsMatch(conditionText, pattern))
                        continue;
                    string paramName = "@wfp" + n.ToString() + "x";
                    n++;
                    Type dataType = tables.Tables[k].Columns[i].DataType;
                    object value;
                    // int, double, decimal and short values are bound as they are, so numeric
                    // comparisons stay numeric. Any other column type, such as long or DateTime,
                    // is bound as its ToString text. A DBNull in such a column therefore becomes
                    // an empty string, because DBNull.ToString returns an empty string.
                    if (dataType == typeof(int) || dataType == typeof(double) || dataType == typeof(decimal) || dataType == typeof(short))
                        value = tables.Tables[k].Rows[0][i];
                    else
                        value = tables.Tables[k].Rows[0][i].ToString();
                    // Replaces every occurrence, so a column referenced twice is bound once and
                    // used twice. For example, "A.x > 1 and A.x < 9" becomes "@wfp0x > 1 and
                    // @wfp0x < 9".
                    conditionText = System.Text.RegularExpressions.Regex.Replace(conditionText, pattern, paramName);
                    command.Parameters.AddWithValue(paramName, value);
                }
            }
            // No FROM clause is needed because every data value is now a parameter; the query
            // yields one row exactly when the WHERE clause is true. It runs on a fresh connection
            // from ApplicationConfiguration, outside any caller transaction, because it reads no
            // table.
            command.CommandText = "SELECT 1 WHERE " + conditionText;
            using (SqlConnection connection = new SqlConnection(ApplicationConfiguration.ConnectionString))
            {
                command.Connection = connection;
                connection.Open();
                using (IDataReader reader = command.ExecuteReader())
                {
                    // Read returns true when that single row exists, which is the condition's
                    // truth value.
                    return reader.Read();
                }
            }
        }

        //该方法保存检查过的转移条件
        private void SaveCheckedTransition(Instance instance,Transition transition, IDbTransaction trans)
        {
            // Appends one row marking this transition as checked for the instance. The row is
            // keyed by the XPDL transition id and holds its source and target activity ids.
            // NewTask reads these rows by target, and the rollback helpers find and delete them by
            // FromActivity.
            DataFinishTransition dft = new DataFinishTransition();

            DataRow dr = dft.Tables["T_E_WF_FinishTransition"].NewRow();
            dr["InstanceID"] = instance.InstanceID;
            dr["TransitionID"] = transition.GetId();
            //写入本分支的来源与去向
            dr["FromActivity"] = transition.GetFrom();
            dr["EndActivity"] = transition.GetTo();
            dft.Tables["T_E_WF_FinishTransition"].Rows.Add(dr);
            DataManager dm = new DataManager();
            // Joins the caller's transaction, so the record disappears if the step is rolled back.
            dm.Transaction = trans;
            dm.Deal_FinishTransition(dft);

        }
#endregion
        /// <summary>
        ///根据传入的任务，创建下一步任务，该功能为引擎内部以及模块内部调用的方法
        /// </summary>
        /// <param name="instance">流程实体</param>
        /// <param name="task">当前任务</param>
        /// <returns>返回被创建的任务</returns>
        public ArrayList CheckNextTask(Instance instance, Task task)
        {
            #region 计算下一个节点，如果可能，则创建新的任务
            // ------------判断当前任务的下一个节点是否是End节点，如果是，
            // -------------结束该流程实例-----------------
            ArrayList DataTaskList = new ArrayList();

            // Transaction-owning form, called when a user finishes a task. It opens a connection
            // and transaction, creates the successors, removes the finished activity's user tasks
            // and commits. On any exception it rolls back, tries the Exception branches through
            // CheckExceptionTask on a fresh transaction, and reports through ApplicationAssert. If
            // that report returns, the tasks collected so far are returned. dt holds the rows of
            // the latest NewTask or rollback call.
            DataTask dt = null;
            Task tempTask = null;


            #region 相关变量
            // Every candidate target is checked with CheckActivityState and gets a task only when
            // it is in WaitStart. An activity already running or finished in this instance is
            // therefore not started twice.
            MonitorEngine me = new MonitorEngine();

            Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(instance.XPDL);
            Package package = new Package(XPDLNode);
            WorkflowProcess wp =  package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID);

            // The activity of the finished task. Its ActivityType attribute decides between the
            // countersign vote path and the ordinary split path.
            Activity act = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(task.ActivityID);
            string actType = act.GetExtendedAttributes().GetExtendedAttributeByName("ActivityType").GetValue();
             
            #endregion
             // The handle made here is replaced by BeginTransaction on the new connection below.
             // Every read and write until Commit uses that one transaction.
             IDbTransaction trans = DAC.CreateTransaction();//建立事务句柄
           
            IDbConnection connection = DAC.CreateConnection(ApplicationConfiguration.ConnectionString);
             connection.Open();//建立数据连接
            trans = connection.BeginTransaction();
            try
            {

            #region 如果是签审任务，则判断是否够数
            // Countersign path: the step moves on only once the votes reach a pass or fail
            // decision.
            if (actType ==  TaskDefineType.Sign.ToString())
            {

                //得到当前会签任务处理情况
                string PerCount = "";
                // When PerCount is present, the threshold is a percentage of all signers.
                // Otherwise PersonCount, read unconditionally below, gives an absolute number of
                // approvals.
                if (act.GetExtendedAttributes().GetExtendedAttributeByName("DefineType").GetNodeByName("PerCount") != null)
                    PerCount = act.GetExtendedAttributes().GetExtendedAttributeByName("DefineType").GetNodeByName("PerCount").GetAttribute("Value");
                string PersonCount = act.GetExtendedAttributes().GetExtendedAttributeByName("DefineType").GetNodeByName("PersonCount").GetAttribute("Value");
                // The pending user task rows for the activity are read inside trans, while the
                // recorded approvals and rejections are read without it.
                DataUserTask dus = Utility.GetUserTask(instance.InstanceID, task.ActivityID, trans);
                DataTaskDealInfo dtdi = Utility.GetTaskDealInfo(instance.InstanceID, task.ActivityID);
                int countApprove = 0;
                int countReject = 0;
                int countTotle = 0;
                string filterApprove = "DealType=" + (Convert.ToInt32(TaskDealType.Approve)).ToString();//同意
                countApprove = dtdi.Tables["T_E_WF_UserDealInfo"].Select(filterApprove).Length;
                string filterReject = "DealType=" + (Convert.ToInt32(TaskDealType.Reject)).ToString();//拒绝
                countReject = dtdi.Tables["T_E_WF_UserDealInfo"].Select(filterReject).Length;
                // Signers in total: pending rows plus recorded approvals and rejections, minus one
                // for the finished task's own user task row. That row is still present here and is
                // only removed at the end of this method. For example, 3 pending rows, 2 approvals
                // and 0 rejections give 3 + 2 + 0 − 1 = 4.
                countTotle = dus.Tables["T_E_WF_UserTask"].Rows.Count + countApprove + countReject-1;
			
				//判断是否通过或不通过
				bool pass=false;
				bool notpass=false;
				// Float division, so a total of zero gives NaN when there are no votes and
				// Infinity otherwise, rather than an exception. NaN fails every comparison below.
				float ap=(float)countApprove/countTotle;
				float aa=(float)countReject/countTotle;
				float ac=(PerCount != "") ? Convert.ToInt16(PerCount)/100f : 0;
                // Percentage rule: the vote passes once the approval share reaches PerCount
                // percent. It fails once the rejection share exceeds 1 − PerCount/100, the point
                // where the threshold can no longer be met. With PerCount 60 and 5 signers, 3
                // approvals (0.6) pass, 3 rejections (0.6 > 0.4) fail, and 2 rejections (0.4 > 0.4
                // is false) leave the vote open.
                if (PerCount != "")
                {
                    if (ap >= Convert.ToInt16(PerCount) / 100f) pass = true;
                    else
                        if (aa > 1 - ac) notpass = true;
                }
                else
                {
                    // Count rule: the vote passes at PersonCount approvals and fails when
                    // rejections exceed the total minus PersonCount. With PersonCount 3 and 5
                    // signers, 3 approvals pass, 3 rejections (3 > 2) fail, and 2 rejections keep
                    // waiting. A non-numeric or oversized value makes Convert.ToInt16 throw, which
                    // lands in the catch below.
                    if (countApprove >= Convert.ToInt16(PersonCount)) pass = true;
                    else
                        if (countReject > countTotle - Convert.ToInt16(PersonCount)) notpass = true;
                }
				
				//如果没有通过，则检查是否有拒绝转移条件，有则继续流转，否则回退						
                if (notpass)
                {
                    //检查是否有拒绝转移条件
                   

                    EngineConditionType cType = EngineConditionType.Split;
                    // Vote failed: follow the first REJECT transition whose target is WaitStart.
                    // reject is set as soon as any REJECT transition exists, even one whose target
                    // is busy. The system rollback below therefore runs only when the activity has
                    // no REJECT transition at all.
                    ArrayList arrCondition = GetCondition(instance, task, cType);
                    bool reject = false;
                    for (int i = 0; i < arrCondition.Count; i++)
                        if (((Transition)arrCondition[i]).GetCondition().GetConditionType() == ConditionType.REJECT)
                        {
                            string toActivityID = ((Transition)arrCondition[i]).GetTo();
                            Activity toActivity = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(toActivityID);
                            reject = true;
                            MonitorEngine.ActivityState actState = me.CheckActivityState(instance, toActivity, trans);
                            if (actState == MonitorEngine.ActivityState.WaitStart)
                            {
                                // Order matters. The transition is recorded first so that
                                // NewTask's join check finds it. BeforeNewTask then moves this
                                // activity from current to handled, and AfterNewTask registers the
                                // target as current.
                                SaveCheckedTransition(instance, ((Transition)arrCondition[i]), trans);
                                BeforeNewTask(instance, task, act, trans);
                                dt = NewTask(instance, toActivity, trans);
                                AfterNewTask(instance, toActivity, trans);

                            }
                            else
                                continue;
                            // A Sign target returns one task row per signer, so several Task
                            // objects may be added for a single transition.
                            for (int m = 0; m < dt.Tables["T_E_WF_Task"].Rows.Count; m++)
                            {
                                tempTask = new Task(dt.Tables["T_E_WF_Task"].Rows[m], trans);
                                DataTaskList.Add(tempTask);
                            }
                            // At most one REJECT transition is followed.
                            break;
                        }
                      

                    //如果不能继续流转，则回退系统任务
                    if (reject == false)
                        {
                           
                            // No REJECT transition: the work is sent back to each direct
                            // predecessor as a system rollback task. Each call reassigns dt, so
                            // the returned list holds the tasks from the last predecessor handled.
                            ArrayList preAct = GetPreActivity( instance, task);
                            for (int i = 0; i < preAct.Count; i++)
                                dt = RollBackSytemTask(instance, (Activity)preAct[i], act,trans);
                            for (int i = 0; i < dt.Tables["T_E_WF_Task"].Rows.Count; i++)
                            {
                                tempTask = new Task(dt.Tables["T_E_WF_Task"].Rows[i], trans);
                                DataTaskList.Add(tempTask);
                            }
                        }
                    }
					//如果通过，则正常流转
					else
					{
                        //如果没有通过也没有非通过，则不流转，退出
                        if (!pass)
                        {
                            // Neither threshold is reached: only this signer's own user task is
                            // removed and committed, and no successor is created. The next signer
                            // who finishes triggers the count again.
                            Utility.RemoveUserTask(task.TaskID, trans);
                            trans.Commit();
                            return DataTaskList;
                        }

                        else
                        {
					   
                            // Vote passed: follow the first AGREE transition whose target is
                            // WaitStart, using the same record, before, create, after order as the
                            // reject branch.
                            EngineConditionType cType = EngineConditionType.Split;
                            ArrayList arrCondition = GetCondition(instance, task,cType);
                            for (int i = 0; i < arrCondition.Count; i++)
                                if (((Transition)arrCondition[i]).GetCondition().GetConditionType() == ConditionType.AGREE)
                                {
                                    string toActivityID = ((Transition)arrCondition[i]).GetTo();
                                    Activity toActivity = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(toActivityID);

                                    MonitorEngine.ActivityState actState = me.CheckActivityState(instance, toActivity, trans);
                                    if (actState == MonitorEngine.ActivityState.WaitStart)
                                    {
                                        SaveCheckedTransition(instance, ((Transition)arrCondition[i]), trans);
                                        BeforeNewTask(instance, task, act, trans);
                                        dt = NewTask(instance, toActivity, trans);
                                        AfterNewTask(instance, toActivity, trans);

                                    }
                                    else
                                        continue;
                                    for (int m = 0; m < dt.Tables["T_E_WF_Task"].Rows.Count; m++)
                                    {
                                        tempTask = new Task(dt.Tables["T_E_WF_Task"].Rows[m], trans);
                                        DataTaskList.Add(tempTask);
                                    }
                                    break;
                                }

                        }
					}
            }

            #endregion
            #region 如果不是签审任务
            else
            {
                //取出转移条件表中分支条件为Split型的记录

                ArrayList conditionArray = new ArrayList();
                // Ordinary path: the outgoing transitions, in XPDL order, are tested according to
                // the activity's split type.
                EngineConditionType cType = EngineConditionType.Split;
                conditionArray = GetCondition(instance, task,cType);

                //取出当前活动节点的分支类型
                SplitType splitType = GetSplitType(act);

                //定义是否找到符合转移条件的下一个活动节点
                bool hasFind = false;

                //定义临时的转移实体
                Transition transition = null;



                #region 排他选择分支处理，找到分支后退出条件选择
                //如果是XOR型分支
                if (splitType == SplitType.XOR)
                {
                    //遍历可能转移的条件
                    for (int i = 0; i < conditionArray.Count; i++)
                    {
                        // XOR split: the first CONDITION transition that holds and whose target is
                        // WaitStart wins. Transitions of other types leave hasFind false and are
                        // passed over here.
                        transition = (Transition)conditionArray[i];
                        // Each transition tested writes a FinishTransition row through
                        // CheckSplitCondition, true or false, until one wins.
                        if (transition.GetCondition().GetConditionType() == ConditionType.CONDITION)
                            //判断该转移条件是否成立,如果成立则新建相关的任务，写入下一步任务表，工作流表，和已处理流表
                            hasFind = CheckSplitCondition(instance, transition, trans);
                        if (hasFind)
                        {
                            //根据分支活动的ID创建新的活动节点任务
                            Activity tempAct = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(transition.GetTo());
                            MonitorEngine.ActivityState actState = me.CheckActivityState(instance, tempAct, trans);
                            if (actState == MonitorEngine.ActivityState.WaitStart)
                            {
                                BeforeNewTask(instance, task,act, trans);
                                dt = NewTask(instance, tempAct, trans);
                                // NewTask returns an empty table when the target's join is not yet
                                // satisfied, for example an AND join still waiting for another
                                // branch. In that case the target is not marked current.
                                if (dt.Tables["T_E_WF_Task"].Rows.Count > 0) AfterNewTask(instance, tempAct, trans);
                            }
                            else
                            {
                                //目标活动已在进行，此条件不算找到，继续找其余条件或Otherwise
                                hasFind = false;
                                continue;
                            }
                            for (int m = 0; m < dt.Tables["T_E_WF_Task"].Rows.Count; m++)
                            {
                                tempTask = new Task(dt.Tables["T_E_WF_Task"].Rows[m], trans);
                                DataTaskList.Add(tempTask);
                            }

                            // Stops after the first branch that was created.
                            break;
                        }
                    }
                }
                #endregion

                #region 并型分支处理
                //如果是AND型分支
                if (splitType == SplitType.AND)
                {
                    // AND split: every CONDITION transition that holds and whose target is
                    // WaitStart gets a task. With branches A true, B false and C true, tasks are
                    // made for A and C.
                    bool tempResult = false;
                    //遍历可能转移的条件
                    for (int i = 0; i < conditionArray.Count; i++)
                    {
                        tempResult = false;
                        transition = (Transition)conditionArray[i];
                        if (transition.GetCondition().GetConditionType() == ConditionType.CONDITION)
                            //判断该转移条件是否成立,如果成立则新建相关的任务，写入下一步任务表，工作流表，和已处理流表
                            tempResult = CheckSplitCondition(instance, transition, trans);
                        if (tempResult)
                        {
                            Activity tempAct = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(transition.GetTo());
                            MonitorEngine.ActivityState actState = me.CheckActivityState(instance, tempAct, trans);
                            if (actState == MonitorEngine.ActivityState.WaitStart)
                            {
                                // BeforeNewTask runs only once, before the first branch. It
                                // deletes this activity's current row and throws when that row is
                                // missing, so a second call in the same step would fail.
                                if (!hasFind) BeforeNewTask(instance, task, act, trans);
                                dt = NewTask(instance, tempAct, trans);
                                if (dt.Tables["T_E_WF_Task"].Rows.Count > 0) AfterNewTask(instance, tempAct, trans);
                            }
                            else
                                continue;
                            for (int m = 0; m < dt.Tables["T_E_WF_Task"].Rows.Count; m++)
                            {
                                tempTask = new Task(dt.Tables["T_E_WF_Task"].Rows[m], trans);
                                DataTaskList.Add(tempTask);
                            }
                            // Set only after a task was attempted for a ready target; this is what
                            // keeps the Otherwise fallback from running.
                            hasFind = true;
                        }
                    }
                }
                #endregion

                #region 如果Condition条件都为假，在查找Otherwise类型
                //如果所有的condition条件都为假，则查找Otherwise类型的任务创建
                if (hasFind == false)
                {
                    //遍历可能转移的条件
                    for (int i = 0; i < conditionArray.Count; i++)
                    {
                        // Otherwise fallback, reached when no CONDITION branch produced a task,
                        // including split types other than XOR and AND. Only the first OTHERWISE
                        // transition with a WaitStart target is taken, and it is not recorded in
                        // FinishTransition. If there is none, no successor is made, but the user
                        // tasks are still removed below.
                        transition = (Transition)conditionArray[i];
                        if (transition.GetCondition().GetConditionType() == ConditionType.OTHERWISE)
                        {
                            //根据分支活动的ID创建新的活动节点任务
                            Activity tempAct = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(transition.GetTo());

                            MonitorEngine.ActivityState actState = me.CheckActivityState(instance, tempAct, trans);
                            if (actState == MonitorEngine.ActivityState.WaitStart)
                            {
                                BeforeNewTask(instance, task, act, trans);
                                // New_OtherWise_Exception_Task skips the join check and uses only
                                // the performers defined in XPDL.
                                dt = New_OtherWise_Exception_Task(instance, tempAct, trans);
                                AfterNewTask(instance, tempAct, trans);
                            }
                            else
                                continue;
                            for (int m = 0; m < dt.Tables["T_E_WF_Task"].Rows.Count; m++)
                            {
                                tempTask = new Task(dt.Tables["T_E_WF_Task"].Rows[m], trans);
                                DataTaskList.Add(tempTask);
                            }
                            break;

                        }
                    }
                }
                #endregion

            }
            #endregion

            #region 如果是节点和节点中的任务都做完了，，就将节点和任务表中的任务删除
            //------------如果是节点和节点中的任务都做完了，，就将节点和任务表中的任务删除
            Utility.RemoveUserTask(instance.InstanceID, task.ActivityID, trans);
            // Removes all user tasks of this activity in the instance, not just this task's. Every
            // remaining signer or sharer of the activity is cleared once it has moved on.
            trans.Commit();

            #endregion
            return DataTaskList;
            
            }
            catch (System.Exception ex)
            {
                //回滚事务
                trans.Rollback();
                // The failed transaction is rolled back first, so CheckExceptionTask sees the
                // state from before this step, including this activity's current row. It returns
                // true only when an Exception transition held.
                if(!CheckExceptionTask(instance, task))
				ApplicationAssert.CheckCondition(true,"在创建任务："+task.TaskName+"的下一步任务时发生了错误！错误信息："+ex.Message,ApplicationAssert.LineNumber);
                else
                ApplicationAssert.CheckCondition(true,"在创建任务："+task.TaskName+"的下一步任务时发生了错误！并且已经成功进入了EXCEPTION处理过程。错误信息："+ex.Message,ApplicationAssert.LineNumber);

                return DataTaskList;
            }
            #endregion
            finally
            {
                // Runs on every exit, including the early return for an undecided vote.
                connection.Close();
               
           }
        }

         //根据传入的任务，创建下一步任务，该功能为引擎内部以及模块内部调用的方法
        public ArrayList CheckNextTask(Instance instance, Task task, IDbTransaction trans)
        {
            #region 计算下一个节点，如果可能，则创建新的任务
            // ------------判断当前任务的下一个节点是否是End节点，如果是，
            // -------------结束该流程实例-----------------
            ArrayList DataTaskList = new ArrayList();

            // Same logic run inside the caller's transaction. NewTask calls it for automatic,
            // CallDLL and Mail activities, so a chain of steps commits or rolls back as one. It
            // never commits or rolls back itself. On failure it still calls CheckExceptionTask,
            // which works on its own connection, and the caller decides what happens to trans.
            DataTask dt = null;
            Task tempTask = null;

            #region 相关变量
            MonitorEngine me = new MonitorEngine();
 

            Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(instance.XPDL);
            Package package = new Package(XPDLNode);
            WorkflowProcess wp =  package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID);

            Activity act = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(task.ActivityID);
            string actType = act.GetExtendedAttributes().GetExtendedAttributeByName("ActivityType").GetValue();
            #endregion
            try
            {
                #region 如果是签审任务，则判断是否够数
                // The countersign branch mirrors the transaction-owning overload; only the
                // transaction handling differs.
                if (actType == TaskDefineType.Sign.ToString())
                {

                    //得到当前会签任务处理情况
                    string PerCount = "";
                    if (act.GetExtendedAttributes().GetExtendedAttributeByName("DefineType").GetNodeByName("PerCount") != null)
                        PerCount = act.GetExtendedAttributes().GetExtendedAttributeByName("DefineType").GetNodeByName("PerCount").GetAttribute("Value");
                    string PersonCount = act.GetExtendedAttributes().GetExtendedAttributeByName("DefineType").GetNodeByName("PersonCount").GetAttribute("Value");
                    DataUserTask dus = Utility.GetUserTask(instance.InstanceID, task.ActivityID, trans);
                    DataTaskDealInfo dtdi = Utility.GetTaskDealInfo(instance.InstanceID, task.ActivityID);
                    int countApprove = 0;
                    int countReject = 0;
                    int countTotle = 0;
                    string filterApprove = "DealType=" + (Convert.ToInt32(TaskDealType.Approve)).ToString();//同意
                    countApprove = dtdi.Tables["T_E_WF_UserDealInfo"].Select(filterApprove).Length;
                    string filterReject = "DealType=" + (Convert.ToInt32(TaskDealType.Reject)).ToString();//拒绝
                    countReject = dtdi.Tables["T_E_WF_UserDealInfo"].Select(filterReject).Length;
                    // Same signer count as in the other overload: pending rows plus recorded
                    // votes, minus the finished task's own pending row.
                    countTotle = dus.Tables["T_E_WF_UserTask"].Rows.Count + countApprove + countReject-1;

                    //判断是否通过或不通过
                    bool pass = false;
                    bool notpass = false;
                    float ap = (float)countApprove / countTotle;
                    float aa = (float)countReject / countTotle;
                    float ac = (PerCount != "") ? Convert.ToInt16(PerCount) / 100f : 0;
                    // Same thresholds as above: PerCount is a percentage share and PersonCount an
                    // absolute number of approvals.
                    if (PerCount != "")
                    {
                        if (ap >= Convert.ToInt16(PerCount) / 100f) pass = true;
                        else
                            if (aa > 1 - ac) notpass = true;
                    }
                    else
                    {
                        if (countApprove >= Convert.ToInt16(PersonCount)) pass = true;
                        else
                            if (countReject > countTotle - Convert.ToInt16(PersonCount)) notpass = true;
                    }

                    //如果没有通过，则检查是否有拒绝转移条件，有则继续流转，否则回退						
                    if (notpass)
                    {
                        //检查是否有拒绝转移条件
                        EngineConditionType cType = EngineConditionType.Split;
                        // Reject branch; as in the other overload, reject is set before the
                        // target's state is checked.
                        ArrayList arrCondition = GetCondition(instance, task, cType);
                        bool reject = false;
                        for (int i = 0; i < arrCondition.Count; i++)
                            if (((Transition)arrCondition[i]).GetCondition().GetConditionType() == ConditionType.REJECT)
                            {
                                string toActivityID = ((Transition)arrCondition[i]).GetTo();
                                Activity toActivity = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(toActivityID);
                                
                                reject = true;
                                MonitorEngine.ActivityState actState = me.CheckActivityState(instance, toActivity, trans);
                                if (actState == MonitorEngine.ActivityState.WaitStart)
                                {
                                    SaveCheckedTransition(instance, ((Transition)arrCondition[i]), trans);
                                    BeforeNewTask(instance, task, act, trans);
                                    dt = NewTask(instance, toActivity, trans);
                                    
                                    AfterNewTask(instance, toActivity, trans);

                                }
                                else
                                    continue;
                                for (int m = 0; m < dt.Tables["T_E_WF_Task"].Rows.Count; m++)
                                {
                                    tempTask = new Task(dt.Tables["T_E_WF_Task"].Rows[m], trans);
                                    DataTaskList.Add(tempTask);
                                }
                                break;
                            }


                        //如果不能继续流转，则回退系统任务
                        if (reject == false)
                        {

                            // Fallback system rollback to each direct predecessor; dt ends up
                            // holding the last predecessor's rollback task.
                            ArrayList preAct = GetPreActivity(instance, task);
                            for (int i = 0; i < preAct.Count; i++)
                                dt = RollBackSytemTask(instance, (Activity)preAct[i], act, trans);
                            for (int i = 0; i < dt.Tables["T_E_WF_Task"].Rows.Count; i++)
                            {
                                tempTask = new Task(dt.Tables["T_E_WF_Task"].Rows[i], trans);
                                DataTaskList.Add(tempTask);
                            }
                        }
                    }
                    //如果通过，则正常流转
                    else
                    {
                        //如果没有通过也没有非通过，则不流转，退出
                        if (!pass)
                        {
                            // Vote still open: this signer's user task is removed inside trans and
                            // nothing else happens. Committing is left to the caller.
                            Utility.RemoveUserTask(task.TaskID, trans);
                            return DataTaskList;
                        }

                        else
                        {

                            // Vote passed: the first AGREE transition with a WaitStart target is
                            // followed.
                            EngineConditionType cType = EngineConditionType.Split;
                            ArrayList arrCondition = GetCondition(instance, task, cType);
                            for(int i=0;i<arrCondition.Count;i++)
                                if (((Transition)arrCondition[i]).GetCondition().GetConditionType() == ConditionType.AGREE)
                                {
                                    string toActivityID = ((Transition)arrCondition[i]).GetTo();
                                    Activity toActivity = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(toActivityID);

                                    MonitorEngine.ActivityState actState = me.CheckActivityState(instance, toActivity, trans);
                                    if (actState == MonitorEngine.ActivityState.WaitStart)
                                    {
                                        SaveCheckedTransition(instance, ((Transition)arrCondition[i]), trans);
                                        BeforeNewTask(instance, task, act, trans);
                                        dt = NewTask(instance, toActivity, trans);
                                        AfterNewTask(instance, toActivity, trans);

                                    }
                                    else
                                        continue;
                                    for (int m = 0; m < dt.Tables["T_E_WF_Task"].Rows.Count; m++)
                                    {
                                        tempTask = new Task(dt.Tables["T_E_WF_Task"].Rows[m], trans);
                                        DataTaskList.Add(tempTask);
                                    }
                                    break;
                                }

                        }
                    }
                }

                #endregion
                #region 如果不是签审任务
                else
                {
                    //取出转移条件表中分支条件为Split型的记录

                    ArrayList conditionArray = new ArrayList();
                    EngineConditionType cType = EngineConditionType.Split;
                    // Ordinary split path, following the same rules as the other overload.
                    conditionArray = GetCondition(instance, task, cType);

                    //取出当前活动节点的分支类型
                    SplitType splitType = GetSplitType(act);

                    //定义是否找到符合转移条件的下一个活动节点
                    bool hasFind = false;

                    //定义临时的转移实体
                    Transition transition = null;

                    //定义临时的活动实体
                    Activity tempActivity = null;

                    #region 排他选择分支处理，找到分支后退出条件选择
                    //如果是XOR型分支
                    if (splitType == SplitType.XOR)
                    {
                        //遍历可能转移的条件
                        for (int i = 0; i < conditionArray.Count; i++)
                        {
                            transition = (Transition)conditionArray[i];
                            if (transition.GetCondition().GetConditionType() == ConditionType.CONDITION)
                                //判断该转移条件是否成立,如果成立则新建相关的任务，写入下一步任务表，工作流表，和已处理流表
                                hasFind = CheckSplitCondition(instance, transition, trans);
                            if (hasFind)
                            {
                                //根据分支活动的ID创建新的活动节点任务
                                Activity tempAct = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(transition.GetTo());
                                MonitorEngine.ActivityState actState = me.CheckActivityState(instance, tempAct, trans);
                                if (actState == MonitorEngine.ActivityState.WaitStart)
                                {
                                    BeforeNewTask(instance, task, act, trans);
                                    dt = NewTask(instance, tempAct, trans);
                                    if (dt.Tables["T_E_WF_Task"].Rows.Count > 0) AfterNewTask(instance, tempAct, trans);
                                }
                                else
                                {
                                    //目标活动已在进行，此条件不算找到，继续找其余条件或Otherwise
                                    hasFind = false;
                                    continue;
                                }
                                for (int m = 0; m < dt.Tables["T_E_WF_Task"].Rows.Count; m++)
                                {
                                    tempTask = new Task(dt.Tables["T_E_WF_Task"].Rows[m], trans);
                                    DataTaskList.Add(tempTask);
                                }

                                break;
                            }
                        }
                    }
                    #endregion

                    #region 并型分支处理
                    //如果是AND型分支
                    if (splitType == SplitType.AND)
                    {
                        bool tempResult = false;
                        //遍历可能转移的条件
                        for (int i = 0; i < conditionArray.Count; i++)
                        {
                            tempResult = false;
                            transition = (Transition)conditionArray[i];
                            if (transition.GetCondition().GetConditionType() == ConditionType.CONDITION)
                                //判断该转移条件是否成立,如果成立则新建相关的任务，写入下一步任务表，工作流表，和已处理流表
                                tempResult = CheckSplitCondition(instance, transition, trans);
                            if (tempResult)
                            {
                                Activity tempAct = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(transition.GetTo());
                                MonitorEngine.ActivityState actState = me.CheckActivityState(instance, tempAct, trans);
                                if (actState == MonitorEngine.ActivityState.WaitStart)
                                {
                                    // BeforeNewTask runs only before the first branch, for the
                                    // same reason as in the other overload.
                                    if (!hasFind) BeforeNewTask(instance, task, act, trans);
                                    dt = NewTask(instance, tempAct, trans);
                                    if (dt.Tables["T_E_WF_Task"].Rows.Count > 0) AfterNewTask(instance, tempAct, trans);
                                }
                                else
                                    continue;
                                for (int m = 0; m < dt.Tables["T_E_WF_Task"].Rows.Count; m++)
                                {
                                    tempTask = new Task(dt.Tables["T_E_WF_Task"].Rows[m], trans);
                                    DataTaskList.Add(tempTask);
                                }
                                hasFind = true;
                            }
                        }
                    }
                    #endregion

                    #region 如果Condition条件都为假，在查找Otherwise类型
                    //如果所有的condition条件都为假，则查找Otherwise类型的任务创建
                    if (hasFind == false)
                    {
                        //遍历可能转移的条件
                        for (int i = 0; i < conditionArray.Count; i++)
                        {
                            transition = (Transition)conditionArray[i];
                            // Otherwise fallback, taking only the first OTHERWISE transition with
                            // a ready target.
                            if (transition.GetCondition().GetConditionType() == ConditionType.OTHERWISE)
                            {
                                //根据分支活动的ID创建新的活动节点任务
                                Activity tempAct = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(transition.GetTo());

                                MonitorEngine.ActivityState actState = me.CheckActivityState(instance, tempAct, trans);
                                if (actState == MonitorEngine.ActivityState.WaitStart)
                                {
                                    BeforeNewTask(instance, task, act, trans);
                                    dt = New_OtherWise_Exception_Task(instance, tempAct, trans);
                                    AfterNewTask(instance, tempAct, trans);
                                }
                                else
                                    continue;
                                for (int m = 0; m < dt.Tables["T_E_WF_Task"].Rows.Count; m++)
                                {
                                    tempTask = new Task(dt.Tables["T_E_WF_Task"].Rows[m], trans);
                                    DataTaskList.Add(tempTask);
                                }
                                break;

                            }
                        }
                    }
                    #endregion

                }
                #endregion

                #region 如果是节点和节点中的任务都做完了，，就将节点和任务表中的任务删除
                //------------如果是节点和节点中的任务都做完了，，就将节点和任务表中的任务删除
                Utility.RemoveUserTask(instance.InstanceID, task.ActivityID, trans);
                #endregion
                // Returns without committing; the caller's transaction carries all writes.
                return DataTaskList;
            }
            catch (System.Exception ex)
            {
                // Exception handling runs on a separate connection while trans is still open and
                // uncommitted.
                if (!CheckExceptionTask(instance, task))
                    ApplicationAssert.CheckCondition(true, "在创建任务：" + task.TaskName + "的下一步任务时发生了错误！错误信息：" + ex.Message, ApplicationAssert.LineNumber);
                else
                    ApplicationAssert.CheckCondition(true, "在创建任务：" + task.TaskName + "的下一步任务时发生了错误！但流程引擎将流程引入了EXCEPTION处理过程。错误信息：" + ex.Message, ApplicationAssert.LineNumber);
                return DataTaskList;
            }
            #endregion

           

        }

        /// <summary>
        ///功能：创建新任务前置处理器
        ///描述：当引擎新建任务时，需要将该任务之前的任务的相关处理状态进行相应的处理
        /// </summary>
        ///<param name="instance">流程实体</param>
        ///<param name="task">前任任务实体</param>
        ///<param name="act">前任任务对应的节点实体</param>
        ///<param name="trans">数据库事物句柄</param>      
        private void BeforeNewTask(Instance instance, Task task,Activity act, IDbTransaction trans)
        {

            //增加一条已处理工作流表

            //增加一条自动或人工记录
            // ------------将当前活动节点写入已处理活动节点表中
            DataHandledActivity dha = new DataHandledActivity();
            // Closes the activity being left before a successor is created. It records the
            // activity as handled with a fresh HandleId; the rollback helpers later delete these
            // rows to reopen a route.
            DataRow drh = dha.Tables["T_E_WF_HandledActivity"].NewRow();
            drh["InstanceID"] = instance.InstanceID;
            drh["HandleId"] = System.Guid.NewGuid().ToString();
            drh["WorkFlowID"] = instance.WorkFlowID;
            drh["ActivityId"] = task.ActivityID;
            dha.Tables["T_E_WF_HandledActivity"].Rows.Add(drh);

            DataManager dm = new DataManager();
            dm.Transaction = trans;
            DataCurrentActivity dca;
            //若前置任务节点为人工任务，则删除当前活动节点
            if (act.GetFinishMode().GetMode().ToString() != "SYVIZA.WorkFlow.XPDLParser.Elements.Automatic")
            {
                // Manual activities were registered as current by AfterNewTask, so their row must
                // exist, and a missing row throws and fails the whole step. Only the first
                // matching row is deleted. Automatic activities never get a current row and only
                // receive the handled record.
                dca = Utility.GetCurrentActivity(instance.InstanceID, task.ActivityID, trans);
                if (dca.Tables["T_E_WF_CurrentActivity"].Rows.Count > 0)
                    dca.Tables["T_E_WF_CurrentActivity"].Rows[0].Delete();
                else
                    throw new Exception("当前节点没有处于待处理节点中！");
                // Both saves use trans.
                dm.Deal_HandledActivity(dha);
                dm.Deal_CurrentActivity(dca);
            }
            else
                //若前置任务节点为自动任务
                dm.Deal_HandledActivity(dha);
        }

        /// <summary>
        ///功能：新任务创建后置处理器
        ///描述：当引擎新建任务时，需要将该任务之后的任务的相关处理状态进行相应的处理
        /// </summary>
        ///<param name="instance">流程实体</param>
        ///<param name="tempAct">后置任务节点</param>
        ///<param name="trans">数据库事物句柄</param> 
        private void AfterNewTask(Instance instance, Activity tempAct, IDbTransaction trans)
        {
            // Marks a newly started manual activity as current for the instance, with a fresh
            // StateID. Automatic activities are skipped because NewTask finishes them at once.
            // This pairs with BeforeNewTask, which removes the row again when the activity is
            // left.
            if (tempAct.GetFinishMode().GetMode().ToString() != "SYVIZA.WorkFlow.XPDLParser.Elements.Automatic")
            {
                //新建活动节点并保存到当前活动节点表中
                DataCurrentActivity dca = new DataCurrentActivity();
                DataRow drc = dca.Tables["T_E_WF_CurrentActivity"].NewRow();
                drc["ActivityId"] = tempAct.GetId();
                drc["InstanceID"] = instance.InstanceID;
                drc["StateID"] = System.Guid.NewGuid().ToString();
                drc["WorkFlowID"] = instance.WorkFlowID;
                dca.Tables["T_E_WF_CurrentActivity"].Rows.Add(drc);

                DataManager dm = new DataManager();
                dm.Transaction = trans;
                dm.Deal_CurrentActivity(dca);
            }
        }


        /// <summary>
        ///功能：检查异常型任务
        ///描述：当引擎创建任务出现异常，将建立一个异常型任务
        /// </summary>
        ///<param name="instance">流程实体</param>
        ///<param name="task">出现异常的任务</param>
        public bool CheckExceptionTask(Instance instance, Task task)
        {
            // Recovery for a step that failed, run in its own transaction. It scans the failed
            // task's EXCEPTION transitions and creates a task for each one that holds and whose
            // target is WaitStart. It then removes the failed task's user task and commits. When
            // no EXCEPTION transition holds, or anything throws, it rolls back and returns false.
            MonitorEngine me = new MonitorEngine();
            IDbTransaction trans = DAC.CreateTransaction();//建立事务句柄
            IDbConnection connection = DAC.CreateConnection(ApplicationConfiguration.ConnectionString);
            connection.Open();//建立数据连接
            trans = connection.BeginTransaction();
            try
            {
                Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(instance.XPDL);
                Package package = new Package(XPDLNode);
                Activity act = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(task.ActivityID);
                ArrayList arrCondition = new ArrayList();
                EngineConditionType cType = EngineConditionType.Split;
                arrCondition = GetCondition(instance, task, cType);
                bool exception = false;
                bool hasFind = false;
                //先找有没有某条件为True的
                for (int i = 0; i < arrCondition.Count; i++)
                    if (((Transition)arrCondition[i]).GetCondition().GetConditionType() == ConditionType.EXCEPTION)
                    {
                        // CheckSplitCondition records the transition and lets evaluation errors
                        // reach the catch below, which turns them into false.
                        exception = CheckSplitCondition(instance, ((Transition)arrCondition[i]), trans);

                        if (exception)
                        {
                            // Set as soon as a condition holds, even when its target is not
                            // WaitStart and so gets no task.
                            hasFind = true;
                            string toActivityID = ((Transition)arrCondition[i]).GetTo();
                            Activity toActivity = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(toActivityID);
                            MonitorEngine.ActivityState actState = me.CheckActivityState(instance, toActivity, trans);
                            if (actState == MonitorEngine.ActivityState.WaitStart)
                            {
                                BeforeNewTask(instance, task, act, trans);
                                // Creates the task without a join check, with XPDL performers
                                // only.
                                New_OtherWise_Exception_Task(instance, toActivity, trans);
                                AfterNewTask(instance, toActivity, trans);

                            }
                            else
                                continue;
                        }
                    }
                if (!hasFind)
                {
                    // Second scan over the same EXCEPTION transitions, reached only when the first
                    // scan found none that held.
                    for (int i = 0; i < arrCondition.Count; i++)
                        if (((Transition)arrCondition[i]).GetCondition().GetConditionType() == ConditionType.EXCEPTION)
                        {
                            exception = CheckSplitCondition(instance, ((Transition)arrCondition[i]), trans);

                            if (exception)
                            {
                                string toActivityID = ((Transition)arrCondition[i]).GetTo();
                                Activity toActivity = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(toActivityID);
                                MonitorEngine.ActivityState actState = me.CheckActivityState(instance, toActivity, trans);
                                if (actState == MonitorEngine.ActivityState.WaitStart)
                                {
                                    BeforeNewTask(instance, task, act, trans);
                                    New_OtherWise_Exception_Task(instance, toActivity, trans);
                                    AfterNewTask(instance, toActivity, trans);

                                }

                                else
                                    continue;

                            }

                        }

                }
                //没有成立的异常转移时不建异常任务，也不删除用户任务
                if (!hasFind)
                {
                    // Nothing held: the FinishTransition rows written by the checks are discarded
                    // with the rollback, and the user task stays in place.
                    trans.Rollback();
                    return false;
                }
                // Removes only the failed task's own user task; the activity's other user tasks
                // remain.
                Utility.RemoveUserTask(task.TaskID, trans);
                trans.Commit();

                return true;
            }
            catch
            {
                trans.Rollback();
                // Any failure, including one raised by CheckSplitCondition, rolls everything back
                // and gives false.
                return false;
            }
            finally
            {
                connection.Close();
            }
        }

         //完成任务处理方法
        /// <summary>
        /// 功能：用来对任务结束时的操作进行处理。测试完成
        /// </summary>
        /// <param name="task">任务实体</param>
        /// <returns>是否成功处理</returns>
        public bool DoWhenTaskEnd(Task task)
		{
            // Always returns true and changes nothing.
            return true;
		}

        /// <summary>
        /// 功能：与用户的业务相联系时的方法。测试完成
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <param name="appName">应用名称</param>
        /// <param name="dataID">数据ID</param>
        /// <returns>是否成功关联</returns>
        public bool NewInstanceApp(string taskID, string appName, string dataID)
		{
            // Always returns true; the arguments are not read.
            return true;
		}

        /// <summary>
        /// 功能：新建流程实例。测试完成
        /// </summary>
        /// <param name="instanceName">流程实例名称</param>
        /// <param name="createUser">流程实例创建人</param>
        /// <param name="workflowID">流程ID</param>
        /// <param name="workflowProcessID">流程过程ID</param>
        /// <param name="remark">备注</param>
        /// <returns>返回新建的流程实例</returns>
		public Instance NewWorkFlowInstance(string instanceName,string createUser,string workflowID,string workflowProcessID,string remark)
		{
            // Creates one instance row in its own transaction and returns it as an Instance
            // object, or null after an ApplicationAssert report if anything fails. The
            // definition's XPDL is copied into the row, and later engine calls parse that copy
            // rather than the definition.
            DataManager dm = new DataManager();
            IDbTransaction trans = DAC.CreateTransaction();//建立事务句柄
            IDbConnection connection = DAC.CreateConnection(ApplicationConfiguration.ConnectionString);
            connection.Open();//建立数据连接
            trans = connection.BeginTransaction();
            dm.Transaction = trans;
            try
            {
                //读定义
                DataDefine ddf=Utility.GetWorkFlowDefineByID(workflowID);
                
                DataInstance di = new DataInstance();
                DataRow dr = di.Tables["T_E_WF_Instance"].NewRow();
                dr["InstanceID"] = System.Guid.NewGuid();
                // Stored as a string in the current culture's date format.
                dr["CreateTime"] = System.DateTime.Now.ToString();
                dr["InstanceName"] = instanceName;
                dr["CreateUser"] = createUser;
                dr["WorkFlowId"] = workflowID;
                dr["WorkFlowProcessID"] = workflowProcessID;
                dr["Remark"] = remark;
                // Takes the first definition row. An unknown workflowID gives no row, the indexer
                // throws, and the transaction is rolled back.
                dr["XPDL"] = ddf.Tables["T_E_WF_Define"].Rows[0]["XPDL"];
                di.Tables["T_E_WF_Instance"].Rows.Add(dr);
                dm.Deal_Instance(di);

                trans.Commit();

                // Built from the in-memory row after the commit.
                Instance instance=new Instance(dr);
                return instance;
            }
            catch (Exception ex)
            {
                trans.Rollback();
                ApplicationAssert.CheckCondition(true,"在创建新流程实例时发生错误："+ex.Message,ApplicationAssert.LineNumber);
                return null;
            }
            finally
            {
                connection.Close();
            }
		}

         /// <summary>
        /// 功能：流程实例的开始编写，主要是创建流程的开始任务。测试完成
        /// </summary>
        /// <param name="instance">流程实例</param>
        /// <returns>返回创建的开始任务</returns>
		public Task StartWorkFlowInstance(Instance instance)
		{
            
            // Creates the start task of a new instance. The first activity whose ActivityType is
            // Start gets one Normal task row, and AfterNewTask registers it as current. No user
            // task row is written here.
            IDbConnection connection = DAC.CreateConnection(ApplicationConfiguration.ConnectionString);
            connection.Open();//建立数据连接
            IDbTransaction trans=connection.BeginTransaction();
            Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(instance.XPDL);
            Package package = new Package(XPDLNode);

            IList arr = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivities();
            Activity act = null;

            //构造一个任务表的任务存储
            DataTask dt=new DataTask();
            DataRow dr =null;
            //创建流程开始任务
            for(int i=0;i<arr.Count;i++)
            {
                act = (Activity)arr[i];
                // Only the first Start activity, in XPDL order, is used.
                if (act.GetExtendedAttributes().GetExtendedAttributeByName("ActivityType").GetValue() == TaskDefineType.Start.ToString())
                {
                    string defineType = act.GetExtendedAttributes().GetExtendedAttributeByName("ActivityType").GetValue();
                    string canHangUp = act.GetExtendedAttributes().GetExtendedAttributeByName("CanHangUp").GetValue();
                    string canTerminate = act.GetExtendedAttributes().GetExtendedAttributeByName("CanTerminate").GetValue();
                    string canRollBack = act.GetExtendedAttributes().GetExtendedAttributeByName("CanRollBack").GetValue();
                    string operType = act.GetExtendedAttributes().GetExtendedAttributeByName("OperType").GetValue();
                    string canRelegateTo = act.GetExtendedAttributes().GetExtendedAttributeByName("CanRelegateTo").GetValue();
                    string canSeeAttachment = act.GetExtendedAttributes().GetExtendedAttributeByName("CanSeeAttachment").GetValue();
                    string canSeeDealInfo = act.GetExtendedAttributes().GetExtendedAttributeByName("CanSeeDealInfo").GetValue();
                    dr = dt.Tables["T_E_WF_Task"].NewRow();
                    dr["TaskID"] = System.Guid.NewGuid().ToString();
                    dr["TaskName"] = act.GetName();
                    dr["InstanceID"] = instance.InstanceID;
                    dr["ActivityId"] = act.GetId();
                    dr["ArriveTime"] = System.DateTime.Now;
                    dr["TaskType"] = TaskType.Normal;
                    dr["TaskDefineType"] = defineType;
                    // Any value other than the exact string "False" gives 1, so a lowercase
                    // "false" still enables the permission.
                    dr["CanAssignPerformer"] = (operType == "False") ? 0 : 1;
                    dr["CanHangUp"] = (canHangUp == "False") ? 0 : 1;
                    dr["CanRollBack"] = (canRollBack == "False") ? 0 : 1;
                    dr["CanStopInstance"] = (canTerminate == "False") ? 0 : 1;
                    dr["CanRelegateTo"] = (canRelegateTo == "False") ? 0 : 1;
                    dr["CanSeeAttachment"] = (canSeeAttachment == "False") ? 0 : 1;
                    dr["CanSeeDealInfo"] = (canSeeDealInfo == "False") ? 0 : 1;
                    dt.Tables["T_E_WF_Task"].Rows.Add(dr);
                    DataManager dm = new DataManager();
                    dm.Transaction = trans;
                    dm.Deal_Task(dt);
                    AfterNewTask(instance, act, trans);

                    break;
                }
            }
            //如果没有开始活动节点，则报错
            if (dr == null)
            {
                // dr stays null only when no Start activity was found.
                trans.Rollback();
                connection.Close();
                ApplicationAssert.CheckCondition(true, "流程定义中没有定义开始节点", ApplicationAssert.LineNumber);
                return null;
            }
            else
            {
                try
                {
                    trans.Commit();
                    // Built without the transaction, after the commit.
                    return new Task(dt.Tables["T_E_WF_Task"].Rows[0]);
                }
                catch (Exception ex)
                {
                    trans.Rollback();
                    ApplicationAssert.CheckCondition(true, "在开始流程实例" + instance.InstanceName + "时发生错误：" + ex.Message, ApplicationAssert.LineNumber);
                    return null;
                }
                finally
                {
                    connection.Close();
                }
            }
		}

         ///<summary>
		/// 功能：终止流程实例,该方法会直接产生对对本实例的任务会签意见或参加会签的任务进行终止的操作。但不会将这些任务记录到相应的历史表中。测试完成
		///</summary>
		///<param name="instanceID">流程实例ID</param>
		///<param name="userName">终止流程实例的人</param>
		///<returns>如果成功则返回true否则false</returns>
		public bool TerminateInstance(string instanceID,string userName)
		{
            //首先更改流程状态，然后删除工作流实例任务信息表，
            //用户待办事宜表，共享用户待办事宜表，已处理表，流转记录表
            DataManager dm = new DataManager();
            // Stops an instance in one transaction. It sets the instance's state row to Stop,
            // stamps EndTime and clears all runtime rows through BeforEndInstance. Task rows and
            // application data are left in place. If saving fails, it rolls back and returns
            // false.
            IDbTransaction trans = DAC.CreateTransaction();//建立事务句柄
            IDbConnection connection = DAC.CreateConnection(ApplicationConfiguration.ConnectionString);
            connection.Open();//建立数据连接
            trans = connection.BeginTransaction();
            dm.Transaction = trans;

            //改变流程实例状态
            DataInstanceState dis = Utility.GetWorkFlowInstanceStateByInstanceID(instanceID);            
            
            // One state row per instance is expected: it is created when absent, otherwise the
            // first row is updated.
            if(dis.Tables["T_E_WF_InstanceState"].Rows.Count==0)
            {
                DataRow dr = dis.Tables["T_E_WF_InstanceState"].NewRow();
                dr["StateID"] = System.Guid.NewGuid();
                dr["InstanceID"] = instanceID;
                dr["StateType"] =Convert.ToInt32(InstanceState.Stop);
                dr["DealTime"] = System.DateTime.Now;
                dr["DealUser"] = userName;
                dis.Tables["T_E_WF_InstanceState"].Rows.Add(dr);
            }
            else
            {
                DataRow dr=dis.Tables["T_E_WF_InstanceState"].Rows[0];
                dr["StateType"] = Convert.ToInt32(InstanceState.Stop);
                dr["DealUser"] = userName;
                dr["DealTime"] = System.DateTime.Now.ToString();
            }
            //设置流程实例的结束时间
            DataInstance di = Utility.GetInstanceData(instanceID);
            // The instance must exist; for an unknown id the indexer throws before the try is
            // reached.
            di.Tables["T_E_WF_Instance"].Rows[0]["EndTime"] = System.DateTime.Now.ToString();
     
          
            try
            {
                dm.Deal_InstanceState(dis);

                // State, instance and runtime clean-up are saved in this order inside one
                // transaction.
                dm.Deal_Instance(di);

                //执行工作流结束前的核心处理函数
                BeforEndInstance(instanceID, trans);                   
                
                trans.Commit();


                return true;
            }
            catch
            {
                trans.Rollback();
                return false;
            }
            finally
            {
                connection.Close();
            }
        }

		///<summary>
		/// 功能：挂起流程实例
		///</summary>
		///<param name="instanceID">流程实例ID</param>
		///<param name="userName">挂起流程实例的人姓名</param>
		public void HangUpInstance(string instanceID,string userName)
		{
			// Writes HangUp to the instance's state row, creating the row if needed. It uses no
			// transaction and leaves tasks as they are.
			DataManager dm = new DataManager();

			DataInstanceState dis = Utility.GetWorkFlowInstanceStateByInstanceID(instanceID);
			if(dis.Tables["T_E_WF_InstanceState"].Rows.Count==0)
			{
				DataRow dr = dis.Tables["T_E_WF_InstanceState"].NewRow();
				dr["StateID"] = System.Guid.NewGuid().ToString();
				dr["InstanceID"] = instanceID;
				dr["StateType"] =Convert.ToInt32(InstanceState.HangUp);
				dr["DealTime"] = System.DateTime.Now;
				dr["DealUser"] = userName;
				dis.Tables["T_E_WF_InstanceState"].Rows.Add(dr);
			}
			else
			{
				DataRow dr=dis.Tables["T_E_WF_InstanceState"].Rows[0];
				dr["StateType"] = Convert.ToInt32(InstanceState.HangUp);
                dr["DealUser"] = userName;
                dr["DealTime"] = System.DateTime.Now.ToString();
			}
			try
			{
				dm.Deal_InstanceState(dis);
			}
			catch
			{
				// Rethrows the exception unchanged.
				throw;
			}
		}

        /// <summary>
        /// 功能：流程恢复
        /// </summary>
        /// <param name="instanceID">流程实例ID</param>
        public void ResumInstance(string instanceID)
        {
            // Writes Normal to the instance's existing state row; an instance that never had a
            // state row makes Rows[0] throw. DealUser keeps its previous value.
            DataManager dm = new DataManager();

			DataInstanceState dis = Utility.GetWorkFlowInstanceStateByInstanceID(instanceID);
			DataRow dr=dis.Tables["T_E_WF_InstanceState"].Rows[0];
			dr["StateType"] = Convert.ToInt32(InstanceState.Normal);
            // Only the state and the time change on resume.
            dr["DealTime"] = System.DateTime.Now;

			try
			{
				dm.Deal_InstanceState(dis);
			}
			catch
			{
				throw;
			}
        }

        //创建系统回退任务
        private DataTask RollBackSytemTask(Instance instance, Activity activity, Activity tempActivity, IDbTransaction trans)
        {
            // System rollback, used when a countersign fails without a REJECT transition. It
            // clears the user tasks of every activity reachable from activity, reopens the route
            // in the runtime tables, and creates a RollBackSystem task at activity for its earlier
            // handlers. tempActivity is the failed countersign activity, whose current row is
            // replaced.
            ArrayList actList = GetAllActivitySith(instance, activity);

            try
            {
                // Order: user tasks first, then the route tables, then the new task. actList is
                // the engine's tempList, and the next call appends activity to it.
                DealUserTaskForRollBack(instance, actList, trans);
                BeforeNewRollBackSystemTask(instance, activity, actList, tempActivity, trans);
                // No source activity, source task or route strings are stored. isSendTaskUser
                // false makes NewRollBackTask look up the activity's performers.
                DataTask dt = NewRollBackTask(instance, activity,"","","","", false, true, trans);
                return dt;
            }
            catch
            {
                throw;
            }

        }
        #region 最终用户启动回退任务处理方法

        /// <summary>
        ///   功能：流程回退
        /// </summary>
        /// <param name="instance">流程实体</param>
        /// <param name="activity">被回退到的活动节点</param>
        /// <param name="fromActivityID">回退源节点ID</param>
        /// <param name="fromTaskID">回退源任务ID</param>
        /// <param name="rollBackReason">流程回退的原因</param>
        /// <param name="isSendTaskUser">是否发送回退任务给指定的人处理，如果为false，则回退任务发给以前处理过该节点的人。如果以前没有人处理过，则交给随后要处理该节点的人，如果随后的节点没有处理人，则交给回退发起人</param>
        /// <param name="dealUser">流程回退的处理人员</param>
        /// <param name="trans">对应的数据库事务</param>
        public void RollBackTask(Instance instance, Activity activity, string fromActivityID, string fromTaskID, string rollBackReason, bool isSendTaskUser, string dealUser, IDbTransaction trans)
        {
            #region 判断是否可以进行流程回退
            // User rollback to an already finished activity, run inside the caller's transaction.
            // The state check runs without trans and rejects targets that are not Finished.
            MonitorEngine me = new MonitorEngine();
            if (me.CheckActivityState(instance, activity) != MonitorEngine.ActivityState.Finished)
                throw new Exception("您要回退的目标节点对应的任务在此流程实例中还未开始或正在执行，不能回退到一个没有开始或正在执行的任务！");
            #endregion

            // Every activity reachable from the target, which covers the path back to
            // fromActivityID.
            ArrayList actList = GetAllActivitySith(instance, activity);

            try
            {
                // Order: the rollback reason is stored as a deal record on the source task,
                // downstream user tasks are removed, and the route is cleared and captured. The
                // rollback task is then created and the target marked current.
                AddTaskDealInfoBeforeRollBack(dealUser, fromTaskID, rollBackReason,  trans);

                DealUserTaskForRollBack(instance, actList, trans);
                // arrResult[0] holds the removed activity ids and arrResult[1] the removed
                // "from|to" pairs, both comma separated; DirectSendRollBackTask later restores
                // them.
                string[] arrResult = BeforeNewRollBackTask(instance,activity, actList, fromActivityID, trans);
                
                DataTask dt = NewRollBackTask(instance, activity, fromActivityID, fromTaskID, arrResult[0], arrResult[1], isSendTaskUser, false, trans);
                // Marks the target current after BeforeNewRollBackTask removed the source
                // activity's current row.
                AfterNewTask(instance, activity, trans);

            }
            catch
            {
                throw ;
            }
        }

        /// <summary>
        /// 功能：回退前写入流程回退的处理意见和原因
        /// </summary>
        /// <param name="dealUser">流程回退的处理人员</param>
        /// <param name="fromTaskID">回退源任务ID</param>
        /// <param name="rollBackReason">流程回退的原因</param>
        /// <param name="trans">对应的数据库事务</param>
        private void AddTaskDealInfoBeforeRollBack(string dealUser, string fromTaskID, string rollBackReason, IDbTransaction trans)
        {
            // Writes a deal record with DealType 0 and the rollback reason as its advice, attached
            // to the source task.
            DataTaskDealInfo dtdi = new DataTaskDealInfo();
            DataRow dr = dtdi.Tables["T_E_WF_UserDealInfo"].NewRow();
            dr["DealInfoID"] = System.Guid.NewGuid();
            dr["DealTime"] = System.DateTime.Now;
            dr["DealUser"] = dealUser;
            dr["TaskID"] = fromTaskID;
            dr["DealAdvice"] = rollBackReason;
            dr["DealType"] = 0;
            dtdi.Tables["T_E_WF_UserDealInfo"].Rows.Add(dr);
            try
            {
                DataManager dm = new DataManager();
                dm.Transaction = trans;
                dm.Deal_TaskDealInfo(dtdi);
            }
            catch
            {
                // The original exception is replaced by this fixed message.
                throw new Exception("在写入流程回退意见和原因是发生错误！");
            }
        }
        #endregion

        #region 回退任务处理方法

        /// <summary>
        /// 功能：回退任务创建前的处理方法——用来处理待办事宜表、共享待办事宜、已处理活动节点表、流程实体数据中的信息
        /// </summary>
        /// <param name="instance">流程实例</param>
        /// <param name="actList">待回退任务的来源任务列表。</param>
        /// <param name="trans">DataBase事务处理对象</param>
        private void DealUserTaskForRollBack(Instance instance, ArrayList actList, IDbTransaction trans)
        {
            // Gathers the user task and shared user task rows of every listed activity, marks them
            // deleted and saves the deletions inside trans.
            ArrayList arrList = actList;

            DataUserTask allUserTask = new DataUserTask();
            DataShareUserTask allShareUserTask = new DataShareUserTask();
            DataShareUserTask tempShareUserTask = new DataShareUserTask();
            DataUserTask tempUserTask = new DataUserTask();

            string actID = "";

            for (int i = 0; i < arrList.Count; i++)
            {

                actID = ((Activity)arrList[i]).GetId();
                tempUserTask = Utility.GetUserTask(instance.InstanceID, actID, trans);
                tempShareUserTask = Utility.GetShareUserTask(instance.InstanceID, actID, trans);
                // Merge collects the rows of all activities into one DataSet, so a single
                // DataManager call saves them.
                allUserTask.Merge(tempUserTask);
                allShareUserTask.Merge(tempShareUserTask);

            }
            //删除该实例的所有用户任务表中的相关活动节点的任务
            for (int i = 0; i < allUserTask.Tables["T_E_WF_UserTask"].Rows.Count; i++)
                allUserTask.Tables["T_E_WF_UserTask"].Rows[i].Delete();
            //删除该实例的所有共享用户任务表中的相关活动节点的任务
            for (int i = 0; i < allShareUserTask.Tables["T_E_WF_UserShareTask"].Rows.Count; i++)
                allShareUserTask.Tables["T_E_WF_UserShareTask"].Rows[i].Delete();
            // For rows that were loaded rather than added, Delete only flags them as Deleted and
            // leaves them in the collection, so the index loops above visit every row.
            DataManager dm = new DataManager();
            dm.Transaction = trans;
            try
            {
                dm.Deal_UserTask(allUserTask);
                dm.Deal_ShareUserTask(allShareUserTask);
            }
            catch
            {
                throw new Exception("在删除回退任务的用户任务时发生错误！");
            }
        }

        /// <summary>
        /// 功能：回退任务创建前的处理方法，【直接由service拥护愿意启动该方法】——管理工作流实例处理相关表
        /// </summary>
        /// <param name="instance">流程实例</param>
        /// <param name="activity">被回退到的活动节点</param>
        /// <param name="tempActivityList">流程实例中待回退的活动节点集合</param>
        /// <param name="fromActivityID">回退任务的创建任务的来源节点</param>
        /// <param name="trans">DataBase事务处理类对象</param>
        /// <returns>返回回退的上下文信息，即回退任务之前的任务和路由信息</returns>
        private string[] BeforeNewRollBackTask(Instance instance, Activity activity, ArrayList tempActivityList, string fromActivityID, IDbTransaction trans)
        {
            #region 删除该实例回退任务来源活动节点在当前状态表中的相关信息
            // Clears the runtime route before a user rollback and returns what was cleared. The
            // source activity's current row is read without trans and must exist; otherwise the
            // rollback stops here.
            DataCurrentActivity dca = Utility.GetCurrentActivity(instance.InstanceID, fromActivityID);
            if (dca.Tables["T_E_WF_CurrentActivity"].Rows.Count > 0)
                dca.Tables["T_E_WF_CurrentActivity"].Rows[0].Delete();
            else
                throw new Exception("当前节点没有处于待处理节点中！");

            #endregion

            #region 处理已处理节点表和转移表中的相关记录
            ArrayList arrList = tempActivityList;
            // arrList is the same list object that was passed in. The target is appended so that
            // transitions leaving it are removed too.
            arrList.Add(activity);
            DataFinishTransition dft = Utility.GetFinishTransition(instance.InstanceID, trans);
            DataHandledActivity allHandActivity = Utility.GetAllHandledActivity(instance.InstanceID, trans);
            string str1 = "";//保存路由信息中的相关活动节点
            ArrayList arrActID = new ArrayList();//保存活动节点信息（过程数据，用于计算）
            ArrayList arrTran = new ArrayList();//保存转移信息中的相关转移（过程数据，用于计算）
            string str2 = "";//保存路由信息中的相关转移
            Activity tempAct = null;
            string tempStr = "";//临时变量
            string tempStr1="";
            // For every FinishTransition row leaving a listed activity: remember the activity,
            // delete one handled row for it the first time it is seen, record "from|to", and
            // delete the transition row. Route A→B→C rolled back to A from C, with rows A|B then
            // B|C, yields "A,B" and "A|B,B|C".
            for (int i = 0; i < dft.Tables["T_E_WF_FinishTransition"].Rows.Count; i++)
            {
                for (int j = 0; j < arrList.Count; j++)
                {
                    tempAct = (Activity)arrList[j];
                    tempStr = tempAct.GetId();
                    //如果该批转移记录的起始活动节点与指定的相关活动是一致的，则将其转移起始活动的处理记录和本节点的记录删除

                    if (tempStr == dft.Tables["T_E_WF_FinishTransition"].Rows[i]["FromActivity"].ToString())
                    {
                        // arrActID ensures only one handled row is deleted per activity, even when
                        // several transitions leave it.
                        if (!arrActID.Contains(tempAct.GetId()))
                        {
                            #region 根据本转移的FromActivity 找出相应的已处理的活动节点记录并删除对应的已处理活动节点表中的记录

                            for (int k = 0; k < allHandActivity.Tables["T_E_WF_HandledActivity"].Rows.Count; k++)
                            {
                                // The RowState test must come first: reading a column of a Deleted
                                // row throws, and && skips that read.
                                if (allHandActivity.Tables["T_E_WF_HandledActivity"].Rows[k].RowState != DataRowState.Deleted && allHandActivity.Tables["T_E_WF_HandledActivity"].Rows[k]["ActivityId"].ToString() == tempStr)
                                {
                                    allHandActivity.Tables["T_E_WF_HandledActivity"].Rows[k].Delete();
                                    break;
                                }
                            }
                            #endregion


                            arrActID.Add(tempStr);
                        }
                        tempStr1 = dft.Tables["T_E_WF_FinishTransition"].Rows[i]["FromActivity"].ToString() + "|" + dft.Tables["T_E_WF_FinishTransition"].Rows[i]["EndActivity"].ToString();

                        arrTran.Add(tempStr1);
                        dft.Tables["T_E_WF_FinishTransition"].Rows[i].Delete();
                        // Each transition row is matched once.
                        break;
                    }

                }
            }
            for (int i = 0; i < arrActID.Count; i++)
                str1 = str1 + arrActID[i].ToString() + ",";
            for (int i = 0; i < arrTran.Count; i++)
                str2 = str2 + arrTran[i].ToString() + ",";
            // Drops the trailing comma. If no transition left the listed activities the string is
            // empty, Substring throws, and the rollback is aborted.
            str1 = str1.Substring(0, str1.Length - 1);
            str2 = str2.Substring(0, str2.Length - 1);
            #endregion
            string[] result = new string[2] { str1, str2 };

            #region 保存相关的业务记录
            DataManager dm = new DataManager();
            dm.Transaction = trans;
            try
            {
                // Saved inside trans, in this order.
                dm.Deal_FinishTransition(dft);
                dm.Deal_HandledActivity(allHandActivity);
                dm.Deal_CurrentActivity(dca);
                return result;

            }
            catch
            {
                throw new Exception("在进行流程回退的前处理过程中发生错误！");
            }
            #endregion


        }

        /// <summary>
        /// 功能：系统回退任务创建前的处理方法，【直接由service拥护愿意启动该方法】——管理工作流实例处理相关表
        /// </summary>
        /// <param name="instance">流程实例</param>
        /// <param name="activity">待回退任务的来源任务</param>
        /// <param name="tempActivityList">流程实例中待回退的活动节点集合</param>
        /// <param name="tempActivity">该系统任务来自的任务</param>
        /// <param name="trans">DataBase事务处理类对象</param>
        private void BeforeNewRollBackSystemTask(Instance instance, Activity activity, ArrayList tempActivityList, Activity tempActivity, IDbTransaction trans)
        {

            // System-rollback variant. It deletes the FinishTransition rows leaving the listed
            // activities and a handled row for each. It then replaces the failed activity's
            // current rows with a current row for the rollback target. No route strings are kept,
            // so RollBackSytemTask needs no AfterNewTask call.
            ArrayList arrList = tempActivityList;
            arrList.Add(activity);

            DataFinishTransition dft = Utility.GetFinishTransition(instance.InstanceID, trans);
            DataHandledActivity allHandActivity = Utility.GetAllHandledActivity(instance.InstanceID, trans);

            DataRow dr = null;
            Activity tempAct = null;

            string tempStr = "";
            for (int i = 0; i < dft.Tables["T_E_WF_FinishTransition"].Rows.Count; i++)
            {
                for (int j = 0; j < arrList.Count; j++)
                {
                    tempAct = (Activity)arrList[j];
                    tempStr = tempAct.GetId();
                    //如果该批转移记录的起始活动节点与指定的相关活动是一致的，则将其转移起始活动的处理记录和本节点的记录删除

                    if (tempStr == dft.Tables["T_E_WF_FinishTransition"].Rows[i]["FromActivity"].ToString())
                    {

                        #region 根据本转移的FromActivity 找出相应的已处理的活动节点记录并删除对应的已处理活动节点表中的记录

                        // Unlike the user rollback, a handled row is deleted for every matching
                        // transition, not once per activity.
                        for (int k = 0; k < allHandActivity.Tables["T_E_WF_HandledActivity"].Rows.Count; k++)
                        {
                            if (allHandActivity.Tables["T_E_WF_HandledActivity"].Rows[k].RowState != DataRowState.Deleted && allHandActivity.Tables["T_E_WF_HandledActivity"].Rows[k]["ActivityId"].ToString() == tempStr)
                            {
                                allHandActivity.Tables["T_E_WF_HandledActivity"].Rows[k].Delete();
                                break;
                            }
                        }
                        #endregion

                        #region 删除本转移记录
                        dft.Tables["T_E_WF_FinishTransition"].Rows[i].Delete();
                        #endregion

                        break;
                    }

                }
            }

            #region 删除该实例的系统回退任务来自活动节点在当前状态表中的相关信息

            // Read without trans. Every current row of the failed activity is deleted before the
            // target's row is added.
            DataCurrentActivity dca = Utility.GetCurrentActivity(instance.InstanceID, tempActivity.GetId());
            for (int i = 0; i < dca.Tables["T_E_WF_CurrentActivity"].Rows.Count; i++)
                dca.Tables["T_E_WF_CurrentActivity"].Rows[i].Delete();
            DataRow dr0 = dca.Tables["T_E_WF_CurrentActivity"].NewRow();
            dr0["ActivityId"] = activity.GetId();
            dr0["InstanceID"] = instance.InstanceID;
            dr0["StateID"] = System.Guid.NewGuid().ToString();
            dr0["WorkFlowID"] = instance.WorkFlowID;
            dca.Tables["T_E_WF_CurrentActivity"].Rows.Add(dr0);


            #endregion

            #region 保存相关的业务记录
            DataManager dm = new DataManager();
            dm.Transaction = trans;
            try
            {
                dm.Deal_FinishTransition(dft);
                dm.Deal_HandledActivity(allHandActivity);
                dm.Deal_CurrentActivity(dca);

            }
            catch
            {
                throw new Exception("在进行流程回退的前处理过程中发生错误！");
            }
            #endregion

        }
        #endregion

        //获取指定任务的处理人集合（字符串数组形式），该处理人集合从WFT_DealUser实体表中得到
        public ArrayList GetTaskUser(Instance instance, Activity activity)
        {
            // Resolves the performers of an activity from a "type|value" string. "1|1" means the
            // instance creator, type 2 lists user ids, type 3 lists departments expanded by
            // GetDeptUser, and type 4 lists roles expanded by GetRoleUser; other types add no one.
            // Users assigned through AssignNextPerfomer in T_E_WF_DealUser are then appended, read
            // here without a transaction.
            ArrayList nameArr = new ArrayList();
            //在WFT_DealUser实体表找人
            string performer = activity.GetPerformer();
            string performerType = "";
            string performerValue = "";

            if (performer == "1|1")
                nameArr.Add(instance.CreateUser);
            else
            {

                //如果执行者类型不是What You See Is What You Get
                string[] performerDef = performer.Split("|".ToCharArray());
                performerType = performerDef[0];
                // A performer string without "|" has no second element and throws here.
                performerValue = performerDef[1];
                string[] myPerformer = performerValue.Split(",".ToCharArray());

                //解析执行者中的人列表
                ArrayList arr = new ArrayList();
                switch (performerType)
                {
                    case ("2")://如果是人员类型，则直接显示执行者集合中的那些人
                        // Empty entries, such as the one after a trailing comma, are skipped.
                        for (int i = 0; i < myPerformer.Length; i++)
                            if (myPerformer[i] != "")
                                nameArr.Add(myPerformer[i]);
                        break;
                    case ("3")://如果是部门类型，则将每个部门的操作员显示出来
                        arr = Utility.GetDeptUser(myPerformer);
                        for (int i = 0; i < arr.Count; i++)
                            if (arr[i].ToString() != "")
                                nameArr.Add(arr[i]);
                        //操作员遍历
                        break;
                    case ("4")://如果是角色类型，则将属于该角色的操作员显示出来
                        arr = Utility.GetRoleUser(myPerformer);
                        for (int i = 0; i < arr.Count; i++)
                            if (arr[i].ToString() != "")
                                nameArr.Add(arr[i]);
                        break;

                }//操作员遍历

            }//这是判断是不是开始任务的处理循环边框
            string instanceID = instance.InstanceID;
            DataDealUser dataUser = Utility.GetTaskDealUser(instanceID, activity.GetId());

            bool myCanAdd = true;
            // Adds each assigned user not yet present; only these additions are de-duplicated. For
            // example, performer "2|u1,u2," plus assigned rows u2 and u3 gives u1, u2, u3.
            for (int i = 0; i < dataUser.Tables["T_E_WF_DealUser"].Rows.Count; i++)
            {
                myCanAdd = true;
                for (int j = 0; j < nameArr.Count; j++)
                {
                    if (nameArr[j].ToString() == dataUser.Tables["T_E_WF_DealUser"].Rows[i]["EmployeeID"].ToString())
                    {
                        myCanAdd = false;
                        break;
                    }
                }
                if (myCanAdd)
                    nameArr.Add(dataUser.Tables["T_E_WF_DealUser"].Rows[i]["EmployeeID"].ToString());
            }

            return nameArr;
        }

        //获取指定任务的处理人集合（字符串数组形式），该处理人集合从WFT_DealUser实体表中得到
        public ArrayList GetTaskUser(Instance instance, Activity activity, IDbTransaction trans)
        {
            // Same resolution, but the assigned users are read inside trans, so rows written
            // earlier in the same step are seen.
            ArrayList nameArr = new ArrayList();
            //在WFT_DealUser实体表找人
            string performer = activity.GetPerformer();
            string performerType = "";
            string performerValue = "";

            if (performer == "1|1")
                nameArr.Add(instance.CreateUser);
            else
            {

                //如果执行者类型不是What You See Is What You Get
                string[] performerDef = performer.Split("|".ToCharArray());
                performerType = performerDef[0];
                performerValue = performerDef[1];
                string[] myPerformer = performerValue.Split(",".ToCharArray());

                //解析执行者中的人列表
                ArrayList arr = new ArrayList();
                switch (performerType)
                {
                    case ("2")://如果是人员类型，则直接显示执行者集合中的那些人
                        for (int i = 0; i < myPerformer.Length; i++)
                            if (myPerformer[i] != "")
                                nameArr.Add(myPerformer[i]);
                        break;
                    case ("3")://如果是部门类型，则将每个部门的操作员显示出来
                        arr = Utility.GetDeptUser(myPerformer);
                        for (int i = 0; i < arr.Count; i++)
                            if (arr[i].ToString() != "")
                                nameArr.Add(arr[i]);
                        //操作员遍历
                        break;
                    case ("4")://如果是角色类型，则将属于该角色的操作员显示出来
                        arr = Utility.GetRoleUser(myPerformer);
                        for (int i = 0; i < arr.Count; i++)
                            if (arr[i].ToString() != "")
                                nameArr.Add(arr[i]);
                        break;

                }//操作员遍历

            }//这是判断是不是开始任务的处理循环边框
            string instanceID = instance.InstanceID;
            DataDealUser dataUser = Utility.GetTaskDealUser(instanceID, activity.GetId(),trans);

            bool myCanAdd = true;
            for (int i = 0; i < dataUser.Tables["T_E_WF_DealUser"].Rows.Count; i++)
            {
                myCanAdd = true;
                for (int j = 0; j < nameArr.Count; j++)
                {
                    if (nameArr[j].ToString() == dataUser.Tables["T_E_WF_DealUser"].Rows[i]["EmployeeID"].ToString())
                    {
                        myCanAdd = false;
                        break;
                    }
                }
                if (myCanAdd)
                    nameArr.Add(dataUser.Tables["T_E_WF_DealUser"].Rows[i]["EmployeeID"].ToString());
            }

            return nameArr;
        }

        //获取指定任务的处理人集合（字符串数组形式），该处理人集合从WFT_DealUser实体表中得到
        public ArrayList GetTaskUser(Instance instance, Task task)
        {
            // Variant taking a task: its activity is looked up from the instance XPDL, and
            // assigned users are read without a transaction.
            ArrayList nameArr = new ArrayList();
            //在WFT_DealUser实体表找人
            Activity activity = GetActivityByID(instance, task.ActivityID);
            string performer = activity.GetPerformer();
            string performerType = "";
            string performerValue = "";

            if (performer == "1|1")
                nameArr.Add(instance.CreateUser);
            else
            {

                //如果执行者类型不是What You See Is What You Get
                string[] performerDef = performer.Split("|".ToCharArray());
                performerType = performerDef[0];
                performerValue = performerDef[1];
                string[] myPerformer = performerValue.Split(",".ToCharArray());

                //解析执行者中的人列表
                ArrayList arr = new ArrayList();
                switch (performerType)
                {
                    case ("2")://如果是人员类型，则直接显示执行者集合中的那些人
                        for (int i = 0; i < myPerformer.Length; i++)
                            if (myPerformer[i] != "")
                                nameArr.Add(myPerformer[i]);
                        break;
                    case ("3")://如果是部门类型，则将每个部门的操作员显示出来
                        arr = Utility.GetDeptUser(myPerformer);
                        for (int i = 0; i < arr.Count; i++)
                            if (arr[i].ToString() != "")
                                nameArr.Add(arr[i]);
                        //操作员遍历
                        break;
                    case ("4")://如果是角色类型，则将属于该角色的操作员显示出来
                        arr = Utility.GetRoleUser(myPerformer);
                        for (int i = 0; i < arr.Count; i++)
                            if (arr[i].ToString() != "")
                                nameArr.Add(arr[i]);
                        break;

                }//操作员遍历

            }//这是判断是不是开始任务的处理循环边框

            DataDealUser dataUser = Utility.GetTaskDealUser(instance.InstanceID, activity.GetId());

            bool myCanAdd = true;
            for (int i = 0; i < dataUser.Tables["T_E_WF_DealUser"].Rows.Count; i++)
            {
                myCanAdd = true;
                for (int j = 0; j < nameArr.Count; j++)
                {
                    if (nameArr[j].ToString() == dataUser.Tables["T_E_WF_DealUser"].Rows[i]["EmployeeID"].ToString())
                    {
                        myCanAdd = false;
                        break;
                    }
                }
                if (myCanAdd)
                    nameArr.Add(dataUser.Tables["T_E_WF_DealUser"].Rows[i]["EmployeeID"].ToString());
            }

            return nameArr;
        }

        //获取指定任务的处理人集合（字符串数组形式），该处理人集合从WFT_DealUser实体表中得到
        public ArrayList GetTaskUser(Instance instance, Task task, IDbTransaction trans)
        {
            // Task variant that reads the assigned users inside trans.
            ArrayList nameArr = new ArrayList();
            //在WFT_DealUser实体表找人
            Activity activity = GetActivityByID(instance, task.ActivityID);
            string performer = activity.GetPerformer();
            string performerType = "";
            string performerValue = "";

            if (performer == "1|1")
                nameArr.Add(instance.CreateUser);
            else
            {

                //如果执行者类型不是What You See Is What You Get
                string[] performerDef = performer.Split("|".ToCharArray());
                performerType = performerDef[0];
                performerValue = performerDef[1];
                string[] myPerformer = performerValue.Split(",".ToCharArray());

                //解析执行者中的人列表
                ArrayList arr = new ArrayList();
                switch (performerType)
                {
                    case ("2")://如果是人员类型，则直接显示执行者集合中的那些人
                        for (int i = 0; i < myPerformer.Length; i++)
                            if (myPerformer[i] != "")
                                nameArr.Add(myPerformer[i]);
                        break;
                    case ("3")://如果是部门类型，则将每个部门的操作员显示出来
                        arr = Utility.GetDeptUser(myPerformer);
                        for (int i = 0; i < arr.Count; i++)
                            if (arr[i].ToString() != "")
                                nameArr.Add(arr[i]);
                        //操作员遍历
                        break;
                    case ("4")://如果是角色类型，则将属于该角色的操作员显示出来
                        arr = Utility.GetRoleUser(myPerformer);
                        for (int i = 0; i < arr.Count; i++)
                            if (arr[i].ToString() != "")
                                nameArr.Add(arr[i]);
                        break;

                }//操作员遍历

            }//这是判断是不是开始任务的处理循环边框

            DataDealUser dataUser = Utility.GetTaskDealUser(instance.InstanceID, activity.GetId(), trans);

            bool myCanAdd = true;
            for (int i = 0; i < dataUser.Tables["T_E_WF_DealUser"].Rows.Count; i++)
            {
                myCanAdd = true;
                for (int j = 0; j < nameArr.Count; j++)
                {
                    if (nameArr[j].ToString() == dataUser.Tables["T_E_WF_DealUser"].Rows[i]["EmployeeID"].ToString())
                    {
                        myCanAdd = false;
                        break;
                    }
                }
                if (myCanAdd)
                    nameArr.Add(dataUser.Tables["T_E_WF_DealUser"].Rows[i]["EmployeeID"].ToString());
            }

            return nameArr;
        }

        //获取异常或Otherwise分支任务的处理人集合，只从活动节点的执行者定义中得到
        public ArrayList Get_OtherWise_Exception_TaskUser(Instance instance, Activity activity)
        {
            // Performers for Otherwise and Exception branch tasks, taken from the XPDL definition
            // only; users assigned through AssignNextPerfomer are not added.
            ArrayList nameArr = new ArrayList();
            string performer = activity.GetPerformer();
            string performerType = "";
            string performerValue = "";

            if (performer == "1|1")
                nameArr.Add(instance.CreateUser);
            else
            {
                string[] performerDef = performer.Split("|".ToCharArray());
                performerType = performerDef[0];
                performerValue = performerDef[1];
                string[] myPerformer = performerValue.Split(",".ToCharArray());

                //解析执行者中的人列表
                ArrayList arr = new ArrayList();
                switch (performerType)
                {
                    case ("2")://如果是人员类型，则直接显示执行者集合中的那些人
                        for (int i = 0; i < myPerformer.Length; i++)
                            if (myPerformer[i] != "")
                                nameArr.Add(myPerformer[i]);
                        break;
                    case ("3")://如果是部门类型，则将每个部门的操作员显示出来
                        arr = Utility.GetDeptUser(myPerformer);
                        for (int i = 0; i < arr.Count; i++)
                            if (arr[i].ToString() != "")
                                nameArr.Add(arr[i]);
                        break;
                    case ("4")://如果是角色类型，则将属于该角色的操作员显示出来
                        arr = Utility.GetRoleUser(myPerformer);
                        for (int i = 0; i < arr.Count; i++)
                            if (arr[i].ToString() != "")
                                nameArr.Add(arr[i]);
                        break;
                }
            }

            return nameArr;
        }

        //该方法用来创建回退任务
        private DataTask NewRollBackTask(Instance instance, Activity activity, string fromActivityID, string fromTaskID, string actInRoute, string transInRoute, bool isSendTaskUser, bool isSystemTask, IDbTransaction trans)
        {
            // Creates the task for a rollback target inside trans. The task row carries the
            // rollback type, the source activity (null for system rollbacks), the source task and
            // the route strings. Performers and rows then follow the target's ActivityType; types
            // without a case write nothing and return the unsaved table. Failures are reported
            // through ApplicationAssert.
            try
            {
                DataManager dm = new DataManager();
                dm.Transaction = trans;
                DataTask dt = new DataTask();
                //取得对应活动节点的定义
                string defineType = activity.GetExtendedAttributes().GetExtendedAttributeByName("ActivityType").GetValue();
                string canHangUp = activity.GetExtendedAttributes().GetExtendedAttributeByName("CanHangUp").GetValue();
                string canTerminate = activity.GetExtendedAttributes().GetExtendedAttributeByName("CanTerminate").GetValue();
                string canRollBack = activity.GetExtendedAttributes().GetExtendedAttributeByName("CanRollBack").GetValue();
                string operType = activity.GetExtendedAttributes().GetExtendedAttributeByName("OperType").GetValue();
                string canRelegateTo = activity.GetExtendedAttributes().GetExtendedAttributeByName("CanRelegateTo").GetValue();
                string canSeeAttachment = activity.GetExtendedAttributes().GetExtendedAttributeByName("CanSeeAttachment").GetValue();
                string canSeeDealInfo = activity.GetExtendedAttributes().GetExtendedAttributeByName("CanSeeDealInfo").GetValue();


                string strTaskID = System.Guid.NewGuid().ToString();
                DataRow dr = null;
                dr = dt.Tables[0].NewRow();
                dr["TaskID"] = strTaskID;
                dr["TaskName"] = activity.GetName();
                dr["InstanceID"] = instance.InstanceID;
                dr["ActivityId"] = activity.GetId();
                dr["ArriveTime"] = System.DateTime.Now;
                //这里应该根据表达式进入系统回退任务
                dr["TaskType"] = isSystemTask ? TaskType.RollBackSystem : TaskType.RollBack;
                dr["TaskDefineType"] = defineType;
                dr["CanAssignPerformer"] = (operType == "False") ? 0 : 1;
                dr["CanHangUp"] = (canHangUp == "False") ? 0 : 1;
                dr["CanRollBack"] = (canRollBack == "False") ? 0 : 1;
                dr["CanStopInstance"] = (canTerminate == "False") ? 0 : 1;
                dr["CanRelegateTo"] = (canRelegateTo == "False") ? 0 : 1;
                dr["CanSeeAttachment"] = (canSeeAttachment == "False") ? 0 : 1;
                dr["CanSeeDealInfo"] = (canSeeDealInfo == "False") ? 0 : 1;
                dr["RollBackFrom"] = isSystemTask ? null : fromActivityID;
                dr["RollFromTask"] = fromTaskID;
                dr["ActivityInRollBackRoute"] = actInRoute;
                dr["FinishTransitionInRollBackRoute"] = transInRoute;
                dt.Tables["T_E_WF_Task"].Rows.Add(dr);

                ArrayList arr = new ArrayList();
                string myMailTitle = "";
                string myMailBody = "";
                string needMail = "";

                #region 判读开始任务
                DataUserTask dat = new DataUserTask();
                
                switch (defineType)
                {
                    // Start target: only the instance creator, as a plain user task.
                    case ("Start")://如果每个开始活动节点
                        //创建开始任务记录并立即流转至下一个节点
                        arr.Add(instance.CreateUser);
                        
                        //向用户任务实体中增加一条记录，用来记录开始任务的处理人以及履历

                        dr = dat.Tables["T_E_WF_UserTask"].NewRow();
                        dr["TaskID"] = strTaskID;
                        dr["UserTaskID"] = System.Guid.NewGuid().ToString();
                        dr["EmployeeID"] = arr[0].ToString();
                        dr["IsTransmit"] = "0";
                        dr["InstanceID"] = instance.InstanceID;
                        dr["WorkFlowID"] = instance.WorkFlowID;
                        dat.Tables["T_E_WF_UserTask"].Rows.Add(dr);

                        needMail = activity.GetExtendedAttributes().GetExtendedAttributeByName("NeedMail").GetValue();
                        //检查是否需要Mail通知，如果需要，则寻找该任务的处理人发送Mail通知。
                        if (needMail == "True")
                        {
                            myMailTitle = "待办流程事宜" + "（" + System.DateTime.Now.ToString() + "）";
                            myMailBody = "您有来自流程：" + instance.InstanceName + "中的“" + activity.GetName() + "”任务的被退回，等待您重新处理。任务类型为：回退任务";
                            SendMail(arr, myMailTitle, myMailBody);

                        }

                        dm.Deal_Task(dt);
                        dm.Deal_UserTask(dat);
                        break;
                    //---------如果是异步活动节点，获取处理人员信息----
                    case ("Normal"):
                        //如果不是发送回退任务给指定的人处理，则回退任务发给以前处理过该节点的人。
                        //如果以前没有人处理过，则交给随后要处理该节点的人，如果随后的节点没有处理人，则交给回退发起人
                        if (!isSendTaskUser)
                        {
                            // Not sent to a chosen user: the activity's performers are used,
                            // falling back to the most recent handler of the target when there are
                            // none.
                            arr = GetTaskUser(instance, activity, trans);
                            if (arr.Count == 0)
                            {
                                DataTaskDealInfo dtdi = Utility.GetTaskDealInfo(instance.InstanceID, activity.GetId(), trans);
                                string strFilter = "DealTime DESC";
                                // Sorts all deal records of the target newest first. With no
                                // records the array is empty and [0] throws.
                                DataRow[] drExe = dtdi.Tables["T_E_WF_UserDealInfo"].Select("", strFilter);
                                arr.Add(drExe[0]["DealUser"].ToString());
                            }
                        }
                        //则回退任务发给流程回退的发起人
                        else
                        {
                            // Sent to a specific user: the most recent handler of the target
                            // activity.
                            DataTaskDealInfo dtdi = Utility.GetTaskDealInfo(instance.InstanceID, activity.GetId(), trans);
                            string strFilter = "DealTime DESC";
                            DataRow[] drExe = dtdi.Tables["T_E_WF_UserDealInfo"].Select("", strFilter);
                            arr.Add(drExe[0]["DealUser"].ToString());
                        }

                        needMail = activity.GetExtendedAttributes().GetExtendedAttributeByName("NeedMail").GetValue();
                        // Several recipients make it a shared rollback task with one shared row
                        // each, IsApply 0; a single recipient gets a plain user task.
                        if (arr.Count > 1)
                        {
                            // dr still refers to the task row here, so the type change applies to
                            // the task before it is saved.
                            dr["TaskType"] = isSystemTask ? TaskType.RollBackSystemShare : TaskType.RollBackShare;
                            DataShareUserTask dsut = new DataShareUserTask();
                            for (int i = 0; i < arr.Count; i++)
                            {
                                dr = dsut.Tables["T_E_WF_UserShareTask"].NewRow();
                                dr["TaskID"] = strTaskID;
                                dr["ShareUserTaskID"] = System.Guid.NewGuid().ToString();
                                dr["EmployeeID"] = arr[i].ToString();
                                dr["InstanceID"] = instance.InstanceID;
                                dr["WorkFlowID"] = instance.WorkFlowID;
                                dr["IsApply"] = 0;//标识用户是否已经进入待办区
                                dsut.Tables["T_E_WF_UserShareTask"].Rows.Add(dr);
                            }
                            dm.Deal_Task(dt);
                            dm.Deal_ShareUserTask(dsut);

                        }
                        else
                        {
                            dr = dat.Tables["T_E_WF_UserTask"].NewRow();
                            dr["TaskID"] = strTaskID;
                            dr["UserTaskID"] = System.Guid.NewGuid().ToString();
                            dr["EmployeeID"] = arr[0].ToString();
                            dr["IsTransmit"] = "0";
                            dr["InstanceID"] = instance.InstanceID;
                            dr["WorkFlowID"] = instance.WorkFlowID;
                            dat.Tables["T_E_WF_UserTask"].Rows.Add(dr);
                            dm.Deal_Task(dt);
                            dm.Deal_UserTask(dat);
                        }
                        if (needMail == "True")
                        {
                            string tempStr = "";
                            if (arr.Count > 1)
                                tempStr = "回退共享任务";
                            else
                                tempStr = "回退任务";
                            myMailTitle = "待办流程事宜" + "（" + System.DateTime.Now.ToString() + "）";
                            myMailBody = "您有来自流程：" + instance.InstanceName + "中的“" + activity.GetName() + "”任务的被退回，等待您重新处理。任务类型为：" + tempStr;
                            SendMail(arr, myMailTitle, myMailBody);

                        }
                        break;
                    //-----------如果是会签活动节点，获取处理人员信息----
                    case ("Sign"):
                        // Countersign target: one task and one user task per signer, as in
                        // NewTask.
                        arr = GetTaskUser(instance, activity, trans);
                        dr["TaskType"] = isSystemTask ? TaskType.RollBackSystemSign : TaskType.RollBackSign;
                        needMail = activity.GetExtendedAttributes().GetExtendedAttributeByName("NeedMail").GetValue();
                        //检查是否需要Mail通知，如果需要，则寻找该任务的处理人发送Mail通知。
                        if (needMail == "True")
                        {
                            string tempStr = "回退会签任务";
                            myMailTitle = "待办流程事宜" + "（" + System.DateTime.Now.ToString() + "）";
                            myMailBody = "您有来自流程：" + instance.InstanceName + "中的“" + activity.GetName() + "”任务被退回，等待您重新处理。任务类型为：" + tempStr;
                            SendMail(arr, myMailTitle, myMailBody);

                        }

                        dr = dat.Tables["T_E_WF_UserTask"].NewRow();
                        dr["TaskID"] = strTaskID;
                        dr["UserTaskID"] = System.Guid.NewGuid().ToString();
                        // arr must hold at least one signer.
                        dr["EmployeeID"] = arr[0].ToString();
                        dr["IsTransmit"] = "0";
                        dr["InstanceID"] = instance.InstanceID;
                        dr["WorkFlowID"] = instance.WorkFlowID;
                        dat.Tables["T_E_WF_UserTask"].Rows.Add(dr);

                        // Signers after the first get their own task rows typed Sign, with
                        // RollBackFrom but without the source task or route.
                        for (int i = 1; i < arr.Count; i++)
                        {
                            strTaskID = System.Guid.NewGuid().ToString();
                            dr = dt.Tables["T_E_WF_Task"].NewRow();
                            dr["TaskID"] = strTaskID;
                            dr["TaskName"] = activity.GetName();
                            dr["InstanceID"] = instance.InstanceID;
                            dr["ActivityId"] = activity.GetId();
                            dr["ArriveTime"] = System.DateTime.Now;
                            dr["TaskType"] = TaskType.Sign;
                            dr["TaskDefineType"] = defineType;
                            dr["CanAssignPerformer"] = (operType == "False") ? 0 : 1;
                            dr["CanHangUp"] = (canHangUp == "False") ? 0 : 1;
                            dr["CanRollBack"] = (canRollBack == "False") ? 0 : 1;
                            dr["CanStopInstance"] = (canTerminate == "False") ? 0 : 1;
                            dr["CanRelegateTo"] = (canRelegateTo == "False") ? 0 : 1;
                            dr["CanSeeAttachment"] = (canSeeAttachment == "False") ? 0 : 1;
                            dr["CanSeeDealInfo"] = (canSeeDealInfo == "False") ? 0 : 1;
                            dr["RollBackFrom"] = isSystemTask ? null : fromActivityID;
                            dt.Tables["T_E_WF_Task"].Rows.Add(dr);

                            dr = dat.Tables["T_E_WF_UserTask"].NewRow();
                            dr["TaskID"] = strTaskID;
                            dr["UserTaskID"] = System.Guid.NewGuid().ToString();
                            dr["EmployeeID"] = arr[i].ToString();
                            dr["IsTransmit"] = "0";
                            dr["InstanceID"] = instance.InstanceID;
                            dr["WorkFlowID"] = instance.WorkFlowID;
                            dat.Tables["T_E_WF_UserTask"].Rows.Add(dr);
                        }
                        dm.Deal_Task(dt);
                        dm.Deal_UserTask(dat);
                        break;

                }//判断结束大括号

                #endregion //判读开始任务

                return dt;
            }
            catch (Exception ex)
            {
                ApplicationAssert.CheckCondition(true, "回退到流程" + instance.InstanceName + "的" + activity.GetName() + "任务时发生错误！错误信息：" + ex.Message, ApplicationAssert.LineNumber);
                return null;
            }
        }
        /// <summary>
		/// 功能：回退任务的最终用户处理流程过程（直接送达），返回被创建的节点任务。
		/// </summary>
		/// <param name="instance">回退任务的流程实体</param>
		/// <param name="task">提交到流程回退中心的回退任务</param>
		/// <returns>返回创建的任务。</returns>
		public DataTask DirectSendRollBackTask(Instance instance,Task task)
		{		
			//判断任务是否是回退任务
			IDbConnection connection = DAC.CreateConnection(ApplicationConfiguration.ConnectionString);
			// Opens its own connection and transaction around the transactional overload and
			// commits on success. On any exception it rolls back and returns null.
			connection.Open();//建立数据连接
			IDbTransaction trans=connection.BeginTransaction();
			try
			{
				DataTask dtask=DirectSendRollBackTask(instance,task,trans);
				trans.Commit();
				return dtask;
			}
			catch
			{
				trans.Rollback();
				return null;
			}
			finally
			{
				connection.Close();
			}
		}

		/// <summary>
		/// 功能：回退任务的最终用户处理流程过程（直接送达），返回被创建的节点任务。
		/// </summary>
		/// <param name="instance">回退任务的流程实体</param>
		/// <param name="task">提交到流程回退中心的回退任务</param>
		/// <param name="trans">对应的数据库事务</param>
		/// <returns>返回创建的任务。</returns>
		public DataTask DirectSendRollBackTask(Instance instance,Task task, IDbTransaction trans)
		{
            // Sends a returned task forward again. Once the incoming join of the activity that
            // started the rollback is satisfied, that activity gets a new task assigned to its
            // most recent handler. Any exception propagates to the caller.
            if (task.RollBackFrom == null)
                ApplicationAssert.CheckCondition(true,"流程任务【"+task.TaskName+"】不是流程回退任务！",ApplicationAssert.LineNumber);
			// The returned task's user and shared tasks are removed first, even when the join
			// below fails and nothing is created.
			try
			{
				//删除回退到的用户任务表中的记录和共享任务表的记录
				Utility.RemoveUserTask(task.TaskID,trans);
				
				//获取回退任务的节点
				Activity activity=GetActivityByID(instance,task.RollBackFrom);

				//从数据库中取出该节点的托管任务和汇签任务的所有已经处理任务的表记录，对该节点的前继任务进行转移表路由
								
				DataManager dm = new DataManager();
				dm.Transaction = trans;
				DataTask dt = new DataTask();
			
				//判断任务转移的汇合条件， 
				bool canJoin=false;//判断该节点是否可以进入，即是否满足Join分支条件.如果条件满足则Join判断返回True。不可以继续计算转移条件。否则返回False。
                ArrayList pretranArray = new ArrayList();
				EngineConditionType conditionType = EngineConditionType.Join;
				// All incoming transitions of the source activity are tested, not only the
				// recorded ones as in NewTask.
				pretranArray = GetCondition(instance, activity, conditionType);//取得该活动节点的所有 Transition

				// Join types other than XOR and AND leave canJoin false.
				JoinType join = GetJoinType(activity);// 返回该节点的合并类型;

				//------------如果分支类型是单分支类型
				if (join == JoinType.XOR)
				{
					for (int i = 0; i < pretranArray.Count; i++)//根据过渡的转移条件（每个转移）
					{
						if (join == JoinType.XOR)
							canJoin = CheckJoinCondition(instance, ((Transition)pretranArray[i]), trans);//如果检查转移通过，则退出
						if (canJoin)
							break;
					}
				}
					//-------------如果是并行分支
				if (join == JoinType.AND)
				{
					// AND join: all transitions must pass; with no incoming transitions canJoin
					// stays true.
					canJoin = true;
					for (int i = 0; i < pretranArray.Count; i++)
					{
						canJoin = CheckJoinCondition(instance, ((Transition)pretranArray[i]), trans);
						if (canJoin == false)
							break;//退出循环条件
					}
				}
				
				if(canJoin)
				{
					//选中原始的回退任务
					DataTask origiDt=Utility.GetTask(task.RollBackFromTask);
					// The original task that started the rollback. Its row is copied, then given a
					// new id, arrival time and the Normal type.
					DataRow origiDr = origiDt.Tables["T_E_WF_Task"].Rows[0];
					DataUserTask dat=new DataUserTask();
					//创建新任务
					string taskID = System.Guid.NewGuid().ToString();
					//新任务表加值					
					DataRow dr=null;
                    //直接送达任务成为原始的回退任务
                    dr = dt.Tables["T_E_WF_Task"].NewRow();
                    dr.ItemArray = origiDr.ItemArray;
                    dr["TaskID"] = taskID;
                    dr["ArriveTime"] = DateTime.Now;
                    dr["TaskType"] = TaskType.Normal;
                    dt.Tables["T_E_WF_Task"].Rows.Add(dr);		

					ArrayList arr = new ArrayList();

                    DataTaskDealInfo dtdi = Utility.GetTaskDealInfo(instance.InstanceID, activity.GetId(), trans);
                    string strFilter = "DealTime DESC";
                    DataRow[] drExe = dtdi.Tables["T_E_WF_UserDealInfo"].Select("", strFilter);
                    // The new task goes to whoever last handled the source activity; with no deal
                    // records the indexer throws.
                    arr.Add(drExe[0]["DealUser"].ToString());

					string myMailTitle="";
					string myMailBody="";
					string needMail="";
					if(arr.Count==0)
						ApplicationAssert.CheckCondition(true,"流程任务：【"+activity.GetName()+"】没有定义处理人，流程流转失败！",ApplicationAssert.LineNumber);
					needMail=activity.GetExtendedAttributes().GetExtendedAttributeByName("NeedMail").GetValue();

					dr=dat.Tables["T_E_WF_UserTask"].NewRow();
					dr["TaskID"]=taskID;
					dr["UserTaskID"]=System.Guid.NewGuid().ToString();
					dr["EmployeeID"]=arr[0].ToString();
					dr["IsTransmit"]="0";
					dr["InstanceID"]=instance.InstanceID;
					dr["WorkFlowID"]=instance.WorkFlowID;
					dat.Tables["T_E_WF_UserTask"].Rows.Add(dr);
			
					//检查是否需要Mail通知，如果需要，则寻找该任务的处理人发送Mail通知。
					if(needMail=="True")
					{
						myMailTitle="待办流程事宜"+"（"+System.DateTime.Now.ToString()+"）";
                        myMailBody = "您有来自流程：" + instance.InstanceName + "中的“" + activity.GetName() + "”任务等待处理，该任务由“" + task.TaskName + "”直接送达。";
						SendMail(arr, myMailTitle, myMailBody);
					}
					//在被处理的记录中加入新创建的为当前任务的后续任务的节点信息

					//将回退任务来自的活动节点加入已处理节点中
					//首先找到回退任务本身的已处理节点集合

					string actInRoute=task.ActivityInRollBackRoute;
					// Activity ids removed during the rollback, as built by BeforeNewRollBackTask;
					// each one is marked handled again.
					string[] strArr=actInRoute.Split(",".ToCharArray());
					//将本批回退任务的来源节点记录加入到已处理活动节点记录中
					DataHandledActivity dha=new DataHandledActivity();
					DataRow drh =null;
					for(int i=0;i<strArr.Length;i++)
					{
						drh=dha.Tables["T_E_WF_HandledActivity"].NewRow();
						drh["InstanceID"]=instance.InstanceID;
						drh["ActivityId"]=strArr[i];
						drh["HandleId"]=System.Guid.NewGuid().ToString();
						drh["WorkFlowID"]=instance.WorkFlowID;
						dha.Tables["T_E_WF_HandledActivity"].Rows.Add(drh);
					}
					//将回退到的节点加入
					drh=dha.Tables["T_E_WF_HandledActivity"].NewRow();
					drh["InstanceID"]=instance.InstanceID;
					// The activity of the returned task itself is also marked handled.
					drh["ActivityId"]=task.ActivityID;
					drh["HandleId"]=System.Guid.NewGuid().ToString();
					drh["WorkFlowID"]=instance.WorkFlowID;
					dha.Tables["T_E_WF_HandledActivity"].Rows.Add(drh);

					//重新写入转移表，首先取出回退任务的转移，然后进行添加操作
					//首先找到回退任务本身的转移记录集合
					string transInRoute=task.FinishTransitionInRollBackRoute;
					// "from|to" pairs. Each becomes a FinishTransition row with a fresh GUID as
					// TransitionID rather than the XPDL id.
					string[] strArr2=transInRoute.Split(",".ToCharArray());
					DataFinishTransition dfin=new DataFinishTransition();
					DataRow dfr =null;
					string[] tempArr=null;
					for(int i=0;i<strArr2.Length;i++)
					{
						dfr=dfin.Tables["T_E_WF_FinishTransition"].NewRow();
						tempArr=strArr2[i].Split("|".ToCharArray());
						dfr["InstanceID"]=instance.InstanceID;
						dfr["TransitionID"]=System.Guid.NewGuid().ToString();
						dfr["FromActivity"]=tempArr[0];
						dfr["EndActivity"]=tempArr[1];
						dfin.Tables["T_E_WF_FinishTransition"].Rows.Add(dfr);
					}
					// Saved in this order inside trans, after which the source activity is marked
					// current.
					dm.Deal_HandledActivity(dha);
					dm.Deal_FinishTransition(dfin);
					dm.Deal_Task(dt);
					dm.Deal_UserTask(dat);
					AfterNewTask(instance ,activity,trans);
				}


				// The table is empty when the join is not satisfied.
				return dt;
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// 功能：创建新的活动节点任务，这个方法是被引擎的命令调用的，返回被创建的节点任务。
		/// </summary>
		/// <param name="instance">流程实体</param>
		/// <param name="activity">下一步活动节点</param>
		/// <param name="trans">对应的数据库事务</param>
        /// <returns>返回创建的新任务。</returns>
		public DataTask NewTask(Instance instance, Activity activity, IDbTransaction trans)
        {
            // Creates the task or tasks for an activity about to be entered, inside trans. Start
            // activities join at once; others are checked against their incoming transitions. If
            // the join is not satisfied, an empty table is returned and nothing is written.
            // Otherwise rows are written by activity type, and automatic, CallDLL and Mail
            // activities continue at once through CheckNextTask.
            try
            {
                DataManager dm = new DataManager();
                dm.Transaction = trans;
                DataTask dt = new DataTask();
                //取得对应活动节点的定义

                string activityType = activity.GetExtendedAttributes().GetExtendedAttributeByName("ActivityType").GetValue();


                
                bool canJoin = false;
                
                //如果不是开始节点，则需要判断各个进入弧的条件
                if(activityType == TaskDefineType.Start.ToString())
                    canJoin=true;
                else
                {

				EngineConditionType conditionType=EngineConditionType.Join;
				// Incoming transitions, in XPDL order.
				ArrayList CheckTranArray=GetCondition(instance,activity,conditionType);
                
                JoinType join=GetJoinType(activity);

                //得到已经检查的转移记录
                    DataFinishTransition dst=Utility.GetInFinishTransition(instance.InstanceID,activity.GetId(),trans);

                    // Marks whether the transition being tested has a FinishTransition row,
                    // meaning its branch has arrived.
                    bool CheckedTranItem=false;
                    
                    ArrayList trueTransition = new ArrayList();

                //如果 Join类型是单分支类型
                if (join == JoinType.XOR)
                {
                    //遍历可能转移的条件，找到内存里面保存的当前任务提交到该任务的转移记录
                    for (int i = 0; i < CheckTranArray.Count; i++)
                    {
                        // XOR join: the activity is entered as soon as one arrived transition
                        // passes CheckJoinCondition; transitions without a record are ignored.
                        CheckedTranItem = false;
                        for (int j = 0; j < dst.Tables["T_E_WF_FinishTransition"].Rows.Count; j++)
                            if (((Transition)CheckTranArray[i]).GetId() == dst.Tables["T_E_WF_FinishTransition"].Rows[j]["TransitionID"].ToString())
                            { CheckedTranItem = true; break; }
                        //如果当前任务提交到该任务的转移记录 
                        if (CheckedTranItem)
                        {
                            //计算该转移的转移条件
                            canJoin = CheckJoinCondition(instance, ((Transition)CheckTranArray[i]), trans);//如果检查转移通过，则退出
                            if (canJoin)
                                {
                                    break;
                                }
                        }
                    }
                }
				//-------------如果是JoinType是汇合类型
				if (join == JoinType.AND)
				{
					// AND join: every incoming transition must be recorded and must pass. With
					// incoming T1 and T2, finishing the T1 branch leaves T2 unrecorded, so canJoin
					// is false and no task is made. Once the T2 branch finishes, both are recorded
					// and the task is created.
					canJoin = true;
					//遍历可能转移的条件
                    for (int i = 0; i < CheckTranArray.Count; i++)
                    {
                        CheckedTranItem = false;
                        for (int j = 0; j < dst.Tables["T_E_WF_FinishTransition"].Rows.Count; j++)
                            if (((Transition)CheckTranArray[i]).GetId() == dst.Tables["T_E_WF_FinishTransition"].Rows[j]["TransitionID"].ToString())
                            { CheckedTranItem = true; break; }
                        if (CheckedTranItem)
                        {
                            //计算该转移的转移条件
                            canJoin = CheckJoinCondition(instance, ((Transition)CheckTranArray[i]), trans);
                            if (canJoin == false)
                                break;
                            //退出循环条件
                        }
                        else
                        { canJoin = false; break; }//还有分支没有到达，等待
                    }
				}
                }


                //如果可以新建立当前节点
				if (canJoin)
				{
                    string defineType = activity.GetExtendedAttributes().GetExtendedAttributeByName("ActivityType").GetValue();
                    string canHangUp = activity.GetExtendedAttributes().GetExtendedAttributeByName("CanHangUp").GetValue();
                    string canTerminate = activity.GetExtendedAttributes().GetExtendedAttributeByName("CanTerminate").GetValue();
                    string canRollBack = activity.GetExtendedAttributes().GetExtendedAttributeByName("CanRollBack").GetValue();
                    string operType = activity.GetExtendedAttributes().GetExtendedAttributeByName("OperType").GetValue();
                    string canRelegateTo = activity.GetExtendedAttributes().GetExtendedAttributeByName("CanRelegateTo").GetValue();
                    string canSeeAttachment = activity.GetExtendedAttributes().GetExtendedAttributeByName("CanSeeAttachment").GetValue();
                    string canSeeDealInfo = activity.GetExtendedAttributes().GetExtendedAttributeByName("CanSeeDealInfo").GetValue();


                    string strTaskID = System.Guid.NewGuid().ToString();
                    DataRow dr = null;
                    dr = dt.Tables["T_E_WF_Task"].NewRow();
                    dr["TaskID"] = strTaskID;
                    dr["TaskName"] = activity.GetName();
                    dr["InstanceID"] = instance.InstanceID;
                    dr["ActivityId"] = activity.GetId();
                    dr["ArriveTime"] = System.DateTime.Now;
                    dr["TaskType"] = TaskType.Normal;
                    dr["TaskDefineType"] = defineType;
                    dr["CanAssignPerformer"] = (operType == "False") ? 0 : 1;
                    dr["CanHangUp"] = (canHangUp == "False") ? 0 : 1;
                    dr["CanRollBack"] = (canRollBack == "False") ? 0 : 1;
                    dr["CanStopInstance"] = (canTerminate == "False") ? 0 : 1;
                    dr["CanRelegateTo"] = (canRelegateTo == "False") ? 0 : 1;
                    dr["CanSeeAttachment"] = (canSeeAttachment == "False") ? 0 : 1;
                    dr["CanSeeDealInfo"] = (canSeeDealInfo == "False") ? 0 : 1;
                    dt.Tables["T_E_WF_Task"].Rows.Add(dr);	

					// Performers come from the XPDL definition plus the users assigned by
					// AssignNextPerfomer, read inside trans.
					ArrayList arr=GetTaskUser( instance,activity,trans);
                    Task task1 = null;
					string myMailTitle="";
					string myMailBody="";
					string needMail="";

                    FinishMode fm = null;
                    DataUserTask dat = new DataUserTask();
				//判读开始任务
					switch(defineType)
					{
						// Start: only the task row is saved, without user tasks.
						case("Start")://如果每个开始活动节点
						//为代办表加入一条记录

						dm.Deal_Task(dt);

						break;
				//---------如果是异步活动节点，获取处理人员信息----
					case("Normal"):
						//增加检查任务处理人的个数，如果大于1则作为共享任务，否则作为正常任务
                        if (arr.Count == 0)
                            ApplicationAssert.CheckCondition(true, "流程任务：【" + activity.GetName() + "】没有定义处理人，在流转前必须手工选择下一步处理人，流程流转失败！", ApplicationAssert.LineNumber);
						needMail=activity.GetExtendedAttributes().GetExtendedAttributeByName("NeedMail").GetValue();
						// Three performers, for example, give one task row typed Share and three
						// shared rows with IsApply 0; a single performer gets a plain user task.
						if (arr.Count > 1)
						{
							dr["TaskType"] = TaskType.Share;
							DataShareUserTask dsut = new DataShareUserTask();
							for (int i = 0; i < arr.Count; i++)
							{
								dr = dsut.Tables["T_E_WF_UserShareTask"].NewRow();
								dr["TaskID"] = strTaskID;
								dr["ShareUserTaskID"] = System.Guid.NewGuid().ToString();
								dr["EmployeeID"] = arr[i].ToString();
								dr["InstanceID"] = instance.InstanceID;
								dr["WorkFlowID"] = instance.WorkFlowID;
								dr["IsApply"] = 0;
								dsut.Tables["T_E_WF_UserShareTask"].Rows.Add(dr);
							}
							dm.Deal_Task(dt);
							dm.Deal_ShareUserTask(dsut);
						
						}
						else
						{
							dr =dat.Tables[0].NewRow();
							dr["TaskID"]=strTaskID;
							dr["UserTaskID"]=System.Guid.NewGuid().ToString();
							dr["EmployeeID"]=arr[0].ToString();
							dr["IsTransmit"]="0";
							dr["InstanceID"]=instance.InstanceID;
							dr["WorkFlowID"]=instance.WorkFlowID;
							dat.Tables["T_E_WF_UserTask"].Rows.Add(dr);
							dm.Deal_Task(dt);
							dm.Deal_UserTask(dat);
						}

						//提出需要发送Mail的节点，并将Mail发送出去
						if(needMail=="True")
						{
                            string tempStr ="";
                            if(arr.Count>1)
                                tempStr="共享任务";
                            else
                                tempStr = "正常任务";
							myMailTitle="待办流程事宜"+"（"+System.DateTime.Now.ToString()+"）";
                            myMailBody = "您有来自流程：" + instance.InstanceName + "中的“" + activity.GetName() + "”任务等待处理。任务类型为：" + tempStr;

							SendMail(arr,myMailTitle,myMailBody);
							
						}

						// An automatic Normal activity is finished straight away. The task is
						// wrapped with trans, and CheckNextTask moves on in the same transaction.
						fm = activity.GetFinishMode();
						//如果该任务是自动任务，则执行该任务
						if(fm.GetMode().ToString()== "SYVIZA.WorkFlow.XPDLParser.Elements.Automatic")
						{
							task1=new Task(dt.Tables["T_E_WF_Task"].Rows[0], trans);
							CheckNextTask(instance,task1,trans);
						}

						break;
				//-----------如果是CallDLL活动节点简单掠过这类节点-----
					case("CallDLL"):
						//获取该活动节点的WFT_ActualParameter实体表执行转换，然后在调用DLL												
						ArrayList arrActualParamValue=GetActualParamValue(instance,activity);
						// CallDLL: the actual parameters are resolved, the configured assembly is
						// loaded, and the named public method is invoked with them; the step then
						// moves on at once.
						object[] myArr=new object[arrActualParamValue.Count];
						for(int i=0;i<arrActualParamValue.Count;i++)
							myArr[i]=arrActualParamValue[i];
						string filePath=ApplicationConfiguration.WorkFlowDllPath;
						string fileName =activity.GetExtendedAttributes().GetExtendedAttributeByName("DefineType").GetNodeByName("DllInfo").GetAttribute("FileName");
						string className =activity.GetExtendedAttributes().GetExtendedAttributeByName("DefineType").GetNodeByName("DllInfo").GetAttribute("ClassName");
						string methodName =activity.GetExtendedAttributes().GetExtendedAttributeByName("DefineType").GetNodeByName("DllInfo").GetAttribute("MethodName");
		
						// The file is resolved under WorkFlowDllPath.
						Assembly clsAssembly=Assembly.LoadFile(System.IO.Path.Combine(filePath,fileName));
						
						BindingFlags infoFlags= BindingFlags.Instance|BindingFlags.Static|BindingFlags.Public;

						// The type name is matched ignoring case; a type that is not found gives
						// null.
						object instanceObject = clsAssembly.CreateInstance(className,true,infoFlags,null,null,null,null);

						// Looks up a public instance or static method by name; several overloads
						// with that name make GetMethod throw AmbiguousMatchException.
						MethodInfo clsType = instanceObject.GetType().GetMethod(methodName,infoFlags);

						// The argument count must match the method's parameters. Values are passed
						// as GetActualParamValue returns them, mostly strings, and a mismatch
						// throws TargetParameterCountException or ArgumentException.
						clsType.Invoke(instanceObject,myArr);

						dm.Deal_Task(dt);
						// dr is still the task row here, because CallDLL adds no user tasks.
						task1=new Task(dr, trans);
						CheckNextTask(instance,task1,trans);

						break;
				//------------如果是Mail活动节点
					case("Mail"):
						// Mail: the performers receive the title and body defined in XPDL, then
						// the step continues. The successor step runs before this task row is
						// saved, both inside trans.
						if(arr.Count==0)
							ApplicationAssert.CheckCondition(true,"流程任务：【"+activity.GetName()+"】没有定义处理人，流程流转失败！",ApplicationAssert.LineNumber);
		
						myMailTitle=activity.GetExtendedAttributes().GetExtendedAttributeByName("DefineType").GetNodeByName("MailInfo").GetAttribute("MailTitle");
                        myMailBody = activity.GetExtendedAttributes().GetExtendedAttributeByName("DefineType").GetNodeByName("MailInfo").GetAttribute("MailBody");
						SendMail(arr,myMailTitle,myMailBody);
						task1=new Task(dr);
						CheckNextTask(instance,task1,trans);
						dm.Deal_Task(dt);
						break;
				//-----------如果是会签活动节点，获取处理人员信息----
					case("Sign"):
						
						//为了重复创建奔23已经创建的节点所建立的签批记录，签批记录直接从流程定义中获取，而不是从实体数据库中获取
					 if(arr.Count==0)
						 ApplicationAssert.CheckCondition(true,"流程任务：【"+activity.GetName()+"】没有定义处理人，在流转前必须手工选择下一步处理人，流程流转失败！",ApplicationAssert.LineNumber);
						//删除会签头记录表中可能已经有的记录
						DataTaskDealInfo dtdi = Utility.GetTaskDealInfo(instance.InstanceID, activity.GetId(),trans);
						// Clears earlier votes on this activity, so when a countersign is entered
						// again the counts in CheckNextTask start from zero.
						for (int x = 0; x < dtdi.Tables["T_E_WF_UserDealInfo"].Rows.Count; x++)
							dtdi.Tables["T_E_WF_UserDealInfo"].Rows[x].Delete();


						//否则作为会签任务
						dr["TaskType"]=TaskType.Sign;
						// The first signer uses the task row made above, retyped as Sign; each
						// further signer gets a new Sign task row, and every signer gets one user
						// task row. Three signers give three task rows and three user task rows,
						// which CheckNextTask counts as pending.
						needMail=activity.GetExtendedAttributes().GetExtendedAttributeByName("NeedMail").GetValue();
						if(needMail=="True")
						{
							string tempStr="会签任务";
							myMailTitle="待办流程事宜"+"（"+System.DateTime.Now.ToString()+"）";
							myMailBody="您有来自流程："+instance.InstanceName+"中的“"+activity.GetName()+"”任务等待处理。任务类型为："+tempStr;
							SendMail(arr,myMailTitle,myMailBody);
							
						}

						dr=dat.Tables["T_E_WF_UserTask"].NewRow();
						dr["TaskID"]=strTaskID;
						dr["UserTaskID"]=System.Guid.NewGuid().ToString();
						dr["EmployeeID"]=arr[0].ToString();
						dr["IsTransmit"]="0";
						dr["InstanceID"]=instance.InstanceID;
						dr["WorkFlowID"]=instance.WorkFlowID;
						dat.Tables["T_E_WF_UserTask"].Rows.Add(dr);

						for(int i=1;i<arr.Count;i++)
						{
							strTaskID=System.Guid.NewGuid().ToString();
							dr=dt.Tables["T_E_WF_Task"].NewRow();
							dr["TaskID"]=strTaskID;
							dr["TaskName"]=activity.GetName();
							dr["InstanceID"]=instance.InstanceID;
							dr["ActivityId"]=activity.GetId();
							dr["ArriveTime"]=System.DateTime.Now;
							dr["TaskType"]=TaskType.Sign;
							dr["TaskDefineType"]=defineType;
							dr["CanAssignPerformer"]=(operType=="False")?0:1;
							dr["CanHangUp"]=(canHangUp=="False")?0:1;
							dr["CanRollBack"]=(canRollBack=="False")?0:1;
							dr["CanStopInstance"]=(canTerminate=="False")?0:1;
							dr["CanRelegateTo"]=(canRelegateTo=="False")?0:1;
							dr["CanSeeAttachment"]=(canSeeAttachment=="False")?0:1;
							dr["CanSeeDealInfo"]=(canSeeDealInfo=="False")?0:1;
							dt.Tables["T_E_WF_Task"].Rows.Add(dr);
							
							dr=dat.Tables["T_E_WF_UserTask"].NewRow();
							dr["TaskID"]=strTaskID;
							dr["UserTaskID"]=System.Guid.NewGuid().ToString();
							dr["EmployeeID"]=arr[i].ToString();
							dr["IsTransmit"]="0";
							dr["InstanceID"]=instance.InstanceID;
							dr["WorkFlowID"]=instance.WorkFlowID;
							dat.Tables["T_E_WF_UserTask"].Rows.Add(dr);
						}
						dm.Deal_Task(dt);
						// The vote deletions are saved together with the new tasks.
						dm.Deal_TaskDealInfo(dtdi);
						dm.Deal_UserTask(dat);

						break;
				//-------------如果是结束节点---------
					case("End"):
			
						// End: saves the task, stamps EndTime, clears all runtime rows through
						// BeforEndInstance, and then closes the application data.
						dm.Deal_Task(dt);

                        DataInstance di = Utility.GetInstanceData(instance.InstanceID);
                        di.Tables["T_E_WF_Instance"].Rows[0]["EndTime"] = System.DateTime.Now.ToString();
                        dm.Deal_Instance(di);
						
						//执行工作流结束前的核心处理函数
						BeforEndInstance(instance.InstanceID,trans);

						Utility.EndInstanceAppData(instance.InstanceID,trans);

						break;
						
				}//判断结束大括号
            }

                // Empty when the join was not satisfied.
                return dt;
            }
            catch (Exception ex)
            {
                ApplicationAssert.CheckCondition(true, "创建流程" + instance.InstanceName + "的" + activity.GetName() + "任务时发生错误！错误信息：" + ex.Message, ApplicationAssert.LineNumber);
                return null;
            }
        }


        /// <summary>
        /// 功能：创建新的活动节点任务，这个方法是被引擎的命令调用的，返回被创建的节点任务。【自行建立事务】
        /// </summary>
        /// <param name="instance">流程实体</param>
        /// <param name="activity">下一步活动节点</param>
        /// <returns>返回创建的新任务。</returns>
        public DataTask NewTask(Instance instance, Activity activity)
        {
            // Opens its own transaction around the transactional NewTask and commits. On an
            // exception it rolls back and rethrows.
            IDbConnection connection = DAC.CreateConnection(ApplicationConfiguration.ConnectionString);
            connection.Open();//建立数据连接
            IDbTransaction trans = connection.BeginTransaction();
			try
			{
				DataTask dtask=NewTask(instance, activity,trans);
				trans.Commit();
				return dtask;
			}
			catch
			{
				trans.Rollback();
				throw;
			}
			finally
			{
				connection.Close();
			}
		}

        /// <summary>
        /// 功能：创建Otherwise或异常分支的活动节点任务，返回被创建的节点任务。
        /// </summary>
        /// <param name="instance">流程实体</param>
        /// <param name="activity">下一步活动节点</param>
        /// <param name="trans">对应的数据库事务</param>
        /// <returns>返回创建的新任务。</returns>
        public DataTask New_OtherWise_Exception_Task(Instance instance, Activity activity, IDbTransaction trans)
        {
            // Creates a task for an Otherwise or Exception target inside trans. Unlike NewTask, it
            // performs no join check and takes performers only from the XPDL definition. The
            // per-type handling otherwise matches NewTask, except that Sign does not clear earlier
            // votes.
            try
            {
                DataManager dm = new DataManager();
                dm.Transaction = trans;
                DataTask dt = new DataTask();
                //取得对应活动节点的定义
                string defineType = activity.GetExtendedAttributes().GetExtendedAttributeByName("ActivityType").GetValue();
                string canHangUp = activity.GetExtendedAttributes().GetExtendedAttributeByName("CanHangUp").GetValue();
                string canTerminate = activity.GetExtendedAttributes().GetExtendedAttributeByName("CanTerminate").GetValue();
                string canRollBack = activity.GetExtendedAttributes().GetExtendedAttributeByName("CanRollBack").GetValue();
                string operType = activity.GetExtendedAttributes().GetExtendedAttributeByName("OperType").GetValue();
                string canRelegateTo = activity.GetExtendedAttributes().GetExtendedAttributeByName("CanRelegateTo").GetValue();
                string canSeeAttachment = activity.GetExtendedAttributes().GetExtendedAttributeByName("CanSeeAttachment").GetValue();
                string canSeeDealInfo = activity.GetExtendedAttributes().GetExtendedAttributeByName("CanSeeDealInfo").GetValue();


                string strTaskID = System.Guid.NewGuid().ToString();
                DataRow dr = null;
                dr = dt.Tables["T_E_WF_Task"].NewRow();
                dr["TaskID"] = strTaskID;
                dr["TaskName"] = activity.GetName();
                dr["InstanceID"] = instance.InstanceID;
                dr["ActivityId"] = activity.GetId();
                dr["ArriveTime"] = System.DateTime.Now;
                dr["TaskType"] = TaskType.Normal;
                dr["TaskDefineType"] = defineType;
                dr["CanAssignPerformer"] = (operType == "False") ? 0 : 1;
                dr["CanHangUp"] = (canHangUp == "False") ? 0 : 1;
                dr["CanRollBack"] = (canRollBack == "False") ? 0 : 1;
                dr["CanStopInstance"] = (canTerminate == "False") ? 0 : 1;
                dr["CanRelegateTo"] = (canRelegateTo == "False") ? 0 : 1;
                dr["CanSeeAttachment"] = (canSeeAttachment == "False") ? 0 : 1;
                dr["CanSeeDealInfo"] = (canSeeDealInfo == "False") ? 0 : 1;
                dt.Tables["T_E_WF_Task"].Rows.Add(dr);

                // End activities need no performers; any other type without one is reported as an
                // error.
                ArrayList arr = Get_OtherWise_Exception_TaskUser(instance, activity);
                //如果处理人个数不对，则抛出异常（结束节点没有处理人）
                if (arr.Count == 0 && defineType != "End")
                    ApplicationAssert.CheckCondition(true, "流程任务：【" + activity.GetName() + "】没有定义处理人，流程流转失败！", ApplicationAssert.LineNumber);

                Task task1 = null;
                string myMailTitle = "";
                string myMailBody = "";
                string needMail = "";

                FinishMode fm = null;
                DataUserTask dat = new DataUserTask();
                //判读开始任务
                switch (defineType)
                {
                    case ("Start")://如果每个开始活动节点
						//为代办表加入一条记录
						dm.Deal_Task(dt);
						break;
                    //---------如果是异步活动节点，获取处理人员信息----
                    case ("Normal"):
                        needMail = activity.GetExtendedAttributes().GetExtendedAttributeByName("NeedMail").GetValue();
                        if (arr.Count > 1)
                        {
                            dr["TaskType"] = TaskType.Share;
                            DataShareUserTask dsut = new DataShareUserTask();
                            for (int i = 0; i < arr.Count; i++)
                            {
                                dr = dsut.Tables["T_E_WF_UserShareTask"].NewRow();
                                dr["TaskID"] = strTaskID;
                                dr["ShareUserTaskID"] = System.Guid.NewGuid().ToString();
                                dr["EmployeeID"] = arr[i].ToString();
                                dr["InstanceID"] = instance.InstanceID;
                                dr["WorkFlowID"] = instance.WorkFlowID;
                                dr["IsApply"] = 0;
                                dsut.Tables["T_E_WF_UserShareTask"].Rows.Add(dr);
                            }
                            dm.Deal_Task(dt);
                            dm.Deal_ShareUserTask(dsut);

                        }
                        else
                        {
                            dr = dat.Tables[0].NewRow();
                            dr["TaskID"] = strTaskID;
                            dr["UserTaskID"] = System.Guid.NewGuid().ToString();
                            dr["EmployeeID"] = arr[0].ToString();
                            dr["IsTransmit"] = "0";
                            dr["InstanceID"] = instance.InstanceID;
                            dr["WorkFlowID"] = instance.WorkFlowID;
                            dat.Tables["T_E_WF_UserTask"].Rows.Add(dr);
                            dm.Deal_Task(dt);
                            dm.Deal_UserTask(dat);
                        }

                        //提出需要发送Mail的节点，并将Mail发送出去
                        if (needMail == "True")
                        {
                            string tempStr = "";
                            if (arr.Count > 1)
                                tempStr = "共享任务";
                            else
                                tempStr = "正常任务";
                            myMailTitle = "待办流程事宜" + "（" + System.DateTime.Now.ToString() + "）";
                            myMailBody = "您有来自流程：" + instance.InstanceName + "中的“" + activity.GetName() + "”任务等待处理。任务类型为：" + tempStr;
                            SendMail(arr, myMailTitle, myMailBody);

                        }

                        fm = activity.GetFinishMode();
                        //如果该任务是自动任务，则执行该任务
                        if (fm.GetMode().ToString() == "SYVIZA.WorkFlow.XPDLParser.Elements.Automatic")
                        {
                            // The task is wrapped without trans, but CheckNextTask still receives
                            // trans.
                            task1 = new Task(dt.Tables["T_E_WF_Task"].Rows[0]);
                            CheckNextTask(instance, task1, trans);
                        }
                       

                        break;
                    //-----------如果是CallDLL活动节点简单掠过这类节点-----
                    case ("CallDLL"):
                        //获取该活动节点的WFT_ActualParameter实体表执行转换，然后在调用DLL												
                        ArrayList arrActualParamValue = GetActualParamValue(instance, activity);
                        object[] myArr = new object[arrActualParamValue.Count];
                        for (int i = 0; i < arrActualParamValue.Count; i++)
                            myArr[i] = arrActualParamValue[i];
                        string filePath = ApplicationConfiguration.WorkFlowDllPath;
                        string fileName = activity.GetExtendedAttributes().GetExtendedAttributeByName("DefineType").GetNodeByName("DllInfo").GetAttribute("FileName");
                        string className = activity.GetExtendedAttributes().GetExtendedAttributeByName("DefineType").GetNodeByName("DllInfo").GetAttribute("ClassName");
                        string methodName = activity.GetExtendedAttributes().GetExtendedAttributeByName("DefineType").GetNodeByName("DllInfo").GetAttribute("MethodName");

                        Assembly clsAssembly = Assembly.LoadFile(System.IO.Path.Combine(filePath, fileName));

                        BindingFlags infoFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public;

                        object instanceObject = clsAssembly.CreateInstance(className, true, infoFlags, null, null, null, null);

                        Type clsType = instanceObject.GetType();
                        MethodInfo method = clsType.GetMethod(methodName, infoFlags);
                        method.Invoke(instanceObject, myArr);
                        dm.Deal_Task(dt);
						task1=new Task(dr);
						CheckNextTask(instance,task1,trans);
                        break;
                    //------------如果是Mail活动节点
                    case ("Mail"):
                        myMailTitle = activity.GetExtendedAttributes().GetExtendedAttributeByName("DefineType").GetNodeByName("MailInfo").GetAttribute("MailTitle");
                        myMailBody = activity.GetExtendedAttributes().GetExtendedAttributeByName("DefineType").GetNodeByName("MailInfo").GetAttribute("MailBody");
                        SendMail(arr, myMailTitle, myMailBody);
                        // Mail: the successor step runs before this task row is saved.
                        task1 = new Task(dr);
                        CheckNextTask(instance, task1, trans);
                        dm.Deal_Task(dt);
                        break;
                    //-----------如果是会签活动节点，获取处理人员信息----
                    case ("Sign"):
                        // Countersign: one Sign task and one user task per performer, as in
                        // NewTask.
                        dr["TaskType"] = TaskType.Sign;
                        needMail = activity.GetExtendedAttributes().GetExtendedAttributeByName("NeedMail").GetValue();
                        if (needMail == "True")
                        {
                            string tempStr = "会签任务";
                            myMailTitle = "待办流程事宜" + "（" + System.DateTime.Now.ToString() + "）";
                            myMailBody = "您有来自流程：" + instance.InstanceName + "中的“" + activity.GetName() + "”任务等待处理。任务类型为：" + tempStr;
                            SendMail(arr, myMailTitle, myMailBody);

                        }

                        dr = dat.Tables["T_E_WF_UserTask"].NewRow();
                        dr["TaskID"] = strTaskID;
                        dr["UserTaskID"] = System.Guid.NewGuid().ToString();
                        dr["EmployeeID"] = arr[0].ToString();
                        dr["IsTransmit"] = "0";
                        dr["InstanceID"] = instance.InstanceID;
                        dr["WorkFlowID"] = instance.WorkFlowID;
                        dat.Tables["T_E_WF_UserTask"].Rows.Add(dr);

                        for (int i = 1; i < arr.Count; i++)
                        {
                            strTaskID = System.Guid.NewGuid().ToString();
                            dr = dt.Tables["T_E_WF_Task"].NewRow();
                            dr["TaskID"] = strTaskID;
                            dr["TaskName"] = activity.GetName();
                            dr["InstanceID"] = instance.InstanceID;
                            dr["ActivityId"] = activity.GetId();
                            dr["ArriveTime"] = System.DateTime.Now;
                            dr["TaskType"] = TaskType.Sign;
                            dr["TaskDefineType"] = defineType;
                            dr["CanAssignPerformer"] = (operType == "False") ? 0 : 1;
                            dr["CanHangUp"] = (canHangUp == "False") ? 0 : 1;
                            dr["CanRollBack"] = (canRollBack == "False") ? 0 : 1;
                            dr["CanStopInstance"] = (canTerminate == "False") ? 0 : 1;
                            dr["CanRelegateTo"] = (canRelegateTo == "False") ? 0 : 1;
                            dr["CanSeeAttachment"] = (canSeeAttachment == "False") ? 0 : 1;
                            dr["CanSeeDealInfo"] = (canSeeDealInfo == "False") ? 0 : 1;
                            dt.Tables["T_E_WF_Task"].Rows.Add(dr);

                            dr = dat.Tables["T_E_WF_UserTask"].NewRow();
                            dr["TaskID"] = strTaskID;
                            dr["UserTaskID"] = System.Guid.NewGuid().ToString();
                            dr["EmployeeID"] = arr[i].ToString();
                            dr["IsTransmit"] = "0";
                            dr["InstanceID"] = instance.InstanceID;
                            dr["WorkFlowID"] = instance.WorkFlowID;
                            dat.Tables["T_E_WF_UserTask"].Rows.Add(dr);
                        }
                        dm.Deal_Task(dt);
                        dm.Deal_UserTask(dat);
                        fm = activity.GetFinishMode();
                        if (fm.ToString() == "AutoMatic")//如果要自动完成执行
                        {
                            // When auto completion applies, the last signer's task row is used to
                            // move on.
                            task1 = new Task(dt.Tables["T_E_WF_Task"].Rows[dt.Tables["T_E_WF_Task"].Rows.Count - 1]);
                            CheckNextTask(instance, task1, trans);
                        }
                        break;
                    //-------------如果是End节点---------
                    case ("End"):
                        // End: the same closing steps as in NewTask.
                        dm.Deal_Task(dt);
                        DataInstance di = Utility.GetInstanceData(instance.InstanceID);
                        di.Tables["T_E_WF_Instance"].Rows[0]["EndTime"] = System.DateTime.Now.ToString();
                        dm.Deal_Instance(di);

                        //执行工作流结束前的核心处理函数
                        BeforEndInstance(instance.InstanceID, trans);

                        Utility.EndInstanceAppData(instance.InstanceID, trans);

                        break;

                }//判断结束大括号

                return dt;
            }
            catch (Exception ex)
            {
                ApplicationAssert.CheckCondition(true, "创建流程" + instance.InstanceName + "的" + activity.GetName() + "任务时发生错误！错误信息：" + ex.Message, ApplicationAssert.LineNumber);
                return null;
            }
        }

        /// <summary>
		/// 该方法在流程实例结束前将流程实例数据中的涉及任务与节点的信息删除掉。
		/// </summary>
		/// <param name="instanceID">流程实例ID</param>
		/// <param name="trans">对应的数据库事务</param>
		private void BeforEndInstance(string instanceID,IDbTransaction trans)
		{
			// Deletes every runtime row of the instance: user tasks, shared tasks, finish
			// transitions, and handled and current activities. Task rows and the instance row
			// stay. Used both when an instance reaches End and when it is terminated.
			DataUserTask dut=Utility.GetAllUserTask(instanceID,trans);
			DataShareUserTask dsut=Utility.GetAllShareUserTask(instanceID,trans);
			for(int i=0;i<dut.Tables["T_E_WF_UserTask"].Rows.Count;i++)
				dut.Tables["T_E_WF_UserTask"].Rows[i].Delete();

			for(int i=0;i<dsut.Tables["T_E_WF_UserShareTask"].Rows.Count;i++)
				dsut.Tables["T_E_WF_UserShareTask"].Rows[i].Delete();


			DataHandledActivity dha=Utility.GetAllHandledActivity(instanceID,trans);
			for(int i=0;i<dha.Tables["T_E_WF_HandledActivity"].Rows.Count;i++)
				dha.Tables["T_E_WF_HandledActivity"].Rows[i].Delete();

			DataCurrentActivity dca=Utility.GetAllCurrentActivity(instanceID,trans);
			for(int i=0;i<dca.Tables["T_E_WF_CurrentActivity"].Rows.Count;i++)
				dca.Tables["T_E_WF_CurrentActivity"].Rows[i].Delete();

			DataFinishTransition dft=Utility.GetFinishTransition(instanceID,trans);
			for(int i=0;i<dft.Tables["T_E_WF_FinishTransition"].Rows.Count;i++)
				dft.Tables["T_E_WF_FinishTransition"].Rows[i].Delete();

			//提交关于工作流实例记录
			DataManager dm = new DataManager();
			dm.Transaction = trans;
			// Saved inside trans, in this order.
			dm.Deal_UserTask(dut);
			dm.Deal_ShareUserTask(dsut);
			dm.Deal_FinishTransition(dft);
			dm.Deal_HandledActivity(dha);
			dm.Deal_CurrentActivity(dca);
			
		}

        /// <summary>
        /// 功能：获取工作流中某个节点执行者。
        /// </summary>
        /// <param name="activity">目标活动节点</param>
        /// <returns>返回执行者集合。</returns>
        public ArrayList GetStartWorkFlowUser(Activity activity)
        {
          
            // Performers of an activity from its XPDL definition alone, used by CanStartWorkFlow.
            // There is no creator shortcut: "1|1" has type 1, which no case handles, so the list
            // is empty.
            ArrayList nameArr = new ArrayList();
            //这是判断不是开始任务的处理循环边框
                string performer = activity.GetPerformer();
                string performerType = "";
                string performerValue = "";

                //如果执行者类型不是What You See Is What You Get
                string[] performerDef = performer.Split("|".ToCharArray());
                performerType = performerDef[0];
                performerValue = performerDef[1];
                string[] myPerformer = performerValue.Split(",".ToCharArray());

                //解析执行者中的人列表
                ArrayList arr = new ArrayList();
                switch (performerType)
                {
                    case ("2")://如果是人员类型，则直接显示执行者集合中的那些人
                        for (int i = 0; i < myPerformer.Length; i++)
                            if (myPerformer[i] != "")
                                nameArr.Add(myPerformer[i]);
                        break;
                    case ("3")://如果是部门类型，则将每个部门的操作员显示出来
                        arr = Utility.GetDeptUser(myPerformer);
                        for (int i = 0; i < arr.Count; i++)
                            if (arr[i].ToString() != "")
                                nameArr.Add(arr[i]);
                        //操作员遍历
                        break;
                    case ("4")://如果是角色类型，则将属于该角色的操作员显示出来
                        arr = Utility.GetRoleUser(myPerformer);
                        for (int i = 0; i < arr.Count; i++)
                            if (arr[i].ToString() != "")
                                nameArr.Add(arr[i]);
                        break;
                }//操作员遍历
           

                return nameArr;
        }

        #region CanStartWorkFlow2006-01-12
        /// <summary>
        /// 功能：判断某个操作员是否可以启动某个流程。
        /// </summary>
        /// <param name="XPDL">XPDL定义字符串，作为入口参数，是该业务系统在启动该工作流时已经将XPDL定义的字符串读取过来的结果，
        /// 这样可以获得更快的响应速度</param>
        /// <param name="employeeID">操作员guid号</param>
        /// <param name="workFlowProcessID">流程ID</param>
        /// <returns></returns>
        public bool CanStartWorkFlow(string XPDL, string employeeID, string workFlowProcessID)
        {
            //将工作流开始的人员找出来，如果不配置开始任务的人员的话，工作流将不能启动，该方法与LaunchWorkFlow方法功能相似，但不启动流程
            Node XPDLNode = NodeFactory.CreateNodeFromText(XPDL);
            // True when employeeID is among the performers of the first Start activity. The XPDL
            // is parsed from the given text, so no instance tables are touched. No Start activity,
            // or one without performers, gives false.
            Package package = new Package(XPDLNode);

            IList arr = package.GetWorkflowProcesses().GetWorkflowProcessById(workFlowProcessID).GetActivities().GetActivities();
            Activity act = null;
            ArrayList nameArr = new ArrayList();
            bool flag = false;
            //取得唯一的一个开始任务的参与者，并判断该参与者是否是其中的一个人。
            for (int i = 0; i < arr.Count; i++)
            {
                act = (Activity)arr[i];
                if (act.GetExtendedAttributes().GetExtendedAttributeByName("ActivityType").GetValue() == TaskDefineType.Start.ToString())
                {
                    nameArr = GetStartWorkFlowUser(act);
                    break;
                }
            }
            if (nameArr.Count == 0)
                return false;
            else
            {
                for (int i = 0; i < nameArr.Count; i++)
                {
                    // Exact, case-sensitive comparison.
                    if (nameArr[i].ToString() == employeeID)
                    {
                        flag = true;
                        break;
                    }
                }
                return flag;
            }
        }
                
        #endregion

        #region AssignUserTask(将任务委托给他人处理方法)2006-01-12

        /// <summary>
        /// 功能：将任务委托给他人处理方法
        /// </summary>
        /// <param name="instanceID">流程实例ID</param>
        /// <param name="workFlowID">工作流ID</param>
        /// <param name="taskID">任务ID</param>
        /// <param name="employeeID">当前处理人账户ID</param>
        /// <param name="toEmployeeID">被委托人账号ID</param>
        /// <returns>返回被委托的任务</returns>
        public DataUserTask AssignUserTask(string instanceID, string workFlowID, string taskID, string employeeID, string toEmployeeID)
        {
            // Delegates a task: every user task row of employeeID on taskID is removed, a row for
            // toEmployeeID is added, and the change is saved without a transaction. The delegate
            // is added even when employeeID had no row. Returns the DataSet, including the deleted
            // rows.
            DataUserTask dut = new DataUserTask();

            dut = Utility.GetUserTask(taskID);
            DataRow dr = null;

            #region 将原有待办任务信息修改

            for (int i = 0; i < dut.Tables["T_E_WF_UserTask"].Rows.Count; i++)
            {
                dr = dut.Tables["T_E_WF_UserTask"].Rows[i];
                if (dr["EmployeeID"].ToString() == employeeID)
                    dr.Delete(); //删除当前处理人的待办任务
            }
            #endregion

            #region 将修改后的用户待办任务表中加入被委托人用户信息
             dr = dut.Tables["T_E_WF_UserTask"].NewRow();
            dr["UserTaskID"] = System.Guid.NewGuid().ToString();
            dr["TaskID"] = taskID;
            dr["EmployeeID"] = toEmployeeID;
            dr["InstanceID"] = instanceID;
            dr["WorkFlowID"] = workFlowID;
            dr["IsTransmit"] = "0";
            dut.Tables["T_E_WF_UserTask"].Rows.Add(dr);
            #endregion

            DataManager dm = new DataManager();
            // A false result is reported through ApplicationAssert.
            if(!dm.Deal_UserTask(dut))
               ApplicationAssert.CheckCondition(true,"在将任务委托给他人时发生错误！",ApplicationAssert.LineNumber);

            return dut;
        }

        #endregion

        #region AssignNextPerfomer(给其后续节点指定执行者)2006-01-13

        /// <summary>
        /// 功能： 给其后续节点指定执行者
        /// 流程任务可以在任务处理页面选择人员，以便直接给后续节点指定处理人
        /// </summary>
        /// <param name="instance">流程实体</param>
        /// <param name="activityID">活动节点ID</param>
        /// <param name="employeeArr">员工编号数组</param>
        /// <param name="trans">DataBase事务处理对象</param>
        /// <returns>返回新指定的处理人记录</returns>
        public DataDealUser AssignNextPerfomer(Instance instance, string activityID, IDbTransaction trans, params string[] employeeArr)
        {
            //获得当前节点实体
            Activity act = GetActivityByID(instance,activityID);
            //获得已经走过来的后续节点集合
            ArrayList nextActList = GetNextActivity(instance, act);

            // Replaces the assigned performers of every direct successor of the activity, whether
            // or not its transition will be taken. Existing T_E_WF_DealUser rows are merged into
            // newDdu and marked deleted, and dduTrans gets one new row per employee per successor.
            // Two successors and two employees give four rows, which GetTaskUser and NewTask later
            // read.
            DataDealUser newDdu = new DataDealUser();
            DataDealUser tempDdu = null;
            DataDealUser dduTrans = new DataDealUser();
            DataRow dr = null;

            Activity tempAct = null;
            for (int i = 0; i < nextActList.Count; i++)
            { 
                tempAct = (Activity)nextActList[i];
                //找到已经指定的后续节点人员，将该记录添加到原表中，并且删除修改的记录
                tempDdu = Utility.GetTaskDealUser(instance.InstanceID, tempAct.GetId(),trans);
                newDdu.Merge(tempDdu);

                #region 将新建的处理人员集合加入执行者表
                for (int j = 0; j < employeeArr.Length; j++)
                {
                    dr = dduTrans.Tables["T_E_WF_DealUser"].NewRow();
                    dr["ActivityID"] = tempAct.GetId();
                    dr["InstanceID"] = instance.InstanceID;
                    dr["EmployeeID"] = employeeArr[j];
                    dduTrans.Tables["T_E_WF_DealUser"].Rows.Add(dr);
                }
                #endregion
            }
            for (int i = 0; i < newDdu.Tables["T_E_WF_DealUser"].Rows.Count; i++)
            {
                newDdu.Tables["T_E_WF_DealUser"].Rows[i].Delete();
            }
            DataManager dm = new DataManager();
            dm.Transaction = trans;
            try
            {
                // Deletions are saved before insertions, inside trans.
                dm.Deal_DealUser(newDdu);
                dm.Deal_DealUser(dduTrans);
                return dduTrans;
            }
            catch(Exception ex)
            {
                // Failures are reported through ApplicationAssert.
                ApplicationAssert.CheckCondition(true, "在给流程任务【" + act.GetName() + "】指定后续节点处理人发生错误！错误信息：" + ex.Message, ApplicationAssert.LineNumber);
                return null;
            }
        }
        #endregion

        #region 工具类方法

        /// <summary>
        /// 功能：获取指定任务的所有直接前继活动节点。在从用户任务表中获取了某用户的待办事宜对应的定义后，则可以继续获取该任务的所有直接前继活动节点的集合。
        /// </summary>
        /// <param name="instance">流程实体</param>
        /// <param name="task">目标任务</param>
        /// <returns>返回直接前继活动节点集合。</returns>
        public ArrayList GetPreActivity(Instance instance, Task task) 
        {

            // Direct predecessors: the source activity of every incoming transition, one entry per
            // transition, so an activity with two transitions into this one appears twice.
            Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(instance.XPDL);
            Package package = new Package(XPDLNode);

            ArrayList conditionArray = new ArrayList();
            conditionArray = GetCondition(instance, task, EngineConditionType.Join);

            ArrayList resultArray = new ArrayList();
            string tempStr = "";
            Activity tempActivity = null;
            for (int i = 0; i < conditionArray.Count; i++)
            {
                tempStr = ((Transition)conditionArray[i]).GetFrom();
                tempActivity = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(tempStr);
                resultArray.Add(tempActivity);
            }
            return resultArray;
        }
        /// <summary>
        /// 功能：获取指定活动节点的所有直接前继活动节点。在从用户任务表中获取了某用户的待办事宜对应的定义后，则可以继续获取该任务的所有直接前继活动节点的集合。
        /// </summary>
        /// <param name="instance">流程实体</param>
        /// <param name="activity">目标活动节点</param>
        /// <returns>返回直接前继活动节点集合。</returns>
        public ArrayList GetPreActivity(Instance instance, Activity activity)
        {

            // Same lookup, starting from an activity.
            Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(instance.XPDL);
            Package package = new Package(XPDLNode);

            ArrayList conditionArray = new ArrayList();
            conditionArray = GetCondition(instance, activity, EngineConditionType.Join);

            ArrayList resultArray = new ArrayList();
            string tempStr = "";
            Activity tempActivity = null;
            for (int i = 0; i < conditionArray.Count; i++)
            {
                tempStr = ((Transition)conditionArray[i]).GetFrom();
                tempActivity = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(tempStr);
                resultArray.Add(tempActivity);
            }
            return resultArray;
        }
        /// <summary>
        /// 功能：获取指定任务的所有直接紧后活动节点。
        /// </summary>
        /// <param name="instance">流程实体</param>
        /// <param name="task">目标任务</param>
        /// <returns>返回直接紧后活动节点集合。</returns>
        public ArrayList GetNextActivity(Instance instance, Task task)
        {
            // Direct successors: the target of every outgoing transition, one entry per
            // transition.
            Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(instance.XPDL);
            Package package = new Package(XPDLNode);

            ArrayList conditionArray = new ArrayList();
            EngineConditionType condition = EngineConditionType.Split;
            conditionArray = GetCondition(instance, task, condition);

            ArrayList resultArray = new ArrayList();
            string tempStr = "";
            Activity tempActivity = null;
            for (int i = 0; i < conditionArray.Count; i++)
            {
                tempStr = ((Transition)conditionArray[i]).GetTo();
                tempActivity = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(tempStr);
                resultArray.Add(tempActivity);
            }
            return resultArray;
        }
        /// <summary>
        /// 功能：获取指定节点的所有直接紧后活动节点。
        /// </summary>
        /// <param name="instance">流程实体</param>
        /// <param name="activity">目标活动节点</param>
        /// <returns>返回直接紧后活动节点集合。</returns>
        public ArrayList GetNextActivity(Instance instance, Activity activity)
        {
            Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(instance.XPDL);
            Package package = new Package(XPDLNode);

            ArrayList conditionArray = new ArrayList();
            EngineConditionType condition=EngineConditionType.Split;
            conditionArray = GetCondition(instance, activity, condition);

            ArrayList resultArray = new ArrayList();
            string tempStr = "";
            Activity tempActivity = null;
            for (int i = 0; i < conditionArray.Count; i++)
            {
                tempStr = ((Transition)conditionArray[i]).GetTo();
                tempActivity = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(tempStr);
                resultArray.Add(tempActivity);
            }
            return resultArray;
        }

        /// <summary>
        /// 功能：获取从指定活动节点出发能直接或间接到达的所有的节点集合。
        /// </summary>
        /// <param name="instance">流程实体</param>
        /// <param name="activity">目标活动节点</param>
        #region GetAllActivitySith
        private void GetAllActivitySithInternal(Instance instance, Activity activity)
        {
            //使用tempList可以有效的将循环依赖的过程消除，以防止出现死循环。

            if(activity.GetExtendedAttributes().GetExtendedAttributeByName("ActivityType").GetValue()!="End")
            {
            // Depth-first walk over outgoing transitions. End activities are recorded when reached
            // but not expanded, and tempList doubles as the visited set so loops terminate. From
            // A, with A→B→C(End) and A→D→B, the walk records B, C, then D.
            Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(instance.XPDL);
            Package package = new Package(XPDLNode);

            ArrayList conditionArray = new ArrayList();
            EngineConditionType condition=EngineConditionType.Split;
            conditionArray = GetCondition(instance, activity, condition);

            ArrayList resultArray = new ArrayList();
            string tempStr = "";
            Activity tempActivity = null;
            bool hasFind = false;
            for (int i = 0; i < conditionArray.Count; i++)
            {
                hasFind = false;
                tempStr = ((Transition)conditionArray[i]).GetTo();
                for (int j = 0; j < tempList.Count; j++)
                    if (tempStr == ((Activity)tempList[j]).GetId())
                    {
                        hasFind = true;
                        break;
                    }
                if(!hasFind)
                {
                    tempActivity = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(tempStr);
                    resultArray.Add(tempActivity);
                    tempList.Add(tempActivity);
                    GetAllActivitySithInternal(instance, tempActivity); 
                
                }

            }
            }
        }

        /// <summary>
        /// Starts a new tempList and returns it, holding every activity reachable from activity;
        /// activity itself appears only when a loop leads back to it. The rollback helpers append
        /// the target to this same list.
        /// </summary>
        public ArrayList GetAllActivitySith(Instance instance, Activity activity)
        {
            tempList = new ArrayList();
            GetAllActivitySithInternal(instance,activity);
            return tempList;
        }
        #endregion

        /// <summary>
        /// 功能：获取指定活动节点的所有紧前活动节点。
        /// </summary>
        /// <param name="instance">流程实体</param>
        /// <param name="activity">目标活动节点</param>
        #region GetAllActivityPre
        private void GetAllActivityPreInternal(Instance instance, Activity activity)
        {
            //使用tempList可以有效的将循环依赖的过程消除，以防止出现死循环。

            if(activity.GetExtendedAttributes().GetExtendedAttributeByName("ActivityType").GetValue()!="Start")
            {
            // The same walk run backwards over incoming transitions, stopping at Start activities.
            Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(instance.XPDL);
            Package package = new Package(XPDLNode);

            ArrayList conditionArray = new ArrayList();
            EngineConditionType condition=EngineConditionType.Join;
            conditionArray = GetCondition(instance, activity, condition);

            ArrayList resultArray = new ArrayList();
            string tempStr = "";
            Activity tempActivity = null;
            bool hasFind = false;
            for (int i = 0; i < conditionArray.Count; i++)
            {
                hasFind = false;
                tempStr = ((Transition)conditionArray[i]).GetFrom();
                for (int j = 0; j < tempList.Count; j++)
                    if (tempStr == ((Activity)tempList[j]).GetId())
                    {
                        hasFind = true;
                        break;
                    }
                if(!hasFind)
                {
                    tempActivity = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(tempStr);
                    resultArray.Add(tempActivity);
                    tempList.Add(tempActivity);
                    GetAllActivityPreInternal(instance, tempActivity); 
                
                }

            }
            }
            
        }
        /// <summary>
        /// Starts a new tempList and returns every activity from which activity can be reached.
        /// </summary>
        public ArrayList GetAllActivityPre(Instance instance, Activity activity) 
        {

           tempList = new ArrayList();
           GetAllActivityPreInternal(instance,activity);
            return tempList;
        }
        #endregion

        /// <summary>
        /// 功能：获取指定任务的进入（Join）或流出（Split）转移集合。
        /// </summary>
        /// <param name="instance">流程实体</param>
        /// <param name="task">目标任务</param>
        /// <param name="conditionType">转移类型</param>
        /// <returns>返回转移集合。</returns>
        public ArrayList GetCondition(Instance instance, Task task,EngineConditionType conditionType)
        {
            // Filters all transitions of the instance's process: Join keeps those whose target is
            // the task's activity, and Split keeps those whose source is it. The order follows the
            // XPDL, and it decides which branch wins in the XOR and first-match loops of
            // CheckNextTask and CheckExceptionTask.
            Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(instance.XPDL);
            Package package = new Package(XPDLNode);

            ArrayList arr=new ArrayList();

            int i;
            string tempActivityID = "";

			Transitions allTransitions = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetTransitions();

            IList allTransitionsList = allTransitions.GetTransitions();

            for (i = 0; i < allTransitionsList.Count; i++)
            {
                // 如果待获得的转移中的分支类型
                if (conditionType == EngineConditionType.Join)
                {
                    tempActivityID = ((Transition)allTransitionsList[i]).GetTo();
                    if (tempActivityID == task.ActivityID)
                        arr.Add((Transition)allTransitionsList[i]);
                }

                //如果待获得的转移的节点类型
                if (conditionType == EngineConditionType.Split)
                {
                    tempActivityID = ((Transition)allTransitionsList[i]).GetFrom();
                    if (tempActivityID == task.ActivityID)
                        arr.Add((Transition)allTransitionsList[i]);
                }
            }
            return arr;
        }
        /// <summary>
        /// 功能：获取指定活动节点的进入（Join）或流出（Split）转移集合。
        /// </summary>
        /// <param name="instance">流程实体</param>
        /// <param name="activity">目标活动节点</param>
        /// <param name="conditionType">转移类型</param>
        /// <returns>返回转移集合。</returns>
        public ArrayList GetCondition(Instance instance, Activity activity, EngineConditionType conditionType)
        {
            // The same filter, for an activity.
            Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(instance.XPDL);
            Package package = new Package(XPDLNode);

            ArrayList arr=new ArrayList();

            int i;
            string tempActivityID = "";

			Transitions allTransitions = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetTransitions();

            IList allTransitionsList = allTransitions.GetTransitions();

            for (i = 0; i < allTransitionsList.Count; i++)
            {
                // 如果待获得的转移中的分支类型
                if (conditionType == EngineConditionType.Join)
                {
                    tempActivityID = ((Transition)allTransitionsList[i]).GetTo();
                    if (tempActivityID == activity.GetId())
                        arr.Add((Transition)allTransitionsList[i]);
                }

                //如果待获得的转移的节点类型
                if (conditionType == EngineConditionType.Split)
                {
                    tempActivityID = ((Transition)allTransitionsList[i]).GetFrom();
                    if (tempActivityID == activity.GetId())
                        arr.Add((Transition)allTransitionsList[i]);
                }
            }
            return arr;
        }
        
        /// <summary>
        /// 功能：根据指定活动节点获取该节点的分支类型。
        /// </summary>
        /// <param name="activity">目标活动节点</param>
        /// <returns>返回分支类型。</returns>
        private SplitType GetSplitType(Activity activity)
        {
            // Only the first transition restriction is read; an activity without one makes the
            // indexer throw.
            IList arr = activity.GetTransitionRestrictions().GetTransitionRestrictions();
            return ((TransitionRestriction)arr[0]).GetSplit().GetSplitType();
        }


        /// <summary>
        /// 功能：根据指定活动节点获取该节点的合并类型。
        /// </summary>
        /// <param name="activity">目标活动节点</param>
        /// <returns>返回合并类型。</returns>
        private JoinType GetJoinType(Activity activity)
        {
            // Same as GetSplitType, for the join type.
            IList arr = activity.GetTransitionRestrictions().GetTransitionRestrictions();
            return ((TransitionRestriction)arr[0]).GetJoin().GetJoinType();
        }

        /// <summary>
        /// 功能：根据流程实体获取该工作流实例对应的流程表的列名。
        /// </summary>
        /// <param name="instance">流程实体实现</param>
        /// <returns>工作流实例对应的流程表</returns>
        public ArrayList GetInstanceTable(Instance instance)
        {
            // The text of each TableForms node of the process, in XPDL order.
            Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(instance.XPDL);
            Package package = new Package(XPDLNode);

            IList arr = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetExtendedAttributes().GetExtendedAttributeByName("TableForms").GetNodes();
            string tempStr = "";

            ArrayList nameArr = new ArrayList();
            for (int i = 0; i < arr.Count; i++)
            {
                tempStr = ((Node)arr[i]).GetText();
                nameArr.Add(tempStr);
            }
            return nameArr;
        }

        /// <summary>
        /// 功能：根据流程实体获取该工作流实例对应的流程表的列名和应用别ID
        /// </summary>
        /// <param name="instance">流程实体实现</param>
        /// <returns>工作流实例对应的流程表</returns>
        public ArrayList GetInstanceTableWithID(Instance instance)
        {
            // Each entry is the node's Id attribute, a "|", then its text.
            Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(instance.XPDL);
            Package package = new Package(XPDLNode);

            IList arr = package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetExtendedAttributes().GetExtendedAttributeByName("TableForms").GetNodes();
            string tempStr = "";
            string tableID="";
            ArrayList nameArr = new ArrayList();
            for (int i = 0; i < arr.Count; i++)
            {
                tempStr = ((Node)arr[i]).GetText();
                tableID=((Node)arr[i]).GetAttribute("Id");
                nameArr.Add(tableID +"|"+ tempStr);
            }
            return nameArr;
        }
        /// <summary>
        /// 功能：根据指定ID号返回活动节点
        /// </summary>
        /// <param name="instance">流程实体</param>
        /// <param name="activityID">目标活动节点ID</param>
        /// <returns>返回活动节点。</returns>
        public Activity GetActivityByID(Instance instance, string activityID)
        {
            // Parses the instance XPDL on every call.
            Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(instance.XPDL);
            Package package = new Package(XPDLNode);
            return package.GetWorkflowProcesses().GetWorkflowProcessById(instance.WorkFlowProcessID).GetActivities().GetActivityById(activityID);
        }
        #endregion

        #region PrivateMethod
        /// <summary>
        /// 功能：获取活动节点调用工具的实际参数值，形如“表名.列名”的参数取流程实体数据中的值
        /// </summary>
        /// <param name="instance">流程实体</param>
        /// <param name="activity">目标活动节点</param>
        /// <returns>返回实际参数值集合</returns>
        private ArrayList GetActualParamValue(Instance instance, Activity activity)
        {
            // Actual parameters of the activity's first tool. A parameter containing a dot is read
            // as "Table.Column" and replaced by that column from row 0 of the matching application
            // table; "Order.Amount" with 250 in that row becomes "250". With no matching table, or
            // a table without rows, the text is kept, and other parameters pass through unchanged.
            Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(instance.XPDL);
            Package package = new Package(XPDLNode);
            Implementation imn = (Implementation)activity.GetActivityType();
            IList arrTool = (IList)imn.GetImplementation();
            IList actualParams = ((Tool)arrTool[0]).GetActualParameters().GetActualParameters();
            DataSet tables = Utility.GetInstanceAppData(instance.InstanceID);
            ArrayList valueArr = new ArrayList();
            string tableName = "";
            string columnName = "";
            for (int i = 0; i < actualParams.Count; i++)
            {
                if (actualParams[i].ToString().IndexOf(".") != -1)
                {
                    tableName = actualParams[i].ToString().Split(".".ToCharArray())[0];
                    // Only the first two dot-separated parts are used; a column missing from the
                    // table makes the indexer throw.
                    columnName = actualParams[i].ToString().Split(".".ToCharArray())[1];
                    for (int k = 0; k < tables.Tables.Count; k++)
                        if (tableName == tables.Tables[k].TableName && tables.Tables[k].Rows.Count > 0)
                            actualParams[i] = tables.Tables[k].Rows[0][columnName].ToString();
                }
                valueArr.Add(actualParams[i]);
            }
            return valueArr;
        }

        /// <summary>
        /// 修改发送消息的方式，用新的消息组建去发送消息
        /// </summary>
        /// <param name="ilistUser">接受者</param>
        /// <param name="mailTitle">消息标题</param>
        /// <param name="mailBody">消息内容</param>
        private void SendMail(ArrayList ilistUser,string mailTitle,string mailBody)
		{
			//组织收件人地址
					string recipient="";
					// Recipients are joined with commas and the last comma is dropped, so an empty
					// list makes Substring throw.
					for(int i=0;i<ilistUser.Count;i++)
						recipient=recipient+ilistUser[i].ToString()+",";
					recipient=recipient.Substring(0,recipient.Length-1);
					//修改发送消息方式
					ClsUsers tempusers = new ClsUsers();
					tempusers.Delimiter = ",";
					ClsUser muser = new ClsUser();
					ClsMail mymail = new ClsMail();
					ClsUsers tempusers1 = new ClsUsers();
					// The receiver list is built by CombineExtraInfo and expanded by
					// ExplodeExtraInfo before being given to the message.
					tempusers1.ExtraInfoString=tempusers.CombineExtraInfo(recipient, 1);
					tempusers1.ExplodeExtraInfo();
					muser.ConStr=ApplicationConfiguration.ConnectionString;
					mymail.Receiver = tempusers1;
					mymail.Title = mailTitle;
					mymail.Content = mailBody;
					mymail.IsRead = 0;
					mymail.SendDate = System.DateTime.Now;
					mymail.ConStr=ApplicationConfiguration.ConnectionString;
					// Sends it as an internal message through the application connection string,
					// marked unread.
					mymail.SendMail();
		}

        //显示任务界面方法
        /// <summary>
        /// 功能：分析任务的形式参数，返回任务界面字符串
        /// </summary>
        /// <param name="task">任务实体</param>
        /// <returns>返回任务界面字符串。</returns>
		public string  ShowTaskUI(Task task)
		{
			// Resolves the tool application of the task's activity within the process, sorts its
			// formal parameters by mode, and returns an empty string. Modes other than IN, OUT and
			// INOUT go to outputArr.
			XmlDocument xml=task.Instance.XPDL;
			Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(xml);
			Package package = new Package(XPDLNode);
			DataInstance di=Utility.GetInstanceData(task.InstanceID);
			// The process id is read from the instance row rather than from the Task.
			string wfProcessID =di.Tables["T_E_WF_Instance"].Rows[0]["WorkFlowProcessID"].ToString();
			WorkflowProcess wf=package.GetWorkflowProcesses().GetWorkflowProcessById(wfProcessID);
			Activity act=wf.GetActivities().GetActivityById(task.ActivityID);
			Implementation imn=(Implementation)act.GetActivityType();
			IList arrTool=(IList)imn.GetImplementation();
			string appID=((Tool)arrTool[0]).GetId();
			Application app=wf.GetApplications().GetApplicationById(appID);
			FormalParameters fp=(FormalParameters)app.GetDefination();
			IList gp=fp.GetFormalParameters();
			ArrayList inputArr=new ArrayList();
			ArrayList outputArr=new ArrayList();
			ArrayList inoutputArr=new ArrayList();
            FormalParameterMode fm;
			string tempStr="";
			for(int i=0;i<gp.Count;i++)
			{
                fm = ((FormalParameter)gp[i]).GetFormalParameterMode();
				tempStr=((FormalParameter)gp[i]).GetId();
				switch(fm)
				{
                    case (FormalParameterMode.IN):
						inputArr.Add(tempStr);
						break;
                    case (FormalParameterMode.OUT):
						outputArr.Add(tempStr);
						break;
                    case (FormalParameterMode.INOUT):
						inoutputArr.Add(tempStr);
						break;
					default:
						outputArr.Add(tempStr);
						break;
				}

			}
			return "";

		}

        //显示任务界面方法
        /// <summary>
        /// 功能：返回任务界面字符串
        /// </summary>
        /// <param name="page">显示任务界面的页面</param>
        /// <param name="task">任务实体</param>
        /// <returns>返回任务界面字符串。</returns>
		public string  ShowTaskUI(System.Web.UI.Page page,Task task)
		{
			// Builds the task screen through Utility.TaskUI from the application's formal
			// parameters and the process's TableForms. Here the application is looked up at
			// package level. IN parameters are added to outputArr and OUT parameters to inputArr
			// before being passed on, and parameters of other modes are dropped.
			XmlDocument xml=task.Instance.XPDL;
			Node XPDLNode = NodeFactory.CreateNodeFromXmlDocument(xml);
			Package package = new Package(XPDLNode);
			DataInstance di=Utility.GetInstanceData(task.InstanceID);
			string wfProcessID =di.Tables["T_E_WF_Instance"].Rows[0]["WorkFlowProcessID"].ToString();
			WorkflowProcess wf=package.GetWorkflowProcesses().GetWorkflowProcessById(wfProcessID);
			Activity act=wf.GetActivities().GetActivityById(task.ActivityID);
			Implementation imn=(Implementation)act.GetActivityType();
			IList arrTool=(IList)imn.GetImplementation();
			string appID=((Tool)arrTool[0]).GetId();
            Application app = package.GetApplications().GetApplicationById(appID);
			FormalParameters fp=(FormalParameters)app.GetDefination();
			IList gp=fp.GetFormalParameters();
			ArrayList inputArr=new ArrayList();
			ArrayList outputArr=new ArrayList();
			ArrayList inoutputArr=new ArrayList();
            FormalParameterMode fm;
			string tempStr="";
			
		    int i;
            for (i = 0; i < gp.Count; i++)
			{
                fm = ((FormalParameter)gp[i]).GetFormalParameterMode();
				tempStr=((FormalParameter)gp[i]).GetId();
				switch(fm)
				{
					case(FormalParameterMode.IN):
						outputArr.Add(tempStr);
						break;
					case(FormalParameterMode.OUT):
						inputArr.Add(tempStr);
						break;
					case(FormalParameterMode.INOUT):
						inoutputArr.Add(tempStr);
						break;
				}

			}

            //获取定义好的表单,此方法有一个隐患，如果有相同的应用，是否会将UI连接到一起？

			IList formarr = wf.GetExtendedAttributes().GetExtendedAttributeByName("TableForms").GetNodes();
			// Parallel arrays: formsString[i] and formIDString[i] describe the same TableForms
			// node.
			string[] formsString=new string[formarr.Count];
			string[] formIDString = new string[formarr.Count];
			for (i = 0; i < formarr.Count; i++)
			{
				formsString[i] = ((Node)formarr[i]).GetText();
				formIDString[i] = ((Node)formarr[i]).GetAttribute("Id");
			}
			//得到任务界面的显示代码
			string taskUI=Utility.TaskUI(page,task.InstanceID,formsString,formIDString,inputArr,outputArr,inoutputArr);
			return taskUI;
		}
		#endregion




    }
}
