/*
 * Modal picker for a process catalog. The static FillTree, also used by frmtype, builds the tree
 * from T_E_WF_WorkFlowCatalog and tags each node with its catalog id and WBS. OK copies the
 * selected node's text and id into the static mytype and mytypeid. Load resets both, so a
 * cancelled pick leaves them "".
 */
using System;
using System.Data;
using System.Windows.Forms;
using SYVIZA.DB;

namespace DrawWorkFlowC
{
	/// <summary>
	/// frmseltype 选择流程类别（模态），选中的类别名称和编号放在 mytype、mytypeid 中，没有选择时为 ""。
	/// </summary>
	public class frmseltype : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TreeView treeType;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		public static string mytype = "";
		public static string mytypeid = "";

		public frmseltype()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.treeType = new System.Windows.Forms.TreeView();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.treeType.Name = "treeType";
			this.treeType.HideSelection = false;
			this.treeType.SetBounds(8, 8, 264, 260);
			this.btnOk.Name = "btnOk";
			this.btnOk.Text = "确 定";
			this.btnOk.SetBounds(110, 278, 75, 25);
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			this.btnCancel.Text = "取 消";
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.SetBounds(197, 278, 75, 25);
			this.ClientSize = new System.Drawing.Size(280, 312);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.treeType, this.btnOk, this.btnCancel });
			this.CancelButton = this.btnCancel;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "frmseltype";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "选择流程类别";
			this.Load += new System.EventHandler(this.frmseltype_Load);
		}

		//按 WBS/PWBS 生成类别树，节点的 Tag 为 {WorkFlowCatalog, WBS}
		public static void FillTree(TreeView tree)
		{
			tree.Nodes.Clear();
			DataSet ds = new DataSet();
			// Sorting by WBS puts a parent, whose WBS is a prefix of its children's, ahead of
			// them. A row whose PWBS matches no node added so far becomes a root.
			DAC.FillDataSet(BaseFunction.Conn, CommandType.Text, "select WorkFlowCatalog,CatalogName,WBS,PWBS from T_E_WF_WorkFlowCatalog order by WBS", ds, new string[] { "tb1" });
			foreach (DataRow dr in ds.Tables[0].Rows)
			{
				TreeNode node = new TreeNode(dr["CatalogName"].ToString());
				node.Tag = new string[] { dr["WorkFlowCatalog"].ToString(), dr["WBS"].ToString() };
				TreeNode parent = Find(tree.Nodes, dr["PWBS"].ToString());
				if (parent == null)
					tree.Nodes.Add(node);
				else
					parent.Nodes.Add(node);
			}
			tree.ExpandAll();
		}

		private static TreeNode Find(TreeNodeCollection nodes, string wbs)
		{
			// Depth-first search of the whole tree for a node whose Tag holds this WBS, repeated
			// once for every row loaded.
			foreach (TreeNode node in nodes)
			{
				if (((string[])node.Tag)[1] == wbs)
					return node;
				TreeNode found = Find(node.Nodes, wbs);
				if (found != null)
					return found;
			}
			return null;
		}

		private void frmseltype_Load(object sender, System.EventArgs e)
		{
			mytype = "";
			mytypeid = "";
			FillTree(treeType);
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			if (treeType.SelectedNode == null)
			{
				MessageBox.Show("请选择流程类别!");
				return;
			}
			mytype = treeType.SelectedNode.Text;
			mytypeid = ((string[])treeType.SelectedNode.Tag)[0];
			this.DialogResult = DialogResult.OK;
		}
	}
}
