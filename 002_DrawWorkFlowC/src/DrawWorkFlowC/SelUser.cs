/*
 * Shows a modal picker of roles, departments or employees as a checkable tree and hands the choice
 * back through static fields. The caller sets SelType and strEnameList before showing it. Load
 * queries the department, role and employee tables, builds the tree, and pre-checks nodes whose
 * key is in strEnameList. Non-root rows are hung under an existing node by the two doshow
 * overloads, which match a row's parent key against entry 0 of each node's string-array Tag. The
 * button walks the tree twice through GetSelNamelist, stores checked captions and keys, and sets
 * setvalue.
 */
namespace DrawWorkFlowC
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Data;
	using System.Windows.Forms;
	using SYVIZA.DB;
    public class SelUser : System.Windows.Forms.Form
    {
        private System.Windows.Forms.TreeView treeUser;
        private System.Windows.Forms.Button btnOk;
        /// <summary>
        /// Keys parsed from strEnameList at load; a node is pre-checked when its key appears here.
        /// </summary>
        public string[] strarray;
        private System.Windows.Forms.ImageList ImgNodes;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Static, so the result outlives the form: after OK it holds the comma-joined captions of
        /// checked nodes, without a trailing comma.
        /// </summary>
        public static string strCnameList = "";
        /// <summary>
        /// Used both ways: read at load as the comma-separated keys to pre-check, and replaced
        /// after OK by the keys of the checked nodes.
        /// </summary>
        public static string strEnameList = "";
        /// <summary>
        /// False from each Load until OK is pressed, so a caller can tell OK apart from closing the
        /// window.
        /// </summary>
        public static bool setvalue = false;
        /// <summary>
        /// Sets the mode. "" gives a flat role list, "User" a department/role/employee tree, "Role"
        /// a department/role tree, "Part" departments only. Any other value builds a department
        /// tree, but GetSelNamelist returns nothing for it.
        /// </summary>
        public string SelType = "";
        public SelUser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SelUser));
            this.treeUser = new System.Windows.Forms.TreeView();
            this.btnOk = new System.Windows.Forms.Button();
            this.ImgNodes = new System.Windows.Forms.ImageList(this.components);
            this.SuspendLayout();
            // 
            // treeUser
            // 
            this.treeUser.CheckBoxes = true;
            this.treeUser.Cursor = System.Windows.Forms.Cursors.Hand;
            this.treeUser.ImageList = this.ImgNodes;
            this.treeUser.Location = new System.Drawing.Point(8, 8);
            this.treeUser.Name = "treeUser";
            this.treeUser.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            new System.Windows.Forms.TreeNode("节点0", new System.Windows.Forms.TreeNode[] {
            new System.Windows.Forms.TreeNode("节点3", new System.Windows.Forms.TreeNode[] {
																						 new System.Windows.Forms.TreeNode("节点4")})}),
            new System.Windows.Forms.TreeNode("节点1", new System.Windows.Forms.TreeNode[] {
            new System.Windows.Forms.TreeNode("节点5")}),
            new System.Windows.Forms.TreeNode("节点2")});
            this.treeUser.Size = new System.Drawing.Size(232, 248);
            this.treeUser.TabIndex = 0;
            this.treeUser.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeUser_AfterCheck);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(166, 272);
            this.btnOk.Name = "btnOk";
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "选定";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // ImgNodes
            // 
            this.ImgNodes.ImageSize = new System.Drawing.Size(16, 16);
            this.ImgNodes.Images.AddStrip((System.Drawing.Image)(resources.GetObject("ImgNodes.ImageStrip")));
            this.ImgNodes.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // SelUser
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(250, 303);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.treeUser);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelUser";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "选择用户";
            this.Load += new System.EventHandler(this.SelUser_Load);
            this.ResumeLayout(false);

        }
        #endregion

        private void SelUser_Load(object sender, System.EventArgs e)
        {
            setvalue = false;
            // For example, "R1,R3" becomes {"R1","R3"}.
            strarray = strEnameList.Split(",".ToCharArray());
            TreeNode roleparent = new TreeNode();
            treeUser.Nodes.Clear();
            DataSet ds = new DataSet();

            string[] mytablekey ={"tb1"};

            // Every unioned part yields the same five columns: own key (dt_wbs), parent key
            // (dt_pwbs), caption, id, and a kind marker that doshow turns into an icon.
            // Departments carry marker ''.
            string strsql = "SELECT DeptID dt_deptid,DT_WBS,DT_PWBS,DeptName dt_deptcaption,'' as isuser FROM T_E_Sys_Department ";
            if (SelType == "User")
            {
                // Roles sit under their department with marker 'role', their parent key being the
                // department's dt_wbs. Employees sit under a role with marker 'yes', limited to
                // RoleEmployeeType 0.
                strsql = strsql + "union SELECT c.DeptID dt_deptid, b.RoleID dt_wbs, c.dt_wbs dt_pwbs,a.RoleName dt_deptcaption,'role' as isuser FROM T_E_Sys_Role a INNER JOIN ";
                strsql = strsql + " T_E_Sys_Dept_Role b ON a.RoleID = b.RoleID INNER JOIN T_E_Sys_Department c ON b.DeptID = c.DeptID ";
                strsql = strsql + "union SELECT d.RoleID dt_deptid, b.EmployeeID dt_wbs, d.RoleID dt_pwbs,b.employeename dt_deptcaption,'yes' as isuser from  T_E_Sys_Employee b INNER JOIN ";
                strsql = strsql + "T_E_Sys_Role_Employee c ON b.Employeeid = c.Employeeid INNER JOIN T_E_Sys_Dept_Role d ON c.RoleID = d.RoleID where c.RoleEmployeeType=0";
            }
            // In Role mode roles carry marker 'yes', so they get the icon GetNodestr treats as
            // selectable.
            if (SelType == "Role") strsql = strsql + "union SELECT c.DeptID dt_deptid, b.RoleID dt_wbs, c.dt_wbs dt_pwbs,a.RoleName dt_deptcaption,'yes' as isuser FROM T_E_Sys_Role a INNER JOIN  T_E_Sys_Dept_Role b ON a.RoleID = b.RoleID INNER JOIN T_E_Sys_Department c ON b.DeptID = c.DeptID ";
            // Placement only searches nodes already in the tree, so a row is attached only if its
            // parent's row came earlier in this order.
            strsql = strsql + "ORDER BY DT_PWBS,DT_WBS";
            DAC.FillDataSet(BaseFunction.Conn, CommandType.Text, strsql, ds, mytablekey);
            DataTable dt = ds.Tables[0];

            // In this mode the result above is replaced. Nodes are flat, each Tag is a plain
            // RoleID string, and pre-checking compares RoleID.
            if (SelType == "")
            {
                //未指定选择类型时列出全部角色
                dt = DAC.ExecuteDataset(BaseFunction.Conn, CommandType.Text, "SELECT RoleID,RoleName FROM T_E_Sys_Role ORDER BY RoleID").Tables[0];
                treeUser.ShowLines = false;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    roleparent = new TreeNode();
                    roleparent.Text = dt.Rows[i]["RoleName"].ToString();
                    roleparent.Tag = dt.Rows[i]["RoleID"].ToString();
                    if (BaseFunction.ArrayInclude(strarray, roleparent.Tag.ToString())) roleparent.Checked = true;
                    treeUser.Nodes.Add(roleparent);
                }
            }
            else
            {
                TreeNode roleNew = new TreeNode();
                treeUser.ShowLines = true;
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // A dt_pwbs of "0" marks a root. Any other row goes under the node whose key
                    // equals its dt_pwbs. Roots keep the default icon and are not pre-checked
                    // here.
                    if (dt.Rows[i]["dt_pwbs"].ToString() != "0") GetParentIndex(dt.Rows[i]["dt_pwbs"].ToString(), dt, i);
                    else
                    {
                        roleNew = new TreeNode();
                        roleNew.Text = dt.Rows[i]["dt_deptcaption"].ToString();
                        String[] t;
                        t = new String[2];
                        roleNew.Text = dt.Rows[i]["dt_deptcaption"].ToString();
                        t[0] = dt.Rows[i]["dt_wbs"].ToString();
                        t[1] = dt.Rows[i]["dt_deptid"].ToString();
                        // The Tag holds {dt_wbs, dt_deptid}. doshow matches on entry 0, and
                        // GetNodestr returns entry 0 or 1 depending on the mode.
                        roleNew.Tag = t;
                        treeUser.Nodes.Add(roleNew);
                    }
                }
            }
            treeUser.ExpandAll();
        }

        /// <summary>
        /// iFlag 0 collects captions; any other value collects keys. The walk starts at the
        /// children of the top-level nodes, so the roots themselves never appear.
        /// </summary>
        public string GetSelNamelist(int iFlag)
        {
            string strselname = "";
            if (SelType == "Part" || SelType == "User" || SelType == "Role")
                for (int i = 0; i < treeUser.Nodes.Count; i++)
                    strselname = GetNodestr(treeUser.Nodes[i], strselname, iFlag);
            // Drops the trailing comma, so "Emp7,Emp9," becomes "Emp7,Emp9".
            if (strselname.Length != 0) strselname = strselname.Substring(0, strselname.Length - 1);
            return strselname;
        }

        /// <summary>
        /// Appends each checked, selectable descendant to strnode, depth first. In User and Role
        /// modes only nodes with icon 2 count; in Part mode any node counts. For example, a checked
        /// employee with key E7 and caption "Emp7" adds "Emp7," when iFlag is 0 and "E7,"
        /// otherwise.
        /// </summary>
        private string GetNodestr(System.Windows.Forms.TreeNode node, string strnode, int iFlag)
        {
            System.Windows.Forms.TreeNode onenode = new TreeNode();
            if (node.Nodes.Count > 0)
            {
                for (int i = 0; i < node.Nodes.Count; i++)
                {
                    onenode = node.Nodes[i];
                    // The else belongs to the iFlag test: User and Role take key entry 0 (dt_wbs),
                    // Part takes entry 1 (dt_deptid).
                    if (onenode.Checked) if (onenode.ImageIndex == 2 || SelType == "Part")
                            if (iFlag == 0) strnode = strnode + onenode.Text + ",";
                            else
                                if (SelType == "User" || SelType == "Role") strnode = strnode + ((String[])onenode.Tag)[0] + ",";
                                else if (SelType == "Part") strnode = strnode + ((String[])onenode.Tag)[1] + ",";
                    // Recurses whether or not the child was taken, so checked nodes below an
                    // unchecked one are still collected.
                    strnode = GetNodestr(onenode, strnode, iFlag);
                }
            }
            return strnode;
        }

        /// <summary>
        /// Copies node's checked state to every descendant, so ticking a department ticks all of
        /// its roles and employees.
        /// </summary>
        private void NodeCheck(System.Windows.Forms.TreeNode node)
        {
            System.Windows.Forms.TreeNode onenode = new TreeNode();
            if (node.Nodes.Count > 0)
            {
                for (int i = 0; i < node.Nodes.Count; i++)
                {
                    onenode = node.Nodes[i];
                    onenode.Checked = node.Checked;
                    NodeCheck(onenode);
                }
            }
        }

        // 增加查找函数
        private int GetParentIndex(string nodeParent, System.Data.DataTable dt, int iIndex)
        {
            // Load does not use the returned index.
            return doshow(this.treeUser, nodeParent, dt, iIndex);
        }
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            // Both strings come from the same tree state; the static fields keep them after Close.
            setvalue = true;
            strCnameList = this.GetSelNamelist(0);
            strEnameList = this.GetSelNamelist(1);
            this.Close();
        }

        /// <summary>
        /// Searches only the children of node and their subtrees for a Tag whose entry 0 equals
        /// nodeParent, and adds a new child built from row iIndex under the first direct match.
        /// </summary>
        private int doshow(TreeNode node, string nodeParent, DataTable dt, int iIndex)
        {
            System.Windows.Forms.TreeNode onenode = new TreeNode();
            System.Windows.Forms.TreeNode twonode = new TreeNode();
            if (node.Nodes.Count > 0)
            {
                // A nested search's result is ignored, so a match deeper in one branch does not
                // stop the scan of later siblings. Only a direct child match returns.
                for (int i = 0; i < node.Nodes.Count; i++)
                {
                    twonode = node.Nodes[i];
                    if (((String[])twonode.Tag)[0] == nodeParent)
                    {
                        onenode.Text = dt.Rows[iIndex]["dt_deptcaption"].ToString();
                        String[] t;
                        t = new String[2];
                        onenode.Text = dt.Rows[iIndex]["dt_deptcaption"].ToString();
                        t[0] = dt.Rows[iIndex]["dt_wbs"].ToString();
                        t[1] = dt.Rows[iIndex]["dt_deptid"].ToString();
                        onenode.Tag = t;
                        // Marker 'yes' gets icon 2, which GetNodestr treats as selectable. 'role'
                        // gets 1 and departments get 0.
                        if (dt.Rows[iIndex]["isuser"].ToString() == "yes")
                        {
                            onenode.ImageIndex = 2;
                            onenode.SelectedImageIndex = 2;
                        }
                        else if (dt.Rows[iIndex]["isuser"].ToString() == "role")
                        {
                            onenode.ImageIndex = 1;
                            onenode.SelectedImageIndex = 1;
                        }
                        else
                        {
                            onenode.ImageIndex = 0;
                            onenode.SelectedImageIndex = 0;
                        }
                        // Pre-checking uses the same Tag entry that GetNodestr returns for the
                        // mode, so reopening with the last strEnameList restores the ticks.
                        if (SelType == "User" || SelType == "Role") {if (BaseFunction.ArrayInclude(strarray, t[0])) onenode.Checked = true;}
                        else if (SelType == "Part") { if (BaseFunction.ArrayInclude(strarray, t[1])) onenode.Checked = true; }

                        twonode.Nodes.Add(onenode);
                        return i;
                    }
                    else doshow(twonode, nodeParent, dt, iIndex);
                }
            }
            // 0 also means not found, so it cannot be told apart from a match at index 0.
            return 0;
        }

        private void treeUser_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // Cascades each check or uncheck down the changed node's subtree.
            this.NodeCheck(e.Node);
        }
        /// <summary>
        /// Entry point for placement: tests top-level nodes directly, then descends into each
        /// non-matching one through the TreeNode overload. Every Tag is cast to string[], which
        /// holds only for trees built in a non-empty mode.
        /// </summary>
        private int doshow(TreeView tree, string nodeParent, DataTable dt, int iIndex)
        {
            System.Windows.Forms.TreeNode onenode = new TreeNode();
            System.Windows.Forms.TreeNode twonode = new TreeNode();
            if (tree.Nodes.Count > 0)
            {
                for (int i = 0; i < tree.Nodes.Count; i++)
                {
                    twonode = tree.Nodes[i];
                    // Matching, node building, icon choice and pre-checking follow the TreeNode
                    // overload. The new node comes from row iIndex.
                    if (((String[])twonode.Tag)[0] == nodeParent)
                    {
                        String[] t;
                        t = new String[2];
                        onenode.Text = dt.Rows[iIndex]["dt_deptcaption"].ToString();
                        t[0] = dt.Rows[iIndex]["dt_wbs"].ToString();
                        t[1] = dt.Rows[iIndex]["dt_deptid"].ToString();
                        onenode.Tag = t;
                        if (dt.Rows[iIndex]["isuser"].ToString() == "yes")
                        {
                            onenode.ImageIndex = 2;
                            onenode.SelectedImageIndex = 2;
                        }
                        else if (dt.Rows[iIndex]["isuser"].ToString() == "role")
                        {
                            onenode.ImageIndex = 1;
                            onenode.SelectedImageIndex = 1;
                        }
                        else
                        {
                            onenode.ImageIndex = 0;
                            onenode.SelectedImageIndex = 0;
                        }
                        if (SelType == "User" || SelType == "Role") { if (BaseFunction.ArrayInclude(strarray, t[0])) onenode.Checked = true; }
                        else if (SelType == "Part") { if (BaseFunction.ArrayInclude(strarray, t[1])) onenode.Checked = true; }

                        twonode.Nodes.Add(onenode);
                        return i;
                    }
                    else doshow(twonode, nodeParent, dt, iIndex);
                }
            }
            return 0;
        }
    }
}
