/*
 * Maintenance window for the process catalog tree. It reuses frmseltype.FillTree, so each node's
 * Tag holds the catalog id and WBS. Add, rename and delete each run one SQL statement through DAC
 * on BaseFunction.Conn, then reload both this tree and the main window's. A new catalog's WBS is
 * its parent's WBS followed by a two-digit sequence number.
 */
using System;
using System.Data;
using System.Windows.Forms;
using SYVIZA.DB;

namespace DrawWorkFlowC
{
	/// <summary>
	/// frmtype 流程类别维护：增加根类别或子类别、重命名、删除没有子类别和流程的类别。
	/// 类别的 WBS 为上级的 WBS 加两位序号，根类别的 PWBS 为空。
	/// </summary>
	public class frmtype : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TreeView treeType;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Button btnRoot;
		private System.Windows.Forms.Button btnChild;
		private System.Windows.Forms.Button btnRename;
		private System.Windows.Forms.Button btnDel;

		public frmtype()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.treeType = new System.Windows.Forms.TreeView();
			this.label1 = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.btnRoot = new System.Windows.Forms.Button();
			this.btnChild = new System.Windows.Forms.Button();
			this.btnRename = new System.Windows.Forms.Button();
			this.btnDel = new System.Windows.Forms.Button();
			this.treeType.Name = "treeType";
			this.treeType.HideSelection = false;
			this.treeType.SetBounds(8, 8, 240, 300);
			this.treeType.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeType_AfterSelect);
			this.label1.Text = "类别名称：";
			this.label1.SetBounds(260, 12, 120, 20);
			this.txtName.Name = "txtName";
			this.txtName.SetBounds(260, 34, 150, 20);
			this.btnRoot.Name = "btnRoot";
			this.btnRoot.Text = "增加根类别";
			this.btnRoot.SetBounds(260, 70, 150, 25);
			this.btnRoot.Click += new System.EventHandler(this.btnRoot_Click);
			this.btnChild.Name = "btnChild";
			this.btnChild.Text = "增加子类别";
			this.btnChild.SetBounds(260, 105, 150, 25);
			this.btnChild.Click += new System.EventHandler(this.btnChild_Click);
			this.btnRename.Name = "btnRename";
			this.btnRename.Text = "重命名";
			this.btnRename.SetBounds(260, 140, 150, 25);
			this.btnRename.Click += new System.EventHandler(this.btnRename_Click);
			this.btnDel.Name = "btnDel";
			this.btnDel.Text = "删 除";
			this.btnDel.SetBounds(260, 175, 150, 25);
			this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
			this.ClientSize = new System.Drawing.Size(420, 316);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.treeType, this.label1, this.txtName, this.btnRoot, this.btnChild, this.btnRename, this.btnDel });
			this.Name = "frmtype";
			this.Text = "流程类别维护";
			this.Load += new System.EventHandler(this.frmtype_Load);
		}

		private void frmtype_Load(object sender, System.EventArgs e)
		{
			frmseltype.FillTree(treeType);
		}

		private void treeType_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			txtName.Text = e.Node.Text;
		}

		private static string SqlText(string value)
		{
			// Doubles single quotes so the value can sit inside a SQL string literal.
			return value.Replace("'", "''");
		}

		private static void Execute(string sql)
		{
			DAC.ExecuteNonQuery(BaseFunction.Conn, CommandType.Text, sql);
		}

		private static object Scalar(string sql)
		{
			return DAC.ExecuteScalar(BaseFunction.Conn, CommandType.Text, sql);
		}

		//刷新本窗口与主窗口的类别树
		private void Reload()
		{
			frmseltype.FillTree(treeType);
			frmMain.ResetTree();
		}

		//在上级 WBS 下增加类别，WBS 取下一个两位序号
		private void AddCatalog(string pwbs)
		{
			if (txtName.Text.Trim() == "")
			{
				MessageBox.Show("请输入类别名称!");
				return;
			}
			// isnull treats a null PWBS like "", so both count as root catalogs.
			object max = Scalar("select max(WBS) from T_E_WF_WorkFlowCatalog where isnull(PWBS,'')='" + SqlText(pwbs) + "'");
			// The sequence is the suffix after the parent's WBS: parent "01" with max "0103" gives
			// 3, so the new WBS is "0104". With no siblings it starts at "01", and past 99 the
			// number grows to three digits.
			int next = (max == null || max == DBNull.Value) ? 1 : int.Parse(max.ToString().Substring(pwbs.Length)) + 1;
			// The new id is a fresh GUID, and PWBS stores the parent's WBS ("" for a root).
			Execute("insert into T_E_WF_WorkFlowCatalog (WorkFlowCatalog,CatalogName,WBS,PWBS) values ('" + Guid.NewGuid().ToString() + "','"
				+ SqlText(txtName.Text.Trim()) + "','" + pwbs + next.ToString("00") + "','" + pwbs + "')");
			Reload();
		}

		private void btnRoot_Click(object sender, System.EventArgs e)
		{
			AddCatalog("");
		}

		private void btnChild_Click(object sender, System.EventArgs e)
		{
			if (treeType.SelectedNode == null)
			{
				MessageBox.Show("请选择上级类别!");
				return;
			}
			AddCatalog(((string[])treeType.SelectedNode.Tag)[1]);
		}

		private void btnRename_Click(object sender, System.EventArgs e)
		{
			// Rename needs a selected node and a non-blank name; otherwise nothing happens.
			if (treeType.SelectedNode == null || txtName.Text.Trim() == "")
				return;
			Execute("update T_E_WF_WorkFlowCatalog set CatalogName='" + SqlText(txtName.Text.Trim()) + "' where WorkFlowCatalog='" + ((string[])treeType.SelectedNode.Tag)[0] + "'");
			Reload();
		}

		private void btnDel_Click(object sender, System.EventArgs e)
		{
			if (treeType.SelectedNode == null)
				return;
			string[] tag = (string[])treeType.SelectedNode.Tag;
			// Deletion is refused while the node has child nodes or any T_E_WF_Define row still
			// references the catalog id. Otherwise it still needs a Yes confirmation.
			if (treeType.SelectedNode.Nodes.Count > 0 || Convert.ToInt32(Scalar("select count(*) from T_E_WF_Define where WorkFlowCatalog='" + tag[0] + "'")) > 0)
			{
				MessageBox.Show("该类别下还有子类别或流程，不能删除!");
				return;
			}
			if (MessageBox.Show("确定删除类别" + treeType.SelectedNode.Text + "吗?", "删除", MessageBoxButtons.YesNo) != DialogResult.Yes)
				return;
			Execute("delete from T_E_WF_WorkFlowCatalog where WorkFlowCatalog='" + tag[0] + "'");
			Reload();
		}
	}
}
