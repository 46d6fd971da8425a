/*
 * Hosts the workflow-drawing canvas: a PictureBox fills the form, a top panel of toggle buttons
 * picks what to place, and a status bar sits below. Mouse down, move and up on the canvas or the
 * form all go to drawMouseObjs with phase codes 1, 2 and 3. Paint clears the canvas and calls
 * repaint. The node being worked on (gStatus) and the line (lStatus) are fields shared by these
 * handlers, beside the untyped lists gStatusList and lStatusList. Main lets only one copy of the
 * program run and then starts frmMain.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
namespace DrawWorkFlowC
{
    /// <summary>
    /// Form1 的摘要说明。
    /// </summary>
    public partial class Form1 : System.Windows.Forms.Form
    {

        /// <summary>
        /// PaintForm swaps this out for a start node while repainting and then restores it, so it
        /// must not be cached across a paint.
        /// </summary>
        public FlowStatus gStatus = new FlowStatus();
        public FlowStatus gStatusTemp = new FlowStatus();
        /// <summary>
        /// ArrayList is untyped, so every element read back must be cast.
        /// </summary>
        public System.Collections.ArrayList gStatusList = new System.Collections.ArrayList();

        public LineStatus lStatus = new LineStatus();
        public System.Collections.ArrayList lStatusList = new System.Collections.ArrayList();

        private bool DrawRed = false;
        private Rectangle RedRec;

        /// <summary>
        /// Static, so it is shared by every Form1 instance, not kept per window.
        /// </summary>
        public static FlowStatus CurActivity;
        public static LineStatus CurTransition;

        public string wfid;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.StatusBarPanel statusBarPanel1;
        private System.Windows.Forms.StatusBar sb1;
        public ShowProp frmProp;
        public LineProp frmLine;
        public AgreeProp frmAgree;
        public Font nodefont;
        private bool HasBegin = false;
        private bool HasEnd = false;
        private bool isSize = false;
        private System.Windows.Forms.ImageList imgList;
        private System.Windows.Forms.ImageList smallList;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.RadioButton btnKs;
        private System.Windows.Forms.RadioButton btnPt;
        private System.Windows.Forms.RadioButton btnYj;
        private System.Windows.Forms.RadioButton btnJs;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.RadioButton btnDll;
        private System.Windows.Forms.RadioButton btnYd;
        private System.Windows.Forms.RadioButton btnXor;
        private System.Windows.Forms.RadioButton btnAnd;
        private System.Windows.Forms.RadioButton btnPt2;
        private System.Windows.Forms.RadioButton btnXorNode;
        private System.Windows.Forms.RadioButton btnAndNode;
        private System.Windows.Forms.Button btnToPic;
        private System.Windows.Forms.SaveFileDialog dlgSave;
        private System.Windows.Forms.StatusBarPanel statusBarPanel2;
        private System.ComponentModel.IContainer components;

        // API
        [DllImport("gdi32.dll", EntryPoint = "Rectangle")]
        private static extern bool Rectangle(IntPtr hdc, int ulCornerX,
            int ulCornerY, int lrCornerX, int lrCornerY);
        //是否在流程图上显示节点名称
        public static bool showname = true;

        /// <summary>
        /// The three property dialogs are created once here and reused for the life of the form.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            frmProp = new ShowProp();
            frmLine = new LineProp();
            frmAgree = new AgreeProp();
            nodefont = new Font("宋体", 9);
            //Delete 键删除本画板中选中的节点或连线
            this.KeyPreview = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.sb1 = new System.Windows.Forms.StatusBar();
            this.statusBarPanel1 = new System.Windows.Forms.StatusBarPanel();
            this.statusBarPanel2 = new System.Windows.Forms.StatusBarPanel();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.smallList = new System.Windows.Forms.ImageList(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnToPic = new System.Windows.Forms.Button();
            this.btnAndNode = new System.Windows.Forms.RadioButton();
            this.btnXorNode = new System.Windows.Forms.RadioButton();
            this.btnPt2 = new System.Windows.Forms.RadioButton();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnAnd = new System.Windows.Forms.RadioButton();
            this.btnXor = new System.Windows.Forms.RadioButton();
            this.btnYd = new System.Windows.Forms.RadioButton();
            this.btnJs = new System.Windows.Forms.RadioButton();
            this.btnDll = new System.Windows.Forms.RadioButton();
            this.btnYj = new System.Windows.Forms.RadioButton();
            this.btnPt = new System.Windows.Forms.RadioButton();
            this.btnKs = new System.Windows.Forms.RadioButton();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.dlgSave = new System.Windows.Forms.SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(752, 485);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.PaintForm);
            this.pictureBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.myMouseUp);
            this.pictureBox1.DoubleClick += new System.EventHandler(this.pictureBox1_DoubleClick);
            this.pictureBox1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.myMouseMove);
            this.pictureBox1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.myMouseDown);
            // 
            // sb1
            // 
            this.sb1.Location = new System.Drawing.Point(0, 463);
            this.sb1.Name = "sb1";
            this.sb1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarPanel1,
            this.statusBarPanel2});
            this.sb1.ShowPanels = true;
            this.sb1.Size = new System.Drawing.Size(752, 22);
            this.sb1.TabIndex = 2;
            this.sb1.Text = "状态";
            // 
            // statusBarPanel2
            // 
            this.statusBarPanel2.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
            this.statusBarPanel2.Width = 636;
            // 
            // imgList
            // 
            this.imgList.ImageSize = new System.Drawing.Size(44, 44);
            this.imgList.Images.AddStrip((System.Drawing.Image)(resources.GetObject("imgList.ImageStrip")));
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // smallList
            // 
            this.smallList.ImageSize = new System.Drawing.Size(35, 35);
            this.smallList.Images.AddStrip((System.Drawing.Image)(resources.GetObject("smallList.ImageStrip")));
            this.smallList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // panel1
            // 
            this.panel1.AllowDrop = true;
            this.panel1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel1.BackgroundImage")));
            this.panel1.Controls.Add(this.btnToPic);
            this.panel1.Controls.Add(this.btnAndNode);
            this.panel1.Controls.Add(this.btnXorNode);
            this.panel1.Controls.Add(this.btnPt2);
            this.panel1.Controls.Add(this.btnSave);
            this.panel1.Controls.Add(this.btnAnd);
            this.panel1.Controls.Add(this.btnXor);
            this.panel1.Controls.Add(this.btnYd);
            this.panel1.Controls.Add(this.btnJs);
            this.panel1.Controls.Add(this.btnDll);
            this.panel1.Controls.Add(this.btnYj);
            this.panel1.Controls.Add(this.btnPt);
            this.panel1.Controls.Add(this.btnKs);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(752, 35);
            this.panel1.TabIndex = 3;
            // 
            // btnToPic
            // 
            this.btnToPic.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnToPic.BackgroundImage")));
            this.btnToPic.Location = new System.Drawing.Point(380, 0);
            this.btnToPic.Name = "btnToPic";
            this.btnToPic.Size = new System.Drawing.Size(35, 35);
            this.btnToPic.TabIndex = 12;
            this.toolTip1.SetToolTip(this.btnToPic, "另存为图片");
            this.btnToPic.Click += new System.EventHandler(this.btnToPic_Click);
            // 
            // btnAndNode
            // 
            this.btnAndNode.Appearance = System.Windows.Forms.Appearance.Button;
            this.btnAndNode.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAndNode.BackgroundImage")));
            this.btnAndNode.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnAndNode.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnAndNode.Location = new System.Drawing.Point(310, 0);
            this.btnAndNode.Name = "btnAndNode";
            this.btnAndNode.Size = new System.Drawing.Size(35, 35);
            this.btnAndNode.TabIndex = 11;
            this.toolTip1.SetToolTip(this.btnAndNode, "AND节点");
            this.btnAndNode.Click += new System.EventHandler(this.btnYd_Click);
            // 
            // btnXorNode
            // 
            this.btnXorNode.Appearance = System.Windows.Forms.Appearance.Button;
            this.btnXorNode.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnXorNode.BackgroundImage")));
            this.btnXorNode.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnXorNode.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnXorNode.Location = new System.Drawing.Point(275, 0);
            this.btnXorNode.Name = "btnXorNode";
            this.btnXorNode.Size = new System.Drawing.Size(35, 35);
            this.btnXorNode.TabIndex = 10;
            this.toolTip1.SetToolTip(this.btnXorNode, "XOR节点");
            this.btnXorNode.Click += new System.EventHandler(this.btnYd_Click);
            // 
            // btnPt2
            // 
            this.btnPt2.Appearance = System.Windows.Forms.Appearance.Button;
            this.btnPt2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPt2.BackgroundImage")));
            this.btnPt2.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnPt2.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnPt2.Location = new System.Drawing.Point(70, 0);
            this.btnPt2.Name = "btnPt2";
            this.btnPt2.Size = new System.Drawing.Size(34, 35);
            this.btnPt2.TabIndex = 9;
            this.toolTip1.SetToolTip(this.btnPt2, "普通节点");
            this.btnPt2.Click += new System.EventHandler(this.btnYd_Click);
            // 
            // btnSave
            // 
            this.btnSave.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSave.BackgroundImage")));
            this.btnSave.Location = new System.Drawing.Point(415, 0);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(35, 35);
            this.btnSave.TabIndex = 8;
            this.toolTip1.SetToolTip(this.btnSave, "保存");
            this.btnSave.Click += new System.EventHandler(this.btnYd_Click);
            // 
            // btnAnd
            // 
            this.btnAnd.Appearance = System.Windows.Forms.Appearance.Button;
            this.btnAnd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnAnd.BackgroundImage")));
            this.btnAnd.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnAnd.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnAnd.Location = new System.Drawing.Point(240, 0);
            this.btnAnd.Name = "btnAnd";
            this.btnAnd.Size = new System.Drawing.Size(35, 35);
            this.btnAnd.TabIndex = 7;
            this.toolTip1.SetToolTip(this.btnAnd, "AND线");
            this.btnAnd.Click += new System.EventHandler(this.btnYd_Click);
            // 
            // btnXor
            // 
            this.btnXor.Appearance = System.Windows.Forms.Appearance.Button;
            this.btnXor.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnXor.BackgroundImage")));
            this.btnXor.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnXor.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnXor.Location = new System.Drawing.Point(206, 0);
            this.btnXor.Name = "btnXor";
            this.btnXor.Size = new System.Drawing.Size(35, 35);
            this.btnXor.TabIndex = 6;
            this.toolTip1.SetToolTip(this.btnXor, "XOR线");
            this.btnXor.Click += new System.EventHandler(this.btnYd_Click);
            // 
            // btnYd
            // 
            this.btnYd.Appearance = System.Windows.Forms.Appearance.Button;
            this.btnYd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnYd.BackgroundImage")));
            this.btnYd.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnYd.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnYd.Location = new System.Drawing.Point(345, 0);
            this.btnYd.Name = "btnYd";
            this.btnYd.Size = new System.Drawing.Size(35, 35);
            this.btnYd.TabIndex = 5;
            this.toolTip1.SetToolTip(this.btnYd, "移动");
            this.btnYd.Click += new System.EventHandler(this.btnYd_Click);
            // 
            // btnJs
            // 
            this.btnJs.Appearance = System.Windows.Forms.Appearance.Button;
            this.btnJs.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnJs.BackgroundImage")));
            this.btnJs.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnJs.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnJs.Location = new System.Drawing.Point(172, 0);
            this.btnJs.Name = "btnJs";
            this.btnJs.Size = new System.Drawing.Size(35, 35);
            this.btnJs.TabIndex = 4;
            this.toolTip1.SetToolTip(this.btnJs, "结束节点");
            this.btnJs.Click += new System.EventHandler(this.btnYd_Click);
            // 
            // btnDll
            // 
            this.btnDll.Appearance = System.Windows.Forms.Appearance.Button;
            this.btnDll.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnDll.BackgroundImage")));
            this.btnDll.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnDll.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnDll.Location = new System.Drawing.Point(103, 0);
            this.btnDll.Name = "btnDll";
            this.btnDll.Size = new System.Drawing.Size(35, 35);
            this.btnDll.TabIndex = 3;
            this.toolTip1.SetToolTip(this.btnDll, "Dll节点");
            this.btnDll.Click += new System.EventHandler(this.btnYd_Click);
            // 
            // btnYj
            // 
            this.btnYj.Appearance = System.Windows.Forms.Appearance.Button;
            this.btnYj.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnYj.BackgroundImage")));
            this.btnYj.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnYj.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnYj.Location = new System.Drawing.Point(137, 0);
            this.btnYj.Name = "btnYj";
            this.btnYj.Size = new System.Drawing.Size(35, 35);
            this.btnYj.TabIndex = 2;
            this.toolTip1.SetToolTip(this.btnYj, "邮件节点");
            this.btnYj.Click += new System.EventHandler(this.btnYd_Click);
            // 
            // btnPt
            // 
            this.btnPt.Appearance = System.Windows.Forms.Appearance.Button;
            this.btnPt.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPt.BackgroundImage")));
            this.btnPt.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnPt.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnPt.Location = new System.Drawing.Point(35, 0);
            this.btnPt.Name = "btnPt";
            this.btnPt.Size = new System.Drawing.Size(35, 35);
            this.btnPt.TabIndex = 1;
            this.toolTip1.SetToolTip(this.btnPt, "会签节点");
            this.btnPt.Click += new System.EventHandler(this.btnYd_Click);
            // 
            // btnKs
            // 
            this.btnKs.Appearance = System.Windows.Forms.Appearance.Button;
            this.btnKs.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnKs.BackgroundImage")));
            this.btnKs.CheckAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnKs.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnKs.Location = new System.Drawing.Point(0, 0);
            this.btnKs.Name = "btnKs";
            this.btnKs.Size = new System.Drawing.Size(35, 35);
            this.btnKs.TabIndex = 0;
            this.toolTip1.SetToolTip(this.btnKs, "开始节点");
            this.btnKs.Click += new System.EventHandler(this.btnYd_Click);
            // 
            // dlgSave
            // 
            this.dlgSave.Filter = "Bitmap文件(*.bmp)|*.bmp|Jpg文件(*.jpg)|*.jpg|Gif文件(*.gif)|*.gif";
            this.dlgSave.Title = "保存为图片";
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(752, 485);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.sb1);
            this.Controls.Add(this.pictureBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.Text = "可拖动节点";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyDown);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.myMouseDown);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.myMouseUp);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.myMouseMove);
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPanel2)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // 同一程序只启动一次
            bool newInstance;
            // newInstance is false when the named mutex already exists, which means another copy
            // of the program already created it.
            System.Threading.Mutex mutex = new System.Threading.Mutex(true, "DrawWorkFlowC", out newInstance);

            if (!newInstance)
            {
                MessageBox.Show("程序已经在运行!");
                // Exits the process with code 1 before any window is created.
                System.Environment.Exit(1);
            }
            // Giving up ownership does not remove the named mutex. It still exists while this
            // process holds it, and GC.KeepAlive keeps it referenced until Application.Run
            // returns.
            mutex.ReleaseMutex();
            Application.Run(new frmMain());
            GC.KeepAlive(mutex);
        }
        private void PaintForm(object sender, PaintEventArgs e)
        {
            // Only the PictureBox wires this handler, and the check ignores any other sender.
            if (sender.Equals(this.pictureBox1))
            {
                //重画不改变正在拖动的节点和连线（Mono 在拖动中也会重画画板）
                FlowStatus current = gStatus;
                LineStatus currentLine = lStatus;
                // 44×44 matches the 44×44 images in imgList.
                gStatusTemp = new FlowStatus(0, 0, 44, 44);
                FlowStatus startF = new FlowStatus(0, 0, 44, 44);
                startF.intStatusTypeId = 0;
                startF.dblStatusId = 1;
                startF.strStatusName = "状态1";
                // repaint sees a fixed start node (type 0, id 1) as gStatus. The saved node and
                // line are put back afterwards, so a paint during a drag does not lose them.
                gStatus = startF;
                // Uses the form's Width and Height, which cover the docked canvas.
                e.Graphics.FillRectangle(Brushes.White, 0, 0, Width, Height);
                repaint(e.Graphics);
                gStatus = current;
                lStatus = currentLine;
            }
        }
        public void myMouseDown(object sender, System.Windows.Forms.MouseEventArgs ex)
        {
            int clicks = ex.Clicks;
            // Only a single left click starts an action. A second click arrives with Clicks == 2
            // and is skipped here.
            if (ex.Button == System.Windows.Forms.MouseButtons.Left && clicks == 1) drawMouseObjs(ex, 1);
        }
        public void myMouseMove(object sender, System.Windows.Forms.MouseEventArgs ex)
        {
            // Moves with no left button held are ignored, so hovering changes nothing.
            if (ex.Button == System.Windows.Forms.MouseButtons.Left) drawMouseObjs(ex, 2);
        }
        public void myMouseUp(object sender, System.Windows.Forms.MouseEventArgs ex)
        {
            if (ex.Button == System.Windows.Forms.MouseButtons.Left) drawMouseObjs(ex, 3);
        }
    }
}
