/*
 * Hosts an MDI main window whose left tree lists workflow categories and workflow definitions from
 * the database, and opens child forms that edit a definition or draw its diagram. On load it
 * connects through DbConfig.Xml in the startup folder and calls ResetTree. ResetTree runs one
 * union query and places each row under the node whose first tag entry matches the row's PWBS,
 * using the recursive doshow overloads. A node's Tag is either a three-string array or one of the
 * marker strings doit and showshape, which mark a workflow's two fixed children. The context menu
 * and drag-drop handlers write changes straight to T_E_WF_Define.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Xml;
using Commdb = SYVIZA.DB;

namespace DrawWorkFlowC
{
	public class frmMain : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.TreeView treeMember;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem mnudel;
		private System.Windows.Forms.MenuItem mnurename;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem menuItem6;
		private System.Windows.Forms.MenuItem mnuexit;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem mnushowname;
		private System.Windows.Forms.MenuItem menuItem9;
		private System.Windows.Forms.MenuItem mnudb;
		private System.Windows.Forms.MenuItem mnucopy;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem mnutype;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.MenuItem mnuhelp;
		private System.Windows.Forms.ImageList ImgNodes;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Static so the static ResetTree can rebuild the tree; it is assigned in frmMain_Load,
		/// which has to run before any ResetTree call.
		/// </summary>
		public static TreeView maintree; 
		/// <summary>
		/// Holds the diagram form created most recently; frmMain_KeyDown forwards keys to it, and a
		/// double-click on a showshape node replaces it.
		/// </summary>
		public Form1 drawmain = new Form1();
		/// <summary>
		/// defWf, frmleibie and cfg are reused until their windows close; the menu handlers check
		/// IsDisposed and create a new instance, since a disposed form cannot be shown again.
		/// </summary>
		public DefWorkflow defWf = new DefWorkflow();
		public frmtype frmleibie = new frmtype();
		public Configure cfg = new Configure();
		/// <summary>
		/// DragEnter always reports Move, so whether a drop is allowed is decided only in
		/// treeMember_DragDrop.
		/// </summary>
		private DragDropEffects DragEffect = DragDropEffects.Move;

		public frmMain()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.mnutype = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.mnushowname = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.mnudb = new System.Windows.Forms.MenuItem();
			this.menuItem9 = new System.Windows.Forms.MenuItem();
			this.mnuexit = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			this.mnuhelp = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.treeMember = new System.Windows.Forms.TreeView();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.mnudel = new System.Windows.Forms.MenuItem();
			this.mnucopy = new System.Windows.Forms.MenuItem();
			this.mnurename = new System.Windows.Forms.MenuItem();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.ImgNodes = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItem1,
																					   this.menuItem3,
																					   this.menuItem5});
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 0;
			this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.menuItem2,
																					   this.menuItem6,
																					   this.mnutype,
																					   this.menuItem10,
																					   this.mnushowname,
																					   this.menuItem8,
																					   this.mnudb,
																					   this.menuItem9,
																					   this.mnuexit});
			this.menuItem1.Text = "控  制";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 0;
			this.menuItem2.Text = "新建流程";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 1;
			this.menuItem6.Text = "-";
			// 
			// mnutype
			// 
			this.mnutype.Index = 2;
			this.mnutype.Text = "流程类别维护";
			this.mnutype.Click += new System.EventHandler(this.mnutype_Click);
			// 
			// menuItem10
			// 
			this.menuItem10.Index = 3;
			this.menuItem10.Text = "-";
			// 
			// mnushowname
			// 
			this.mnushowname.Checked = true;
			this.mnushowname.Index = 4;
			this.mnushowname.Text = "显示节点名称";
			this.mnushowname.Click += new System.EventHandler(this.mnushowname_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Index = 5;
			this.menuItem8.Text = "-";
			// 
			// mnudb
			// 
			this.mnudb.Index = 6;
			this.mnudb.Text = "配置数据库";
			this.mnudb.Click += new System.EventHandler(this.mnudb_Click);
			// 
			// menuItem9
			// 
			this.menuItem9.Index = 7;
			this.menuItem9.Text = "-";
			// 
			// mnuexit
			// 
			this.mnuexit.Index = 8;
			this.mnuexit.Text = "退        出";
			this.mnuexit.Click += new System.EventHandler(this.mnuexit_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.mnuhelp});
			this.menuItem3.Text = "帮  助";
			// 
			// mnuhelp
			// 
			this.mnuhelp.Index = 0;
			this.mnuhelp.Text = "流程帮助";
			this.mnuhelp.Click += new System.EventHandler(this.mnuhelp_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Index = 2;
			this.menuItem5.MdiList = true;
			this.menuItem5.Text = "窗  口";
			this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
			// 
			// treeMember
			// 
			this.treeMember.AllowDrop = true;
			this.treeMember.ContextMenu = this.contextMenu1;
			this.treeMember.Cursor = System.Windows.Forms.Cursors.Hand;
			this.treeMember.Dock = System.Windows.Forms.DockStyle.Left;
			this.treeMember.ImageList = this.ImgNodes;
			this.treeMember.Location = new System.Drawing.Point(0, 0);
			this.treeMember.Name = "treeMember";
			this.treeMember.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
																				   new System.Windows.Forms.TreeNode("所有流程")});
			this.treeMember.Size = new System.Drawing.Size(152, 457);
			this.treeMember.TabIndex = 0;
			this.treeMember.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeMember_DragEnter);
			this.treeMember.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeMember_AfterLabelEdit);
			this.treeMember.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeMember_DragDrop);
			this.treeMember.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeMember_MouseDown);
			this.treeMember.DragOver += new System.Windows.Forms.DragEventHandler(this.treeMember_DragOver);
			this.treeMember.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeMember_AfterSelect);
			this.treeMember.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeMember_AfterExpand);
			this.treeMember.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeMember_KeyDown);
			this.treeMember.DoubleClick += new System.EventHandler(this.treeMember_DoubleClick);
			this.treeMember.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeMember_ItemDrag);
			this.treeMember.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeMember_AfterCollapse);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						  this.mnudel,
																						  this.mnucopy,
																						  this.mnurename});
			this.contextMenu1.Popup += new System.EventHandler(this.contextMenu1_Popup);
			// 
			// mnudel
			// 
			this.mnudel.Index = 0;
			this.mnudel.Text = "删    除";
			this.mnudel.Click += new System.EventHandler(this.mnudel_Click);
			// 
			// mnucopy
			// 
			this.mnucopy.Index = 1;
			this.mnucopy.Text = "复    制";
			this.mnucopy.Click += new System.EventHandler(this.mnucopy_Click);
			// 
			// mnurename
			// 
			this.mnurename.Index = 2;
			this.mnurename.Text = "重命名";
			this.mnurename.Click += new System.EventHandler(this.menuItem6_Click);
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(152, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(3, 457);
			this.splitter1.TabIndex = 2;
			this.splitter1.TabStop = false;
			// 
			// ImgNodes
			// 
			this.ImgNodes.ImageSize = new System.Drawing.Size(16, 16);
			this.ImgNodes.Images.AddStrip((System.Drawing.Image)(resources.GetObject("ImgNodes.ImageStrip")));
			this.ImgNodes.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// frmMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(800, 457);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.treeMember);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.IsMdiContainer = true;
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.Name = "frmMain";
			this.Text = "工作流定义工具";
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMain_KeyDown);
			this.ResumeLayout(false);
		}
		#endregion


		/// <summary>
		/// ResetTree catches its own errors, so this catch mainly sees a failure from SetConnected;
		/// it shows a message and opens the Configure form instead of loading the tree.
		/// </summary>
		private void frmMain_Load(object sender, System.EventArgs e)
		{
			TreeNode root = new TreeNode();
			// Has to come before ResetTree, which reaches the tree only through maintree.
			maintree = treeMember;
			try
			{
				BaseFunction.SetConnected (System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath,"DbConfig.Xml"));
				ResetTree ();
			}
			catch (Exception)
			{
				MessageBox.Show("数据库参数错误,请重新进行配置!");
				cfg.Show();
			}
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			if(defWf.IsDisposed)
				defWf=new DefWorkflow();
			defWf.MdiParent=this;
			defWf.Show();
		}

        private void treeMember_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {

        }

		/// <summary>
		/// Clears the tree and rebuilds it. Catalog rows carry isdefine 'no'; workflow rows carry
		/// 'yes', take their WBS from workflowid and their PWBS from the owning catalog's WBS; all
		/// rows are sorted by pwbs. A row is placed only if a node with its parent WBS is already
		/// in the tree when the row is reached. Expansion state is lost on every rebuild.
		/// </summary>
		public static void ResetTree()
		{
			TreeNode tn = new TreeNode();
			maintree.Nodes.Clear();
			try 
			{
				string SqlStr = "select WorkFlowCatalog,CatalogName,WBS,PWBS,'no' as isdefine from T_E_WF_WorkFlowCatalog ";
				SqlStr +=" union ";
				SqlStr +="select a.WorkFlowCatalog WorkFlowCatalog,a.workflowname CatalogName,a.workflowid wbs,b.wbs pwbs,'yes' as isdefine from t_e_wf_define a ";
				SqlStr +=" inner join T_E_WF_WorkFlowCatalog b on a.workflowcatalog=b.workflowcatalog order by pwbs";
				DataSet dsFlowClass = new DataSet();
				string[] tableNames = new string[1] {"tb1"};
				Commdb.DAC.FillDataSet(BaseFunction.Conn, CommandType.Text, SqlStr, dsFlowClass, tableNames);
				DataTable dt = dsFlowClass.Tables[0]; 
				for(int i =0;i < dt.Rows.Count;i++)
				{
					// A null PWBS also converts to an empty string, so both null and empty parent
					// codes produce top-level nodes.
					if (dt.Rows[i]["PWBS"].ToString()!="")
						doshow(maintree,dt.Rows[i]["pwbs"].ToString(), dt,i);
					else
					{
						TreeNode tnew = new TreeNode();
						string[] str = new string[3];
				
						tnew.Text = dt.Rows[i]["CatalogName"].ToString();
						str[0] = dt.Rows[i]["WBS"].ToString();
						str[1] = dt.Rows[i]["WorkFlowCatalog"].ToString();
						str[2] = dt.Rows[i]["isdefine"].ToString();
						// Tag layout used by every handler: [0] WBS (the workflow id for a
						// workflow), [1] catalog id, [2] 'yes' for a workflow or 'no' for a
						// catalog.
						tnew.Tag = str;
						tnew.ImageIndex = 0;
						maintree.Nodes.Add(tnew);
					}
				}
			}
			catch (Exception e)
			{
				MessageBox.Show("数据库参数错误,请重新进行配置!"+e.Message);
			}
		}

		/// <summary>
		/// Depth-first search below node for a child whose Tag[0] equals nodeParent. On the first
		/// match at this level it builds a node for row iIndex, adds it under that child, and
		/// returns the child's index. Marker children are skipped before the string[] cast. Returns
		/// 0 when nothing at this level matches. Example: a row with PWBS "01" and WBS "0101" is
		/// added under the node whose Tag[0] is "01".
		/// </summary>
		private static int doshow(TreeNode node,string nodeParent,DataTable dt,int iIndex)
		{
			TreeNode tn = new TreeNode();
			TreeNode tnTemp = new TreeNode();
			if (node.Nodes.Count > 0)
			{
				for (int j=0 ; j < node.Nodes.Count; j ++)
				{
					tnTemp = node.Nodes[j];
					if (tnTemp.Tag.ToString()!="doit" && tnTemp.Tag.ToString()!="showshape")
					{
						if (((string[])tnTemp.Tag)[0] == nodeParent)
						{
							tn.Text = dt.Rows[iIndex]["CatalogName"].ToString();
							string[] tag = new string[3];
					
							tn.Text = dt.Rows[iIndex]["CatalogName"].ToString();
							tag[0]= dt.Rows[iIndex]["WBS"].ToString();
							tag[1] = dt.Rows[iIndex]["WorkFlowCatalog"].ToString();
							tag[2] = dt.Rows[iIndex]["isdefine"].ToString();
							tn.Tag = tag;
							tn.ImageIndex = 0;
							// A workflow gets icon 2 and two fixed children. Double-clicking the
							// doit child opens the definition form, and double-clicking the
							// showshape child opens the diagram form.
							if (tag[2].ToString()=="yes") 
							{
								tn.ImageIndex = 2;
								tn.SelectedImageIndex = 2;
								TreeNode tnnew = new TreeNode();
								tnnew.Text = "流程信息";
								tnnew.ImageIndex = 3;
								tnnew.SelectedImageIndex = 3;
								tnnew.Tag = "doit";
								tn.Nodes.Add(tnnew);
								tnnew = new TreeNode();
								tnnew.Text = "流程过程";
								tnnew.ImageIndex = 3;
								tnnew.SelectedImageIndex = 3;
								tnnew.Tag = "showshape";
								tn.Nodes.Add(tnnew);
							}
							tnTemp.Nodes.Add(tn);
							return j;
						}
						else
						{
							doshow(tnTemp,nodeParent,dt,iIndex);
						}
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// Same search as the TreeNode overload, but it starts at the tree's top-level nodes and
		/// continues downward through that overload.
		/// </summary>
		private static int doshow(TreeView node,string nodeParent,DataTable dt,int iIndex)
		{
			TreeNode tn = new TreeNode();
			TreeNode tnTemp = new TreeNode();
			if (node.Nodes.Count > 0)
			{
				for (int j=0 ; j < node.Nodes.Count; j ++)
				{
					tnTemp = node.Nodes[j];
					if (tnTemp.Tag.ToString()!="doit" && tnTemp.Tag.ToString()!="showshape")
					{
						if (((string[])tnTemp.Tag)[0] == nodeParent)
						{
							tn.Text = dt.Rows[iIndex]["CatalogName"].ToString();
							string[] tag = new string[3];
							tn.Text = dt.Rows[iIndex]["CatalogName"].ToString();
							tag[0]= dt.Rows[iIndex]["WBS"].ToString();
							tag[1] = dt.Rows[iIndex]["WorkFlowCatalog"].ToString();
							tag[2] = dt.Rows[iIndex]["isdefine"].ToString();
							tn.Tag = tag;
							tn.ImageIndex = 0;
							if (tag[2].ToString()=="yes") 
							{
								tn.ImageIndex = 2;
								tn.SelectedImageIndex = 2;
								TreeNode tnnew = new TreeNode();
								tnnew.Text = "流程信息";
								tnnew.ImageIndex = 3;
								tnnew.SelectedImageIndex = 3;
								tnnew.Tag = "doit";
								tn.Nodes.Add(tnnew);
								tnnew = new TreeNode();
								tnnew.Text = "流程过程";
								tnnew.ImageIndex = 3;
								tnnew.SelectedImageIndex = 3;
								tnnew.Tag = "showshape";
								tn.Nodes.Add(tnnew);
							}
							tnTemp.Nodes.Add(tn);
							return j;
						}
						else
						{
							doshow(tnTemp,nodeParent,dt,iIndex);
						}
					}
				}
			}
			return 0;
		}

		/// <summary>
		/// KeyPreview is on, so the main form sees keys first and hands them to drawmain, even when
		/// another child window is active.
		/// </summary>
		private void frmMain_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			drawmain.Form1_KeyDown(sender,e);
		}

		/// <summary>
		/// For a marker leaf, the workflow id comes from Parent.Tag[0]. An open child with the
		/// matching form name and wfid is focused instead of being opened again. Otherwise a new
		/// form is created and shown.
		/// </summary>
		private void treeMember_DoubleClick(object sender, System.EventArgs e)
		{
			if (treeMember.SelectedNode == null || treeMember.SelectedNode.Tag ==null)return;
			if(treeMember.SelectedNode.Tag.ToString()=="doit")
			{
				for(int i=0;i<this.MdiChildren.Length;i++)
				{
					if(this.MdiChildren[i].Name=="DefWorkflow" && ((DefWorkflow)this.MdiChildren[i]).wfid==((string[])(treeMember.SelectedNode.Parent).Tag)[0])
					{
						((DefWorkflow)this.MdiChildren[i]).Focus();
						return;
					}
				}
				defWf=new DefWorkflow();
				defWf.wfid=((string[])(treeMember.SelectedNode.Parent).Tag)[0];
				defWf.Text=treeMember.SelectedNode.Text+" - "+treeMember.SelectedNode.Parent.Text;
				defWf.typeid=((string[])(treeMember.SelectedNode.Parent).Tag)[1];
				// Parent.Parent is the catalog node that holds the workflow; its text fills the
				// type box.
				defWf.txttype.Text=(treeMember.SelectedNode.Parent.Parent).Text;
				defWf.MdiParent=this;
				defWf.Show();
			}
			else if (treeMember.SelectedNode.Tag.ToString()=="showshape") 
			{
				for(int i=0;i<this.MdiChildren.Length;i++)
				{
					if(this.MdiChildren[i].Name=="Form1" && ((Form1)this.MdiChildren[i]).wfid==((string[])(treeMember.SelectedNode.Parent).Tag)[0])
					{
						((Form1)this.MdiChildren[i]).Focus();
						return;
					}
				}
				drawmain=new Form1();
				drawmain.wfid=((string[])(treeMember.SelectedNode.Parent).Tag)[0];
				drawmain.Text = treeMember.SelectedNode.Text+" - "+treeMember.SelectedNode.Parent.Text;
				drawmain.MdiParent=this;
				drawmain.Show();
				drawmain.Focus();
			}
		}

		private void treeMember_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		private void treeMember_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(e.Button==System.Windows.Forms.MouseButtons.Right)
			{
			}
		}

		/// <summary>
		/// LabelEdit is turned on only for this edit and turned off again in
		/// treeMember_AfterLabelEdit. Rename is enabled only when a workflow node is selected, so
		/// SelectedNode is set here.
		/// </summary>
		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			treeMember.LabelEdit=true;
			treeMember.SelectedNode.BeginEdit();
		}

		/// <summary>
		/// Delete, copy and rename are enabled only when the selected node's Tag array has 'yes' in
		/// slot 2. Catalogs, marker leaves, untagged nodes and an empty selection disable all
		/// three. The click handlers cast Tag to string[] without checking, so they rely on this
		/// gate.
		/// </summary>
		private void contextMenu1_Popup(object sender, System.EventArgs e)
		{
			if(treeMember.SelectedNode!=null)
			{
				if(treeMember.SelectedNode==null) 
				{
					mnudel.Enabled=false;
					mnurename.Enabled=false;
					mnucopy.Enabled=false;
				}
				else if(treeMember.SelectedNode.Tag==null)
				{
					mnudel.Enabled=false;
					mnurename.Enabled=false;
					mnucopy.Enabled=false;
				}
				else if(treeMember.SelectedNode.Tag.ToString()=="doit" || 
					treeMember.SelectedNode.Tag.ToString()=="showshape")
				{
					mnudel.Enabled=false;
					mnurename.Enabled=false;
					mnucopy.Enabled=false;
				}
				else if(((string[])treeMember.SelectedNode.Tag)[2]=="yes") 
				{
					mnudel.Enabled=true;
					mnurename.Enabled=true;
					mnucopy.Enabled=true;
				}
				else if(((string[])treeMember.SelectedNode.Tag)[2]=="no") 
				{
					mnudel.Enabled=false;
					mnurename.Enabled=false;
					mnucopy.Enabled=false;
				}
			}
			else
			{
				mnudel.Enabled=false;
				mnurename.Enabled=false;
				mnucopy.Enabled=false;
			}
		}

		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL literal; for example,
		/// it's becomes it''s. A null value is returned unchanged.
		/// </summary>
		private static string SqlText(string value)
		{
			if (value == null)
				return value;
			return value.Replace("'","''");
		}

		/// <summary>
		/// After the yes/no prompt, deletes only the T_E_WF_Define row whose id is the selected
		/// node's Tag[0], then rebuilds the whole tree.
		/// </summary>
		private void mnudel_Click(object sender, System.EventArgs e)
		{
			string strSql="delete from T_E_WF_Define where WorkFlowId='"+SqlText(((string[])treeMember.SelectedNode.Tag)[0])+"'";
			if(MessageBox.Show("确定删除流程"+treeMember.SelectedNode.Text+"吗?","确认",MessageBoxButtons.YesNo,
				MessageBoxIcon.Question)==DialogResult.Yes)
			{
				Commdb.DAC.ExecuteNonQuery(BaseFunction.Conn,CommandType.Text,strSql);
				ResetTree();
			}
		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
		}

		private void mnuexit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Flips the static Form1.showname, which every diagram form shares, keeps the menu check
		/// mark in step with it, and calls Refresh on the main form.
		/// </summary>
		private void mnushowname_Click(object sender, System.EventArgs e)
		{
			if(mnushowname.Checked)
			{
				mnushowname.Checked=false;
				Form1.showname=false;
			}
			else
			{
				mnushowname.Checked=true;
				Form1.showname=true;
			}
			this.Refresh();
		}

		private void mnudb_Click(object sender, System.EventArgs e)
		{
			if(cfg.IsDisposed)
				cfg=new Configure();
			cfg.Show();
		}

		/// <summary>
		/// An empty name from the input box cancels the copy. Otherwise it reads the source row's
		/// XPDL and catalog, assumes that row exists, and inserts a new row with a fresh GUID id
		/// and the entered name. The XPDL has its quotes doubled inline, the same way SqlText does
		/// it.
		/// </summary>
		private void mnucopy_Click(object sender, System.EventArgs e)
		{
			string wfname=BaseFunction.InputBoxB("复制流程","请输入新流程的名称:","");
			if(wfname!="") 
			{
				string SqlStr="select XPDL,WorkFlowCatalog from T_E_WF_Define where WorkFlowId = '"+SqlText(((string[])treeMember.SelectedNode.Tag)[0])+"'"; 
				DataSet pWorkFlowList = new DataSet();
				string[] tableNames = new string[1] {"tb1"};
				Commdb.DAC.FillDataSet(BaseFunction.Conn, CommandType.Text, SqlStr, pWorkFlowList, tableNames);
				string xpdl = pWorkFlowList.Tables[0].Rows[0][0].ToString();
				xpdl=xpdl.Replace("'","''");
				SqlStr="insert into T_E_WF_Define (WorkFlowId,WorkFlowName,WorkFlowCatalog,XPDL) Values ('"+
					System.Guid.NewGuid().ToString()+
					"','"+
					SqlText(wfname)+
					"','"+
					SqlText(pWorkFlowList.Tables[0].Rows[0][1].ToString())+
					"','"+
					xpdl+
					"')";
				Commdb.DAC.ExecuteNonQuery(BaseFunction.Conn,CommandType.Text,SqlStr);
				ResetTree();
			}
		}

		private void mnutype_Click(object sender, System.EventArgs e)
		{
			if(frmleibie.IsDisposed)
				frmleibie=new frmtype();
			frmleibie.MdiParent=this;
			frmleibie.Show();
		}

		/// <summary>
		/// Only left-button drags start. Catalogs and marker leaves start with the effect None, so
		/// only workflow nodes are moved.
		/// </summary>
		private void treeMember_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			if(e.Button== System.Windows.Forms.MouseButtons.Left)
			{
				if (!IsDragEnable ((TreeNode)e.Item))
					DoDragDrop(((TreeNode)e.Item), DragDropEffects.None);
				else
					DoDragDrop(((TreeNode)e.Item), DragDropEffects.Move);
			}
		}

		private void treeMember_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect =DragEffect;
		}

		/// <summary>
		/// e.X and e.Y are screen coordinates, so they are converted to client coordinates before
		/// the drop target is looked up. The node moves only if the target is not its descendant
		/// and accepts workflows. The moved node gets the target's catalog id (Tag[1]) in the
		/// database, and the tree is not rebuilt.
		/// </summary>
		private void treeMember_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			TreeNode aimNode = new TreeNode();
			TreeNode OriNode = (TreeNode)e.Data.GetData(aimNode.GetType());
			Point pt = new Point(0,0);
			pt.X = e.X;
			pt.Y = e.Y;
			pt = treeMember.PointToClient(pt);
			aimNode = treeMember.GetNodeAt(pt);
			if(aimNode != null && IsDragEnable(aimNode,OriNode) && IsDragRight(aimNode,OriNode))
			{
				if (OriNode != aimNode)
				{
					TreeNode tnOriNode = new TreeNode();
					OriNode.Remove();
					if (aimNode == null)
					{
					}
					else
					{
						aimNode.Nodes.Add(OriNode);
						string strsql="update T_E_WF_Define set WorkFlowCatalog = '"+SqlText(((string[])aimNode.Tag)[1])+"' where WorkFlowId='"+SqlText(((string[])OriNode.Tag)[0])+"'";
						Commdb.DAC.ExecuteNonQuery(BaseFunction.Conn,CommandType.Text,strsql);
					}
					treeMember.SelectedNode=OriNode;
				}
			}
		}

		/// <summary>
		/// The while loop walks from aimNode up through its parents and returns false if oriNode is
		/// among them. Example: dropping A onto its grandchild C checks C.Parent = B, then B.Parent
		/// = A, and returns false. When aimNode is oriNode itself the result is true, which
		/// DragDrop handles by comparing the two.
		/// </summary>
		private bool IsDragEnable(TreeNode aimNode, TreeNode oriNode)
		{
			while (aimNode != null)
			{
				if (aimNode.Parent != oriNode)
				{
					aimNode = aimNode.Parent;
					IsDragEnable(aimNode, oriNode);
				}
				else
					return false;
			} 
			return true;
		}

		/// <summary>
		/// Catalog nodes use icon 0 when collapsed and icon 1 when expanded. Workflow nodes use
		/// icon 2, so these index checks leave them unchanged.
		/// </summary>
		private void treeMember_AfterCollapse(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (e.Node.ImageIndex == 1 && e.Action == TreeViewAction.Collapse)
			{
				e.Node.ImageIndex = 0;
				e.Node.SelectedImageIndex = 0;
			}
		}

		private void treeMember_AfterExpand(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if (e.Node.ImageIndex == 0 && e.Action == TreeViewAction.Expand)
			{
				e.Node.ImageIndex = 1;
				e.Node.SelectedImageIndex = 1;
			}
		}

		/// <summary>
		/// e.Label is null when the edit is cancelled, so no update runs. Either way LabelEdit is
		/// switched off again.
		/// </summary>
		private void treeMember_AfterLabelEdit(object sender, System.Windows.Forms.NodeLabelEditEventArgs e)
		{
			if (e.Label!=null)
			{
				string strSql="update T_E_WF_Define set WorkFlowname = '"+SqlText(e.Label)+"' where WorkFlowId='"+SqlText(((string[])treeMember.SelectedNode.Tag)[0])+"'";
				Commdb.DAC.ExecuteNonQuery(BaseFunction.Conn,CommandType.Text,strSql);
			}
			treeMember.LabelEdit=false;
		}

		/// <summary>
		/// Shows one message box per open diagram child, each with that child's wfid.
		/// </summary>
		private void mnuhelp_Click(object sender, System.EventArgs e)
		{
			for(int i=0;i<this.MdiChildren.Length;i++)
			{
				if (this.MdiChildren[i].Name=="Form1")
					System.Windows.Forms.MessageBox.Show(((Form1)this.MdiChildren[i]).wfid);
			}
		}

		/// <summary>
		/// Judges the target by its first child. A childless node passes unless it is a marker
		/// leaf. A node with children passes only if its first child is a workflow. So a workflow
		/// node, whose first child is doit, rejects the drop, and so does a catalog whose first
		/// child is a sub-catalog.
		/// </summary>
		private bool IsDragRight(TreeNode aimNode, TreeNode oriNode)
		{
			if (aimNode.Nodes.Count == 0)
			{
				if (aimNode.Tag.ToString()=="doit" || aimNode.Tag.ToString()=="showshape")
					return false;
			}
			else
			{
				if (aimNode.Nodes[0].Tag.ToString()=="doit"|| aimNode.Nodes[0].Tag.ToString()=="showshape")
					return false;
				else if (((string[])aimNode.Nodes[0].Tag)[2]!="yes")
					return false;
			}
			return true;
		}

		private void treeMember_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
		}

		/// <summary>
		/// True only for workflow nodes, meaning a string[] Tag with 'yes' in slot 2.
		/// </summary>
		private bool IsDragEnable (TreeNode oriNode)
		{
			if (oriNode.Tag.ToString() == "doit" || oriNode.Tag.ToString() == "showshape")
				return false;
			else if (((string[])oriNode.Tag)[2] != "yes")
				return false;
			else
				return true;
		}

	}
}
