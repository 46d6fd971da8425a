<%@ Page Language="C#" %>
<%@ Import Namespace="SYVIZA.WorkFlow.UI" %>
<script runat="server">
string html = "";

//应用表的空白表单
void Page_Load(object sender, EventArgs e)
{
	string err;
	html = new BuildUI(this).GetTblHtml(Request.QueryString["table"], out err);
}
</script>
<html><head><meta charset="utf-8"><title>表单</title></head><body>
<form method="post" enctype="multipart/form-data"><%= html %></form>
<p><a href="Default.aspx">返回</a></p>
</body></html>
