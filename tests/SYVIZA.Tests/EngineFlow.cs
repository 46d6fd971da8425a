/*
 * Provides the shared fixtures for the engine and form tests. Reset empties the configured SQLite
 * database and rebuilds it from the schema script. It then seeds employees, a department, a role,
 * the two leave tables, and the form and field metadata for them. Activity, Transition and Define
 * compose XPDL text and store it as a workflow definition. Start uses that definition id to create
 * and start an instance linked to a new T_App_Leave row. TaskOf, Deal, Scalar and UserTasks read
 * and write the engine tables the way the web pages do. The assembly attribute turns off parallel
 * test runs, because every test drops and rebuilds the same database.
 */
using System;
using System.Data;
using System.IO;
using SYVIZA.DB;
using SYVIZA.SystemFramework;
using SYVIZA.WorkFlow.Engine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SYVIZA.Tests
{
	//引擎测试：配置文件中的数据库每次重新建立，加入人员、部门、角色和一张应用表；流程按设计器的 XPDL 形式写出
	public static class EngineFlow
	{
		/// <summary>
		/// Returns the connection string it used, after the database holds only the schema and the
		/// seed rows below.
		/// </summary>
		public static string Reset()
		{
			// CallDLL tests copy an assembly into this folder, and DllTarget writes its output
			// file here, so the folder must exist before either happens.
			Directory.CreateDirectory(ApplicationConfiguration.WorkFlowDllPath);
			string cs = ApplicationConfiguration.ConnectionString;
			// Reads every table except SQLite's internal ones and drops each one, including the
			// T_App_ tables made by an earlier Reset. Without this, the schema script and the
			// create table statements below would run against tables that already exist.
			foreach (DataRow table in DAC.ExecuteDataset(cs, CommandType.Text, "select name from sqlite_master where type='table' and name not like 'sqlite%'").Tables[0].Rows)
				DAC.ExecuteNonQuery(cs, CommandType.Text, "drop table " + table[0]);
			// The schema script is read from the test output folder, next to the test assembly.
			DAC.ExecuteNonQuery(cs, CommandType.Text, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SYVIZA.sql")));
			// Seeds e1 to e4, but only e3 and e4 get Username rows, with e3 in d1. Role r1 is held
			// by e2, so performers naming r1 and d1 resolve to e2 and e3. WorkFlowEnd defaults to
			// 0, and the engine tests expect it to read 1 once an instance finishes.
			DAC.ExecuteNonQuery(cs, CommandType.Text,
				"insert T_E_Sys_Employee (EmployeeID,EmployeeName) values ('e1','张一') insert T_E_Sys_Employee (EmployeeID,EmployeeName) values ('e2','张二') "
				+ "insert T_E_Sys_Employee (EmployeeID,EmployeeName) values ('e3','张三') insert T_E_Sys_Employee (EmployeeID,EmployeeName) values ('e4','张四') "
				+ "insert T_E_Sys_Department (DeptID,DeptName,DT_WBS,DT_PWBS) values ('d1','财务部','01','0') "
				+ "insert Username (username,EmployeeID,Orgid) values ('e3','e3','d1') insert Username (username,EmployeeID,Orgid) values ('e4','e4','d2') "
				+ "insert T_E_Sys_Role (RoleID,RoleName) values ('r1','经理') insert T_E_Sys_Role_Employee (RoleID,EmployeeID,RoleEmployeeType) values ('r1','e2',0) "
				+ "create table T_App_Leave (autoid int identity(1,1) primary key, username varchar(50), orgcode varchar(50), Days int, Reason nvarchar(100), LeaveDate datetime, Kind varchar(20), Attach nvarchar(200), Attach_filename nvarchar(200), Boss varchar(50), WorkFlowEnd int default 0) "
				+ "create table T_App_LeaveItem (autoid int identity(1,1) primary key, username varchar(50), orgcode varchar(50), mainid int, maintbl varchar(50), Item nvarchar(50), Hours int, Proof image, Proof_filename nvarchar(200))");
			//请假单的表单元数据：天数、原因（不许重复）、日期、类别（字典）、附件，子表请假明细
			string template = "<table><tr><td>天数</td><td>{T_App_Leave.Days}</td></tr><tr><td>原因</td><td>{T_App_Leave.Reason}</td></tr><tr><td>日期</td><td>{T_App_Leave.LeaveDate}</td></tr>"
				+ "<tr><td>类别</td><td>{T_App_Leave.Kind}</td></tr><tr><td>附件</td><td>{T_App_Leave.Attach}</td></tr><tr><td>上级</td><td>{T_App_Leave.Boss}</td></tr></table>"
				+ "[#T_App_LeaveItem#]<table [#TBLID#]><tr><td>[#ADDBTN#]</td></tr>[#BODY#]<tr [#BODYID#]><td>{Item}</td><td>{Hours}</td><td>{Proof}</td><td>[#DELBTN#]</td></tr>[/#BODY#]</table>[/#T_App_LeaveItem#]";
			// The form template is bound as @html rather than spliced into the SQL text.
			IDataParameter p = DAC.CreateParameter();
			p.ParameterName = "@html";
			p.Value = template;
			DAC.ExecuteNonQuery(cs, CommandType.Text, "insert T_E_APP_TableInfo (tableid,tablename,tablenamecn,formhtml) values ('t1','T_App_Leave','请假单',@html)", new IDataParameter[] { p });
			// Registers T_App_LeaveItem as the subtable of T_App_Leave and adds the two kind
			// dictionary entries that the Kind dropdown lists. Only Reason passes 1 for no-repeat,
			// which the form tests rely on when they expect duplicate reasons to be refused. The
			// Boss field's SQL doubles its quotes because Field wraps it in a SQL string literal,
			// and its {name} placeholder is filled from DropValueSqlPara.
			DAC.ExecuteNonQuery(cs, CommandType.Text, "insert T_E_APP_TableInfo (tableid,tablename,tablenamecn) values ('t2','T_App_LeaveItem','请假明细') "
				+ "insert T_E_APP_SubTbl (subid,maintblname,subtblname) values (1,'T_App_Leave','T_App_LeaveItem') "
				+ "insert t_e_app_dictionary (tblname,OdrId,DictValue,DictText) values ('kind',1,'sick','病假') insert t_e_app_dictionary (tblname,OdrId,DictValue,DictText) values ('kind',2,'annual','年假') "
				+ Field("f1", "T_App_Leave", "Days", "天数", 1, 2, "", "", 0) + Field("f2", "T_App_Leave", "Reason", "原因", 2, 1, "", "", 1)
				+ Field("f3", "T_App_Leave", "LeaveDate", "日期", 3, 4, "", "", 0) + Field("f4", "T_App_Leave", "Kind", "类别", 4, 1, "0102", "kind|DictValue|DictText", 0)
				+ Field("f5", "T_App_Leave", "Attach", "附件", 5, 5, "04", "", 0)
				+ Field("f9", "T_App_Leave", "Boss", "上级", 6, 1, "0104", "select EmployeeID,EmployeeName from T_E_Sys_Employee where EmployeeName=''{name}''", 0)
				+ Field("f6", "T_App_LeaveItem", "Item", "项目", 1, 1, "", "", 0) + Field("f7", "T_App_LeaveItem", "Hours", "小时", 2, 2, "", "", 0)
				+ Field("f8", "T_App_LeaveItem", "Proof", "凭证", 3, 6, "04", "", 0));
			return cs;
		}

		/// <summary>
		/// Builds one T_E_APP_FieldInfo insert ending in a space, so several calls can be
		/// concatenated into one command. Length is always '50' and display is on. The default
		/// value, key and null flags are always empty or 0, and norepeat goes into fieldrepeat.
		/// Arguments are inserted unescaped, so any quote inside them must already be doubled.
		/// </summary>
		private static string Field(string id, string table, string name, string cn, int odr, int type, string style, string styletxt, int norepeat)
		{
			return "insert T_E_APP_FieldInfo (fieldid,tablename,fieldname,fieldnamecn,fieldodr,fieldtype,fieldlength,fieldindisp,fieldread,fieldindispstyle,fieldindispstyletxt,fielddvalue,fielddvaluetype,fieldkey,fieldrepeat,fieldnull,fieldempty) values ('"
				+ id + "','" + table + "','" + name + "','" + cn + "'," + odr + "," + type + ",'50',1,0,'" + style + "','" + styletxt + "','',0,0," + norepeat + ",0,0) ";
		}

		//活动：类型、处理人、分支与合并类型（"" 为不写），DefineType 的子元素，是否自动完成，NeedMail
		public static string Activity(string id, string type, string performer, string split, string join, string define = "", bool automatic = false, bool needMail = false, string tool = "模式1")
		{
			// An empty split or join string leaves that element out. Start activities therefore
			// pass only a split, and End activities only a join.
			string restriction = (split == "" ? "" : "<Split Type=\"" + split + "\"/>") + (join == "" ? "" : "<Join Type=\"" + join + "\"/>");
			// The default tool id names the Application declared in Define. Tests call Replace on
			// this exact Tool element to substitute actual parameters, so its text must not
			// change.
			string xml = "<Activity Id=\"" + id + "\" Name=\"节点" + id + "\"><Implementation><Tool Id=\"" + tool + "\" Type=\"APPLICATION\"/></Implementation>"
				+ "<FinishMode>" + (automatic ? "<Automatic/>" : "<Manual/>") + "</FinishMode><Performer>" + performer + "</Performer>"
				+ "<TransitionRestrictions><TransitionRestriction>" + restriction + "</TransitionRestriction></TransitionRestrictions><ExtendedAttributes>";
			// Every permission attribute is written as True, so tests can roll back, delegate or
			// terminate at any activity.
			foreach (string name in new string[] { "CanRelegateTo", "CanRollBack", "CanHangUp", "CanTerminate", "OperType", "CanSeeAttachment", "CanSeeDealInfo" })
				xml += "<ExtendedAttribute Name=\"" + name + "\" Value=\"True\"/>";
			xml += "<ExtendedAttribute Name=\"NeedMail\" Value=\"" + (needMail ? "True" : "False") + "\"/>";
			xml += "<ExtendedAttribute Name=\"ActivityType\" Value=\"" + type + "\"/>";
			// PerCount defaults to empty and PersonCount to 0. The countersign tests rewrite these
			// exact substrings with Replace to set head-count or percentage rules, and define
			// appends extra elements such as DllInfo or MailInfo.
			xml += "<ExtendedAttribute Name=\"DefineType\"><DefineType Value=\"0\"/><PerCount Value=\"\"/><PersonCount Value=\"0\"/>" + define + "</ExtendedAttribute>";
			return xml + "</ExtendedAttributes></Activity>";
		}

		public static string Transition(string id, string from, string to, string type = "CONDITION", string text = "")
		{
			// The condition text goes into the XML unescaped, so callers write > as &gt;. Type
			// defaults to CONDITION with empty text; tests also pass OTHERWISE, AGREE, REJECT and
			// DEFAULTEXECEPTION.
			return "<Transition Id=\"" + id + "\" Name=\"转移" + id + "\" From=\"" + from + "\" To=\"" + to + "\"><Condition Type=\"" + type + "\">" + text + "</Condition><Description/><ExtendedAttributes/></Transition>";
		}

		//保存到 T_E_WF_Define，流程过程的 Id 为 "1"
		public static string Define(string activities, string transitions)
		{
			// The process id is "1", which Start passes to NewWorkFlowInstance. The Application
			// declares Days as OUT, Reason as IN and Kind as INOUT; the task form test expects
			// Days writable, Reason read-only and Kind hidden. TableForms ties the process to
			// T_App_Leave.
			string xpdl = "<?xml version=\"1.0\" encoding=\"utf-8\"?><Package Id=\"pkg\" Name=\"pkg\">"
				+ "<Applications><Application Id=\"模式1\"><FormalParameters><FormalParameter Id=\"T_App_Leave.Days\" Mode=\"OUT\" description=\"天数\"/>"
				+ "<FormalParameter Id=\"T_App_Leave.Reason\" Mode=\"IN\" description=\"原因\"/><FormalParameter Id=\"T_App_Leave.Kind\" Mode=\"INOUT\" description=\"类别\"/></FormalParameters></Application></Applications>"
				+ "<WorkflowProcesses><WorkflowProcess Id=\"1\" Name=\"请假\"><Activities>" + activities + "</Activities><VirtualActivities/><Transitions>" + transitions + "</Transitions><VirtualTransitions/>"
				+ "<ExtendedAttributes><ExtendedAttribute Name=\"TableForms\"><TableForm Id=\"1\" cName=\"请假单\">T_App_Leave</TableForm></ExtendedAttribute></ExtendedAttributes>"
				+ "</WorkflowProcess></WorkflowProcesses></Package>";
			// Each call stores a new definition under a fresh GUID, so one test can hold several
			// flows at once.
			string id = Guid.NewGuid().ToString();
			IDataParameter p = DAC.CreateParameter();
			p.ParameterName = "@xpdl";
			p.Value = xpdl;
			DAC.ExecuteNonQuery(ApplicationConfiguration.ConnectionString, CommandType.Text, "insert into T_E_WF_Define (WorkFlowId,WorkFlowName,WorkFlowCatalog,XPDL) values ('" + id + "','请假','c1',@xpdl)", new IDataParameter[] { p });
			return id;
		}

		//新建并开始实例，附上一行应用表数据
		public static Task Start(string workflowID, string creator, int days)
		{
			// Creates the instance first, because its InstanceID is needed for the link row.
			DriverEngine engine = new DriverEngine();
			Instance instance = engine.NewWorkFlowInstance("请假" + days, creator, workflowID, "1", "");
			string cs = ApplicationConfiguration.ConnectionString;
			// Inserts the application row, with Reason always the same text, and reads back its
			// autoid in the same command.
			object autoid = DAC.ExecuteScalar(cs, CommandType.Text, "insert T_App_Leave (username,orgcode,Days,Reason) values ('" + creator + "','d1'," + days + ",'事假') select @@identity");
			// The link is written before StartWorkFlowInstance, so the instance already has its
			// form row whenever a transition condition on T_App_Leave.Days is evaluated.
			DAC.ExecuteNonQuery(cs, CommandType.Text, "insert T_E_WF_InstanceApp (AppName,InstanceID,AppDataID) values ('T_App_Leave','" + instance.InstanceID + "','" + autoid + "')");
			return engine.StartWorkFlowInstance(instance);
		}

		//员工的待办任务，按网页程序的方式由数据库读出
		public static Task TaskOf(string instanceID, string employeeID)
		{
			// If the employee has no user task in this instance, taskID is null and ToString
			// throws. If there are several, Scalar takes the first row.
			object taskID = Scalar("select TaskID from T_E_WF_UserTask where InstanceID='" + instanceID + "' and EmployeeID='" + employeeID + "'");
			// Rebuilds the Task from the stored row instead of reusing an in-memory object, as the
			// web page does.
			return new Task(Utility.GetTask(taskID.ToString()).Tables["T_E_WF_Task"].Rows[0]);
		}

		//按网页程序的方式记录处理意见
		public static void Deal(Task task, string employeeID, TaskDealType type)
		{
			// Countersign tests call this before OnEndTask, so the engine can count approvals and
			// rejections. DealAdvice holds the enum name, and DealType holds its numeric value.
			DataTaskDealInfo info = new DataTaskDealInfo();
			DataRow dr = info.Tables["T_E_WF_UserDealInfo"].NewRow();
			dr["DealInfoID"] = Guid.NewGuid().ToString();
			dr["TaskID"] = task.TaskID;
			dr["DealUser"] = employeeID;
			dr["DealAdvice"] = type.ToString();
			dr["DealTime"] = DateTime.Now;
			dr["DealType"] = (int)type;
			info.Tables["T_E_WF_UserDealInfo"].Rows.Add(dr);
			new DataManager().Deal_TaskDealInfo(info);
		}

		public static object Scalar(string sql)
		{
			// Counts come back from SQLite as long values, which is why assertions compare with
			// 1L.
			return DAC.ExecuteScalar(ApplicationConfiguration.ConnectionString, CommandType.Text, sql);
		}

		public static string UserTasks(string instanceID)
		{
			// Sorted by EmployeeID and joined with commas: tasks for e3 and e2 give "e2,e3", and
			// no tasks give "". An employee with two tasks appears twice.
			DataTable t = DAC.ExecuteDataset(ApplicationConfiguration.ConnectionString, CommandType.Text, "select EmployeeID from T_E_WF_UserTask where InstanceID='" + instanceID + "' order by EmployeeID").Tables[0];
			string s = "";
			foreach (DataRow r in t.Rows)
				s += (s == "" ? "" : ",") + r[0];
			return s;
		}
	}
}

namespace SYVIZA.Tests
{
	//CallDLL 活动调用的方法：把参数写到 WorkFlowDllPath 中的文件
	public class DllTarget
	{
		/// <summary>
		/// A CallDLL activity passes its actual parameters as strings. The CallDLL test passes Days
		/// 6 and the literal ok, so this writes "6,ok".
		/// </summary>
		public void Record(string days, string note)
		{
			System.IO.File.WriteAllText(System.IO.Path.Combine(SYVIZA.SystemFramework.ApplicationConfiguration.WorkFlowDllPath, "called.txt"), days + "," + note);
		}
	}
}
