/*
 * Runs ASP.NET pages inside the test process. Instance lazily creates a hosting application domain
 * over a temporary folder that holds copies of the test assemblies and web.config, and Process
 * pushes a hand-built request through HttpRuntime and returns the rendered text. Multipart builds
 * form bodies for POSTs, PostRequest hands such a body to the runtime, and LeavePage is the page
 * those requests reach; it builds, saves or submits forms against the configured database. Process
 * is called on the object Instance returns, so it runs inside the hosted domain.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using System.Web.UI;
using SYVIZA.DB;
using SYVIZA.SystemFramework;
using SYVIZA.WorkFlow.Engine;
using SYVIZA.WorkFlow.UI;

namespace SYVIZA.Tests
{
	//测试用的 ASP.NET 宿主：Mono 的 System.Web 在本进程中运行页面（xsp4 在这个 Mono 上不能启动）
	public class WebHost : MarshalByRefObject
	{
		/// <summary>
		/// The folder name is fixed, so every run reuses it; copied files are overwritten, not
		/// cleared.
		/// </summary>
		public static readonly string Folder = Path.Combine(Path.GetTempPath(), "syviza-web-tests");
		private static WebHost host;

		public static WebHost Instance
		{
			get
			{
				if (host == null)
				{
					// The bin folder must hold the assemblies before the host is created, because
					// the new domain loads its types, WebHost included, from there.
					Directory.CreateDirectory(Path.Combine(Folder, "bin"));
					foreach (string dll in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
						File.Copy(dll, Path.Combine(Folder, "bin", Path.GetFileName(dll)), true);
					File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "web.config"), Path.Combine(Folder, "web.config"), true);
					// The returned object lives in the new application domain, and calls on it
					// cross domains; this is why the class derives from MarshalByRefObject.
					host = (WebHost)ApplicationHost.CreateApplicationHost(typeof(WebHost), "/app", Folder);
				}
				return host;
			}
		}

		//contentType 与 body 为 null 时是 GET
		public string Process(string page, string query, string contentType, byte[] body)
		{
			// The page's response reaches this writer through the worker request.
			StringWriter output = new StringWriter();
			HttpRuntime.ProcessRequest(new PostRequest(page, query, output, contentType, body));
			return output.ToString();
		}

		/// <summary>
		/// A null lease means the remote object never expires, so the cached proxy in host stays
		/// usable across tests.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		//multipart/form-data 的请求体：字段，以及一个文件
		public static byte[] Multipart(IDictionary fields, string fileField, string fileName, byte[] fileData, out string contentType)
		{
			// A fresh GUID keeps the boundary from turning up inside field values or file bytes.
			string boundary = "----syviza" + Guid.NewGuid().ToString("N");
			contentType = "multipart/form-data; boundary=" + boundary;
			MemoryStream body = new MemoryStream();
			// Each field becomes one part: a boundary line, a Content-Disposition naming the
			// field, a blank line, then the value, written as given with no escaping.
			foreach (DictionaryEntry field in fields)
				Write(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + field.Key + "\"\r\n\r\n" + field.Value + "\r\n");
			// When fileField is null, no file part is written and fileName and fileData are never
			// read.
			if (fileField != null)
			{
				Write(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fileField + "\"; filename=\"" + fileName + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
				body.Write(fileData, 0, fileData.Length);
				// This CRLF ends the raw file bytes before the next boundary line.
				Write(body, "\r\n");
			}
			// The closing boundary's trailing "--" marks the end of the body.
			Write(body, "--" + boundary + "--\r\n");
			return body.ToArray();
		}

		private static void Write(Stream stream, string text)
		{
			// Text goes out as UTF-8, so non-ASCII names and values arrive as UTF-8 bytes.
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}
	}

	//带有 POST 请求体的 SimpleWorkerRequest
	public class PostRequest : SimpleWorkerRequest
	{
		private readonly string contentType;
		private readonly byte[] body;

		public PostRequest(string page, string query, TextWriter output, string contentType, byte[] body) : base(page, query, output)
		{
			this.contentType = contentType;
			this.body = body;
		}

		public override string GetHttpVerbName()
		{
			// A null body means GET; any non-null body, even an empty one, makes the request a
			// POST.
			return body == null ? "GET" : "POST";
		}

		public override string GetKnownRequestHeader(int index)
		{
			// Content-Type and Content-Length are answered here only for a POST; every other
			// header falls back to the base request.
			if (body != null && index == HeaderContentType)
				return contentType;
			if (body != null && index == HeaderContentLength)
				return body.Length.ToString();
			return base.GetKnownRequestHeader(index);
		}

		public override byte[] GetPreloadedEntityBody()
		{
			return body;
		}

		/// <summary>
		/// Reporting the whole body as preloaded means the runtime takes it all from
		/// GetPreloadedEntityBody.
		/// </summary>
		public override bool IsEntireEntityBodyIsPreloaded()
		{
			return true;
		}
	}

	//测试页面：按 do 参数生成空白表单、编辑表单、保存表单，或显示与提交任务表单
	public class LeavePage : Page, IRequiresSessionState
	{
		protected override void OnLoad(EventArgs e)
		{
			// Seeds the session values that the form and workflow code read: the two department
			// keys get "d1" and the rest get "e1".
			foreach (string key in new string[] { "username", "employeename", "deptname", "deptcode", "deptID", "EmployeeID" })
				Session[key] = key == "deptcode" || key == "deptID" ? "d1" : "e1";
			try
			{
				Response.Write(Run(Request.QueryString["do"]));
			}
			catch (Exception ex)
			{
				// Failures become ERROR:-prefixed text in the response, so a test checks them as
				// strings instead of as a failed request.
				Response.Write("ERROR:" + ex.Message);
			}
		}

		private static ArrayList List(string text)
		{
			// A missing query value gives an empty list, not null.
			return new ArrayList(text == null ? new string[0] : text.Split(','));
		}

		private string Run(string action)
		{
			switch (action)
			{
				case "new":
					string err;
					string html = new BuildUI(this).GetTblHtml(Request.QueryString["table"], out err);
					// GetTblHtml reports problems through err; a non-empty err replaces the HTML.
					return err != "" ? "ERROR:" + err : html;
				case "edit":
					return new BuildUI(this).EditTblHtml(new string[] { "T_App_Leave" }, new string[] { "0" }, new string[] { Request.QueryString["key"] },
						List(Request.QueryString["w"]), List(Request.QueryString["r"]), List(Request.QueryString["h"]));
				case "save":
					// With no key in the query a new row is inserted; with a key, that row is
					// updated.
					SaveData.TableManageType type = Request.QueryString["key"] == null ? SaveData.TableManageType.Insert : SaveData.TableManageType.Update;
					return InTransaction(delegate(IDbTransaction trans) { return new SaveData(this).TableManage(trans, "T_App_Leave", "0", type, "i1", Request.QueryString["key"]); });
				case "task":
					// Loads the task row named by the task query value. A GET shows its form; any
					// other method saves the posted data and ends the task, replying with the
					// count OnEndTask returns.
					Task task = new Task(Utility.GetTask(Request.QueryString["task"]).Tables["T_E_WF_Task"].Rows[0]);
					if (Request.HttpMethod == "GET")
						return new DriverEngine().ShowTaskUI(this, task);
					return InTransaction(delegate(IDbTransaction trans) { Utility.SaveData(task.Instance, this, trans); return task.OnEndTask(trans).Count.ToString(); });
			}
			return "";
		}

		private delegate string Work(IDbTransaction trans);

		private static string InTransaction(Work work)
		{
			// Each call opens its own connection. The work commits only if it returns and rolls
			// back if it throws, and the connection is closed either way.
			IDbConnection conn = DAC.CreateConnection(ApplicationConfiguration.ConnectionString);
			conn.Open();
			IDbTransaction trans = conn.BeginTransaction();
			try
			{
				string result = work(trans);
				trans.Commit();
				return result;
			}
			catch
			{
				trans.Rollback();
				throw;
			}
			finally
			{
				conn.Close();
			}
		}
	}
}
