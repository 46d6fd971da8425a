/*
 * Dialog that edits the transition held in the static Form1.CurTransition, so that field must be
 * set before the dialog is shown. Load copies the name, condition type and description into the
 * controls. OK writes them back and closes with DialogResult.OK, while Cancel leaves the
 * transition unchanged.
 */
using System;
using System.Windows.Forms;

namespace DrawWorkFlowC
{
	/// <summary>
	/// AgreeProp 会签节点转出线的属性：名称，同意 (AGREE) 或不同意 (REJECT)，说明。编辑 Form1.CurTransition。
	/// </summary>
	public class AgreeProp : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.RadioButton rdAgree;
		private System.Windows.Forms.RadioButton rdReject;
		private System.Windows.Forms.TextBox txtDesc;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		public string wfid = "";

		public AgreeProp()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.rdAgree = new System.Windows.Forms.RadioButton();
			this.rdReject = new System.Windows.Forms.RadioButton();
			this.txtDesc = new System.Windows.Forms.TextBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.label1.Text = "转移名称：";
			this.label1.SetBounds(12, 15, 80, 20);
			this.txtName.Name = "txtName";
			this.txtName.SetBounds(95, 12, 220, 20);
			this.rdAgree.Name = "rdAgree";
			this.rdAgree.Text = "同意";
			this.rdAgree.SetBounds(95, 42, 80, 20);
			this.rdReject.Name = "rdReject";
			this.rdReject.Text = "不同意";
			this.rdReject.SetBounds(185, 42, 80, 20);
			this.label2.Text = "说明：";
			this.label2.SetBounds(12, 75, 80, 20);
			this.txtDesc.Name = "txtDesc";
			this.txtDesc.SetBounds(95, 72, 220, 20);
			this.btnOk.Name = "btnOk";
			this.btnOk.Text = "确 定";
			this.btnOk.SetBounds(150, 110, 75, 25);
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			this.btnCancel.Text = "取 消";
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.SetBounds(240, 110, 75, 25);
			this.ClientSize = new System.Drawing.Size(330, 148);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.label1, this.label2, this.txtName, this.rdAgree, this.rdReject, this.txtDesc, this.btnOk, this.btnCancel });
			this.CancelButton = this.btnCancel;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "AgreeProp";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "会签转移属性";
			this.Load += new System.EventHandler(this.AgreeProp_Load);
		}

		private void AgreeProp_Load(object sender, System.EventArgs e)
		{
			txtName.Text = Form1.CurTransition.TransitionName;
			// Any CondType other than "REJECT", including empty or null, shows as agree, and OK
			// then stores "AGREE".
			rdReject.Checked = Form1.CurTransition.CondType == "REJECT";
			rdAgree.Checked = !rdReject.Checked;
			txtDesc.Text = Form1.CurTransition.CondDesc;
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			Form1.CurTransition.TransitionName = txtName.Text;
			Form1.CurTransition.CondType = rdReject.Checked ? "REJECT" : "AGREE";
			Form1.CurTransition.CondDesc = txtDesc.Text;
			this.DialogResult = DialogResult.OK;
		}
	}
}
