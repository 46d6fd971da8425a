/*
 * Serves an ASP.NET site from a console process. Main starts an HttpListener and, for each
 * request, copies the method, path, query, Content-Type, Cookie and body into plain values for
 * AppHost.Process. AppHost runs in the ASP.NET application domain and feeds those values to
 * HttpRuntime through ListenerWorkerRequest. It waits until the request signals EndOfRequest, then
 * returns the collected status, headers and body as a serializable Response. Requests are handled
 * one at a time on the main thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Hosting;

namespace WorkflowWeb
{
	//示例站点的宿主：HttpListener 收到的请求交给 ASP.NET 处理
	public class Program
	{
		public static void Main(string[] args)
		{
			// The optional first argument replaces the default prefix; HttpListener requires
			// prefixes that end in a slash.
			string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8080/";
			// The site root is the parent of the assembly's folder: an assembly at
			// C:\site\bin\Host.exe gives C:\site.
			string site = Path.GetDirectoryName(Path.GetDirectoryName(typeof(Program).Assembly.Location));
			// Creates a separate application domain rooted at the site and returns a remoting
			// proxy to the AppHost living there.
			AppHost host = (AppHost)ApplicationHost.CreateApplicationHost(typeof(AppHost), "/", site);
			HttpListener listener = new HttpListener();
			listener.Prefixes.Add(prefix);
			listener.Start();
			Console.WriteLine("WorkflowWeb: " + prefix);
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				// Set before processing, so a request that throws is still closed with status 500.
				context.Response.StatusCode = 500;
				try
				{
					HttpListenerRequest request = context.Request;
					MemoryStream body = new MemoryStream();
					// The whole body is buffered because the worker request reports it as fully
					// preloaded.
					request.InputStream.CopyTo(body);
					// Index 0 is Content-Type and index 1 is Cookie, matching
					// GetKnownRequestHeader; no other request header is passed on.
					string[] headers = { request.ContentType, request.Headers["Cookie"] };
					// The query is passed without its leading question mark, so an empty query
					// stays empty.
					Response response = host.Process(request.HttpMethod, request.Url.AbsolutePath, request.Url.Query.TrimStart('?'), headers, body.ToArray());
					context.Response.StatusCode = response.Status;
					foreach (KeyValuePair<string, string> header in response.Headers)
						if (string.Equals(header.Key, "Content-Length", StringComparison.OrdinalIgnoreCase))
							context.Response.ContentLength64 = long.Parse(header.Value);//HttpListener 只能由属性设置长度
						else
							context.Response.AddHeader(header.Key, header.Value);
					context.Response.OutputStream.Write(response.Body, 0, response.Body.Length);
				}
				catch (Exception ex)
				{
					Console.WriteLine(ex);
				}
				// Runs after success or failure, sending whatever status, headers and body were
				// set.
				context.Response.Close();
			}
		}
	}

	[Serializable]
	public class Response
	{
		/// <summary>
		/// Stays 200 unless SendStatus is called; the class is serializable so it returns across
		/// the domain boundary by value.
		/// </summary>
		public int Status = 200;
		public List<KeyValuePair<string, string>> Headers = new List<KeyValuePair<string, string>>();
		public byte[] Body;
	}

	//在 ASP.NET 应用程序域中运行
	public class AppHost : MarshalByRefObject
	{
		public Response Process(string verb, string path, string query, string[] headers, byte[] body)
		{
			ListenerWorkerRequest request = new ListenerWorkerRequest(verb, path, query, headers, body);
			HttpRuntime.ProcessRequest(request);
			// Blocks until EndOfRequest sets Done, so Output and Response are complete before they
			// are read.
			request.Done.WaitOne();
			request.Done.Close();
			request.Response.Body = request.Output.ToArray();
			return request.Response;
		}

		public override object InitializeLifetimeService()
		{
			// A null lease keeps the proxy held by Main from ever expiring.
			return null;
		}
	}

	//把 HttpListener 的请求转成 HttpWorkerRequest：方法、路径、查询串、Content-Type、Cookie 和请求体
	public class ListenerWorkerRequest : SimpleWorkerRequest
	{
		private readonly string verb;
		private readonly string path;
		private readonly string[] headers;
		private readonly byte[] body;
		public readonly Response Response = new Response();
		public readonly MemoryStream Output = new MemoryStream();
		public readonly System.Threading.ManualResetEvent Done = new System.Threading.ManualResetEvent(false);

		/// <summary>
		/// The base class gets the path without its leading slash and a null writer, because output
		/// is captured by SendResponseFromMemory instead.
		/// </summary>
		public ListenerWorkerRequest(string verb, string path, string query, string[] headers, byte[] body)
			: base(path.TrimStart('/'), query, TextWriter.Null)
		{
			this.verb = verb;
			this.path = path;
			this.headers = headers;
			this.body = body;
		}

		public override string GetHttpVerbName() { return verb; }
		public override string GetUriPath() { return path; }
		public override string GetFilePath() { return path; }
		public override byte[] GetPreloadedEntityBody() { return body; }
		/// <summary>
		/// True, with the whole body in GetPreloadedEntityBody, so the runtime never asks to read
		/// more.
		/// </summary>
		public override bool IsEntireEntityBodyIsPreloaded() { return true; }

		public override string GetKnownRequestHeader(int index)
		{
			if (index == HeaderContentType) return headers[0];
			// Computed from the buffered body; a 12-byte body gives "12".
			if (index == HeaderContentLength) return body.Length.ToString();
			if (index == HeaderCookie) return headers[1];
			// Every other known header reads as null, as if absent.
			return null;
		}

		public override void SendStatus(int statusCode, string statusDescription) { Response.Status = statusCode; }

		public override void SendKnownResponseHeader(int index, string value)
		{
			// Known headers are stored under their standard names, so Main receives them together
			// with unknown ones, in the order they were sent.
			Response.Headers.Add(new KeyValuePair<string, string>(GetKnownResponseHeaderName(index), value));
		}

		public override void SendUnknownResponseHeader(string name, string value)
		{
			Response.Headers.Add(new KeyValuePair<string, string>(name, value));
		}

		public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }
		public override void EndOfRequest() { Done.Set(); }
	}
}
