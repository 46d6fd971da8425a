/*
 * Builds every process-definition model object by handing this factory to the model constructor.
 * Most model types have two creators: a parameterless one for an empty object, and an overload
 * that wraps a parsed XPDL element from the parser namespace. CreateActivity also picks the
 * activity subclass from the parsed activity's type. All methods are virtual, so a subclass can
 * return its own model types while callers keep going through the same methods.
 */
using SYVIZA.WorkFlow.XPDLParser.Elements;

namespace SYVIZA.WorkFlow.XPDLDefine
{
	/// <summary>
	/// 流程定义模型的工厂：模型对象只能由它创建。CreatePackage(Package) 由解析后的 XPDL 建立模型，
	/// CreatePackage() 建立空的包；模型的 ToXML 写回 XPDL。
	/// </summary>
	public class ModelFactory
	{
		/// <summary>
		/// Gives an empty package for building a definition from scratch; the other parameterless
		/// creators likewise give empty parts to fill.
		/// </summary>
		public virtual PDPackage CreatePackage()
		{
			return new PDPackage(this);
		}

		/// <summary>
		/// Entry point for a parsed document: pkg wraps the XPDL root element, and the model is
		/// built from its contents.
		/// </summary>
		public virtual PDPackage CreatePackage(Package pkg)
		{
			return new PDPackage(this, pkg);
		}

		public virtual PDPackageHeader CreatePackageHeader()
		{
			return new PDPackageHeader(this);
		}

		public virtual PDPackageHeader CreatePackageHeader(PackageHeader header)
		{
			return new PDPackageHeader(this, header);
		}

		public virtual PDProcesses CreateProcesses()
		{
			return new PDProcesses(this);
		}

		public virtual PDProcesses CreateProcesses(WorkflowProcesses processes)
		{
			return new PDProcesses(this, processes);
		}

		/// <summary>
		/// Has no parameterless overload, so a process model is only ever created here from a
		/// parsed WorkflowProcess.
		/// </summary>
		public virtual PDProcess CreateProcess(WorkflowProcess process)
		{
			return new PDProcess(this, process);
		}

		public virtual PDActivities CreateActivities()
		{
			return new PDActivities(this);
		}

		public virtual PDActivities CreateActivities(Activities acts)
		{
			return new PDActivities(this, acts);
		}

		//按活动的实现方式创建对应的活动类
		public virtual PDActivity CreateActivity(Activity act)
		{
			// GetActivityType checks Implementation, then Route, then BlockActivity, and throws
			// ObjectNotFound when none is present, so an activity without a type fails here rather
			// than yielding a model.
			object type = act.GetActivityType();
			if (type is Route)
				return new PDRouteActivity(this, act);
			if (type is BlockActivity)
				return new PDBlockActivity(this, act);
			// Reaching this line means the type was neither Route nor BlockActivity, so it is an
			// Implementation and the cast holds; GetImplementation returns No, SubFlow or an IList
			// of Tool wrappers, tested in that order below.
			object implementation = ((Implementation)type).GetImplementation();
			if (implementation is SubFlow)
				return new PDSubflowActivity(this, act);
			if (implementation is No)
				return new PDNoActivity(this, act);
			// Every tool list lands here, including an empty one from an Implementation with no
			// children; for example, an Implementation holding one Tool with Id t1 gives a
			// one-item list and a PDToolActivity.
			return new PDToolActivity(this, act);
		}

		public virtual PDActivitySets CreateActivitySets()
		{
			return new PDActivitySets(this);
		}

		public virtual PDActivitySets CreateActivitySets(ActivitySets sets)
		{
			return new PDActivitySets(this, sets);
		}

		public virtual PDActivitySet CreateActivitySet(ActivitySet set)
		{
			return new PDActivitySet(this, set);
		}

		public virtual PDTransitions CreateTransitions()
		{
			return new PDTransitions(this);
		}

		public virtual PDTransitions CreateTransitions(Transitions transitions)
		{
			return new PDTransitions(this, transitions);
		}

		public virtual PDTransition CreateTransition(Transition transition)
		{
			return new PDTransition(this, transition);
		}

		public virtual PDCondition CreateCondition(Condition condition)
		{
			return new PDCondition(this, condition);
		}

		public virtual PDTool CreateTool(Tool tool)
		{
			return new PDTool(this, tool);
		}

		public virtual PDActualParameters CreateActualParameters()
		{
			return new PDActualParameters(this);
		}

		public virtual PDActualParameters CreateActualParameters(ActualParameters aps)
		{
			return new PDActualParameters(this, aps);
		}

		public virtual PDSubFlow CreateSubFlow(SubFlow subflow)
		{
			return new PDSubFlow(this, subflow);
		}

		public virtual PDParticipants CreateParticipants()
		{
			return new PDParticipants(this);
		}

		public virtual PDParticipants CreateParticipants(Participants ps)
		{
			return new PDParticipants(this, ps);
		}

		public virtual PDParticipant CreateParticipant(Participant participant)
		{
			return new PDParticipant(this, participant);
		}

		public virtual PDApplications CreateApplications()
		{
			return new PDApplications(this);
		}

		public virtual PDApplications CreateApplications(Applications apps)
		{
			return new PDApplications(this, apps);
		}

		/// <summary>
		/// Nothing here inspects Application.GetDefination, so the caller must choose between this
		/// and CreateApplicationWithExternalRefrence to match the parsed definition.
		/// </summary>
		public virtual PDApplicationWithFormalParameters CreateApplicationWithFormalParameters(Application app)
		{
			return new PDApplicationWithFormalParameters(this, app);
		}

		public virtual PDApplicationWithExternalRefrence CreateApplicationWithExternalRefrence(Application app)
		{
			return new PDApplicationWithExternalRefrence(this, app);
		}

		public virtual PDExternalReference CreateExternalReference()
		{
			return new PDExternalReference(this);
		}

		public virtual PDExternalReference CreateExternalReference(ExternalReference eref)
		{
			return new PDExternalReference(this, eref);
		}

		public virtual PDFormalParameters CreateFormalParameters()
		{
			return new PDFormalParameters(this);
		}

		public virtual PDFormalParameters CreateFormalParameters(FormalParameters fps)
		{
			return new PDFormalParameters(this, fps);
		}

		public virtual PDFormalParameter CreateFormalParameter(FormalParameter fp)
		{
			return new PDFormalParameter(this, fp);
		}

		public virtual PDDataType CreateDataType()
		{
			return new PDDataType(this);
		}

		public virtual PDDataType CreateDataType(DataType type)
		{
			return new PDDataType(this, type);
		}

		public virtual PDDataFields CreateDataFields()
		{
			return new PDDataFields(this);
		}

		public virtual PDDataFields CreateDataFields(DataFields dfs)
		{
			return new PDDataFields(this, dfs);
		}

		public virtual PDDataField CreateDataField(DataField df)
		{
			return new PDDataField(this, df);
		}

		public virtual PDExtendedAttributes CreateExtendedAttributes()
		{
			return new PDExtendedAttributes(this);
		}

		public virtual PDExtendedAttributes CreateExtendedAttributes(ExtendedAttributes attrs)
		{
			return new PDExtendedAttributes(this, attrs);
		}

		public virtual PDExtendedAttribute CreateExtendedAttribute()
		{
			return new PDExtendedAttribute(this);
		}

		/// <summary>
		/// Like every wrapping overload, this passes the parsed element straight to the model
		/// constructor without checking it.
		/// </summary>
		public virtual PDExtendedAttribute CreateExtendedAttribute(ExtendedAttribute attr)
		{
			return new PDExtendedAttribute(this, attr);
		}
	}
}
