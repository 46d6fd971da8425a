/*
 * Wrappers for the top of an XPDL document: the package with its header, processes and
 * package-level applications. Each process exposes its activities, transitions, participants,
 * applications, data fields, formal parameters and activity sets, alongside the participant
 * details. Every section getter goes through Child, so a missing section yields an empty wrapper
 * whose lists are empty, never null. NodeFactory supplies the root Node that a Package wraps.
 */
using System.Collections;
using SYVIZA.WorkFlow.XPDL.Utility;

namespace SYVIZA.WorkFlow.XPDLParser.Elements
{
	/// <summary>
	/// XPDL 包：文档的根元素
	/// </summary>
	public class Package : BaseElementWithIdName
	{
		public Package(Node node) : base(node)
		{
		}

		public PackageHeader GetPackageHeader()
		{
			return new PackageHeader(this.Child("PackageHeader"));
		}

		public WorkflowProcesses GetWorkflowProcesses()
		{
			return new WorkflowProcesses(this.Child("WorkflowProcesses"));
		}

		public Applications GetApplications()
		{
			// These are the package-level applications; WorkflowProcess.GetApplications reads
			// those declared inside one process, and the two lists are separate.
			return new Applications(this.Child("Applications"));
		}
	}

	public class PackageHeader : BaseElement
	{
		public PackageHeader(Node node) : base(node)
		{
		}

		public string GetVendor()
		{
			// Text of the Vendor child, empty when the header or the element is absent.
			return this.ChildText("Vendor");
		}
	}

	public class WorkflowProcesses : BaseElement
	{
		public WorkflowProcesses(Node node) : base(node)
		{
		}

		public IList GetWorkflowProcesses()
		{
			// Only direct WorkflowProcess children are listed, in document order.
			return this.List("WorkflowProcess", delegate(Node n) { return new WorkflowProcess(n); });
		}

		public WorkflowProcess GetWorkflowProcessById(string id)
		{
			// Null when no process has that Id; the list is rebuilt on every call.
			return (WorkflowProcess)FindById(this.GetWorkflowProcesses(), id);
		}
	}

	/// <summary>
	/// 流程：活动、转移、参与者、应用、数据域、形式参数、活动集和扩展属性
	/// </summary>
	public class WorkflowProcess : BaseElementWithIdName
	{
		public WorkflowProcess(Node node) : base(node)
		{
		}

		public Activities GetActivities()
		{
			return new Activities(this.Child("Activities"));
		}

		public Transitions GetTransitions()
		{
			return new Transitions(this.Child("Transitions"));
		}

		public Applications GetApplications()
		{
			return new Applications(this.Child("Applications"));
		}

		public Participants GetParticipants()
		{
			return new Participants(this.Child("Participants"));
		}

		public DataFields GetDataFields()
		{
			return new DataFields(this.Child("DataFields"));
		}

		public FormalParameters GetFormalParameters()
		{
			return new FormalParameters(this.Child("FormalParameters"));
		}

		public ActivitySets GetActivitySets()
		{
			return new ActivitySets(this.Child("ActivitySets"));
		}
	}

	public class ActivitySets : BaseElement
	{
		public ActivitySets(Node node) : base(node)
		{
		}

		public IList GetActivitySets()
		{
			return this.List("ActivitySet", delegate(Node n) { return new ActivitySet(n); });
		}
	}

	/// <summary>
	/// 活动集：块活动引用的一组活动和转移
	/// </summary>
	public class ActivitySet : BaseElementWithIdName
	{
		public ActivitySet(Node node) : base(node)
		{
		}

		/// <summary>
		/// Uses the same wrapper types as a process's own Activities and Transitions, so the same
		/// reading code serves both.
		/// </summary>
		public Activities GetActivities()
		{
			return new Activities(this.Child("Activities"));
		}

		public Transitions GetTransitions()
		{
			return new Transitions(this.Child("Transitions"));
		}
	}

	public class Participants : BaseElement
	{
		public Participants(Node node) : base(node)
		{
		}

		public IList GetParticipants()
		{
			return this.List("Participant", delegate(Node n) { return new Participant(n); });
		}
	}

	public class Participant : BaseElementWithIdName
	{
		public Participant(Node node) : base(node)
		{
		}

		public ParticipantType GetParticipantType()
		{
			return new ParticipantType(this.Child("ParticipantType"));
		}

		public ExternalReference GetExternalReference()
		{
			return new ExternalReference(this.Child("ExternalReference"));
		}
	}

	public class ParticipantType : BaseElement
	{
		public ParticipantType(Node node) : base(node)
		{
		}

		public ParticipantTypeType GetParticipantTypeType()
		{
			// An absent Type reads as ROLE.
			return ParseEnum(this.node.GetAttribute("Type"), ParticipantTypeType.ROLE);
		}
	}

	/// <summary>
	/// Has the same members as the model's PDParticipantType, but it is a separate type, so
	/// converting between them needs an explicit mapping.
	/// </summary>
	public enum ParticipantTypeType
	{
		HUMAN,
		ORGANIZATIONAL_UNIT,
		RESOURCE,
		RESOURCE_SET,
		ROLE,
		SYSTEM
	}

	public class ExternalReference : BaseElement
	{
		public ExternalReference(Node node) : base(node)
		{
		}

		public string GetXref()
		{
			// The attribute names are lowercase, and XmlElement.GetAttribute matches names
			// case-sensitively.
			return this.node.GetAttribute("xref");
		}

		public string GetLocation()
		{
			return this.node.GetAttribute("location");
		}

		//XPDL 的 namespace 属性
		public string GetName()
		{
			return this.node.GetAttribute("namespace");
		}
	}
}
