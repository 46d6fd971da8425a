/*
 * Builds the workflow diagram from its XML definition, then draws nodes, selection handles and
 * line segments while a segment is dragged. Form1_Load fills gStatusList with a FlowStatus for
 * every Activity and VirtualActivity element. It then fills lStatusList with a LineStatus for
 * every Transition and VirtualTransition element, linking each line to its begin and end nodes by
 * Id, so the nodes must be loaded before the lines. drawNode paints a node image chosen by node
 * type, and DrawMargin and DrawLineMargin paint the handles of a selected node or line. The two
 * DrawPartLine overloads work on the three segments around a dragged middle segment: one paints
 * them white at their current coordinates, the other redraws them at the new position and writes
 * that position back into the LineStatus.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using System.Xml;
using System.Security.Cryptography;
using System.Text;
namespace DrawWorkFlowC
{
	/// <summary>
	/// Form1 绘图程序的初始化窗口。
	/// </summary>
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// 窗体出现时需要初始化的东西
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Form1_Load(object sender, System.EventArgs e)
		{		
			FlowStatus st = new FlowStatus(0,0,44,44);
			LineStatus dash = new LineStatus();	// 虚线的划线大小可能会改变，所以不能确定大小
			XmlNode xn = null;	
			XmlDocument xml = new XmlDocument();


			// 将工作流文件装入结点集
			BaseFunction.LoadXmlDoc(xml,wfid);
			// GetElementsByTagName searches every descendant of the root, so Activity elements are
			// collected at any nesting depth, in document order.
			XmlElement root = xml.DocumentElement;
		    XmlNodeList nodes = root.GetElementsByTagName("Activity");
			if(nodes != null)
			{   
				foreach(XmlNode node in nodes)
				{ 
					// Each node starts as a fresh 44×44 shape at the origin; its position is then
					// overwritten from the Coordinates extended attribute.
					st = new FlowStatus(0,0,44,44);
					// 结点坐标
					xn = node.SelectSingleNode("ExtendedAttributes/ExtendedAttribute[@Name='Coordinates']");
					// SelectSingleNode returns null when the path is absent, so an Activity
					// without a Coordinates attribute throws NullReferenceException here, and a
					// non-integer xPos or yPos throws FormatException; either aborts the whole
					// load.
					st._x = int.Parse(xn.Attributes["xPos"].Value);
					st._y = int.Parse(xn.Attributes["yPos"].Value);
					
					// Id和结点名称
					st.ID = int.Parse(node.Attributes["Id"].Value);
					st.ActivityName = node.Attributes["Name"].Value;
				
					// 适用表单
					xn = node.SelectSingleNode("Implementation/Tool");
					// The form id is kept as the raw Id attribute string of Implementation/Tool,
					// with no parsing.
					st.TableStyle = xn.Attributes["Id"].Value;
				
					// 完成方式
					xn = node.SelectSingleNode("FinishMode");
					// The XmlNodeList indexer returns null past the end, so an empty FinishMode
					// leaves st.FinishMode at its default; otherwise the element name of the first
					// child, not its text, becomes the mode.
					if(xn.ChildNodes[0] !=null)
						st.FinishMode = xn.ChildNodes[0].Name;
		
					// 结点类型，即开始、结束等等
					xn = node.SelectSingleNode("Icon");
					// An empty Icon defaults to type 2; the code below treats 0 as a begin node, 1
					// as an end node and 4 as a mail node. Example: <Icon></Icon> gives 2, and
					// <Icon>0</Icon> gives 0 and sets HasBegin.
					st.intStatusTypeId = int.Parse(xn.InnerText == "" ? "2" : xn.InnerText);
					
					// 参与者类型及参与者信息
					xn = node.SelectSingleNode("Performer");	// 参与者
					// Performer text has the form "type|info"; for "3|abc", SelType becomes 3 and
					// PerformInfo "abc". Text without a "|" makes the [1] index on the next line
					// throw IndexOutOfRangeException.
					st.SelType = int.Parse(xn.InnerText.Split("|".ToCharArray())[0]);
					st.PerformInfo = xn.InnerText.Split("|".ToCharArray())[1];
					
					// 允许自动递交
					xn = node.SelectSingleNode("ExtendedAttributes/ExtendedAttribute[@Name='CanRelegateTo']");
					// bool.Parse accepts only "True" or "False" (any case, surrounding whitespace
					// allowed); any other value throws FormatException.
					st.isAutoSubmit = bool.Parse(xn.Attributes["Value"].Value);
					
					// 撤消
					xn = node.SelectSingleNode("ExtendedAttributes/ExtendedAttribute[@Name='CanRollBack']");
					st.isAllowRecall = bool.Parse(xn.Attributes["Value"].Value);
					
					// 挂起
					xn = node.SelectSingleNode("ExtendedAttributes/ExtendedAttribute[@Name='CanHangUp']");
					st.isAllowPause = bool.Parse(xn.Attributes["Value"].Value);
					
					// 终止
					xn = node.SelectSingleNode("ExtendedAttributes/ExtendedAttribute[@Name='CanTerminate']");
					st.isAllowCancel = bool.Parse(xn.Attributes["Value"].Value);
					
					// 发送回应邮件通知流程管理员
					xn = node.SelectSingleNode("ExtendedAttributes/ExtendedAttribute[@Name='NeedMail']");
					st.isSendToNext = bool.Parse(xn.Attributes["Value"].Value);
			
					// 办结人员的办理限制
					xn = node.SelectSingleNode("ExtendedAttributes/ExtendedAttribute[@Name='OperType']");
					st.opertype = bool.Parse(xn.Attributes["Value"].Value);
				
					// 活动定义类型：1直接(提示选择人数)，2变量(在这里输入路径)，3动态库(数据访问器)
					xn = node.SelectSingleNode("ExtendedAttributes/ExtendedAttribute[@Name='DefineType']/DefineType");
					// DefineType is read from a child element of the DefineType extended attribute
					// and picks which extra settings are read further down.
					st.DefineType = int.Parse(xn.Attributes["Value"].Value);
					
					// 办结人员的办理限制
					xn = node.SelectSingleNode("ExtendedAttributes/ExtendedAttribute[@Name='OperType']");
					st.opertype = bool.Parse(xn.Attributes["Value"].Value);

					// 允许查看文件
					xn = node.SelectSingleNode("ExtendedAttributes/ExtendedAttribute[@Name='CanSeeAttachment']");
					// CanSeeAttachment and CanSeeDealInfo are optional: when absent, the
					// properties keep whatever default FlowStatus gives them.
					if(xn != null)
						st.CanSeeAttachment = bool.Parse(xn.Attributes["Value"].Value);

					// 允许查看处理意见
					xn = node.SelectSingleNode("ExtendedAttributes/ExtendedAttribute[@Name='CanSeeDealInfo']");
					if(xn != null)
						st.CanSeeDealInfo = bool.Parse(xn.Attributes["Value"].Value);

					// Type 2 keeps PerCount as a raw string and type 1 parses PersonCount as an
					// integer. Type 3 reads DllInfo for ordinary nodes and MailInfo for mail nodes
					// (icon 4). Any other DefineType reads nothing extra.
					if(st.DefineType == 2) // 变量类型
					{
						xn = node.SelectSingleNode("ExtendedAttributes/ExtendedAttribute[@Name='DefineType']/PerCount");
						st.PerCount = xn.Attributes["Value"].Value;
					}
					else if(st.DefineType == 1) // 直接
					{
						xn = node.SelectSingleNode("ExtendedAttributes/ExtendedAttribute[@Name='DefineType']/PersonCount");
						st.PersonCount = int.Parse(xn.Attributes["Value"].Value);
					}
					else if(st.DefineType == 3 && st.intStatusTypeId != 4) // 动态链接库类型
					{
						xn = node.SelectSingleNode("ExtendedAttributes/ExtendedAttribute[@Name='DefineType']/DllInfo");
						st.DllFilename = xn.Attributes["FileName"].Value;
						st.DllClassname = xn.Attributes["ClassName"].Value;
						string strMName = xn.Attributes["MethodName"].Value;
						
						xn = node.SelectSingleNode("Implementation/Tool/ActualParameters");
						string strParas = "";
						// Joins the text of each ActualParameters child with commas and trims the
						// trailing comma. Example: MethodName "Run" with children "a" and "b"
						// gives "a,b," then "a,b", so DllMethodname is "Run(a,b)"; with no
						// children it is "Run()".
						foreach(XmlNode xx in  xn.ChildNodes)
							strParas = strParas + xx.InnerText + ",";
						if(strParas != "")
							strParas = strParas.Substring(0,strParas.Length-1);
				
						st.DllMethodname = strMName + "(" + strParas + ")";
					}
					else if(st.DefineType == 3 && st.intStatusTypeId == 4) // 邮件节点
					{
						xn = node.SelectSingleNode("ExtendedAttributes/ExtendedAttribute[@Name='DefineType']/MailInfo");
						// Mail nodes reuse the Dll fields: DllClassname holds the mail title and
						// DllMethodname the mail body.
						st.DllClassname = xn.Attributes["MailTitle"].Value;
						st.DllMethodname = xn.Attributes["MailBody"].Value;
					}

					// HasBegin and HasEnd are only ever set to true here; a definition with no
					// type 0 or type 1 node leaves them at their prior values.
					if(st.intStatusTypeId == 0)
						HasBegin = true;
					else if(st.intStatusTypeId == 1)
						HasEnd = true;

					gStatusList.Add(st);
				}
			}
			// Virtual activities carry only position, Id, name and icon type, but they join the
			// same gStatusList, so transitions can attach to them by Id.
			nodes = root.GetElementsByTagName("VirtualActivity");
			if(nodes != null)
			{
				foreach(XmlNode node in nodes)
				{
					st = new FlowStatus(0,0,44,44);
					// 结点坐标
					xn = node.SelectSingleNode("ExtendedAttributes/ExtendedAttribute[@Name='Coordinates']");
					st._x = int.Parse(xn.Attributes["xPos"].Value);
					st._y = int.Parse(xn.Attributes["yPos"].Value);
					
					// Id和结点名称
					st.ID = int.Parse(node.Attributes["Id"].Value);
					st.ActivityName = node.Attributes["Name"].Value;
				
					// 结点类型，即开始、结束等等
					xn = node.SelectSingleNode("Icon");
					st.intStatusTypeId = int.Parse(xn.InnerText == "" ? "2" : xn.InnerText);

					gStatusList.Add(st);
				}
			}
			
		    // Transition geometry is read by position from the children of the transition's last
		    // child: 0–3 are _x1.._y2, 4–15 the six bend points x1..y6, 16 lType, 17 LineType,
		    // 18–19 the end point, 20 the begin node Id and 21 the end node Id. Element names are
		    // never checked, so the child order is what matters.
		    nodes = root.GetElementsByTagName("Transition");
			// 得到所有结点，从中找出开始节点和结束节点的连接线，因为后台已经能够分清开始和结束节点，所以说不一定会连接线
			if(nodes != null)
			{
				foreach(XmlNode node in nodes)
				{ 
					dash = new LineStatus();
					// With fewer than 22 children, the indexer returns null and the InnerText
					// access throws NullReferenceException, which ends the load.
					dash._x1 = int.Parse(node.LastChild.ChildNodes[0].InnerText);
					dash._y1 = int.Parse(node.LastChild.ChildNodes[1].InnerText);
					dash._x2 = int.Parse(node.LastChild.ChildNodes[2].InnerText);
					dash._y2 = int.Parse(node.LastChild.ChildNodes[3].InnerText);
					dash.x1 = int.Parse(node.LastChild.ChildNodes[4].InnerText);
					dash.y1 = int.Parse(node.LastChild.ChildNodes[5].InnerText);
					dash.x2 = int.Parse(node.LastChild.ChildNodes[6].InnerText);
					dash.y2 = int.Parse(node.LastChild.ChildNodes[7].InnerText);
					dash.x3 = int.Parse(node.LastChild.ChildNodes[8].InnerText);
					dash.y3 = int.Parse(node.LastChild.ChildNodes[9].InnerText);
					dash.x4 = int.Parse(node.LastChild.ChildNodes[10].InnerText);
					dash.y4 = int.Parse(node.LastChild.ChildNodes[11].InnerText);
					dash.x5 = int.Parse(node.LastChild.ChildNodes[12].InnerText);
					dash.y5 = int.Parse(node.LastChild.ChildNodes[13].InnerText);
					dash.x6 = int.Parse(node.LastChild.ChildNodes[14].InnerText);
					dash.y6 = int.Parse(node.LastChild.ChildNodes[15].InnerText);
					dash.lType = node.LastChild.ChildNodes[16].InnerText;
					dash.LineType = int.Parse(node.LastChild.ChildNodes[17].InnerText);
					dash.lastx = int.Parse(node.LastChild.ChildNodes[18].InnerText);
					dash.lasty = int.Parse(node.LastChild.ChildNodes[19].InnerText);

					dash.ID = int.Parse(node.Attributes["Id"].Value);
					dash.TransitionName= node.Attributes["Name"].Value;

					//条件
					if(node.SelectSingleNode("Condition") != null)
					{
						// A Description element is required only when a Condition exists; without
						// a Condition no description is read and CondType is set to "NONE".
						dash.CondType = node.SelectSingleNode("Condition").Attributes["Type"].Value;
						dash.CondString = node.SelectSingleNode("Condition").InnerText;
						dash.CondDesc = node.SelectSingleNode("Description").InnerText;
					}
					else
						dash.CondType = "NONE";

					// A linear scan compares each node's Id in string form with the stored text,
					// so Id 5 matches "5" but not "05" or " 5". Every matching node gets the line
					// in its Lines, so the link runs both ways. If no node matches, beginNode or
					// endNode keeps the default LineStatus gives it.
					for(int i=0; i < gStatusList.Count; i++) 
					{ 
						// 寻找开始节点
						if(((FlowStatus)(gStatusList[i])).ID.ToString() == (node.LastChild.ChildNodes[20].InnerText))
						{
							// When several nodes share an Id, the last one in the list becomes
							// beginNode, but every one of them gets the line in its Lines.
							dash.beginNode = (FlowStatus)gStatusList[i];
							((FlowStatus)gStatusList[i]).Lines.Add(dash);
						}
						// 寻找结束节点
						if(((FlowStatus)(gStatusList[i])).ID.ToString() == (node.LastChild.ChildNodes[21].InnerText))
						{
							dash.endNode = (FlowStatus)gStatusList[i];
							((FlowStatus)gStatusList[i]).Lines.Add(dash);
						}
					}

					lStatusList.Add(dash);
				}
			}
			
			// Virtual transitions use the same 22-child layout but read no Condition, so CondType
			// keeps the LineStatus default.
			nodes = root.GetElementsByTagName("VirtualTransition");
			// 得到所有结点，从中找出开始节点和结束节点的连接线，因为后台已经能够分清开始和结束节点，所以说不一定会连接线
			if(nodes != null)
			{
				foreach(XmlNode node in nodes)
				{ 
					dash = new LineStatus();
					dash._x1 = int.Parse(node.LastChild.ChildNodes[0].InnerText);
					dash._y1 = int.Parse(node.LastChild.ChildNodes[1].InnerText);
					dash._x2 = int.Parse(node.LastChild.ChildNodes[2].InnerText);
					dash._y2 = int.Parse(node.LastChild.ChildNodes[3].InnerText);
					dash.x1 = int.Parse(node.LastChild.ChildNodes[4].InnerText);
					dash.y1 = int.Parse(node.LastChild.ChildNodes[5].InnerText);
					dash.x2 = int.Parse(node.LastChild.ChildNodes[6].InnerText);
					dash.y2 = int.Parse(node.LastChild.ChildNodes[7].InnerText);
					dash.x3 = int.Parse(node.LastChild.ChildNodes[8].InnerText);
					dash.y3 = int.Parse(node.LastChild.ChildNodes[9].InnerText);
					dash.x4 = int.Parse(node.LastChild.ChildNodes[10].InnerText);
					dash.y4 = int.Parse(node.LastChild.ChildNodes[11].InnerText);
					dash.x5 = int.Parse(node.LastChild.ChildNodes[12].InnerText);
					dash.y5 = int.Parse(node.LastChild.ChildNodes[13].InnerText);
					dash.x6 = int.Parse(node.LastChild.ChildNodes[14].InnerText);
					dash.y6 = int.Parse(node.LastChild.ChildNodes[15].InnerText);
					dash.lType = node.LastChild.ChildNodes[16].InnerText;
					dash.LineType = int.Parse(node.LastChild.ChildNodes[17].InnerText);
					dash.lastx = int.Parse(node.LastChild.ChildNodes[18].InnerText);
					dash.lasty = int.Parse(node.LastChild.ChildNodes[19].InnerText);

					dash.ID = int.Parse(node.Attributes["Id"].Value);
					dash.TransitionName= node.Attributes["Name"].Value;

					for(int i=0; i < gStatusList.Count; i++) 
					{ 
						// 寻找开始节点
						if(((FlowStatus)(gStatusList[i])).ID.ToString() == (node.LastChild.ChildNodes[20].InnerText))
						{
							dash.beginNode = (FlowStatus)gStatusList[i];
							((FlowStatus)gStatusList[i]).Lines.Add(dash);
						}
						// 寻找结束节点
						if(((FlowStatus)(gStatusList[i])).ID.ToString() == (node.LastChild.ChildNodes[21].InnerText))
						{
							dash.endNode = (FlowStatus)gStatusList[i];
							((FlowStatus)gStatusList[i]).Lines.Add(dash);
						}
					}

					lStatusList.Add(dash);
				}
			}

			// 默认选中节点模式
			btnYd.Checked = true;
		}

		/// <summary>
		/// 根据节点的类型绘制相应的图形 
		/// </summary>
		/// <param name="iCount">count值为1、5等值时绘制普通的节点，6代表开始节点，7代表结束节点</param>
		/// <param name="g">Graphics对象</param>
		/// <param name="gStatus">状态</param>

		public void drawNode(int iCount, Graphics g, FlowStatus gStatus)
		{
			// The node type picks one of the eight images in imgList; a type outside 0–7 leaves
			// Simg null, and DrawImage then throws ArgumentNullException.
			int flag = gStatus.intStatusTypeId;
			Image Simg = null;

			switch(flag)
			{
				case 0:
					Simg = imgList.Images[0];
					break;
				case 1:
					Simg = imgList.Images[1];
					break;
				case 2:
					Simg = imgList.Images[2];
					break;
				case 3:
					Simg = imgList.Images[3];
					break;
				case 4:
					Simg = imgList.Images[4];
					break;
				case 5:
					Simg = imgList.Images[5];
					break;
				case 6:
					Simg = imgList.Images[6];
					break;
				case 7:
					Simg = imgList.Images[7];
					break;
			}
			
			int x,y,w,h;

			x = gStatus._x;
			y = gStatus._y;
			w = gStatus._w;
			h = gStatus._h;
			
			string sText;
			
			sText =  gStatus.strStatusName;

			Pen gPen = new Pen(Color.Black,2);

			// The image is stretched to the node's _w × _h box at (_x, _y), so resizing a node
			// scales its icon.
			g.DrawImage(Simg,x,y,w,h);
			

			// The name goes below the node, shifted left of TopPoint.X by 3.5 pixels per byte in
			// the system default encoding. With integer division, a name of 4 bytes moves 4*7/2 =
			// 14 pixels left. Types 6 and 7 never get a name.
			if (showname && gStatus.ActivityName!=null && gStatus.intStatusTypeId != 6 && gStatus.intStatusTypeId != 7)
				using(System.Drawing.SolidBrush nameBrush=new  System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(1,132,1)))
				g.DrawString(gStatus.ActivityName,nodefont,nameBrush,(float)gStatus.TopPoint.X-System.Text.Encoding.Default.GetBytes(gStatus.ActivityName).Length*7/2,gStatus._y+gStatus._h);
		}


		/// <summary>
		/// 形成线条两边的水薄薄的墙，让线条可以被选中，调整
		/// </summary>
		/// <param name="objStatus">状态</param>
		/// <param name="g">Graphics对象</param>
		public void DrawMargin(FlowStatus objStatus, Graphics g)
		{
			// Draws a dotted lime frame one pixel outside the node, then an 8×8 black box filled
			// with a 7×7 lime square at each of the four connection points. The pens and brush are
			// disposed at the end because they are created on every call.
			System.Drawing.Pen pp = new Pen(Color.Lime);
			System.Drawing.Pen mypen = new Pen(Color.Black);
			System.Drawing.SolidBrush mybrush = new SolidBrush(Color.Lime);
			pp.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;

			g.DrawRectangle(pp, objStatus._x - 1,objStatus._y - 1,objStatus._w +1,objStatus._h + 1);

			g.DrawRectangle(mypen, objStatus.LeftPoint.X - 5 ,objStatus.LeftPoint.Y - 4 ,8 , 8);
			g.FillRectangle(mybrush, objStatus.LeftPoint.X - 4 , objStatus.LeftPoint.Y -3 , 7, 7);

			g.DrawRectangle(mypen, objStatus.TopPoint.X - 4 ,objStatus.TopPoint.Y - 5 ,8 , 8);
			g.FillRectangle(mybrush, objStatus.TopPoint.X - 3 , objStatus.TopPoint.Y - 4 , 7, 7);

			g.DrawRectangle(mypen, objStatus.RightPoint.X - 4,objStatus.RightPoint.Y- 4 ,8 , 8);
			g.FillRectangle(mybrush, objStatus.RightPoint.X  - 3, objStatus.RightPoint.Y-3  , 7, 7);

			g.DrawRectangle(mypen, objStatus.BottomPoint.X - 5,objStatus.BottomPoint.Y  - 4 ,8 , 8);
			g.FillRectangle(mybrush, objStatus.BottomPoint.X - 4, objStatus.BottomPoint.Y - 3 , 7, 7);
			pp.Dispose();
			mypen.Dispose();
			mybrush.Dispose();
		}
		
		/// <summary>
		/// 画出线条被选中的效果
		/// </summary>
		/// <param name="g2">Graphics对象</param>
		/// <param name="lStatus">线条状态</param>
		public void DrawLineMargin(Graphics g2,LineStatus lStatus)
		{
			// Each segment gets a 6×6 handle at its midpoint. A segment with equal x values is
			// taken as vertical and the midpoint is found along y; otherwise the y of its first
			// point is used. Example: x1 = x2 = 100, y1 = 20, y2 = 60 centres the handle at (100,
			// 40), with its outline at (97, 37).
			if(lStatus.x1 == lStatus.x2)
			{
				g2.DrawRectangle(Pens.Black,lStatus.x1 - 3,lStatus.y1 + (lStatus.y2 - lStatus.y1) / 2 - 3,6,6);
				g2.FillRectangle(Brushes.Lime,lStatus.x1 - 2,lStatus.y1 + (lStatus.y2 - lStatus.y1) / 2 - 2,5,5);
			}
			else
			{
				g2.DrawRectangle(Pens.Black,lStatus.x1 + (lStatus.x2 - lStatus.x1) / 2 - 3,lStatus.y1 - 3,6,6);
				g2.FillRectangle(Brushes.Lime,lStatus.x1 + (lStatus.x2 - lStatus.x1) / 2 - 2,lStatus.y1 - 2,5,5);
			}

		
			// The first two segments always get handles; the third is skipped for LineType 1 and
			// 2, the fourth only for the listed types, and the fifth only for types 5, 8, 15 and
			// 18.
			if(lStatus.x2 == lStatus.x3)
			{
				g2.DrawRectangle(Pens.Black,lStatus.x2 - 3,lStatus.y2 + (lStatus.y3 - lStatus.y2) / 2 - 3,6,6);
				g2.FillRectangle(Brushes.Lime,lStatus.x2 - 2,lStatus.y2 + (lStatus.y3 - lStatus.y2) / 2 - 2,5,5);
			}
			else
			{
				g2.DrawRectangle(Pens.Black,lStatus.x2 + (lStatus.x3 - lStatus.x2) / 2 - 3,lStatus.y2 - 3,6,6);
				g2.FillRectangle(Brushes.Lime,lStatus.x2 + (lStatus.x3 - lStatus.x2) / 2 - 2,lStatus.y2 - 2,5,5);
			}

		
			if(lStatus.LineType != 1 && lStatus.LineType != 2)
				if(lStatus.x3 == lStatus.x4)
				{
					g2.DrawRectangle(Pens.Black,lStatus.x3 - 3,lStatus.y3 + (lStatus.y4 - lStatus.y3) / 2 - 3,6,6);
					g2.FillRectangle(Brushes.Lime,lStatus.x3 - 2,lStatus.y3 + (lStatus.y4 - lStatus.y3) / 2 - 2,5,5);
				}
				else
				{
					g2.DrawRectangle(Pens.Black,lStatus.x3 + (lStatus.x4 - lStatus.x3) / 2 - 3,lStatus.y3 - 3,6,6);
					g2.FillRectangle(Brushes.Lime,lStatus.x3 + (lStatus.x4 - lStatus.x3) / 2 - 2,lStatus.y3 - 2,5,5);
				}

		
			// This set of LineType values decides which lines have a fourth segment that gets a
			// midpoint handle.
			if(lStatus.LineType == 6 || lStatus.LineType == 7 || lStatus.LineType == 10 || lStatus.LineType == 11 || lStatus.LineType == 12 || lStatus.LineType == 13 || lStatus.LineType == 16 || lStatus.LineType == 17 || lStatus.LineType == 8||lStatus.LineType == 15 || lStatus.LineType == 18 || lStatus.LineType == 5)         									
				if(lStatus.x4 == lStatus.x5)
		  		{
					g2.DrawRectangle(Pens.Black,lStatus.x4 - 3,lStatus.y4 + (lStatus.y5 - lStatus.y4) / 2 - 3,6,6);
					g2.FillRectangle(Brushes.Lime,lStatus.x4 - 2,lStatus.y4 + (lStatus.y5 - lStatus.y4) / 2 - 2,5,5);
				}
				else
				{
					g2.DrawRectangle(Pens.Black,lStatus.x4 + (lStatus.x5 - lStatus.x4) / 2 - 3,lStatus.y5 - 3   ,6,6);
					g2.FillRectangle(Brushes.Lime,lStatus.x4 + (lStatus.x5 - lStatus.x4) / 2 - 2,lStatus.y4 - 2,5,5);
				}

		
			// Only LineType 5, 8, 15 and 18 have a fifth segment, from (x5, y5) to (x6, y6), that
			// gets a midpoint handle.
			if(lStatus.LineType == 8 || lStatus.LineType == 18 || lStatus.LineType == 15 || lStatus.LineType == 5 )
				if(lStatus.x5 == lStatus.x6)
				{
					g2.DrawRectangle(Pens.Black,lStatus.x5 - 3,lStatus.y5 + (lStatus.y6 - lStatus.y5) / 2 - 3,6,6);
					g2.FillRectangle(Brushes.Lime,lStatus.x5 - 2,lStatus.y5 + (lStatus.y6 - lStatus.y5) / 2 - 2,5,5);
		      	}
				else
				{
					g2.DrawRectangle(Pens.Black,lStatus.x5 + (lStatus.x6 - lStatus.x5) / 2 - 3,lStatus.y6 - 3,6,6);
					g2.FillRectangle(Brushes.Lime,lStatus.x5 + (lStatus.x6 - lStatus.x5) / 2 - 2,lStatus.y5 - 2,5,5);
				}

		
			//起点
			g2.DrawRectangle(Pens.Black, lStatus.x1 - 3 ,lStatus.y1 - 3 ,6, 6);
			// The start (x1, y1) and end (lastx, lasty) get red handles, which set them apart from
			// the lime midpoint handles.
			g2.FillRectangle(Brushes.Red, lStatus.x1 - 2 ,lStatus.y1 - 2 ,5, 5);
			
			//添加最后点
			g2.DrawRectangle(Pens.Black, lStatus.lastx - 3 ,lStatus.lasty - 3 ,6, 6);
			g2.FillRectangle(Brushes.Red, lStatus.lastx - 2 ,lStatus.lasty - 2 ,5, 5);

		}

		/// <summary>
		/// 画出线条中动态变化的线，当拖动调整线时
		/// </summary>
		/// <param name="g">Graphics对象</param>
		/// <param name="lStatus">线条状态</param>
		/// <param name="x">x坐标</param>
		/// <param name="y">y坐标</param>
		private void DrawPartLine(System.Drawing.Graphics g,LineStatus lStatus,int x,int y)
		{
			// WhichX1 and WhichX2 name the two bend points of the dragged segment. A vertical
			// segment (equal x values) moves sideways to x and a horizontal one (equal y values)
			// moves to y. The three affected segments are redrawn and the new coordinate is
			// written back into lStatus, so the caller's line object changes. A pair not listed
			// below draws nothing.
			Pen mypen = new Pen(lStatus.PenColor);
			
			if(lStatus.WhichX1 == "x2" && lStatus.WhichX2 == "x3")
				if(lStatus.x2 == lStatus.x3)  // 判断 x2 和 x3是否重合，重合则说明是左右调整
				{
					// Example: x2 = x3 = 100 dragged to x = 130 draws (x1,y1)-(130,y2),
					// (130,y2)-(130,y3) and (130,y3)-(x4,y4), then sets x2 and x3 to 130.
					g.DrawLine(mypen,lStatus.x1,lStatus.y1,x,lStatus.y2);  // 画出改变过的线
					g.DrawLine(mypen,x,lStatus.y2,x,lStatus.y3);
					g.DrawLine(mypen,x,lStatus.y3,lStatus.x4,lStatus.y4);

					lStatus.x2 = x;  // 对象的属性相应改变
					lStatus.x3 = x;
				}
				else if(lStatus.y2 == lStatus.y3) // 判断y是否重合，重合则是上下调整
				{
					g.DrawLine(mypen,lStatus.x1,lStatus.y1,lStatus.x2,y);
					g.DrawLine(mypen,lStatus.x2,y,lStatus.x3,y);
					g.DrawLine(mypen,lStatus.x3,y,lStatus.x4,lStatus.y4);

					lStatus.y2 = y;
					lStatus.y3 = y;
				}

			// Same rule one segment further along: the neighbours are (x2, y2) before and (x5, y5)
			// after.
			if(lStatus.WhichX1 == "x3" && lStatus.WhichX2 == "x4")
				if(lStatus.x3 == lStatus.x4)
				{
					g.DrawLine(mypen,lStatus.x2,lStatus.y2,x,lStatus.y3);
					g.DrawLine(mypen,x,lStatus.y3,x,lStatus.y4);
					g.DrawLine(mypen,x,lStatus.y4,lStatus.x5,lStatus.y5);

					lStatus.x3 = x;
					lStatus.x4 = x;	
				}
				else if(lStatus.y3 == lStatus.y4)
				{
					g.DrawLine(mypen,lStatus.x2,lStatus.y2,lStatus.x3,y);
					g.DrawLine(mypen,lStatus.x3,y,lStatus.x4,y);
					g.DrawLine(mypen,lStatus.x4,y,lStatus.x5,lStatus.y5);

					lStatus.y3 = y;
					lStatus.y4 = y;	
				}

			// Last movable segment: its neighbours run back to (x3, y3) and on to (x6, y6).
			if(lStatus.WhichX1 == "x4" && lStatus.WhichX2 == "x5")
				if(lStatus.x4 == lStatus.x5)
				{
					g.DrawLine(mypen,lStatus.x3,lStatus.y3,x,lStatus.y4);
					g.DrawLine(mypen,x,lStatus.y4,x,lStatus.y5);
					g.DrawLine(mypen,x,lStatus.y5,lStatus.x6,lStatus.y6);

					lStatus.x4 = x;
					lStatus.x5 = x;	
				}
				else if(lStatus.y4 == lStatus.y5)
				{
					g.DrawLine(mypen,lStatus.x3,lStatus.y3,lStatus.x4,y);
					g.DrawLine(mypen,lStatus.x4,y,lStatus.x5,y);
					g.DrawLine(mypen,lStatus.x5,y,lStatus.x6,lStatus.y6);

					lStatus.y4 = y;
					lStatus.y5 = y;	
				}
			// The pen is built from the line's own PenColor on each call, so it is disposed here.
			mypen.Dispose();
		}

		/// <summary>
		/// 画出线的两部分
		/// </summary>
		/// <param name="g">Graphics对象</param>
		/// <param name="lStatus">线条状态</param>
		private void DrawPartLine(System.Drawing.Graphics g,LineStatus lStatus)
		{
			// Uses the same WhichX1/WhichX2 pairs as the overload above and paints, in white, the
			// same three segments that overload redraws, taken at their current coordinates.
			if(lStatus.WhichX1 == "x2" && lStatus.WhichX2 == "x3")
			{
				g.DrawLine(Pens.White,lStatus.x1,lStatus.y1,lStatus.x2,lStatus.y2);
				g.DrawLine(Pens.White,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
				g.DrawLine(Pens.White,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
			}

			if(lStatus.WhichX1 == "x3" && lStatus.WhichX2 == "x4")
			{
				g.DrawLine(Pens.White,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
				g.DrawLine(Pens.White,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
				g.DrawLine(Pens.White,lStatus.x4,lStatus.y4,lStatus.x5,lStatus.y5);
			}

			if(lStatus.WhichX1 == "x4" && lStatus.WhichX2 == "x5")
			{
				g.DrawLine(Pens.White,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
				g.DrawLine(Pens.White,lStatus.x4,lStatus.y4,lStatus.x5,lStatus.y5);
				g.DrawLine(Pens.White,lStatus.x5,lStatus.y5,lStatus.x6,lStatus.y6);
			}
		}


	}
}
