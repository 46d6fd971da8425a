/*
 * Dialog that edits the transition in the static Form1.CurTransition. Load shows the transition's
 * fields and lists every field of each application table named by a TableForm element in the
 * process XML for wfid, so wfid must be set before showing. Double-clicking a field inserts
 * "table.field" into the condition text. OK writes all four values back and closes with
 * DialogResult.OK.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using SYVIZA.DB;

namespace DrawWorkFlowC
{
	/// <summary>
	/// LineProp 转移（连线）属性：名称、条件类型（CONDITION 条件、OTHERWISE 否则、DEFAULTEXECEPTION 例外）、
	/// 以流程应用表的“表名.字段名”写的条件、说明。编辑 Form1.CurTransition。
	/// </summary>
	public class LineProp : System.Windows.Forms.Form
	{
		/// <summary>
		/// The order must match cmbType's items, because the selected index converts directly to
		/// and from this array.
		/// </summary>
		private static readonly string[] condTypes = { "CONDITION", "OTHERWISE", "DEFAULTEXECEPTION" };
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.ComboBox cmbType;
		private System.Windows.Forms.TextBox txtCond;
		private System.Windows.Forms.ListBox lstField;
		private System.Windows.Forms.TextBox txtDesc;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		public string wfid = "";

		public LineProp()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.txtName = new System.Windows.Forms.TextBox();
			this.cmbType = new System.Windows.Forms.ComboBox();
			this.txtCond = new System.Windows.Forms.TextBox();
			this.lstField = new System.Windows.Forms.ListBox();
			this.txtDesc = new System.Windows.Forms.TextBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.label1.Text = "转移名称：";
			this.label1.SetBounds(12, 15, 80, 20);
			this.txtName.Name = "txtName";
			this.txtName.SetBounds(95, 12, 250, 20);
			this.label2.Text = "条件类型：";
			this.label2.SetBounds(12, 45, 80, 20);
			this.cmbType.Name = "cmbType";
			this.cmbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbType.Items.AddRange(new object[] { "条件", "否则", "例外" });
			this.cmbType.SetBounds(95, 42, 250, 20);
			this.label3.Text = "条件：";
			this.label3.SetBounds(12, 75, 80, 20);
			this.txtCond.Name = "txtCond";
			this.txtCond.Multiline = true;
			this.txtCond.SetBounds(95, 72, 250, 90);
			this.label4.Text = "字段(双击加入条件)：";
			this.label4.SetBounds(355, 15, 160, 20);
			this.lstField.Name = "lstField";
			this.lstField.SetBounds(355, 42, 170, 160);
			this.lstField.DoubleClick += new System.EventHandler(this.lstField_DoubleClick);
			this.label5.Text = "说明：";
			this.label5.SetBounds(12, 175, 80, 20);
			this.txtDesc.Name = "txtDesc";
			this.txtDesc.SetBounds(95, 172, 250, 20);
			this.btnOk.Name = "btnOk";
			this.btnOk.Text = "确 定";
			this.btnOk.SetBounds(360, 215, 75, 25);
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			this.btnCancel.Text = "取 消";
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.SetBounds(450, 215, 75, 25);
			this.ClientSize = new System.Drawing.Size(540, 252);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.label1, this.label2, this.label3, this.label4, this.label5, this.txtName, this.cmbType, this.txtCond, this.lstField, this.txtDesc, this.btnOk, this.btnCancel });
			this.CancelButton = this.btnCancel;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.Name = "LineProp";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "转移属性";
			this.Load += new System.EventHandler(this.LineProp_Load);
		}

		private void LineProp_Load(object sender, System.EventArgs e)
		{
			LineStatus line = Form1.CurTransition;
			txtName.Text = line.TransitionName;
			// IndexOf gives -1 for an unknown or null type, so such a transition opens as
			// CONDITION.
			cmbType.SelectedIndex = Math.Max(0, Array.IndexOf(condTypes, line.CondType));
			txtCond.Text = line.CondString;
			txtDesc.Text = line.CondDesc;
			//流程应用表的字段
			lstField.Items.Clear();
			XmlDocument xmlDoc = new XmlDocument();
			BaseFunction.LoadXmlDoc(xmlDoc, wfid);
			// With no root element the field list stays empty.
			if (xmlDoc.DocumentElement == null)
				return;
			foreach (XmlNode form in xmlDoc.DocumentElement.GetElementsByTagName("TableForm"))
			{
				// Quotes in the table name are doubled for the SQL literal, and fields come back
				// in fieldodr order.
				DataSet ds = DAC.ExecuteDataset(BaseFunction.Conn, CommandType.Text, "select fieldname from t_e_app_fieldinfo where tablename='" + form.InnerText.Replace("'", "''") + "' order by fieldodr");
				foreach (DataRow dr in ds.Tables[0].Rows)
					lstField.Items.Add(form.InnerText + "." + dr[0].ToString());
			}
		}

		private void lstField_DoubleClick(object sender, System.EventArgs e)
		{
			// SelectedText replaces the current selection, or inserts at the caret when nothing is
			// selected.
			if (lstField.SelectedItem != null)
				txtCond.SelectedText = lstField.SelectedItem.ToString();
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			LineStatus line = Form1.CurTransition;
			line.TransitionName = txtName.Text;
			// The index is valid here because Load set it to at least 0, and a list-only combo box
			// gives the user no way to clear it.
			line.CondType = condTypes[cmbType.SelectedIndex];
			line.CondString = txtCond.Text;
			line.CondDesc = txtDesc.Text;
			this.DialogResult = DialogResult.OK;
		}
	}
}
