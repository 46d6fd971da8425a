/*
 * Holds a workflow condition whose properties return fixed values: both flags are true and both
 * IDs are null, whatever ID is passed in.
 */
namespace SYVIZA.WorkFlow.Engine
{
	public class EngineCondition
	{
		public EngineCondition(string conditionID)
		{
			
		}

		public bool ConditionExpression
		{
			get
			{
				return true;
			}
		}

		public bool IsDirectNext
		{
			get
			{
				return true;
			}
		}

		public string TransistionID
		{
			get
			{
				return null;
			}
		}

		public string WorkFlowID
		{
			get
			{
				return null;
			}
		}
	}
}
