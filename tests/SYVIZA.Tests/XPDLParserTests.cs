/*
 * Reads a designer-style XPDL package through the element parser and checks the values the
 * workflow engine relies on: activity types, performers, finish modes, split and join types,
 * nested extended-attribute nodes, tools with actual parameters, transition condition types and
 * formal parameter modes. Process parses the text and returns the workflow process with Id "1",
 * handing out the Package as well for package-level lookups. Lookups that miss return null, as
 * shown for extended attributes, child nodes and application ids. A last test uses a namespaced
 * XPDL 1.0 document and shows that an application with no content throws once its definition is
 * read.
 */
using System.Collections;
using System.Xml;
using SYVIZA.WorkFlow.XPDL.Utility;
using SYVIZA.WorkFlow.XPDLParser.Elements;
using Xunit;

namespace SYVIZA.Tests
{
	public class XPDLParserTests
	{
		//设计器形式的 XPDL：会签、XOR 分支（CONDITION、OTHERWISE）、DEFAULTEXECEPTION、手工与自动活动
		private const string DesignerXpdl = @"<?xml version=""1.0"" encoding=""utf-8""?>
<Package Id=""pkg"" Name=""pkg"">
  <Applications><Application Id=""模式1""><FormalParameters>
    <FormalParameter Id=""T_App_Leave.Days"" Mode=""OUT"" description=""天数""/>
    <FormalParameter Id=""T_App_Leave.Reason"" Mode=""IN"" description=""原因""/>
    <FormalParameter Id=""T_App_Leave.Memo"" Mode=""INOUT"" description=""备注""/>
    <FormalParameter Id=""T_App_Leave.Other"" Mode="""" description=""其他""/>
  </FormalParameters></Application></Applications>
  <WorkflowProcesses><WorkflowProcess Id=""1"" Name=""请假"">
    <Activities>
      <Activity Id=""1"" Name=""申请"">
        <Implementation><Tool Id=""模式1"" Type=""APPLICATION""/></Implementation>
        <FinishMode><Manual/></FinishMode>
        <Performer>1|1</Performer>
        <TransitionRestrictions><TransitionRestriction><Split Type=""XOR""><TransitionRefs><TransitionRef Id=""1""/></TransitionRefs></Split></TransitionRestriction></TransitionRestrictions>
        <ExtendedAttributes>
          <ExtendedAttribute Name=""ActivityType"" Value=""Start""/>
          <ExtendedAttribute Name=""DefineType""><DefineType Value=""0""/><PerCount Value=""""/><PersonCount Value=""0""/></ExtendedAttribute>
        </ExtendedAttributes>
      </Activity>
      <Activity Id=""2"" Name=""会签"">
        <Implementation><Tool Id=""模式1"" Type=""APPLICATION""/></Implementation>
        <FinishMode><Manual/></FinishMode>
        <Performer>2|e1,e2,e3</Performer>
        <TransitionRestrictions><TransitionRestriction><Join Type=""AND""/></TransitionRestriction></TransitionRestrictions>
        <ExtendedAttributes>
          <ExtendedAttribute Name=""ActivityType"" Value=""Sign""/>
          <ExtendedAttribute Name=""DefineType""><DefineType Value=""1""/><PersonCount Value=""2""/></ExtendedAttribute>
        </ExtendedAttributes>
      </Activity>
      <Activity Id=""3"" Name=""调用"">
        <Implementation><Tool Id=""Run"" Type=""APPLICATION""><ActualParameters><ActualParameter>T_App_Leave.Days</ActualParameter><ActualParameter>7</ActualParameter></ActualParameters></Tool></Implementation>
        <FinishMode><Automatic/></FinishMode>
        <Performer>4|r1</Performer>
        <ExtendedAttributes>
          <ExtendedAttribute Name=""ActivityType"" Value=""CallDLL""/>
          <ExtendedAttribute Name=""DefineType""><DefineType Value=""3""/><DllInfo FileName=""a.dll"" ClassName=""A.B"" MethodName=""Run""/></ExtendedAttribute>
        </ExtendedAttributes>
      </Activity>
    </Activities>
    <Transitions>
      <Transition Id=""1"" Name=""长假"" From=""1"" To=""2""><Condition Type=""CONDITION"">T_App_Leave.Days &gt; 3</Condition><Description/><ExtendedAttributes/></Transition>
      <Transition Id=""2"" Name=""其他"" From=""1"" To=""3""><Condition Type=""OTHERWISE""></Condition><Description/><ExtendedAttributes/></Transition>
      <Transition Id=""3"" Name=""出错"" From=""1"" To=""3""><Condition Type=""DEFAULTEXECEPTION""></Condition><Description/><ExtendedAttributes/></Transition>
      <Transition Id=""4"" Name=""同意"" From=""2"" To=""3""><Condition Type=""AGREE""></Condition><Description/><ExtendedAttributes/></Transition>
      <Transition Id=""5"" Name=""直接"" From=""3"" To=""1""><Description/><ExtendedAttributes/></Transition>
    </Transitions>
    <ExtendedAttributes><ExtendedAttribute Name=""TableForms""><TableForm Id=""1"" cName=""请假单"">T_App_Leave</TableForm></ExtendedAttribute></ExtendedAttributes>
  </WorkflowProcess></WorkflowProcesses>
</Package>";

		/// <summary>
		/// The package goes out through an out parameter because the designer document keeps
		/// Applications at package level, outside the process.
		/// </summary>
		private static WorkflowProcess Process(string xml, out Package package)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			package = new Package(NodeFactory.CreateNodeFromXmlDocument(doc));
			return package.GetWorkflowProcesses().GetWorkflowProcessById("1");
		}

		// 活动：类型、处理人、完成方式、分支与合并类型、扩展属性及其子节点、工具与实际参数
		[Fact]
		public void ActivitiesReadAsTheEngineReadsThem()
		{
			Package package;
			WorkflowProcess wp = Process(DesignerXpdl, out package);
			Activities acts = wp.GetActivities();
			// The designer document has three Activity elements, so three entries are expected.
			Assert.Equal(3, acts.GetActivities().Count);

			Activity start = acts.GetActivityById("1");
			Assert.Equal("申请", start.GetName());
			Assert.Equal("Start", start.GetExtendedAttributes().GetExtendedAttributeByName("ActivityType").GetValue());
			Assert.Equal("1|1", start.GetPerformer());
			// The finish mode is compared through ToString, which here yields the full name of the
			// element class.
			Assert.Equal("SYVIZA.WorkFlow.XPDLParser.Elements.Manual", start.GetFinishMode().GetMode().ToString());
			Assert.Equal(SplitType.XOR, ((TransitionRestriction)start.GetTransitionRestrictions().GetTransitionRestrictions()[0]).GetSplit().GetSplitType());
			// An attribute that is present but empty reads as "", unlike a missing node, which
			// reads as null.
			Assert.Equal("", start.GetExtendedAttributes().GetExtendedAttributeByName("DefineType").GetNodeByName("PerCount").GetAttribute("Value"));
			// A lookup of an extended-attribute name that does not exist returns null instead of
			// throwing.
			Assert.Null(start.GetExtendedAttributes().GetExtendedAttributeByName("NoSuchName"));

			Activity sign = acts.GetActivityById("2");
			Assert.Equal(JoinType.AND, ((TransitionRestriction)sign.GetTransitionRestrictions().GetTransitionRestrictions()[0]).GetJoin().GetJoinType());
			ExtendedAttribute define = sign.GetExtendedAttributes().GetExtendedAttributeByName("DefineType");
			// Activity 2's DefineType has no PerCount child, so this lookup by name gives null.
			Assert.Null(define.GetNodeByName("PerCount"));
			Assert.Equal("2", define.GetNodeByName("PersonCount").GetAttribute("Value"));

			Activity dll = acts.GetActivityById("3");
			Assert.Equal("SYVIZA.WorkFlow.XPDLParser.Elements.Automatic", dll.GetFinishMode().GetMode().ToString());
			Assert.Equal("A.B", dll.GetExtendedAttributes().GetExtendedAttributeByName("DefineType").GetNodeByName("DllInfo").GetAttribute("ClassName"));
			// Activity 3's tool is named "Run", and no Application defines that id; the tool and
			// its parameters still parse.
			Tool tool = (Tool)((IList)((Implementation)dll.GetActivityType()).GetImplementation())[0];
			Assert.Equal("Run", tool.GetId());
			IList parameters = tool.GetActualParameters().GetActualParameters();
			// Actual parameters come back in document order and all as strings, the numeric 7
			// included.
			Assert.Equal(new object[] { "T_App_Leave.Days", "7" }, ((ArrayList)parameters).ToArray());
			// The returned list accepts writes, and the new value reads back through the same
			// list.
			parameters[0] = "5";
			Assert.Equal("5", parameters[0]);

			// The process-level TableForms attribute holds TableForm child nodes; the first gives
			// the table name as its text and "1" as its Id attribute.
			IList forms = wp.GetExtendedAttributes().GetExtendedAttributeByName("TableForms").GetNodes();
			Assert.Equal("T_App_Leave", ((Node)forms[0]).GetText());
			Assert.Equal("1", ((Node)forms[0]).GetAttribute("Id"));
		}

		// 转移：端点、条件文本与类型（DEFAULTEXECEPTION 为 EXCEPTION，没有 Condition 为无条件的 CONDITION）
		[Fact]
		public void TransitionConditionsAndFormModes()
		{
			Package package;
			WorkflowProcess wp = Process(DesignerXpdl, out package);
			// Transitions are listed in document order, so trans[i] is the transition with Id i+1;
			// for example, trans[2] is Id 3, "出错".
			IList trans = wp.GetTransitions().GetTransitions();
			Transition first = (Transition)trans[0];
			Assert.Equal("1", first.GetFrom());
			Assert.Equal("2", first.GetTo());
			// The source's &gt; comes back as a plain ">".
			Assert.Equal("T_App_Leave.Days > 3", first.GetCondition().GetText());
			Assert.Equal(ConditionType.CONDITION, first.GetCondition().GetConditionType());
			Assert.Equal(ConditionType.OTHERWISE, ((Transition)trans[1]).GetCondition().GetConditionType());
			// The designer's DEFAULTEXECEPTION type maps to ConditionType.EXCEPTION.
			Assert.Equal(ConditionType.EXCEPTION, ((Transition)trans[2]).GetCondition().GetConditionType());
			Assert.Equal(ConditionType.AGREE, ((Transition)trans[3]).GetCondition().GetConditionType());
			// Transition 5 has no Condition element, yet trans[4] still returns a condition: type
			// CONDITION with empty text.
			Assert.Equal(ConditionType.CONDITION, ((Transition)trans[4]).GetCondition().GetConditionType());
			Assert.Equal("", ((Transition)trans[4]).GetCondition().GetText());

			// The application is looked up on the package, where the designer document declares
			// it.
			Application app = package.GetApplications().GetApplicationById("模式1");
			IList fps = ((FormalParameters)app.GetDefination()).GetFormalParameters();
			Assert.Equal(FormalParameterMode.OUT, ((FormalParameter)fps[0]).GetFormalParameterMode());
			Assert.Equal(FormalParameterMode.IN, ((FormalParameter)fps[1]).GetFormalParameterMode());
			Assert.Equal(FormalParameterMode.INOUT, ((FormalParameter)fps[2]).GetFormalParameterMode());
			// The fourth parameter's empty Mode attribute gives FormalParameterMode.NONE.
			Assert.Equal(FormalParameterMode.NONE, ((FormalParameter)fps[3]).GetFormalParameterMode());
			Assert.Equal("T_App_Leave.Reason", ((FormalParameter)fps[1]).GetId());
			// An unknown id returns null here, whereas an application that exists without content
			// throws only when its definition is read.
			Assert.Null(package.GetApplications().GetApplicationById("none"));
		}

		// XPDL 1.0 默认命名空间的文档；没有定义的应用抛出 ObjectNotFound
		[Fact]
		public void NamespacedXpdl10Document()
		{
			// The default namespace covers every element, so the lookups below pass only if the
			// parser matches elements in that namespace. In this document Applications sits inside
			// the WorkflowProcess, and Application x is empty.
			string xml = "<Package Id=\"p\" Name=\"n\" xmlns=\"http://www.wfmc.org/2002/XPDL1.0\"><PackageHeader><Vendor>SYVIZA</Vendor></PackageHeader>"
				+ "<WorkflowProcesses><WorkflowProcess Id=\"1\" Name=\"w\"><Activities><Activity Id=\"a\" Name=\"A\"><Route/><Performer>2|e1</Performer></Activity></Activities>"
				+ "<Applications><Application Id=\"x\"/></Applications></WorkflowProcess></WorkflowProcesses></Package>";
			Package package;
			WorkflowProcess wp = Process(xml, out package);
			Assert.Equal("SYVIZA", package.GetPackageHeader().GetVendor());
			Activity a = wp.GetActivities().GetActivityById("a");
			Assert.Equal("2|e1", a.GetPerformer());
			// A Route child makes the activity type a Route rather than an Implementation.
			Assert.IsType<Route>(a.GetActivityType());
			// Finding x succeeds; only GetDefination throws, on an Application element with no
			// content.
			Assert.Throws<ObjectNotFound>(() => wp.GetApplications().GetApplicationById("x").GetDefination());
		}
	}
}
