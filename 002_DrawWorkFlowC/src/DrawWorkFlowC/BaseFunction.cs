/*
 * Shared helpers for the workflow designer. SetConnected must run first, since it stores the
 * connection string in Conn, and LoadXmlDoc reads the T_E_WF_Define table through that string. The
 * rest are small array, string and dialog helpers.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using SYVIZA.DB;

namespace DrawWorkFlowC
{
	/// <summary>
	/// BaseFunction 公用函数：数据库连接、读取流程定义、输入框等。
	/// </summary>
	public class BaseFunction
	{
		//数据库连接字符串，由 DbConfig.Xml 生成
		public static string Conn = "";

		//读取 DbConfig.Xml（Server、Database、UserId、Password），生成连接字符串并试连接，失败时抛出异常
		public static void SetConnected(string configFile)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(configFile);
			// Each root[...] lookup takes the first child element with that name, and a missing
			// element gives null and a NullReferenceException.
			XmlElement root = doc.DocumentElement;
			string conn = "server=" + root["Server"].InnerText + ";database=" + root["Database"].InnerText
				+ ";uid=" + root["UserId"].InnerText + ";pwd=" + root["Password"].InnerText;
			IDbConnection connection = DAC.CreateConnection(conn);
			// Conn is set only after the test open succeeds, so a failed attempt leaves the
			// previous value.
			connection.Open();
			connection.Close();
			Conn = conn;
		}

		//读取流程定义的 XPDL，返回流程名称
		public static string LoadXmlDoc(XmlDocument xmlDoc, string wfid)
		{
			string name = "";
			// Single quotes are doubled so that a workflow id containing a quote stays inside the
			// SQL string literal.
			using (IDataReader dr = DAC.ExecuteReader(Conn, CommandType.Text, "SELECT XPDL,WorkFlowName FROM T_E_WF_Define where workflowid='" + wfid.Replace("'", "''") + "'"))
			{
				// Without a matching row, xmlDoc is left untouched and "" is returned.
				if (dr.Read())
				{
					xmlDoc.LoadXml(dr[0].ToString());
					name = dr[1].ToString();
				}
			}
			return name;
		}

		//前 count 个值中的最大值，没有时为 0
		public static int GetMaxValue(int[] values, int count)
		{
			// Because max starts at 0, all-negative values also give 0. count must not exceed
			// values.Length.
			int max = 0;
			for (int i = 0; i < count; i++)
				if (values[i] > max)
					max = values[i];
			return max;
		}

		public static string[] splitarray(string oldval, string findval)
		{
			// Empty entries are kept: "a,,b" split on "," gives {"a", "", "b"}.
			return oldval.Split(new string[] { findval }, StringSplitOptions.None);
		}

		public static bool ArrayInclude(string[] arr, string value)
		{
			return Array.IndexOf(arr, value) != -1;
		}

		//输入框，取消时返回 ""
		public static string InputBoxB(string title, string prompt, string defaultText)
		{
			Form frm = new Form();
			Label label = new Label();
			TextBox text = new TextBox();
			Button ok = new Button();
			Button cancel = new Button();
			frm.Text = title;
			frm.ClientSize = new Size(320, 100);
			frm.FormBorderStyle = FormBorderStyle.FixedDialog;
			frm.StartPosition = FormStartPosition.CenterParent;
			frm.MaximizeBox = frm.MinimizeBox = false;
			label.Text = prompt;
			label.SetBounds(10, 10, 300, 20);
			text.Text = defaultText;
			text.SetBounds(10, 35, 300, 20);
			ok.Text = "确定";
			ok.DialogResult = DialogResult.OK;
			ok.SetBounds(150, 68, 75, 23);
			cancel.Text = "取消";
			cancel.DialogResult = DialogResult.Cancel;
			cancel.SetBounds(235, 68, 75, 23);
			frm.Controls.AddRange(new Control[] { label, text, ok, cancel });
			frm.AcceptButton = ok;
			frm.CancelButton = cancel;
			// OK with an empty box also returns "", so callers cannot tell it apart from Cancel.
			string result = frm.ShowDialog() == DialogResult.OK ? text.Text : "";
			// ShowDialog does not dispose the form when it closes, so it is disposed here.
			frm.Dispose();
			return result;
		}
	}
}
