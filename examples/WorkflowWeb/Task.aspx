<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<%@ Import Namespace="SYVIZA.DB" %>
<%@ Import Namespace="SYVIZA.SystemFramework" %>
<%@ Import Namespace="SYVIZA.WorkFlow.Engine" %>
<script runat="server">
string html = "";

//显示任务的表单；提交时在一个事务中保存表单并完成任务
void Page_Load(object sender, EventArgs e)
{
	Task task = new Task(Utility.GetTask(Request.QueryString["task"]).Tables["T_E_WF_Task"].Rows[0]);
	if (Request.HttpMethod != "POST")
	{
		html = "<h3>" + task.Instance.InstanceName + "：" + task.TaskName + "</h3><form method=\"post\" enctype=\"multipart/form-data\">"
			+ new DriverEngine().ShowTaskUI(this, task) + "<input type=\"submit\" value=\"提交\"></form>";
		return;
	}
	IDbConnection conn = DAC.CreateConnection(ApplicationConfiguration.ConnectionString);
	conn.Open();
	IDbTransaction trans = conn.BeginTransaction();
	try
	{
		Utility.SaveData(task.Instance, this, trans);
		task.OnEndTask(trans);
		trans.Commit();
	}
	catch
	{
		trans.Rollback();
		throw;
	}
	finally
	{
		conn.Close();
	}
	html = "<p>已提交：" + task.TaskName + "</p>";
}
</script>
<html><head><meta charset="utf-8"><title>任务</title></head><body>
<%= html %>
<p><a href="Default.aspx">返回</a></p>
</body></html>
