/*
 * Turns form definitions kept in the T_E_APP_* metadata tables into the HTML, VBScript and
 * JavaScript of a data-entry page. GetTblHtml (blank entry) and EditTblHtml (editing saved
 * records) load each table's stored template and hand it to GetHtml or EditHtml. Those replace
 * every {table.field} placeholder with a control built by GetDataHtml, expand sub-table blocks
 * through GetSubTbl or EditSubTbl, and append the collected scripts through GetScript. Every step
 * reads Session, Request and the query string of the Page given to the constructor. Lookup tables
 * in TagTables are built on first use and shared by all instances. The last steps substitute
 * query-string default parameters and encrypt [CRYPT] sections.
 */
using System;
using System.Web;

using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Collections;
using System.ComponentModel;

using SYVIZA.DB;
using SYVIZA.SystemFramework;

namespace SYVIZA.WorkFlow.UI
{
	/// <summary>
	/// Holds no state besides the page, so one instance can render several forms during one
	/// request.
	/// </summary>
	public class BuildUI
	{
		/// <summary>
		/// Every method reads Session, Request.ApplicationPath or the query string through this
		/// field, so it must hold the page of the running request; the constructor replaces the
		/// initial value.
		/// </summary>
		Page Page=new Page();

		/// <summary>
		/// The page passed here supplies the session keys used throughout, such as username,
		/// employeename, deptname and deptcode.
		/// </summary>
		public BuildUI(Page p)
		{
			Page=p;
		}

		/// <summary>
		/// Renders blank entry forms for a comma-separated list of tables, giving each table its
		/// position as form number. For "A,B", A's controls are named input0&lt;fieldodr&gt; and
		/// B's input1&lt;fieldodr&gt;, and MainTblCount is 2. On a definition or field error,
		/// errStr is set and also returned as the result. On an exception, errStr carries the
		/// message and "" is returned, so callers must test errStr instead of the result.
		/// </summary>
		public string GetTblHtml(string tblName,out string errStr)	
		{
			string strsql="";
			string strhtml="";
			string tempstr="";
			System.Data.IDataReader dr;
			string[] tblnamed;
			try
			{
				errStr="";
				// A trailing comma produces an empty name; its lookup finds no row and ends the
				// method with the incomplete-definition message.
				tblnamed=tblName.Split(",".ToCharArray());
				for(int applen=0;applen<tblnamed.Length;applen++)
				{
					// The join with T_E_APP_Fieldinfo means a table with a template but no field
					// rows also fails the Read below.
					strsql="select top 1 isnull(formhtml,'') as formhtml from T_E_APP_TableInfo a,T_E_APP_Fieldinfo b where a.tablename=b.tablename and ";
					strsql=strsql+"a.Tablename='"+ tblnamed[applen].Replace("'","''") +"'";
					dr=SYVIZA.DB.DAC.ExecuteReader(ApplicationConfiguration.ConnectionString,System.Data.CommandType.Text,strsql);
					if(!dr.Read()) 
					{
						errStr="该应用表没有完成定义过程，字段信息不全，请重新定义";
						dr.Close();
						return errStr;
					}
					//先对表单进行取得HTML格式的模板字符串，都从表里把数据
					tempstr=dr.GetValue(0).ToString().Trim();
					dr.Close();

					// The template is stored with HTML entities; it is decoded before placeholders
					// are searched, so the {table.field} and [#...#] markers become literal text.
					tempstr=ConvertHtml(tempstr);
					// The index applen is passed as the form number n, which ends up in every
					// control name, hidden input and sub-table id of that form.
					strhtml=strhtml+GetHtml(tblnamed[applen].ToString(),applen,tempstr,out errStr)+"<br>";
					if(errStr!="")
					{
						return errStr;
					}
				}
				// Lets the posting page know how many num<n> and SubTblNum<n> groups to read back.
				strhtml=strhtml+ "<input type='hidden' id='MainTblCount' name='MainTblCount' value="+tblnamed.Length+">";
				// Substitutes the "DefaultValue" parameter from the query string across the whole
				// markup, with HTML-encoded values because html is true.
				strhtml=ReplaceParaValue(GetParaValue("DefaultValue"),strhtml,null,true);
				// Runs last so [CRYPT] sections also cover text inserted by default-value
				// substitution; it needs Session["username"], and a missing entry throws into the
				// catch below.
				strhtml=GetUbbCode(strhtml,"[CRYPT]","[/CRYPT]",Page.Session["username"].ToString());
				return strhtml;  
			}
			catch(System.Exception ex)
			{
				// The exception text is prefixed with a fixed message and only errStr reports it;
				// the result is empty.
				errStr="生成错误："+ex.Message;
				return "";
			}
		}
		/// <summary>
		/// Builds one table's form from its template: n is the form number, and errd is set on
		/// failure. Field definitions are loaded in fieldodr order, and all events of the table's
		/// fields are fetched once, then filtered per field in memory.
		/// </summary>
		private string GetHtml(string tbl,int n,string htmltmplt,out string errd)
		{
			string dataHtml="";
			//存储一个表单字段的HTML格式的InputString代码
			string eventStr="";
			string cType="";
			string tHtml=htmltmplt;
			//存储源数据表单模板
			string oHtml="";
			//存储最后形成的新的表单HTML字串
			string strsql="";
			string scriptstr="";
			string eventjavastr="";
			string eventvbstr="";
			string vbstrall="";
			string errsub="";
			string subscriptstr="";
			string subjstr="";
			string subvstr="";
			string diyMsg="";
			DataTable dt=null;
			short fieldw=0;
			System.Data.DataRow[] dr_arr=null;
			string fieldid="";
			string strsqleve="";
			DataTable eventTable=null;
			try
			{
				errd="";
				// The order by fieldodr fixes the order in which scripts and event functions are
				// appended; control names use fieldodr, not the loop index.
				strsql="select * from T_E_APP_FieldInfo where tablename='"+tbl.Replace("'","''")+"' order by fieldodr";
				dt=GetDataTable(strsql);

				//生成字段HTML
				strsqleve="select FieldId,EventID,EventLanguage,EventType,EventScript from T_E_APP_FieldEvent where fieldid in (select fieldid from T_E_App_Fieldinfo where tablename='"+tbl.Replace("'","''")+"')";
				// One query for all event rows of the table; the per-field Select below avoids one
				// query per field.
				eventTable=GetDataTable(strsqleve);
				for(short i=0;i<dt.Rows.Count;i++)
				{	
					fieldid=dt.Rows[i]["fieldid"].ToString();
					// Only fields whose placeholder occurs in the template are rendered; a defined
					// field missing from the template gets no control, no script and no count.
					if(tHtml.IndexOf("{"+tbl+"."+dt.Rows[i]["fieldname"].ToString()+"}")!=-1)
					{
						// Counts rendered fields; the total goes into the hidden num<n> input.
						fieldw=(short)(fieldw+1);
						// Select matches on the text form of fieldid, so the value is quoted as a
						// string literal in the filter expression.
						dr_arr=eventTable.Select("fieldid='"+fieldid+"'");
						
						// An empty sub-table prefix and null data row mean a top-level control
						// filled with its configured default value.
						dataHtml=GetDataHtml(n,dt.Rows[i],"",null,dr_arr,out errd);
						if(errd!="")
						{
							dt.Dispose();
							return "";
						}
						
						//由字段的dataHtml确定控件类型
						cType=GetCType(dataHtml);
						// The control name must match the one GetDataHtml built (input + form
						// number + fieldodr, for example input03), because the generated VBScript
						// finds the control by that name; diyMsg receives the hidden pro input for
						// the field.
						scriptstr=scriptstr+MakeScript(dt.Rows[i],"input"+n.ToString()+dt.Rows[i]["fieldodr"].ToString(),cType,out diyMsg);

						// String.Replace swaps every occurrence, so a placeholder repeated in the
						// template gets the same control, and the same id, each time.
						tHtml=tHtml.Replace("{"+tbl+"."+dt.Rows[i]["fieldname"].ToString()+"}",dataHtml+diyMsg);
						
						// Produces the handler bodies whose names match the attribute hooks
						// GetDataHtml placed on the control, so both must use the same control
						// name.
						GetEventStr(dr_arr,"input"+n.ToString()+dt.Rows[i]["fieldodr"].ToString(),out eventjavastr,out eventvbstr);
						eventStr+=eventjavastr;
						vbstrall+=eventvbstr;
					}
				}
				// GetSubTbl runs on the markup after field substitution; sub-table blocks use
				// {field} without a table prefix, so the loop above leaves them intact.
				oHtml=tHtml+"<input type=hidden name=num"+n+" value="+fieldw+"> \r\n";

				//生成子表信息
				oHtml=GetSubTbl(oHtml,tbl,n,out errsub,out subscriptstr,out subjstr,out subvstr)+" \r\n";


				// Sub-table errors discard the whole form; the main-field scripts collected so far
				// are dropped.
				if(errsub!="") 
				{
					dt.Dispose();
					errd=errsub;
					return "";
				}
				// Sub-table handlers are merged after the main ones, so main-field functions come
				// first in each script block.
				eventStr+=subjstr;
				vbstrall+=subvstr;
				scriptstr+=subscriptstr;

				// All scripts are appended after the form markup, so the VBScript that sets
				// defaults runs once the controls exist.
				oHtml=oHtml+GetScript(scriptstr,eventStr,vbstrall);
				dt.Dispose();
				return oHtml;
			}
			catch(System.Exception ex)
			{
				// The error text is both placed in errd and returned, so GetTblHtml sees a
				// non-empty errd and stops.
				errd="准备生成表单"+tbl+"样式时发生错误："+ex.Message;
				return errd;
			}
		}
		
		/// <summary>
		/// Expands each [#sub#]...[/#sub#] block of the template for a blank form. Inside a block,
		/// [#TBLID#], [#ADDBTN#] and a [#BODY#]...[/#BODY#] row template (with [#BODYID#], {field}
		/// and [#DELBTN#]) are expected. Each block becomes one visible row numbered 0, a hidden
		/// copy of the row whose control names still carry the placeholder token for client-side
		/// cloning, the add and delete buttons, and the hidden counters. errsub is set on failure
		/// and "" returned.
		/// </summary>
		private string GetSubTbl(string htmlstr,string tblname,int odrid,out string errsub,out string subscriptstr,out string subjstr,out string subvstr)
		{
			//获取子表
			string strsql="";
			string tempstr="";
			string tempvstr="";
			string tempodrstr="";
			string btnstr="";
			System.Data.DataTable dtSubTbl;
			System.Data.DataTable dtsubField=null;
			string dtAdd="";
			
			string mainstr="";
			string startVal="";//获取属性类型
			
			string strdeleventsub="";//获取所有的数据
			string striteventsub="";//获取所有的动态数据
			string Tbeginstr;
			string Tbody;
			string eventstr="";
			string diyMsg="";
			string tempdiystr="";

			System.Data.DataTable dtfieldevent=null;
			string eventsql="";
			string fieldid="";
			System.Data.DataRow[] dr_event=null;

			subjstr="";
			subvstr="";
			subscriptstr="";
			errsub="";

			try
			{
				//判断主表是否带有子表
				strsql="select subtblname,b.tablenamecn,b.tableid from t_e_app_subtbl a,t_e_app_tableinfo b where subtblname=b.tablename and maintblname='"+tblname.Replace("'","''")+"' order by subid";
				// Columns used by position: 0 is the sub-table name, 2 is its tableid; rows come
				// in subid order, and i becomes the sub-table number within the form.
				dtSubTbl=GetDataTable(strsql);
				for(int i=0;i<dtSubTbl.Rows.Count;i++)
				{
					// The block markers embed the sub-table name, so a template can hold several
					// sub-table blocks side by side.
					Tbeginstr="[#"+dtSubTbl.Rows[i][0].ToString()+"#]";
					// Takes everything after the begin marker; the next line cuts at the end
					// marker, and a missing end marker makes Substring throw into the catch.
					Tbody=htmlstr.Substring(htmlstr.IndexOf(Tbeginstr)+Tbeginstr.Length);
					Tbody=Tbody.Substring(0,Tbody.IndexOf("[/#"+dtSubTbl.Rows[i][0].ToString()+"#]"));
					
					// Rebuilds the exact original block text so it can be swapped for the
					// generated markup at the end of the loop.
					mainstr="[#"+dtSubTbl.Rows[i][0].ToString()+"#]"+Tbody+"[/#"+dtSubTbl.Rows[i][0].ToString()+"#]";
					
					// Row template between [#BODY#] and [/#BODY#]; it is used twice, once for the
					// visible first row and once for the hidden clone source.
					striteventsub=Tbody.Substring(Tbody.IndexOf("[#BODY#]")+"[#BODY#]".Length);
					striteventsub=striteventsub.Substring(0,striteventsub.IndexOf("[/#BODY#]"));
					// Ids follow SubTbl<form><sub>: for form 0 and sub-table 1 this gives
					// SubTbl01, SubAddBody01 for the hidden template body and SubTbl01_0 for the
					// first row.
					Tbody=Tbody.Replace("[#TBLID#]","id='SubTbl"+odrid+i+"'");
					// tempodrstr becomes the hidden template row that the client copies when a row
					// is added.
					tempodrstr=striteventsub.Replace("[#BODYID#]","id='SubAddBody"+odrid+i+"'");
					// tempstr becomes the visible row with index 0.
					tempstr=striteventsub.Replace("[#BODYID#]","id='SubTbl"+odrid+i+"_0'");
					// Collects the hidden pro inputs of row 0, which are appended once after the
					// row.
					tempdiystr="";

					// Field definitions of the sub-table are loaded in fieldodr order, like the
					// main table's fields.
					strsql="select * from T_E_APP_fieldinfo where Tablename='"+dtSubTbl.Rows[i][0]+"' order by fieldodr";
					dtsubField=GetDataTable(strsql);
					
					eventsql="select FieldId,EventID,EventLanguage,EventType,EventScript from T_E_APP_FieldEvent where fieldid in (select fieldid from T_E_App_Fieldinfo where tablename='"+dtSubTbl.Rows[i][0]+"')";
					dtfieldevent=GetDataTable(eventsql);
					for(int j=0;j<dtsubField.Rows.Count;j++)	
					{
						// Event rows are filtered per field, as in the main form.
						fieldid=dtsubField.Rows[j]["fieldid"].ToString();
						dr_event=dtfieldevent.Select("fieldid='"+fieldid+"'");

						// The prefix carries the placeholder token as the row index, for example
						// SubTbl01_<token>_input0<fieldodr>; each use below replaces the token
						// with a concrete index, and the hidden copy keeps it.
						tempvstr=GetDataHtml(odrid,dtsubField.Rows[j],"SubTbl"+odrid.ToString()+i.ToString()+"_srkjdslABHSAS_",null,dr_event,out errsub);
						if(errsub!="") 
						{
							dtSubTbl.Dispose();
							dtsubField.Dispose();
							return "";
						}

						// The visible first row gets index 0, matching its id SubTbl..._0.
						strdeleventsub=tempvstr.Replace("srkjdslABHSAS","0");
						dtAdd=tempvstr;
						// Sub-table placeholders are {field} without a table prefix, so the same
						// field name in two sub-tables is only resolved inside its own block.
						tempstr=tempstr.Replace("{"+dtsubField.Rows[j]["fieldname"]+"}",strdeleventsub);
						tempodrstr=tempodrstr.Replace("{"+dtsubField.Rows[j]["fieldname"]+"}",dtAdd);
						
						// The control type is taken from the token version; it does not depend on
						// the row index.
						startVal=GetCType(tempvstr);
						// Rows added on the client are indexed, so scripts are pre-generated for
						// indexes 0 to 99; rows beyond 99 get no default-value or visibility
						// script. The VBScript checks "is nothing", so lines for rows not present
						// yet do nothing.
						for(int subi=0;subi<100;subi++)
						{
							subscriptstr=subscriptstr+MakeScript(dtsubField.Rows[j],"SubTbl"+odrid.ToString()+i.ToString()+"_"+subi.ToString()+"_input"+odrid+dtsubField.Rows[j]["fieldodr"].ToString(),startVal,out diyMsg);	
							// Only the row 0 pro input is kept; rows added later get theirs from
							// the hidden template on the client.
							if(subi==0)
								tempdiystr=tempdiystr+diyMsg;
						}
						
						// Handler functions are named without a row index
						// (SubTbl01_input0<fieldodr>...), so all rows share one handler; this
						// matches the prefix GetDataHtml derives by replacing the token with 0 and
						// dropping its last two characters.
						GetEventStr(dr_event,"SubTbl"+odrid.ToString()+i.ToString()+"_input"+odrid+dtsubField.Rows[j]["fieldodr"].ToString(),out eventstr,out strdeleventsub);
						
						subjstr=subjstr+eventstr;
						subvstr=subvstr+strdeleventsub;
					}
					
					// Delete button of row 0: the sub-table's DelBefore hook, fnConfirmDelete and
					// DelAfter are called in that order with the row prefix, index 0 and form
					// number.
					btnstr="<img class=btnimg src="+Page.Request.ApplicationPath+"/images/PlatForm/Tree_Images/subdel.gif";
					btnstr=btnstr+" title=\"删除行\" name='delbtnSubTbl"+odrid+i+"_0' "+
						"onclick=\"javascript:SubTbl"+odrid+i+
						"DelBefore('SubTbl"+odrid+i+"_',0,'"+odrid+"');fnConfirmDelete('SubTbl"+odrid+i+"_',0,'"+odrid+
						"');SubTbl"+odrid+i+"DelAfter('SubTbl"+odrid+i+"_',0,'"+odrid+"');\">";
					tempstr=tempstr.Replace("[#DELBTN#]",btnstr);
										
					tempstr=tempstr+tempdiystr;

					btnstr="<img class=btnimg src="+Page.Request.ApplicationPath+"/images/PlatForm/Tree_Images/subdel.gif";
					// Same button for the hidden template, with the placeholder token standing
					// where the row index goes.
					btnstr=btnstr+" title=\"删除行\" name='delbtnSubTbl"+odrid+i+"_srkjdslABHSAS' "+
						"onclick=\"javascript:SubTbl"+odrid+i+
						"DelBefore('SubTbl"+odrid+i+"_',srkjdslABHSAS,'"+odrid+
						"');fnConfirmDelete('SubTbl"+odrid+i+"_',srkjdslABHSAS,'"+odrid+
						"');SubTbl"+odrid+i+"DelAfter('SubTbl"+odrid+i+"_',srkjdslABHSAS,'"+odrid+"');\">";
					tempodrstr=tempodrstr.Replace("[#DELBTN#]",btnstr);

					btnstr="<img class=btnimg src="+Page.Request.ApplicationPath+"/images/PlatForm/Tree_Images/subadd.gif";
					// The add button runs AddBefore, fnAdd, increments DataNum and then runs
					// AddAfter, so the After hook sees the counter already advanced.
					btnstr=btnstr+" title=\"增加行\" name='addbtnSubTbl"+odrid+i+"' "+
						"onclick='javascript:SubTbl"+odrid+i+"AddBefore(SubAddBody"+odrid+i+",SubTbl"+odrid+i+",DataNum"+odrid+i+");"+
						"fnAdd(SubAddBody"+odrid+i+",SubTbl"+odrid+i+",DataNum"+odrid+i+");DataNum"+odrid+i+"++;SubTbl"+odrid+i+"AddAfter(SubAddBody"+odrid+i+",SubTbl"+odrid+i+",DataNum"+odrid+i+");'>";
					Tbody=Tbody.Replace("[#ADDBTN#]",btnstr);

					// DataNum starts at 1 because row 0 is already on the page; each added row
					// takes the current value as its index.
					btnstr="<script language='javascript'>var DataNum"+odrid+i+"=1;</script>";
					// The template row sits inside an invisible absolutely positioned div, so it
					// is in the DOM for cloning but takes no space on the page.
					btnstr=btnstr+"<div style='position: absolute; visibility: hidden; display: hidden; height: 0px'><table>";
					tempodrstr=btnstr+tempodrstr+"</table></div>";

					// The whole body section, markers included, is replaced by the rendered first
					// row.
					Tbody=Tbody.Replace("[#BODY#]"+striteventsub+"[/#BODY#]",tempstr);
					// The hidden template is placed before the visible table.
					Tbody=tempodrstr+" \r\n"+Tbody;

					// Hidden inputs: SubTbl<form><sub>num is the field count, Datanum the starting
					// row count of 1, and Name the physical sub-table name, for use when the form
					// is posted.
					Tbody=Tbody+"<input type=hidden name=SubTbl"+odrid+i+"num value="+dtsubField.Rows.Count+">"+
						"<input type=hidden name=SubTbl"+odrid+i+"Datanum value=1>"+
						"<input type=hidden name=SubTbl"+odrid+i+"Name value="+dtSubTbl.Rows[i][0].ToString()+">";
					// The original block is swapped in the running markup, so later sub-tables
					// search markup that already contains the earlier ones' output.
					htmlstr=htmlstr.Replace(mainstr,Tbody);
					// Defines the four hook functions that the buttons call; they are emitted even
					// when no scripts are stored, because the buttons call them every time.
					subjstr+=GetSubEvent(dtSubTbl.Rows[i][2].ToString(),"SubTbl"+odrid.ToString()+i.ToString());
				}
				// Tells the posting page how many sub-tables form number odrid has.
				htmlstr=htmlstr+"<input type=hidden name=SubTblNum"+odrid+" value="+dtSubTbl.Rows.Count.ToString()+">";
				//处理子表
				if(dtsubField!=null) dtsubField.Dispose();
				if(dtSubTbl!=null) dtSubTbl.Dispose();
				return htmlstr;
			}
			catch(System.Exception ex)
			{
				// errsub carries the message and "" is returned; GetHtml then discards the form.
				errsub="生成子表时发生错误:"+ex.Message;
				return "";
			}
		}



		/// <summary>
		/// Renders forms for editing. tblName, tblID and editkey are matched by position: tblID
		/// gives the form number, editkey the autoid of the record to load ("" for a blank form).
		/// canWriteCol, canReadCol and hideCol hold "table.field" strings that decide how each
		/// field appears. Errors go through ApplicationAssert.CheckCondition with a true condition,
		/// and "" is returned.
		/// </summary>
		public string EditTblHtml(string[] tblName,string[] tblID,string[] editkey,ArrayList canWriteCol,ArrayList canReadCol,ArrayList hideCol)		
		{
			//返回要生成的UBB代码
			string strsql="";
			string strhtml="";
			string tempstr="";
			System.Data.IDataReader dr;
			try
			{
				// Only tblName and editkey lengths are compared; tblID is indexed at the same
				// positions.
				if(tblName.Length!=editkey.Length) 
				{
					ApplicationAssert.CheckCondition(true,"所要修改的报表数目与数据键值数目不匹配",ApplicationAssert.LineNumber);
					return "";
				}

				for(int applen=0;applen<tblName.Length;applen++)
				{						
					// Same template lookup as GetTblHtml; the join again requires at least one
					// field row.
					strsql="select isnull(formhtml,'') from T_E_APP_TableInfo a,T_E_APP_Fieldinfo b where a.tablename=b.tablename and ";
					strsql=strsql+"a.Tablename='"+ tblName[applen].Replace("'","''") +"'";
					dr=SYVIZA.DB.DAC.ExecuteReader(ApplicationConfiguration.ConnectionString,System.Data.CommandType.Text,strsql);
					if(!dr.Read()) 
					{
						dr.Close();
						ApplicationAssert.CheckCondition(true,"该应用表没有完成定义过程，字段信息不全，请重新定义。方法：EditTblHtml发生错误！",ApplicationAssert.LineNumber);
						return "";
					}
					//先对表单进行取得HTML格式的模板字符串，都从表里把数据
					tempstr=dr.GetValue(0).ToString().Trim();
					dr.Close();

					tempstr=ConvertHtml(tempstr);
					// Int16.Parse throws on a non-numeric form number, which lands in the catch
					// below.
					strhtml=strhtml+EditHtml(tblName[applen],Int16.Parse(tblID[applen]),tempstr,editkey[applen],canWriteCol,canReadCol,hideCol)+"<br>";
				}

				// Same tail as GetTblHtml: the form count, default parameters, then [CRYPT]
				// encryption.
				strhtml=strhtml+ "<input type='hidden' id='MainTblCount' name='MainTblCount' value="+tblName.Length+">";
				strhtml=ReplaceParaValue(GetParaValue("DefaultValue"),strhtml,null,true);
				strhtml=GetUbbCode(strhtml,"[CRYPT]","[/CRYPT]",Page.Session["username"].ToString());
				return strhtml;  
			}
			catch(System.Exception ex)
			{
				ApplicationAssert.CheckCondition(true,"生成界面错误，错误信息："+ex.Message+"。方法：EditTblHtml",ApplicationAssert.LineNumber);
				return "";
			}
		}

		/// <summary>
		/// Builds one table's edit form. The stored record is loaded when editKey is set, and each
		/// field's placeholder is replaced according to the permission lists. Write fields get live
		/// controls, Read fields show plain text, Hide fields get live controls inside a hidden
		/// div, and fields in no list become a blank space. Errors are reported through
		/// ApplicationAssert, and the message is returned as the markup.
		/// </summary>
		private string EditHtml(string tbl,int n,string htmltmplt,string editKey,ArrayList canWriteCol,ArrayList canReadCol,ArrayList hideCol)
		{
			string dataHtml="";
			//存储一个表单字段的HTML格式的InputString代码
			string eventStr="";
			string cType="";
			string tHtml=htmltmplt;
			//存储源数据表单模板
			string oHtml="";
			//存储最后形成的新的表单HTML字串
			string strsql="";
			string scriptstr="";
			string eventjavastr="";
			string eventvbstr="";
			string vbstrall="";
			string errd="";
			string errsub="";
			string subscriptstr="";
			string subjstr="";
			string subvstr="";
			string diyMsg="";
			DataTable dt=null;
			DataTable dt1=null;
			short fieldw=0;
			System.Data.DataRow[] dr_arr=null;
			string fieldid="";
			string strsqleve="";
			DataTable eventTable=null;
			
			try
			{
				// Field definitions and their events are loaded exactly as in GetHtml.
				strsql="select * from T_E_APP_FieldInfo where tablename='"+tbl.Replace("'","''")+"' order by fieldodr";
				dt=GetDataTable(strsql);
				strsqleve="select FieldId,EventID,EventLanguage,EventType,EventScript from T_E_APP_FieldEvent where fieldid in (select fieldid from T_E_App_Fieldinfo where tablename='"+tbl.Replace("'","''")+"')";
				eventTable=GetDataTable(strsqleve);

				//生成字段HTML
				if(editKey!="") 
				{
					// Convert.ToInt64 rejects non-numeric keys with an exception before the query
					// runs; if no record matches, later reads of dt1.Rows[0] throw into the catch.
					strsql="select * from "+tbl+" where autoid="+Convert.ToInt64(editKey).ToString();
					dt1=GetDataTable(strsql);						
				}

				// oldcol survives between iterations; it is reset through canChange at the switch,
				// not here.
				string oldcol="";
				int colNum=0;
				bool canChange=true;
				string colName="";
				DataRow tempDr=null;
				int editOrRe=0;
				string orgStr="";
				
				// Fields are walked in fieldodr order; fields without a placeholder in the
				// template are skipped entirely.
				for(short i=0;i<dt.Rows.Count;i++)
				{		
					tempDr=dt.Rows[i];
					canChange=true;

					fieldid=dt.Rows[i]["fieldid"].ToString();
					colName=dt.Rows[i]["fieldName"].ToString();

					// Placeholders have the form {table.field}, while the permission entries are
					// compared as table.field below.
					if(tHtml.IndexOf("{"+tbl+"."+dt.Rows[i]["fieldname"].ToString()+"}")!=-1)
					{
						#region 设置表单权限
						// Lists are checked in the order Write, Read, Hide, and the first list
						// containing the field wins, so a field listed as both Write and Hide is
						// editable.
						if(canWriteCol.Count>0)
						{
							for(colNum=0;colNum<canWriteCol.Count;colNum++)
							{
								if(tbl+"."+colName ==(string)canWriteCol[colNum])
								{
									oldcol="Write";
									canChange=false;
									break;
								}
							}
						}
						// Skipped when the Write list already matched (canChange false).
						if(canReadCol.Count>0)
						{
							if(canChange)
							{
								for(colNum=0;colNum<canReadCol.Count;colNum++)
								{
									if(tbl+"."+colName ==(string)canReadCol[colNum])
									{
										oldcol="Read";
										canChange=false;
										break;
									}
								}
							}
						}
						// Hide is checked only when neither Write nor Read matched.
						if(hideCol.Count>0)
						{
							if(canChange)
							{
								for(colNum=0;colNum<hideCol.Count;colNum++)
								{
									if(tbl+"."+colName ==(string)hideCol[colNum])
									{
										oldcol="Hide";
										canChange=false;
										break;
									}
								}
							}
						}

						#endregion
				
						// No list matched, so the field falls to the default case and renders as a
						// blank space.
						if(canChange) oldcol="";
						// Only Write and Hide count towards num<n>, since only they produce posted
						// controls.
						switch(oldcol)
						{
							// Read shows the stored value as text and posts nothing; with no
							// record loaded, the field is a blank space.
							case "Read":
							{
								// Style "04" is the file field; other styles show the HTML-encoded
								// column value.
								if(editKey!="")
									if(tempDr["fieldindispstyle"].ToString()=="04") 
									{
										//文件没有修改的情况下显示该表所对应的文件名
										orgStr="";
										// fieldtype 5 links straight to the stored path under
										// /attachmentFile/; other types go through showattach.aspx
										// with the record query and the field name.
										editOrRe=Int16.Parse(tempDr["fieldtype"].ToString());
										string filenamestr="";
										string filepath="";
										string filepara="";
										string filename="";
										
										// File fields keep the original name in a companion column
										// named <field>_filename.
										filename=HttpUtility.HtmlEncode(dt1.Rows[0][tempDr["fieldname"].ToString()+"_filename"].ToString());
										// The extension is the text after the last dot; a name
										// without a dot yields the whole name, which fails the
										// image test and gets a link.
										filenamestr=filename.Substring(filename.LastIndexOf(".")+1,filename.Length-filename.LastIndexOf(".")-1);
										// Only type 5 keeps a path in the field column itself.
										if(editOrRe==5) 
										{
											filepath=dt1.Rows[0][tempDr["fieldname"].ToString()].ToString();
											filepara=Page.Request.ApplicationPath+"/attachmentFile/"+filepath;
										}
										else
										{ 
											filepath=dt1.Rows[0][tempDr["fieldname"].ToString()+"_filename"].ToString();
											filepara=Page.Request.ApplicationPath+"/systemasp/AppSys/ExecApp/query/showattach.aspx?autoid="
												+"select * from "+tbl+" where autoid="+dt1.Rows[0]["autoid"].ToString();
											filepara=filepara+"&fdname="+tempDr["fieldname"].ToString();
										}
										// Known image extensions are shown as a 100x50 thumbnail;
										// anything else becomes a link that opens in a new window.
										if
											(filenamestr.ToLower()=="bmp" 
											|| filenamestr.ToLower()=="gif" 
											|| filenamestr.ToLower()=="jpg"
											|| filenamestr.ToLower()=="jpeg" 
											|| filenamestr.ToLower()=="png") orgStr="<table width=100%><tr><td width=60%>"+orgStr+"<td><img title=\""+filename+"\" width=100 height=50 src='"+filepara+"'></td></tr></table>";
										else 
											orgStr="<table width=100%><tr><td width=60%>"+orgStr+"<td>[现有文件：<a href='"+filepara+"' target=_blank>"+filename+"</a>]</td></tr></table>";
										// The preview is used only when the field column is not
										// empty; an empty column shows a blank space.
										if(dt1.Rows[0][colName].ToString()!="") 
											tHtml=tHtml.Replace("{"+tbl+"."+dt.Rows[i]["fieldname"].ToString()+"}",orgStr);
										else 
											tHtml=tHtml.Replace("{"+tbl+"."+dt.Rows[i]["fieldname"].ToString()+"}","&nbsp;");

									}
									else
									{
										// Plain values are HTML-encoded before insertion, so
										// stored markup displays as text.
										if(dt1.Rows[0][colName].ToString()!="") 
											tHtml=tHtml.Replace("{"+tbl+"."+dt.Rows[i]["fieldname"].ToString()+"}",HttpUtility.HtmlEncode(dt1.Rows[0][colName].ToString()));
										else 
											tHtml=tHtml.Replace("{"+tbl+"."+dt.Rows[i]["fieldname"].ToString()+"}","&nbsp;");
									}
								else
									tHtml=tHtml.Replace("{"+tbl+"."+dt.Rows[i]["fieldname"].ToString()+"}","&nbsp;");
								break;
							}
							case "Write":
							{
								// Same as the GetHtml path, except the loaded record row is passed
								// so controls show stored values instead of defaults.
								fieldw=(short)(fieldw+1);
								dr_arr=eventTable.Select("fieldid='"+fieldid+"'");
								// Without an editKey no record is loaded, so the control falls
								// back to its configured default.
								if(editKey!="")
									dataHtml=GetDataHtml(n,tempDr,"",dt1.Rows[0],dr_arr,out errd);
								else
									dataHtml=GetDataHtml(n,tempDr,"",null,dr_arr,out errd);
								if(errd!="")
								{
									dt.Dispose();
									return "";
								}
						
								//由字段的dataHtml确定控件类型
								cType=GetCType(dataHtml);
								scriptstr+=MakeScript(tempDr,"input"+n.ToString()+tempDr["fieldodr"].ToString(),cType,out diyMsg);

								tHtml=tHtml.Replace("{"+tbl+"."+dt.Rows[i]["fieldname"].ToString()+"}",dataHtml+diyMsg);
					
								GetEventStr(dr_arr,"input"+n.ToString()+tempDr["fieldodr"].ToString(),out eventjavastr,out eventvbstr);
								eventStr+=eventjavastr;
								vbstrall+=eventvbstr;
								break;
							}
							// Hidden fields are still full controls inside a display:none div, so
							// their values are posted and counted, but the user cannot see them.
							case "Hide":
							{
								fieldw=(short)(fieldw+1);
								dr_arr=eventTable.Select("fieldid='"+fieldid+"'");
								if(editKey!="")
									dataHtml=GetDataHtml(n,tempDr,"",dt1.Rows[0],dr_arr,out errd);
								else
									dataHtml=GetDataHtml(n,tempDr,"",null,dr_arr,out errd);
								if(errd!="")
								{
									dt.Dispose();
									return "";
								}
						
								//由字段的dataHtml确定控件类型
								cType=GetCType(dataHtml);
								scriptstr+=MakeScript(tempDr,"input"+n.ToString()+tempDr["fieldodr"].ToString(),cType,out diyMsg);

								// A blank space keeps the table cell from collapsing while the
								// control stays hidden.
								tHtml=tHtml.Replace("{"+tbl+"."+dt.Rows[i]["fieldname"].ToString()+"}","&nbsp;<div style=\"display:none\">"+dataHtml+diyMsg+"</div>");
					
								GetEventStr(dr_arr,"input"+n.ToString()+tempDr["fieldodr"].ToString(),out eventjavastr,out eventvbstr);
								eventStr+=eventjavastr;
								vbstrall+=eventvbstr;
								break;
							}
							// Fields in no permission list get neither control nor script.
							default:
							{
								tHtml=tHtml.Replace("{"+tbl+"."+dt.Rows[i]["fieldname"].ToString()+"}","&nbsp;");
								break;
							}
						}
					}
				}
				// The hidden num<n> counts only the Write and Hide fields.
				oHtml=tHtml+"<input type=hidden name=num"+n+" value="+fieldw+"> \r\n";

				// With a record loaded, its existing sub-table rows are rendered; otherwise the
				// blank-form expansion is used.
				if(editKey!="")
					//生成子表信息
					oHtml=EditSubTbl(oHtml,tbl,n,editKey,out errsub,out subscriptstr,out subjstr,out subvstr)+" \r\n";
				else
					//生成子表信息
					oHtml=GetSubTbl(oHtml,tbl,n,out errsub,out subscriptstr,out subjstr,out subvstr)+" \r\n";

				// Here the sub-table error text itself is returned as the form markup.
				if(errsub!="")
				{
					dt.Dispose();
					return errsub;
				}
				eventStr+=subjstr;
				vbstrall+=subvstr;
				scriptstr+=subscriptstr;

				oHtml=oHtml+GetScript(scriptstr,eventStr,vbstrall);
				dt.Dispose();
				// Date columns whose time part is midnight render their text with " 0:00:00";
				// removing it leaves just the date in every value of the form.
				return oHtml.Replace(" 0:00:00","");
			}
			catch(System.Exception ex)
			{
				// Reported through the assertion helper, and the message is also returned as the
				// form markup.
				ApplicationAssert.CheckCondition(true,"准备生成默认表单"+tbl+"样式时发生错误："+ex.Message+"。方法：EditHtml发生错误！",ApplicationAssert.LineNumber);
				return "准备生成默认表单"+tbl+"样式时发生错误："+ex.Message;
			}
		}


		/// <summary>
		/// Edit counterpart of GetSubTbl. It loads the sub-table rows whose mainid and maintbl
		/// match the edited record and renders one row per stored record, indexed from 0 in query
		/// order. The hidden template, the scripts for 100 indexes and the event handlers are built
		/// once, as in GetSubTbl. DataNum starts at the number of stored rows, so a newly added row
		/// continues the numbering.
		/// </summary>
		private string EditSubTbl(string htmlstr,string tblname,int odrid,string mainid,out string errsub,out string subscriptstr,out string subjstr,out string subvstr)
		{
			//获取子表
			string strsql="";
			string tempstr="";
			string tempvstr="";
			string tempodrstr="";
			string btnstr="";
			System.Data.DataTable dtSubTbl;
			System.Data.DataTable dtsubField=null;
			
			string mainstr="";
			string startVal="";//获取属性类型
			
			string strdeleventsub="";//获取所有的数据
			string striteventsub="";//获取所有的动态数据
			string Tbeginstr;
			string Tbody;
			string allBody="";
			string eventstr="";
			string subevent="";
			string diyMsg="";

			System.Data.DataTable dtfieldevent=null;
			string eventsql="";
			string fieldid="";
			System.Data.DataRow[] dr_event=null;

			System.Data.DataTable dtdata;

			subjstr="";
			subvstr="";
			subscriptstr="";
			errsub="";


			int i,j;

			int dataR=0;
			try
			{
				//判断主表是否带有子表
				strsql="select subtblname,b.tablenamecn,b.tableid from t_e_app_subtbl a,t_e_app_tableinfo b where subtblname=b.tablename and maintblname='"+tblname.Replace("'","''")+"' order by subid";
				// Same sub-table list and ordering as GetSubTbl, so sub-table numbers match
				// between the blank and edit forms.
				dtSubTbl=GetDataTable(strsql);
				for(i=0;i<dtSubTbl.Rows.Count;i++)
				{
					Tbeginstr="[#"+dtSubTbl.Rows[i][0].ToString()+"#]";
					Tbody=htmlstr.Substring(htmlstr.IndexOf(Tbeginstr)+Tbeginstr.Length);
					Tbody=Tbody.Substring(0,Tbody.IndexOf("[/#"+dtSubTbl.Rows[i][0].ToString()+"#]"));
					
					mainstr="[#"+dtSubTbl.Rows[i][0].ToString()+"#]"+Tbody+"[/#"+dtSubTbl.Rows[i][0].ToString()+"#]";
					
					striteventsub=Tbody.Substring(Tbody.IndexOf("[#BODY#]")+"[#BODY#]".Length);
					striteventsub=striteventsub.Substring(0,striteventsub.IndexOf("[/#BODY#]"));
					Tbody=Tbody.Replace("[#TBLID#]","id='SubTbl"+odrid+i+"'");

					// The hidden template row gets the SubAddBody id; rows rendered from data get
					// their own ids below.
					tempodrstr=striteventsub.Replace("[#BODYID#]","id='SubAddBody"+odrid+i+"'");

					strsql="select * from T_E_APP_fieldinfo where Tablename='"+dtSubTbl.Rows[i][0]+"' order by fieldodr";
					dtsubField=GetDataTable(strsql);

					eventsql="select FieldId,EventID,EventLanguage,EventType,EventScript from T_E_APP_FieldEvent where fieldid in (select fieldid from T_E_App_Fieldinfo where tablename='"+dtSubTbl.Rows[i][0]+"')";
					dtfieldevent=GetDataTable(eventsql);

					// Links sub rows to the main record by its autoid and the main table name.
					strsql="select * from "+dtSubTbl.Rows[i][0]+" where mainid="+Convert.ToInt64(mainid).ToString()+" and maintbl='"+tblname.Replace("'","''")+"'";
					dtdata=GetDataTable(strsql);
					
					tempstr="";

					btnstr="";
					allBody="";
					// Kept for DataNum; a value of 0 means the first row added on the client gets
					// index 0.
					dataR=dtdata.Rows.Count;
					// With no stored rows, no visible row is rendered; only the template, the
					// scripts and the pro inputs are built.
					if(dtdata.Rows.Count==0) 
					{
						for(j=0;j<dtsubField.Rows.Count;j++)	
						{
							fieldid=dtsubField.Rows[j]["fieldid"].ToString();
							dr_event=dtfieldevent.Select("fieldid='"+fieldid+"'");

							// A null data row fills the template with default values, as for a new
							// row.
							tempvstr=GetDataHtml(odrid,dtsubField.Rows[j],"SubTbl"+odrid.ToString()+i.ToString()+"_srkjdslABHSAS_",null,dr_event,out errsub);
							if(errsub!="") 
							{
								dtSubTbl.Dispose();
								dtsubField.Dispose();
								return "";
							}

							// Only the hidden template is filled here, since allBody stays empty
							// when there are no stored rows.
							tempodrstr=tempodrstr.Replace("{"+dtsubField.Rows[j]["fieldname"]+"}",tempvstr);
							startVal=GetCType(tempvstr);
							// Same 100-index script generation as GetSubTbl; pro inputs for index
							// 0 are collected in tempstr.
							for(int subi=0;subi<100;subi++)
							{
								subscriptstr=subscriptstr+MakeScript(dtsubField.Rows[j],"SubTbl"+odrid.ToString()+i.ToString()+"_"+subi.ToString()+"_input"+odrid+dtsubField.Rows[j]["fieldodr"].ToString(),startVal,out diyMsg);	
								if(subi==0)
									tempstr=tempstr+diyMsg;
							}
						
							// Shared handlers named without a row index, as in GetSubTbl.
							GetEventStr(dr_event,"SubTbl"+odrid.ToString()+i.ToString()+"_input"+odrid+dtsubField.Rows[j]["fieldodr"].ToString(),out eventstr,out subevent);
						
							subjstr=subjstr+eventstr;
							subvstr=subvstr+subevent;

						}
					}
					else
					{
						// One visible row per stored record; for three records the rows are
						// SubTbl<form><sub>_0 to _2.
						for(int dataj=0;dataj<dtdata.Rows.Count;dataj++)
						{ 
							// Each record starts from a fresh copy of the row template, so its
							// placeholders are filled independently.
							allBody=allBody+striteventsub.Replace("[#BODYID#]","id='SubTbl"+odrid+i+"_"+dataj+"'");
							for(j=0;j<dtsubField.Rows.Count;j++)	
							{
								fieldid=dtsubField.Rows[j]["fieldid"].ToString();
								dr_event=dtfieldevent.Select("fieldid='"+fieldid+"'");

								// Each field control is filled from its own record, with the token
								// still in its name until the next line.
								tempvstr=GetDataHtml(odrid,dtsubField.Rows[j],"SubTbl"+odrid.ToString()+i.ToString()+"_srkjdslABHSAS_",dtdata.Rows[dataj],dr_event,out errsub);
								if(errsub!="") 
								{
									dtSubTbl.Dispose();
									dtsubField.Dispose();
									return "";
								}

								// The token becomes the row index, so record 2's controls are
								// named SubTbl<form><sub>_2_input....
								strdeleventsub=tempvstr.Replace("srkjdslABHSAS",dataj.ToString());
								// Replace works on the whole accumulated text, but earlier rows
								// have no {field} placeholders left, so only the current row is
								// affected.
								allBody=allBody.Replace("{"+dtsubField.Rows[j]["fieldname"]+"}",strdeleventsub);
						
								// The template, scripts and handlers do not depend on record data,
								// so they are built once during the first record.
								if(dataj==0)
								{
									// The template is filled with a null data row, so rows added
									// later start from default values instead of copying the first
									// record.
									tempodrstr=tempodrstr.Replace("{"+dtsubField.Rows[j]["fieldname"]+"}",GetDataHtml(odrid,dtsubField.Rows[j],"SubTbl"+odrid.ToString()+i.ToString()+"_srkjdslABHSAS_",null,dr_event,out errsub));
									startVal=GetCType(tempvstr);
									for(int subi=0;subi<100;subi++)
									{
										subscriptstr=subscriptstr+MakeScript(dtsubField.Rows[j],"SubTbl"+odrid.ToString()+i.ToString()+"_"+subi.ToString()+"_input"+odrid+dtsubField.Rows[j]["fieldodr"].ToString(),startVal,out diyMsg);	
										if(subi==0)
											tempstr=tempstr+diyMsg;
									}
								
									GetEventStr(dr_event,"SubTbl"+odrid.ToString()+i.ToString()+"_input"+odrid+dtsubField.Rows[j]["fieldodr"].ToString(),out eventstr,out subevent);
						
									subjstr=subjstr+eventstr;
									subvstr=subvstr+subevent;

								}
							}
							// Each stored row gets its own delete button with its index, built
							// like the one in GetSubTbl.
							btnstr="<img class=btnimg src="+Page.Request.ApplicationPath+"/images/btn/subdel.gif";
							btnstr=btnstr+" title=\"删除行\" name='delbtnSubTbl"+odrid+i+"_"+dataj+"' "+
								"onclick=\"javascript:SubTbl"+odrid+i+
								"DelBefore('SubTbl"+odrid+i+"_',"+dataj+",'"+odrid+
								"');fnConfirmDelete('SubTbl"+odrid+i+"_',"+dataj+",'"+odrid+
								"');SubTbl"+odrid+i+"DelAfter('SubTbl"+odrid+i+"_',"+dataj+",'"+odrid+"');\">";
							allBody=allBody.Replace("[#DELBTN#]",btnstr);
						}
					}
					// The pro inputs collected for index 0 follow the rendered rows.
					allBody=allBody+tempstr;

					// Delete button for the hidden template, with the token in the index position
					// so a cloned row can fill it in.
					btnstr="<img class=btnimg src="+Page.Request.ApplicationPath+"/images/btn/subdel.gif";
					btnstr=btnstr+" title=\"删除行\" name='delbtnSubTbl"+odrid+i+"_srkjdslABHSAS' "+
						"onclick=\"javascript:SubTbl"+odrid+i+
						"DelBefore('SubTbl"+odrid+i+"_',srkjdslABHSAS,'"+odrid+
						"');fnConfirmDelete('SubTbl"+odrid+i+"_',srkjdslABHSAS,'"+odrid+
						"');SubTbl"+odrid+i+"DelAfter('SubTbl"+odrid+i+"_',srkjdslABHSAS,'"+odrid+"');\">";
					tempodrstr=tempodrstr.Replace("[#DELBTN#]",btnstr);

					btnstr="<img class=btnimg src="+Page.Request.ApplicationPath+"/images/PlatForm/Tree_Images/subadd.gif";
					btnstr=btnstr+" title=\"增加行\" name='addbtnSubTbl"+odrid+i+"' "+
						"onclick='javascript:SubTbl"+odrid+i+"AddBefore(SubAddBody"+odrid+i+",SubTbl"+odrid+i+",DataNum"+odrid+i+");"+
						"fnAdd(SubAddBody"+odrid+i+",SubTbl"+odrid+i+",DataNum"+odrid+i+");DataNum"+odrid+i+"++;SubTbl"+odrid+i+"AddAfter(SubAddBody"+odrid+i+",SubTbl"+odrid+i+",DataNum"+odrid+i+");'>";
					Tbody=Tbody.Replace("[#ADDBTN#]",btnstr);

					// Starting DataNum at the record count makes the next added row take the next
					// free index; for three records, it becomes row 3.
					btnstr="<script language='javascript'>var DataNum"+odrid+i+"="+dataR.ToString()+";</script>";

					btnstr=btnstr+"<div style='position: absolute; visibility: hidden; display: hidden; height: 0px'><table>";

					tempodrstr=btnstr+tempodrstr+"</table></div>";

					// The body section is replaced by all rendered rows, or only by the pro inputs
					// when there are none.
					Tbody=Tbody.Replace("[#BODY#]"+striteventsub+"[/#BODY#]",allBody);

					Tbody=tempodrstr+" \r\n"+Tbody;

					// Datanum holds the number of stored rows, so the posting side knows how many
					// indexed rows came from the server.
					Tbody=Tbody+"<input type=hidden name=SubTbl"+odrid+i+"num value="+dtsubField.Rows.Count+">"+
						"<input type=hidden name=SubTbl"+odrid+i+"Datanum value="+dtdata.Rows.Count.ToString()+">"+
						"<input type=hidden name=SubTbl"+odrid+i+"Name value="+dtSubTbl.Rows[i][0].ToString()+"><br>";

					// As in GetSubTbl, the original block is swapped in the running markup before
					// the next sub-table is searched.
					htmlstr=htmlstr.Replace(mainstr,Tbody);
					subjstr+=GetSubEvent(dtSubTbl.Rows[i][2].ToString(),"SubTbl"+odrid.ToString()+i.ToString());
				}

				htmlstr=htmlstr+"<input type=hidden name=SubTblNum"+odrid+" value="+dtSubTbl.Rows.Count.ToString()+">";
				//处理子表
				if(dtsubField!=null) dtsubField.Dispose();
				if(dtSubTbl!=null) dtSubTbl.Dispose();
				return htmlstr;
			}
			catch(System.Exception ex)
			{
				errsub="修改数据，生成子表时发生错误:"+ex.Message;
				return "";
			}
		}

		/// <summary>
		/// Decodes the few entities used when templates and editor text are stored; it is not a
		/// full HTML decoder.
		/// </summary>
		private string ConvertHtml(string html)
		{
			string ReturnStr="";

			// Two adjacent non-breaking-space entities collapse into one plain space.
			ReturnStr=html.Replace("&nbsp;&nbsp;"," ");
			ReturnStr=ReturnStr.Replace("&lt;","<");
			ReturnStr=ReturnStr.Replace("&gt;",">");
			// &amp; is decoded last, so "&amp;lt;" becomes the literal text "&lt;" rather than
			// "<".
			ReturnStr=ReturnStr.Replace("&amp;","&");
			return ReturnStr;
		}

		/// <summary>
		/// Infers the control type from the markup GetDataHtml produced, by looking for fixed
		/// attribute substrings in a fixed order; the first match wins. Date and picker fields
		/// contain "type=text" and count as text. Password fields match no marker and yield "",
		/// which makes MakeScript emit nothing for them.
		/// </summary>
		private string GetCType(string dataHtml)
		{
			string ReturnStr="";
			//检查表单dataHtml，并确定表单控件
			//input 
			if(dataHtml.IndexOf("type=text")!=-1)	ReturnStr="text";
			//textarea
			else if(dataHtml.IndexOf("</textarea>")!=-1)	ReturnStr="textarea";
			//radio
			else if( dataHtml.IndexOf("type=radio")!=-1) ReturnStr="radio";
			//checkbox
			else if( dataHtml.IndexOf("type=checkbox")!=-1) ReturnStr="checkbox";
			//file
			else if( dataHtml.IndexOf("type=file")!=-1) ReturnStr="file";
			//select multi
			else if( dataHtml.IndexOf("</select>")!=-1 && dataHtml.IndexOf("multiple")!=-1) ReturnStr="selectmulti";
			//select single
			else if( dataHtml.IndexOf("</select>")!=-1 && dataHtml.IndexOf("multiple")==-1) ReturnStr="selectsingle";
			return ReturnStr;
		}

		/// <summary>
		/// Packs the MakeScript output and VBScript handlers into one vbscript block and the
		/// JavaScript handlers into a javascript block; when everything is empty, only a line break
		/// is returned.
		/// </summary>
		private string GetScript(string scriptstr,string jstr,string vstr)
		{
			string ReturnStr=" \r\n";
			// The default-value script goes before the VBScript handlers inside the same block.
			if(scriptstr!="" || vstr!="") 
			{
				ReturnStr=ReturnStr+" \r\n <script language=vbscript>";
				ReturnStr=ReturnStr+scriptstr;
				ReturnStr=ReturnStr+vstr;
				ReturnStr=ReturnStr+"</script> \r\n";
			}	
			// The JavaScript block is emitted separately and only when there is at least one
			// JavaScript handler.
			if(jstr!="")
			{
				ReturnStr=ReturnStr+" \r\n <script language=javascript>";
				ReturnStr=ReturnStr+jstr;
				ReturnStr=ReturnStr+"</script> \r\n";
			}
			return ReturnStr;
		}

		/// <summary>
		/// Chooses the control builder for one field from its fieldindispstyle code: "000" auto
		/// number, "001.." date formats, "002" password, "003" formula, "01.." drop-downs, "03.."
		/// picker pages, "05.."/"06.." radio/checkbox, "02.." multi-line, "04" file. Any other code
		/// shorter than three characters falls back to fieldtype. With drData set, the stored
		/// column value replaces the default. A code of three or more characters that matches no
		/// branch returns "".
		/// </summary>
		private string GetDataHtml(int tblN,DataRow dr,string subTblStr,DataRow drData,DataRow[] dr_arr,out string errfield)
		{
			//计算出要输出的所有数据的value//
			//dr：T_E_APP_FieldInfo数据///
			//tblN：表单序号////
			//drData：编辑时的数据内容//	
			//errfield：出错信息//						
			//返回字符串：完整格式的字段内容的HTML标记///	
				
			string diyMsg="";
			string strOut="";
			string strPro="";
			string eventStr="";
			string dispStyleStr="";
			string noDispStyleStr="";
							
			//抽取表单接口数据
			//fwidth:表单输入框的宽度
			//fheight:输入框的高度	
			string fwidth="";
			string fheight="";

			//fieldtype:字段类型
			//1:字符串
			//7:大文本
			//4:日期
			//2:整数
			//3:数字
			//8:GUID
			//5:大图
			//6:文件
			short fieldtype;

			//fInStyle:字段输入样式
			string fInStyle="";

			DataTable dt=null;

			//字段的默认类型
			//0:td框里的数据
			//1:当前日期
			//2:当前人姓名
			//3:当前人帐号
			//4:当前人科室
			//5:当前人岗位
			//6:当前人职工号
			//7:当前人客户IP地址
			//8:自定义函数
			//9:自定义SQL
			//10:当前年份
			//11:当前月份
			//12:当前日
			//13:当前人科室编码
			//14:当前日期+时间
			//15:个性参数
			string dvalue="";

			
			try
			{
				errfield="";
				// Width and height may be DBNull; DbnullToString turns them into text, and
				// GetStyleStr treats "" as "not set".
				fwidth=ClsCommon.DbnullToString(dr["fieldwidth"]);
				fheight=ClsCommon.DbnullToString(dr["fieldheight"]);
				// A non-numeric fieldtype throws here, and the catch reports the field's display
				// name.
				fieldtype=Convert.ToInt16(dr["fieldtype"]);
				fInStyle=dr["fieldindispstyle"].ToString().Trim();
				
				// The default is evaluated for every field before the style is chosen, so SQL or
				// session defaults run even when a stored value will replace them.
				dvalue=GetDefaultValue(Convert.ToInt16(dr["fielddvaluetype"]),dr["fielddvalue"].ToString().Trim());

				//生成控件ID
				strPro=subTblStr+"input"+tblN.ToString()+dr["fieldodr"].ToString();

				// For sub-table controls, the handler prefix is the row prefix with the token
				// replaced by 0 and its last two characters dropped: "SubTbl01_<token>_" gives
				// "SubTbl01_", matching the shared handler names; the argument keeps the token so
				// each row passes its own control.
				if(subTblStr.Trim()!="")
					eventStr=GetEventStr(dr_arr,subTblStr.Replace("srkjdslABHSAS","0").Substring(0,subTblStr.Replace("srkjdslABHSAS","0").Length-2)+"input"+tblN.ToString()+dr["fieldodr"].ToString(),strPro);
				else
					eventStr=GetEventStr(dr_arr,strPro);

				//生成输出框格式
				dispStyleStr=GetStyleStr(fwidth,fheight,true);
				// Two style variants: dispStyleStr for visible controls, noDispStyleStr adding
				// display:none for fields not marked for display.
				noDispStyleStr=GetStyleStr(fwidth,fheight,false);

				// Only used by the fieldtype fallback below.
				int tempdvlas=0;
				// Auto numbers compute the next value only for new entries; in edit mode the
				// stored number is shown.
				if(fInStyle=="000")
				{
					if(drData==null)
						return GetAutoStr(dr,fieldtype,strPro,eventStr,dispStyleStr,noDispStyleStr,null);
					else
						return GetAutoStr(dr,fieldtype,strPro,eventStr,dispStyleStr,noDispStyleStr,drData[dr["fieldname"].ToString()].ToString());
				}
				else//字段输入方式选择设置
				{
					// Codes shorter than three characters skip these prefix checks, which also
					// keeps Substring(0,3) from throwing on short codes.
					if(fInStyle.Length>=3)
					{
						// Every code starting "001" goes to the date builder, which picks its
						// format from the full code.
						if(fInStyle.Substring(0,3)=="001")
						{
							if(drData==null)
							{
								return GetDateStr(fInStyle,tblN.ToString(),dr,fieldtype,strPro,eventStr,dispStyleStr,noDispStyleStr,subTblStr,null);
							}
							else
							{	
								return GetDateStr(fInStyle,tblN.ToString(),dr,fieldtype,strPro,eventStr,dispStyleStr,noDispStyleStr,subTblStr,drData[dr["fieldname"].ToString()].ToString());
							}
						}
						else if(fInStyle=="002")
						{
							if(drData==null)
								return GetPwdStr(dr,strPro,eventStr,dispStyleStr,noDispStyleStr,dvalue);
							else
								return GetPwdStr(dr,strPro,eventStr,dispStyleStr,noDispStyleStr,drData[dr["fieldname"].ToString()].ToString());
						}
						else if(fInStyle=="003")
						{
							// Formula fields show the formula text itself as the value; visible
							// ones are read-only.
							if (Convert.ToBoolean(dr["fieldindisp"]))
								strOut=strOut+"<input class="+GetClassName(1)+" "+dispStyleStr+" readonly ";
							else
								strOut=strOut+"<input  "+dispStyleStr;

							// The hint names the field and the formula its value comes from.
							diyMsg=dr["fieldnamecn"]+"的值由公式"+dr["fieldindispstyletxt"].ToString()+"计算得出";
								
							// maxlength equals the formula text length, so the field holds exactly
							// that text.
							strOut=strOut+" maxlength="+System.Convert.ToString(dr["fieldindispstyletxt"].ToString().Length)+" type=text "+eventStr+
								" title=\""+diyMsg+"\" ";
							strOut=strOut+"id="+strPro+" name="+strPro+" value=\""+dr["fieldindispstyletxt"].ToString()+"\" >";							
						}
						else if(fInStyle.Substring(0,2)=="01")
						{
							// New entries pass the raw configured default and its type, so the
							// option builder resolves it; edits pass the stored value with type 0,
							// which is used as is.
							if(drData==null)
								return GetDropStr(fInStyle,dr,strPro,eventStr,dispStyleStr,noDispStyleStr,dr["fielddvalue"].ToString(),Convert.ToInt16(dr["fielddvaluetype"]));
							else
								return GetDropStr(fInStyle,dr,strPro,eventStr,dispStyleStr,noDispStyleStr,drData[dr["fieldname"].ToString()].ToString(),0);
						}
						else if(fInStyle.Substring(0,2)=="03")
						{
							// Picker-page fields get the resolved default, or the stored value
							// when editing.
							if(drData==null)
								return GetOutPageStr(tblN.ToString(),fInStyle,dr,strPro,eventStr,dispStyleStr,noDispStyleStr,subTblStr,dvalue);
							else
								return GetOutPageStr(tblN.ToString(),fInStyle,dr,strPro,eventStr,dispStyleStr,noDispStyleStr,subTblStr,drData[dr["fieldname"].ToString()].ToString());
						}
						else if(fInStyle.Substring(0,2)=="05" || fInStyle.Substring(0,2)=="06")
						{
							// Radio/checkbox defaults are resolved later, like drop-downs, so
							// comma-separated checkbox defaults survive.
							if(drData==null)
								return GetRadioChkboxStr(fInStyle,dr,strPro,eventStr,dispStyleStr,dr["fielddvalue"].ToString(),Convert.ToInt16(dr["fielddvaluetype"]));
							else
								return GetRadioChkboxStr(fInStyle,dr,strPro,eventStr,dispStyleStr,drData[dr["fieldname"].ToString()].ToString(),0);
						}
						else if(fInStyle.Substring(0,2)=="02")
						{
							// Stored multi-line text is entity-decoded before display, undoing the
							// escaping done by the editor's chkform script.
							if(drData==null)
								return GetMultiTxtStr(fInStyle,dr,strPro,eventStr,dispStyleStr,noDispStyleStr,dvalue);
							else
								return GetMultiTxtStr(fInStyle,dr,strPro,eventStr,dispStyleStr,noDispStyleStr,ConvertHtml(drData[dr["fieldname"].ToString()].ToString()));
						}
					}
					else if(fInStyle=="04")
					{
						// The data row, not just the value, is passed because a file needs its
						// _filename companion column.
						if(drData==null)
							return GetFileStr(dr,fieldtype,strPro,eventStr,dispStyleStr,noDispStyleStr,null);
						else
							return GetFileStr(dr,fieldtype,strPro,eventStr,dispStyleStr,noDispStyleStr,drData);
					}
					else
					{						
						// Fallback for codes outside the list: the control follows fieldtype (1
						// string, 2 integer, 3 number, 8 GUID as text; 4 date; 5 and 6 file; 7
						// long text).
						tempdvlas=0;
						tempdvlas=Convert.ToInt16(dr["fieldtype"]);
						switch(tempdvlas)
						{
							// Types outside 1 to 8 leave the switch without a return and get the
							// empty strOut.
							case 1:
							case 2:
							case 3:
							case 8:
							{
								if(drData==null)
									return GetDefaultTxtStr(dr,tempdvlas,strPro,eventStr,dispStyleStr,noDispStyleStr,dvalue);
								else
									return GetDefaultTxtStr(dr,tempdvlas,strPro,eventStr,dispStyleStr,noDispStyleStr,drData[dr["fieldname"].ToString()].ToString());
							}
							case 4:
							{
								if(drData==null)
									return GetDefaultDateStr(tblN.ToString(),dr,strPro,eventStr,dispStyleStr,noDispStyleStr,subTblStr,dvalue);
								else
									return GetDefaultDateStr(tblN.ToString(),dr,strPro,eventStr,dispStyleStr,noDispStyleStr,subTblStr,drData[dr["fieldname"].ToString()].ToString());
							}
							case 5:
							case 6:
							{
								if(drData==null)
									return GetFileStr(dr,tempdvlas,strPro,eventStr,dispStyleStr,noDispStyleStr,null);
								else
									return GetFileStr(dr,tempdvlas,strPro,eventStr,dispStyleStr,noDispStyleStr,drData);
							}
							case 7:
							{
								if(drData==null)
									return GetDefaultMultiTxtStr(dr,strPro,eventStr,dispStyleStr,noDispStyleStr,dvalue);
								else
									return GetDefaultMultiTxtStr(dr,strPro,eventStr,dispStyleStr,noDispStyleStr,ConvertHtml(drData[dr["fieldname"].ToString()].ToString()));
							}
						}
					}
				}
				
				// strOut is non-empty only for the formula style; every other match has already
				// returned.
				if(dt!=null) dt.Dispose();
				return strOut;
											
			}
			catch(System.Exception ex)
			{
				if(dt!=null) dt.Dispose();
				errfield="构造字段"+dr["fieldnamecn"]+"html时发生错误："+ex.Message;
				return "";
			}
		}

		/// <summary>
		/// Lazily built lookup tables that map tag and style strings to case numbers for the switch
		/// statements. They are static, so the first call in the process builds them and every
		/// later instance reuses them.
		/// </summary>
		class TagTables
		{
			#region Hashtable ParaTags
			/// <summary>
			/// Filled by ReplaceParaValue; the other three are filled by MakeScript, GetDateStr and
			/// GetDropStr on their first call.
			/// </summary>
			static public Hashtable ParaTags = null;
			#endregion

			#region Hashtable ScriptTags
			static public Hashtable ScriptTags = null;
			#endregion

			#region Hashtable DateTags
			static public Hashtable DateTags = null;
			#endregion

			#region Hashtable DropTags
			static public Hashtable DropTags = null;
			#endregion
		}

		private string ReplaceParaValue(string parastr,string replacestr,ArrayList sqlParas=null,bool html=false)
		{
			// Built once with eleven tags; the check for null before building makes later calls
			// skip it.
			if(TagTables.ParaTags==null)
			{
				Hashtable paraTags=new Hashtable(22, (float) 0.5);
				paraTags.Add("{username}",0);
				paraTags.Add("{employeename}",1);
				paraTags.Add("{deptname}",2);
				paraTags.Add("{deptcode}",3);
				paraTags.Add("{deptid}",4);
				paraTags.Add("{employeeid}",5);
				paraTags.Add("{yyyy}",6);
				paraTags.Add("{mm}",7);
				paraTags.Add("{dd}",8);
				paraTags.Add("{date}",9);
				paraTags.Add("{now}",10);
				TagTables.ParaTags=paraTags;
			}

			string[] tempparastrarr;
			string tempstr="";
			string outPutStr="";
			string htmlstr="";
			string sessionname="";

			// Empty entries, such as the one left by a trailing "|", are skipped below.
			tempparastrarr=parastr.Split("|".ToCharArray());
			outPutStr=replacestr;

			// Entries are applied in order, so a later key that occurs inside an earlier value is
			// replaced there too.
			for(int j=0;j<tempparastrarr.Length;j++)
				if(tempparastrarr[j]!="")
				{
					//取得键值
					tempstr=tempparastrarr[j].Split("=".ToCharArray())[0].Trim();

					//取得赋值的内容
					htmlstr=tempparastrarr[j].Substring(tempstr.Length+1,tempparastrarr[j].Length-tempstr.Length-1);
					// The loop runs while at least one of "[!" or "!]" remains, since both
					// positions are -1 only when neither marker is left; each pass replaces one
					// session reference, and missing session entries become "".
					while(htmlstr.IndexOf("[!")!=htmlstr.IndexOf("!]"))
					{
						// The session name is the text between the first "[!" and the first "!]".
						sessionname=htmlstr.Substring(htmlstr.IndexOf("[!")+2,htmlstr.IndexOf("!]")-htmlstr.IndexOf("[!")-2);
						if(Page.Session[sessionname]!=null) htmlstr=htmlstr.Replace("[!"+sessionname+"!]",Page.Session[sessionname].ToString());
						else
							htmlstr=htmlstr.Replace("[!"+sessionname+"!]","");
					}

					// A tag applies only when the whole value equals it; a tag inside a longer
					// value is left as text.
					if(TagTables.ParaTags[htmlstr]!=null)
					switch((int)TagTables.ParaTags[htmlstr])
					{
						case 0:
						{
							htmlstr=Page.Session["username"].ToString();
							break;
						}
						case 1:
						{
							htmlstr=Page.Session["employeename"].ToString();
							break;
						}
						case 2:
						{
							htmlstr=Page.Session["deptname"].ToString();
							break;
						}
						case 3:
						{
							htmlstr=Page.Session["deptcode"].ToString();
							break;
						}
						case 4:
						{
							htmlstr=Page.Session["deptID"].ToString();
							break;
						}
						case 5:
						{
							htmlstr=Page.Session["employeeid"].ToString();
							break;
						}
						case 6:
						{
							htmlstr=ClsCommon.GetTodayStr("yyyy");
							break;
						}
						case 7:
						{
							htmlstr=ClsCommon.GetTodayStr("mm");
							break;
						}
						case 8:
						{
							htmlstr=ClsCommon.GetTodayStr("dd");
							break;
						}
						case 9:
						{
							htmlstr=ClsCommon.GetTodayStr("yyyy")+"-"+ClsCommon.GetTodayStr("mm")+"-"+ClsCommon.GetTodayStr("dd");
							break;
						}
						case 10:
						{
							// The time part is joined to the date with no separator, exactly as
							// ClsCommon.GetTodayStr returns it.
							htmlstr=ClsCommon.GetTodayStr("yyyy")+"-"+ClsCommon.GetTodayStr("mm")+"-"+ClsCommon.GetTodayStr("dd")+ClsCommon.GetTodayStr("hh:mm:ss");
							break;
						}
					}
					//SQL 中的参数值作为参数传入，HTML 中的参数值先编码
					if(sqlParas!=null)
					{
						// Names come from the current list size, so they stay unique within one
						// list: the third value added becomes @para2.
						sqlParas.Add(new SqlParameter("@para"+sqlParas.Count.ToString(),htmlstr));
						// htmlstr now holds the parameter name, so the key is replaced by the
						// placeholder and not by the raw value.
						htmlstr="@para"+(sqlParas.Count-1).ToString();
						outPutStr=outPutStr.Replace("'"+tempparastrarr[j].Split("=".ToCharArray())[0]+"'",htmlstr);
					}
					else if(html)
						htmlstr=HttpUtility.HtmlEncode(htmlstr);
					// Quoted keys were already replaced in the SQL branch; this pass replaces any
					// remaining bare occurrences of the key.
					outPutStr=outPutStr.Replace(tempparastrarr[j].Split("=".ToCharArray())[0],htmlstr);
				}

			return outPutStr;
		}
		
		/// <summary>
		/// Builds VBScript that applies a per-field setting from the "&lt;tablename&gt;cpro" query
		/// parameter to one control, and returns the hidden pro input through prostr. The parameter
		/// has the form "field=value^mode|...", and only the entry whose field matches this row is
		/// applied. Mode 0 sets the value, 1 sets it and locks the control, 2 hides it, 3 clears
		/// and hides it, and 4 clears it, with the exact steps depending on the control type. The
		/// value may be a tag mapped to a GetDefaultValue type.
		/// </summary>
		private string MakeScript(DataRow dr,string controlname,string controltype,out string prostr)
		{
			// Ten tags, each mapped below to a GetDefaultValue type, for example {username} to
			// type 3 and {now} to type 14.
			if(TagTables.ScriptTags==null)
			{
				Hashtable ins=new Hashtable(20, (float) 0.5);
				ins.Add("{username}",0);
				ins.Add("{employeename}",1);
				ins.Add("{deptname}",2);
				ins.Add("{deptcode}",3);
				ins.Add("{employeeid}",4);				
				ins.Add("{yyyy}",5);
				ins.Add("{mm}",6);
				ins.Add("{dd}",7);
				ins.Add("{date}",8);
				ins.Add("{now}",9);
				TagTables.ScriptTags=ins;
			}

			string outPutStr="";
			string colstr="";
			string colh="";
			string colv="";
			string[] strArr;
			string tp="";
			// The parameter is looked up per table, so every field of the same table reads the
			// same string.
			tp=this.GetParaValue(dr["tablename"].ToString()+"cpro").ToString();
			tp=tp.Replace("&nbsp;","");
			// Non-breaking-space entities are stripped before splitting, so padding does not end
			// up in field names or values.
			strArr=tp.Split("|".ToCharArray());

			// A missing parameter gives one empty entry and no script; the pro input is still
			// produced.
			if(strArr[0]!="")
			{
				for(int i=0;i<strArr.Length;i++)
				{
					colstr="";
					// Each entry must contain "=" and a "^" in its value; an entry with an empty
					// value after "=" ends the method with no script and no pro input for this
					// control.
					colstr=strArr[i].Split("=".ToCharArray())[1].ToString();
					if(colstr=="") 
					{
						prostr="";
						return "";
					}
					if(colstr.Trim().Split("^".ToCharArray())[0].ToString()!=null)
						colh=colstr.Trim().Split("^".ToCharArray())[0].ToString();
					else
						colh="";
					if(colstr.Trim().Split("^".ToCharArray())[1].ToString()!=null)
						colv=colstr.Trim().Split("^".ToCharArray())[1].ToString();
					else
						colv="";

					// Field names are compared after trimming the entry key, but the field name
					// itself is not trimmed.
					if(dr["fieldname"].ToString()==strArr[i].Split("=".ToCharArray())[0].ToString().Trim())
					{
						if(colh!="")
						{							
							// Values that are not tags are used literally.
							if(TagTables.ScriptTags[colh]!=null)
							switch((int)TagTables.ScriptTags[colh])
							{
								case 0:
								{
									colh=GetDefaultValue(3,"");
									break;
								}
								case 1:
								{
									colh=GetDefaultValue(2,"");
									break;
								}
								case 2:
								{
									colh=GetDefaultValue(4,"");
									break;
								}
								case 3:
								{
									colh=GetDefaultValue(13,"");
									break;
								}
								case 4:
								{
									colh=GetDefaultValue(6,"");
									break;
								}
								case 5:
								{
									colh=GetDefaultValue(10,"");
									break;
								}
								case 6:
								{
									colh=GetDefaultValue(11,"");
									break;
								}
								case 7:
								{
									colh=GetDefaultValue(12,"");
									break;
								}
								case 8:
								{
									colh=GetDefaultValue(1,"");
									break;
								}
								case 9:
								{
									colh=GetDefaultValue(14,"");
									break;
								}
							}
						}

						// controltype comes from GetCType; "" (for example password fields)
						// matches no case, so only the pro input is produced.
						switch(controltype)
						{
							case "text":
							case "textarea":
							{										
								// Every emitted line first checks that the control exists, so
								// scripts for absent controls, such as sub-table rows not yet
								// added, do nothing.
								if(colv=="0")
								{
									outPutStr=outPutStr+"if not document.all.item(\""+controlname+"\")";
									outPutStr=outPutStr+" is nothing then document.all.item(\""+controlname+"\").value=\""+colh+"\" \r\n";
								}
								// Modes 3 and 4 blank the value; every other mode writes the
								// configured value.
								if(colv=="4" || colv=="3")
								{
									outPutStr=outPutStr+"if not document.all.item(\""+controlname+"\")";
									outPutStr=outPutStr+" is nothing then document.all.item(\""+controlname+"\").value=\"\" \r\n";
								}
								else
								{
									outPutStr=outPutStr+"if not document.all.item(\""+controlname+"\")";
									outPutStr=outPutStr+" is nothing then document.all.item(\""+controlname+"\").value=\""+colh+"\" \r\n";
								}
								// Mode 1 makes the control read-only and grey, and hides its
								// calendar image and picker button.
								if(colv=="1")
								{	
									outPutStr=outPutStr+"if not document.all.item(\""+controlname+"\")";
									outPutStr=outPutStr+" is nothing then document.all.item(\""+controlname+"\").readonly=true \r\n";
									outPutStr=outPutStr+"if not document.all.item(\""+controlname+"\")";
									outPutStr=outPutStr+" is nothing then document.all.item(\""+controlname+"\").style.color=\"gray\" \r\n";
									// "imgdinput" and "btninput" are the names GetDateStr and
									// GetOutPageStr give the calendar image and picker button, so
									// replacing "input" in the control name reaches them.
									outPutStr=outPutStr+"if not document.all.item(\""+controlname.Replace("input","imgdinput")+"\")";
									outPutStr=outPutStr+" is nothing then document.all.item(\""+controlname.Replace("input","imgdinput")+"\").style.display=\"none\" \r\n";
									
									outPutStr=outPutStr+"if not document.all.item(\""+controlname.Replace("input","btninput")+"\")";
									outPutStr=outPutStr+" is nothing then document.all.item(\""+controlname.Replace("input","btninput")+"\").style.display=\"none\" \r\n";
								}
								// Modes 2 and 3 hide the control together with its calendar image
								// and picker button.
								if(colv=="2" || colv=="3")
								{
									outPutStr=outPutStr+"if not document.all.item(\""+controlname+"\")";
									outPutStr=outPutStr+" is nothing then document.all.item(\""+controlname+"\").style.display=\"none\" \r\n";
									outPutStr=outPutStr+"if not document.all.item(\""+controlname.Replace("input","imgdinput")+"\")";
									outPutStr=outPutStr+" is nothing then document.all.item(\""+controlname.Replace("input","imgdinput")+"\").style.display=\"none\" \r\n";
									
									outPutStr=outPutStr+"if not document.all.item(\""+controlname.Replace("input","btninput")+"\")";
									outPutStr=outPutStr+" is nothing then document.all.item(\""+controlname.Replace("input","btninput")+"\").style.display=\"none\" \r\n";
								}									
								break;
							}
							// File inputs support only hiding; the value of a file input cannot be
							// set from script.
							case "file":
							{
								if(colv=="2" || colv=="3")
								{
									outPutStr=outPutStr+"if not document.all.item(\""+controlname+"\")";
									outPutStr=outPutStr+" is nothing then document.all.item(\""+controlname+"\").style.display=\"none\" \r\n";
								}
								break;
							}
							case "selectsingle":
							case "selectmulti":
							{									
								// Modes 3 and 4 leave only one option with an empty value and
								// blank its text.
								if(colv=="4" || colv=="3")
								{
									outPutStr=outPutStr+"if not document.all.item(\""+controlname+"\") is nothing then \r\n";
									outPutStr=outPutStr+"\tdocument.All.Item(\""+controlname+"\").innerHtml=\"<option value=\"\"></option>\"  \r\n";
									outPutStr=outPutStr+"\tSet objOptions = document.All.Item(\""+controlname+"\").Options  \r\n";
									outPutStr=outPutStr+"\tFor Each obj In objOptions  \r\n";
									outPutStr=outPutStr+"\t\tIf Trim(obj.value) <> \"\" Then  \r\n";
									outPutStr=outPutStr+"\t\t\tobjOptions.Remove obj.Index  \r\n";
									outPutStr=outPutStr+"\t\telse  \r\n";
									outPutStr=outPutStr+"\t\t\tobj.innertext=\"\"  \r\n";
									outPutStr=outPutStr+"\t\tEnd If  \r\n";
									outPutStr=outPutStr+"\tNext  \r\n";
									outPutStr=outPutStr+"end if  \r\n";
								}
								// Mode 1 removes every option except the one whose value equals
								// the configured value, locking the choice.
								if(colv=="1")
								{
									outPutStr=outPutStr+"if not document.all.item(\""+controlname+"\") is nothing then \r\n";
									outPutStr=outPutStr+"\tSet objOptions = document.All.Item(\""+controlname+"\").Options  \r\n";
									outPutStr=outPutStr+"\tFor Each obj In objOptions  \r\n";
									outPutStr=outPutStr+"\t\tIf Trim(obj.value) <> \""+colh+"\" Then  \r\n";
									outPutStr=outPutStr+"\t\t\tobjOptions.Remove obj.Index  \r\n";
									outPutStr=outPutStr+"\t\tEnd If  \r\n";
									outPutStr=outPutStr+"\tNext  \r\n";
									outPutStr=outPutStr+"end if  \r\n";
								}
								if(colv=="2" || colv=="3")
								{
									outPutStr=outPutStr+"if not document.all.item(\""+controlname+"\")";
									outPutStr=outPutStr+" is nothing then document.all.item(\""+controlname+"\").style.display=\"none\" \r\n";
								}
								// Mode 0 selects the configured value only if such an option
								// exists.
								if(colv=="0")
								{
									outPutStr=outPutStr+"if not document.all.item(\""+controlname+"\") is nothing then \r\n";
									outPutStr=outPutStr+"\tSet objOptions = document.All.Item(\""+controlname+"\").Options  \r\n";
									outPutStr=outPutStr+"\tFor Each obj In objOptions  \r\n";
									outPutStr=outPutStr+"\t\tIf Trim(obj.value) = \""+colh+"\" Then  \r\n";
									outPutStr=outPutStr+"\t\t\tdocument.all.item(\""+controlname+"\").value=\""+colh+"\"  \r\n";
									outPutStr=outPutStr+"\t\tEnd If  \r\n";
									outPutStr=outPutStr+"\tNext  \r\n";
									outPutStr=outPutStr+"end if  \r\n";
								}
								break;
							}
							case "radio":
							case "checkbox":
							{
								// All radio buttons or checkboxes of one field share a name, so
								// the script walks them by index; mode 1 disables every option
								// except the configured one and checks that one.
								if(colv=="1")
								{
									outPutStr=outPutStr+"if not document.all.item(\""+controlname+"\") is nothing then \r\n";
									outPutStr=outPutStr+"\tFor i=0 to document.all.item(\""+controlname+"\").length-1  \r\n";										
									outPutStr=outPutStr+"\t\tIf Trim(document.all.item(\""+controlname+"\")(i).value) <> \""+colh+"\" Then  \r\n";
									outPutStr=outPutStr+"\t\t\tdocument.all.item(\""+controlname+"\")(i).disabled=\"disabled\" \r\n";
									outPutStr=outPutStr+"\t\tElse  \r\n";
									outPutStr=outPutStr+"\t\t\tdocument.all.item(\""+controlname+"\")(i).checked=true  \r\n";
									outPutStr=outPutStr+"\t\tEnd If  \r\n";
									outPutStr=outPutStr+"\tNext  \r\n";
									outPutStr=outPutStr+"end if  \r\n";
								}
								// Hides every option of the group.
								if(colv=="2" || colv=="3")
								{
									outPutStr=outPutStr+"if not document.all.item(\""+controlname+"\") is nothing then \r\n";
									outPutStr=outPutStr+"\tFor i=0 to document.all.item(\""+controlname+"\").length-1  \r\n";
									outPutStr=outPutStr+"\t\tdocument.all.item(\""+controlname+"\")(i).style.display=\"none\" \r\n";
									outPutStr=outPutStr+"\tNext  \r\n";
									outPutStr=outPutStr+"end if  \r\n";
								}
								// Mode 0 checks the matching option and leaves the others
								// unchanged.
								if(colv=="0")
								{
									outPutStr=outPutStr+"if not document.all.item(\""+controlname+"\") is nothing then \r\n";
									outPutStr=outPutStr+"\tFor i=0 to document.all.item(\""+controlname+"\").length-1  \r\n";
									outPutStr=outPutStr+"\t\tIf Trim(document.all.item(\""+controlname+"\")(i).value) = \""+colh+"\" Then  \r\n";
									outPutStr=outPutStr+"\t\t\tdocument.all.item(\""+controlname+"\")(i).checked=\"true\" \r\n";
									outPutStr=outPutStr+"\t\tEnd If  \r\n";
									outPutStr=outPutStr+"\tNext  \r\n";
									outPutStr=outPutStr+"end if  \r\n";
								}								
								break;
							}
						}
						break;
					}
				}
			}

			// The pro input is named by replacing "input" with "pro" (input05 becomes pro05); its
			// value is
			// fieldType|fieldName|FieldNameCn|fieldlength|fieldodr|fieldkey|fieldrepeat|fieldnull|fieldempty|read
			// flag.
			prostr="<input type=hidden name="+controlname.Replace("input","pro")+" id="+controlname.Replace("input","pro")+" value=\""+dr["fieldType"]+"|"+dr["fieldName"].ToString()+"|"+dr["FieldNameCn"].ToString()+"|";
			prostr=prostr+dr["fieldlength"].ToString()+"|"+dr["fieldodr"].ToString()+"|"+dr["fieldkey"].ToString()+"|";
			prostr=prostr+dr["fieldrepeat"].ToString()+"|"+dr["fieldnull"].ToString()+"|"+dr["fieldempty"].ToString()+"|";
			// Mode 1 forces the read flag to 1, matching the read-only script above; otherwise the
			// field definition supplies it.
			if(colv=="1")
				prostr=prostr+"1\">";
			else
				prostr=prostr+dr["fieldread"].ToString()+"\">";
			return outPutStr;
		}

		/// <summary>
		/// Reads a named page parameter. When the query string has "para", that value is decrypted
		/// with the session user name and the name is looked up inside it; otherwise the plain
		/// query value is used. Any exception, including a missing session user, yields "".
		/// </summary>
		private string GetParaValue(string paraname)
		{
			string tempStr="";
			try
			{
				// When "para" is present, plain query values are never read, even if the name is
				// absent from the decrypted text.
				if((object)Page.Request.QueryString["para"]!=null)
					tempStr=SysFrameWork.GetUrlPara(Crypt.DecryptStr(Page.Request.QueryString["para"].ToString(),Page.Session["username"].ToString(),""),paraname);
				else if((object)Page.Request.QueryString[paraname]!=null)
					tempStr=Page.Request.QueryString[paraname].ToString();
				else
					tempStr="";
				return tempStr;
			}
			catch
			{
				// Callers get "" for both "not set" and "could not be read", and treat both as no
				// setting.
				return "";
			}
		}

		/// <summary>
		/// Builds event attributes for a control from FieldEvent rows. EventType "onclick" becomes
		/// onclick="javascript:input05clickJava(input05);", with the first two characters dropped
		/// to form the handler name. EventLanguage 0 selects vbscript and a "Vb" suffix; any other
		/// value selects javascript and "Java".
		/// </summary>
		private string GetEventStr(DataRow[] dr,string controlname)
		{
			string dStr="";

			for(short i=0;i<dr.Length;i++)
			{
				// Event types shorter than two characters make Substring throw, which the calling
				// builder's catch reports.
				if(System.Convert.ToInt16(dr[i]["EventLanguage"])==0)
					dStr=dStr+" "+dr[i]["EventType"].ToString().Trim()+"=\"vbscript:"+controlname+dr[i]["EventType"].ToString().Trim().Substring(2,dr[i]["EventType"].ToString().Trim().Length-2)+"Vb("+controlname+")\"";
				else
					dStr=dStr+" "+dr[i]["EventType"].ToString().Trim()+"=\"javascript:"+controlname+dr[i]["EventType"].ToString().Trim().Substring(2,dr[i]["EventType"].ToString().Trim().Length-2)+"Java("+controlname+");\"";
			}

			return dStr;
		}

		/// <summary>
		/// Same as above, but the handler prefix and the argument differ; sub-table rows use it to
		/// call one shared handler with their own control.
		/// </summary>
		private string GetEventStr(DataRow[] dr,string eventcontrolname,string controlname)
		{
			string dStr="";

			for(short i=0;i<dr.Length;i++)
			{
				if(System.Convert.ToInt16(dr[i]["eventlanguage"])==0)
					dStr=dStr+" "+dr[i]["eventtype"].ToString().Trim()+"=\"vbscript:"+eventcontrolname+dr[i]["eventtype"].ToString().Trim().Substring(2,dr[i]["eventtype"].ToString().Trim().Length-2)+"Vb("+controlname+")\"";
				else
					dStr=dStr+" "+dr[i]["eventtype"].ToString().Trim()+"=\"javascript:"+eventcontrolname+dr[i]["eventtype"].ToString().Trim().Substring(2,dr[i]["eventtype"].ToString().Trim().Length-2)+"Java("+controlname+");\"";
			}			
			return dStr;
		}

		/// <summary>
		/// Builds the handler bodies whose names match the attributes above, separating VBScript
		/// and JavaScript so GetScript can place them in their own blocks.
		/// </summary>
		private void GetEventStr(DataRow[] dr,string controlname,out string javastr,out string vbstr)
		{
			javastr="";
			vbstr="";
			for(short i=0;i<dr.Length;i++)
			{
				if(System.Convert.ToInt16(dr[i]["eventlanguage"])==0)
					vbstr=vbstr+GetVbJavaStr(controlname+dr[i]["eventtype"].ToString().Trim().Substring(2,dr[i]["eventtype"].ToString().Trim().Length-2)+"Vb",dr[i]["eventscript"].ToString().Trim(),"vb");
				else
					javastr=javastr+GetVbJavaStr(controlname+dr[i]["eventtype"].ToString().Trim().Substring(2,dr[i]["eventtype"].ToString().Trim().Length-2)+"Java",dr[i]["eventscript"].ToString().Trim(),"java");
			}
			// A leading line break separates each group from the text it is appended to.
			if(vbstr!="") vbstr=" \r\n"+vbstr;
			if(javastr!="") javastr=" \r\n"+javastr;
		}

		/// <summary>
		/// Wraps a stored event script as a VBScript Sub or a JavaScript function, with one
		/// parameter ctl that receives the control passed by the attribute.
		/// </summary>
		private string GetVbJavaStr(string eventname,string eventscript,string vbjava)
		{
			string resultStr="";
			if(vbjava=="vb")
			{
				resultStr=resultStr+" sub "+eventname+"(ctl) \r\n";
				resultStr=resultStr+eventscript;
				resultStr=resultStr+" \r\n end sub \r\n";
			}
			else
			{
				resultStr=resultStr+" function "+eventname+"(ctl) \r\n";
				resultStr=resultStr+"{ \r\n";
				resultStr=resultStr+eventscript;
				resultStr=resultStr+"  \r\n} \r\n";
			}
			return resultStr;
		}

		/// <summary>
		/// Runs a query and returns its first result table; callers dispose of the table. sqlParas
		/// items must be IDataParameter objects, such as the SqlParameter values added by
		/// ReplaceParaValue.
		/// </summary>
		private DataTable GetDataTable(string sqlstr,ArrayList sqlParas=null)
		{
			// Without parameters, null is passed instead of an empty array.
			System.Data.DataSet ds=SYVIZA.DB.DAC.ExecuteDataset(ApplicationConfiguration.ConnectionString,System.Data.CommandType.Text,sqlstr,sqlParas==null?null:(IDataParameter[])sqlParas.ToArray(typeof(IDataParameter)));
			return ds.Tables[0];
		}

		/// <summary>
		/// Emits the four JavaScript hooks that the add and delete buttons call for one sub-table,
		/// filling them with the stored scripts of that tableid; when none are stored, the four are
		/// emitted with empty bodies.
		/// </summary>
		private string GetSubEvent(string tableid,string subodr)
		{
			string resultStr="";
			DataTable dt;
			string eventsql="select subaddbeforescript,subaddafterscript,subdelbeforescript,subdelafterscript from t_e_app_tableeventscript where tableid='"+tableid+"'";
			dt=GetDataTable(eventsql);
			
			// Only the first row is used; null columns leave that hook empty.
			if(dt.Rows.Count!=0) 
			{			
				resultStr=resultStr+" function "+subodr+"AddBefore(oTbody,oTable,iCount) \r\n";
				resultStr=resultStr+"{ //增加子表行前的事件 \r\n";
				if(ClsCommon.DbnullToString(dt.Rows[0][0])!="") resultStr=resultStr+dt.Rows[0][0].ToString();
				resultStr=resultStr+"  \r\n} \r\n";

				resultStr=resultStr+" function "+subodr+"AddAfter(oTbody,oTable,iCount) \r\n";
				resultStr=resultStr+"{ //增加子表行后的事件 \r\n";
				if(ClsCommon.DbnullToString(dt.Rows[0][1])!="") resultStr=resultStr+dt.Rows[0][1].ToString();
				resultStr=resultStr+"  \r\n} \r\n";


				resultStr=resultStr+" function "+subodr+"DelBefore(ctl,icount,app) \r\n";
				resultStr=resultStr+"{  //删除子表行前的事件 \r\n";
				if(ClsCommon.DbnullToString(dt.Rows[0][2])!="") resultStr=resultStr+dt.Rows[0][2].ToString();
				resultStr=resultStr+"  \r\n} \r\n";


				resultStr=resultStr+" function "+subodr+"DelAfter(ctl,icount,app) \r\n";
				resultStr=resultStr+"{ //删除子表行后的事件 \r\n";
				if(ClsCommon.DbnullToString(dt.Rows[0][3])!="") resultStr=resultStr+dt.Rows[0][3].ToString();
				resultStr=resultStr+"  \r\n} \r\n";

			}
			else
			{
				resultStr=resultStr+" function "+subodr+"AddBefore(oTbody,oTable,iCount) \r\n";
				resultStr=resultStr+"{ //增加子表行前的事件 \r\n";
				resultStr=resultStr+"  \r\n} \r\n";

				resultStr=resultStr+" function "+subodr+"AddAfter(oTbody,oTable,iCount) \r\n";
				resultStr=resultStr+"{ //增加子表行后的事件 \r\n";
				resultStr=resultStr+"  \r\n} \r\n";


				resultStr=resultStr+" function "+subodr+"DelBefore(ctl,icount,app) \r\n";
				resultStr=resultStr+"{  //删除子表行前的事件 \r\n";
				resultStr=resultStr+"  \r\n} \r\n";


				resultStr=resultStr+" function "+subodr+"DelAfter(ctl,icount,app) \r\n";
				resultStr=resultStr+"{ //删除子表行后的事件 \r\n";
				resultStr=resultStr+"  \r\n} \r\n";

			}
			
			if(dt!=null) dt.Dispose();
			return resultStr;
		}
		
		#region GetAutoStr
		/// <summary>
		/// Builds an auto-numbered text box. For a new entry it computes the next number; in edit
		/// mode it shows fielddata. Type 1 reads "prefix|element1|start|suffix|padflag" from
		/// fieldindispstyletxt and looks up the latest matching value by autoid. Types 2 and 3 use
		/// the column maximum plus one.
		/// </summary>
		private string GetAutoStr(DataRow dr,int fieldType,string cName,string eventStr,string dispStyleStr,string noDispStyleStr,string fielddata)
		{
			string[] indiss;
			string autostrh="",autostrv="",autostrend="";
			string dtab,ctail;
			short stepi;
			short dataFw=0;
			System.Data.DataTable dt=null;
			string strOut="";
			string strhtml="";

			// fielddata is null only for new entries, as GetDataHtml passes.
			if(fielddata==null)
			{
				// Split keeps empty elements, so "A||1||" still yields five positions.
				indiss=dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray());
				// Type 1 values are prefix + number + suffix, with date tags in the prefix and
				// suffix.
				if(fieldType==1)
				{
					autostrh=indiss.GetValue(0)==null?"":indiss.GetValue(0).ToString();
					autostrend=indiss.GetValue(3).ToString();

					string month,day;
					// Month and day are padded to two digits: 3 becomes "03", 11 stays "11".
					month=int.Parse(System.DateTime.Today.Month.ToString())<10?"0"+System.DateTime.Today.Month.ToString():System.DateTime.Today.Month.ToString();
					day=int.Parse(System.DateTime.Today.Day.ToString())<10?"0"+System.DateTime.Today.Day.ToString():System.DateTime.Today.Day.ToString();

					autostrh=autostrh.Replace("{年}",System.DateTime.Today.Year.ToString());
					autostrh=autostrh.Replace("{年2}",System.DateTime.Today.Year.ToString().Substring(2,2));
					autostrh=autostrh.Replace("{月}",month);
					autostrh=autostrh.Replace("{日}",day);

					autostrend=autostrend.Replace("{年}",System.DateTime.Today.Year.ToString());
					autostrend=autostrend.Replace("{年2}",System.DateTime.Today.Year.ToString().Substring(2,2));
					autostrend=autostrend.Replace("{月}",month);
					autostrend=autostrend.Replace("{日}",day);

					// The LIKE pattern prefix%suffix with order by autoid desc picks the most
					// recently inserted value of today's pattern, not the largest number.
					strhtml="select top 1 "+dr["fieldname"].ToString().Trim()+" from "+dr["tablename"].ToString();
					strhtml=strhtml+" where "+dr["fieldname"].ToString().Trim()+" like '"+autostrh+"%"+autostrend+"' order by autoid desc";
					dt=GetDataTable(strhtml);
					
					// No value yet: the series starts at element 2 (1 when blank), and padflag "1"
					// formats it through ClsCommon.AddZero with element 1.
					if(dt.Rows.Count==0)
					{
						if(indiss.GetValue(2).ToString().Trim()=="") stepi=1;
						else stepi=Convert.ToInt16(indiss.GetValue(2).ToString().Trim());
					
						// Without the pad flag the start number is inserted unformatted.
						if(indiss.GetValue(4).ToString()=="1")
							autostrv=autostrh+ClsCommon.AddZero(Convert.ToInt16(indiss.GetValue(1).ToString()),stepi)+autostrend;
						else
							autostrv=autostrh+Convert.ToString(stepi)+autostrend;	
				
					}
					else
					{
						// Existing value: the prefix and suffix are cut off and the rest is
						// parsed. For prefix "NO-", no suffix and latest "NO-0007", the rest is
						// "0007", which becomes 7, then 8, then AddZero(element 1, 8).
						dtab="";
						dtab=dt.Rows[0][0].ToString();
						// Cuts by length only, so the stored value must still start with the
						// current prefix text.
						if(autostrh!="") dtab=dtab.Substring(autostrh.Length,dtab.Length-autostrh.Length).Trim();
						if(autostrend!="") dtab=dtab.Substring(0,dtab.Length-autostrend.Length).Trim();
						// Convert.ToInt16 throws when the remaining text is not a number or
						// exceeds 32767.
						stepi=Convert.ToInt16(dtab);
						stepi=(short)(stepi+1);
						autostrv=autostrh+ClsCommon.AddZero(Convert.ToInt16(indiss.GetValue(1).ToString()),stepi)+autostrend;
					}
								
					// maxlength for type 1 is the column length.
					dataFw=Convert.ToInt16(dr["fieldlength"]);
				}
				else if(fieldType==2 || fieldType==3)
				{
					// isnull turns an empty table into 0.
					strhtml="select isnull(max("+dr["fieldname"].ToString().Trim()+"),0) from "+dr["tablename"].ToString();
					dt=GetDataTable(strhtml);
					// A maximum of 0 means no numbers yet, so the series starts at element 2;
					// otherwise it is max plus one, for example 41 becomes 42.
					if(dt.Rows.Count!=0)
						if(Convert.ToInt64(dt.Rows[0][0].ToString())==0)
							autostrv=indiss[2].ToString();	
						else
							autostrv=System.Convert.ToString(System.Convert.ToInt64(dt.Rows[0][0].ToString())+1);		

					// Integers allow 10 characters; numbers use the precision before the comma in
					// "precision,scale".
					if(fieldType==2)
						dataFw=10;
					else
						dataFw=Convert.ToInt16(dr["fieldlength"].ToString().Split(",".ToCharArray()).GetValue(0).ToString());
				}
			}
			else
			{
				// Edit mode only needs the maxlength; the value is the stored one.
				switch(fieldType)
				{
					case 1:
					{
						dataFw=Convert.ToInt16(dr["fieldlength"]);
						break;
					}
					case 2:
					{
						dataFw=10;
						break;
					}
					case 3:
					{
						dataFw=Convert.ToInt16(dr["fieldlength"].ToString().Split(",".ToCharArray()).GetValue(0).ToString());
						break;
					}
				}
				// Other field types reach this method with no value computed and get an empty box.
				autostrv=fielddata;
			}
			// The hint names the field, says it is auto-numbered, and states its maximum length.
			ctail=dr["fieldnamecn"].ToString()+"为系统自动生成的自动编号，该编号最大长度为"+dataFw;
			// Visible read-only fields get class 1 and readonly; visible editable fields get class
			// 0; hidden fields get the display:none style and no class.
			if (Convert.ToBoolean(dr["fieldindisp"]))
				if(Convert.ToBoolean(dr["fieldread"]))
					strOut=strOut+"<input class="+GetClassName(1)+" "+dispStyleStr+" readonly ";
				else
					strOut=strOut+"<input class="+GetClassName(0)+" "+dispStyleStr;
			else
				strOut=strOut+"<input  "+noDispStyleStr;
			
			// The maxlength follows dataFw.
			strOut=strOut+" maxlength="+dataFw+" type=text "+eventStr+ " title=\""+ctail+"\" ";
			strOut=strOut+"id="+cName+" name="+cName+" value=\""+autostrv+"\" >";

			return strOut;
		}
		#endregion
		
		#region GetDateStr
		/// <summary>
		/// Builds a date text box with a calendar button. The full style code selects a format
		/// string, whether the calendar shows time, and today's value in that format as the default
		/// for new entries. fielddata overrides the value when editing. A code missing from
		/// DateTags leaves the format and value empty.
		/// </summary>
		private string GetDateStr(string fInStyle,string tblN,DataRow dr,int fieldType,string cName,string eventStr,string dispStyleStr,string noDispStyleStr,string subTblStr,string fielddata)
		{
			// Maps each supported "001.." code to the case that sets its format.
			if(TagTables.DateTags==null)
			{
				Hashtable dateTag=new Hashtable(112, (float) 0.5);
				dateTag.Add("00100",0);
				dateTag.Add("00160",1);
				dateTag.Add("00101",2);
				dateTag.Add("00164",3);
				dateTag.Add("00110",4);
				dateTag.Add("00180",5);
				dateTag.Add("00111",6);
				dateTag.Add("00161",7);
				dateTag.Add("00162",8);
				dateTag.Add("00163",9);
				dateTag.Add("00165",10);
				dateTag.Add("00166",11);
				dateTag.Add("00167",12);
				dateTag.Add("00170",13);
				dateTag.Add("00171",14);
				dateTag.Add("00172",15);
				dateTag.Add("00173",16);
				dateTag.Add("00174",17);
				dateTag.Add("00175",18);
				dateTag.Add("00176",19);
				dateTag.Add("00177",20);
				dateTag.Add("00181",21);
				dateTag.Add("00182",22);
				dateTag.Add("00183",23);
				dateTag.Add("00184",24);
				dateTag.Add("00185",25);
				dateTag.Add("00186",26);
				dateTag.Add("00187",27);
				dateTag.Add("00190",28);
				dateTag.Add("00191",29);
				dateTag.Add("00192",30);
				dateTag.Add("00193",31);
				dateTag.Add("00194",32);
				dateTag.Add("00195",33);
				dateTag.Add("00196",34);
				dateTag.Add("00197",35);

				dateTag.Add("00120",36);
				dateTag.Add("00121",37);
				dateTag.Add("00122",38);
				dateTag.Add("00123",39);

				dateTag.Add("00130",40);
				dateTag.Add("00131",41);
				dateTag.Add("00132",42);
				dateTag.Add("00133",43);

				dateTag.Add("00140",44);
				dateTag.Add("00141",45);
				dateTag.Add("00142",46);
				dateTag.Add("00143",47);

				dateTag.Add("00150",48);
				dateTag.Add("00151",49);
				dateTag.Add("00152",50);
				dateTag.Add("00153",51);
				dateTag.Add("00154",52);
				dateTag.Add("00155",53);
				dateTag.Add("00156",54);
				dateTag.Add("00157",55);
				TagTables.DateTags=dateTag;
			}


			
			string autodate="";
			string autostrh="";
			string outps="";
			string noDispMsg="";
			string strOut="";
			// Several codes share a case; for example the first two entries both give the
			// "yyyy-m-d" format.
			if(TagTables.DateTags[fInStyle]!=null)
			switch((int)TagTables.DateTags[fInStyle])
			{
				case 0:
				case 1:
				{
					autostrh="yyyy-m-d";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yyyy")+"-"+ClsCommon.GetTodayStr("m")+"-"+ClsCommon.GetTodayStr("d");
					break;
				}
			
				case 2:
				case 3:
				{
					autostrh="yyyy-mm-dd";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yyyy")+"-"+ClsCommon.GetTodayStr("mm")+"-"+ClsCommon.GetTodayStr("dd");
					break;
				}
			
				case 4:
				case 5:
				{
					autostrh="yyyy-m-d-hh:mm:ss";
					outps="true";
					autodate=ClsCommon.GetTodayStr("yyyy")+"-"+ClsCommon.GetTodayStr("m")+"-"+ClsCommon.GetTodayStr("d")+ClsCommon.GetTodayStr("hh:mm:ss");
					break;
				}
			
				case 6:
				{
					autostrh="yyyy-mm-dd-hh:mm:ss";
					outps="true";
					autodate=ClsCommon.GetTodayStr("yyyy")+"-"+ClsCommon.GetTodayStr("mm")+"-"+ClsCommon.GetTodayStr("dd")+ClsCommon.GetTodayStr("hh:mm:ss");
					break;
				}
			
				case 7:
				{
					autostrh="yyyy/m/d";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yyyy")+"/"+ClsCommon.GetTodayStr("m")+"/"+ClsCommon.GetTodayStr("d");
					break;
				}
			
				case 8:
				{
					autostrh="yyyy.m.d";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yyyy")+"."+ClsCommon.GetTodayStr("m")+"."+ClsCommon.GetTodayStr("d");
					break;
				}
			
				case 9:
				{
					autostrh="yyyy年m月d日";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yyyy")+"年"+ClsCommon.GetTodayStr("m")+"月"+ClsCommon.GetTodayStr("d")+"日";
					break;
				}
			
				case 10:
				{
					autostrh="yyyy/mm/dd";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yyyy")+"/"+ClsCommon.GetTodayStr("mm")+"/"+ClsCommon.GetTodayStr("dd");
					break;
				}
			
				case 11:
				{
					autostrh="yyyy.mm.dd";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yyyy")+"."+ClsCommon.GetTodayStr("mm")+"."+ClsCommon.GetTodayStr("dd");
					break;
				}
			
				case 12:
				{
					autostrh="yyyy年mm月dd日";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yyyy")+"年"+ClsCommon.GetTodayStr("mm")+"月"+ClsCommon.GetTodayStr("dd")+"日";
					break;
				}
			
				case 13:
				{
					autostrh="yy-m-d";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yy")+"-"+ClsCommon.GetTodayStr("m")+"-"+ClsCommon.GetTodayStr("d");
					break;
				}
			
				case 14:
				{
					autostrh="yy/m/d";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yy")+"/"+ClsCommon.GetTodayStr("m")+"/"+ClsCommon.GetTodayStr("d");
					break;
				}
			
				case 15:
				{
					autostrh="yy.m.d";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yy")+"."+ClsCommon.GetTodayStr("m")+"."+ClsCommon.GetTodayStr("d");
					break;
				}
			
				case 16:
				{
					autostrh="yy年m月d日";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yy")+"年"+ClsCommon.GetTodayStr("m")+"月"+ClsCommon.GetTodayStr("d")+"日";
					break;
				}
			
				case 17:
				{
					autostrh="yy-mm-dd";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yy")+"-"+ClsCommon.GetTodayStr("mm")+"-"+ClsCommon.GetTodayStr("dd");
					break;
				}
			
				case 18:
				{
					autostrh="yy/mm/dd";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yy")+"/"+ClsCommon.GetTodayStr("mm")+"/"+ClsCommon.GetTodayStr("dd");
					break;
				}
			
				case 19:
				{
					autostrh="yy.mm.dd";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yy")+"."+ClsCommon.GetTodayStr("mm")+"."+ClsCommon.GetTodayStr("dd");
					break;
				}
			
				case 20:
				{
					autostrh="yy年mm月dd日";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yy")+"年"+ClsCommon.GetTodayStr("mm")+"月"+ClsCommon.GetTodayStr("dd")+"日";
					break;
				}
			
				case 21:
				{
					autostrh="yyyy/m/d-hh:mm:ss";
					outps="true";
					autodate=ClsCommon.GetTodayStr("yyyy")+"/"+ClsCommon.GetTodayStr("m")+"/"+ClsCommon.GetTodayStr("d")+ClsCommon.GetTodayStr("hh:mm:ss");
					break;
				}
			
				case 22:
				{
					autostrh="yyyy.m.d-hh:mm:ss";
					outps="true";
					autodate=ClsCommon.GetTodayStr("yyyy")+"."+ClsCommon.GetTodayStr("m")+"."+ClsCommon.GetTodayStr("d")+ClsCommon.GetTodayStr("hh:mm:ss");
					break;
				}
			
				case 23:
				{
					autostrh="yyyy-mm-dd-hh:mm:ss";
					outps="true";
					autodate=ClsCommon.GetTodayStr("yyyy")+"-"+ClsCommon.GetTodayStr("mm")+"-"+ClsCommon.GetTodayStr("dd")+ClsCommon.GetTodayStr("hh:mm:ss");
					break;
				}
			
				case 24:
				{
					autostrh="yyyy/mm/dd-hh:mm:ss";
					outps="true";
					autodate=ClsCommon.GetTodayStr("yyyy")+"/"+ClsCommon.GetTodayStr("mm")+"/"+ClsCommon.GetTodayStr("dd")+ClsCommon.GetTodayStr("hh:mm:ss");
					break;
				}
			
				case 25:
				{
					autostrh="yyyy.mm.dd-hh:mm:ss";
					outps="true";
					autodate=ClsCommon.GetTodayStr("yyyy")+"."+ClsCommon.GetTodayStr("mm")+"."+ClsCommon.GetTodayStr("dd")+ClsCommon.GetTodayStr("hh:mm:ss");
					break;
				}
			
				case 26:
				{
					autostrh="yyyy年m月d日-hh时mm分ss";
					outps="true";
					autodate=ClsCommon.GetTodayStr("yyyy")+"年"+ClsCommon.GetTodayStr("m")+"月"+ClsCommon.GetTodayStr("d")+"日"+ClsCommon.GetTodayStr("hh时mm分ss");
					break;
				}
			
				case 27:
				{
					autostrh="yyyy年mm月dd日-hh时mm分ss";
					outps="true";
					autodate=ClsCommon.GetTodayStr("yyyy")+"年"+ClsCommon.GetTodayStr("mm")+"月"+ClsCommon.GetTodayStr("dd")+"日"+ClsCommon.GetTodayStr("hh时mm分ss");
					break;
				}
			
				case 28:
				{
					autostrh="yy-m-d-hh:mm:ss";
					outps="true";
					autodate=ClsCommon.GetTodayStr("yy")+"-"+ClsCommon.GetTodayStr("m")+"-"+ClsCommon.GetTodayStr("d")+ClsCommon.GetTodayStr("hh:mm:ss");
					break;
				}
			
				case 29:
				{
					autostrh="yy/m/d-hh:mm:ss";
					outps="true";
					autodate=ClsCommon.GetTodayStr("yy")+"/"+ClsCommon.GetTodayStr("m")+"/"+ClsCommon.GetTodayStr("d")+ClsCommon.GetTodayStr("hh:mm:ss");
					break;
				}
			
				case 30:
				{
					autostrh="yy.m.d-hh:mm:ss";
					outps="true";
					autodate=ClsCommon.GetTodayStr("yy")+"."+ClsCommon.GetTodayStr("m")+"."+ClsCommon.GetTodayStr("d")+ClsCommon.GetTodayStr("hh:mm:ss");
					break;
				}
			
				case 31:
				{
					autostrh="yy-mm-dd-hh:mm:ss";
					outps="true";
					autodate=ClsCommon.GetTodayStr("yy")+"-"+ClsCommon.GetTodayStr("mm")+"-"+ClsCommon.GetTodayStr("dd")+ClsCommon.GetTodayStr("hh:mm:ss");
					break;
				}
			
				case 32:
				{
					autostrh="yy/mm/dd-hh:mm:ss";
					outps="true";
					autodate=ClsCommon.GetTodayStr("yy")+"/"+ClsCommon.GetTodayStr("mm")+"/"+ClsCommon.GetTodayStr("dd")+ClsCommon.GetTodayStr("hh:mm:ss");
					break;
				}
			
				case 33:
				{
					autostrh="yy.mm.dd-hh:mm:ss";
					outps="true";
					autodate=ClsCommon.GetTodayStr("yy")+"."+ClsCommon.GetTodayStr("mm")+"."+ClsCommon.GetTodayStr("dd")+ClsCommon.GetTodayStr("hh:mm:ss");
					break;
				}
			
				case 34:
				{
					autostrh="yy年m月d日-hh时mm分ss";
					outps="true";
					autodate=ClsCommon.GetTodayStr("yy")+"年"+ClsCommon.GetTodayStr("m")+"月"+ClsCommon.GetTodayStr("d")+"日"+ClsCommon.GetTodayStr("hh时mm分ss");
					break;
				}
			
				case 35:
				{
					autostrh="yy年mm月dd日-hh时mm分ss";
					outps="true";
					autodate=ClsCommon.GetTodayStr("yy")+"年"+ClsCommon.GetTodayStr("mm")+"月"+ClsCommon.GetTodayStr("dd")+"日"+ClsCommon.GetTodayStr("hh时mm分ss");
					break;
				}
			
				case 36:
				{
					autostrh="yyyy";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yyyy");
					break;
				}
			
				case 37:
				{
					// This code sets a format only for fieldType 1; other types keep an empty
					// format and value.
					if(fieldType==1)
					{
						autostrh="yy";
						outps="false";
						autodate=ClsCommon.GetTodayStr("yy");
					}
					break;
				}
			
				case 38:
				{
					autostrh="yyyy年";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yyyy")+"年";
					break;
				}
			
				case 39:
				{
					autostrh="yy年";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yy")+"年";
					break;
				}
			
				case 40:
				{
					autostrh="mm";
					outps="false";
					autodate=ClsCommon.GetTodayStr("mm");
					break;
				}
			
				case 41:
				{
					autostrh="m";
					outps="false";
					autodate=ClsCommon.GetTodayStr("m");
					break;
				}
			
				case 42:
				{
					autostrh="mm月";
					outps="false";
					autodate=ClsCommon.GetTodayStr("mm")+"月";
					break;
				}
			
				case 43:
				{
					autostrh="m月";
					outps="false";
					autodate=ClsCommon.GetTodayStr("m")+"月";
					break;
				}
			
				case 44:
				{
					autostrh="dd";
					outps="false";
					autodate=ClsCommon.GetTodayStr("dd");
					break;
				}
			
				case 45:
				{
					autostrh="d";
					outps="false";
					autodate=ClsCommon.GetTodayStr("d");
					break;
				}
			
				case 46:
				{
					autostrh="dd日";
					outps="false";
					autodate=ClsCommon.GetTodayStr("dd")+"日";
					break;
				}
			
				case 47:
				{
					autostrh="d日";
					outps="false";
					autodate=ClsCommon.GetTodayStr("d")+"日";
					break;
				}
			
				case 48:
				{
					autostrh="yyyy-m";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yyyy")+"-"+ClsCommon.GetTodayStr("m");
					break;
				}
			
				case 49:
				{
					autostrh="yyyy/m";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yyyy")+"/"+ClsCommon.GetTodayStr("m");
					break;
				}
			
				case 50:
				{
					autostrh="yyyy.m";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yyyy")+"."+ClsCommon.GetTodayStr("m");
					break;
				}
			
				case 51:
				{
					autostrh="yyyy年m月";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yyyy")+"年"+ClsCommon.GetTodayStr("m")+"月";
					break;
				}
			
				case 52:
				{
					autostrh="yy-m";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yy")+"-"+ClsCommon.GetTodayStr("m");
					break;
				}
			
				case 53:
				{
					autostrh="yy/m";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yy")+"/"+ClsCommon.GetTodayStr("m");
					break;
				}
			
				case 54:
				{
					autostrh="yy.m";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yy")+"."+ClsCommon.GetTodayStr("m");
					break;
				}
			
				case 55:
				{
					autostrh="yy年m月";
					outps="false";
					autodate=ClsCommon.GetTodayStr("yy")+"年"+ClsCommon.GetTodayStr("m")+"月";
					break;
				}
			}
			// In edit mode the stored text is used as is, without converting it to the format.
			if(fielddata!=null) autodate=fielddata;
				
			// The hint names the field and shows the expected format, for example yyyy-mm-dd.
			noDispMsg=dr["fieldnamecn"].ToString().Trim()+"只能输入如"+autostrh+"格式的日期字符串";
			// maxlength 23 is shared by every format.
			strOut=strOut+"<table width=100%><tr><td><input  maxlength=23 title=\""+noDispMsg+"\" ";
			if (Convert.ToBoolean(dr["fieldindisp"]))
				if(Convert.ToBoolean(dr["fieldread"]))
					strOut=strOut+"class="+GetClassName(3)+" "+dispStyleStr+" readonly ";
				else
					strOut=strOut+"class="+GetClassName(2)+" "+dispStyleStr+" ";
			else
				strOut=strOut+noDispStyleStr+" ";

			strOut=strOut+"type=text value=\""+autodate+"\" id="+cName+" name="+cName;
			strOut=strOut+eventStr+" ></td><td width=23>";

			// The calendar image is named like the control with "input" replaced by "imgdinput",
			// which lets MakeScript hide it.
			strOut=strOut+"<img name="+subTblStr+"imgdinput"+tblN+dr["fieldodr"].ToString()+" src='"+Page.Request.ApplicationPath+"/images/PlatForm/Button/Calendar5.gif' ";
			// The click sets the calendar's time display and its output format before opening it
			// on this control.
			strOut=strOut+" class=btnimg width=23 height=23 border=0 onclick=\"javascript:WebCalendar.timeShow="+outps;
			strOut=strOut+";calendar("+cName+");funYearSelect();funMonthSelect();WebCalendar.format='"+autostrh+"';\"></td></tr></table>";
			return strOut;
		}
		#endregion

		#region GetPwdStr
		/// <summary>
		/// Builds a password box whose maxlength and hint come from fieldlength; the default or
		/// stored value is HTML-encoded into the value attribute.
		/// </summary>
		private string GetPwdStr(DataRow dr,string cName,string eventStr,string dispStyleStr,string noDispStyleStr,string fielddata)
		{
			string outStr="";
			string noDispMsg="";
			// Same visibility and read-only choice as the other text boxes.
			if (Convert.ToBoolean(dr["fieldindisp"]))
				if(Convert.ToBoolean(dr["fieldread"]))
					outStr=outStr+"<input class="+GetClassName(1)+" "+dispStyleStr+" readonly ";
				else
					outStr=outStr+"<input class="+GetClassName(0)+" "+dispStyleStr;
			else
				outStr=outStr+"<input  "+noDispStyleStr;
			
			noDispMsg=dr["fieldnamecn"]+"的输入内容将被隐藏，最多输入"+dr["fieldlength"].ToString()+"个字符";

			// The hint names the field, says input is hidden, and gives the maximum length.
			outStr=outStr+" maxlength="+dr["fieldlength"].ToString()+" type=password "+eventStr+ 
				" title=\""+noDispMsg+"\" ";

			outStr=outStr+"id="+cName+" name="+cName+" value=\""+HttpUtility.HtmlEncode(fielddata)+"\" >";

			return outStr;
		}
		#endregion

		#region GetDropStr
		/// <summary>
		/// Builds a single or multiple select for the "01.." codes. Options come from a numeric
		/// range, a SQL query on a named table, the shared dictionary table, a comma list of
		/// "text|value" pairs, or a full SQL text with query-string parameters. A prompt option
		/// with an empty value is added first, and it is selected when no other option is.
		/// </summary>
		private string GetDropStr(string fInStyle,DataRow dr,string cName,string eventStr,string dispStyleStr,string noDispStyleStr,string fielddata,int dtype)
		{
			// Each pair of keys differs only in the third character, which decides single or
			// multiple select below; both share one option source.
			if(TagTables.DropTags==null)
			{
				Hashtable ins=new Hashtable(40, (float) 0.5);
				ins.Add("01000",0);
				ins.Add("01100",1);
				ins.Add("01001",2);
				ins.Add("01101",3);
				ins.Add("01002",4);
				ins.Add("01102",5);
				ins.Add("01003",6);
				ins.Add("01103",7);
				ins.Add("01004",8);
				ins.Add("01104",9);
				ins.Add("01005",10);
				ins.Add("01105",11);

				ins.Add("0101",12);
				ins.Add("0111",13);

				ins.Add("0102",14);
				ins.Add("0112",15);

				ins.Add("0103",16);
				ins.Add("0113",17);

				ins.Add("0104",18);
				ins.Add("0114",19);
				TagTables.DropTags=ins;
			}
			string outputStr="";
			string option="";
			string sql="";
			// Codes not in the table produce a select holding only the prompt option.
			if(TagTables.DropTags[fInStyle]!=null)
			switch((int)TagTables.DropTags[fInStyle])
			{
				case 0:
				case 1:
				{
					option=option+this.GetLoopOptionStr(Convert.ToInt16(dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray())[0]),Convert.ToInt16(dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray())[1]),dtype,fielddata);
					break;
				}
				case 2:
				case 3:
				{
					// GetLoopOptionStr stops before its end value, so 1 to 13 gives options 1 to
					// 12, and 1 to 32 gives 1 to 31.
					option=option+this.GetLoopOptionStr(1,13,dtype,fielddata);
					break;
				}
				case 4:
				case 5:
				{
					option=option+this.GetLoopOptionStr(1,32,dtype,fielddata);
					break;
				}
				case 6:
				case 7:
				{
					option=option+this.GetLoopOptionStr(Convert.ToInt16(dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray())[0]),Convert.ToInt16(dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray())[1]),dtype,fielddata);
					break;
				}
				case 8:
				case 9:
				case 10:
				case 11:
				{
					// Options 0 to 58, because the end value 59 is excluded.
					option=option+this.GetLoopOptionStr(0,59,dtype,fielddata);
					break;
				}
				case 12:
				case 13:
				{
					// The style text is "table|valueColumn|textColumn|orderColumn"; the value
					// column comes first, because the option builder reads column 0 as the value
					// and column 1 as the text.
					sql=sql+"select "+dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray())[1];
					sql=sql+","+dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray())[2];
					sql=sql+" from "+dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray())[0];
					sql=sql+" order by  "+dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray())[3];

					// The query text may contain keys from the DropValueSqlPara parameter; they
					// become SQL parameters.
					ArrayList sqlParas=new ArrayList();
					sql=this.ReplaceParaValue(this.GetParaValue("DropValueSqlPara").ToString(),sql,sqlParas);

					option=option+this.GetLoopOptionStr(sql,dtype,fielddata,sqlParas);
					break;
				}
				case 14:
				case 15:
				{					
					// Dictionary entries are read from t_e_app_dictionary by tblname and ordered
					// by OdrId.
					sql=sql+"select "+dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray())[1];
					sql=sql+","+dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray())[2];
					sql=sql+" from t_e_app_dictionary where tblname='"+dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray())[0];
					sql=sql+"' order by  OdrId";
					option=option+this.GetLoopOptionStr(sql,dtype,fielddata);
					break;
				}
				case 16:
				case 17:
				{
					// Entries are "text|value", separated by commas.
					option=option+this.GetLoopOptionStr(dr["fieldindispstyletxt"].ToString().Split(",".ToCharArray()),dtype,fielddata);
					break;
				}
				case 18:
				case 19:
				{
					// The style text is the complete query, with the same parameter substitution.
					ArrayList sqlParas=new ArrayList();
					option=option+this.GetLoopOptionStr(this.ReplaceParaValue(this.GetParaValue("DropValueSqlPara").ToString(),dr["fieldindispstyletxt"].ToString(),sqlParas),dtype,fielddata,sqlParas);
					break;
				}
			}
			// A simple substring test: any option containing "selected" counts as a selection.
			if(option.IndexOf("selected")!=-1)
				option="<option value=\"\">请选择"+dr["fieldnamecn"].ToString()+"</option>"+option;
			else
				option="<option selected value=\"\">请选择"+dr["fieldnamecn"].ToString()+"</option>"+option;
				
			// Codes whose first three characters are "010" give a single select; all others get
			// multiple=true.
			if(fInStyle.Substring(0,3)=="010")
				outputStr=outputStr+"<select ";
			else
				outputStr=outputStr+"<select multiple=true";

			outputStr=outputStr+" id="+cName+" name="+cName;
			
			outputStr=outputStr+" "+eventStr;

			// Visible single selects use class 8 and multiple selects class 9; hidden ones get
			// only the display:none style.
			if (Convert.ToBoolean(dr["fieldindisp"]))
				if(fInStyle.Substring(0,3)=="010")
					outputStr=outputStr+" class="+GetClassName(8)+" "+dispStyleStr;
				else
					outputStr=outputStr+" class="+GetClassName(9)+" "+dispStyleStr;
			else
				outputStr=outputStr+" "+noDispStyleStr;

			outputStr=outputStr+">"+option+"</select>";

			return outputStr;
		}
		#endregion

		#region GetOutPageStr
		/// <summary>
		/// Builds a text box with a "..." button that opens a picker page through openpage. The
		/// style text is split on "|": element 0 is a URL, SQL text or SQL id; element 1 a comma
		/// list of this table's fields that receive the picked values; element 2 and element 3 hold
		/// settings that depend on the code. Fields not marked for display get the same controls
		/// inside a hidden table, with no URL.
		/// </summary>
		private string GetOutPageStr(string tblN,string fInStyle,DataRow dr,string cName,string eventStr,string dispStyleStr,string noDispStyleStr,string subTblStr,string fielddata)
		{
			string outputStr="";
			string pageUrl="";
			string cList="";
			string strhtml="";
			string noDispMsg="";
			string[] sqlarr;
			System.Data.DataTable dt=null;
			string fieldList;
			// The URL and return-field list are built only for visible fields.
			if(Convert.ToBoolean(dr["fieldindisp"]))
			{
				sqlarr=dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray());

				pageUrl=Page.Request.ApplicationPath+"/systemasp/AppSys/ExecApp/outpage/";
				switch(fInStyle)
				{
					case "030":
					{
						// Code "030" uses element 0 as the whole URL, after OutPagePara
						// substitution.
						pageUrl=ReplaceParaValue(this.GetParaValue("OutPagePara").ToString(),sqlarr[0]);
						break;
					}
					case "031":
					case "034":
					{
						if(fInStyle=="031")
							pageUrl=pageUrl+"outlist.aspx";
						else
							pageUrl=pageUrl+"outtree.aspx";

						// Element 0 is passed as sqlstr when it contains "select" or "exec"
						// (case-insensitive here), otherwise as sqlid.
						if(sqlarr[0].ToLower().IndexOf("select")!=-1 || sqlarr[0].ToLower().IndexOf("exec")!=-1) 
							pageUrl=pageUrl+"?sqlstr="+ReplaceParaValue(this.GetParaValue("OutPagePara").ToString(),sqlarr[0]);
						else 
							pageUrl=pageUrl+"?sqlid="+sqlarr[0];

						// The tree page also gets a selection method from element 2.
						if(fInStyle=="034") pageUrl=pageUrl+"&selmethod="+sqlarr[2].ToString();
						break;
					}
					case "032":
					{
						pageUrl=pageUrl+"outlistandquery.aspx";
						if(sqlarr[0].IndexOf("select")!=-1 || sqlarr[0].IndexOf("exec")!=-1) 
							pageUrl=pageUrl+"?sqlstr="+ReplaceParaValue(this.GetParaValue("OutPagePara").ToString(),sqlarr[0]);
						else 
							pageUrl=pageUrl+"?sqlid="+sqlarr[0];

						// The list-and-query page gets its query fields from element 3, with
						// commas turned into "|".
						pageUrl=pageUrl+"&queryfield="+sqlarr[3].Replace(",","|");
						break;
					}
					case "033":
					{
						// The user picker gets only a selection method from element 0.
						pageUrl=pageUrl+"outseluser.aspx";
						pageUrl=pageUrl+"?selmethod="+sqlarr[0].ToString();
						break;
					}
				}

				// Field names are mapped to control names. For form 0 with fields name (fieldodr
				// 2) and code (fieldodr 3), "name,code" becomes "input02,input03,".
				if(sqlarr.Length>1)
				{
					fieldList="";
					strhtml="select fieldodr,fieldname from t_e_app_fieldinfo where tablename='"+dr["tablename"]+"' order by fieldodr";
					dt=GetDataTable(strhtml);
					fieldList=sqlarr[1].ToString()+",";
					// A trailing comma is added so each name is matched with its delimiter.
					for(int x=0;x<dt.Rows.Count;x++)
						fieldList=fieldList.Replace(dt.Rows[x][1].ToString()+",",subTblStr+"input"+tblN+dt.Rows[x][0].ToString()+",");
					cList=fieldList;
				}
				
				if(cList!="")
				{
					// Removes the trailing comma added for matching.
					cList=cList.Substring(0,cList.Length-1);
					// List and list-and-query pickers also get element 2 in front of the control
					// list.
					if(fInStyle=="031" || fInStyle=="032") cList=sqlarr[2].ToString()+"|"+cList;
					if (pageUrl.IndexOf("?")!=-1)
						pageUrl=pageUrl+"&cid="+cList;
					else
						pageUrl=pageUrl+"?cid="+cList;
				}

				outputStr=outputStr+"<table width=100%>";
			}
			else
				outputStr=outputStr+"<table width=100% style=display:none>";

			// The text box itself is always rendered so its value is posted, even for hidden
			// fields.
			outputStr=outputStr+"<tr><td width=95%><input  type=text id="+cName+" name="+cName;

			if(Convert.ToBoolean(dr["fieldread"]))
				outputStr=outputStr+" class="+this.GetClassName(5)+" "+dispStyleStr+" readonly ";
			else
				outputStr=outputStr+" class="+this.GetClassName(4)+" "+dispStyleStr;

			noDispMsg="请点击按钮选择"+dr["fieldnamecn"];	

			outputStr=outputStr+" "+eventStr+ " title=\""+noDispMsg+"\" ";
			
			outputStr=outputStr+" value=\""+HttpUtility.HtmlEncode(fielddata)+"\"";
			outputStr=outputStr+" ></td><td><input type=button name="+subTblStr+"btninput"+tblN+dr["fieldodr"].ToString()+" id="+subTblStr+"btninput"+tblN+dr["fieldodr"]+"";
			outputStr=outputStr+" style=\"width:30px;cursor:hand\" value=\"...\" ";
			// Single quotes in the URL become [QUOTES] so they cannot end the quoted argument of
			// openpage.
			outputStr=outputStr+"onclick=\"javascript:openpage('"+pageUrl.Replace("'","[QUOTES]")+"');\"></td></tr></table>";
			return outputStr;
		}
		#endregion

		#region GetRadioChkboxStr
		/// <summary>
		/// Builds a table row of radio buttons ("05..") or checkboxes ("06.."). Choices come from
		/// the dictionary table, a comma list of "text|value" pairs, a named table, or a full SQL
		/// text with the RadioValueSqlPara or CheckboxValueSqlPara parameters. Every choice shares
		/// the control name, so the group posts under one name.
		/// </summary>
		private string GetRadioChkboxStr(string fInStyle,DataRow dr,string cName,string eventStr,string dispStyleStr,string fielddata,int dtype)
		{
			string outputStr="";
			string strsql="";
			// Hidden fields still render the choices, inside a display:none table.
			if(Convert.ToBoolean(dr["fieldindisp"]))
				outputStr="<table "+dispStyleStr+">";
			else
				outputStr="<table style=display:none>";

			// Codes other than these eight give an empty table.
			switch(fInStyle)
			{
				case "050":
				case "060":
				{
					strsql=strsql+"select "+dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray())[1];
					strsql=strsql+","+dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray())[2];
					strsql=strsql+" from t_e_app_dictionary where tblname='"+dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray())[0];
					strsql=strsql+"' order by  "+dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray())[3];

					outputStr=outputStr+this.GetLoopRCStr(strsql,dtype,fielddata,cName,fInStyle.Substring(0,2),eventStr);
					break;
				}
				case "051":
				case "061":
				{
					// List entries are "text|value", separated by commas.
					outputStr=outputStr+this.GetLoopRCStr(dr["fieldindispstyletxt"].ToString().Split(",".ToCharArray()),dtype,fielddata,cName,fInStyle.Substring(0,2),eventStr);
					break;
				}
				case "052":
				case "062":
				{
					strsql=strsql+"select "+dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray())[1];
					strsql=strsql+","+dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray())[2];
					strsql=strsql+" from "+dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray())[0];
					strsql=strsql+" order by  "+dr["fieldindispstyletxt"].ToString().Split("|".ToCharArray())[3];

					outputStr=outputStr+this.GetLoopRCStr(strsql,dtype,fielddata,cName,fInStyle.Substring(0,2),eventStr);
					break;
				}
				case "053":
				case "063":
				{
					ArrayList sqlParas=new ArrayList();
					// The parameter name depends on the kind: radio codes read RadioValueSqlPara,
					// checkbox codes read CheckboxValueSqlPara.
					if(fInStyle=="053")
						outputStr=outputStr+this.GetLoopRCStr(this.ReplaceParaValue(this.GetParaValue("RadioValueSqlPara").ToString(),dr["fieldindispstyletxt"].ToString(),sqlParas),dtype,fielddata,cName,fInStyle.Substring(0,2),eventStr,sqlParas);
					else
						outputStr=outputStr+this.GetLoopRCStr(this.ReplaceParaValue(this.GetParaValue("CheckboxValueSqlPara").ToString(),dr["fieldindispstyletxt"].ToString(),sqlParas),dtype,fielddata,cName,fInStyle.Substring(0,2),eventStr,sqlParas);
					break;
				}
			}
			
			outputStr=outputStr+"</table>";

			return outputStr;
		}
		#endregion

		#region GetMultiTxtStr
		/// <summary>
		/// Code "020" gives a plain textarea whose row count is the style text. Every other "02.."
		/// code gives an HTML editor in an iframe named frmeditor, plus a textarea carrying the
		/// value. The textarea is hidden for editable fields and shown read-only for read-only
		/// ones. Two scripts move the text between the editor and the textarea.
		/// </summary>
		private string GetMultiTxtStr(string fInStyle,DataRow dr,string cName,string eventStr,string dispStyleStr,string noDispStyleStr,string fielddata)
		{
			string outputStr="";
			// In this branch fieldindispstyletxt must be a number, since it is written as the rows
			// attribute.
			if(fInStyle=="020")
			{
				if(Convert.ToBoolean(dr["fieldindisp"]))
					if(Convert.ToBoolean(dr["fieldread"]))
						outputStr=outputStr+"<textarea class="+GetClassName(7)+" "+dispStyleStr+" readonly ";
					else
						outputStr=outputStr+"<textarea class="+GetClassName(6)+" "+dispStyleStr;
				else
					outputStr=outputStr+"<textarea  "+noDispStyleStr;
				
				outputStr=outputStr+" name="+cName+" id="+cName;
				outputStr=outputStr+" title="+"请输入"+dr["fieldnamecn"].ToString()+" ";
				outputStr=outputStr+eventStr+" rows="+dr["fieldindispstyletxt"].ToString()+">"+HttpUtility.HtmlEncode(fielddata)+"</textarea>";
			}
			else
			{
				if(Convert.ToBoolean(dr["fieldindisp"]))
					if(Convert.ToBoolean(dr["fieldread"]))
					{
						// Read-only fields load the editor frame with the hidden style and show
						// the value in a read-only textarea.
						outputStr=outputStr+"<iframe id=frmeditor name=frmeditor src=\""+Page.Request.ApplicationPath+"/systemasp/common/htmleditor/htmleditor.aspx\"";
						outputStr=outputStr+" frameBorder=no "+noDispStyleStr+" ></iframe>";
						outputStr=outputStr+"<textarea class="+GetClassName(7)+" "+dispStyleStr+" title=请输入"+dr["fieldnamecn"].ToString();
						outputStr=outputStr+" readonly ";
					}
					else
					{
						outputStr=outputStr+"<iframe id=frmeditor name=frmeditor src=\""+Page.Request.ApplicationPath+"/systemasp/common/htmleditor/htmleditor.aspx\"";
						outputStr=outputStr+" class=htmliframe frameBorder=no "+dispStyleStr+" title=\"请用编辑器编辑\""+dr["fieldnamecn"].ToString()+"></iframe>";
						outputStr=outputStr+"<textarea "+noDispStyleStr;
					}
				else
				    outputStr=outputStr+"<textarea  "+noDispStyleStr;
				
				outputStr=outputStr+" rows=3 name="+cName+" id="+cName;

				outputStr=outputStr+">"+HttpUtility.HtmlEncode(fielddata)+"</textarea> \r\n";

				// loadfrm copies the textarea value into the editor's WBTB_Composition frame.
				outputStr=outputStr+"<script language=javascript> \r\n";
				outputStr=outputStr+"function loadfrm() \r\n";
				outputStr=outputStr+"{ document.frames(\"frmeditor\").document.frames(\"WBTB_Composition\").document.body.innerHTML=document.all.item(\""+cName+"\").value;} \r\n";
				outputStr=outputStr+"</script> \r\n <script language=vbscript> \r\n";
				// chkform copies the editor HTML back, doubling single quotes and escaping < and
				// >; ConvertHtml reverses the angle brackets when the record is edited again.
				outputStr=outputStr+"function chkform \r\n";
				outputStr=outputStr+"strcon=document.frames(\"frmeditor\").document.frames(\"WBTB_Composition\").document.body.innerHTML \r\n";
				outputStr=outputStr+"strcon=replace(strcon,\"'\",\"''\",1,-1) \r\n";
				outputStr=outputStr+"strcon=replace(strcon,\"<\",\"&lt;\",1,-1) \r\n";
				outputStr=outputStr+"strcon=replace(strcon,\">\",\"&gt;\",1,-1) \r\n";
				outputStr=outputStr+"document.all.item(\""+cName+"\").value=strcon \r\n";
				outputStr=outputStr+"end function \r\n </script> \r\n";
			}
			return outputStr;
		}
		#endregion

		#region GetFileStr
		/// <summary>
		/// Builds a file upload input. When editing a visible field that has a record row, it adds
		/// a preview of the current file, the same way EditHtml does for read-only files. The link
		/// uses a URL-encoded query.
		/// </summary>
		private string GetFileStr(DataRow dr,int fieldType,string cName,string eventStr,string dispStyleStr,string noDispStyleStr,DataRow drdata)
		{
			string outputStr="";
			outputStr="";
			if(Convert.ToBoolean(dr["fieldindisp"]))
				outputStr=outputStr+"<input class="+GetClassName(10)+" "+dispStyleStr;
			else
				outputStr=outputStr+"<input  "+noDispStyleStr;

			outputStr=outputStr+" type=file name="+cName+" id="+cName;
			outputStr=outputStr+" title=请点击\"浏览\"按钮上传"+dr["fieldnamecn"].ToString()+" ";
			outputStr=outputStr+eventStr+">";

			// Hidden fields and new entries get only the bare file input.
			if(drdata!=null && Convert.ToBoolean(dr["fieldindisp"]))
			{
				string filenamestr="";
				string filepath="";
				string filepara="";
				string filename="";

				filename=HttpUtility.HtmlEncode(drdata[dr["fieldname"].ToString()+"_filename"].ToString());
				// The extension is the text after the last dot of the encoded file name.
				filenamestr=filename.Substring(filename.LastIndexOf(".")+1,filename.Length-filename.LastIndexOf(".")-1);
				if(fieldType==5) 
				{
					filepath=drdata[dr["fieldname"].ToString()].ToString();
					filepara=Page.Request.ApplicationPath+"/attachmentFile/"+filepath;
				}
				else
				{ 
					filepath=drdata[dr["fieldname"].ToString()+"_filename"].ToString();
					// The query is URL-encoded here, so it can be passed as a query-string value.
					filepara=Page.Request.ApplicationPath+"/systemasp/AppSys/ExecApp/query/showattach.aspx?autoid="
						+HttpUtility.UrlEncode("select * from "+dr["tablename"].ToString()+" where autoid="+drdata["autoid"].ToString());
					filepara=filepara+"&fdname="+dr["fieldname"].ToString();
				}
				if
					(filenamestr.ToLower()=="bmp" || filenamestr.ToLower()=="gif" || filenamestr.ToLower()=="jpg"
					 || filenamestr.ToLower()=="jpeg" || filenamestr.ToLower()=="png") outputStr="<table width=100%><tr><td width=60%>"+outputStr+"<td><img title=\""+filename+"\" width=100 height=50 src='"+filepara+"'></td></tr></table>";
				else 
					outputStr="<table width=100%><tr><td width=60%>"+outputStr+"<td>[现有文件：<a href='"+filepara+"' target=_blank>"+filename+"</a>]</td></tr></table>";
			}
			return outputStr;
		}
		#endregion

		#region GetDefaultTxtStr
		/// <summary>
		/// Builds a plain text box whose maxlength and hint follow fType: 1 uses fieldlength, 2
		/// allows 10 characters, 3 uses the precision from "precision,scale" and states both parts,
		/// and 8 allows 36 characters for a GUID.
		/// </summary>
		private string GetDefaultTxtStr(DataRow dr,int fType,string cName,string eventStr,string dispStyleStr,string noDispStyleStr,string fielddata)
		{
			string outputStr="";
			if(Convert.ToBoolean(dr["fieldindisp"]))
				if(Convert.ToBoolean(dr["fieldread"]))
					outputStr=outputStr+"<input class="+GetClassName(1)+" "+dispStyleStr+" readonly ";
				else
					outputStr=outputStr+"<input class="+GetClassName(0)+" "+dispStyleStr;
			else
				outputStr=outputStr+"<input  "+noDispStyleStr;

			outputStr=outputStr+" type=text name="+cName+" id="+cName;
			// Other types get no maxlength or hint.
			if(fType==1)
				outputStr=outputStr+" maxlength="+dr["fieldlength"].ToString()+" title="+dr["fieldnamecn"].ToString()+"最多输入"+Convert.ToInt16(dr["fieldlength"])+"个字符 ";
			else if(fType==2)
				outputStr=outputStr+" maxlength=10"+" title="+dr["fieldnamecn"].ToString()+"必须输入整数 ";
			else if(fType==3)
			{				
				outputStr=outputStr+" maxlength="+dr["fieldlength"].ToString().Split(",".ToCharArray())[0]+" title=\""+dr["fieldnamecn"].ToString();						
				outputStr=outputStr+"必须输入数值，数值长度为"+dr["fieldlength"].ToString().Split(",".ToCharArray())[0];	
				outputStr=outputStr+"位,小数点位数为"+dr["fieldlength"].ToString().Split(",".ToCharArray())[1]+"位\"";	
			}
			else if(fType==8)
				outputStr=outputStr+" maxlength=36"+" title="+dr["fieldnamecn"].ToString()+"必须输入guid字符,格式为xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx，其中每个x是0-9或a-f范围内的一个十六进制的数字";

			// The value is HTML-encoded, so quotes in stored text cannot end the attribute.
			outputStr=outputStr+eventStr+" value=\""+HttpUtility.HtmlEncode(fielddata)+"\">";
			return outputStr;
		}
		#endregion

		#region GetDefaultDateStr
		/// <summary>
		/// Fallback date box for fieldtype 4, with a fixed yyyy-mm-dd format, maxlength 10, a
		/// calendar without time, and the default or stored value.
		/// </summary>
		private string GetDefaultDateStr(string tblN,DataRow dr,string cName,string eventStr,string dispStyleStr,string noDispStyleStr,string subTblStr,string fielddata)
		{
			string outputStr="";
			outputStr=outputStr+"<table width=100%><tr><td><input  maxlength=10 title=\""+dr["fieldnamecn"].ToString().Trim();
			outputStr=outputStr+"只能输入如yyyy-mm-dd格式的日期字符串\" ";
			if (Convert.ToBoolean(dr["fieldindisp"]))
				if(Convert.ToBoolean(dr["fieldread"]))
					outputStr=outputStr+"class="+GetClassName(3)+" "+dispStyleStr+" readonly ";
				else
					outputStr=outputStr+"class="+GetClassName(2)+" "+dispStyleStr+" ";
			else
				outputStr=outputStr+noDispStyleStr+" ";

			outputStr=outputStr+"type=text value=\""+HttpUtility.HtmlEncode(fielddata)+"\" id="+cName+" name="+cName;
			outputStr=outputStr+eventStr+" ></td><td width=23>";

			// The calendar image uses the same imgdinput naming as GetDateStr, so MakeScript can
			// hide it.
			outputStr=outputStr+"<img name="+subTblStr+"imgdinput"+tblN+dr["fieldodr"].ToString()+" src='"+Page.Request.ApplicationPath+"/images/PlatForm/Button/Calendar5.gif' ";

			outputStr=outputStr+" class=btnimg width=23 height=23 border=0 onclick=\"javascript:WebCalendar.timeShow=false";
			outputStr=outputStr+";calendar("+cName+");funYearSelect();funMonthSelect();WebCalendar.format='yyyy-mm-dd';\"></td></tr></table>";
			
			return outputStr;
		}
		#endregion

		#region GetDefaultMultiTxtStr

		/// <summary>
		/// Fallback 10-row textarea for fieldtype 7, using the same class choice as
		/// GetMultiTxtStr's plain case.
		/// </summary>
		private string GetDefaultMultiTxtStr(DataRow dr,string cName,string eventStr,string dispStyleStr,string noDispStyleStr,string fielddata)
		{
			string outputStr="";
			if(Convert.ToBoolean(dr["fieldindisp"]))
				if(Convert.ToBoolean(dr["fieldread"]))
					outputStr=outputStr+"<textarea class="+GetClassName(7)+" "+dispStyleStr+" readonly ";
				else
					outputStr=outputStr+"<textarea class="+GetClassName(6)+" "+dispStyleStr;
			else
				outputStr=outputStr+"<textarea  "+noDispStyleStr;

			outputStr=outputStr+" rows=10 name="+cName+" id="+cName;
			outputStr=outputStr+" title=\"请输入"+dr["fieldnamecn"].ToString()+"\" ";

			outputStr=outputStr+eventStr+">"+HttpUtility.HtmlEncode(fielddata)+"</textarea>";
			return outputStr;
		}
		#endregion

		#region GetClassName
		/// <summary>
		/// Maps a number to a CSS class name; numbers outside 0 to 11 give "", which leaves the
		/// class attribute empty.
		/// </summary>
		private string GetClassName(short ctype)
		{
			string returnStr="";
			switch(ctype)
			{
				case 0:
				{
					returnStr="TextBoxInChar";
					break;
				}
				case 1:
				{
					returnStr="TextBoxInCharRead";
					break;
				}
				case 2:
				{
					returnStr="TextBoxInDate";
					break;
				}
				case 3:
				{
					returnStr="TextBoxInDateRead";
					break;
				}
				case 4:
				{
					returnStr="TextBoxInOutPage";
					break;
				}
				case 5:
				{
					returnStr="TextBoxInOutPageRead";
					break;
				}
				case 6:
				{
					returnStr="DropDownIn";
					break;
				}
				case 7:
				{
					returnStr="DropDownInMulti";
					break;
				}
				case 8:
				{
					returnStr="TextBoxFile";
					break;
				}
				case 9:
				{
					returnStr="Radio";
					break;
				}
				case 10:
				{
					returnStr="CheckBox";
					break;
				}
				case 11:
				{
					returnStr="btn";
					break;
				}
			}
			return returnStr;
		}
		#endregion

		/// <summary>
		/// Builds a style attribute from width and height, adding display:none when isdisp is
		/// false. Values are inserted without a unit: ("200px","",true) gives style="width:200px",
		/// ("200","30",false) gives style="width:200;height:30;display:none", and ("","",true)
		/// gives "".
		/// </summary>
		private string GetStyleStr(string width,string height,bool isdisp)
		{
			string tempdispstyle="";

			// When a width is set, every combination ends with the closing quote of the attribute.
			if(width!="")
			{
				width="style=\"width:"+width;
				if(height!="" && isdisp==false)
					tempdispstyle=width+";height:"+height+";display:none\"";
				else if(height=="" && isdisp==false)
					tempdispstyle=width+";display:none\"";
				else if(height!="" && isdisp!=false)
					tempdispstyle=width+";height:"+height+"\"";
				else if(height=="")
					if(isdisp) tempdispstyle=width+"\"";
			}
			else
			{
				// Without a width, the attribute starts with height or display.
				if(height!="" && isdisp==false)
					tempdispstyle="style=\"height:"+height+";display:none\"";
				else if(height=="" && isdisp==false)
					tempdispstyle="style=\"display:none\"";
				else if(height!="" && isdisp!=false)
					tempdispstyle="style=\"height:"+height+"\"";
				else if(height=="")
					if(isdisp) tempdispstyle="";
			}

			return tempdispstyle;
		}

		/// <summary>
		/// Resolves a default value by type, as listed in GetDataHtml: literal text, date parts,
		/// session user details, client address, a SQL expression or query, or a session value
		/// named by dvalue. Unknown types give "". A missing session entry throws a
		/// NullReferenceException, which the caller's catch reports.
		/// </summary>
		private string GetDefaultValue(int dtype,string dvalue)
		{
			string tempdvalue="";
			string tempsql="";
			switch(dtype)
			{
				case 0:
				{
					tempdvalue=dvalue;
					break;
				}
				case 1:
				{
					//获取当前日期
					tempdvalue=ClsCommon.GetTodayStr("yyyy")+"-"+ClsCommon.GetTodayStr("mm")+"-"+ClsCommon.GetTodayStr("dd");
					break;
				}
				case 2:
				{
					tempdvalue=Page.Session["employeename"].ToString();
					break;
				}
				case 3:
				{
					tempdvalue=Page.Session["username"].ToString();
					break;
				}
				case 4:
				{
					tempdvalue=Page.Session["deptname"].ToString();
					break;
				}
				case 5:
				{
					// Looks up gwname for the session user; the user name is quoted with doubled
					// single quotes.
					tempsql="select gwname from username where username='"+Page.Session["username"].ToString().Replace("'","''")+"'";
					tempdvalue=SYVIZA.DB.DAC.ExecuteScalar(ApplicationConfiguration.ConnectionString,System.Data.CommandType.Text,tempsql).ToString();
					break;
				}
				case 6:
				{
					tempdvalue=Page.Session["EmployeeID"].ToString();
					break;
				}
				case 7:
				{
					// The client address as ASP.NET reports it for the request.
					tempdvalue=Page.Request.UserHostAddress.ToString();
					break;
				}
				case 8:
				{
					// dvalue is an expression wrapped in "select ", with DValueFuncPara keys
					// turned into parameters; a failure puts a fixed error message in the field
					// instead of throwing.
					ArrayList sqlParas=new ArrayList();
					tempsql="select "+ReplaceParaValue(this.GetParaValue("DValueFuncPara").ToString(),dvalue,sqlParas);
					try
					{
						tempdvalue=SYVIZA.DB.DAC.ExecuteScalar(ApplicationConfiguration.ConnectionString,System.Data.CommandType.Text,tempsql,(IDataParameter[])sqlParas.ToArray(typeof(IDataParameter))).ToString();
					}
					catch
					{
						tempdvalue="自定义函数值生成错误，请确定函数的正确性！";
					}
					break;
				}
				case 9:
				{
					// dvalue is a complete query with DValueSqlPara keys as parameters; a failure
					// gives "".
					ArrayList sqlParas=new ArrayList();
					tempsql=ReplaceParaValue(this.GetParaValue("DValueSqlPara").ToString(),dvalue,sqlParas);
					try
					{
						tempdvalue=SYVIZA.DB.DAC.ExecuteScalar(ApplicationConfiguration.ConnectionString,System.Data.CommandType.Text,tempsql,(IDataParameter[])sqlParas.ToArray(typeof(IDataParameter))).ToString();
					}
					catch
					{
						tempdvalue="";
					}
					break;
				}
				case 10:
				{
					tempdvalue=ClsCommon.GetTodayStr("yyyy");
					break;
				}
				case 11:
				{
					tempdvalue=ClsCommon.GetTodayStr("mm");
					break;
				}
				case 12:
				{
					tempdvalue=ClsCommon.GetTodayStr("dd");
					break;
				}
				case 13:
				{
					tempdvalue=Page.Session["deptcode"].ToString();
					break;
				}
				case 14:
				{
					tempdvalue=ClsCommon.GetTodayStr("yyyy")+"-"+ClsCommon.GetTodayStr("mm")+"-"+ClsCommon.GetTodayStr("dd")+ClsCommon.GetTodayStr("hh:mm:ss");
					break;
				}
				case 15:
				{
					// dvalue names the session key; for example a dvalue of "deptID" returns
					// Session["deptID"].
					tempdvalue=Page.Session[dvalue].ToString();
					break;
				}
			}

			return tempdvalue;
		}
		
		#region GetLoopOptionStr(int,int,string)
		/// <summary>
		/// Emits numeric options from startvalue up to endvalue minus one, marking selected the one
		/// whose text equals the resolved default. With type 0 and value "5", option 5 is selected;
		/// "05" matches nothing.
		/// </summary>
		private string GetLoopOptionStr(int startvalue,int endvalue,int dtype,string dvalue)
		{
			string outputStr="";
			string tempdvalue="";
			tempdvalue=GetDefaultValue(dtype,dvalue);

			// An endvalue not greater than startvalue gives no options.
			for(int i=startvalue;i<endvalue;i++)
			{
				if(tempdvalue==i.ToString())
					outputStr=outputStr+"<option selected ";
				else
					outputStr=outputStr+"<option ";
				outputStr=outputStr+"value="+i.ToString()+">"+i.ToString()+"</option>";
			}
			return outputStr;
		}
		#endregion

		#region GetLoopOptionStr(select,int,string)
		/// <summary>
		/// Options from a query: column 0 is the value and column 1 the text, and a row is selected
		/// when its value text equals the resolved default exactly.
		/// </summary>
		private string GetLoopOptionStr(string sql,int dtype,string dvalue,ArrayList sqlParas=null)
		{
			string outputStr="";
			string tempdvalue="";
			DataTable dt=GetDataTable(sql,sqlParas);
			tempdvalue=GetDefaultValue(dtype,dvalue);

			for(int i=0;i<dt.Rows.Count;i++)
			{
				if(tempdvalue==dt.Rows[i][0].ToString())
					outputStr=outputStr+"<option selected ";
				else
					outputStr=outputStr+"<option ";
				outputStr=outputStr+"value='"+dt.Rows[i][0].ToString()+"'>";
				outputStr=outputStr+dt.Rows[i][1].ToString()+"</option>";
			}
			dt.Dispose();
			return outputStr;
		}

		/// <summary>
		/// Each entry is "text|value"; an entry without "|" makes the index [1] throw.
		/// </summary>
		private string GetLoopOptionStr(string[] strarr,int dtype,string dvalue)
		{
			string outputStr="";
			string tempdvalue="";
			tempdvalue=GetDefaultValue(dtype,dvalue);

			for(int i=0;i<strarr.Length;i++)
			{
				if(tempdvalue==strarr[i].Split("|".ToCharArray())[1].ToString())
					outputStr=outputStr+"<option selected ";
				else
					outputStr=outputStr+"<option ";
				outputStr=outputStr+"value='"+strarr[i].Split("|".ToCharArray())[1].ToString()+"'>";
				outputStr=outputStr+strarr[i].Split("|".ToCharArray())[0].ToString()+"</option>";
			}
			return outputStr;
		}
		#endregion

		/// <summary>
		/// Builds radio or checkbox cells from a query, column 0 as the value and column 1 as the
		/// label, all in one row. The default is resolved, then split on commas, so a checkbox
		/// default of "a,c" checks the choices "a" and "c". Every input shares name and id, which
		/// lets MakeScript treat them as one indexed group.
		/// </summary>
		private string GetLoopRCStr(string sql,int dtype,string dvalue,string cname,string rc,string eventStr,ArrayList sqlParas=null)
		{
			string outputStr="";
			DataTable dt=GetDataTable(sql,sqlParas);
			string defaultstr="";
			string[] tempdvalue;
			int j,k;

			defaultstr=GetDefaultValue(dtype,dvalue);
			// The split list is also used for radio buttons, so a radio value equal to one
			// comma-separated part is checked too.
			tempdvalue=defaultstr.Split(",".ToCharArray());

			j=0;

			outputStr=outputStr+"<tr>";
			for(k=0;k<dt.Rows.Count;k++)
			{
				if(rc=="05")
				{
					outputStr=outputStr+"<td align=right><input type=radio";
					
					if(defaultstr==dt.Rows[k][0].ToString()) outputStr=outputStr+" checked ";
				}
				else
					outputStr=outputStr+"<td align=right><input type=checkbox";

				// An empty default checks nothing.
				if(defaultstr!="")
				{
					for(j=0;j<tempdvalue.Length;j++)
					if(tempdvalue[j].ToString()==dt.Rows[k][0].ToString().ToString())
					{
						outputStr=outputStr+" checked ";
						break;
					}
				}
				outputStr=outputStr+eventStr;
				// The value is written in single quotes, and the label cell follows the input
				// cell.
				outputStr=outputStr+" name="+cname+" id="+cname+" value='"+dt.Rows[k][0].ToString()+"'></td>";
				outputStr=outputStr+"<td align=left>"+dt.Rows[k][1].ToString()+"</td>";
			}
			outputStr=outputStr+"</tr>";

			dt.Dispose();
			return outputStr;
		}

		/// <summary>
		/// Same as the query version, but choices come from "text|value" entries. Radio buttons are
		/// checked only on an exact match with the whole default, and checkboxes on a match with
		/// any comma-separated part. These inputs get a name but no id.
		/// </summary>
		private string GetLoopRCStr(string[] strarr,int dtype,string dvalue,string cname,string rc,string eventStr)
		{
			string outputStr="";
			string defaultstr="";
			string[] tempdvalue;
			int j,k;

			defaultstr=GetDefaultValue(dtype,dvalue);
			tempdvalue=defaultstr.Split(",".ToCharArray());

			j=0;
			outputStr=outputStr+"<tr>";
			for(k=0;k<strarr.Length;k++)
			{
				if(rc=="05")
				{
					outputStr=outputStr+"<td align=right><input type=radio";
					
					if(defaultstr==strarr[k].Split("|".ToCharArray())[1].ToString()) outputStr=outputStr+" checked ";
				}
				else
				{
					outputStr=outputStr+"<td align=right><input type=checkbox";
					// The comma list is checked only for checkboxes in this version.
					if(defaultstr!="")
					{
						for(j=0;j<tempdvalue.Length;j++)
						if(tempdvalue[j].ToString()==strarr[k].Split("|".ToCharArray())[1].ToString().ToString())
						{
							outputStr=outputStr+" checked ";
							break;
						}
					}
				}
				outputStr=outputStr+eventStr;
				// Only name is set, so script lookups by name still find the group.
				outputStr=outputStr+" name="+cname+" value='"+strarr[k].Split("|".ToCharArray())[1].ToString()+"'></td>";
				outputStr=outputStr+"<td align=left>"+strarr[k].Split("|".ToCharArray())[0].ToString()+"</td>";
			}
			outputStr=outputStr+"</tr>";

			return outputStr;
		}

		/// <summary>
		/// Replaces every beginstr...endstr section with "Para=" plus the encrypted inner text from
		/// Crypt.Get_EncryptStr, keyed by crypt_key; both callers pass the session user name. For
		/// example, "x.aspx?[CRYPT]id=1[/CRYPT]" becomes "x.aspx?Para=&lt;encrypted id=1&gt;". A
		/// section without its end marker is left unchanged.
		/// </summary>
		public string GetUbbCode(string oldstr,string beginstr,string endstr,string crypt_key)
		{
			int x=0;
			string newstr=oldstr;
			string temp="";
			// Piece 0 is the text before the first begin marker and is never encrypted.
			string[] tempstrarr=splitarray(newstr,beginstr);
			if(tempstrarr.Length>1)
			{
				x=1;                              // 方法：在指定文本中提出需要的部分
				while(x<tempstrarr.Length)        // 返回将这段文件取出
				{
					temp=tempstrarr[x];
					string[] tempstrarr2=splitarray(temp,endstr);
					// Only the text up to the first end marker in each piece is taken as the
					// section.
					if(tempstrarr2.Length>1)
					{
						temp=tempstrarr2[0];
						// Replace swaps every identical section in the whole text, so repeated
						// sections are all encrypted in this one pass.
						newstr=newstr.Replace(beginstr+temp+endstr,"Para="+Crypt.Get_EncryptStr(temp,crypt_key));
						temp="Para="+Crypt.EncryptStr(temp,Page.Session["username"].ToString());
					}
					x++;
				}
			}
			return newstr;
		}
		//分解字符串
		public string[] splitarray(string oldval, string findval)
		{
			// Splits oldval on every occurrence of findval, keeping empty pieces:
			// splitarray("a[X]b[X]c","[X]") gives ["a","b","c"], and text without the separator
			// gives one piece. The first loop counts occurrences plus one to size the array, and
			// the second loop cuts the pieces. findval must not be empty, since IndexOf would keep
			// returning a position and the loops would never end.
			int cnt=0;
			int pos=-findval.Length;
			int old_pos=0;
			while(pos!=-1)
			{
				pos=oldval.IndexOf(findval,pos+findval.Length);
				cnt=cnt+1;
			}
			// The count always includes the last piece after the final separator.
			string[] tempArrStr=new string[cnt];
			pos=-findval.Length;
			cnt=0;
			// Starting pos at minus the separator length makes the first search begin at 0 and the
			// first piece begin at index 0.
			while(pos!=-1)
			{
				old_pos=pos;
				pos=oldval.IndexOf(findval,pos+findval.Length);
				if(pos!=-1)
					tempArrStr[cnt]=oldval.Substring(old_pos+findval.Length,pos-old_pos-findval.Length);
				else
					tempArrStr[cnt]=oldval.Substring(old_pos+findval.Length);
				cnt=cnt+1;
			}
			return tempArrStr;
		}	

}
}
