/*
 * Object model for XPDL activities, activity sets and transitions. Each class is built either
 * empty or from a parsed XPDL element through a ModelFactory, and ToXML writes it back as XPDL
 * text. PDActivity writes the markup common to all activities and leaves the implementation part
 * to RealActivityXml, which PDToolActivity fills with its tools. The collections key their items
 * by XPDL Id, and PDTransition keeps its end activities' ids until its From and To properties are
 * set.
 */
using System.Collections;
using SYVIZA.WorkFlow.XPDL.Utility;
using SYVIZA.WorkFlow.XPDLParser.Elements;

namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// 活动：说明、处理人、完成方式、分支与合并类型和扩展属性，
	/// 具体的实现（Route、Tool、SubFlow、BlockActivity、No）由子类写出。
	/// </summary>
	public abstract class PDActivity : PDObjectWithIdName
	{
		private string desc;
		private string performer;
		private string finishMode;
		private string splitType;
		private string joinType;
		private PDExtendedAttributes pdExtendedAttributes;

		protected internal PDActivity(ModelFactory factory) : base(factory)
		{
			// Empty split and join types mean ToXML writes no TransitionRestrictions, and a new
			// activity finishes Manual.
			this.desc = this.performer = this.splitType = this.joinType = "";
			this.finishMode = "Manual";
			this.pdExtendedAttributes = Factory.CreateExtendedAttributes();
		}

		protected internal PDActivity(ModelFactory factory, Activity act) : base(factory, act)
		{
			this.desc = act.GetDescription();
			this.performer = act.GetPerformer();
			// Any finish mode object other than Automatic is recorded as Manual.
			this.finishMode = (act.GetFinishMode().GetMode() is Automatic) ? "Automatic" : "Manual";
			this.splitType = this.joinType = "";
			IList restrictions = act.GetTransitionRestrictions().GetTransitionRestrictions();
			// Only the first TransitionRestriction is read. Split and join both come from it,
			// stored as the ToString of their type values.
			if (restrictions.Count > 0)
			{
				this.splitType = ((TransitionRestriction)restrictions[0]).GetSplit().GetSplitType().ToString();
				this.joinType = ((TransitionRestriction)restrictions[0]).GetJoin().GetJoinType().ToString();
			}
			this.pdExtendedAttributes = Factory.CreateExtendedAttributes(act.GetExtendedAttributes());
		}

		public string Description
		{
			get
			{
				return desc;
			}
			set
			{
				desc = value;
			}
		}

		//处理人 "类型|编号,编号"
		public string Performer
		{
			get
			{
				return performer;
			}
			set
			{
				performer = value;
			}
		}

		//Manual 或 Automatic
		public string FinishMode
		{
			get
			{
				return finishMode;
			}
			set
			{
				finishMode = value;
			}
		}

		//AND 或 XOR，"" 表示没有转移限制
		public string SplitType
		{
			get
			{
				return splitType;
			}
			set
			{
				splitType = value;
			}
		}

		public string JoinType
		{
			get
			{
				return joinType;
			}
			set
			{
				joinType = value;
			}
		}

		public PDExtendedAttributes ExtendedAttributes
		{
			get
			{
				return pdExtendedAttributes;
			}
		}

		protected virtual string RealActivityXml
		{
			get
			{
				// With no implementation, the activity writes nothing between Description and
				// Performer.
				return "";
			}
		}

		public override string ToXML()
		{
			string retXml = "<Activity Id=\"" + XmlTagFilter.toEsc(this.ID) + "\" Name=\"" + XmlTagFilter.toEsc(this.Name) + "\">";
			retXml += "<Description>" + XmlTagFilter.toEsc(this.Description) + "</Description>";
			retXml += this.RealActivityXml;
			retXml += "<Performer>" + XmlTagFilter.toEsc(this.Performer) + "</Performer>";
			// FinishMode is written unescaped as an element name: "Manual" gives
			// <FinishMode><Manual /></FinishMode>.
			retXml += "<FinishMode><" + this.FinishMode + " /></FinishMode>";
			// Restrictions are written when either type is set, and the unset one appears as
			// Type="". The split and join types are not escaped.
			if (this.SplitType != "" || this.JoinType != "")
			{
				retXml += "<TransitionRestrictions><TransitionRestriction>";
				retXml += "<Join Type=\"" + this.JoinType + "\" /><Split Type=\"" + this.SplitType + "\" />";
				retXml += "</TransitionRestriction></TransitionRestrictions>";
			}
			retXml += this.ExtendedAttributes.ToXML();
			retXml += "</Activity>";
			return retXml;
		}
	}

	/// <summary>
	/// 由工具（应用或 DLL 方法）实现的活动，引擎执行的就是这种活动
	/// </summary>
	public class PDToolActivity : PDActivity
	{
		private IList tools;

		protected internal PDToolActivity(ModelFactory factory) : base(factory)
		{
			this.tools = new ArrayList();
		}

		protected internal PDToolActivity(ModelFactory factory, Activity act) : base(factory, act)
		{
			this.tools = new ArrayList();
			// The activity type is cast to Implementation, so a tool activity must come from an
			// activity whose type is an implementation. Each parsed Tool is wrapped by the
			// factory, in order.
			foreach (Tool tool in (IList)((Implementation)act.GetActivityType()).GetImplementation())
			{
				this.tools.Add(Factory.CreateTool(tool));
			}
		}

		public IList Tools
		{
			get
			{
				return tools;
			}
		}

		protected override string RealActivityXml
		{
			get
			{
				string retXml = "<Implementation>";
				// Tools are written in list order, and an empty list still writes an empty
				// Implementation element.
				foreach (PDTool tool in this.Tools)
				{
					retXml += tool.ToXML();
				}
				retXml += "</Implementation>";
				return retXml;
			}
		}
	}

	public class PDActivities : PDCollection
	{
		protected internal PDActivities(ModelFactory factory) : base(factory)
		{
		}

		protected internal PDActivities(ModelFactory factory, Activities acts) : base(factory)
		{
			foreach (Activity act in acts.GetActivities())
			{
				// Each activity is stored under its XPDL Id through the typed indexer.
				this[act.GetId()] = this.Factory.CreateActivity(act);
			}
		}

		public PDActivity this[string id]
		{
			get
			{
				// as gives null instead of an exception when the stored object is not a
				// PDActivity.
				return base[id] as PDActivity;
			}
			set
			{
				base[id] = value;
			}
		}

		protected override string ElementName
		{
			get
			{
				return "Activities";
			}
		}
	}

	/// <summary>
	/// 活动集：块活动引用的一组活动和转移
	/// </summary>
	public class PDActivitySet : PDObjectWithIdName
	{
		private PDActivities pdActivities;
		private PDTransitions pdTransitions;

		protected internal PDActivitySet(ModelFactory factory, ActivitySet set) : base(factory, set)
		{
			this.pdActivities = Factory.CreateActivities(set.GetActivities());
			this.pdTransitions = Factory.CreateTransitions(set.GetTransitions());
		}

		public override string ToXML()
		{
			// Only the Id is written, so the set's Name is not part of the element.
			return "<ActivitySet Id=\"" + XmlTagFilter.toEsc(this.ID) + "\">" + this.pdActivities.ToXML() + this.pdTransitions.ToXML() + "</ActivitySet>";
		}
	}

	public class PDActivitySets : PDCollection
	{
		protected internal PDActivitySets(ModelFactory factory) : base(factory)
		{
		}

		protected internal PDActivitySets(ModelFactory factory, ActivitySets sets) : base(factory)
		{
			foreach (ActivitySet set in sets.GetActivitySets())
			{
				this[set.GetId()] = this.Factory.CreateActivitySet(set);
			}
		}

		protected override string ElementName
		{
			get
			{
				return "ActivitySets";
			}
		}
	}

	/// <summary>
	/// 转移：起止活动和条件
	/// </summary>
	public class PDTransition : PDObjectWithIdName
	{
		private string fromID;
		private string toID;
		private PDActivity from;
		private PDActivity to;
		private PDCondition condition;

		protected internal PDTransition(ModelFactory factory, Transition transition) : base(factory, transition)
		{
			// Only the ids are kept here, and From and To stay null until their setters are
			// called.
			this.fromID = transition.GetFrom();
			this.toID = transition.GetTo();
			this.condition = Factory.CreateCondition(transition.GetCondition());
		}

		public PDActivity From
		{
			get
			{
				return from;
			}
			set
			{
				from = value;
			}
		}

		public PDActivity To
		{
			get
			{
				return to;
			}
			set
			{
				to = value;
			}
		}

		//与活动连接后取活动的 Id
		public string FromActID
		{
			get
			{
				// Once From is set, the activity's current ID is used in place of the id read from
				// XPDL.
				return from == null ? fromID : from.ID;
			}
		}

		public string ToActID
		{
			get
			{
				return to == null ? toID : to.ID;
			}
		}

		public PDCondition Condition
		{
			get
			{
				return condition;
			}
		}

		public override string ToXML()
		{
			string retXml = "<Transition Id=\"" + XmlTagFilter.toEsc(this.ID) + "\" Name=\"" + XmlTagFilter.toEsc(this.Name)
				+ "\" From=\"" + XmlTagFilter.toEsc(this.FromActID) + "\" To=\"" + XmlTagFilter.toEsc(this.ToActID) + "\">";
			// The condition's markup is written inside the Transition element.
			retXml += this.Condition.ToXML();
			retXml += "</Transition>";
			return retXml;
		}
	}

	public class PDTransitions : PDCollection
	{
		protected internal PDTransitions(ModelFactory factory) : base(factory)
		{
		}

		protected internal PDTransitions(ModelFactory factory, Transitions transitions) : base(factory)
		{
			foreach (Transition transition in transitions.GetTransitions())
			{
				// Transitions are keyed by their XPDL Id.
				this[transition.GetId()] = this.Factory.CreateTransition(transition);
			}
		}

		protected override string ElementName
		{
			get
			{
				return "Transitions";
			}
		}
	}
}
