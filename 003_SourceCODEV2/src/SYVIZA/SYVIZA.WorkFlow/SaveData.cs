/*
 * Saves a dynamically defined form, posted from an ASP.NET page, into database tables and an
 * attachment folder. Each table's fields come from T_E_App_Fieldinfo ordered by Fieldodr, and each
 * field's posted pipe-separated "pro" string supplies its type code (segment 0), key flag (5),
 * unique flag (6) and empty-means-null flag (7). TableManage dispatches either to SaveTbl, which
 * inserts the main row and then every subtable row, or to UpdateTbl, which updates the main row
 * and deletes and reinserts its subtable rows. Both first run CheckSave and build SQL text through
 * SqlText and SqlNumber, with image parameters for binary fields, all on the caller's transaction.
 * Type-5 uploads are written to disk by SaveFileToDir only after every statement has run.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Web;
using System.Web.UI;
using SYVIZA.DB;

namespace SYVIZA.WorkFlow.UI
{
	/// <summary>
	/// 保存处理类
	/// </summary>
	public class SaveData
	{
		/// <summary>
		/// Chooses which branch TableManage runs: a fresh main row plus a workflow link, or an
		/// update of an existing row.
		/// </summary>
		public enum TableManageType { Insert, Update }
		//在 Web 目录下会被服务器执行的文件类型
		static readonly string[] ScriptExtensions = { ".aspx", ".asax", ".ascx", ".ashx", ".asmx", ".axd", ".asp", ".cer", ".asa", ".config", ".cshtml", ".vbhtml", ".master", ".svc", ".soap", ".rem", ".php", ".shtml", ".stm" };
		/// <summary>
		/// Every form value, uploaded file, session value and server path below is read through
		/// this page, so an instance is tied to the request of the page given to the constructor.
		/// </summary>
		Page Page = new Page();
		public SaveData(Page p)
		{
			Page = p;
		}

		//把表单中的附件保存到目录中去
		public string SaveFileToDir(string fileTag, string destDir)
		{
			// Reports problems as a returned message instead of throwing: an empty string means
			// success, and callers treat any non-empty result as failure.
			try
			{
				// Trailing dots and spaces are trimmed before the extension is taken and
				// lower-cased, so "a.ASPX. " becomes "a.aspx" and then ".aspx", which matches the
				// list and is refused.
				if (Array.IndexOf(ScriptExtensions, System.IO.Path.GetExtension(destDir.TrimEnd('.', ' ')).ToLower()) >= 0)
					return("不允许上传该类型的文件");
				// Creates the per-table subfolder on first use so the FileStream below can open
				// the path.
				if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(destDir)))
					System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(destDir));

				long counts=0;
				// Files.Get returns null when no upload field has this name; the resulting
				// exception is caught below and turned into a message.
				counts=Page.Request.Files.Get(fileTag).InputStream.Length;
				

				// The limit is 99,999,999 bytes and is checked before the buffer is allocated; it
				// also keeps the Convert.ToInt32 calls below within int range.
				if(counts>99999999)
					return("上传文件太大，请重新选择小文件上传");

				byte[] imgBytes = new byte[counts];
				// The whole upload is read into memory with a single Read call sized to the stream
				// length.
				Page.Request.Files.Get(fileTag).InputStream.Read(imgBytes, 0, Convert.ToInt32(counts));

				// FileMode.Create replaces any existing file with the same generated name.
				using (System.IO.FileStream fs = new System.IO.FileStream(destDir, System.IO.FileMode.Create))
					fs.Write(imgBytes, 0, Convert.ToInt32(counts));
				return "";
			}
			catch (Exception e)
			{
				// The exception text is appended to the message, so the caller's "保存过程出现错误"
				// wrapper shows the underlying cause.
				return("保存文件时发生错误："+e.Message);
			}
		}

		//表单数据管理--添加或修改
		public string TableManage(IDbTransaction trans,string tableName, string tblID, TableManageType tableManageType, string instanceID, string rowID)
		{
			// Both branches share the caller's transaction, so the link row and the data rows are
			// written in the same unit of work.
			switch(tableManageType)
			{
				case TableManageType.Insert:
					string tmp = SaveTbl(trans,tableName,tblID);
					// Links the new main-table record, identified by the autoid that SaveTbl
					// returned, to the workflow instance and the table name.
					string strSql = "insert T_E_WF_InstanceApp (AppName,InstanceID,AppDataID) Values('"+SqlText(tableName)+"','"+SqlText(instanceID)+"','"+SqlText(tmp)+"')";
					SYVIZA.DB.DAC.ExecuteNonQuery(trans, CommandType.Text, strSql);
					return tmp;
				case TableManageType.Update:
					return UpdateTbl(trans,tableName,tblID,rowID);
			}
			// Reached only for an enum value outside Insert and Update, for example one cast from
			// an int.
			return null;
		}

		//保存form填的表中的数据,返回主表的记录标记autoid
		public string SaveTbl(IDbTransaction trans,string tableName, string tblID)    //保存表的数据
		{
			// count1 counts the image parameters in the current statement and is reused as a loop
			// index; count2 indexes subtables; tmpInt holds the numeric table id used in every
			// form field name.
			int iRet,tmpInt,count1,count2,rowCount;
			ArrayList arrNames=new ArrayList();
			ArrayList arrNewFileNames=new ArrayList();
			ArrayList arrTables=new ArrayList();
	
			SqlParameter newPara=new SqlParameter();
			// Each statement can bind at most 100 image parameters; a 101st binary field would
			// index past this array and end up in the catch block.
			SqlParameter[] paraMain=new SqlParameter[100];
			SqlParameter[] paraMain2;
			byte[] byts;
			IDataReader myReader=null;
			
			string TmpFileName="",sqlVal="",strMain = "",strSql="",fieldvalue="",fieldType="",strPro="",mainid="",tmpTable="";
			try
			{
				// Render specified table
				tmpInt=Int16.Parse(tblID);
				// tblID was parsed as a 16-bit integer above, so a non-numeric or out-of-range id
				// throws before any SQL runs; the number then forms field names such as "input" +
				// 3 + Fieldodr 7 = "input37".
				strSql = "";
				count1 = 0;

				// The value list starts with the session's EmployeeID and deptcode, matching the
				// username and orgcode columns that begin the column list.
				sqlVal="'"+Page.Session["EmployeeID"]+"','"+Page.Session["deptcode"]+"',";
				tmpTable=tableName;

				// The same metadata query is given to CheckSave and then executed again here to
				// drive the insert.
				string sqlField="select * from T_E_App_Fieldinfo where tablename='"+SqlText(tmpTable)+"' order by Fieldodr";

				// Style 1 means insert, so duplicate checks run against every existing row; a
				// non-empty message is thrown and rewrapped by the catch block.
				string Err = CheckSave( tmpTable, sqlField, trans, tmpInt, 1, "" );

				if( Err != "" ) throw new ArgumentException( Err );

                myReader = SYVIZA.DB.DAC.ExecuteReader( trans, CommandType.Text, sqlField );

                // Columns and values are appended in step, each ending in a comma, so they pair up
                // by position once the trailing commas are cut off.
                strMain=" insert into "+tmpTable+"(username,orgcode,";
                paraMain=new SqlParameter[100];

				while (myReader.Read())
				{
					// Only fields present in the post as a form value or an upload are included;
					// columns for fields that were not posted are left out of the insert entirely.
					if ((Page.Request.Form.GetValues("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString())!= null) || Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString())!= null )
					{
						// Segment 7 of the pro string decides how empty input is stored: when it
						// is "1", an empty value becomes SQL null instead of an empty string or
						// zero.
						strPro=Page.Request.Form.GetValues("pro"+tmpInt.ToString()+myReader["Fieldodr"].ToString())[0].Split("|".ToCharArray())[7];

						// Segment 0 selects the branch below; a code outside 1 to 7 adds no column
						// at all.
						fieldType=Page.Request.Form.GetValues("pro"+tmpInt.ToString()+myReader["Fieldodr"].ToString())[0].Split("|".ToCharArray())[0];//字段类型
						switch (fieldType)
						{
							case "1"://字符
							case "4":
							case "7":
								// Form.Get joins repeated values with commas, whereas the numeric
								// branch below keeps only the first value.
								fieldvalue=Page.Request.Form.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString());
								strMain+=myReader["fieldname"] +",";
								if(strPro=="1"&&fieldvalue=="")
									sqlVal+="null,";
								else
									sqlVal=sqlVal+"'"+SqlText(fieldvalue)+"',";
								break;
							case "2"://整数
							case "3":
								fieldvalue=Page.Request.Form.GetValues("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString())[0];
								strMain+=myReader["fieldname"] +",";
								// Empty numeric input becomes null when flagged and 0 otherwise;
								// any other value goes through SqlNumber, so a non-numeric entry
								// is quoted rather than inserted bare.
								if(strPro=="1"&&fieldvalue=="")
									sqlVal+="null,";
								else if(fieldvalue=="")
									sqlVal+="0,";
								else
									sqlVal=sqlVal+SqlNumber(fieldvalue)+",";
								break;
							case "5":
								// The stored name is built from the current year, month, day,
								// hour, minute and second without zero padding, then "_" and the
								// field order, then the upload's base name.
								TmpFileName=System.DateTime.Now.Year.ToString()+System.DateTime.Now.Month.ToString()+System.DateTime.Now.Day.ToString()
													+System.DateTime.Now.Hour.ToString()+System.DateTime.Now.Minute.ToString()+System.DateTime.Now.Second.ToString()
													+"_"+myReader["fieldodr"].ToString();
								// A file field with an empty file name writes neither its columns
								// nor a file.
								if(Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString())!= null)
								{
									TmpFileName+=GetFilename(Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString()).FileName);
									if(Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString()).FileName!="")
									{
										// These three lists stay parallel (form field name,
										// generated file name, table) and are consumed by the save
										// loop at the end, after every insert has run.
										arrNames.Add("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString());
										arrNewFileNames.Add(TmpFileName);
										arrTables.Add(tmpTable);
	
										// The column stores a path relative to the attachmentFile
										// folder, joined here with a backslash; the subtable
										// branch joins with a forward slash.
										TmpFileName=tmpTable+"\\"+TmpFileName;

										strMain+= myReader["fieldname"]+",";
										strMain+=myReader["fieldname"]+"_filename,";
										sqlVal=sqlVal+"'"+SqlText(TmpFileName)+"',";
										sqlVal=sqlVal+"'"+SqlText(GetFilename(Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString()).FileName))+"',";
									}
								}
								break;
							case "6":
								// Type 6 keeps the file bytes in the column through an @patN image
								// parameter and stores the original file name in the matching
								// _filename column.
								if(Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString())!= null && Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString()).FileName.Trim()!="" )//有文件上传时
								{
									strMain+= myReader["fieldname"]+",";
									strMain+=myReader["fieldname"]+"_filename,";
									sqlVal=sqlVal+"@pat"+count1.ToString()+",";
								
									newPara=new SqlParameter();
									newPara.ParameterName="@pat"+count1.ToString();
									newPara.SqlDbType=SqlDbType.Image;
									// The buffer is sized to ContentLength and filled by a single
									// Read.
									byts=new byte[Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString()).ContentLength];
									iRet=Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString()).InputStream.Read(byts,0,Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString()).ContentLength);
									newPara.Value=byts;
									paraMain[count1]=newPara;

									sqlVal+="'"+SqlText(GetFilename(Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString()).FileName))+"',";
									count1=count1+1;
								}
								break;
						}
					}
				}
				// The 100-slot array is copied into one of the exact used length so that only the
				// parameters actually created are passed.
				paraMain2=new SqlParameter[count1];
				count1=0;
				 for(;count1<paraMain2.Length;count1++)
					paraMain2[count1] =paraMain[count1];
				myReader.Close();
				// The final trailing comma is removed from both lists; they are never empty
				// because username and orgcode are always present.
				strMain=strMain.Substring(0,strMain.Length-1);
				strMain+=") values(";
				sqlVal=sqlVal.Substring(0,sqlVal.Length-1);
				strMain=strMain+sqlVal+")";
				// The appended "select @@identity" runs in the same batch, so ExecuteScalar
				// returns the autoid of the row just inserted, which becomes mainid for the
				// subtable rows.
				strSql+=strMain;
				//保存主表的数据
				strSql+=" select @@identity";

				// The overload with parameters is used only when at least one image field was
				// bound.
				if(paraMain2.Length==0)
					mainid = SYVIZA.DB.DAC.ExecuteScalar(trans, CommandType.Text, strSql).ToString();
				else
                    mainid = SYVIZA.DB.DAC.ExecuteScalar( trans, CommandType.Text, strSql, paraMain2 ).ToString();

				// 生成子表记录
				string[] subtbls=GetAllSubtbl(trans,tableName);
				// Subtables are processed in subid order; count2 is their position, and it forms
				// the "SubTbl" + table id + count2 prefix of their posted field names.
				for (count2=0;count2<subtbls.Length;count2++)
				{
					tmpTable=subtbls[count2];
					string subsql = "select * from T_E_App_Fieldinfo where tablename='"+SqlText(tmpTable)+"' order by Fieldodr";
					DataSet ds = new DataSet();
					string[] strs={"alltbl"};

					// Rows[0] of this metadata is used below as the marker field that shows a row
					// was posted, so a subtable with no field definitions throws an out-of-range
					// error there.
					SYVIZA.DB.DAC.FillDataSet( trans, CommandType.Text, subsql, ds , strs);

					// The hidden DataNum field gives the client's row count, or 0 when it is
					// absent.
					rowCount=Convert.ToInt32((Page.Request.Form.GetValues("SubTbl"+tmpInt.ToString()+count2.ToString()+"DataNum")!=null?Page.Request.Form.GetValues("SubTbl"+tmpInt.ToString()+count2.ToString()+"DataNum")[0]:"0"));
					// The count is capped by the rows actually posted: with DataNum "5" but only
					// rows 0 and 2 present, rowCount becomes 2.
					rowCount=Math.Min(rowCount,PostedRows("SubTbl"+tmpInt.ToString()+count2.ToString()+"_","_input"+tmpInt.ToString()+ds.Tables[0].Rows[0]["FieldOdr"].ToString()));
					// j1 counts rows inserted, while m is the posted row index, which can skip
					// indexes left by rows removed on the client.
					for (int j1=0,m=0; j1<rowCount; j1++)
					{
						strSql="";
						count1 = 0;

						// Each subtable row begins with username, orgcode, the new mainid and the
						// main table name, which tie it back to its parent record.
						sqlVal="'"+Page.Session["EmployeeID"]+"','"+Page.Session["deptcode"]+"',"+mainid+",'"+SqlText(tableName)+"',";
						strMain=" insert into "+tmpTable+"(username,orgcode,mainid,maintbl,";
						paraMain=new SqlParameter[100];

						// Skips row indexes whose marker field is missing; with rows 0 and 2
						// posted, the first pass uses m=0 and the second advances m from 1 to 2.
						while ((Page.Request.Form.GetValues("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[0]["FieldOdr"].ToString()))==null)
						{
							m++;
						}

						for(int j2=0;j2< ds.Tables[0].Rows.Count;j2++)
						{
							// Fields not posted for this row are left out of its insert.
							if((Page.Request.Form.GetValues("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString()))==null && Page.Request.Files.Get("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString())==null)
								continue;

							// Type and flags are always read from row 0's "_0_pro" field, so every
							// row of a subtable shares row 0's settings.
							strPro=Page.Request.Form.GetValues("SubTbl"+tmpInt.ToString()+count2.ToString()+"_0_pro"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString())[0].Split("|".ToCharArray())[7];
							fieldType=Page.Request.Form.GetValues("SubTbl"+tmpInt.ToString()+count2.ToString()+"_0_pro"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString())[0].Split("|".ToCharArray())[0];//字段类型

							switch (fieldType)
							{
								case "1"://字符
								case "4":
								case "7":
									fieldvalue=Page.Request.Form.GetValues("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString())[0];
									strMain+= ds.Tables[0].Rows[j2]["fieldname"]+",";
									if(strPro=="1"&&fieldvalue=="")
										sqlVal+="null,";
									else
										sqlVal+="'"+SqlText(fieldvalue)+"',";
									break;
								case "2"://整数
								case "3":
                                    fieldvalue = Page.Request.Form.GetValues("SubTbl" + tmpInt.ToString() + count2.ToString() + "_" + m.ToString() + "_input" + tmpInt.ToString() + ds.Tables[0].Rows[j2]["FieldOdr"].ToString())[0];
									strMain+=ds.Tables[0].Rows[j2]["fieldname"]+",";
									if(strPro=="1"&&fieldvalue=="")
										sqlVal+="null,";
									else if(fieldvalue=="")
										sqlVal+="0,";
									else
										sqlVal+=SqlNumber(fieldvalue)+",";
									break;
								case "5":
									// The row index m is appended to the name so that uploads in
									// the same field on different rows within the same second get
									// distinct names.
									TmpFileName=System.DateTime.Now.Year.ToString()+System.DateTime.Now.Month.ToString()+System.DateTime.Now.Day.ToString()
										+System.DateTime.Now.Hour.ToString()+System.DateTime.Now.Minute.ToString()+System.DateTime.Now.Second.ToString()
										+"_"+ds.Tables[0].Rows[j2]["FieldOdr"].ToString()+"_"+m.ToString();

									// Unlike the main-table branch, this branch goes straight to
									// the upload's FileName and queues the file for saving without
									// first checking that a name was given.
									TmpFileName+=GetFilename(Page.Request.Files.Get("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString()).FileName);
									arrNames.Add("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString());
									arrNewFileNames.Add(TmpFileName);
									arrTables.Add(tmpTable);

									TmpFileName=tmpTable+"/"+TmpFileName;

									strMain+= ds.Tables[0].Rows[j2]["fieldname"]+",";
									strMain+=ds.Tables[0].Rows[j2]["fieldname"]+"_filename,";
									sqlVal=sqlVal+"'"+SqlText(TmpFileName)+"',";
									sqlVal=sqlVal+"'"+SqlText(GetFilename(Page.Request.Files.Get("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString()).FileName))+"',";		
									break;
								// Binary fields in subtables follow the main-table pattern: the
								// bytes go to an @patN parameter and the original name to
								// _filename.
								case "6":
									strMain+= ds.Tables[0].Rows[j2]["fieldname"]+",";
									strMain+=ds.Tables[0].Rows[j2]["fieldname"]+"_filename,";
									sqlVal=sqlVal+"@pat"+count1.ToString()+",";
                          						
									newPara=new SqlParameter();
									newPara.ParameterName="@pat"+count1.ToString();
									newPara.SqlDbType=SqlDbType.Image;
									byts=new byte[Page.Request.Files.Get("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString()).ContentLength];

									iRet=Page.Request.Files.Get("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString()).InputStream.Read(byts,0,Page.Request.Files.Get("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString()).ContentLength);
									
									newPara.Value=byts;

									paraMain[count1]=newPara;

									sqlVal+="'"+SqlText(GetFilename(Page.Request.Files.Get("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString()).FileName))+"',";

									count1=count1+1;
									break;
							}
						}
						// Moving m past the row just written makes the next search start at the
						// following index.
						m++;


						paraMain2=new SqlParameter[count1];
						count1=0;
						for(;count1<paraMain2.Length;count1++)
							paraMain2[count1] =paraMain[count1];

						strMain=strMain.Substring(0,strMain.Length-1);
						strMain+=") values(";

						sqlVal=sqlVal.Substring(0,sqlVal.Length-1);
						strMain=strMain+sqlVal+")";
						strSql+=strMain;

						// Each row is executed separately, with count1 and paraMain reset at the
						// start of the row so parameter names start again at @pat0.
						if(paraMain2.Length==0)
							iRet = SYVIZA.DB.DAC.ExecuteNonQuery(trans, CommandType.Text, strSql);
						else
							iRet = SYVIZA.DB.DAC.ExecuteNonQuery( trans, CommandType.Text, strSql, paraMain2 );
					}
				}
				// Queued uploads are written to attachmentFile/<table>/<generated name> under the
				// application path only after all inserts have run; a failed write throws, and
				// files already written remain on disk.
				count1=0;
				for (;count1<arrNames.Count ;count1++)
				{
					TmpFileName=arrNames[count1].ToString();
					strSql = SaveFileToDir(TmpFileName, Page.Server.MapPath(Page.Request.ApplicationPath + @"/attachmentFile")+ @"/" + arrTables[count1]+ @"/"+arrNewFileNames[count1].ToString () );
					if(strSql !="")
						throw new ArgumentException( "保存过程出现错误:"+strSql);
					strSql+=arrNewFileNames[count1].ToString ();
				}

				// The main row's autoid is returned to TableManage, which stores it in the
				// workflow link row.
				return(mainid);
            }
            catch(Exception e)
            {
				// Any failure, including a CheckSave message, is rethrown as an ArgumentException
				// carrying the full exception text, after the metadata reader is closed.
				if(myReader!=null) myReader.Close();
				strSql="保存过程出现错误:"+e.ToString();
				throw  new ArgumentException(strSql);
            }
		}

		/// <summary>
		/// Updates the main row in place, then rebuilds every subtable by deleting its rows and
		/// reinserting them from the post, carrying old attachments forward by row position.
		/// </summary>
		public string UpdateTbl(IDbTransaction trans,string tableName, string tblID,string rowID)    //保存表的数据
		{
			int iRet,tmpInt,count1,count2,rowCount;
			ArrayList arrNames=new ArrayList();
			ArrayList arrNewFileNames=new ArrayList();
			ArrayList arrTables=new ArrayList();
	
			SqlParameter newPara=new SqlParameter();
			SqlParameter[] paraMain=new SqlParameter[100];
			SqlParameter[] paraMain2;
			byte[] byts;
			IDataReader myReader=null;
			
			string TmpFileName="",sqlVal="",strMain = "",strSql="",fieldvalue="",fieldType="",strPro="",tmpTable="";
			try
			{
				// Render specified table
				tmpInt=Int16.Parse(tblID);
				strSql = "";
				count1 = 0;

				tmpTable=tableName;
			
				// The metadata query is held in sqlVal here and reused for both CheckSave and the
				// reader below.
				sqlVal="select * from T_E_App_Fieldinfo where tablename='"+SqlText(tmpTable)+"' order by Fieldodr";

				// Style 2 adds "autoid<>rowID" to each duplicate condition so the record being
				// edited does not clash with itself.
				string Err = CheckSave( tmpTable, sqlVal, trans, tmpInt, 2, rowID );
				if( Err != "" ) throw new ArgumentException( Err );
			
				myReader = SYVIZA.DB.DAC.ExecuteReader( trans, CommandType.Text, sqlVal );
				
				paraMain=new SqlParameter[100];

				while (myReader.Read())
				{
					// Only posted fields are put in the SET list; every other column keeps its
					// stored value.
					if ((Page.Request.Form.GetValues("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString())!= null) || Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString())!= null )
					{
						strPro=Page.Request.Form.GetValues("pro"+tmpInt.ToString()+myReader["Fieldodr"].ToString())[0].Split("|".ToCharArray())[7];

						fieldType=Page.Request.Form.GetValues("pro"+tmpInt.ToString()+myReader["Fieldodr"].ToString())[0].Split("|".ToCharArray())[0];//字段类型
						switch (fieldType)
						{
							case "1"://字符
							case "4":
							case "7":
								// Text fields become "name='value'" pairs, or "name=null" when
								// segment 7 is "1" and the input is empty.
								fieldvalue=Page.Request.Form.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString());
								if(strPro=="1"&&fieldvalue=="")
									strMain+=myReader["fieldname"] +"=null,";
								else
									strMain+=myReader["fieldname"] +"='"+SqlText(fieldvalue)+"',";
								break;
							case "2"://整数
							case "3":
								fieldvalue=Page.Request.Form.GetValues("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString())[0];
								
								// Empty numeric input gives null when flagged and 0 otherwise, as
								// in the insert path.
								if(strPro=="1"&&fieldvalue=="")
									strMain=strMain+myReader["fieldname"] +"=null,";
								else if(fieldvalue=="")
									strMain=strMain+myReader["fieldname"] +"=0,";
								else
									strMain+=myReader["fieldname"] +"="+SqlNumber(fieldvalue)+",";

								break;
							case "5"://文件
								// Here the generated name keeps only the upload's extension:
								// "C:\docs\plan.v2.pdf" yields ".pdf", so the name ends in "_" +
								// Fieldodr + ".pdf".
								TmpFileName=System.DateTime.Now.Year.ToString()
														+System.DateTime.Now.Month.ToString()+System.DateTime.Now.Day.ToString()
														+System.DateTime.Now.Hour.ToString()+System.DateTime.Now.Minute.ToString()
														+System.DateTime.Now.Second.ToString()
														+"_"+myReader["fieldodr"].ToString();
								// Without a new upload the column and its _filename are left out
								// of the SET list, so the stored attachment is kept.
								if((Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString())!= null)&&Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString()).FileName != "")
								{
									TmpFileName+=GetFilenameEx(Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString()).FileName);
									arrNames.Add("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString());
									arrNewFileNames.Add(TmpFileName);
									arrTables.Add(tmpTable);

									TmpFileName=tmpTable+"/"+TmpFileName;

									// _filename receives the original base name, while the field
									// column receives the table-relative path of the generated
									// file.
									strMain+=myReader["fieldname"]+"_filename='"+SqlText(GetFilename(Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString()).FileName))+"',";
									strMain+=myReader["fieldname"] +"='"+SqlText(TmpFileName)+"',";	
								}
								break;
							case "6":
								// Binary columns change only when a file with a non-blank name was
								// uploaded.
								if(Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString())!= null && Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString()).FileName.Trim()!="" )//有文件上传时
								{
									strMain+=myReader["fieldname"] +"=@pat"+count1.ToString()+",";	
									strMain+=myReader["fieldname"]+"_filename='"+SqlText(GetFilename(Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString()).FileName))+"',";

									newPara=new SqlParameter();
									newPara.ParameterName="@pat"+count1.ToString();
									newPara.SqlDbType=SqlDbType.Image;
									byts=new byte[Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString()).ContentLength];
									iRet=Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString()).InputStream.Read(byts,0,Page.Request.Files.Get("input"+tmpInt.ToString()+myReader["Fieldodr"].ToString()).ContentLength);
									newPara.Value=byts;
									paraMain[count1]=newPara;
                         			
									count1=count1+1;
								}
								break;
						}
					}
				}
				paraMain2=new SqlParameter[count1];
				count1=0;
				for(;count1<paraMain2.Length;count1++)
					paraMain2[count1] =paraMain[count1];
				myReader.Close();
				
				//更新主表的数据
				if(strMain!="")
				{
					strMain=strMain.Substring(0,strMain.Length-1);
					strMain=" update "+tmpTable+" set "+strMain;
					// rowID passes through SqlNumber, so a non-numeric id is compared as quoted
					// text.
					strMain=strMain+" where autoid=" + SqlNumber(rowID);
				}
				else
				{
					strMain="select 1 where 1=2";
				}
				
				strSql+=strMain;

				if(paraMain2.Length==0)
					iRet = SYVIZA.DB.DAC.ExecuteNonQuery(trans, CommandType.Text, strSql);
				else
					iRet = SYVIZA.DB.DAC.ExecuteNonQuery( trans, CommandType.Text, strSql, paraMain2 );

				//子表的操作
				string mainid = rowID;
	
				//先删除子表中记录
				string[] subtbls=GetAllSubtbl(trans,tableName);
				for (count2=0;count2<subtbls.Length;count2++)
				{
					tmpTable=subtbls[count2];
					//原有的子表行（按修改表单中的行号），没有重新上传文件时保留原来的文件
					DataTable oldRows=SYVIZA.DB.DAC.ExecuteDataset(trans,CommandType.Text,"select * from "+tmpTable+" where mainid="+SqlNumber(mainid)+" and maintbl='"+SqlText(tableName)+"'").Tables[0];
					// Every row with this mainid is removed, and the rows are rebuilt from the
					// post below.
					sqlVal = "delete from " + tmpTable + " where mainid=" + SqlNumber(mainid);
					SYVIZA.DB.DAC.ExecuteNonQuery(trans, CommandType.Text, sqlVal);
					
					sqlVal="select * from T_E_App_Fieldinfo where tablename='"+SqlText(tmpTable)+"' order by Fieldodr";
					DataSet ds = new DataSet();
					string[] strs={"alltbl"};
					SYVIZA.DB.DAC.FillDataSet( trans, CommandType.Text, sqlVal, ds , strs);

					// The row count is derived the same way as in SaveTbl: DataNum capped by the
					// rows actually posted.
					rowCount=Convert.ToInt32((Page.Request.Form.GetValues("SubTbl"+tmpInt.ToString()+count2.ToString()+"DataNum")!=null?Page.Request.Form.GetValues("SubTbl"+tmpInt.ToString()+count2.ToString()+"DataNum")[0]:"0"));
					rowCount=Math.Min(rowCount,PostedRows("SubTbl"+tmpInt.ToString()+count2.ToString()+"_","_input"+tmpInt.ToString()+ds.Tables[0].Rows[0]["FieldOdr"].ToString()));
					for (int j1=0,m=0; j1<rowCount; j1++)
					{
						strSql="";
						count1 = 0;
						
						// Unlike SaveTbl, the existing mainid goes through SqlNumber because it
						// comes from the caller's rowID.
						sqlVal="'"+Page.Session["EmployeeID"]+"','"+Page.Session["deptcode"]+"',"+SqlNumber(mainid)+",'"+SqlText(tableName)+"',";
						strMain=" insert into "+tmpTable+"(username,orgcode,mainid,maintbl,";
						paraMain=new SqlParameter[100];


						// Skips indexes of rows removed on the client, so m stays aligned with the
						// posted row numbers that also index oldRows.
						while ((Page.Request.Form.GetValues("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[0]["FieldOdr"].ToString()))==null)
						{
							m++;
						}
						for(int j2=0;j2< ds.Tables[0].Rows.Count;j2++)
						{
							if((Page.Request.Form.GetValues("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString()))==null && Page.Request.Files.Get("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString())==null)
								continue;
							strPro=Page.Request.Form.GetValues("SubTbl"+tmpInt.ToString()+count2.ToString()+"_0_pro"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString())[0].Split("|".ToCharArray())[7];
							fieldType=Page.Request.Form.GetValues("SubTbl"+tmpInt.ToString()+count2.ToString()+"_0_pro"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString())[0].Split("|".ToCharArray())[0];//字段类型
							switch (fieldType)
							{
								case "1"://字符
								case "4":
								case "7":
									fieldvalue=Page.Request.Form.GetValues("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString())[0];
									strMain+= ds.Tables[0].Rows[j2]["fieldname"]+",";
									if(strPro=="1"&&fieldvalue=="")
										sqlVal+="null,";
									else
										sqlVal+="'"+SqlText(fieldvalue)+"',";
									break;
								case "2"://整数
								case "3":
									fieldvalue=Page.Request.Form.GetValues("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString())[0];
									strMain+= ds.Tables[0].Rows[j2]["fieldname"]+",";
									if(strPro=="1"&&fieldvalue=="")
										sqlVal+="null,";
									else if(fieldvalue=="")
										sqlVal+="0,";
									else
										sqlVal+=SqlNumber(fieldvalue)+",";
									break;
								case "5"://文件
									TmpFileName=System.DateTime.Now.Year.ToString()
										+System.DateTime.Now.Month.ToString()+System.DateTime.Now.Day.ToString()
										+System.DateTime.Now.Hour.ToString()+System.DateTime.Now.Minute.ToString()
										+System.DateTime.Now.Second.ToString()
										+"_"+ds.Tables[0].Rows[j2]["FieldOdr"].ToString()+"_"+m.ToString();
									if(Page.Request.Files.Get("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString()) != null && Page.Request.Files.Get("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString()).FileName.Trim()!="")
									{
										TmpFileName+=GetFilenameEx(Page.Request.Files.Get("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString()).FileName);
										arrNames.Add("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString());
										arrNewFileNames.Add(TmpFileName);
										arrTables.Add(tmpTable);

										TmpFileName=tmpTable+"/"+TmpFileName;

										strMain+= ds.Tables[0].Rows[j2]["fieldname"]+",";
										strMain+=ds.Tables[0].Rows[j2]["fieldname"]+"_filename,";
										sqlVal=sqlVal+"'"+SqlText(TmpFileName)+"',";
										sqlVal=sqlVal+"'"+SqlText(GetFilename(Page.Request.Files.Get("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString()).FileName))+"',";		
									}
									else if(m<oldRows.Rows.Count)
									{
										strMain+=ds.Tables[0].Rows[j2]["fieldname"]+","+ds.Tables[0].Rows[j2]["fieldname"]+"_filename,";
										sqlVal+="'"+SqlText(oldRows.Rows[m][ds.Tables[0].Rows[j2]["fieldname"].ToString()].ToString())+"','"+SqlText(oldRows.Rows[m][ds.Tables[0].Rows[j2]["fieldname"]+"_filename"].ToString())+"',";
									}
									break;
								case "6":
									if(Page.Request.Files.Get("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString())!= null && Page.Request.Files.Get("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString()).FileName.Trim()!="")//有文件上传时
									{
										strMain+= ds.Tables[0].Rows[j2]["fieldname"]+",";
										strMain+=ds.Tables[0].Rows[j2]["fieldname"]+"_filename,";
										sqlVal=sqlVal+"@pat"+count1.ToString()+",";
                          						
										newPara=new SqlParameter();
										newPara.ParameterName="@pat"+count1.ToString();
										newPara.SqlDbType=SqlDbType.Image;
										byts=new byte[Page.Request.Files.Get("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString()).ContentLength];
										iRet=Page.Request.Files.Get("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString()).InputStream.Read(byts,0,Page.Request.Files.Get("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString()).ContentLength);
										newPara.Value=byts;
										paraMain[count1]=newPara;

										sqlVal+="'"+SqlText(GetFilename(Page.Request.Files.Get("SubTbl"+tmpInt.ToString()+count2.ToString()+"_"+m.ToString()+"_input"+tmpInt.ToString()+ds.Tables[0].Rows[j2]["FieldOdr"].ToString()).FileName))+"',";

										count1=count1+1;
									}
									else if(m<oldRows.Rows.Count)
									{
										strMain+=ds.Tables[0].Rows[j2]["fieldname"]+","+ds.Tables[0].Rows[j2]["fieldname"]+"_filename,";
										sqlVal+="@pat"+count1.ToString()+",'"+SqlText(oldRows.Rows[m][ds.Tables[0].Rows[j2]["fieldname"]+"_filename"].ToString())+"',";
										paraMain[count1]=new SqlParameter("@pat"+count1.ToString(),oldRows.Rows[m][ds.Tables[0].Rows[j2]["fieldname"].ToString()]);
										count1=count1+1;
									}
									break;
							}
						}
						m++;


						paraMain2=new SqlParameter[count1];
						count1=0;
						for(;count1<paraMain2.Length;count1++)
							paraMain2[count1] =paraMain[count1];
					
						strMain=strMain.Substring(0,strMain.Length-1);
						strMain+=") values(";

						sqlVal=sqlVal.Substring(0,sqlVal.Length-1);
						strMain=strMain+sqlVal+")";
			
						strSql+=strMain;

						if(paraMain2.Length==0)
							iRet = SYVIZA.DB.DAC.ExecuteNonQuery(trans, CommandType.Text, strSql);
						else
							iRet = SYVIZA.DB.DAC.ExecuteNonQuery( trans, CommandType.Text, strSql, paraMain2 );
					}
				}
				
				// tmpInt, the table id, is no longer needed and is reused as the index into the
				// upload lists.
				tmpInt=0;
				for (;tmpInt<arrNames.Count ;tmpInt++)
				{
					TmpFileName=arrNames[tmpInt].ToString();
					// Files go to attachmentFile/<table>/<generated name>, matching the relative
					// path stored in the column.
					strSql = SaveFileToDir(TmpFileName, Page.Server.MapPath(Page.Request.ApplicationPath + @"/attachmentFile")+ @"/" + arrTables[tmpInt]+ @"/"+arrNewFileNames[tmpInt].ToString());
					if(strSql !="")
						throw new ArgumentException( "保存过程出现错误:"+strSql);
					strSql+=arrNewFileNames[tmpInt].ToString();
				}
				// After the loop strSql holds the last queued upload's generated name; when no
				// upload was queued, it holds the text of the last statement built above.
				return(strSql);
            }
            catch(Exception e)
            {
				// As in SaveTbl, any failure is rewrapped with the full exception text after the
				// reader is closed.
				if(myReader!=null) myReader.Close();
				strSql="保存过程出现错误:"+e.ToString();
				throw  new ArgumentException(strSql);
            }
		}
		private string GetFilename(string strpath)
		{
			// Splits on both backslash and slash so browser-supplied full paths are reduced to a
			// base name: "C:\a\b.txt" and "a/b.txt" both give "b.txt".
			string [] tmpArr=strpath.Split("\\/".ToCharArray());
			if(tmpArr.Length!=0)
				return(tmpArr[tmpArr.GetUpperBound(0)]);
			else
				return "";
		}

		private string GetFilenameEx(string strpath)
		{
			// Returns the last dot-separated piece with a leading dot: "archive.tar.gz" gives
			// ".gz", a name without a dot such as "README" gives ".README", and an empty name
			// gives "".
			string strName=GetFilename(strpath);
			if(strName!="")
			{
				string [] tmpArr=strName.Split(".".ToCharArray());
				if(tmpArr.Length!=0)
					return("."+tmpArr[tmpArr.GetUpperBound(0)]);
				else
					return "";
			}
			return "";
		}

		//表单中实际提交的子表行数
		private int PostedRows(string prefix, string suffix)
		{
			// Counts form keys shaped as prefix + integer + suffix, ignoring case; with prefix
			// "SubTbl30_" and suffix "_input31", "SubTbl30_2_input31" counts but
			// "SubTbl30_x_input31" does not, and Math.Max keeps Substring valid for keys shorter
			// than prefix plus suffix.
			int rows=0,row;
			foreach(string key in Page.Request.Form.AllKeys)
				if(key!=null && key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && key.EndsWith(suffix, StringComparison.OrdinalIgnoreCase)
					&& int.TryParse(key.Substring(prefix.Length, Math.Max(0, key.Length-prefix.Length-suffix.Length)), out row))
					rows++;
			return rows;
		}

		private string[] GetAllSubtbl(IDbTransaction Tran,string maintbl)
		{
			// Returns the subtable names of the given main table in subid order, or an empty array
			// when it has none, in which case the callers skip subtable work.
			string[] tmpStr={"alltable"};
			string strSqlTmp="select subtblname from T_E_App_subtbl where Maintblname='"+SqlText(maintbl)+"' order by subid";
			DataSet tmpDataSet=new DataSet();
			SYVIZA.DB.DAC.FillDataSet(Tran,CommandType.Text,strSqlTmp,tmpDataSet,tmpStr);

			string[] myStr=new string[tmpDataSet.Tables[0].Rows.Count];
			for(int i=0;i<myStr.Length;i++)
				myStr[i]=tmpDataSet.Tables[0].Rows[i][0].ToString ();
			return (myStr);
		}

		/// <summary>
		/// Returns "" when the save may proceed, otherwise a message. Fields whose pro segment 5 is
		/// "1" are ANDed together, so a clash needs an existing row matching all of them; fields
		/// with segment 6 set to "1" are ORed, so any single matching value is a clash.
		/// </summary>
		private string CheckSave( string tablename, string sqlval, IDbTransaction Tran, int iCount, int SaveStyle, string rowID )
		{
			// "where 1=1" lets every key condition be appended with " and"; with no key fields
			// this query matches any row, which is why keyFilter is tested below.
			string sqlKey = "select * from " + tablename + " where 1=1 ";
			string keyFilter = "";
			// "where 1=2" matches nothing by itself, so with no unique fields this check always
			// passes, and each added " or" term can only widen it.
			string sqlRepeat = "select * from " + tablename + " where 1=2 ";
			string repeatFields = "";
			IDataReader DataRead = SYVIZA.DB.DAC.ExecuteReader( Tran, CommandType.Text, sqlval );
			while( DataRead.Read() )
			{
				// Fields whose pro value was not posted are ignored by both checks.
				if( Page.Request.Form.GetValues("pro"+iCount.ToString()+DataRead["Fieldodr"].ToString()) != null )
				{
					string[] strPros = Page.Request.Form.GetValues("pro"+iCount.ToString()+DataRead["Fieldodr"].ToString())[0].Split("|".ToCharArray());
					if( strPros[5] == "1" )
					{
						if( SaveStyle == 1 )
						{
							keyFilter = keyFilter + " and " + DataRead["fieldname"] + "='" + SqlText(Page.Request.Form.GetValues("input"+iCount.ToString()+DataRead["Fieldodr"].ToString())[0]) + "'";
						}
						else if( SaveStyle == 2 )
						{
							// In update style each key term carries its own "autoid<>rowID", so
							// the row being edited never counts as a duplicate of itself.
							keyFilter = keyFilter + " and (" + DataRead["fieldname"] + "='" + SqlText(Page.Request.Form.GetValues("input"+iCount.ToString()+DataRead["Fieldodr"].ToString())[0]) + "' and autoid<>" + SqlNumber(rowID) + ")";
						}
					}
					if( strPros[6] == "1" )
					{
						if( SaveStyle == 1 )
						{
							sqlRepeat = sqlRepeat + " or " + DataRead["fieldname"].ToString() + "='" + SqlText(Page.Request.Form.GetValues("input"+iCount.ToString()+DataRead["Fieldodr"].ToString()) [0])+ "'";
						}
						else if( SaveStyle == 2 )
						{
							sqlRepeat = sqlRepeat + " or (" + DataRead["fieldname"].ToString() + "='" + SqlText(Page.Request.Form.GetValues("input"+iCount.ToString()+DataRead["Fieldodr"].ToString())[0]) + "' and autoid<>" + SqlNumber(rowID) + ")";
						}
						// Collects the unique field names for the message, each followed by a
						// comma.
						repeatFields += DataRead["fieldname"].ToString() + ",";
					}
				}
			}
			DataRead.Close();
			sqlKey += keyFilter;
			DataRead = SYVIZA.DB.DAC.ExecuteReader( Tran, CommandType.Text, sqlKey );
			// The key clash is reported only when at least one key field was found; otherwise the
			// unique-field check runs next.
			if( DataRead.Read() && keyFilter != "" )
			{
				DataRead.Close();
				return "表单" + tablename + "关键字重复,请检查后重新输入！";
			}
			else
			{
				DataRead.Close();
				DataRead = SYVIZA.DB.DAC.ExecuteReader( Tran, CommandType.Text, sqlRepeat );
				if( DataRead.Read() )
				{
					DataRead.Close();
					return "表单" + tablename + "的" + repeatFields + "字段不允许重复!";
				}
				else
				{
					DataRead.Close();
					return "";
				}
			}
		}

		//字符串值放入单引号前转义
		private static string SqlText(string value)
		{
			// Doubles each single quote so the value can sit inside a quoted SQL literal: O'Neil
			// becomes O''Neil. Null stays null, which string concatenation then treats as empty
			// text.
			return value == null ? null : value.Replace("'", "''");
		}

		//数值放入SQL前检查，不是数字时按字符串处理
		private static string SqlNumber(string value)
		{
			double number;
			// Values that parse as invariant-culture floats pass through unchanged ("42", "-3.5",
			// "1e3"), as do null and ""; anything else, such as "12,5", is returned quoted as
			// '12,5'.
			if (value == null || value == "" || double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return value;
			return "'" + SqlText(value) + "'";
		}
	}
}
