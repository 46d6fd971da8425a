/*
 * Each engine test resets the database, defines a leave flow, starts an instance as e1, and
 * advances it by finishing tasks. After each step it checks which employees hold user tasks, what
 * MonitorEngine reports for each activity, and what the instance and application rows contain.
 * Together the tests cover start permission, sequential routing by role and department, XOR and
 * AND splits and joins, CallDLL and mail activities, and monitoring queries. They also cover
 * countersigning by head count and by percentage, rollback, delegation, hang-up and termination,
 * and exception transitions.
 */
using System.Collections;
using SYVIZA.WorkFlow.Engine;
using Xunit;
using static SYVIZA.Tests.EngineFlow;

namespace SYVIZA.Tests
{
	/// <summary>
	/// Every test starts with Reset on the shared database, so these tests depend on parallel runs
	/// being disabled.
	/// </summary>
	public class EngineTests
	{
		// E1：可以发起流程的人员；新建并开始实例得到开始任务和当前节点
		[Fact]
		public void StartAnInstance()
		{
			Reset();
			// A bare XPDL string, never stored, is enough for CanStartWorkFlow. It checks the
			// Start activity's performer list, which names e1 and e2 but not e3.
			string xpdl = "<Package><WorkflowProcesses><WorkflowProcess Id=\"1\"><Activities>" + Activity("1", "Start", "2|e1,e2", "XOR", "") + "</Activities></WorkflowProcess></WorkflowProcesses></Package>";
			DriverEngine engine = new DriverEngine();
			Assert.True(engine.CanStartWorkFlow(xpdl, "e1", "1"));
			Assert.False(engine.CanStartWorkFlow(xpdl, "e3", "1"));

			string wf = Define(Activity("1", "Start", "2|e1", "XOR", "") + Activity("2", "End", "2|e1", "", "XOR"), Transition("t1", "1", "2"));
			Task start = Start(wf, "e1", 2);
			Assert.Equal("1", start.ActivityID);
			Assert.Equal(TaskDefineType.Start, start.DefineType);
			Assert.Equal("e1", start.Instance.CreateUser);
			// Starting creates exactly one task row, for the Start activity, and that activity
			// stays Ondeal until the task is finished.
			Assert.Equal(1L, Scalar("select count(*) from T_E_WF_Task where InstanceID='" + start.InstanceID + "'"));
			Assert.Equal(MonitorEngine.ActivityState.Ondeal, new MonitorEngine().CheckActivityState(start.InstanceID, "1"));
		}

		// E2：顺序流程 开始 → 角色 → 部门 → 结束
		[Fact]
		public void SequentialFlowRunsToEnd()
		{
			Reset();
			string wf = Define(Activity("1", "Start", "2|e1", "XOR", "") + Activity("2", "Normal", "4|r1", "XOR", "XOR") + Activity("3", "Normal", "3|d1", "XOR", "XOR") + Activity("4", "End", "1|1", "", "XOR", automatic: true),
				Transition("t1", "1", "2") + Transition("t2", "2", "3") + Transition("t3", "3", "4"));
			Task start = Start(wf, "e1", 2);
			string id = start.InstanceID;

			// Finishing the start task returns the tasks it created. Activity 2's performer names
			// role r1, which only e2 holds.
			ArrayList next = start.OnEndTask();
			Assert.Single(next);
			Assert.Equal("e2", UserTasks(id));
			MonitorEngine me = new MonitorEngine();
			Assert.Equal(MonitorEngine.ActivityState.Finished, me.CheckActivityState(id, "1"));
			Assert.Equal(MonitorEngine.ActivityState.Ondeal, me.CheckActivityState(id, "2"));

			// Activity 3's performer names department d1, and e3 is the only user in it.
			next = ((Task)next[0]).OnEndTask();
			Assert.Equal("e3", UserTasks(id));
			Assert.Equal(MonitorEngine.ActivityState.Ondeal, me.CheckActivityState(id, "3"));

			Task last = (Task)next[0];
			// Activity 4 is an automatic End, so finishing activity 3 runs straight through it.
			// That leaves no user tasks, sets EndTime, and sets WorkFlowEnd to 1 on the single
			// T_App_Leave row.
			last.OnEndTask();
			Assert.Equal("", UserTasks(id));
			Assert.NotEqual(System.DBNull.Value, Scalar("select EndTime from T_E_WF_Instance where InstanceID='" + id + "'"));
			Assert.Equal("1", Scalar("select WorkFlowEnd from T_App_Leave").ToString());

			//已完成的任务在调用者的事务中再次完成（如 Task.aspx）：引擎的拒绝传给调用者，调用者的回滚仍然可行
			System.Data.IDbConnection conn = SYVIZA.DB.DAC.CreateConnection(SYVIZA.SystemFramework.ApplicationConfiguration.ConnectionString);
			conn.Open();
			System.Data.IDbTransaction trans = conn.BeginTransaction();
			System.ApplicationException ex = Assert.Throws<System.ApplicationException>(() => last.OnEndTask(trans));
			Assert.Contains("当前节点没有处于待处理节点中", ex.Message);
			trans.Rollback();
			conn.Close();
		}

		// E3：XOR 分支按实例的表单数据取第一个成立的条件，都不成立时走 OTHERWISE；XOR 合并
		[Fact]
		public void XorSplitOnFormDataAndXorJoin()
		{
			Reset();
			// Start inserts no attachment, so t1 holds exactly when Days is above 3. Days 5 goes
			// to activity 2; Days 1 fails t1 and takes the OTHERWISE line to activity 3.
			string wf = Define(Activity("1", "Start", "2|e1", "XOR", "") + Activity("2", "Normal", "2|e2", "XOR", "XOR") + Activity("3", "Normal", "2|e3", "XOR", "XOR")
				+ Activity("4", "Normal", "2|e4", "XOR", "XOR") + Activity("5", "End", "1|1", "", "XOR"),
				Transition("t1", "1", "2", "CONDITION", "T_App_Leave.Days &gt; 3 and isnull(T_App_Leave.Attach_filename,'') = ''") + Transition("t2", "1", "3", "OTHERWISE")
				+ Transition("t3", "2", "4") + Transition("t4", "3", "4") + Transition("t5", "4", "5"));

			Task longLeave = Start(wf, "e1", 5);
			ArrayList next = longLeave.OnEndTask();
			Assert.Equal("2", ((Task)next[0]).ActivityID);
			next = ((Task)next[0]).OnEndTask();
			// Activity 4 joins with XOR, so the single branch that reaches it creates its task at
			// once.
			Assert.Equal("4", ((Task)next[0]).ActivityID);
			Assert.Equal("e4", UserTasks(longLeave.InstanceID));

			// A second instance of the same definition reads its own linked row, whose Days is 1.
			Task shortLeave = Start(wf, "e1", 1);
			next = shortLeave.OnEndTask();
			Assert.Equal("3", ((Task)next[0]).ActivityID);
			Assert.Equal("e3", UserTasks(shortLeave.InstanceID));
			next = ((Task)next[0]).OnEndTask();
			Assert.Equal("4", ((Task)next[0]).ActivityID);
		}

		// E5：自动的 CallDLL 活动带实际参数调用 DLL 的方法；Mail 活动和 NeedMail 给处理人留下消息
		[Fact]
		public void CallDllAndMailActivities()
		{
			Reset();
			string dll = typeof(DllTarget).Assembly.Location;
			// The test assembly is copied under the file name that DllInfo uses, overwriting any
			// earlier copy.
			System.IO.File.Copy(dll, System.IO.Path.Combine(SYVIZA.SystemFramework.ApplicationConfiguration.WorkFlowDllPath, "Target.dll"), true);
			// The tool gets two actual parameters, the field T_App_Leave.Days and the literal ok.
			// The activity is automatic, so it runs without anyone finishing a task.
			string callDll = Activity("2", "CallDLL", "2|e1", "XOR", "XOR", "<DllInfo FileName=\"Target.dll\" ClassName=\"SYVIZA.Tests.DllTarget\" MethodName=\"Record\"/>", true)
				.Replace("<Tool Id=\"模式1\" Type=\"APPLICATION\"/>", "<Tool Id=\"Record\" Type=\"APPLICATION\"><ActualParameters><ActualParameter>T_App_Leave.Days</ActualParameter><ActualParameter>ok</ActualParameter></ActualParameters></Tool>");
			string mail = Activity("3", "Mail", "2|e2,e3", "XOR", "XOR", "<MailInfo MailTitle=\"通知\" MailBody=\"已调用\"/>", true);
			// Activity 4 is the only one with NeedMail on, and its performer is e4.
			string wf = Define(Activity("1", "Start", "2|e1", "XOR", "") + callDll + mail + Activity("4", "Normal", "2|e4", "XOR", "XOR", "", false, true) + Activity("5", "End", "1|1", "", "XOR"),
				Transition("t1", "1", "2") + Transition("t2", "2", "3") + Transition("t3", "3", "4") + Transition("t4", "4", "5"));

			Task start = Start(wf, "e1", 6);
			// One OnEndTask carries the flow through the automatic CallDLL and Mail activities to
			// activity 4.
			start.OnEndTask();
			Assert.Equal("6,ok", System.IO.File.ReadAllText(System.IO.Path.Combine(SYVIZA.SystemFramework.ApplicationConfiguration.WorkFlowDllPath, "called.txt")));
			Assert.Equal("e4", UserTasks(start.InstanceID));
			// The Mail activity leaves one message each for e2 and e3. NeedMail on activity 4
			// leaves one for e4.
			Assert.Equal(1L, Scalar("select count(*) from T_E_Sys_Mail where EmployeeID='e2' and Title='通知' and Content='已调用'"));
			Assert.Equal(1L, Scalar("select count(*) from T_E_Sys_Mail where EmployeeID='e3'"));
			Assert.Equal(1L, Scalar("select count(*) from T_E_Sys_Mail where EmployeeID='e4'"));
		}

		// E9：节点、任务和实例状态，以及 Utility 的查询随流程变化
		[Fact]
		public void MonitorAndQueriesFollowTheFlow()
		{
			Reset();
			string wf = Define(Activity("1", "Start", "2|e1", "XOR", "") + Activity("2", "Normal", "2|e2", "XOR", "XOR") + Activity("3", "End", "1|1", "", "XOR"),
				Transition("t1", "1", "2") + Transition("t2", "2", "3"));
			Task start = Start(wf, "e1", 2);
			string id = start.InstanceID;
			// The Utility instance queries take a list of workflow ids. Here it holds only this
			// definition.
			ArrayList list = new ArrayList();
			list.Add(wf);
			// The task returned by StartWorkFlowInstance reports UnKnown. The next task, reloaded
			// from the database, reports Ondeal.
			Assert.Equal(MonitorEngine.TaskState.UnKnown, start.TaskState);
			string taskID = ((Task)start.OnEndTask()[0]).TaskID;
			Task task = new Task(Utility.GetTask(taskID).Tables["T_E_WF_Task"].Rows[0]);
			MonitorEngine me = new MonitorEngine();
			Assert.Equal(MonitorEngine.TaskState.Ondeal, task.TaskState);
			Assert.Equal(MonitorEngine.ActivityState.Finished, me.CheckActivityState(id, "1"));
			Assert.Equal(MonitorEngine.ActivityState.Ondeal, me.CheckActivityState(id, "2"));
			// The End activity has not been reached yet, so it still reads WaitStart.
			Assert.Equal(MonitorEngine.ActivityState.WaitStart, me.CheckActivityState(id, "3"));
			Assert.Single(Utility.GetOnDealTask(id).Tables["T_E_WF_Task"].Rows);
			Assert.Equal("e2", Utility.GetAllUserTask(id).Tables["T_E_WF_UserTask"].Rows[0]["EmployeeID"]);
			Assert.Single(Utility.GetInDealInstance(list).Tables[0].Rows);
			Assert.Empty(Utility.GetFinishInstance(list).Tables[0].Rows);
			// This query returns the creator's employee name rather than the id e1.
			Assert.Equal("张一", Utility.GetInDealInstanceWithEmployeeName(list).Tables[0].Rows[0]["CreateUser"]);
			Assert.Equal(InstanceState.Normal, task.Instance.InstanceState);

			task.OnEndTask();
			// After the last task finishes, its state reads UnKnown, and the instance moves from
			// the in-deal list to the finished list.
			Assert.Equal(MonitorEngine.TaskState.UnKnown, me.CheckTaskState(id, task.TaskID));
			Assert.Empty(Utility.GetOnDealTask(id).Tables["T_E_WF_Task"].Rows);
			Assert.Empty(Utility.GetInDealInstance(list).Tables[0].Rows);
			Assert.Single(Utility.GetFinishInstance(list).Tables[0].Rows);
		}

		// E3：AND 分支同时建立两个分支的任务，AND 合并等两个分支都完成才建立任务；XOR 合并在第一个分支到达时继续
		[Fact]
		public void AndSplitWaitsAtAndJoin()
		{
			Reset();
			// Both definitions share these branches and lines and differ only in activity 4's join
			// type.
			string branches = Activity("2", "Normal", "2|e2", "XOR", "XOR") + Activity("3", "Normal", "2|e3", "XOR", "XOR") + Activity("5", "End", "1|1", "", "XOR");
			string lines = Transition("t1", "1", "2") + Transition("t2", "1", "3") + Transition("t3", "2", "4") + Transition("t4", "3", "4") + Transition("t5", "4", "5");
			string andJoin = Define(Activity("1", "Start", "2|e1", "AND", "") + branches + Activity("4", "Normal", "2|e4", "XOR", "AND"), lines);
			Task start = Start(andJoin, "e1", 2);
			string id = start.InstanceID;
			// The AND split creates both branch tasks at once.
			Assert.Equal(2, start.OnEndTask().Count);
			Assert.Equal("e2,e3", UserTasks(id));
			// The first branch to arrive at the AND join returns no new task, and activity 4 stays
			// WaitStart until the other branch arrives.
			Assert.Empty(TaskOf(id, "e2").OnEndTask());
			Assert.Equal("e3", UserTasks(id));
			Assert.Equal(MonitorEngine.ActivityState.WaitStart, new MonitorEngine().CheckActivityState(id, "4"));
			Task join = (Task)TaskOf(id, "e3").OnEndTask()[0];
			Assert.Equal("4", join.ActivityID);
			TaskOf(id, "e4").OnEndTask();
			Assert.NotEqual(System.DBNull.Value, Scalar("select EndTime from T_E_WF_Instance where InstanceID='" + id + "'"));

			// With an XOR join, e2's arrival creates activity 4's task at once, while e3's branch
			// task stays open.
			string xorJoin = Define(Activity("1", "Start", "2|e1", "AND", "") + branches + Activity("4", "Normal", "2|e4", "XOR", "XOR"), lines);
			start = Start(xorJoin, "e1", 2);
			id = start.InstanceID;
			start.OnEndTask();
			Assert.Equal("4", ((Task)TaskOf(id, "e2").OnEndTask()[0]).ActivityID);
			Assert.Equal("e3,e4", UserTasks(id));
		}

		// E4：三人会签，按人数通过走 AGREE，拒绝够数走 REJECT
		[Fact]
		public void CountersignByHeadCount()
		{
			Reset();
			// PersonCount is set to 2 and PerCount is removed, so two matching decisions out of
			// the three signers settle the activity.
			string sign = Activity("2", "Sign", "2|e1,e2,e3", "XOR", "XOR").Replace("<PersonCount Value=\"0\"/>", "<PersonCount Value=\"2\"/>").Replace("<PerCount Value=\"\"/>", "");
			string wf = Define(Activity("1", "Start", "2|e1", "XOR", "") + sign + Activity("3", "Normal", "2|e4", "XOR", "XOR") + Activity("4", "Normal", "2|e2", "XOR", "XOR"),
				Transition("t1", "1", "2") + Transition("t2", "2", "3", "AGREE") + Transition("t3", "2", "4", "REJECT"));
			Task start = Start(wf, "e1", 2);
			string id = start.InstanceID;
			start.OnEndTask();
			Assert.Equal("e1,e2,e3", UserTasks(id));
			Task task = TaskOf(id, "e1");
			Assert.Equal(TaskType.Sign, task.Type);
			// The decision is recorded before OnEndTask. One approval out of the two needed
			// creates nothing and removes only e1's task.
			Deal(task, "e1", TaskDealType.Approve);
			Assert.Empty(task.OnEndTask());
			Assert.Equal("e2,e3", UserTasks(id));
			task = TaskOf(id, "e3");
			Deal(task, "e3", TaskDealType.Approve);
			System.Data.IDbConnection conn = SYVIZA.DB.DAC.CreateConnection(SYVIZA.SystemFramework.ApplicationConfiguration.ConnectionString);
			conn.Open();
			System.Data.IDbTransaction trans = conn.BeginTransaction();
			// The second approval reaches the count of 2 and follows AGREE to activity 3. This
			// happens inside a caller transaction that is committed before checking.
			Assert.Equal("3", ((Task)task.OnEndTask(trans)[0]).ActivityID);
			trans.Commit();
			conn.Close();
			Assert.Equal("e4", UserTasks(id));

			// In a fresh instance, two rejections follow REJECT to activity 4, leaving only e2's
			// task there.
			start = Start(wf, "e1", 2);
			id = start.InstanceID;
			start.OnEndTask();
			foreach (string e in new string[] { "e1", "e2" })
			{
				task = TaskOf(id, e);
				Deal(task, e, TaskDealType.Reject);
				task.OnEndTask();
			}
			Assert.Equal("e2", UserTasks(id));
			Assert.Equal(MonitorEngine.ActivityState.Ondeal, new MonitorEngine().CheckActivityState(id, "4"));
		}

		// E4：按百分比通过；没有 REJECT 转移时拒绝由系统回退到上一节点
		[Fact]
		public void CountersignByPercentageAndSystemRollBack()
		{
			Reset();
			// PerCount is 60 with PersonCount still 0. Two approvals of three is about 67%, which
			// passes; one would be about 33%.
			string sign = Activity("3", "Sign", "2|e1,e2,e3", "XOR", "XOR").Replace("<PerCount Value=\"\"/>", "<PerCount Value=\"60\"/>");
			string wf = Define(Activity("1", "Start", "2|e1", "XOR", "") + Activity("2", "Normal", "2|e4", "XOR", "XOR") + sign + Activity("4", "End", "1|1", "", "XOR"),
				Transition("t1", "1", "2") + Transition("t2", "2", "3") + Transition("t3", "3", "4", "AGREE"));
			Task start = Start(wf, "e1", 2);
			string id = start.InstanceID;
			start.OnEndTask();
			TaskOf(id, "e4").OnEndTask();
			foreach (string e in new string[] { "e1", "e2" })
			{
				Task task = TaskOf(id, e);
				Deal(task, e, TaskDealType.Approve);
				task.OnEndTask();
			}
			Assert.NotEqual(System.DBNull.Value, Scalar("select EndTime from T_E_WF_Instance where InstanceID='" + id + "'"));

			start = Start(wf, "e1", 2);
			id = start.InstanceID;
			start.OnEndTask();
			TaskOf(id, "e4").OnEndTask();
			foreach (string e in new string[] { "e1", "e2" })
			{
				Task task = TaskOf(id, e);
				Deal(task, e, TaskDealType.Reject);
				task.OnEndTask();
			}
			// After two rejections with no REJECT line, the engine sends the flow back to activity
			// 2, so e4 holds a task again.
			Task back = TaskOf(id, "e4");
			Assert.Equal("2", back.ActivityID);
			Assert.Equal("e4", UserTasks(id));
		}

		/// <summary>
		/// Builds a four-step flow whose third activity, id 3, is supplied by the caller.
		/// </summary>
		private static string Sequential(string third)
		{
			return Define(Activity("1", "Start", "2|e1", "XOR", "") + Activity("2", "Normal", "2|e2", "XOR", "XOR") + third + Activity("4", "End", "1|1", "", "XOR"),
				Transition("t1", "1", "2") + Transition("t2", "2", "3") + Transition("t3", "3", "4"));
		}

		// E6：由后面的节点回退到前面的节点，再由回退任务直接送回
		[Fact]
		public void RollBackAndSendStraightBack()
		{
			Reset();
			Task start = Start(Sequential(Activity("3", "Normal", "2|e3", "XOR", "XOR")), "e1", 2);
			string id = start.InstanceID;
			start.OnEndTask();
			TaskOf(id, "e2").OnEndTask();
			Task third = TaskOf(id, "e3");
			DriverEngine engine = new DriverEngine();
			SYVIZA.WorkFlow.XPDLParser.Elements.Activity second = engine.GetActivityByID(third.Instance, "2");
			// The counts returned by GetAllActivitySith fall from 3 to 2 when starting one
			// activity later.
			Assert.Equal(3, engine.GetAllActivitySith(third.Instance, engine.GetActivityByID(third.Instance, "1")).Count);
			Assert.Equal(2, engine.GetAllActivitySith(third.Instance, second).Count);

			System.Data.IDbConnection conn = SYVIZA.DB.DAC.CreateConnection(SYVIZA.SystemFramework.ApplicationConfiguration.ConnectionString);
			conn.Open();
			System.Data.IDbTransaction trans = conn.BeginTransaction();
			// Rolls back from activity 3 to activity 2 inside a caller transaction. The commit
			// must happen before TaskOf can read the new task.
			engine.RollBackTask(third.Instance, second, "3", third.TaskID, "重做", false, "e3", trans);
			trans.Commit();
			conn.Close();
			Task back = TaskOf(id, "e2");
			Assert.Equal("e2", UserTasks(id));
			// The returned task is marked RollBack and records activity 3 as its source.
			Assert.Equal(TaskType.RollBack, back.Type);
			Assert.Equal("3", back.RollBackFrom);

			// Sends the rollback task straight back, so e3 gets a task on activity 3 again.
			engine.DirectSendRollBackTask(back.Instance, back);
			Assert.Equal("e3", UserTasks(id));
			Assert.Equal("3", TaskOf(id, "e3").ActivityID);
		}

		// E7：把用户任务委托给他人；指定下一步的处理人
		[Fact]
		public void DelegateAndNameNextPerformers()
		{
			Reset();
			string wf = Sequential(Activity("3", "Normal", "2|e3", "XOR", "XOR"));
			Task start = Start(wf, "e1", 2);
			string id = start.InstanceID;
			start.OnEndTask();
			Task task = TaskOf(id, "e2");
			// Moves e2's task on activity 2 to e4.
			new DriverEngine().AssignUserTask(id, wf, task.TaskID, "e2", "e4");
			Assert.Equal("e4", UserTasks(id));

			System.Data.IDbConnection conn = SYVIZA.DB.DAC.CreateConnection(SYVIZA.SystemFramework.ApplicationConfiguration.ConnectionString);
			conn.Open();
			System.Data.IDbTransaction trans = conn.BeginTransaction();
			// Names e1 for the next step of activity 2 in a caller transaction, committed before
			// e4 finishes that activity.
			new DriverEngine().AssignNextPerfomer(task.Instance, "2", trans, "e1");
			trans.Commit();
			conn.Close();
			TaskOf(id, "e4").OnEndTask();
			Assert.Equal(2L, Scalar("select count(*) from T_E_WF_UserShareTask where InstanceID='" + id + "' and EmployeeID in ('e1','e3')"));
		}

		// E8：挂起、恢复、终止实例
		[Fact]
		public void HangUpResumeAndTerminate()
		{
			Reset();
			Task start = Start(Sequential(Activity("3", "Normal", "2|e3", "XOR", "XOR")), "e1", 2);
			string id = start.InstanceID;
			DriverEngine engine = new DriverEngine();
			// Each state is re-read through Read, so the assertions see what is stored, not an
			// in-memory object.
			engine.HangUpInstance(id, "e1");
			Assert.Equal(InstanceState.HangUp, Read(id).InstanceState);
			engine.ResumInstance(id);
			Assert.Equal(InstanceState.Normal, Read(id).InstanceState);
			engine.HangUpInstance(id, "e1");
			Assert.Equal(InstanceState.HangUp, Read(id).InstanceState);
			// Terminating a hung-up instance succeeds, sets the state to Stop and fills EndTime.
			Assert.True(engine.TerminateInstance(id, "e1"));
			Assert.Equal(InstanceState.Stop, Read(id).InstanceState);
			Assert.NotEqual("", Read(id).EndTime.ToString());
		}

		private static Instance Read(string id)
		{
			return new Instance(Utility.GetInstanceData(id).Tables["T_E_WF_Instance"].Rows[0]);
		}

		// E10：完成时出错的节点走 EXCEPTION 转移，例外分支的任务可以完成
		[Fact]
		public void FailedFinishGoesDownTheExceptionLine()
		{
			Reset();
			// Activity 3's performer matches no seeded user, so finishing activity 2 fails. The
			// DEFAULTEXECEPTION line from activity 2 then carries the flow to e4's activity 4.
			string wf = Define(Activity("1", "Start", "2|e1", "XOR", "") + Activity("2", "Normal", "2|e2", "XOR", "XOR") + Activity("3", "Normal", "3|nobody", "XOR", "XOR")
				+ Activity("4", "Normal", "2|e4", "XOR", "XOR") + Activity("5", "End", "1|1", "", "XOR"),
				Transition("t1", "1", "2") + Transition("t2", "2", "3") + Transition("t3", "2", "4", "DEFAULTEXECEPTION") + Transition("t4", "3", "5") + Transition("t5", "4", "5"));
			Task start = Start(wf, "e1", 2);
			string id = start.InstanceID;
			start.OnEndTask();
			System.ApplicationException ex = Assert.Throws<System.ApplicationException>(() => TaskOf(id, "e2").OnEndTask());
			Assert.Contains("EXCEPTION", ex.Message);
			Assert.Equal("e4", UserTasks(id));
			TaskOf(id, "e4").OnEndTask();
			Assert.NotEqual(System.DBNull.Value, Scalar("select EndTime from T_E_WF_Instance where InstanceID='" + id + "'"));

			// The same flow without the exception line fails with a message that does not mention
			// EXCEPTION and leaves e2's task in place.
			start = Start(Define(Activity("1", "Start", "2|e1", "XOR", "") + Activity("2", "Normal", "2|e2", "XOR", "XOR") + Activity("3", "Normal", "3|nobody", "XOR", "XOR")
				+ Activity("5", "End", "1|1", "", "XOR"), Transition("t1", "1", "2") + Transition("t2", "2", "3") + Transition("t4", "3", "5")), "e1", 2);
			id = start.InstanceID;
			start.OnEndTask();
			ex = Assert.Throws<System.ApplicationException>(() => TaskOf(id, "e2").OnEndTask());
			Assert.DoesNotContain("EXCEPTION", ex.Message);
			Assert.Equal("e2", UserTasks(id));
		}
	}
}
