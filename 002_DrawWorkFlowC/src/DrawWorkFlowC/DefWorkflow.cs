/*
 * A two-step form for defining a workflow stored as an XPDL document in T_E_WF_Define. The first
 * tab picks the workflow name, its category and the database tables it uses, then writes them into
 * the XPDL as TableForm elements. The second tab defines named modes: each mode is an Application
 * element listing every field of the chosen tables with an OUT, IN or INOUT mode. Every handler
 * reloads the XPDL from the database by wfid, edits it in memory, writes the whole document back,
 * then refreshes the grid or tree. The shared state is wfid, the DataSet ds bound to the grid, and
 * dgField.Tag, which holds the Id of the mode being edited.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.Data;
using SYVIZA.DB;
using System.IO;
using System.Text;
using System.Resources;

namespace DrawWorkFlowC
{
	/// <summary>
	/// DefWorkflow 的摘要说明。
	/// </summary>
	public class DefWorkflow : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.ListBox SelTable;
		private System.Windows.Forms.ListBox UserTable;
		private System.Windows.Forms.Button btnGive;
		private System.Windows.Forms.Button btnBack;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnnext;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.DataGrid dgField;
		private System.Windows.Forms.DataGridTableStyle dtStyle;
		private System.Windows.Forms.DataGridBoolColumn dgcol1;
		private System.Windows.Forms.DataGridBoolColumn dgcol2;
		private System.Windows.Forms.DataGridTextBoxColumn dtcolfield;
		private System.Windows.Forms.DataGridTextBoxColumn dtcolfieldcn;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.TreeView treeMode;
		private System.Windows.Forms.Button btnNew;
		private System.Windows.Forms.Button btnDel;
		private System.Windows.Forms.TextBox txtname;
		private System.Windows.Forms.Label label2;
		public System.Windows.Forms.TextBox txttype;
		/// <summary>
		/// Category id copied from the selection dialog's static fields in btnsel_Click and written
		/// to WorkFlowCatalog.
		/// </summary>
		public string typeid;
		private System.Windows.Forms.Button btnsel;
		/// <summary>
		/// Rebuilt by LoadTable and treeMode_AfterSelect and read by btnSave_Click; with no tables,
		/// saving does nothing.
		/// </summary>
		protected DataSet ds = new DataSet();
		/// <summary>
		/// Empty means a new workflow: the Wf.xml template is used and btnnext_Click inserts a row,
		/// then stores the new Guid here so later saves update that row.
		/// </summary>
		public string wfid = "";
		/// <summary>
		/// One dialog instance reused for every category pick; its result is read from static
		/// members after it closes.
		/// </summary>
		private frmseltype seltype = new frmseltype();
		private System.Windows.Forms.DataGridBoolColumn dgcol3;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public DefWorkflow()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DefWorkflow));
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.btnsel = new System.Windows.Forms.Button();
			this.txttype = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.btnnext = new System.Windows.Forms.Button();
			this.txtname = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnBack = new System.Windows.Forms.Button();
			this.btnGive = new System.Windows.Forms.Button();
			this.UserTable = new System.Windows.Forms.ListBox();
			this.SelTable = new System.Windows.Forms.ListBox();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.btnDel = new System.Windows.Forms.Button();
			this.btnNew = new System.Windows.Forms.Button();
			this.btnSave = new System.Windows.Forms.Button();
			this.dgField = new System.Windows.Forms.DataGrid();
			this.dtStyle = new System.Windows.Forms.DataGridTableStyle();
			this.dtcolfield = new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgcol1 = new System.Windows.Forms.DataGridBoolColumn();
			this.dgcol2 = new System.Windows.Forms.DataGridBoolColumn();
			this.dgcol3 = new System.Windows.Forms.DataGridBoolColumn();
			this.dtcolfieldcn = new System.Windows.Forms.DataGridTextBoxColumn();
			this.treeMode = new System.Windows.Forms.TreeView();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgField)).BeginInit();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Location = new System.Drawing.Point(8, 8);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(744, 488);
			this.tabControl1.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.btnsel);
			this.tabPage1.Controls.Add(this.txttype);
			this.tabPage1.Controls.Add(this.label2);
			this.tabPage1.Controls.Add(this.btnnext);
			this.tabPage1.Controls.Add(this.txtname);
			this.tabPage1.Controls.Add(this.label1);
			this.tabPage1.Controls.Add(this.btnBack);
			this.tabPage1.Controls.Add(this.btnGive);
			this.tabPage1.Controls.Add(this.UserTable);
			this.tabPage1.Controls.Add(this.SelTable);
			this.tabPage1.Location = new System.Drawing.Point(4, 21);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(736, 463);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "流程基本信息";
			this.tabPage1.Validated += new System.EventHandler(this.tabPage1_Validated);
			// 
			// btnsel
			// 
			this.btnsel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnsel.Location = new System.Drawing.Point(674, 19);
			this.btnsel.Name = "btnsel";
			this.btnsel.Size = new System.Drawing.Size(32, 23);
			this.btnsel.TabIndex = 9;
			this.btnsel.Text = "...";
			this.btnsel.Click += new System.EventHandler(this.btnsel_Click);
			// 
			// txttype
			// 
			this.txttype.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.txttype.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.txttype.Location = new System.Drawing.Point(528, 20);
			this.txttype.Name = "txttype";
			this.txttype.ReadOnly = true;
			this.txttype.Size = new System.Drawing.Size(136, 21);
			this.txttype.TabIndex = 8;
			this.txttype.Text = "";
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label2.Location = new System.Drawing.Point(456, 24);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(64, 23);
			this.label2.TabIndex = 7;
			this.label2.Text = "流程类别:";
			// 
			// btnnext
			// 
			this.btnnext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnnext.Location = new System.Drawing.Point(592, 424);
			this.btnnext.Name = "btnnext";
			this.btnnext.TabIndex = 6;
			this.btnnext.Text = "下一步";
			this.btnnext.Click += new System.EventHandler(this.btnnext_Click);
			// 
			// txtname
			// 
			this.txtname.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.txtname.Location = new System.Drawing.Point(124, 19);
			this.txtname.Name = "txtname";
			this.txtname.Size = new System.Drawing.Size(316, 21);
			this.txtname.TabIndex = 5;
			this.txtname.Text = "";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(40, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(60, 17);
			this.label1.TabIndex = 4;
			this.label1.Text = "流程名称:";
			// 
			// btnBack
			// 
			this.btnBack.Location = new System.Drawing.Point(336, 216);
			this.btnBack.Name = "btnBack";
			this.btnBack.Size = new System.Drawing.Size(48, 32);
			this.btnBack.TabIndex = 3;
			this.btnBack.Text = "<<<";
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			// 
			// btnGive
			// 
			this.btnGive.Location = new System.Drawing.Point(336, 160);
			this.btnGive.Name = "btnGive";
			this.btnGive.Size = new System.Drawing.Size(48, 32);
			this.btnGive.TabIndex = 2;
			this.btnGive.Text = ">>>";
			this.btnGive.Click += new System.EventHandler(this.btnGive_Click);
			// 
			// UserTable
			// 
			this.UserTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.UserTable.HorizontalScrollbar = true;
			this.UserTable.ItemHeight = 12;
			this.UserTable.Location = new System.Drawing.Point(408, 72);
			this.UserTable.Name = "UserTable";
			this.UserTable.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			this.UserTable.Size = new System.Drawing.Size(304, 328);
			this.UserTable.TabIndex = 1;
			// 
			// SelTable
			// 
			this.SelTable.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left));
			this.SelTable.HorizontalScrollbar = true;
			this.SelTable.ItemHeight = 12;
			this.SelTable.Location = new System.Drawing.Point(32, 72);
			this.SelTable.Name = "SelTable";
			this.SelTable.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
			this.SelTable.Size = new System.Drawing.Size(280, 328);
			this.SelTable.TabIndex = 0;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.btnDel);
			this.tabPage2.Controls.Add(this.btnNew);
			this.tabPage2.Controls.Add(this.btnSave);
			this.tabPage2.Controls.Add(this.dgField);
			this.tabPage2.Controls.Add(this.treeMode);
			this.tabPage2.Location = new System.Drawing.Point(4, 21);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(736, 463);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "定义模式";
			// 
			// btnDel
			// 
			this.btnDel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDel.Location = new System.Drawing.Point(560, 432);
			this.btnDel.Name = "btnDel";
			this.btnDel.TabIndex = 4;
			this.btnDel.Text = "删  除";
			this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
			// 
			// btnNew
			// 
			this.btnNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnNew.Location = new System.Drawing.Point(40, 432);
			this.btnNew.Name = "btnNew";
			this.btnNew.TabIndex = 3;
			this.btnNew.Text = "添加模式";
			this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
			// 
			// btnSave
			// 
			this.btnSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSave.Location = new System.Drawing.Point(648, 432);
			this.btnSave.Name = "btnSave";
			this.btnSave.TabIndex = 2;
			this.btnSave.Text = "保  存";
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			// 
			// dgField
			// 
			this.dgField.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.dgField.DataMember = "";
			this.dgField.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgField.Location = new System.Drawing.Point(176, 8);
			this.dgField.Name = "dgField";
			this.dgField.Size = new System.Drawing.Size(552, 416);
			this.dgField.TabIndex = 1;
			this.dgField.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																								 this.dtStyle});
			// 
			// dtStyle
			// 
			this.dtStyle.DataGrid = this.dgField;
			this.dtStyle.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																									  this.dtcolfield,
																									  this.dgcol1,
																									  this.dgcol2,
																									  this.dgcol3,
																									  this.dtcolfieldcn});
			this.dtStyle.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dtStyle.MappingName = "tblStyle";
			// 
			// dtcolfield
			// 
			this.dtcolfield.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.dtcolfield.Format = "";
			this.dtcolfield.FormatInfo = null;
			this.dtcolfield.HeaderText = "可选字段";
			this.dtcolfield.MappingName = "可选字段";
			this.dtcolfield.ReadOnly = true;
			this.dtcolfield.Width = 180;
			// 
			// dgcol1
			// 
			this.dgcol1.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.dgcol1.AllowNull = false;
			this.dgcol1.FalseValue = false;
			this.dgcol1.HeaderText = "读写";
			this.dgcol1.MappingName = "readwrite";
			this.dgcol1.NullValue = ((object)(resources.GetObject("dgcol1.NullValue")));
			this.dgcol1.TrueValue = true;
			this.dgcol1.Width = 75;
			// 
			// dgcol2
			// 
			this.dgcol2.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.dgcol2.AllowNull = false;
			this.dgcol2.FalseValue = false;
			this.dgcol2.HeaderText = "只读";
			this.dgcol2.MappingName = "readonly";
			this.dgcol2.NullValue = ((object)(resources.GetObject("dgcol2.NullValue")));
			this.dgcol2.TrueValue = true;
			this.dgcol2.Width = 75;
			// 
			// dgcol3
			// 
			this.dgcol3.Alignment = System.Windows.Forms.HorizontalAlignment.Center;
			this.dgcol3.AllowNull = false;
			this.dgcol3.FalseValue = false;
			this.dgcol3.HeaderText = "隐藏";
			this.dgcol3.MappingName = "hidden";
			this.dgcol3.NullValue = ((object)(resources.GetObject("dgcol3.NullValue")));
			this.dgcol3.TrueValue = true;
			this.dgcol3.Width = 75;
			// 
			// dtcolfieldcn
			// 
			this.dtcolfieldcn.Format = "";
			this.dtcolfieldcn.FormatInfo = null;
			this.dtcolfieldcn.HeaderText = "字段描述";
			this.dtcolfieldcn.MappingName = "fieldnamecn";
			this.dtcolfieldcn.ReadOnly = true;
			this.dtcolfieldcn.Width = 150;
			// 
			// treeMode
			// 
			this.treeMode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.treeMode.Cursor = System.Windows.Forms.Cursors.Hand;
			this.treeMode.ImageIndex = -1;
			this.treeMode.Location = new System.Drawing.Point(3, 3);
			this.treeMode.Name = "treeMode";
			this.treeMode.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
																				 new System.Windows.Forms.TreeNode("所有模式")});
			this.treeMode.SelectedImageIndex = -1;
			this.treeMode.Size = new System.Drawing.Size(160, 421);
			this.treeMode.TabIndex = 0;
			this.treeMode.Click += new System.EventHandler(this.treeMode_Click);
			this.treeMode.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeMode_AfterSelect);
			// 
			// DefWorkflow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(760, 509);
			this.Controls.Add(this.tabControl1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "DefWorkflow";
			this.Text = "DefWorkflow";
			this.Load += new System.EventHandler(this.DefWorkflow_Load);
			this.Closed += new System.EventHandler(this.DefWorkflow_Closed);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgField)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void DefWorkflow_Load(object sender, System.EventArgs e)
		{
			string sql =  "select tablename,tablenamecn from t_e_app_tableinfo order by tablename";
			// The mode tab stays hidden until btnnext_Click has saved the workflow, because every
			// mode operation needs a stored row for wfid.
			tabControl1.TabPages.Remove(tabPage2);
			IDataReader dr = DAC.ExecuteReader(BaseFunction.Conn,CommandType.Text,sql);
			while(dr.Read()){
				// Items use the "tablename - tablenamecn" format, which btnnext_Click splits on "
				// - " and which the TableForm loop below rebuilds.
				SelTable.Items.Add(dr[0].ToString()+" - "+dr[1].ToString());
			}
			dr.Close();
			XmlDocument xmlDoc = new System.Xml.XmlDocument(); 
			if (wfid == "")
			    xmlDoc.Load(System.IO.Path.Combine(Application.StartupPath,"Wf.xml"));
			else
				txtname.Text = LoadXmlDoc(xmlDoc ,wfid);

			XmlElement root = xmlDoc.DocumentElement;
			XmlNodeList list = root.GetElementsByTagName("TableForm");
			foreach (XmlNode xmlNode in list){ 
				// Rebuilds the same "name - cName" string as SelTable items, so the removal loop
				// below can match them by string value.
				UserTable.Items.Add(xmlNode.InnerText+" - "+xmlNode.Attributes["cName"].Value);
			}

			// Tables already used by the workflow are taken out of the available list, so no table
			// shows on both sides.
			foreach (object oo in UserTable.Items){
				SelTable.Items.Remove(oo);
			}	
		}

		private void btnGive_Click(object sender, System.EventArgs e)
		{
			ArrayList sss = new ArrayList(); 
			// Selected items are gathered first because removing them while enumerating
			// SelectedItems would change that collection during the loop.
			foreach (object so in SelTable.SelectedItems){
				sss.Add(so);
				UserTable.Items.Add(so);
			}
			foreach (object ss in sss){
				SelTable.Items.Remove(ss);
			}	
		}

		private void btnBack_Click(object sender, System.EventArgs e)
		{
			// Same two-pass move as btnGive_Click, in the other direction.
			ArrayList sss = new ArrayList(); 
			foreach (object so in UserTable.SelectedItems){
				sss.Add(so);
				SelTable.Items.Add(so);
			}
			foreach (object ss in sss){
				UserTable.Items.Remove(ss);
			}	
		}

		private static string SqlText(string value)
		{
			// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. O'Neil
			// becomes O''Neil; null stays null.
			return value == null ? null : value.Replace("'","''");
		}

		private void btnnext_Click(object sender, System.EventArgs e)
		{
			XmlDocument xmlDoc = new System.Xml.XmlDocument(); 
			if (wfid == "")
				xmlDoc.Load(System.IO.Path.Combine(Application.StartupPath,"Wf.xml"));
			else
				LoadXmlDoc(xmlDoc ,wfid);

			XmlElement root = xmlDoc.DocumentElement;
			XmlNode list = root.GetElementsByTagName("WorkflowProcess")[0];
			XmlElement rootNew = null;    
			XmlElement element1 = null;    
			XmlElement element2 = null; 
			XmlAttribute attribute = null;   

			// Any existing ExtendedAttributes block is dropped and rebuilt from the current list,
			// so tables moved back are removed from the XPDL.
			XmlNode node = list.SelectSingleNode("ExtendedAttributes");
			if (node!=null)
				list.RemoveChild(node);
			rootNew = xmlDoc.CreateElement("ExtendedAttributes");
			element1 = xmlDoc.CreateElement("ExtendedAttribute"); 

			attribute=xmlDoc.CreateAttribute("Name");
			attribute.Value="TableForms";
			element1.Attributes.Append(attribute);

			int i = 0;
			// TableForm Ids are numbered from 1 in list order; "t_a - Orders" gives Id 1, cName
			// "Orders" and inner text "t_a".
			foreach(object so in UserTable.Items){
				i++;
				element2 = xmlDoc.CreateElement("TableForm");
				attribute=xmlDoc.CreateAttribute("Id");
				attribute.Value=i.ToString();
				element2.Attributes.Append(attribute);
				attribute=xmlDoc.CreateAttribute("cName");
				attribute.Value=BaseFunction.splitarray(so.ToString()," - ")[1];
				element2.Attributes.Append(attribute);
				element2.InnerText = BaseFunction.splitarray(so.ToString()," - ")[0];
				element1.AppendChild(element2);
			}
			rootNew.AppendChild(element1);
			list.AppendChild(rootNew);
			string sql  = "";
			string wfString = "";
			
			if (wfid == "")
			{
				// A new Guid becomes the workflow key; wfid is set only after the SQL is built so
				// the insert and later updates use the same id.
				wfString = System.Guid.NewGuid().ToString();
				sql = "insert into T_E_WF_Define(WorkFlowId,WorkFlowName,WorkFlowCatalog,XPDL) values('"+wfString+"','"+SqlText(txtname.Text)+"','"+SqlText(typeid)+"','"+xmlDoc.InnerXml.Replace("'","''")+"')";
				wfid = wfString;
			}
			else
			{
				sql = "update T_E_WF_Define set WorkFlowName='"+SqlText(txtname.Text)+"',WorkFlowCatalog='"+SqlText(typeid)+"',XPDL='"+xmlDoc.InnerXml.Replace("'","''")+"' where WorkFlowId='"+SqlText(wfid)+"'";	
			}
			DAC.ExecuteNonQuery(BaseFunction.Conn ,CommandType.Text,sql);
 
			// LoadTable and LoadTree reload the XPDL from the database by wfid, so they must run
			// after the row is written.
			LoadTable();
			LoadTree();

			tabControl1.TabPages.Add(tabPage2);
			tabControl1.SelectedTab = tabPage2;
			// Lets the UI process pending messages after switching to the mode tab, before the
			// first tab is removed.
			Application.DoEvents(); 
			tabControl1.TabPages.Remove(tabPage1);


			// Refreshes the tree on the main form so it shows the new or renamed workflow.
			DrawWorkFlowC.frmMain.ResetTree();//重新配置窗体树
		}
		
		private void DefWorkflow_ColumnChanged(object sender, System.Data.DataColumnChangeEventArgs e)
		{
			// Keeps the three flag columns mutually exclusive: setting one to true clears the
			// other two. The writes here fire this handler again, but only with false values, so
			// the recursion stops at once.
			if (e.Column.Ordinal == 1)
			{
				if (e.Row[1].ToString() == "True")
				{
					if (e.Row[2].ToString() == "True")
						e.Row[2]= "false";
					if (e.Row[3].ToString() == "True")
						e.Row[3]= "false";
				}
			}
			else if  (e.Column.Ordinal == 2)
			{
				if (e.Row[2].ToString() == "True")
				{
					if (e.Row[1].ToString() == "True")
						e.Row[1]= "false";
					if (e.Row[3].ToString() == "True")
						e.Row[3]= "false";
				}
			}
			else if (e.Column.Ordinal == 3)
			{
				if (e.Row[3].ToString() == "True")
				{
					if (e.Row[1].ToString() == "True")
						e.Row[1]= "false";
					if (e.Row[2].ToString() == "True")
						e.Row[2]= "false";
				}
			}
		}

		private void LoadTable()
		{
			// Builds a quoted, comma-separated list for the IN clause, e.g. TableForms t_a and t_b
			// give 't_a','t_b'; the trailing comma is cut below.
			string tablestr = "";
			ds = new DataSet();
			XmlDocument xmlDoc = new System.Xml.XmlDocument(); 
			LoadXmlDoc(xmlDoc ,wfid );
			XmlElement root = xmlDoc.DocumentElement;
			XmlNodeList list = root.GetElementsByTagName("TableForm");
			foreach (XmlNode xmlNode in list){ 
				// Only the text before " (" is used as the table name; text without " (" is used
				// whole.
				tablestr = tablestr+"'"+SqlText(BaseFunction.splitarray(xmlNode.InnerText," (")[0])+"',";
			}
			if (tablestr != "")
				tablestr = tablestr.Substring(0,tablestr.Length-1);
			string[] sTableNames = new string[] {"tblStyle"};

			// With no TableForm elements the DataSet stays empty, so btnSave_Click returns without
			// saving.
			if (tablestr != "")
			{
				//读写、只读、隐藏为 bool 列：Mono 的 DataGridBoolColumn 只认 bool 值
				ds.Tables.Add("tblStyle");
				ds.Tables[0].Columns.Add("可选字段");
				ds.Tables[0].Columns.Add("readwrite",typeof(bool));
				ds.Tables[0].Columns.Add("readonly",typeof(bool));
				ds.Tables[0].Columns.Add("hidden",typeof(bool));
				// Each field starts as readwrite true, with readonly and hidden false, so a new
				// mode defaults every field to OUT.
				string sql = "select tablename+'.'+fieldname as '可选字段','true' as 'readwrite','false' as 'readonly','false' as 'hidden', fieldnamecn from t_e_app_fieldinfo where tablename in ("+tablestr+") order by tablename,fieldname";
				DAC.FillDataSet(BaseFunction.Conn,CommandType.Text,sql,ds,sTableNames);
				dgField.DataSource = ds.Tables[0];
				foreach (DataGridColumnStyle col in new DataGridColumnStyle[] { dgcol1, dgcol2, dgcol3 })
					dgField.EndEdit(col, 0, true);//Mono 在这三列第一次编辑之前把第一行画成未选
				ds.Tables[0].DefaultView.AllowNew = false;
				// The handler is attached after the fill, so filling the rows does not trigger the
				// exclusivity rule.
				ds.Tables[0].ColumnChanged += new System.Data.DataColumnChangeEventHandler(this.DefWorkflow_ColumnChanged);
			}

			// An empty Tag marks the grid as a new mode, so saving appends an Application instead
			// of replacing one.
			dgField.Tag = "";
		}

		private void DefWorkflow_TrueValueChanged(object sender, System.EventArgs e)
		{

		}

		private void LoadTree()
		{
			// The root node gets Tag "" and each mode node gets Tag "style"; treeMode_AfterSelect
			// only reacts to "style" nodes.
			treeMode.Nodes.Clear();
			treeMode.Nodes.Add("所有模式");
			XmlDocument xmlDoc = new System.Xml.XmlDocument(); 
			LoadXmlDoc(xmlDoc ,wfid);
			treeMode.Nodes[0].Tag = "";
			XmlElement root = xmlDoc.DocumentElement;
			XmlNodeList list = root.GetElementsByTagName("Applications")[0].SelectNodes("Application");
			TreeNode treeNode;
			foreach (XmlNode xmlNode in list)
			{
				treeNode = new TreeNode();
				treeNode.Text = xmlNode.Attributes["Id"].Value;
				treeNode.Tag = "style";
				treeMode.Nodes[0].Nodes.Add(treeNode);
			}
		}

		//XPath 中的字符串值，含单引号时用 concat 拼接
		private static string XPathText(string value)
		{
			// Without an apostrophe the value is simply quoted; otherwise it is split into a
			// concat call, e.g. O'Neil becomes concat('O',"'",'Neil').
			return value.IndexOf('\'') < 0 ? "'" + value + "'" : "concat('" + value.Replace("'", "',\"'\",'") + "')";
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			if (ds.Tables.Count == 0)
				return;
			// The prompt starts with the current mode's name, so keeping it re-saves that mode and
			// changing it renames the mode.
			string tempstr = dgField.Tag == null?"":dgField.Tag.ToString();
			string title = BaseFunction.InputBoxB("输入框","请输入模式名称:",tempstr);
			if (title != "")
			{
				XmlDocument xmlDoc = new System.Xml.XmlDocument(); 
				LoadXmlDoc(xmlDoc, wfid);
				XmlElement root = xmlDoc.DocumentElement;
				XmlNode xmlApplications = root.GetElementsByTagName("Applications")[0];
				XmlNode tempNode;
				// When editing an existing mode, its old Application is removed first, so the new
				// element replaces it instead of duplicating it.
				if (dgField.Tag != null && dgField.Tag.ToString()!="")
				{
					tempNode = xmlApplications.SelectSingleNode("//Application[@Id="+XPathText(dgField.Tag.ToString())+"]");
					xmlApplications.RemoveChild(tempNode);
				}
				XmlElement xmlApplication =  xmlDoc.CreateElement("Application");
				XmlAttribute xmlApplicationAtt;
				xmlApplicationAtt = xmlDoc.CreateAttribute("Id");
				xmlApplicationAtt.Value = title;
				xmlApplication.Attributes.Append(xmlApplicationAtt);

				XmlElement xmlFormalParameters = xmlDoc.CreateElement("FormalParameters");
				XmlElement xmlFormalParameter = null;

				for (int i = 0;i<ds.Tables[0].Rows.Count;i++)
				{
					xmlFormalParameter = xmlDoc.CreateElement("FormalParameter");
					xmlApplicationAtt=xmlDoc.CreateAttribute("Id");
					xmlApplicationAtt.Value=ds.Tables[0].Rows[i]["可选字段"].ToString();
					xmlFormalParameter.Attributes.Append(xmlApplicationAtt);
					xmlApplicationAtt=xmlDoc.CreateAttribute("Mode");
					// The flags are checked in order readwrite, readonly, hidden: OUT, IN and
					// INOUT; a row with no flag set is saved with an empty Mode.
					if (ds.Tables[0].Rows[i]["readwrite"].ToString() == "True")
						xmlApplicationAtt.Value="OUT";
					else if (ds.Tables[0].Rows[i]["readonly"].ToString() == "True")
						xmlApplicationAtt.Value="IN";
					else if (ds.Tables[0].Rows[i]["hidden"].ToString() == "True")
						xmlApplicationAtt.Value="INOUT";
					else
						xmlApplicationAtt.Value="";
					xmlFormalParameter.Attributes.Append(xmlApplicationAtt);
					xmlApplicationAtt=xmlDoc.CreateAttribute("description");
					xmlApplicationAtt.Value=ds.Tables[0].Rows[i]["fieldnamecn"].ToString();
					xmlFormalParameter.Attributes.Append(xmlApplicationAtt);
					xmlFormalParameters.AppendChild(xmlFormalParameter);
				}
				xmlApplication.AppendChild(xmlFormalParameters);
			
				xmlApplications.AppendChild(xmlApplication);
				// Unlike btnnext_Click, this update leaves WorkFlowCatalog unchanged.
				string sql  = "update T_E_WF_Define set WorkFlowName='"+SqlText(txtname.Text)+"',XPDL='"+xmlDoc.InnerXml.Replace("'","''")+"' where WorkFlowId='"+SqlText(wfid)+"'";	
				DAC.ExecuteNonQuery(BaseFunction.Conn ,CommandType.Text,sql);
				LoadTree();
			}
		}

		private void treeMode_Click(object sender, System.EventArgs e)
		{
			
		}

		private void treeMode_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Root node clicks are ignored; only mode nodes load a grid.
			if (e.Node.Tag != null && e.Node.Tag.ToString() == "style")
			{
				XmlDocument xmlDoc = new System.Xml.XmlDocument(); 
				LoadXmlDoc(xmlDoc ,wfid);
				XmlElement root = xmlDoc.DocumentElement;
				XmlNode list = root.GetElementsByTagName("Applications")[0];
				XmlNode styleNode = list.SelectSingleNode("//Application[@Id="+XPathText(e.Node.Text)+"]");
				// The first child of the Application is taken as its FormalParameters element, as
				// written by btnSave_Click.
				XmlNodeList subList = styleNode.ChildNodes[0].ChildNodes;
				ds = new DataSet();
				ds.Tables.Add("tblStyle");
				ds.Tables[0].ColumnChanged += new System.Data.DataColumnChangeEventHandler(this.DefWorkflow_ColumnChanged);
				ds.Tables[0].Columns.Add("可选字段");
				ds.Tables[0].Columns.Add("readwrite",typeof(bool));
				ds.Tables[0].Columns.Add("readonly",typeof(bool));
				ds.Tables[0].Columns.Add("hidden",typeof(bool));
				ds.Tables[0].Columns.Add("fieldnamecn");
				// One buffer is reused for every row, since Rows.Add copies the values into the
				// new row.
				object[] ss = new object[5];
				foreach (XmlNode xmlNode in subList)
				{
					ss.SetValue(xmlNode.Attributes["Id"].Value,0);
					// Each Mode is mapped back to the three flags, the reverse of btnSave_Click;
					// an empty or unknown Mode leaves all three false.
					ss.SetValue(xmlNode.Attributes["Mode"].Value=="OUT"?"true":"false",1);
					ss.SetValue(xmlNode.Attributes["Mode"].Value=="IN"?"true":"false",2);
					ss.SetValue(xmlNode.Attributes["Mode"].Value=="INOUT"?"true":"false",3);
					ss.SetValue(xmlNode.Attributes["description"].Value,4);
					ds.Tables[0].Rows.Add(ss);
				}
				ds.Tables[0].DefaultView.AllowNew = false;
				dgField.DataSource = ds.Tables[0];
				foreach (DataGridColumnStyle col in new DataGridColumnStyle[] { dgcol1, dgcol2, dgcol3 })
					dgField.EndEdit(col, 0, true);//Mono 在这三列第一次编辑之前把第一行画成未选
				// Records which Application the grid shows, so save and delete act on it.
				dgField.Tag = e.Node.Text;
			}
		}
		

		private void btnNew_Click(object sender, System.EventArgs e)
		{
			LoadTable();
		}

		private void DefWorkflow_Closed(object sender, System.EventArgs e)
		{
			this.Dispose();
		}

		private void btnDel_Click(object sender, System.EventArgs e)
		{
			XmlDocument xmlDoc = new System.Xml.XmlDocument(); 
			LoadXmlDoc(xmlDoc, wfid);
			XmlElement root = xmlDoc.DocumentElement;
			XmlNode xmlApplications = root.GetElementsByTagName("Applications")[0];
			// With a non-empty Tag the selected mode is removed; with an empty Tag the document is
			// written back unchanged. Either way the grid resets to a fresh field list.
			if (dgField.Tag != null)
			{
				XmlNode tempNode;
				if (dgField.Tag.ToString()!="")
				{
					tempNode = xmlApplications.SelectSingleNode("//Application[@Id="+XPathText(dgField.Tag.ToString())+"]");
					xmlApplications.RemoveChild(tempNode);
				}
				string sql  = "update T_E_WF_Define set WorkFlowName='"+SqlText(txtname.Text)+"',XPDL='"+xmlDoc.InnerXml.Replace("'","''")+"' where WorkFlowId='"+SqlText(wfid)+"'";	
				DAC.ExecuteNonQuery(BaseFunction.Conn ,CommandType.Text,sql);
				LoadTable();
				LoadTree();
			}
		}

		private void tabPage1_Validated(object sender, System.EventArgs e)
		{

		}

		private string LoadXmlDoc(XmlDocument xmlDoc ,string strwfid )
		{
			string str = "";
			// Reads the stored XPDL and workflow name; if no row matches, the document stays
			// unloaded and an empty name is returned.
			string sql = "SELECT XPDL,WorkFlowName FROM T_E_WF_Define where workflowid='"+SqlText(strwfid)+"'";
			IDataReader dr = DAC.ExecuteReader(BaseFunction.Conn,CommandType.Text,sql);
			if (dr.Read())
			{
				// The XPDL text is turned into bytes with the system default encoding before
				// parsing.
				Encoding utf8 = Encoding.Default;
				string xpdl = dr[0].ToString();
				Byte[] buffer = utf8.GetBytes(xpdl);
				MemoryStream oMs = new MemoryStream(buffer);
				// With no resolver, external DTDs or entities named in the XPDL are not fetched
				// during Load.
				xmlDoc.XmlResolver = null;
				xmlDoc.Load(oMs);
				oMs.Close();
				str = dr[1].ToString();
			}
			dr.Close();
			return str;
		}

		private void btnsel_Click(object sender, System.EventArgs e)
		{
			seltype.ShowDialog();
			// The category fields are only changed when the dialog gives a non-empty type, so an
			// empty result keeps the previous choice.
			if(frmseltype.mytype!="")
			{
				txttype.Text = frmseltype.mytype;
				typeid = frmseltype.mytypeid;
			}
		}
	}
}
