/*
 * Read-only wrappers over activity XPDL. They cover the activity list, each activity's performer,
 * finish mode, transition restrictions and type, and transitions with their conditions. Each
 * getter reads the wrapped Node again and builds fresh wrappers, so nothing is cached and returned
 * lists belong to the caller. Where XPDL allows one of several child elements, the getter returns
 * one of several wrapper classes as object, and the caller tests its runtime type. A missing
 * single child becomes an empty wrapper, but an activity with no type throws ObjectNotFound.
 */
using System.Collections;
using SYVIZA.WorkFlow.XPDL.Utility;

namespace SYVIZA.WorkFlow.XPDLParser.Elements
{
	public class Activities : BaseElement
	{
		public Activities(Node node) : base(node)
		{
		}

		public IList GetActivities()
		{
			// Only direct children named Activity are taken, in document order.
			return this.List("Activity", delegate(Node n) { return new Activity(n); });
		}

		public Activity GetActivityById(string id)
		{
			// Rebuilds the list on each call and returns the first activity whose Id matches, or
			// null.
			return (Activity)FindById(this.GetActivities(), id);
		}
	}

	/// <summary>
	/// 活动：实现方式、完成方式、处理人、转移限制和扩展属性
	/// </summary>
	public class Activity : BaseElementWithIdName
	{
		public Activity(Node node) : base(node)
		{
		}

		//处理人 "类型|编号,编号"
		public string GetPerformer()
		{
			// Returned as raw text of the Performer child, empty when absent; no splitting happens
			// here.
			return this.ChildText("Performer");
		}

		public FinishMode GetFinishMode()
		{
			return new FinishMode(this.Child("FinishMode"));
		}

		public TransitionRestrictions GetTransitionRestrictions()
		{
			return new TransitionRestrictions(this.Child("TransitionRestrictions"));
		}

		//Implementation、Route 或 BlockActivity
		public object GetActivityType()
		{
			// The order of checks sets precedence if several type elements are present:
			// Implementation wins over Route, and Route over BlockActivity.
			Node child = this.node.GetChild("Implementation");
			if (child != null)
				return new Implementation(child);
			child = this.node.GetChild("Route");
			if (child != null)
				return new Route(child);
			child = this.node.GetChild("BlockActivity");
			if (child != null)
				return new BlockActivity(child);
			throw new ObjectNotFound("Activity " + this.GetId() + " has no type");
		}
	}

	/// <summary>
	/// 完成方式：Automatic 或 Manual
	/// </summary>
	public class FinishMode : BaseElement
	{
		public FinishMode(Node node) : base(node)
		{
		}

		//子元素同名类的实例，引擎用 ToString() 与类名比较
		public object GetMode()
		{
			// Anything without an Automatic child reads as Manual, including a missing FinishMode
			// element, because Child supplies an empty node.
			Node child = this.node.GetChild("Automatic");
			if (child != null)
				return new Automatic(child);
			return new Manual(this.Child("Manual"));
		}
	}

	public class Automatic : BaseElement
	{
		public Automatic(Node node) : base(node)
		{
		}
	}

	public class Manual : BaseElement
	{
		public Manual(Node node) : base(node)
		{
		}
	}

	public class Route : BaseElement
	{
		public Route(Node node) : base(node)
		{
		}
	}

	public class No : BaseElement
	{
		public No(Node node) : base(node)
		{
		}
	}

	public class BlockActivity : BaseElement
	{
		public BlockActivity(Node node) : base(node)
		{
		}

		public string GetId()
		{
			// Reads the BlockId attribute rather than Id.
			return this.node.GetAttribute("BlockId");
		}
	}

	/// <summary>
	/// 实现：No、SubFlow，或 Tool 的列表
	/// </summary>
	public class Implementation : BaseElement
	{
		public Implementation(Node node) : base(node)
		{
		}

		public object GetImplementation()
		{
			Node child = this.node.GetChild("No");
			if (child != null)
				return new No(child);
			child = this.node.GetChild("SubFlow");
			if (child != null)
				return new SubFlow(child);
			// With neither No nor SubFlow present, this returns an IList of Tool wrappers, which
			// may be empty.
			return this.List("Tool", delegate(Node n) { return new Tool(n); });
		}
	}

	public class Tool : BaseElementWithIdName
	{
		public Tool(Node node) : base(node)
		{
		}

		public ActualParameters GetActualParameters()
		{
			return new ActualParameters(this.Child("ActualParameters"));
		}
	}

	public class SubFlow : BaseElement
	{
		public SubFlow(Node node) : base(node)
		{
		}

		public string GetId()
		{
			return this.node.GetAttribute("Id");
		}

		public ActualParameters GetActualParameters()
		{
			return new ActualParameters(this.Child("ActualParameters"));
		}
	}

	public class ActualParameters : BaseElement
	{
		public ActualParameters(Node node) : base(node)
		{
		}

		//实际参数的文本，可修改的列表
		public IList GetActualParameters()
		{
			// The values are the inner text of each ActualParameter, in document order.
			return this.List("ActualParameter", delegate(Node n) { return n.GetText(); });
		}
	}

	public class TransitionRestrictions : BaseElement
	{
		public TransitionRestrictions(Node node) : base(node)
		{
		}

		public IList GetTransitionRestrictions()
		{
			return this.List("TransitionRestriction", delegate(Node n) { return new TransitionRestriction(n); });
		}
	}

	public class TransitionRestriction : BaseElement
	{
		public TransitionRestriction(Node node) : base(node)
		{
		}

		public Split GetSplit()
		{
			return new Split(this.Child("Split"));
		}

		public Join GetJoin()
		{
			return new Join(this.Child("Join"));
		}
	}

	public class Split : BaseElement
	{
		public Split(Node node) : base(node)
		{
		}

		public SplitType GetSplitType()
		{
			// A missing Type attribute reads as an empty string and gives XOR; other text is
			// matched case-insensitively, and text naming no member makes Enum.Parse throw.
			return ParseEnum(this.node.GetAttribute("Type"), SplitType.XOR);
		}
	}

	public class Join : BaseElement
	{
		public Join(Node node) : base(node)
		{
		}

		public JoinType GetJoinType()
		{
			return ParseEnum(this.node.GetAttribute("Type"), JoinType.XOR);
		}
	}

	public enum SplitType
	{
		XOR,
		AND
	}

	public enum JoinType
	{
		XOR,
		AND
	}

	public class Transitions : BaseElement
	{
		public Transitions(Node node) : base(node)
		{
		}

		public IList GetTransitions()
		{
			return this.List("Transition", delegate(Node n) { return new Transition(n); });
		}
	}

	public class Transition : BaseElementWithIdName
	{
		public Transition(Node node) : base(node)
		{
		}

		public string GetFrom()
		{
			return this.node.GetAttribute("From");
		}

		public string GetTo()
		{
			return this.node.GetAttribute("To");
		}

		//没有 Condition 元素时是无条件的 CONDITION
		public Condition GetCondition()
		{
			// Without a Condition child the wrapper holds an empty node, so the type comes out as
			// CONDITION and the text is empty.
			return new Condition(this.Child("Condition"));
		}
	}

	public class Condition : BaseElement
	{
		public Condition(Node node) : base(node)
		{
		}

		public string GetText()
		{
			return this.node.GetText();
		}

		//设计器把例外转移写作 DEFAULTEXECEPTION
		public ConditionType GetConditionType()
		{
			string type = this.node.GetAttribute("Type");
			// Both spellings map to EXCEPTION before ParseEnum is reached, since ConditionType has
			// no member with either name and Enum.Parse would throw on them.
			if (type == "DEFAULTEXECEPTION" || type == "DEFAULTEXCEPTION")
				return ConditionType.EXCEPTION;
			return ParseEnum(type, ConditionType.CONDITION);
		}
	}

	public enum ConditionType
	{
		CONDITION,
		OTHERWISE,
		EXCEPTION,
		AGREE,
		REJECT
	}
}
