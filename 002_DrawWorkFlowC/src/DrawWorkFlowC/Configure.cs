/*
 * Dialog for the database settings kept in DbConfig.Xml next to the executable. Load reads the
 * four values if the file exists. Save rewrites the whole file, then calls
 * BaseFunction.SetConnected with its path. Only if that succeeds does it refresh the main window's
 * process tree and close. A failure shows the error message and keeps the dialog open for another
 * try.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace DrawWorkFlowC
{
	/// <summary>
	/// Configure 数据库参数配置：编辑程序目录下的 DbConfig.Xml，保存后重新连接并刷新流程树。
	/// </summary>
	public class Configure : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtServer;
		private System.Windows.Forms.TextBox txtDatabase;
		private System.Windows.Forms.TextBox txtUser;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnCancel;

		public Configure()
		{
			InitializeComponent();
		}

		private static string ConfigFile
		{
			get { return Path.Combine(Application.StartupPath, "DbConfig.Xml"); }
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.txtServer = new System.Windows.Forms.TextBox();
			this.txtDatabase = new System.Windows.Forms.TextBox();
			this.txtUser = new System.Windows.Forms.TextBox();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.label1.Text = "服务器：";
			this.label1.SetBounds(16, 20, 80, 20);
			this.label2.Text = "数据库：";
			this.label2.SetBounds(16, 50, 80, 20);
			this.label3.Text = "用户名：";
			this.label3.SetBounds(16, 80, 80, 20);
			this.label4.Text = "密  码：";
			this.label4.SetBounds(16, 110, 80, 20);
			this.txtServer.Name = "txtServer";
			this.txtServer.SetBounds(100, 18, 220, 20);
			this.txtDatabase.Name = "txtDatabase";
			this.txtDatabase.SetBounds(100, 48, 220, 20);
			this.txtUser.Name = "txtUser";
			this.txtUser.SetBounds(100, 78, 220, 20);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.SetBounds(100, 108, 220, 20);
			this.btnSave.Name = "btnSave";
			this.btnSave.Text = "保 存";
			this.btnSave.SetBounds(150, 145, 75, 25);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Text = "取 消";
			this.btnCancel.SetBounds(245, 145, 75, 25);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.ClientSize = new System.Drawing.Size(340, 185);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.label1, this.label2, this.label3, this.label4, this.txtServer, this.txtDatabase, this.txtUser, this.txtPassword, this.btnSave, this.btnCancel });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "Configure";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "配置数据库";
			this.Load += new System.EventHandler(this.Configure_Load);
		}

		private void Configure_Load(object sender, System.EventArgs e)
		{
			// With no file the boxes stay empty, and the first Save creates the file.
			if (!File.Exists(ConfigFile))
				return;
			XmlDocument doc = new XmlDocument();
			doc.Load(ConfigFile);
			txtServer.Text = Value(doc, "Server");
			txtDatabase.Text = Value(doc, "Database");
			txtUser.Text = Value(doc, "UserId");
			txtPassword.Text = Value(doc, "Password");
		}

		private static string Value(XmlDocument doc, string name)
		{
			// Indexing DocumentElement by name returns the first child element with that name; an
			// absent element reads as "".
			XmlElement element = doc.DocumentElement[name];
			return element == null ? "" : element.InnerText;
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement("DbConfig");
			doc.AppendChild(root);
			string[] names = { "Server", "Database", "UserId", "Password" };
			string[] values = { txtServer.Text, txtDatabase.Text, txtUser.Text, txtPassword.Text };
			for (int i = 0; i < names.Length; i++)
			{
				XmlNode node = root.AppendChild(doc.CreateElement(names[i]));
				// An empty box leaves its element empty, which Value reads back as "".
				if (values[i] != "")
					node.InnerText = values[i];
			}
			// The file is written before the connection is tried, so values that fail to connect
			// remain saved on disk.
			doc.Save(ConfigFile);
			try
			{
				BaseFunction.SetConnected(ConfigFile);
			}
			catch (Exception ex)
			{
				MessageBox.Show("数据库参数错误,请重新进行配置!" + ex.Message);
				return;
			}
			frmMain.ResetTree();
			this.Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
