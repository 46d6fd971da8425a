/*
 * Checks the round trip between parsed XPDL and the editable model. A namespaced XPDL 1.0 package
 * is parsed into elements and ModelFactory turns it into a PDPackage. The test edits that model,
 * writes it out with ToXML, parses the output again and reads changed and unchanged definitions
 * through the element API. Escaped characters in names, descriptions and conditions make the trip
 * cover XML escaping too. A second test shows that a start-of-workflow reference naming no
 * activity makes model creation throw.
 */
using System.Collections;
using System.Xml;
using SYVIZA.WorkFlow.XPDL.Utility;
using SYVIZA.WorkFlow.XPDLDefine;
using SYVIZA.WorkFlow.XPDLParser.Elements;
using Xunit;

namespace SYVIZA.Tests
{
	public class XPDLModelTests
	{
		/// <summary>
		/// The default XPDL 1.0 namespace and the &amp;amp; and &amp;lt; escapes are deliberate:
		/// reading back "经理&amp;副经理" or "&lt; 30" shows the writer escapes them again.
		/// </summary>
		private const string Xpdl10 = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<Package Id=""pkg"" Name=""请假&amp;出差包"" xmlns=""http://www.wfmc.org/2002/XPDL1.0"">
  <PackageHeader><XPDLVersion>1.0</XPDLVersion><Vendor>SYVIZA</Vendor><Created>2026</Created></PackageHeader>
  <WorkflowProcesses>
    <WorkflowProcess Id=""leave"" Name=""请假&amp;调休"">
      <DataFields><DataField Id=""days"" Name=""天数""><DataType><BasicType Type=""INTEGER""/></DataType><InitialValue>1</InitialValue><Length>4</Length><Description>请假天数 &lt; 30</Description></DataField></DataFields>
      <Participants><Participant Id=""mgr"" Name=""经理&amp;副经理""><ParticipantType Type=""ROLE""/><Description>部门经理</Description></Participant></Participants>
      <Applications><Application Id=""form"" Name=""表单""><Description>请假单&amp;附件</Description><FormalParameters>
        <FormalParameter Id=""T_App_Leave.Days"" Index=""1"" Mode=""OUT""><DataType><BasicType Type=""INTEGER""/></DataType><Description>天数&lt;=30</Description></FormalParameter>
        <FormalParameter Id=""T_App_Leave.Reason"" Index=""2"" Mode=""IN""><DataType><BasicType Type=""STRING""/></DataType><Description>原因</Description></FormalParameter>
      </FormalParameters></Application></Applications>
      <Activities>
        <Activity Id=""a1"" Name=""申请"">
          <Implementation><Tool Id=""form"" Type=""APPLICATION""><ActualParameters><ActualParameter>T_App_Leave.Days</ActualParameter></ActualParameters></Tool></Implementation>
          <Performer>1|1</Performer><FinishMode><Manual/></FinishMode>
          <TransitionRestrictions><TransitionRestriction><Split Type=""XOR""/></TransitionRestriction></TransitionRestrictions>
          <ExtendedAttributes><ExtendedAttribute Name=""ActivityType"" Value=""Start""/><ExtendedAttribute Name=""DefineType""><PersonCount Value=""0""/></ExtendedAttribute></ExtendedAttributes>
        </Activity>
        <Activity Id=""a2"" Name=""路由""><Route/><Performer>2|e1</Performer><FinishMode><Automatic/></FinishMode></Activity>
      </Activities>
      <Transitions><Transition Id=""t1"" Name=""长假"" From=""a1"" To=""a2""><Condition Type=""CONDITION"">T_App_Leave.Days &lt; 30</Condition></Transition></Transitions>
      <ExtendedAttributes><ExtendedAttribute Name=""StartOfWorkflow"" Value=""a1""/><ExtendedAttribute Name=""EndOfWorkflow"" Value=""a2""/></ExtendedAttributes>
    </WorkflowProcess>
  </WorkflowProcesses>
</Package>";

		/// <summary>
		/// Loads the text into an XmlDocument and wraps the node NodeFactory builds in a Package;
		/// both the source and the rewritten XML go through here.
		/// </summary>
		private static Package Parse(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			return new Package(NodeFactory.CreateNodeFromXmlDocument(doc));
		}

		// X1：载入、修改、写回 XPDL，再解析时修改与其余定义都在
		[Fact]
		public void PackageLoadedChangedAndWrittenBack()
		{
			PDPackage pkg = new ModelFactory().CreatePackage(Parse(Xpdl10));
			PDProcess process = pkg.Processes["leave"];
			// The start activity comes from the StartOfWorkflow extended attribute, which names
			// "a1".
			Assert.Equal("a1", process.StartActivity.ID);
			process.Activities["a1"].Name = "提交申请";
			PDExtendedAttribute attr = process.ExtendedAttributes["StartOfWorkflow"];
			attr.Name = "Owner";
			// The new value holds an ampersand and double quotes, so the written XML has to escape
			// both.
			attr.Value = "e1 & \"e2\"";
			// Stored under the new name; after the write, the asserts expect Owner with this value
			// and StartOfWorkflow still naming "a1".
			process.ExtendedAttributes["Owner"] = attr;

			// Parsing ToXML's output from scratch means each assert below checks the written text,
			// not the in-memory model.
			Package again = Parse(pkg.ToXML());
			Assert.Equal("SYVIZA", again.GetPackageHeader().GetVendor());
			WorkflowProcess wp = again.GetWorkflowProcesses().GetWorkflowProcessById("leave");
			Activity start = wp.GetActivities().GetActivityById("a1");
			Assert.Equal("提交申请", start.GetName());
			Assert.Equal("e1 & \"e2\"", wp.GetExtendedAttributes().GetExtendedAttributeByName("Owner").GetValue());
			Assert.Equal("a1", wp.GetExtendedAttributes().GetExtendedAttributeByName("StartOfWorkflow").GetValue());
			Assert.Equal("Start", start.GetExtendedAttributes().GetExtendedAttributeByName("ActivityType").GetValue());
			// DefineType carries no Value of its own; its PersonCount child is found by name and
			// its attribute is read.
			Assert.Equal("0", start.GetExtendedAttributes().GetExtendedAttributeByName("DefineType").GetNodeByName("PersonCount").GetAttribute("Value"));
			Assert.Equal("1|1", start.GetPerformer());
			Assert.Equal(SplitType.XOR, ((TransitionRestriction)start.GetTransitionRestrictions().GetTransitionRestrictions()[0]).GetSplit().GetSplitType());
			// The implementation's first entry is the Tool that refers to the "form" application.
			Tool tool = (Tool)((IList)((Implementation)start.GetActivityType()).GetImplementation())[0];
			Assert.Equal("form", tool.GetId());
			Assert.Equal("T_App_Leave.Days", tool.GetActualParameters().GetActualParameters()[0]);
			Activity route = wp.GetActivities().GetActivityById("a2");
			Assert.IsType<Route>(route.GetActivityType());
			Assert.IsType<Automatic>(route.GetFinishMode().GetMode());

			Transition t = (Transition)wp.GetTransitions().GetTransitions()[0];
			Assert.Equal("a1", t.GetFrom());
			Assert.Equal("a2", t.GetTo());
			// The source wrote the condition with &lt;; GetText gives back the plain "<".
			Assert.Equal("T_App_Leave.Days < 30", t.GetCondition().GetText());

			Participant mgr = (Participant)wp.GetParticipants().GetParticipants()[0];
			Assert.Equal(ParticipantTypeType.ROLE, mgr.GetParticipantType().GetParticipantTypeType());
			Assert.Equal("经理&副经理", mgr.GetName());
			Assert.Equal("请假&调休", wp.GetName());
			// The application's definition is its FormalParameters; the first of them, Days, was
			// declared with Mode OUT.
			FormalParameter days = (FormalParameter)((FormalParameters)wp.GetApplications().GetApplicationById("form").GetDefination()).GetFormalParameters()[0];
			Assert.Equal(FormalParameterMode.OUT, days.GetFormalParameterMode());
			DataField field = (DataField)wp.GetDataFields().GetDataFields()[0];
			Assert.Equal("1", field.GetInitialValue());
			// The DataField's type element is a BasicType, whose INTEGER value survives the
			// rewrite.
			Assert.Equal(BasicTypeType.INTEGER, ((BasicType)field.GetDataType().GetDataTypes()).GetBasicTypeType());
		}

		[Fact]
		public void MissingStartActivityIsNotFound()
		{
			// Only the StartOfWorkflow value changes, to an id that no activity has.
			Package pkg = Parse(Xpdl10.Replace("Name=\"StartOfWorkflow\" Value=\"a1\"", "Name=\"StartOfWorkflow\" Value=\"none\""));
			Assert.Throws<PDObjectNotFound>(() => new ModelFactory().CreatePackage(pkg));
		}
	}
}
