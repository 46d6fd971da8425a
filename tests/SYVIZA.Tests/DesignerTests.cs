/*
 * Drives the workflow designer's forms directly: private event handlers and controls are reached
 * by reflection, and message boxes or prompts raised in the meantime are answered by a timer. Each
 * test starts from Designer, which resets the database and seeds one catalog and one flow. The
 * tests then check the effect of each form action by querying the database through Scalar. The
 * last test draws a flow on the canvas with simulated mouse events, saves it, reloads it, and runs
 * it through the workflow engine to its end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DrawWorkFlowC;
using SYVIZA.DB;
using SYVIZA.SystemFramework;
using SYVIZA.WorkFlow.Engine;
using Xunit;
using static SYVIZA.Tests.EngineFlow;

namespace SYVIZA.Tests
{
	//设计器的窗体在本进程中运行（CI 在 xvfb-run 下）；模态的消息框由计时器关闭并记下文字
	public class DesignerTests
	{
		/// <summary>
		/// Lets Call and Field reach the private handlers and controls of the designer forms.
		/// </summary>
		private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		/// <summary>
		/// Looks the method up by name alone, so an overloaded name makes GetMethod throw
		/// AmbiguousMatchException. An exception thrown inside the handler reaches the caller
		/// wrapped in TargetInvocationException.
		/// </summary>
		private static object Call(object target, string method, params object[] args)
		{
			return target.GetType().GetMethod(method, All).Invoke(target, args);
		}

		private static T Field<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, All).GetValue(target);
		}

		//运行 act，期间出现的消息框按“是/确定”关闭，返回它们的文字；其他模态窗口交给 handle
		private static List<string> Modal(Action act, Action<Form> handle = null)
		{
			// seen is filled first with the forms already open, so only windows that appear while
			// act runs are answered.
			List<string> messages = new List<string>();
			List<Form> seen = new List<Form>();
			foreach (Form f in Application.OpenForms) seen.Add(f);
			Timer timer = new Timer();
			timer.Interval = 50;
			// A WinForms timer ticks on the UI thread. While act is blocked in a modal dialog,
			// that dialog's message loop keeps the ticks coming, and each tick answers the window
			// in front.
			timer.Tick += delegate
			{
				List<Form> open = new List<Form>();
				foreach (Form f in Application.OpenForms) open.Add(f);
				foreach (Form f in open)
				{
					// A form that is not yet visible is left out of seen, so a later tick picks it
					// up once it shows. Each window is handled only once.
					if (seen.Contains(f) || !f.Visible) continue;
					seen.Add(f);
					if (f.GetType().Name == "MessageBoxForm")
					{
						messages.Add((string)f.GetType().GetField("msgbox_text", All).GetValue(f));
						// Setting DialogResult on a modal form closes it. Yes is used for every
						// box, including plain OK boxes, which close all the same.
						f.DialogResult = DialogResult.Yes;
					}
					else if (handle != null)
						handle(f);
				}
			};
			timer.Start();
			// The timer is stopped even when act throws, so it cannot answer windows opened by a
			// later test.
			try { act(); }
			finally { timer.Stop(); }
			return messages;
		}

		/// <summary>
		/// Reset comes from EngineFlow and returns the connection string. The string is also stored
		/// in BaseFunction.Conn, where the forms read it. The seed is catalog c1 with WBS 01 and
		/// flow w1, whose XPDL is read from Wf.xml in the test output folder.
		/// </summary>
		private static string Designer()
		{
			string cs = Reset();
			BaseFunction.Conn = cs;
			DAC.ExecuteNonQuery(cs, CommandType.Text, "insert T_E_WF_WorkFlowCatalog (WorkFlowCatalog,CatalogName,WBS,PWBS) values ('c1','行政','01','')");
			// The XPDL goes in as a parameter, so quotes inside the XML need no escaping in the
			// SQL text.
			IDataParameter p = DAC.CreateParameter();
			p.ParameterName = "@xpdl";
			p.Value = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wf.xml"));
			DAC.ExecuteNonQuery(cs, CommandType.Text, "insert T_E_WF_Define (WorkFlowId,WorkFlowName,WorkFlowCatalog,XPDL) values ('w1','请假','c1',@xpdl)", new IDataParameter[] { p });
			return cs;
		}

		// D1、D3：数据库配置与流程树；类别的增加、改名，有流程的类别不能删除
		[Fact]
		public void ConnectTreeAndCategories()
		{
			string cs = Designer();
			string config = Path.Combine(ApplicationConfiguration.WorkFlowDllPath, "DbConfig.Xml");
			// For the stub SqlConnection, Server names the folder that holds the database file and
			// Database names the file, here SYVIZA.db. This config points at the folder used by
			// the tests.
			File.WriteAllText(config, "<DbConfig><Server>" + ApplicationConfiguration.WorkFlowDllPath + "</Server><Database>SYVIZA</Database><UserId>sa</UserId><Password></Password></DbConfig>");
			BaseFunction.SetConnected(config);
			// A folder that does not exist must make SetConnected throw.
			File.WriteAllText(config, "<DbConfig><Server>/no/such/folder</Server><Database>SYVIZA</Database><UserId>sa</UserId><Password></Password></DbConfig>");
			Assert.ThrowsAny<Exception>(() => BaseFunction.SetConnected(config));

			frmMain.maintree = new TreeView();
			frmMain.ResetTree();
			// The first root is catalog c1. Its first child is flow w1, which carries exactly the
			// two nodes checked below.
			TreeNode flow = frmMain.maintree.Nodes[0].Nodes[0];
			Assert.Equal("请假", flow.Text);
			Assert.Equal(new[] { "流程信息", "流程过程" }, new[] { flow.Nodes[0].Text, flow.Nodes[1].Text });

			frmtype types = new frmtype();
			Call(types, "frmtype_Load", null, EventArgs.Empty);
			TextBox name = Field<TextBox>(types, "txtName");
			TreeView tree = Field<TreeView>(types, "treeType");
			name.Text = "财务";
			Call(types, "btnRoot_Click", null, EventArgs.Empty);
			// Nodes[1] is the root just added after 行政. A child added under it takes the parent
			// WBS plus two digits, which the assertion expects to be 0201.
			tree.SelectedNode = tree.Nodes[1];
			name.Text = "报销";
			Call(types, "btnChild_Click", null, EventArgs.Empty);
			Assert.Equal("0201", Scalar("select WBS from T_E_WF_WorkFlowCatalog where CatalogName='报销' and PWBS='02'"));
			tree.SelectedNode = tree.Nodes[1].Nodes[0];
			name.Text = "差旅";
			Call(types, "btnRename_Click", null, EventArgs.Empty);
			// count(*) comes back as a long (1L), as the database returns it.
			Assert.Equal(1L, Scalar("select count(*) from T_E_WF_WorkFlowCatalog where CatalogName='差旅'"));
			// The expected 3 is two root catalogs plus the one child under the second.
			Assert.Equal(3, frmMain.maintree.Nodes.Count + frmMain.maintree.Nodes[1].Nodes.Count);

			tree.SelectedNode = tree.Nodes[0];
			// 行政 still holds flow w1, so deleting it is refused with exactly this message.
			Assert.Equal(new[] { "该类别下还有子类别或流程，不能删除!" }, Modal(() => Call(types, "btnDel_Click", null, EventArgs.Empty)).ToArray());
			tree.SelectedNode = tree.Nodes[1].Nodes[0];
			// The renamed leaf has no flow. Any confirmation box is answered Yes, and the count of
			// 0 below shows the delete went through.
			Modal(() => Call(types, "btnDel_Click", null, EventArgs.Empty));
			Assert.Equal(0L, Scalar("select count(*) from T_E_WF_WorkFlowCatalog where CatalogName='差旅'"));
		}

		// D4、D5：流程的应用表写入 TableForms；表单模式的读写、只读、隐藏保存在包一级的 Applications，可以删除
		[Fact]
		public void TablesAndFormModes()
		{
			Designer();
			// w2 copies w1's XPDL; it is used at the end to save a mode on a second flow.
			DAC.ExecuteNonQuery(BaseFunction.Conn, CommandType.Text, "insert T_E_WF_Define (WorkFlowId,WorkFlowName,WorkFlowCatalog,XPDL) select 'w2','空','c1',XPDL from T_E_WF_Define where WorkFlowId='w1'");
			DefWorkflow def = new DefWorkflow();
			def.wfid = "w1";
			def.typeid = "c1";
			// Show runs the form's load handling, so the lists, grid and data set exist before
			// they are read.
			def.Show();
			ListBox tables = Field<ListBox>(def, "UserTable");
			// The item follows the form "table - caption". The expected TableForm below takes its
			// cName from the caption and its text from the table name.
			tables.Items.Add("T_App_Leave - 请假单");
			Call(def, "btnnext_Click", null, EventArgs.Empty);
			Assert.Contains("<TableForm Id=\"1\" cName=\"请假单\">T_App_Leave</TableForm>", Scalar("select XPDL from T_E_WF_Define where WorkFlowId='w1'").ToString());

			DataTable fields = Field<DataSet>(def, "ds").Tables[0];
			foreach (DataRow row in fields.Rows)
			{
				// Column 0 holds the qualified field name. Reason is marked read-only, Kind
				// hidden, and every other field is left as it was.
				if (row[0].ToString() == "T_App_Leave.Reason") row["readonly"] = "true";
				if (row[0].ToString() == "T_App_Leave.Kind") row["hidden"] = "true";
			}
			// The prompt for a mode name gets 模式1 in each of its text boxes and is closed with OK.
			Modal(() => Call(def, "btnSave_Click", null, EventArgs.Empty), delegate(Form f)
			{
				foreach (Control c in f.Controls) if (c is TextBox) c.Text = "模式1";
				f.DialogResult = DialogResult.OK;
			});
			string xpdl = Scalar("select XPDL from T_E_WF_Define where WorkFlowId='w1'").ToString();
			// The expected modes, as asserted: an unmarked field such as Attach is saved as OUT, a
			// hidden one as INOUT, and a read-only one as IN.
			Assert.Contains("<Application Id=\"模式1\"><FormalParameters><FormalParameter Id=\"T_App_Leave.Attach\" Mode=\"OUT\"", xpdl);
			Assert.Contains("<FormalParameter Id=\"T_App_Leave.Kind\" Mode=\"INOUT\"", xpdl);
			Assert.Contains("<FormalParameter Id=\"T_App_Leave.Reason\" Mode=\"IN\"", xpdl);
			Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?><Package Id=\"pkg\" Name=\"pkg\"><PackageHeader>", xpdl);

			TreeNode mode = Field<TreeView>(def, "treeMode").Nodes[0].Nodes[0];
			Assert.Equal("模式1", mode.Text);
			// Selecting the saved mode reloads the grid. For Reason, only readonly should come
			// back set.
			Call(def, "treeMode_AfterSelect", null, new TreeViewEventArgs(mode));
			DataRow reason = Field<DataSet>(def, "ds").Tables[0].Select("可选字段='T_App_Leave.Reason'")[0];
			Assert.Equal(new object[] { false, true, false }, new object[] { reason["readwrite"], reason["readonly"], reason["hidden"] });
			Call(def, "btnDel_Click", null, EventArgs.Empty);
			Assert.DoesNotContain("模式1", Scalar("select XPDL from T_E_WF_Define where WorkFlowId='w1'").ToString());

			// A mode name with an apostrophe must survive saving and reloading; selecting it puts
			// the name into dgField.Tag.
			Modal(() => Call(def, "btnSave_Click", null, EventArgs.Empty), delegate(Form f)
			{
				foreach (Control c in f.Controls) if (c is TextBox) c.Text = "经理's";
				f.DialogResult = DialogResult.OK;
			});
			Call(def, "treeMode_AfterSelect", null, new TreeViewEventArgs(Field<TreeView>(def, "treeMode").Nodes[0].Nodes[0]));
			Assert.Equal("经理's", Field<DataGrid>(def, "dgField").Tag);

			DefWorkflow empty = new DefWorkflow();
			empty.wfid = "w2";
			empty.typeid = "c1";
			empty.Show();
			// Saving a mode on the copied flow w2 must raise no message box at all.
			Assert.Empty(Modal(() => Call(empty, "btnSave_Click", null, EventArgs.Empty), delegate(Form f)
			{
				foreach (Control c in f.Controls) if (c is TextBox) c.Text = "模式2";
				f.DialogResult = DialogResult.OK;
			}));
		}

		/// <summary>
		/// One radio button for each drawing tool on Form1; Tool checks exactly one of them.
		/// </summary>
		private static readonly string[] tools = { "btnKs", "btnPt", "btnPt2", "btnDll", "btnYj", "btnJs", "btnXor", "btnAnd", "btnXorNode", "btnAndNode", "btnYd" };

		private static void Mouse(Form1 f, int e, int x, int y)
		{
			// Node sends event code 1 and then 3 at one point, and Line sends 1, 2 and 3 across
			// two points, always with the left button.
			f.drawMouseObjs(new MouseEventArgs(MouseButtons.Left, 1, x, y, 0), e);
		}

		private static void Tool(Form1 f, string tool)
		{
			foreach (string t in tools)
				Field<RadioButton>(f, t).Checked = t == tool;
		}

		//按画板上的操作：选工具后单击放置节点，或由一个节点中心拖到另一个节点中心画线
		private static FlowStatus Node(Form1 f, string tool, int x, int y)
		{
			Tool(f, tool);
			Mouse(f, 1, x, y);
			Mouse(f, 3, x, y);
			// Assumes that placing a node appends it to gStatusList, so the last entry is the new
			// node.
			return (FlowStatus)f.gStatusList[f.gStatusList.Count - 1];
		}

		private static LineStatus Line(Form1 f, string tool, FlowStatus from, FlowStatus to)
		{
			Tool(f, tool);
			// An offset of 22 px from a node's _x and _y is taken as its centre, as the comment
			// above describes.
			Mouse(f, 1, from._x + 22, from._y + 22);
			Mouse(f, 2, to._x + 22, to._y + 22);
			Mouse(f, 3, to._x + 22, to._y + 22);
			return (LineStatus)f.lStatusList[f.lStatusList.Count - 1];
		}

		private static List<string> Save(Form1 f)
		{
			// Saving runs btnYd_Click with the Save button as sender and returns the messages it
			// raised.
			return Modal(() => Call(f, "btnYd_Click", Field<Button>(f, "btnSave"), EventArgs.Empty));
		}

		// D7-D10 与端到端：画会签流程（AGREE、REJECT 线经 XOR 节点合并），不完整时的提示，保存，重新打开，引擎运行到结束
		[Fact]
		public void DrawSaveReopenAndRunAFlow()
		{
			Designer();
			Form1 f = new Form1();
			f.wfid = "w1";
			Call(f, "Form1_Load", null, EventArgs.Empty);
			FlowStatus start = Node(f, "btnKs", 30, 100);
			FlowStatus sign = Node(f, "btnPt", 130, 100);
			FlowStatus agree = Node(f, "btnPt2", 230, 50);
			FlowStatus reject = Node(f, "btnPt2", 230, 160);
			FlowStatus merge = Node(f, "btnXorNode", 330, 100);
			// Drawing a line from the start node must leave isMove false on the new line.
			Assert.False(Line(f, "btnAnd", start, sign).isMove);
			Tool(f, "btnAnd");
			// Pressing the line tool on empty canvas at (600, 300) names no start node. The
			// release that follows ends the half-made gesture before the next line is drawn.
			Assert.Equal(new[] { "你还没有选中新增线段的起始节点！" }, Modal(() => Mouse(f, 1, 600, 300)).ToArray());
			Mouse(f, 3, 600, 300);
			Line(f, "btnAnd", sign, agree);
			LineStatus rejectLine = Line(f, "btnAnd", sign, reject);
			Line(f, "btnAnd", agree, merge);
			Line(f, "btnAnd", reject, merge);
			// The flow has no end node yet, so saving is refused with this single message.
			Assert.Equal(new[] { "流程没有结束节点!" }, Save(f).ToArray());

			FlowStatus end = Node(f, "btnJs", 430, 100);
			Line(f, "btnXor", merge, end);
			start.PerformInfo = "e1";
			// Sign is given three performers, with DefineType 1 and PersonCount 2. This makes it
			// the countersign step that the engine run below completes with two approvals.
			sign.PerformInfo = "e1,e2,e3";
			sign.DefineType = 1;
			sign.PersonCount = 2;
			Form1.CurActivity = sign;
			ShowProp prop = new ShowProp();
			prop.wfid = "w1";
			Call(prop, "ShowProp_Load", null, EventArgs.Empty);
			Field<ComboBox>(prop, "selType").Text = "会签节点";
			Field<RadioButton>(prop, "rdnum").Checked = true;
			// 两 is not an integer, so the property form must reject the countersign count.
			Field<TextBox>(prop, "txtNum").Text = "两";
			Assert.Equal(new[] { "会签人数必须是整数！" }, Modal(() => Call(prop, "btnok_Click", null, EventArgs.Empty)).ToArray());
			SelUser roles = new SelUser();
			roles.Show();
			Assert.Equal("经理", Field<TreeView>(roles, "treeUser").Nodes[0].Text);
			agree.PerformInfo = "e4";
			reject.PerformInfo = "e2";
			// Marks the sign-to-reject line as REJECT through the AgreeProp form; the reloaded
			// line is checked below.
			Form1.CurTransition = rejectLine;
			AgreeProp agreeProp = Field<AgreeProp>(f, "frmAgree");
			Call(agreeProp, "AgreeProp_Load", null, EventArgs.Empty);
			Field<RadioButton>(agreeProp, "rdReject").Checked = true;
			Call(agreeProp, "btnOk_Click", null, EventArgs.Empty);
			Assert.Equal(new[] { "保存成功！" }, Save(f).ToArray());
			Assert.NotEqual(DBNull.Value, Scalar("select WorkFlowImage from T_E_WF_Define where WorkFlowId='w1'"));

			Form1 again = new Form1();
			again.wfid = "w1";
			Call(again, "Form1_Load", null, EventArgs.Empty);
			// Six nodes: start, sign, agree, reject, merge and end. Six lines: start–sign,
			// sign–agree, sign–reject, agree–merge, reject–merge and merge–end. In drawing order,
			// index 2 is the reject line.
			Assert.Equal(6, again.gStatusList.Count);
			Assert.Equal(6, again.lStatusList.Count);
			LineStatus loaded = (LineStatus)again.lStatusList[2];
			Assert.Equal(new object[] { "REJECT", sign.ID, reject.ID }, new object[] { loaded.CondType, loaded.beginNode.ID, loaded.endNode.ID });
			Assert.Equal("e1,e2,e3", ((FlowStatus)again.gStatusList[1]).PerformInfo);

			DriverEngine engine = new DriverEngine();
			// e1 starts an instance of w1. Ending the first task hands the sign step to e1, e2 and
			// e3.
			Task task = engine.StartWorkFlowInstance(engine.NewWorkFlowInstance("请假", "e1", "w1", "1", ""));
			string id = task.InstanceID;
			task.OnEndTask();
			Assert.Equal("e1,e2,e3", UserTasks(id));
			// Two approvals, from e1 and e3, meet the PersonCount of 2. The flow then takes the
			// agree path to e4, not the reject path to e2.
			foreach (string e in new[] { "e1", "e3" })
			{
				task = TaskOf(id, e);
				Deal(task, e, TaskDealType.Approve);
				task.OnEndTask();
			}
			Assert.Equal("e4", UserTasks(id));
			// Ending e4's task passes through the XOR merge to the end node, which must set the
			// instance's EndTime.
			TaskOf(id, "e4").OnEndTask();
			Assert.NotEqual(DBNull.Value, Scalar("select EndTime from T_E_WF_Instance where InstanceID='" + id + "'"));
		}
	}
}
