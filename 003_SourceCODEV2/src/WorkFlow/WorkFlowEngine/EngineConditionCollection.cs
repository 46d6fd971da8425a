/*
 * Extends ArrayList with an EngineCondition-typed indexer that hides the base one; its getter
 * returns null and its setter stores nothing.
 */
using System.Collections;

namespace SYVIZA.WorkFlow.Engine
{
	public class EngineConditionCollection : ArrayList
	{
		public EngineConditionCollection()
		{
			
		}

		public new EngineCondition this[int index]
		{
			get
			{
				
				return null;
			}
			set
			{
				
			}
		}
	}
}
