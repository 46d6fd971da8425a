<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<%@ Import Namespace="SYVIZA.DB" %>
<%@ Import Namespace="SYVIZA.SystemFramework" %>
<%@ Import Namespace="SYVIZA.WorkFlow.Engine" %>
<script runat="server">
string cs = ApplicationConfiguration.ConnectionString;

DataTable Query(string sql)
{
	return DAC.ExecuteDataset(cs, CommandType.Text, sql).Tables[0];
}

//选择员工代替产品的登录：只填写 BuildUI 与 SaveData 读取的 Session
void Page_Load(object sender, EventArgs e)
{
	if (Request.QueryString["emp"] == null)
		return;
	DataRow emp = Query("select a.EmployeeID,a.EmployeeName,b.Orgid,c.DeptName from T_E_Sys_Employee a left join Username b on a.EmployeeID=b.EmployeeID left join T_E_Sys_Department c on b.Orgid=c.DeptID where a.EmployeeID='" + Request.QueryString["emp"].Replace("'", "''") + "'").Rows[0];
	Session["username"] = Session["EmployeeID"] = Session["employeeid"] = emp["EmployeeID"].ToString();
	Session["employeename"] = emp["EmployeeName"].ToString();
	Session["deptcode"] = Session["deptID"] = emp["Orgid"].ToString();
	Session["deptname"] = emp["DeptName"].ToString();
}
</script>
<html><head><meta charset="utf-8"><title>工作流示例</title></head><body>
<p>员工：<% foreach (DataRow r in Query("select EmployeeID,EmployeeName from T_E_Sys_Employee order by EmployeeID").Rows) { %>
<a href="Default.aspx?emp=<%= r[0] %>"><%= r[1] %></a> <% } %></p>
<% if (Session["EmployeeID"] != null) { string me = Session["EmployeeID"].ToString(); DriverEngine engine = new DriverEngine(); %>
<h3><%= Session["employeename"] %></h3>
<p>可以发起的流程：<% foreach (DataRow r in Query("select WorkFlowId,WorkFlowName,XPDL from T_E_WF_Define").Rows) if (engine.CanStartWorkFlow(r["XPDL"].ToString(), me, "1")) { %>
<a href="Start.aspx?wf=<%= r[0] %>"><%= r[1] %></a> <% } %></p>
<p>待办任务：</p><ul>
<% foreach (DataRow r in Query("select b.TaskID,b.TaskName,c.InstanceName from T_E_WF_UserTask a inner join T_E_WF_Task b on a.TaskID=b.TaskID inner join T_E_WF_Instance c on b.InstanceID=c.InstanceID where a.EmployeeID='" + me.Replace("'", "''") + "'").Rows) { %>
<li><a href="Task.aspx?task=<%= r[0] %>"><%= r[2] %>：<%= r[1] %></a></li><% } %></ul>
<p>流程实例：</p><ul>
<% foreach (DataRow r in Query("select InstanceName,CreateUser,EndTime from T_E_WF_Instance order by CreateTime").Rows) { %>
<li><%= r[0] %>（<%= r[1] %>）<%= r[2] == DBNull.Value ? "进行中" : "已结束" %></li><% } %></ul>
<p><a href="Form.aspx?table=T_App_Leave">请假单空白表单</a></p>
<% } %>
</body></html>
