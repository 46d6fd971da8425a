/*
 * A property dialog that edits the workflow node held in Form1.CurActivity. On Load it fills the
 * form-style list from the Application elements of the workflow XML named by wfid, copies the
 * node's settings into the controls, and looks up display names for stored ID lists in the
 * database. The node's status type then decides which groups are enabled or visible. Radio-button
 * and node-type handlers keep only the matching inputs active, and the "..." buttons pass ID lists
 * to and from a shared SelUser dialog through its static fields. OK writes the controls back onto
 * Form1.CurActivity; Cancel closes without writing anything.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using SYVIZA.DB;
using System.Data.SqlClient;
using System.Data;


namespace DrawWorkFlowC
{
	/// <summary>
	/// ShowProp 的摘要说明。
	/// </summary>
	public class ShowProp : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnok;
		private System.Windows.Forms.Button btncancel;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.RadioButton radioSubmiter;
		private System.Windows.Forms.RadioButton radioName;
		private System.Windows.Forms.RadioButton radioPart;
		private System.Windows.Forms.RadioButton radioRole;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.ComboBox txtStyle;
		private System.Windows.Forms.ComboBox txtMode;
		private System.Windows.Forms.CheckBox chkcancel;
		private System.Windows.Forms.CheckBox chkpause;
		private System.Windows.Forms.CheckBox chkrecall;
		private System.Windows.Forms.CheckBox chksubmit;
		private System.Windows.Forms.CheckBox chkmail;
		private System.Windows.Forms.TextBox txtRole;
		private System.Windows.Forms.TextBox txtpart;
		private System.Windows.Forms.TextBox txtUser;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Read by ShowProp_Load to load the workflow XML, so it must be assigned before the form
		/// is shown.
		/// </summary>
		public string wfid;
		private System.Windows.Forms.ComboBox selType;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox txtPer;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.RadioButton rdper;
		private System.Windows.Forms.RadioButton rdnum;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txtNum;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.CheckBox chkType;
		private System.Windows.Forms.TextBox txtMethodname;
		private System.Windows.Forms.TextBox txtClassname;
		private System.Windows.Forms.TextBox txtFilename;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.GroupBox grpInfor;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.Button btnSelRole;
		private System.Windows.Forms.Button btnSelPart;
		private System.Windows.Forms.Button btnSelUser;
		private System.Windows.Forms.TextBox txtEng;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox txttitle;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.TextBox txtcontent;
		private System.Windows.Forms.GroupBox groupMail;
		private System.Windows.Forms.CheckBox chkattach;
		private System.Windows.Forms.CheckBox chkdealinfo;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.CheckBox chkrtx;
		private System.Windows.Forms.CheckBox chkmessage;
		/// <summary>
		/// A single selector instance shared by the user, department and role buttons; each click
		/// sets its SelType before showing it again.
		/// </summary>
		public SelUser selUser = new SelUser();


		public ShowProp()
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
				// selUser is created by this form rather than by the designer, so it is released
				// here next to the designer components.
				selUser.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ShowProp));
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.label14 = new System.Windows.Forms.Label();
			this.chkmessage = new System.Windows.Forms.CheckBox();
			this.chkrtx = new System.Windows.Forms.CheckBox();
			this.txtStyle = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.chkmail = new System.Windows.Forms.CheckBox();
			this.txtMode = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.groupMail = new System.Windows.Forms.GroupBox();
			this.txtcontent = new System.Windows.Forms.TextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.txttitle = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.chkdealinfo = new System.Windows.Forms.CheckBox();
			this.chkattach = new System.Windows.Forms.CheckBox();
			this.chkcancel = new System.Windows.Forms.CheckBox();
			this.chkpause = new System.Windows.Forms.CheckBox();
			this.chkrecall = new System.Windows.Forms.CheckBox();
			this.chksubmit = new System.Windows.Forms.CheckBox();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.grpInfor = new System.Windows.Forms.GroupBox();
			this.selType = new System.Windows.Forms.ComboBox();
			this.label8 = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.label6 = new System.Windows.Forms.Label();
			this.txtPer = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.rdper = new System.Windows.Forms.RadioButton();
			this.rdnum = new System.Windows.Forms.RadioButton();
			this.label4 = new System.Windows.Forms.Label();
			this.txtNum = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.txtMethodname = new System.Windows.Forms.TextBox();
			this.txtClassname = new System.Windows.Forms.TextBox();
			this.txtFilename = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.txtEng = new System.Windows.Forms.TextBox();
			this.btnSelRole = new System.Windows.Forms.Button();
			this.txtRole = new System.Windows.Forms.TextBox();
			this.btnSelPart = new System.Windows.Forms.Button();
			this.txtpart = new System.Windows.Forms.TextBox();
			this.btnSelUser = new System.Windows.Forms.Button();
			this.txtUser = new System.Windows.Forms.TextBox();
			this.radioRole = new System.Windows.Forms.RadioButton();
			this.radioPart = new System.Windows.Forms.RadioButton();
			this.radioName = new System.Windows.Forms.RadioButton();
			this.radioSubmiter = new System.Windows.Forms.RadioButton();
			this.chkType = new System.Windows.Forms.CheckBox();
			this.btnok = new System.Windows.Forms.Button();
			this.btncancel = new System.Windows.Forms.Button();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.groupMail.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.grpInfor.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.tabPage1,
																					  this.tabPage2});
			this.tabControl1.Location = new System.Drawing.Point(13, 13);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(391, 411);
			this.tabControl1.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.label14,
																				   this.chkmessage,
																				   this.chkrtx,
																				   this.txtStyle,
																				   this.label3,
																				   this.chkmail,
																				   this.txtMode,
																				   this.label2,
																				   this.txtName,
																				   this.label1,
																				   this.pictureBox1,
																				   this.groupMail,
																				   this.groupBox1});
			this.tabPage1.Location = new System.Drawing.Point(4, 21);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(383, 386);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "常规";
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.ForeColor = System.Drawing.Color.Blue;
			this.label14.Location = new System.Drawing.Point(29, 346);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(116, 17);
			this.label14.TabIndex = 13;
			this.label14.Text = "提醒该节点处理人：";
			// 
			// chkmessage
			// 
			this.chkmessage.Enabled = false;
			this.chkmessage.Location = new System.Drawing.Point(240, 365);
			this.chkmessage.Name = "chkmessage";
			this.chkmessage.Size = new System.Drawing.Size(96, 18);
			this.chkmessage.TabIndex = 12;
			this.chkmessage.Text = "手机短信";
			// 
			// chkrtx
			// 
			this.chkrtx.Enabled = false;
			this.chkrtx.Location = new System.Drawing.Point(152, 365);
			this.chkrtx.Name = "chkrtx";
			this.chkrtx.Size = new System.Drawing.Size(80, 18);
			this.chkrtx.TabIndex = 11;
			this.chkrtx.Text = "即时通讯";
			// 
			// txtStyle
			// 
			this.txtStyle.Location = new System.Drawing.Point(174, 74);
			this.txtStyle.Name = "txtStyle";
			this.txtStyle.Size = new System.Drawing.Size(121, 20);
			this.txtStyle.TabIndex = 9;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(94, 80);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(56, 16);
			this.label3.TabIndex = 8;
			this.label3.Text = "表单界面";
			// 
			// chkmail
			// 
			this.chkmail.Location = new System.Drawing.Point(64, 365);
			this.chkmail.Name = "chkmail";
			this.chkmail.Size = new System.Drawing.Size(88, 18);
			this.chkmail.TabIndex = 5;
			this.chkmail.Text = "邮件通知";
			// 
			// txtMode
			// 
			this.txtMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.txtMode.Items.AddRange(new object[] {
														 "手工",
														 "自动"});
			this.txtMode.Location = new System.Drawing.Point(174, 45);
			this.txtMode.Name = "txtMode";
			this.txtMode.Size = new System.Drawing.Size(80, 20);
			this.txtMode.TabIndex = 4;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(94, 50);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(56, 23);
			this.label2.TabIndex = 3;
			this.label2.Text = "完成模式";
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(174, 19);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(184, 21);
			this.txtName.TabIndex = 2;
			this.txtName.Text = "";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(94, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "节点名称";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.Location = new System.Drawing.Point(32, 42);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(32, 40);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// groupMail
			// 
			this.groupMail.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.txtcontent,
																					this.label13,
																					this.txttitle,
																					this.label12});
			this.groupMail.Location = new System.Drawing.Point(31, 112);
			this.groupMail.Name = "groupMail";
			this.groupMail.Size = new System.Drawing.Size(329, 224);
			this.groupMail.TabIndex = 10;
			this.groupMail.TabStop = false;
			this.groupMail.Text = "邮件信息";
			this.groupMail.Visible = false;
			// 
			// txtcontent
			// 
			this.txtcontent.Location = new System.Drawing.Point(96, 64);
			this.txtcontent.Multiline = true;
			this.txtcontent.Name = "txtcontent";
			this.txtcontent.Size = new System.Drawing.Size(216, 144);
			this.txtcontent.TabIndex = 3;
			this.txtcontent.Text = "";
			// 
			// label13
			// 
			this.label13.Location = new System.Drawing.Point(24, 64);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(64, 23);
			this.label13.TabIndex = 2;
			this.label13.Text = "内  容:";
			// 
			// txttitle
			// 
			this.txttitle.Location = new System.Drawing.Point(96, 26);
			this.txttitle.Name = "txttitle";
			this.txttitle.Size = new System.Drawing.Size(216, 21);
			this.txttitle.TabIndex = 1;
			this.txttitle.Text = "";
			// 
			// label12
			// 
			this.label12.Location = new System.Drawing.Point(24, 32);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(56, 16);
			this.label12.TabIndex = 0;
			this.label12.Text = "标  题:";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.chkdealinfo,
																					this.chkattach,
																					this.chkcancel,
																					this.chkpause,
																					this.chkrecall,
																					this.chksubmit});
			this.groupBox1.Location = new System.Drawing.Point(32, 112);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(328, 224);
			this.groupBox1.TabIndex = 7;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "安全选项";
			// 
			// chkdealinfo
			// 
			this.chkdealinfo.Location = new System.Drawing.Point(16, 189);
			this.chkdealinfo.Name = "chkdealinfo";
			this.chkdealinfo.Size = new System.Drawing.Size(192, 24);
			this.chkdealinfo.TabIndex = 5;
			this.chkdealinfo.Text = "允许查看处理意见";
			// 
			// chkattach
			// 
			this.chkattach.Location = new System.Drawing.Point(16, 157);
			this.chkattach.Name = "chkattach";
			this.chkattach.Size = new System.Drawing.Size(192, 24);
			this.chkattach.TabIndex = 4;
			this.chkattach.Text = "允许查看附件";
			// 
			// chkcancel
			// 
			this.chkcancel.Location = new System.Drawing.Point(16, 125);
			this.chkcancel.Name = "chkcancel";
			this.chkcancel.Size = new System.Drawing.Size(192, 24);
			this.chkcancel.TabIndex = 3;
			this.chkcancel.Text = "允许处理者停止该任务";
			// 
			// chkpause
			// 
			this.chkpause.Location = new System.Drawing.Point(16, 93);
			this.chkpause.Name = "chkpause";
			this.chkpause.Size = new System.Drawing.Size(192, 24);
			this.chkpause.TabIndex = 2;
			this.chkpause.Text = "允许处理者挂起该任务";
			// 
			// chkrecall
			// 
			this.chkrecall.Location = new System.Drawing.Point(16, 61);
			this.chkrecall.Name = "chkrecall";
			this.chkrecall.Size = new System.Drawing.Size(192, 24);
			this.chkrecall.TabIndex = 1;
			this.chkrecall.Text = "允许提交者撤回该任务";
			// 
			// chksubmit
			// 
			this.chksubmit.Location = new System.Drawing.Point(16, 29);
			this.chksubmit.Name = "chksubmit";
			this.chksubmit.Size = new System.Drawing.Size(192, 24);
			this.chksubmit.TabIndex = 0;
			this.chksubmit.Text = "允许委托给他人";
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.grpInfor,
																				   this.groupBox2});
			this.tabPage2.Location = new System.Drawing.Point(4, 21);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(383, 386);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "其他";
			// 
			// grpInfor
			// 
			this.grpInfor.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.selType,
																				   this.label8,
																				   this.groupBox3,
																				   this.groupBox4});
			this.grpInfor.Location = new System.Drawing.Point(12, 210);
			this.grpInfor.Name = "grpInfor";
			this.grpInfor.Size = new System.Drawing.Size(364, 158);
			this.grpInfor.TabIndex = 1;
			this.grpInfor.TabStop = false;
			this.grpInfor.Text = "节点信息";
			// 
			// selType
			// 
			this.selType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.selType.Items.AddRange(new object[] {
														 "普通节点",
														 "会签节点",
														 "Dll节点"});
			this.selType.Location = new System.Drawing.Point(96, 18);
			this.selType.Name = "selType";
			this.selType.Size = new System.Drawing.Size(121, 20);
			this.selType.TabIndex = 22;
			this.selType.SelectedValueChanged += new System.EventHandler(this.selType_SelectedValueChanged);
			// 
			// label8
			// 
			this.label8.Location = new System.Drawing.Point(32, 23);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(64, 16);
			this.label8.TabIndex = 21;
			this.label8.Text = "节点类型:";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.label6,
																					this.txtPer,
																					this.label7,
																					this.rdper,
																					this.rdnum,
																					this.label4,
																					this.txtNum,
																					this.label5});
			this.groupBox3.Location = new System.Drawing.Point(31, 41);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(272, 96);
			this.groupBox3.TabIndex = 20;
			this.groupBox3.TabStop = false;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(56, 64);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(54, 17);
			this.label6.TabIndex = 15;
			this.label6.Text = "该节点需";
			// 
			// txtPer
			// 
			this.txtPer.Location = new System.Drawing.Point(120, 60);
			this.txtPer.Name = "txtPer";
			this.txtPer.Size = new System.Drawing.Size(27, 21);
			this.txtPer.TabIndex = 16;
			this.txtPer.Text = "1";
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(154, 65);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(48, 17);
			this.label7.TabIndex = 17;
			this.label7.Text = "%人同意";
			// 
			// rdper
			// 
			this.rdper.Location = new System.Drawing.Point(32, 56);
			this.rdper.Name = "rdper";
			this.rdper.Size = new System.Drawing.Size(16, 24);
			this.rdper.TabIndex = 14;
			this.rdper.CheckedChanged += new System.EventHandler(this.rdper_CheckedChanged);
			// 
			// rdnum
			// 
			this.rdnum.Location = new System.Drawing.Point(34, 19);
			this.rdnum.Name = "rdnum";
			this.rdnum.Size = new System.Drawing.Size(16, 24);
			this.rdnum.TabIndex = 13;
			this.rdnum.CheckedChanged += new System.EventHandler(this.rdnum_CheckedChanged);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(56, 26);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(54, 17);
			this.label4.TabIndex = 10;
			this.label4.Text = "该节点需";
			// 
			// txtNum
			// 
			this.txtNum.Location = new System.Drawing.Point(120, 20);
			this.txtNum.Name = "txtNum";
			this.txtNum.Size = new System.Drawing.Size(27, 21);
			this.txtNum.TabIndex = 11;
			this.txtNum.Text = "1";
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(152, 26);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(42, 17);
			this.label5.TabIndex = 12;
			this.label5.Text = "人同意";
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.txtMethodname,
																					this.txtClassname,
																					this.txtFilename,
																					this.label11,
																					this.label10,
																					this.label9});
			this.groupBox4.Location = new System.Drawing.Point(32, 40);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(296, 112);
			this.groupBox4.TabIndex = 23;
			this.groupBox4.TabStop = false;
			this.groupBox4.Visible = false;
			// 
			// txtMethodname
			// 
			this.txtMethodname.Location = new System.Drawing.Point(72, 76);
			this.txtMethodname.Name = "txtMethodname";
			this.txtMethodname.Size = new System.Drawing.Size(216, 21);
			this.txtMethodname.TabIndex = 5;
			this.txtMethodname.Text = "";
			// 
			// txtClassname
			// 
			this.txtClassname.Location = new System.Drawing.Point(72, 48);
			this.txtClassname.Name = "txtClassname";
			this.txtClassname.Size = new System.Drawing.Size(216, 21);
			this.txtClassname.TabIndex = 4;
			this.txtClassname.Text = "";
			// 
			// txtFilename
			// 
			this.txtFilename.Location = new System.Drawing.Point(72, 20);
			this.txtFilename.Name = "txtFilename";
			this.txtFilename.Size = new System.Drawing.Size(216, 21);
			this.txtFilename.TabIndex = 3;
			this.txtFilename.Text = "";
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(16, 79);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(48, 17);
			this.label11.TabIndex = 2;
			this.label11.Text = "方法名:";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(16, 53);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(35, 17);
			this.label10.TabIndex = 1;
			this.label10.Text = "类名:";
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(16, 24);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(48, 17);
			this.label9.TabIndex = 0;
			this.label9.Text = "文件名:";
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.txtEng,
																					this.btnSelRole,
																					this.txtRole,
																					this.btnSelPart,
																					this.txtpart,
																					this.btnSelUser,
																					this.txtUser,
																					this.radioRole,
																					this.radioPart,
																					this.radioName,
																					this.radioSubmiter,
																					this.chkType});
			this.groupBox2.Location = new System.Drawing.Point(12, 9);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(364, 191);
			this.groupBox2.TabIndex = 0;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "节点操作者";
			// 
			// txtEng
			// 
			this.txtEng.Location = new System.Drawing.Point(168, 16);
			this.txtEng.Name = "txtEng";
			this.txtEng.Size = new System.Drawing.Size(128, 21);
			this.txtEng.TabIndex = 20;
			this.txtEng.Text = "";
			this.txtEng.Visible = false;
			// 
			// btnSelRole
			// 
			this.btnSelRole.Location = new System.Drawing.Point(318, 120);
			this.btnSelRole.Name = "btnSelRole";
			this.btnSelRole.Size = new System.Drawing.Size(32, 23);
			this.btnSelRole.TabIndex = 9;
			this.btnSelRole.Text = "...";
			this.btnSelRole.Click += new System.EventHandler(this.btnSelRole_Click);
			// 
			// txtRole
			// 
			this.txtRole.BackColor = System.Drawing.Color.White;
			this.txtRole.Location = new System.Drawing.Point(77, 120);
			this.txtRole.Name = "txtRole";
			this.txtRole.ReadOnly = true;
			this.txtRole.Size = new System.Drawing.Size(232, 21);
			this.txtRole.TabIndex = 8;
			this.txtRole.Text = "";
			// 
			// btnSelPart
			// 
			this.btnSelPart.Location = new System.Drawing.Point(318, 88);
			this.btnSelPart.Name = "btnSelPart";
			this.btnSelPart.Size = new System.Drawing.Size(32, 23);
			this.btnSelPart.TabIndex = 7;
			this.btnSelPart.Text = "...";
			this.btnSelPart.Click += new System.EventHandler(this.btnSelPart_Click);
			// 
			// txtpart
			// 
			this.txtpart.BackColor = System.Drawing.Color.White;
			this.txtpart.Location = new System.Drawing.Point(77, 88);
			this.txtpart.Name = "txtpart";
			this.txtpart.ReadOnly = true;
			this.txtpart.Size = new System.Drawing.Size(232, 21);
			this.txtpart.TabIndex = 6;
			this.txtpart.Text = "";
			// 
			// btnSelUser
			// 
			this.btnSelUser.Location = new System.Drawing.Point(318, 55);
			this.btnSelUser.Name = "btnSelUser";
			this.btnSelUser.Size = new System.Drawing.Size(32, 23);
			this.btnSelUser.TabIndex = 5;
			this.btnSelUser.Text = "...";
			this.btnSelUser.Click += new System.EventHandler(this.btnSelUser_Click);
			// 
			// txtUser
			// 
			this.txtUser.BackColor = System.Drawing.Color.White;
			this.txtUser.Location = new System.Drawing.Point(77, 56);
			this.txtUser.Name = "txtUser";
			this.txtUser.ReadOnly = true;
			this.txtUser.Size = new System.Drawing.Size(232, 21);
			this.txtUser.TabIndex = 4;
			this.txtUser.Text = "";
			// 
			// radioRole
			// 
			this.radioRole.Location = new System.Drawing.Point(16, 120);
			this.radioRole.Name = "radioRole";
			this.radioRole.Size = new System.Drawing.Size(56, 24);
			this.radioRole.TabIndex = 3;
			this.radioRole.Text = "角色";
			this.radioRole.CheckedChanged += new System.EventHandler(this.radioRole_CheckedChanged);
			// 
			// radioPart
			// 
			this.radioPart.Location = new System.Drawing.Point(16, 88);
			this.radioPart.Name = "radioPart";
			this.radioPart.Size = new System.Drawing.Size(48, 24);
			this.radioPart.TabIndex = 2;
			this.radioPart.Text = "部门";
			this.radioPart.CheckedChanged += new System.EventHandler(this.radioPart_CheckedChanged);
			// 
			// radioName
			// 
			this.radioName.Location = new System.Drawing.Point(16, 56);
			this.radioName.Name = "radioName";
			this.radioName.Size = new System.Drawing.Size(48, 24);
			this.radioName.TabIndex = 1;
			this.radioName.Text = "用户";
			this.radioName.CheckedChanged += new System.EventHandler(this.radioName_CheckedChanged);
			// 
			// radioSubmiter
			// 
			this.radioSubmiter.Location = new System.Drawing.Point(16, 24);
			this.radioSubmiter.Name = "radioSubmiter";
			this.radioSubmiter.TabIndex = 0;
			this.radioSubmiter.Text = "流程发起人";
			this.radioSubmiter.CheckedChanged += new System.EventHandler(this.radioSubmiter_CheckedChanged);
			// 
			// chkType
			// 
			this.chkType.Location = new System.Drawing.Point(18, 152);
			this.chkType.Name = "chkType";
			this.chkType.Size = new System.Drawing.Size(198, 24);
			this.chkType.TabIndex = 19;
			this.chkType.Text = "当流程执行中指定任务处理人";
			// 
			// btnok
			// 
			this.btnok.Location = new System.Drawing.Point(232, 432);
			this.btnok.Name = "btnok";
			this.btnok.Size = new System.Drawing.Size(75, 24);
			this.btnok.TabIndex = 1;
			this.btnok.Text = "确定";
			this.btnok.Click += new System.EventHandler(this.btnok_Click);
			// 
			// btncancel
			// 
			this.btncancel.Location = new System.Drawing.Point(328, 432);
			this.btncancel.Name = "btncancel";
			this.btncancel.Size = new System.Drawing.Size(75, 24);
			this.btncancel.TabIndex = 2;
			this.btncancel.Text = "取消";
			this.btncancel.Click += new System.EventHandler(this.btncancel_Click);
			// 
			// ShowProp
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(418, 463);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btncancel,
																		  this.btnok,
																		  this.tabControl1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ShowProp";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "属性";
			this.Load += new System.EventHandler(this.ShowProp_Load);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.groupMail.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.grpInfor.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Turns the comma-separated ID list in Form1.CurActivity.PerformInfo into a
		/// comma-separated list of names. lType 1 reads employees, 2 departments and 3 roles. Only
		/// the first column of each row is used, each name is followed by a comma, and there is no
		/// ORDER BY, so the names come back in whatever order the database returns.
		/// </summary>
		string GetCname(int lType)
		{
			string strRe="";
			string strSql="";
			// Doubles single quotes, then turns each comma into ',' so the list fits inside
			// ('...'): for example, e1,o'k becomes e1','o''k, and the query gets in ('e1','o''k').
			string strIds=Form1.CurActivity.PerformInfo.Replace("'","''").Replace(",","','");
			if(lType==1)//根据Ename得到用户的中文姓名
			{
				strSql="SELECT a.EmployeeName FROM T_E_Sys_Employee a ";
				strSql+=" where a.EmployeeId in ('"+strIds+"')";
			}
			else if(lType==2)
			{
				strSql="select DeptName,DeptID from T_E_Sys_Department where DeptID in ('"+strIds+"')";
			}
			else if(lType==3)
			{
				strSql="SELECT RoleName FROM T_E_Sys_Role where RoleID in ('"+strIds+"')";
			}
			IDataReader dr=DAC.ExecuteReader(BaseFunction.Conn,CommandType.Text,strSql);
			while(dr.Read())
			{
				strRe+=dr[0].ToString()+",";
			}
            dr.Close();
			return strRe;
		}
		/// <summary>
		/// Copies Form1.CurActivity into the controls in this order: style list, general options,
		/// operator, node type, then overrides by status type. Later steps can overwrite earlier
		/// ones, so the order matters.
		/// </summary>
		private void ShowProp_Load(object sender, System.EventArgs e)
		{
			XmlDocument xnode = new XmlDocument();
			BaseFunction.LoadXmlDoc(xnode,wfid);
			XmlElement root = xnode.DocumentElement;
			// Only the first Applications element is read, and each Application's Id attribute
			// becomes one choice in txtStyle.
			XmlElement xe=(XmlElement)root.GetElementsByTagName("Applications")[0];
			XmlNodeList nodes = xe.SelectNodes("Application");
			txtStyle.Items.Clear();
			foreach(XmlNode node in nodes)
			{
				txtStyle.Items.Add(node.Attributes["Id"].Value);
			}
			txtName.Text=Form1.CurActivity.ActivityName;
			// Maps the stored Automatic or Manual value to the combo's display items. Any other
			// value leaves txtMode unselected.
			if(Form1.CurActivity.FinishMode=="Automatic")
				txtMode.Text="自动";
			else if(Form1.CurActivity.FinishMode=="Manual")
				txtMode.Text="手工";
			txtStyle.Text=Form1.CurActivity.TableStyle;
			chksubmit.Checked=Form1.CurActivity.isAutoSubmit;
			chkrecall.Checked=Form1.CurActivity.isAllowRecall;
			chkpause.Checked=Form1.CurActivity.isAllowPause;
			chkcancel.Checked=Form1.CurActivity.isAllowCancel;
			chkmail.Checked=Form1.CurActivity.isSendToNext;
			chkattach.Checked=Form1.CurActivity.CanSeeAttachment;
			chkdealinfo.Checked=Form1.CurActivity.CanSeeDealInfo;
			// SelType 1 to 4 mean submitter, user, department and role. Setting a radio's Checked
			// fires its CheckedChanged handler, which clears txtEng, so txtEng must be assigned
			// after the radio is checked. txtEng keeps the raw IDs, and the visible box shows the
			// names from GetCname.
			if(Form1.CurActivity.SelType==1)
			{
				radioSubmiter.Checked=true;
				SetDisabled(txtUser,true);
				SetDisabled(txtpart,true);
				SetDisabled(txtRole,true);
			}
			else if(Form1.CurActivity.SelType==2)
			{
				radioName.Checked=true;
				txtEng.Text=Form1.CurActivity.PerformInfo;
				txtUser.Text=GetCname(1);
				SetDisabled(txtpart,true);
				SetDisabled(txtRole,true);
				SetDisabled(txtUser,false);
			}
			else if(Form1.CurActivity.SelType==3)
			{
				radioPart.Checked=true;
				txtEng.Text=Form1.CurActivity.PerformInfo;
				txtpart.Text=GetCname(2);
				SetDisabled(txtUser,true);
				SetDisabled(txtRole,true);
				SetDisabled(txtpart,false);
			}
			else if(Form1.CurActivity.SelType==4)
			{
				radioRole.Checked=true;
				txtEng.Text=Form1.CurActivity.PerformInfo;
				txtRole.Text=GetCname(3);
				SetDisabled(txtUser,true);
				SetDisabled(txtpart,true);
				SetDisabled(txtRole,false);
			}
			// AgreeNum is only a first value. It is overwritten by PersonCount when DefineType is
			// 1, and it is cleared by SetDisabled when DefineType is 0 or 3.
			txtNum.Text=Form1.CurActivity.AgreeNum.ToString();
			chkType.Checked=Form1.CurActivity.opertype;
			// DefineType 0 is a normal node, 1 is a countersign by head count, 2 is a countersign
			// by percentage and 3 is a DLL node. Selecting an item through selType.Text raises
			// selType_SelectedValueChanged, which re-enables inputs, so the SetDisabled calls
			// after it set the final state.
			if(Form1.CurActivity.DefineType==0)
			{
				selType.Text="普通节点";
				SetDisabled(txtNum,true);
				SetDisabled(txtPer,true);
			}
			else if(Form1.CurActivity.DefineType==1)
			{
				selType.Text="会签节点";
				rdnum.Checked=true;
				SetDisabled(txtPer,true);
				SetDisabled(txtNum,false);
				txtNum.Text=Form1.CurActivity.PersonCount.ToString();
			}
			else if(Form1.CurActivity.DefineType==2)
			{
				selType.Text="会签节点";
				rdper.Checked=true;
				SetDisabled(txtNum,true);
				SetDisabled(txtPer,false);
				txtPer.Text=Form1.CurActivity.PerCount;
			}
			else if(Form1.CurActivity.DefineType==3)
			{
				SetDisabled(txtNum,true);
				SetDisabled(txtPer,true);
				// Mail activities (status 4) keep their mail title and content in the DLL class
				// and method fields, so those values are not shown as DLL settings.
				if(Form1.CurActivity.intStatusTypeId!=4) 
				{
					txtFilename.Text=Form1.CurActivity.DllFilename;
					txtClassname.Text=Form1.CurActivity.DllClassname;
					txtMethodname.Text=Form1.CurActivity.DllMethodname;
				}
                selType.Text = "Dll节点";
			}
			// Status type 0 is start, 5 activity, 2 countersign activity, 3 automatic, 4 mail and
			// 1 end. Because this block runs after the DefineType block, its selType.Text
			// assignments win over the one chosen there.
			if(Form1.CurActivity.intStatusTypeId==0)//开始节点
			{
				chkType.Enabled=true;
				groupBox1.Enabled=false;
				radioSubmiter.Enabled=false;
				grpInfor.Enabled=false;
				groupBox2.Enabled=true;
				txtMode.Enabled=true;
				txtStyle.Enabled=true;
				groupMail.Visible=false;
				chkmail.Enabled=false;
			}
			else if(Form1.CurActivity.intStatusTypeId==5)//活动
			{
				chkType.Enabled=true;
				groupBox1.Enabled=true;
				radioSubmiter.Enabled=true;
				grpInfor.Enabled=true;
				selType.Text="普通节点";
				groupBox2.Enabled=true;
				txtMode.Enabled=true;
				txtStyle.Enabled=true;
				groupMail.Visible=false;
				chkmail.Enabled=true;
			}
			else if(Form1.CurActivity.intStatusTypeId==2)//会签活动
			{
				chkType.Enabled=true;
				groupBox1.Enabled=true;
				radioSubmiter.Enabled=true;
				grpInfor.Enabled=true;
				selType.Text="会签节点";
				groupBox2.Enabled=true;
				txtMode.Enabled=true;
				txtStyle.Enabled=true;
				groupMail.Visible=false;
				chkmail.Enabled=true;
				// A countersign activity always has chkType cleared and locked, whatever the
				// stored opertype is.
				chkType.Checked=false;
				chkType.Enabled=false;
			}
			else if(Form1.CurActivity.intStatusTypeId==3)//自动活动
			{
				chkType.Enabled=true;
				groupBox1.Enabled=false;
				radioSubmiter.Enabled=true;
				grpInfor.Enabled=true;
				txtMode.Text="自动";
				txtMode.Enabled=false;
				txtStyle.Enabled=false;
				groupBox2.Enabled=false;
				selType.Text="Dll节点";
				groupMail.Visible=false;
				chkmail.Enabled=false;
			}
			else if(Form1.CurActivity.intStatusTypeId==4)//邮件活动
			{
				chkType.Enabled=true;
				groupBox1.Enabled=false;
				radioSubmiter.Enabled=true;
				grpInfor.Enabled=false;
				txtMode.Text="自动";
				txtMode.Enabled=false;
				txtStyle.Enabled=false;
				groupBox2.Enabled=true;
				selType.Text="Dll节点";
				groupMail.Visible=true;
				txttitle.Text=Form1.CurActivity.DllClassname;
				txtcontent.Text=Form1.CurActivity.DllMethodname;
				chkmail.Enabled=false;
			}
			else if(Form1.CurActivity.intStatusTypeId==1)//结束
			{
				chkType.Enabled=true;
				radioSubmiter.Enabled=false;
				groupBox1.Enabled=false;
				grpInfor.Enabled=false;
				groupBox2.Enabled=false;
				txtMode.Enabled=false;
				txtStyle.Enabled=false;
				groupMail.Visible=false;
				chkmail.Enabled=false;
			}
			// The node type is fixed by the code above; the user cannot change it here.
			selType.Enabled=false;
		}

		private void btncancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Writes every control back onto Form1.CurActivity and closes. The only check is the
		/// integer test for a head-count countersign; the percentage is stored as text without
		/// checking.
		/// </summary>
		private void btnok_Click(object sender, System.EventArgs e)
		{
			int personCount;
			// This check keeps Convert.ToInt32 further down from throwing on non-numeric
			// head-count text.
			if(selType.Text=="会签节点" && rdnum.Checked && !int.TryParse(txtNum.Text, out personCount))
			{
				MessageBox.Show("会签人数必须是整数！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			Form1.CurActivity.ActivityName=txtName.Text;
			// The reverse of the mapping in Load. Any other text leaves FinishMode unchanged.
			if(txtMode.Text=="手工")
				Form1.CurActivity.FinishMode="Manual";
			else if(txtMode.Text=="自动")
				Form1.CurActivity.FinishMode="Automatic";
			Form1.CurActivity.TableStyle=txtStyle.Text;
			Form1.CurActivity.isAutoSubmit=chksubmit.Checked;
			Form1.CurActivity.isAllowRecall=chkrecall.Checked;
			Form1.CurActivity.isAllowPause=chkpause.Checked;
			Form1.CurActivity.isAllowCancel=chkcancel.Checked;
			Form1.CurActivity.isSendToNext=chkmail.Checked;
			Form1.CurActivity.CanSeeAttachment=chkattach.Checked;
			Form1.CurActivity.CanSeeDealInfo=chkdealinfo.Checked;
			// The submitter option stores the literal "1" as PerformInfo; the other options store
			// the ID list from txtEng. If no radio is checked, SelType and PerformInfo keep their
			// earlier values.
			if(radioSubmiter.Checked) 
			{
				Form1.CurActivity.SelType=1;
				Form1.CurActivity.PerformInfo="1";
			}
			else if(radioName.Checked) 
			{
				Form1.CurActivity.SelType=2;
				Form1.CurActivity.PerformInfo=txtEng.Text;
			}
			else if(radioPart.Checked) 
			{
				Form1.CurActivity.SelType=3;
				Form1.CurActivity.PerformInfo=txtEng.Text;
			}
			else if(radioRole.Checked) 
			{
				Form1.CurActivity.SelType=4;
				Form1.CurActivity.PerformInfo=txtEng.Text;
			}
			Form1.CurActivity.opertype=chkType.Checked;
			// For a countersign node with neither rdnum nor rdper checked, DefineType and the
			// counts are left as they were.
			if(selType.Text=="普通节点")
			{
				Form1.CurActivity.DefineType=0;
			}
			else if(selType.Text=="会签节点")
			{
				if(rdnum.Checked) 
				{
					Form1.CurActivity.DefineType=1;
					Form1.CurActivity.PersonCount=Convert.ToInt32(txtNum.Text);
				}
				else if(rdper.Checked) 
				{
					Form1.CurActivity.DefineType=2;	
					Form1.CurActivity.PerCount=txtPer.Text;
				}
			} 
			else if(selType.Text=="Dll节点")
			{
				Form1.CurActivity.DefineType=3;
				Form1.CurActivity.DllFilename=txtFilename.Text;
				Form1.CurActivity.DllClassname=txtClassname.Text;
				Form1.CurActivity.DllMethodname=txtMethodname.Text;
							
			}
			// Runs after the DLL branch, so for a mail activity the title and content replace the
			// class and method names written just above.
			if(Form1.CurActivity.intStatusTypeId==4) 
			{
				Form1.CurActivity.DllClassname=txttitle.Text;
				Form1.CurActivity.DllMethodname=txtcontent.Text;
				
			}
			this.Close();
		}
		/// <summary>
		/// Disabling also wipes the text, so a value in a field that is turned off is lost and is
		/// not restored when the field is enabled again.
		/// </summary>
		private void SetDisabled(TextBox objControl, bool Enabled)
		{
			if(Enabled)     //Enabled为真时禁用控件
			{
				objControl.Text = "";
				objControl.Enabled = false;
				objControl.BackColor = this.BackColor;
			}
			else
			{
				objControl.Enabled = true;
				objControl.BackColor = Color.White;
			}
		}

		/// <summary>
		/// Each operator radio handler clears txtEng, so switching the operator kind drops any IDs
		/// already chosen. If no new selection is made, OK saves an empty list.
		/// </summary>
		private void radioSubmiter_CheckedChanged(object sender, System.EventArgs e)
		{
			if(radioSubmiter.Checked)
			{
				SetDisabled(txtUser,true);
				SetDisabled(txtpart,true);
				SetDisabled(txtRole,true);
				btnSelUser.Enabled=false;
				btnSelPart.Enabled=false;
				btnSelRole.Enabled=false;
				txtEng.Text="";
			}
		}

		private void radioName_CheckedChanged(object sender, System.EventArgs e)
		{
			if(radioName.Checked)
			{
				SetDisabled(txtpart,true);
				SetDisabled(txtRole,true);
				SetDisabled(txtUser,false);
				btnSelUser.Enabled=true;
				btnSelPart.Enabled=false;
				btnSelRole.Enabled=false;
				txtEng.Text="";
			}
		}

		private void radioPart_CheckedChanged(object sender, System.EventArgs e)
		{
			if(radioPart.Checked)
			{
				SetDisabled(txtUser,true);
				SetDisabled(txtRole,true);
				SetDisabled(txtpart,false);
				btnSelUser.Enabled=false;
				btnSelPart.Enabled=true;
				btnSelRole.Enabled=false;
				txtEng.Text="";
			}
		}

		private void radioRole_CheckedChanged(object sender, System.EventArgs e)
		{
			if(radioRole.Checked)
			{
				SetDisabled(txtUser,true);
				SetDisabled(txtpart,true);
				SetDisabled(txtRole,false);
				btnSelUser.Enabled=false;
				btnSelPart.Enabled=false;
				btnSelRole.Enabled=true;
				txtEng.Text="";
			}
		}

		/// <summary>
		/// Index 0 (normal) shows the count group with everything in it disabled, index 1
		/// (countersign) enables both count fields and their radios, and index 2 (DLL) swaps in
		/// groupBox4. groupBox3 and groupBox4 sit in the same place, so only one is visible at a
		/// time.
		/// </summary>
		private void selType_SelectedValueChanged(object sender, System.EventArgs e)
		{
			if(selType.SelectedIndex==0)
			{
				groupBox4.Enabled=false;
				groupBox4.Visible=false;
				groupBox3.Enabled=true;
				groupBox3.Visible=true;
				SetDisabled(txtNum,true);
				SetDisabled(txtPer,true);
				rdnum.Enabled=false;
				rdper.Enabled=false;
			}
			else if(selType.SelectedIndex==1)
			{
				groupBox4.Enabled=false;
				groupBox4.Visible=false;
				groupBox3.Enabled=true;
				groupBox3.Visible=true;
				SetDisabled(txtNum,false);
				SetDisabled(txtPer,false);
				rdnum.Enabled=true;
				rdper.Enabled=true;
			}
			else if(selType.SelectedIndex==2)
			{
				groupBox3.Enabled=false;
				groupBox3.Visible=false;
				groupBox4.Enabled=true;
				groupBox4.Visible=true;
			}
		}

		/// <summary>
		/// rdnum and rdper keep exactly one of txtNum and txtPer enabled; the other is cleared.
		/// </summary>
		private void rdnum_CheckedChanged(object sender, System.EventArgs e)
		{
			if(rdnum.Checked)
			{
				SetDisabled(txtPer,true);
				SetDisabled(txtNum,false);
			}
		}

		private void rdper_CheckedChanged(object sender, System.EventArgs e)
		{
			if(rdper.Checked)
			{
				SetDisabled(txtPer,false);
				SetDisabled(txtNum,true);
			}
		}

		private void label9_Click(object sender, System.EventArgs e)
		{
		
		}
	

		/// <summary>
		/// The current IDs are sent to SelUser through its static strEnameList as the preselection.
		/// Only when SelUser.setvalue is true after the dialog closes are both the name box and
		/// txtEng updated. The same pattern is used for departments and roles below.
		/// </summary>
		private void btnSelUser_Click(object sender, System.EventArgs e)
		{
			selUser.SelType="User";
			SelUser.strEnameList=txtEng.Text;
			selUser.ShowDialog();
			if(SelUser.setvalue)
			{
				txtUser.Text=SelUser.strCnameList;
				txtEng.Text=SelUser.strEnameList;
			}
		}

		/// <summary>
		/// Same exchange as btnSelUser_Click with the selector in department mode; the names go
		/// into txtpart.
		/// </summary>
		private void btnSelPart_Click(object sender, System.EventArgs e)
		{
			selUser.SelType="Part";
			SelUser.strEnameList=txtEng.Text;
			selUser.ShowDialog();
			if(SelUser.setvalue)
			{
				txtpart.Text=SelUser.strCnameList;
				txtEng.Text=SelUser.strEnameList;
			}
		}

		/// <summary>
		/// Same exchange with the selector in role mode; the names go into txtRole.
		/// </summary>
		private void btnSelRole_Click(object sender, System.EventArgs e)
		{
			selUser.SelType="Role";
			SelUser.strEnameList=txtEng.Text;
			selUser.ShowDialog();
			if(SelUser.setvalue)
			{
				txtRole.Text=SelUser.strCnameList;
				txtEng.Text=SelUser.strEnameList;
			}
		}
	}
}
