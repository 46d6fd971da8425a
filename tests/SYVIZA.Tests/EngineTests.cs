using System.Collections;
using SYVIZA.WorkFlow.Engine;
using Xunit;
using static SYVIZA.Tests.EngineFlow;

namespace SYVIZA.Tests
{
	public class EngineTests
	{
		// E1：可以发起流程的人员；新建并开始实例得到开始任务和当前节点
		[Fact]
		public void StartAnInstance()
		{
			Reset();
			string xpdl = "<Package><WorkflowProcesses><WorkflowProcess Id=\"1\"><Activities>" + Activity("1", "Start", "2|e1,e2", "XOR", "") + "</Activities></WorkflowProcess></WorkflowProcesses></Package>";
			DriverEngine engine = new DriverEngine();
			Assert.True(engine.CanStartWorkFlow(xpdl, "e1", "1"));
			Assert.False(engine.CanStartWorkFlow(xpdl, "e3", "1"));

			string wf = Define(Activity("1", "Start", "2|e1", "XOR", "") + Activity("2", "End", "2|e1", "", "XOR"), Transition("t1", "1", "2"));
			Task start = Start(wf, "e1", 2);
			Assert.Equal("1", start.ActivityID);
			Assert.Equal(TaskDefineType.Start, start.DefineType);
			Assert.Equal("e1", start.Instance.CreateUser);
			Assert.Equal(1L, Scalar("select count(*) from T_E_WF_Task where InstanceID='" + start.InstanceID + "'"));
			Assert.Equal(MonitorEngine.ActivityState.Ondeal, new MonitorEngine().CheckActivityState(start.InstanceID, "1"));
		}

		// E2：顺序流程 开始 → 角色 → 部门 → 结束
		[Fact]
		public void SequentialFlowRunsToEnd()
		{
			Reset();
			string wf = Define(Activity("1", "Start", "2|e1", "XOR", "") + Activity("2", "Normal", "4|r1", "XOR", "XOR") + Activity("3", "Normal", "3|d1", "XOR", "XOR") + Activity("4", "End", "1|1", "", "XOR"),
				Transition("t1", "1", "2") + Transition("t2", "2", "3") + Transition("t3", "3", "4"));
			Task start = Start(wf, "e1", 2);
			string id = start.InstanceID;

			ArrayList next = start.OnEndTask();
			Assert.Single(next);
			Assert.Equal("e2", UserTasks(id));
			MonitorEngine me = new MonitorEngine();
			Assert.Equal(MonitorEngine.ActivityState.Finished, me.CheckActivityState(id, "1"));
			Assert.Equal(MonitorEngine.ActivityState.Ondeal, me.CheckActivityState(id, "2"));

			next = ((Task)next[0]).OnEndTask();
			Assert.Equal("e3", UserTasks(id));
			Assert.Equal(MonitorEngine.ActivityState.Ondeal, me.CheckActivityState(id, "3"));

			next = ((Task)next[0]).OnEndTask();
			Assert.Equal("", UserTasks(id));
			Assert.NotEqual(System.DBNull.Value, Scalar("select EndTime from T_E_WF_Instance where InstanceID='" + id + "'"));
			Assert.Equal("1", Scalar("select WorkFlowEnd from T_App_Leave").ToString());
		}
	}
}
