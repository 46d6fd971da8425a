namespace SYVIZA.WorkFlow.Engine
{
	/// <summary>
	/// 任务定义类型：名称与 XPDL 中活动的 ActivityType 相同，按名称保存在 T_E_WF_Task.TaskDefineType
	/// </summary>
	public enum TaskDefineType
	{
		Start,
		Normal,
		Sign,
		CallDLL,
		MailBroadCast
	}

	/// <summary>
	/// 处理意见类型 (T_E_WF_UserDealInfo.DealType)，0 为回退原因
	/// </summary>
	public enum TaskDealType
	{
		Approve = 1,
		Reject = 2
	}

	/// <summary>
	/// 任务类型 (T_E_WF_Task.TaskType)
	/// </summary>
	public enum TaskType
	{
		Normal = 0,
		RollBack = 1,
		Share = 2,
		Sign = 3,
		RollBackShare = 4,
		RollBackSign = 5,
		RollBackSystem = 6,
		RollBackSystemShare = 7,
		RollBackSystemSign = 8
	}

	/// <summary>
	/// 实例状态 (T_E_WF_InstanceState.StateType)
	/// </summary>
	public enum InstanceState
	{
		Normal = 0,
		HangUp = 1,
		Stop = 2
	}

	/// <summary>
	/// 取转移条件的方向：分支（由活动出发）或合并（到达活动）
	/// </summary>
	public enum EngineConditionType
	{
		Split,
		Join
	}
}
