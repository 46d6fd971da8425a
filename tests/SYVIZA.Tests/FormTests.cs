/*
 * Drives the leave form pages through WebHost.Instance.Process on the leave.test host, with
 * metadata from Reset. Get sends a bare query. Post acts like a browser: it scrapes the inputs of
 * a page it was given, overlays the test's values, and sends them as multipart with one file. The
 * tests cover blank forms built from field metadata, saving, editing and uniqueness checks,
 * attachments and subtable rows, and task forms whose saved data drives the next XOR condition.
 */
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using SYVIZA.WorkFlow.Engine;
using Xunit;
using static SYVIZA.Tests.EngineFlow;

namespace SYVIZA.Tests
{
	public class FormTests
	{
		private static string Get(string query)
		{
			// A plain request carries no content type and no body.
			return WebHost.Instance.Process("leave.test", query, null, null);
		}

		//按浏览器的方式提交表单：页面中的输入框（文件除外）加上填写的值和一个文件
		private static string Post(string query, string html, IDictionary values, string fileField, string fileName = "C:\\docs\\证明.txt")
		{
			// OrderedDictionary keeps the page's field order, and later assignments to the same
			// key replace earlier ones.
			IDictionary fields = new OrderedDictionary();
			foreach (Match input in Regex.Matches(html, "<input[^>]*>"))
			{
				// Names are matched unquoted. Values may be quoted or bare, so exactly one of the
				// two value groups succeeds.
				Match name = Regex.Match(input.Value, "\\sname=([^\\s>]+)");
				Match value = Regex.Match(input.Value, "\\svalue=(?:\"([^\"]*)\"|([^\\s>]+))");
				// File inputs are left out because the file is passed to Multipart separately.
				// Inputs without a name are dropped.
				if (name.Success && !input.Value.Contains("type=file"))
					fields[name.Groups[1].Value] = value.Groups[1].Success ? value.Groups[1].Value : value.Groups[2].Value;
			}
			foreach (DictionaryEntry v in values)
				fields[v.Key] = v.Value;
			string contentType;
			// The uploaded file always contains the bytes of "proof", under whatever fileName is
			// given.
			byte[] body = WebHost.Multipart(fields, fileField, fileName, Encoding.UTF8.GetBytes("proof"), out contentType);
			return WebHost.Instance.Process("leave.test", query, contentType, body);
		}

		private static IDictionary Values(params string[] pairs)
		{
			IDictionary values = new OrderedDictionary();
			// Arguments alternate key and value. An odd count throws when reading the value for
			// the last key.
			for (int i = 0; i < pairs.Length; i += 2)
				values[pairs[i]] = pairs[i + 1];
			return values;
		}

		// U1：空白表单：每个字段一个控件，子表行与隐藏的 pro 字段；没有元数据的表给出错误信息
		[Fact]
		public void BlankFormFromMetadata()
		{
			Reset();
			string html = Get("do=new&table=T_App_Leave");
			Assert.Contains("type=text name=input01", html);
			Assert.Contains("calendar(input03)", html);
			Assert.Contains("<option value='sick'>病假</option>", html);
			Assert.Contains("type=file name=input05", html);
			// Subtable controls are prefixed SubTbl00_0_, and the hidden pro02 field carries
			// Reason's metadata.
			Assert.Contains("name=SubTbl00_0_input02", html);
			Assert.Contains("name=pro02 id=pro02 value=\"1|Reason|原因|50|2|0|1|0|0|0\"", html);
			Assert.Contains("name=SubTbl00Datanum value=1", html);
			Assert.Equal("ERROR:该应用表没有完成定义过程，字段信息不全，请重新定义", Get("do=new&table=T_None"));
			// DropValueSqlPara fills {name} in the Boss field's SQL, so the dropdown lists only
			// the matching employee.
			Assert.Contains("<option value='e1'>张一</option>", Get("do=new&table=T_App_Leave&DropValueSqlPara=" + System.Uri.EscapeDataString("{name}=张一")));
			// A name containing an apostrophe still produces a form that starts with <table>.
			Assert.StartsWith("<table>", Get("do=new&table=T_App_Leave&DropValueSqlPara=" + System.Uri.EscapeDataString("{name}=O'Neil")));
		}

		// U3 与 U2：保存新表单（主表、子表、附件、实例链接），编辑表单的权限，修改后保存，不许重复的字段
		[Fact]
		public void SaveEditAndUpdateAForm()
		{
			Reset();
			string form = Get("do=new&table=T_App_Leave");
			// The first save returns the new autoid, 1.
			string id = Post("do=save", form, Values("input01", "5", "input02", "事假", "input03", "2026-12-01", "input04", "sick", "SubTbl00_0_input01", "上午", "SubTbl00_0_input02", "4"), "input05");
			Assert.Equal("1", id);
			Assert.Equal("5|事假|sick", Scalar("select Days||'|'||Reason||'|'||Kind from T_App_Leave where autoid=1"));
			Assert.Equal("上午|4|T_App_Leave", Scalar("select Item||'|'||Hours||'|'||maintbl from T_App_LeaveItem where mainid=1"));
			Assert.Equal("1", Scalar("select AppDataID from T_E_WF_InstanceApp where InstanceID='i1' and AppName='T_App_Leave'"));
			// The attachment is stored under attachmentFile/T_App_Leave with the posted content.
			string[] files = Directory.GetFiles(Path.Combine(WebHost.Folder, "attachmentFile", "T_App_Leave"));
			Assert.Contains(files, f => f.EndsWith("证明.txt") && File.ReadAllText(f) == "proof");

			// The w, r and h lists make Days writable, Reason read-only text and Kind a hidden
			// select. LeaveDate, which is in none of the lists, gets no control.
			string edit = Get("do=edit&key=1&w=T_App_Leave.Days&r=T_App_Leave.Reason&h=T_App_Leave.Kind");
			Assert.Matches("name=input01[^>]*value=\"5\"", edit);
			Assert.Contains("事假", edit);
			Assert.DoesNotContain("name=input02", edit);
			Assert.Matches("display:none[^<]*<select[^>]*name=input04", edit);
			Assert.DoesNotContain("name=input03", edit);

			// Resaving key 1 replaces its subtable rows, so only the newly posted item remains.
			Post("do=save&key=1", Get("do=new&table=T_App_Leave"), Values("input01", "7", "input02", "事假", "SubTbl00_0_input01", "下午", "SubTbl00_0_input02", "3"), null);
			Assert.Equal("7", Scalar("select Days from T_App_Leave where autoid=1").ToString());
			Assert.Equal("下午", Scalar("select group_concat(Item) from T_App_LeaveItem where mainid=1"));

			// A new row reusing an existing Reason is refused, and no row is added.
			string dup = Post("do=save", form, Values("input01", "1", "input02", "事假", "SubTbl00_0_input01", "x", "SubTbl00_0_input02", "1"), null);
			Assert.Contains("Reason,字段不允许重复", dup);
			Assert.Equal(1L, Scalar("select count(*) from T_App_Leave"));

			Post("do=save", form, Values("input01", "2", "input02", "病假", "SubTbl00_0_input01", "x", "SubTbl00_0_input02", "1"), null);
			// An update that would give row 2 row 1's Reason is refused too, and row 2 keeps its
			// values.
			Assert.Matches("^ERROR:.*Reason,字段不允许重复", Post("do=save&key=2", form, Values("input01", "9", "input02", "事假"), null));
			Assert.Equal("2|病假", Scalar("select Days||'|'||Reason from T_App_Leave where autoid=2"));

			// The ampersand is stored as typed and shown HTML-encoded in the edit form.
			Post("do=save&key=1", form, Values("input01", "7", "input02", "R&D", "input03", "2026-12-02"), null);
			Assert.Contains("R&amp;D", Get("do=edit&key=1&r=T_App_Leave.Reason"));
		}

		// U3：附件名取路径最后一段（/ 与 \ 都是分隔符），服务器脚本类型的附件不保存；子表行数按实际提交的行
		[Fact]
		public void UploadedFileNamesAndPostedRows()
		{
			Reset();
			string form = Get("do=new&table=T_App_Leave");
			// The file name is taken after the last slash of a Unix-style path.
			Assert.Equal("1", Post("do=save", form, Values("input01", "1", "input02", "a", "SubTbl00_0_input01", "x", "SubTbl00_0_input02", "1"), "input05", "/home/zhang/证明.txt"));
			Assert.Equal("证明.txt", Scalar("select Attach_filename from T_App_Leave where autoid=1"));
			Assert.EndsWith("_5证明.txt", (string)Scalar("select Attach from T_App_Leave where autoid=1"));

			// An .aspx upload is refused, and the whole save is abandoned.
			Assert.Contains("不允许上传该类型的文件", Post("do=save", form, Values("input01", "2", "input02", "b", "SubTbl00_0_input01", "x", "SubTbl00_0_input02", "1"), "input05", "C:\\docs\\页面.aspx"));
			Assert.Equal(1L, Scalar("select count(*) from T_App_Leave"));

			// Datanum claims two subtable rows, but only row 0 is posted, so one item is saved.
			string id = Post("do=save", form, Values("input01", "3", "input02", "c", "SubTbl00Datanum", "2", "SubTbl00_0_input01", "y", "SubTbl00_0_input02", "2"), null);
			Assert.Equal("y", Scalar("select group_concat(Item) from T_App_LeaveItem where mainid=" + id));

			id = Post("do=save", form, Values("input01", "4", "input02", "d", "input03", "2026-12-03", "SubTbl00_0_input01", "z", "SubTbl00_0_input02", "3"), "SubTbl00_0_input03", "C:\\凭证.txt");
			string edit = Get("do=edit&key=" + id);
			Assert.Matches("name=SubTbl00_0_input01 [^>]*value=\"z\"", edit);
			// The blank row template for adding items does not carry existing values.
			Assert.DoesNotContain("value=\"z\"", Regex.Match(edit, "SubAddBody00'>.*?</tr>").Value);
			// An empty file name on resave keeps the stored proof and its file name, while Item is
			// still updated.
			Post("do=save&key=" + id, form, Values("input01", "5", "input02", "d", "input03", "2026-12-03", "SubTbl00_0_input01", "z2", "SubTbl00_0_input02", "3"), "SubTbl00_0_input03", "");
			Assert.Equal("z2|凭证.txt|proof", Scalar("select Item||'|'||Proof_filename||'|'||cast(Proof as text) from T_App_LeaveItem where mainid=" + id));
		}

		// E11：任务表单按活动的应用显示读写、只读、隐藏字段；提交的表单保存到实例，接下来的 XOR 条件用到它
		[Fact]
		public void TaskFormShownSavedAndUsedByTheNextCondition()
		{
			Reset();
			string wf = Define(Activity("1", "Start", "2|e1", "XOR", "") + Activity("2", "Normal", "2|e2", "XOR", "XOR") + Activity("3", "Normal", "2|e3", "XOR", "XOR"),
				Transition("t1", "1", "2", "CONDITION", "T_App_Leave.Days &gt; 3") + Transition("t2", "1", "3", "OTHERWISE"));
			// The instance is started without the Start helper, so no T_App_Leave row is linked
			// yet.
			Task start = new DriverEngine().StartWorkFlowInstance(new DriverEngine().NewWorkFlowInstance("请假", "e1", wf, "1", ""));
			// Task form controls are numbered input11 and up. Days is writable, Kind hidden, and
			// Reason and LeaveDate have no input, following the Application parameters set in
			// Define.
			string html = Get("do=task&task=" + start.TaskID);
			Assert.Contains("name=input11", html);
			Assert.DoesNotContain("name=input12", html);
			Assert.Matches("display:none[^<]*<select[^>]*name=input14", html);
			Assert.DoesNotContain("name=input13", html);

			// Posting saves a new row with autoid 1, links it to the instance and finishes the
			// task. The t1 condition then reads Days 5 and routes to e2.
			Assert.Equal("1", Post("do=task&task=" + start.TaskID, html, Values("input11", "5", "input14", "annual"), null));
			Assert.Equal("5|annual", Scalar("select Days||'|'||Kind from T_App_Leave a, T_E_WF_InstanceApp b where b.AppDataID=a.autoid and b.InstanceID='" + start.InstanceID + "'"));
			Assert.Equal("e2", UserTasks(start.InstanceID));
		}
	}
}
