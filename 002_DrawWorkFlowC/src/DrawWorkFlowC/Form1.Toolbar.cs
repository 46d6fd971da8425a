/*
 * Handles toolbar buttons that share one click handler: drawing buttons switch the cursor to a
 * crosshair, the move button switches it to a four-way arrow, and the save button serializes the
 * drawn workflow. Saving loads the stored definition document for wfid and empties its four
 * activity and transition sections. It then walks gStatusList to check each node and write it as
 * an Activity or VirtualActivity, and walks lStatusList to write each line as a Transition or
 * VirtualTransition. Nodes with intStatusTypeId 6 or 7 act as AND and XOR connectors, and
 * transitions write around them. The canvas is rendered to a base64 PNG and stored with the XML in
 * one row of T_E_WF_Define; any failed check returns before that update.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using SYVIZA.DB;

namespace DrawWorkFlowC
{
	/// <summary>
	/// Form1 的摘要说明。
	/// </summary>
	public partial class Form1 : System.Windows.Forms.Form
	{
      
      

		/// <summary>
		/// One handler serves several buttons, so the branch is picked by comparing sender against
		/// each button field; a sender matching none of them does nothing.
		/// </summary>
		private void btnYd_Click(object sender, System.EventArgs e)
		{
			// Every node-placing and line-drawing button lands here and only changes the cursor;
			// the shape itself is created by the canvas mouse handling, not by this click.
			if(sender.Equals(this.btnKs)||sender.Equals(this.btnPt)
                ||sender.Equals(this.btnJs)||sender.Equals(this.btnDll)                
                ||sender.Equals(this.btnYj) || sender.Equals(this.btnAnd)
                || sender.Equals(this.btnXor) || sender.Equals(this.btnXorNode)
                ||sender.Equals(this.btnPt2) || sender.Equals(this.btnAndNode))
			{
				this.Cursor = Cursors.Cross;
			}
			else if(sender.Equals(this.btnYd))
			{
				// The move button shows the four-way arrow cursor.
				this.Cursor = Cursors.SizeAll;
			}
			else if(sender.Equals(this.btnSave))
			{
				// Save path: the document is a local object, so every early return below throws
				// away the half-built XML and leaves the stored definition untouched.
				FlowStatus fsTemp=null;
				LineStatus lsTemp=null;
				XmlDocument xmlDoc=new XmlDocument();
				 // Loads the current definition for this workflow into xmlDoc so that every part
				 // of the document outside the four cleared sections is kept as stored.
				 BaseFunction.LoadXmlDoc(xmlDoc,wfid); 
				XmlElement xmlRoot=xmlDoc.DocumentElement;

                // Each lookup takes the first element with that tag anywhere under the root; the
                // loaded document must contain all four, or the RemoveAll calls below throw.
                XmlNode xmlActivities = xmlRoot.GetElementsByTagName("Activities")[0];
                XmlNode xmlVActivities = xmlRoot.GetElementsByTagName("VirtualActivities")[0];

                XmlNode xmlTransitions = xmlRoot.GetElementsByTagName("Transitions")[0];
                XmlNode xmlVTransitions = xmlRoot.GetElementsByTagName("VirtualTransitions")[0];

                // Emptying all four sections lets every node and line be written fresh, so deleted
                // shapes disappear from the saved file instead of lingering. RemoveAll also strips
                // attributes on these container elements.
                xmlActivities.RemoveAll();
                xmlVActivities.RemoveAll();

                xmlTransitions.RemoveAll();
                xmlVTransitions.RemoveAll();

				// These holders are reused for each level of nesting: xmlY is the activity or
				// transition element, xmlT its child section, and xmlT1 to xmlT4 the deeper levels
				// built inside it.
				XmlAttribute xmlAttr=null;
				XmlElement xmlY=null;
				XmlElement xmlT=null;
				XmlElement xmlT1=null;
				XmlElement xmlT2=null;
				XmlElement xmlT3=null;
				XmlElement xmlT4=null;
				// The begin and end checks run before any node is written, so a diagram missing
				// either one gets the error message and nothing else.
				if(!HasBegin)
				{
					MessageBox.Show("流程没有开始节点!","错误",MessageBoxButtons.OK,MessageBoxIcon.Error);
					return;
				}
				if(!HasEnd)
				{
					MessageBox.Show("流程没有结束节点!","错误",MessageBoxButtons.OK,MessageBoxIcon.Error);
					return;
				}
				//判断逻辑连接源结点和目标结点至少一个为AND、XOR节点
				for(int i=0;i<lStatusList.Count;i++)
				{
					// Only lines whose lType is "xor" are checked here; other line types may
					// connect any two nodes.
					if (((LineStatus)lStatusList[i]).lType == "xor")
					{
						lsTemp = (LineStatus)lStatusList[i];
						// A line marked "xor" is rejected only when neither of its ends has type 6
						// or 7; one connector end is enough to pass.
						if (lsTemp.beginNode.intStatusTypeId != 6
							&& lsTemp.beginNode.intStatusTypeId != 7
							&& lsTemp.endNode.intStatusTypeId != 6
							&& lsTemp.endNode.intStatusTypeId != 7)
						{
							MessageBox.Show("逻辑连接线的首节点和尾节点至少要有一个为XOR或AND节点!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
							return;
						}
					}
						
				}
				//判断结点中至少要有一条转入线和一条转出线
				for(int i=0;i<gStatusList.Count;i++)
				{
					// This loop both validates and writes each node, so a node that fails a check
					// stops the save after earlier nodes were already appended to the discarded
					// document.
					fsTemp=(FlowStatus)gStatusList[i];
					// Type 0 nodes need only an outgoing line and type 1 nodes only an incoming
					// one. Every other type, connectors included, needs at least one of each.
					if(fsTemp.intStatusTypeId==0)
					{
						if(fsTemp.OutLineCount==0)
						{
							MessageBox.Show("流程定义不完整,开始节点没有转出线!","错误",MessageBoxButtons.OK,MessageBoxIcon.Error);
							return;
						}
					}
					else if(fsTemp.intStatusTypeId==1)
					{
						if(fsTemp.InLineCount==0)
						{
							MessageBox.Show("流程定义不完整,结束节点没有转入线!","错误",MessageBoxButtons.OK,MessageBoxIcon.Error);
							return;
						}
					}
					else
					{
						if(fsTemp.InLineCount==0 || fsTemp.OutLineCount==0)
						{
							MessageBox.Show("流程定义不完整,中间节点没有转入线或转出线!","错误",MessageBoxButtons.OK,MessageBoxIcon.Error);
							return;
						}
					}
                    
					// Extra rules for the type 6 and 7 connectors.
					if(fsTemp.intStatusTypeId==6 || fsTemp.intStatusTypeId==7)
					{
						// A connector whose two GetLineCount results, for arguments 0 and 1, are
						// both one is rejected. For example, a connector with one line in and one
						// line out fails, while one with one line in and two out passes.
						if(this.GetLineCount(fsTemp,0)==1 && this.GetLineCount(fsTemp,1)==1)
						{
							MessageBox.Show("AND节点和XOR节点的转出和转移线数量不能都为一条!","错误",MessageBoxButtons.OK,MessageBoxIcon.Error);
							return;
						}
						//只验证一个节点的特殊条件满足要求
						for(int j=0;j<fsTemp.Lines.Count;j++)
						{
							// Each line in the connector's Lines is classified by which end is
							// this node, so a line that starts here is checked on its far end and
							// a line ending here is checked on its source.
							if (((LineStatus)fsTemp.Lines[j]).beginNode == fsTemp)
							{
								if (((LineStatus)fsTemp.Lines[j]).endNode.intStatusTypeId == 6
									|| ((LineStatus)fsTemp.Lines[j]).endNode.intStatusTypeId == 7)
								{
									MessageBox.Show("两个虚节点(AND,XOR)不能直接相连!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
									return;
								}
							}
							else if (((LineStatus)fsTemp.Lines[j]).endNode == fsTemp)
							{
								// A line entering the connector is rejected when its source node
								// has opertype set, whichever connector type this is.
								if (((LineStatus)fsTemp.Lines[j]).beginNode.opertype)
								{
									MessageBox.Show("对于Join是And的节点的上一步所有节点不能出现指定下一步节点处理人!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
									return;
								}
								if (((LineStatus)fsTemp.Lines[j]).beginNode.intStatusTypeId == 6
									|| ((LineStatus)fsTemp.Lines[j]).beginNode.intStatusTypeId == 7)
								{
									MessageBox.Show("两个虚节点(AND,XOR)不能直接相连!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
									return;
								}
									
							}
						}
						// Connectors go into VirtualActivities, and the element built here is
						// appended to that section once the node is finished.
						xmlY=xmlDoc.CreateElement("VirtualActivity");
					} //end if
					else
					{
						xmlY=xmlDoc.CreateElement("Activity");
					}
					xmlAttr=xmlDoc.CreateAttribute("Id");
					xmlAttr.Value=fsTemp.ID.ToString();
					xmlY.Attributes.Append(xmlAttr);
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value=fsTemp.ActivityName;
					xmlY.Attributes.Append(xmlAttr);
					// Connectors get no Implementation, Deadline or FinishMode; only ordinary
					// activities carry them.
					if(fsTemp.intStatusTypeId!=6 && fsTemp.intStatusTypeId!=7)
					{
						xmlT=xmlDoc.CreateElement("Implementation");
						xmlT1=xmlDoc.CreateElement("Tool");
						xmlAttr=xmlDoc.CreateAttribute("Id");
						// For type 3 nodes the tool Id is the text of DllMethodname before the
						// first "(": "Run(a,b)" gives "Run". All other node types take their tool
						// Id from TableStyle.
						if(fsTemp.intStatusTypeId==3)
						{
							string[] strfunname=fsTemp.DllMethodname.Split("(".ToCharArray());
							xmlAttr.Value=strfunname[0];
						}
						else
						{
							xmlAttr.Value=fsTemp.TableStyle;
						}
						xmlT1.Attributes.Append(xmlAttr);
						xmlAttr=xmlDoc.CreateAttribute("Type");
						xmlAttr.Value="APPLICATION";
						xmlT1.Attributes.Append(xmlAttr);
						if(fsTemp.intStatusTypeId==3)
						{
							// The ActualParameters element is always added for type 3 nodes, even
							// when it ends up empty.
							xmlT2=xmlDoc.CreateElement("ActualParameters");
							string[] strfunname=fsTemp.DllMethodname.Split("(".ToCharArray());
							// With no "(" the split yields one piece and no parameters are
							// written.
							if(strfunname.Length>1)
							{
								// The last character, the closing bracket, is cut off before
								// splitting on commas. "Run(a,b)" leaves "a,b)", which becomes
								// "a,b" and then "a" and "b".
								string[] strarray=strfunname[1].Substring(0,strfunname[1].Length-1).Split(",".ToCharArray());//去掉参数后括号
								// An empty bracket pair, as in "Run()", gives a single empty
								// piece, so no ActualParameter is written. The pieces are not
								// trimmed, so spaces after commas stay in the text.
								if(strarray[0].Trim()!="")
								{
									foreach(string strparam in strarray)
									{
										xmlT3=xmlDoc.CreateElement("ActualParameter");
										xmlT3.InnerText=strparam;
										xmlT2.AppendChild(xmlT3);
									}
								}
							}
							xmlT1.AppendChild(xmlT2);
						}
						xmlT.AppendChild(xmlT1);
						xmlY.AppendChild(xmlT);
						xmlT=xmlDoc.CreateElement("Deadline");
						xmlY.AppendChild(xmlT);
						xmlT=xmlDoc.CreateElement("FinishMode");
						// FinishMode's child element is named by the node's FinishMode string, so
						// that string must be a legal XML name or CreateElement throws.
						xmlT1=xmlDoc.CreateElement(fsTemp.FinishMode);
						xmlT.AppendChild(xmlT1);
						xmlY.AppendChild(xmlT);
					}
					// Every node, connectors included, records its type id as Icon text.
					xmlT=xmlDoc.CreateElement("Icon");
					xmlT.InnerText=fsTemp.intStatusTypeId.ToString();
					xmlY.AppendChild(xmlT);
					if(fsTemp.intStatusTypeId!=6 && fsTemp.intStatusTypeId!=7)
					{
						xmlT=xmlDoc.CreateElement("Limit");
						xmlY.AppendChild(xmlT);
					}
					if(fsTemp.intStatusTypeId!=6 && fsTemp.intStatusTypeId!=7)
					{
						xmlT=xmlDoc.CreateElement("Performer");
						// Performer joins SelType and PerformInfo with a "|" separator into one
						// text value.
						xmlT.InnerText=fsTemp.SelType+"|"+fsTemp.PerformInfo;
						xmlY.AppendChild(xmlT);
						xmlT=xmlDoc.CreateElement("Priority");
						xmlY.AppendChild(xmlT);
						// fsJoinTemp and join_tranID receive the node and line id that
						// GetSplitType or GetJoinType find for this activity; both are reset
						// before each call.
						FlowStatus fsJoinTemp=null;
						int join_tranID=0;							
						xmlT=xmlDoc.CreateElement("TransitionRestrictions");
						xmlT1=xmlDoc.CreateElement("TransitionRestriction");	
						// These counters limit how many outgoing lines may carry each special
						// condition type. They are only counted while building the Split.
						int agreeOrOtherwise=0;
						int rejectOrException=0; 
						// End nodes (type 1) get no Split element, and start nodes (type 0) get no
						// Join element further down.
						if(fsTemp.intStatusTypeId!=1)
						{
							xmlT2=xmlDoc.CreateElement("Split");
							xmlAttr=xmlDoc.CreateAttribute("Type");
							// Type 2 nodes, labelled "Sign" in ActivityType, always get an XOR
							// split that lists every line starting at this node.
							if(fsTemp.intStatusTypeId==2)//XOR节点
							{
								xmlAttr.Value="XOR";
								xmlT2.Attributes.Append(xmlAttr);
								xmlT3=xmlDoc.CreateElement("TransitionRefs");
								for(int j=0;j<fsTemp.Lines.Count;j++)
								{
									if(((LineStatus)fsTemp.Lines[j]).beginNode==fsTemp) //输出线
									{
										xmlT4=xmlDoc.CreateElement("TransitionRef");
										xmlAttr=xmlDoc.CreateAttribute("Id");
										xmlAttr.Value=((LineStatus)fsTemp.Lines[j]).ID.ToString();
										xmlT4.Attributes.Append(xmlAttr);
										xmlT3.AppendChild(xmlT4);
										// For example, outgoing lines typed AGREE, REJECT, AGREE
										// push agreeOrOtherwise to 2 on the third line and the
										// save stops.
										if(((LineStatus)fsTemp.Lines[j]).CondType=="AGREE")
											agreeOrOtherwise++;
										else if(((LineStatus)fsTemp.Lines[j]).CondType=="REJECT")
											rejectOrException++;																	
										if(agreeOrOtherwise>1)
										{
											MessageBox.Show("节点"+fsTemp.ActivityName+"后面条件类型为\"同意\"的线最多只能有一条!","错误",MessageBoxButtons.OK,MessageBoxIcon.Error);
											return ;
										}
										if(rejectOrException>1)
										{
											MessageBox.Show("节点"+fsTemp.ActivityName+"条件类型为\"不同意\"的线最多只能有一条!","错误",MessageBoxButtons.OK,MessageBoxIcon.Error);
											return ;
										}										
									}
								}
							}
							else
							{
								join_tranID=0;
								// Split rules for all other types depend on the node that
								// GetSplitType returns, and on the line id it hands back through
								// join_tranID.
								fsJoinTemp=GetSplitType(fsTemp,out join_tranID);	//检查相应节点是否为选择节点(OTHERWISE) 返回OTHERWISE的Lines
								// When GetSplitType returns an ordinary node, the split is a plain
								// AND with the single line join_tranID.
								if(fsJoinTemp.intStatusTypeId!=6 && fsJoinTemp.intStatusTypeId!=7)
								{
									xmlAttr.Value="AND";
									xmlT2.Attributes.Append(xmlAttr);
									xmlT3=xmlDoc.CreateElement("TransitionRefs");
									xmlT4=xmlDoc.CreateElement("TransitionRef");
									xmlAttr=xmlDoc.CreateAttribute("Id");
									xmlAttr.Value=join_tranID.ToString();
									xmlT4.Attributes.Append(xmlAttr);
									xmlT3.AppendChild(xmlT4);
								}
								else
								{
									// A connector decides the split type: 6 writes AND and 7
									// writes XOR.
									if(fsJoinTemp.intStatusTypeId==6)
										xmlAttr.Value="AND";
									else if(fsJoinTemp.intStatusTypeId==7)
										xmlAttr.Value="XOR";
								
									xmlT2.Attributes.Append(xmlAttr);
									xmlT3=xmlDoc.CreateElement("TransitionRefs");
									
									// When GetLineCount of the connector with argument 0 is one,
									// the split lists every line leaving the connector, so
									// references skip past it to the lines beyond. At most one
									// OTHERWISE and one DEFAULTEXECEPTION line are allowed.
									if(GetLineCount(fsJoinTemp,0)==1)
									{
										for(int j=0;j<fsJoinTemp.Lines.Count;j++)
										{
											if(((LineStatus)fsJoinTemp.Lines[j]).beginNode==fsJoinTemp)
											{
												xmlT4=xmlDoc.CreateElement("TransitionRef");
												xmlAttr=xmlDoc.CreateAttribute("Id");
												xmlAttr.Value=((LineStatus)fsJoinTemp.Lines[j]).ID.ToString();
												xmlT4.Attributes.Append(xmlAttr);
												xmlT3.AppendChild(xmlT4);

												if(((LineStatus)fsJoinTemp.Lines[j]).CondType=="OTHERWISE")
													agreeOrOtherwise++;
												else if(((LineStatus)fsJoinTemp.Lines[j]).CondType=="DEFAULTEXECEPTION")
													rejectOrException++;																			
												if(agreeOrOtherwise>1)
												{
													MessageBox.Show("节点"+fsTemp.ActivityName+"后面条件类型为OTHERWISE的线最多只能有一条!","错误",MessageBoxButtons.OK,MessageBoxIcon.Error);
													return ;
												}
												if(rejectOrException>1)
												{
													MessageBox.Show("节点"+fsTemp.ActivityName+"条件类型为DEFAULTEXECEPTION的线最多只能有一条!","错误",MessageBoxButtons.OK,MessageBoxIcon.Error);
													return ;
												}											
											}
										}										
									}
									else
									{
										// Otherwise the split lists only the single line id from
										// GetSplitType.
										xmlT4=xmlDoc.CreateElement("TransitionRef");
										xmlAttr=xmlDoc.CreateAttribute("Id");
										xmlAttr.Value=join_tranID.ToString();
										xmlT4.Attributes.Append(xmlAttr);
										xmlT3.AppendChild(xmlT4);

									}
								}
							}							
							xmlT2.AppendChild(xmlT3);
							xmlT1.AppendChild(xmlT2);
						}
				//转移条件改写到Join属性中:start 工作流中 实际能用的关键字JOIN
						if(fsTemp.intStatusTypeId!=0)
						{
							xmlT2=xmlDoc.CreateElement("Join");
							xmlAttr=xmlDoc.CreateAttribute("Type");
							join_tranID=0;
							fsJoinTemp=GetJoinType(fsTemp,out join_tranID);	//检查相应节点是否为选择节点(OTHERWISE) 返回OTHERWISE的Lines
							// An ordinary node from GetJoinType gives an AND join on the single
							// line join_tranID.
							if(fsJoinTemp.intStatusTypeId!=6 && fsJoinTemp.intStatusTypeId!=7)
							{
								xmlAttr.Value="AND";
								xmlT2.Attributes.Append(xmlAttr);
								xmlT3=xmlDoc.CreateElement("TransitionRefs");
								xmlT4=xmlDoc.CreateElement("TransitionRef");
								xmlAttr=xmlDoc.CreateAttribute("Id");
								xmlAttr.Value=join_tranID.ToString();
								xmlT4.Attributes.Append(xmlAttr);
								xmlT3.AppendChild(xmlT4);
							}
							else
							{
								if(fsJoinTemp.intStatusTypeId==6)
									xmlAttr.Value="AND";
								else if(fsJoinTemp.intStatusTypeId==7)
									xmlAttr.Value="XOR";							
								xmlT2.Attributes.Append(xmlAttr);
								xmlT3=xmlDoc.CreateElement("TransitionRefs");
								// A connector whose GetLineCount with argument 0 is one
								// contributes only the line join_tranID to the join.
								if(GetLineCount(fsJoinTemp,0)==1)
								{
									xmlT4=xmlDoc.CreateElement("TransitionRef");									
									xmlAttr=xmlDoc.CreateAttribute("Id");
									xmlAttr.Value=join_tranID.ToString();
									xmlT4.Attributes.Append(xmlAttr);
									xmlT3.AppendChild(xmlT4);				
								}
								else
								{
									// Otherwise every line of the connector except join_tranID is
									// listed, whichever direction it runs.
									for(int j=0;j<fsJoinTemp.Lines.Count;j++)
									{
										if(((LineStatus)fsJoinTemp.Lines[j]).ID!=join_tranID)
										{
											// For an AND connector (type 6), each listed line must
											// have CondType "CONDITION" and an empty CondString.
											// Any line that breaks this stops the save and is
											// named in the error.
											if(fsJoinTemp.intStatusTypeId==6)
												if(((LineStatus)fsJoinTemp.Lines[j]).CondType!="CONDITION" || ((LineStatus)fsJoinTemp.Lines[j]).CondString!="")
												{
													MessageBox.Show("转移【"+((LineStatus)fsJoinTemp.Lines[j]).TransitionName+"】的条件类型只能是无条件!","错误",MessageBoxButtons.OK,MessageBoxIcon.Error);
													return ;
												}
											xmlT4=xmlDoc.CreateElement("TransitionRef");
											xmlAttr=xmlDoc.CreateAttribute("Id");
											xmlAttr.Value=((LineStatus)fsJoinTemp.Lines[j]).ID.ToString();
											xmlT4.Attributes.Append(xmlAttr);
											xmlT3.AppendChild(xmlT4);
										}
									}						
								}
							}							
							xmlT2.AppendChild(xmlT3);
							xmlT1.AppendChild(xmlT2);
						}
			//转移条件改写到Join属性中:end			
						xmlT.AppendChild(xmlT1);
						xmlY.AppendChild(xmlT);					
					}
					// Coordinates are written for every node, so connectors keep their canvas
					// position too.
					xmlT=xmlDoc.CreateElement("ExtendedAttributes");
					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="Coordinates";
					xmlT1.Attributes.Append(xmlAttr);
					xmlAttr=xmlDoc.CreateAttribute("xPos");
					xmlAttr.Value=fsTemp._x.ToString();
					xmlT1.Attributes.Append(xmlAttr);
					xmlAttr=xmlDoc.CreateAttribute("yPos");
					xmlAttr.Value=fsTemp._y.ToString();
					xmlT1.Attributes.Append(xmlAttr);
					xmlT.AppendChild(xmlT1);
					// The remaining attributes apply only to ordinary activities. The saved names
					// differ from the property names: CanRelegateTo comes from isAutoSubmit,
					// CanRollBack from isAllowRecall, CanHangUp from isAllowPause, CanTerminate
					// from isAllowCancel and NeedMail from isSendToNext.
					if(fsTemp.intStatusTypeId!=6 && fsTemp.intStatusTypeId!=7)
					{
						xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
						xmlAttr=xmlDoc.CreateAttribute("Name");
						xmlAttr.Value="CanRelegateTo";
						xmlT1.Attributes.Append(xmlAttr);
						xmlAttr=xmlDoc.CreateAttribute("Value");
						xmlAttr.Value=fsTemp.isAutoSubmit.ToString();
						xmlT1.Attributes.Append(xmlAttr);
						xmlT.AppendChild(xmlT1);
						xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
						xmlAttr=xmlDoc.CreateAttribute("Name");
						xmlAttr.Value="CanRollBack";
						xmlT1.Attributes.Append(xmlAttr);
						xmlAttr=xmlDoc.CreateAttribute("Value");
						xmlAttr.Value=fsTemp.isAllowRecall.ToString();
						xmlT1.Attributes.Append(xmlAttr);
						xmlT.AppendChild(xmlT1);
						xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
						xmlAttr=xmlDoc.CreateAttribute("Name");
						xmlAttr.Value="CanHangUp";
						xmlT1.Attributes.Append(xmlAttr);
						xmlAttr=xmlDoc.CreateAttribute("Value");
						xmlAttr.Value=fsTemp.isAllowPause.ToString();
						xmlT1.Attributes.Append(xmlAttr);
						xmlT.AppendChild(xmlT1);
						xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
						xmlAttr=xmlDoc.CreateAttribute("Name");
						xmlAttr.Value="CanTerminate";
						xmlT1.Attributes.Append(xmlAttr);
						xmlAttr=xmlDoc.CreateAttribute("Value");
						xmlAttr.Value=fsTemp.isAllowCancel.ToString();
						xmlT1.Attributes.Append(xmlAttr);
						xmlT.AppendChild(xmlT1);
						xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
						xmlAttr=xmlDoc.CreateAttribute("Name");
						xmlAttr.Value="NeedMail";
						xmlT1.Attributes.Append(xmlAttr);
						xmlAttr=xmlDoc.CreateAttribute("Value");
						xmlAttr.Value=fsTemp.isSendToNext.ToString();
						xmlT1.Attributes.Append(xmlAttr);
						xmlT.AppendChild(xmlT1);
						xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
						xmlAttr=xmlDoc.CreateAttribute("Name");
						xmlAttr.Value="OperType";
						xmlT1.Attributes.Append(xmlAttr);
						xmlAttr=xmlDoc.CreateAttribute("Value");
						xmlAttr.Value=fsTemp.opertype.ToString();
						xmlT1.Attributes.Append(xmlAttr);
						xmlT.AppendChild(xmlT1);
						//追加关于附件查看页签和处理单查看页签的设置
						xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
						xmlAttr=xmlDoc.CreateAttribute("Name");
						xmlAttr.Value="CanSeeAttachment";
						xmlT1.Attributes.Append(xmlAttr);
						xmlAttr=xmlDoc.CreateAttribute("Value");
						xmlAttr.Value=fsTemp.CanSeeAttachment.ToString();
						xmlT1.Attributes.Append(xmlAttr);
						xmlT.AppendChild(xmlT1);
						xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
						xmlAttr=xmlDoc.CreateAttribute("Name");
						xmlAttr.Value="CanSeeDealInfo";
						xmlT1.Attributes.Append(xmlAttr);
						xmlAttr=xmlDoc.CreateAttribute("Value");
						xmlAttr.Value=fsTemp.CanSeeDealInfo.ToString();
						xmlT1.Attributes.Append(xmlAttr);
						xmlT.AppendChild(xmlT1);
					// ActivityType turns ids 0 to 5 into labels, and any other id gets an empty
					// value.
					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="ActivityType";
					xmlT1.Attributes.Append(xmlAttr);
					xmlAttr=xmlDoc.CreateAttribute("Value");
					switch(fsTemp.intStatusTypeId)
					{
						case 0:
							xmlAttr.Value="Start";
							break;
							case 1:
							xmlAttr.Value="End";
							break;
							case 2:
							xmlAttr.Value="Sign";
							break;
							case 3:
							xmlAttr.Value="CallDLL";
							break;
							case 4:
							xmlAttr.Value="Mail";
							break;
							case 5:
							xmlAttr.Value="Normal";
							break;
						default:
							xmlAttr.Value="";
							break;
					}
					xmlT1.Attributes.Append(xmlAttr);
					xmlT.AppendChild(xmlT1);
					//追加节点的处理方式，区分三种处理活动单的方式：
					//PerCount为-1时表示所有人，为n表示n个人，across表示全部人，得到下一个活动节点的人员列表的去并集。
					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="DefineType";
					xmlT1.Attributes.Append(xmlAttr);
					// DefineType, PerCount and PersonCount are grouped as child elements under a
					// single ExtendedAttribute named DefineType.
					xmlT2=xmlDoc.CreateElement("DefineType");
					xmlAttr=xmlDoc.CreateAttribute("Value");
					xmlAttr.Value=fsTemp.DefineType.ToString();
					xmlT2.Attributes.Append(xmlAttr);
					xmlT1.AppendChild(xmlT2);
					xmlT2=xmlDoc.CreateElement("PerCount");
					xmlAttr=xmlDoc.CreateAttribute("Value");
					// A null PerCount is written as an empty value, not left out.
					xmlAttr.Value=(fsTemp.PerCount == null) ? "" 
						: fsTemp.PerCount.ToString();
					xmlT2.Attributes.Append(xmlAttr);
					xmlT1.AppendChild(xmlT2);
					xmlT2=xmlDoc.CreateElement("PersonCount");
					xmlAttr=xmlDoc.CreateAttribute("Value");
					xmlAttr.Value=fsTemp.PersonCount.ToString();
					xmlT2.Attributes.Append(xmlAttr);
					xmlT1.AppendChild(xmlT2);
					// DefineType 3 adds a DllInfo block for ordinary nodes. For mail nodes (type
					// 4) it adds MailInfo, which reuses DllClassname as the title and
					// DllMethodname as the body.
					if(fsTemp.DefineType==3 && fsTemp.intStatusTypeId!=4)
					{
						xmlT2=xmlDoc.CreateElement("DllInfo");
						xmlAttr=xmlDoc.CreateAttribute("FileName");
						xmlAttr.Value=fsTemp.DllFilename;
						xmlT2.Attributes.Append(xmlAttr);
						xmlAttr=xmlDoc.CreateAttribute("ClassName");
						xmlAttr.Value=fsTemp.DllClassname;
						xmlT2.Attributes.Append(xmlAttr);
						xmlAttr=xmlDoc.CreateAttribute("MethodName");
						// The method name is cut at the first "(", as for the tool Id above, so
						// the parameter list is not stored here.
						string[] tname=fsTemp.DllMethodname.Split("(".ToCharArray());
						xmlAttr.Value=tname[0];
						xmlT2.Attributes.Append(xmlAttr);
						xmlT1.AppendChild(xmlT2);
					}
					else if(fsTemp.DefineType==3 && fsTemp.intStatusTypeId==4)
					{
						xmlT2=xmlDoc.CreateElement("MailInfo");
						xmlAttr=xmlDoc.CreateAttribute("MailTitle");
						xmlAttr.Value=fsTemp.DllClassname;
						xmlT2.Attributes.Append(xmlAttr);
						xmlAttr=xmlDoc.CreateAttribute("MailBody");
						xmlAttr.Value=fsTemp.DllMethodname;
						xmlT2.Attributes.Append(xmlAttr);
						xmlT1.AppendChild(xmlT2);
					}
					xmlT.AppendChild(xmlT1);
					}
					// The finished node goes to Activities, or to VirtualActivities if it is a
					// type 6 or 7 connector.
					xmlY.AppendChild(xmlT);
					//end
					if(fsTemp.intStatusTypeId!=6 && fsTemp.intStatusTypeId!=7)
                        xmlActivities.AppendChild(xmlY);
					else
                        xmlVActivities.AppendChild(xmlY);
				}				
				
				//循环所有线对象，保存至对应xml元素
				for(int i=0;i<lStatusList.Count;i++)
				{
                    // Lines are written only after every node has passed its checks, so a node
                    // error never leaves transitions in the output.
                    lsTemp = (LineStatus)lStatusList[i];
					// Lines with lType "xor" go to VirtualTransitions and all others to
					// Transitions.
					if(lsTemp.lType!="xor")
                        xmlY=xmlDoc.CreateElement("Transition");
					else
                        xmlY=xmlDoc.CreateElement("VirtualTransition");

					xmlAttr=xmlDoc.CreateAttribute("Id");
					xmlAttr.Value=lsTemp.ID.ToString();
					xmlY.Attributes.Append(xmlAttr);

					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value=lsTemp.TransitionName;
					xmlY.Attributes.Append(xmlAttr);
					xmlAttr=xmlDoc.CreateAttribute("From");
					// When a line starts at a connector, From skips the connector and becomes the
					// source of the first line in the connector's Lines that ends at it. For A to
					// X to B, the line from X to B gets From A.
					if(lsTemp.beginNode.intStatusTypeId==6)
					{
						for(int j=0;j<lsTemp .beginNode.Lines.Count;j++)
						{
							if(((LineStatus)lsTemp.beginNode.Lines[j]).endNode==lsTemp.beginNode)
							{
								xmlAttr.Value=((LineStatus)lsTemp.beginNode.Lines[j]).beginNode.ID.ToString();
								break;
							}
						}
					}
					else if (lsTemp.beginNode.intStatusTypeId == 7)
					{
						for (int j = 0; j < lsTemp.beginNode.Lines.Count; j++)
						{
							if (((LineStatus)lsTemp.beginNode.Lines[j]).endNode == lsTemp.beginNode)
							{
								xmlAttr.Value = ((LineStatus)lsTemp.beginNode.Lines[j]).beginNode.ID.ToString();
								break;
							}
						}
					}
					else
					{
						xmlAttr.Value=lsTemp.beginNode.ID.ToString();						
					}
					xmlY.Attributes.Append(xmlAttr);
					xmlAttr=xmlDoc.CreateAttribute("To");
					// When a line ends at a connector, To becomes the target of the first line in
					// the connector's Lines that leaves it. Later incoming or outgoing lines on
					// that connector are not reflected here.
					if(lsTemp.endNode.intStatusTypeId==6)
					{
						for(int j=0;j<lsTemp.endNode.Lines.Count;j++)
						{
							if(((LineStatus)lsTemp.endNode.Lines[j]).beginNode==lsTemp.endNode)
							{
								xmlAttr.Value=((LineStatus)lsTemp.endNode.Lines[j]).endNode.ID.ToString();
								break;
							}
						}
					}
					else if (lsTemp.endNode.intStatusTypeId == 7)
					{
						for (int j = 0; j < lsTemp.endNode.Lines.Count; j++)
						{
							if (((LineStatus)lsTemp.endNode.Lines[j]).beginNode == lsTemp.endNode)
							{
								xmlAttr.Value = ((LineStatus)lsTemp.endNode.Lines[j]).endNode.ID.ToString();
								break;
							}
						}
					}
					else
					{
						xmlAttr.Value=lsTemp.endNode.ID.ToString();
					}
					xmlY.Attributes.Append(xmlAttr);
					// Condition and Description are written only for non-"xor" lines whose
					// CondType is not "NONE".
					if (lsTemp.lType != "xor" && lsTemp.CondType != "NONE")
					{
						xmlT=xmlDoc.CreateElement("Condition");
						xmlAttr=xmlDoc.CreateAttribute("Type");
						xmlAttr.Value=lsTemp.CondType;
						xmlT.Attributes.Append(xmlAttr);
						xmlT.InnerText=lsTemp.CondString;
						xmlY.AppendChild(xmlT);
						xmlT=xmlDoc.CreateElement("Description");
						xmlT.InnerText=lsTemp.CondDesc;
						xmlY.AppendChild(xmlT);
					}

					// Geometry, line type and the real endpoint ids are saved as ToString text in
					// ExtendedAttributes. FROM and TO keep the connector's own id, unlike the From
					// and To attributes above.
					xmlT=xmlDoc.CreateElement("ExtendedAttributes");

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="_x1";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp._x1.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="_y1";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp._y1.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="_x2";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp._x2.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="_y2";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp._y2.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="x1";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp.x1.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="y1";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp.y1.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="x2";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp.x2.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="y2";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp.y2.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="x3";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp.x3.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="y3";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp.y3.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="x4";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp.x4.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="y4";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp.y4.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="x5";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp.x5.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="y5";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp.y5.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="x6";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp.x6.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="y6";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp.y6.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="ltype";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp.lType.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="LineType";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp.LineType.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="lastx";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp.lastx.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="lasty";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp.lasty.ToString();
					xmlT.AppendChild(xmlT1);

					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="FROM";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp.beginNode.ID.ToString();
					xmlT.AppendChild(xmlT1);
					xmlT1=xmlDoc.CreateElement("ExtendedAttribute");
					xmlAttr=xmlDoc.CreateAttribute("Name");
					xmlAttr.Value="TO";
					xmlT1.Attributes.Append(xmlAttr);
					xmlT1.InnerText=lsTemp.endNode.ID.ToString();
					xmlT.AppendChild(xmlT1);					
					
					xmlY.AppendChild(xmlT);
					if(lsTemp.lType!="xor")
                        xmlTransitions.AppendChild(xmlY);
					else
                        xmlVTransitions.AppendChild(xmlY);
				}
				
				// The bitmap is a copy of the current picture at the picture box's size, and
				// repaint draws the diagram over it.
				Image img=new Bitmap(pictureBox1.Image,pictureBox1.Width, pictureBox1.Height);
				Graphics imgGraphics = Graphics.FromImage(img);
				repaint(imgGraphics);

				// Save leaves the stream position at the end, so it is reset to zero before Read,
				// or Read would return no bytes.
				System.IO.MemoryStream ms=new System.IO.MemoryStream();
				img.Save(ms,System.Drawing.Imaging.ImageFormat.Png);
				byte[] imgbyte=new byte[ms.Length];
				ms.Position=0;
				ms.Read(imgbyte,0,imgbyte.Length);
				// Base64 output contains no apostrophes, so the image string can go into the SQL
				// text without escaping.
				string imgbase64string=System.Convert.ToBase64String(imgbyte);

				// The graphics object, stream and bitmap are released by hand here, so an
				// exception thrown after they are created would skip these calls.
				imgGraphics.Dispose();
				ms.Close();
				img.Dispose();

				// Apostrophes are doubled in the XML and in wfid so they stay inside the quoted
				// SQL literals. wfid is turned into a string by concatenation with an empty
				// string.
				string strsql="update T_E_WF_Define set XPDL='"+xmlDoc.InnerXml.Replace("'","''")
					+"',WorkFlowImage='"+imgbase64string
					+"' where WorkFlowId='"+(""+wfid).Replace("'","''")+"'";

							  
				// This single update is the only write; it replaces both the stored XPDL and the
				// image for the row with this WorkFlowId.
				DAC.ExecuteNonQuery(BaseFunction.Conn,CommandType.Text,strsql);
										

				// The success box follows ExecuteNonQuery; if that call throws, this message is
				// not shown.
				MessageBox.Show("保存成功！","提示",MessageBoxButtons.OK,MessageBoxIcon.Information);				
               
			}
		}
	}
}
