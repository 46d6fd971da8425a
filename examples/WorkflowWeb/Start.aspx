<%@ Page Language="C#" %>
<%@ Import Namespace="SYVIZA.WorkFlow.Engine" %>
<script runat="server">
//新建并开始流程实例，然后填写开始任务的表单
void Page_Load(object sender, EventArgs e)
{
	DriverEngine engine = new DriverEngine();
	Instance instance = engine.NewWorkFlowInstance(Session["employeename"] + "的请假", Session["EmployeeID"].ToString(), Request.QueryString["wf"], "1", "");
	Task task = engine.StartWorkFlowInstance(instance);
	Response.Redirect("Task.aspx?task=" + task.TaskID);
}
</script>
