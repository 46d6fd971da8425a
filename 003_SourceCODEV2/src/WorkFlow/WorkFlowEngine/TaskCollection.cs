/*
 * ArrayList with a Task-typed indexer; reading a non-Task element throws InvalidCastException.
 */
using System.Collections;

namespace SYVIZA.WorkFlow.Engine
{
	public class TaskCollection : ArrayList
	{
		public TaskCollection()
		{
		}

		public new Task this[int index]
		{
			get{return (Task)base[index];}
			set{base[index]=value;}
		}
	}
}
