/*
 * Draws workflow transition lines and handles the form's selection, Delete-key removal and
 * double-click editing. redrawLine paints one LineStatus onto a supplied Graphics, choosing the
 * segment count, label position and arrowhead from its LineType, and stores the computed arrowhead
 * triangle back into the line's tPoint. The other methods work on the shared gStatusList of
 * FlowStatus nodes and lStatusList of LineStatus lines, using their isSelected flags. Each line is
 * also held in the Lines list of its begin and end nodes, so any removal must update both node
 * lists and the global list before calling repaint().
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SqlClient;

namespace DrawWorkFlowC
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Paints one line as a polyline through its x1..x6/y1..y6 corners, how many depending on
		/// LineType. It draws the transition name for most types and an arrowhead for every type
		/// above 3. CurLine is compared by reference to decide whether the arrowhead is painted
		/// white. The line's tPoint is updated as a side effect, and for type 4 so are lastx/lasty.
		/// LineType values outside 1..19 draw no segments, but can still draw an arrowhead left in
		/// tPoint from an earlier call.
		/// </summary>
		public void redrawLine(LineStatus lStatus, Graphics g, LineStatus CurLine)
		{
			// The font, pen and label brush are created on each call and disposed at the end of
			// the method.
			Font myFont = new Font("宋体", 10);
			Pen drawPen = new Pen(lStatus.PenColor);
			Color cGround =  lStatus.PenColor;
			// The label brush is white only while the line is being moved in MoveState 3;
			// otherwise labels use the line's own colour.
			if(lStatus.MoveState==3 && lStatus.isMove==true )
				cGround = Color.White;
			else
				cGround = lStatus.PenColor;
			SolidBrush groundBrush = new SolidBrush(cGround);

			// Types 1 to 3 draw segments only: two for type 1, three for types 2 and 3. They draw
			// no label and skip the arrowhead block below.
			if(lStatus.LineType==1)
			{
				g.DrawLine(drawPen,lStatus.x1,lStatus.y1,lStatus.x2,lStatus.y2);
				g.DrawLine(drawPen,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
			}
			else if(lStatus.LineType==2||lStatus.LineType==3)
			{
				g.DrawLine(drawPen,lStatus.x1,lStatus.y1,lStatus.x2,lStatus.y2);
				g.DrawLine(drawPen,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
				g.DrawLine(drawPen,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
			}
			else if(lStatus.LineType==4)
			{
				// Labels are centred by assuming about 14 px per character. A 4-character name
				// starts 4*14/2 = 28 px left of x2, vertically halfway between y2 and y3. Type 4
				// draws its label even for "xor" lines.
				g.DrawString(lStatus.TransitionName,myFont,groundBrush,lStatus.x2 - lStatus.TransitionName.Length*14/2,lStatus.y2+(lStatus.y3-lStatus.y2)/2);
				g.DrawLine(drawPen,lStatus.x1,lStatus.y1,lStatus.x2,lStatus.y2);
				g.DrawLine(drawPen,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
				g.DrawLine(drawPen,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
				// Type 4 records its final corner in lastx/lasty; it does not compute a new
				// tPoint.
				lStatus.lastx=lStatus.x4;
				lStatus.lasty=lStatus.y4;
			}
			else if(lStatus.LineType==5)
			{
				// Lines whose lType is "xor" get no label in every type from 5 to 19.
				if(lStatus.lType!="xor")
					g.DrawString(lStatus.TransitionName,myFont,groundBrush,lStatus.x3+(lStatus.x4-lStatus.x3)/2-lStatus.TransitionName.Length*14/2,lStatus.y3-14);
				g.DrawLine(drawPen,lStatus.x1,lStatus.y1,lStatus.x2,lStatus.y2);
				g.DrawLine(drawPen,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
				g.DrawLine(drawPen,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
				g.DrawLine(drawPen,lStatus.x4,lStatus.y4,lStatus.x5,lStatus.y5);
				g.DrawLine(drawPen,lStatus.x5,lStatus.y5,lStatus.x6,lStatus.y6);
				// Arrowhead pointing left into the midpoint of the end node's right edge. The tip
				// is at (_x2 + _w, _y2 + _h/2), and the base is 12 px further right and 8 px wide
				// (±4). The same triangle is used for types 9, 13 and 17.
				Point[] Pt = 
					{
						new Point(lStatus._x2+lStatus.endNode._w, lStatus._y2+lStatus.endNode._h/2),
						new Point(lStatus._x2+12+lStatus.endNode._w, lStatus._y2+lStatus.endNode._h/2+4),
						new Point(lStatus._x2+12+lStatus.endNode._w, lStatus._y2+lStatus.endNode._h/2-4)
					};
				// Stored on the line so the arrowhead block below, and any later call that
				// computes no triangle, can use it.
				lStatus.tPoint=Pt;
			}
			else if(lStatus.LineType==6)
			{
				if(lStatus.lType!="xor")
					g.DrawString(lStatus.TransitionName,myFont,groundBrush,lStatus.x2 - lStatus.TransitionName.Length*14/2,lStatus.y2+(lStatus.y3-lStatus.y2)/2);
				g.DrawLine(drawPen,lStatus.x1,lStatus.y1,lStatus.x2,lStatus.y2);
				g.DrawLine(drawPen,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
				g.DrawLine(drawPen,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
				g.DrawLine(drawPen,lStatus.x4,lStatus.y4,lStatus.x5,lStatus.y5);
				// Arrowhead pointing down onto the top-centre of the end node. The tip is at (_x2
				// + _w/2, _y2) and the base 12 px above it. Types 10, 14 and 18 use the same
				// triangle.
				Point[] Pt = 
					{
						new Point(lStatus._x2+lStatus.endNode._w/2,lStatus._y2),
						new Point(lStatus._x2+lStatus.endNode._w/2+4,lStatus._y2-12),
						new Point(lStatus._x2+lStatus.endNode._w/2-4,lStatus._y2-12)
					};
				lStatus.tPoint=Pt;

			}
			else if(lStatus.LineType==7)
			{
				if(lStatus.lType!="xor")
					g.DrawString(lStatus.TransitionName,myFont,groundBrush,lStatus.x2 - lStatus.TransitionName.Length*14/2,lStatus.y2+(lStatus.y3-lStatus.y2)/2);
				g.DrawLine(drawPen,lStatus.x1,lStatus.y1,lStatus.x2,lStatus.y2);
				g.DrawLine(drawPen,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
				g.DrawLine(drawPen,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
				g.DrawLine(drawPen,lStatus.x4,lStatus.y4,lStatus.x5,lStatus.y5);
				// Arrowhead pointing up into the bottom-centre of the end node. The tip is at _y2
				// + _h and the base 12 px below it. Types 11, 15 and 19 use the same triangle.
				Point[] Pt = 
					{
						new Point(lStatus._x2+lStatus.endNode._w/2, lStatus._y2+lStatus.endNode._h),
						new Point(lStatus._x2+lStatus.endNode._w/2+4, lStatus._y2+lStatus.endNode._h+12),
						new Point(lStatus._x2+lStatus.endNode._w/2-4, lStatus._y2+lStatus.endNode._h+12)
					};
				lStatus.tPoint=Pt;
			}
			else if(lStatus.LineType==8)
			{
				// Type 8 labels the x3–x4 segment 14 px above y3 and draws five segments, but sets
				// no tPoint. Any arrowhead drawn for it comes from a previously stored triangle.
				if(lStatus.lType!="xor")
					g.DrawString(lStatus.TransitionName,myFont,groundBrush,lStatus.x3+(lStatus.x4-lStatus.x3)/2-lStatus.TransitionName.Length*14/2,lStatus.y3-14);
				g.DrawLine(drawPen,lStatus.x1,lStatus.y1,lStatus.x2,lStatus.y2);
				g.DrawLine(drawPen,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
				g.DrawLine(drawPen,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
				g.DrawLine(drawPen,lStatus.x4,lStatus.y4,lStatus.x5,lStatus.y5);
				g.DrawLine(drawPen,lStatus.x5,lStatus.y5,lStatus.x6,lStatus.y6);
			}
			else if(lStatus.LineType==9)
			{
				if(lStatus.lType!="xor")
					g.DrawString(lStatus.TransitionName,myFont,groundBrush,lStatus.x2 - lStatus.TransitionName.Length*14/2,lStatus.y2+(lStatus.y3-lStatus.y2)/2);
				g.DrawLine(drawPen,lStatus.x1,lStatus.y1,lStatus.x2,lStatus.y2);
				g.DrawLine(drawPen,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
				g.DrawLine(drawPen,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
				Point[] Pt = 
					{
						new Point(lStatus._x2+lStatus.endNode._w, lStatus._y2+lStatus.endNode._h/2),
						new Point(lStatus._x2+12+lStatus.endNode._w, lStatus._y2+lStatus.endNode._h/2+4),
						new Point(lStatus._x2+12+lStatus.endNode._w, lStatus._y2+lStatus.endNode._h/2-4)
					};
				lStatus.tPoint=Pt;
			}
			else if(lStatus.LineType==10)
			{
				if(lStatus.lType!="xor")
					g.DrawString(lStatus.TransitionName,myFont,groundBrush,lStatus.x3+(lStatus.x4-lStatus.x3)/2-lStatus.TransitionName.Length*14/2,lStatus.y3-14);
				g.DrawLine(drawPen,lStatus.x1,lStatus.y1,lStatus.x2,lStatus.y2);
				g.DrawLine(drawPen,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
				g.DrawLine(drawPen,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
				g.DrawLine(drawPen,lStatus.x4,lStatus.y4,lStatus.x5,lStatus.y5);
				Point[] Pt = 
					{
						new Point(lStatus._x2+lStatus.endNode._w/2, lStatus._y2),
						new Point(lStatus._x2+lStatus.endNode._w/2+4, lStatus._y2-12),
						new Point(lStatus._x2+lStatus.endNode._w/2-4, lStatus._y2-12)
					};
				lStatus.tPoint=Pt;
			}
			else if(lStatus.LineType==11)
			{
				if(lStatus.lType!="xor")
					g.DrawString(lStatus.TransitionName,myFont,groundBrush,lStatus.x2 - lStatus.TransitionName.Length*14/2,lStatus.y2+(lStatus.y3-lStatus.y2)/2);
				g.DrawLine(drawPen,lStatus.x1,lStatus.y1,lStatus.x2,lStatus.y2);
				g.DrawLine(drawPen,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
				g.DrawLine(drawPen,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
				g.DrawLine(drawPen,lStatus.x4,lStatus.y4,lStatus.x5,lStatus.y5);
				Point[] Pt = 
					{
						new Point(lStatus._x2+lStatus.endNode._w/2, lStatus._y2+lStatus.endNode._h),
						new Point(lStatus._x2+lStatus.endNode._w/2+4, lStatus._y2+lStatus.endNode._h+12),
						new Point(lStatus._x2+lStatus.endNode._w/2-4, lStatus._y2+lStatus.endNode._h+12)
					};
				lStatus.tPoint=Pt;
			}
			else if(lStatus.LineType==12)
			{
				// Types 12 to 17 and 19 centre the label over the x2–x3 segment, 14 px above y2.
				// Type 18 centres it over the x4–x5 segment instead.
				if(lStatus.lType!="xor")
					g.DrawString(lStatus.TransitionName,myFont,groundBrush,lStatus.x2+(lStatus.x3-lStatus.x2)/2 - lStatus.TransitionName.Length*14/2,lStatus.y2-14);
				// Types 12 and 16 draw four segments and, like type 8, compute no tPoint.
				g.DrawLine(drawPen,lStatus.x1,lStatus.y1,lStatus.x2,lStatus.y2);
				g.DrawLine(drawPen,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
				g.DrawLine(drawPen,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
				g.DrawLine(drawPen,lStatus.x4,lStatus.y4,lStatus.x5,lStatus.y5);
			}
			else if(lStatus.LineType==13)
			{
				if(lStatus.lType!="xor")
					g.DrawString(lStatus.TransitionName,myFont,groundBrush,lStatus.x2+(lStatus.x3-lStatus.x2)/2 - lStatus.TransitionName.Length*14/2,lStatus.y2-14);
				g.DrawLine(drawPen,lStatus.x1,lStatus.y1,lStatus.x2,lStatus.y2);
				g.DrawLine(drawPen,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
				g.DrawLine(drawPen,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
				g.DrawLine(drawPen,lStatus.x4,lStatus.y4,lStatus.x5,lStatus.y5);
				Point[] Pt = 
					{
						new Point(lStatus._x2+lStatus.endNode._w, lStatus._y2+lStatus.endNode._h/2),
						new Point(lStatus._x2+12+lStatus.endNode._w, lStatus._y2+lStatus.endNode._h/2+4),
						new Point(lStatus._x2+12+lStatus.endNode._w, lStatus._y2+lStatus.endNode._h/2-4)
					};
				lStatus.tPoint=Pt;
			}
			else if(lStatus.LineType==14)
			{
				if(lStatus.lType!="xor")
					g.DrawString(lStatus.TransitionName,myFont,groundBrush,lStatus.x2+(lStatus.x3-lStatus.x2)/2 - lStatus.TransitionName.Length*14/2,lStatus.y2-14);
				g.DrawLine(drawPen,lStatus.x1,lStatus.y1,lStatus.x2,lStatus.y2);
				g.DrawLine(drawPen,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
				g.DrawLine(drawPen,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
				Point[] Pt = 
					{
						new Point(lStatus._x2+lStatus.endNode._w/2, lStatus._y2 ),
						new Point(lStatus._x2+lStatus.endNode._w/2+4, lStatus._y2 -12),
						new Point(lStatus._x2+lStatus.endNode._w/2-4, lStatus._y2-12)
					};
				lStatus.tPoint=Pt;
			}
			else if(lStatus.LineType==15)
			{
				if(lStatus.lType!="xor")
					g.DrawString(lStatus.TransitionName,myFont,groundBrush,lStatus.x2+(lStatus.x3-lStatus.x2)/2 - lStatus.TransitionName.Length*14/2,lStatus.y2-14);
				g.DrawLine(drawPen,lStatus.x1,lStatus.y1,lStatus.x2,lStatus.y2);
				g.DrawLine(drawPen,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
				g.DrawLine(drawPen,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
				g.DrawLine(drawPen,lStatus.x4,lStatus.y4,lStatus.x5,lStatus.y5);
				g.DrawLine(drawPen,lStatus.x5,lStatus.y5,lStatus.x6,lStatus.y6);
				Point[] Pt = 
					{
						new Point(lStatus._x2+lStatus.endNode._w/2, lStatus._y2+lStatus.endNode._h),
						new Point(lStatus._x2+lStatus.endNode._w/2+4, lStatus._y2+lStatus.endNode._h+12),
						new Point(lStatus._x2+lStatus.endNode._w/2-4, lStatus._y2+lStatus.endNode._h+12)
					};
				lStatus.tPoint=Pt;
			}
			else if(lStatus.LineType==16)
			{
				if(lStatus.lType!="xor")
					g.DrawString(lStatus.TransitionName,myFont,groundBrush,lStatus.x2+(lStatus.x3-lStatus.x2)/2 - lStatus.TransitionName.Length*14/2,lStatus.y2-14);
				g.DrawLine(drawPen,lStatus.x1,lStatus.y1,lStatus.x2,lStatus.y2);
				g.DrawLine(drawPen,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
				g.DrawLine(drawPen,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
				g.DrawLine(drawPen,lStatus.x4,lStatus.y4,lStatus.x5,lStatus.y5);
			}
			else if(lStatus.LineType==17)
			{
				if(lStatus.lType!="xor")
					g.DrawString(lStatus.TransitionName,myFont,groundBrush,lStatus.x2+(lStatus.x3-lStatus.x2)/2 - lStatus.TransitionName.Length*14/2,lStatus.y2-14);
				g.DrawLine(drawPen,lStatus.x1,lStatus.y1,lStatus.x2,lStatus.y2);
				g.DrawLine(drawPen,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
				g.DrawLine(drawPen,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
				g.DrawLine(drawPen,lStatus.x4,lStatus.y4,lStatus.x5,lStatus.y5);
				Point[] Pt = 
					{
						new Point(lStatus._x2+lStatus.endNode._w, lStatus._y2+lStatus.endNode._h/2),
						new Point(lStatus._x2+12+lStatus.endNode._w, lStatus._y2+lStatus.endNode._h/2+4),
						new Point(lStatus._x2+12+lStatus.endNode._w, lStatus._y2+lStatus.endNode._h/2-4)
					};
				lStatus.tPoint=Pt;
			}
			else if(lStatus.LineType==18)
			{
				if(lStatus.lType!="xor")
					g.DrawString(lStatus.TransitionName,myFont,groundBrush,lStatus.x4+(lStatus.x5-lStatus.x4)/2 - lStatus.TransitionName.Length*14/2,lStatus.y4-14);
				g.DrawLine(drawPen,lStatus.x1,lStatus.y1,lStatus.x2,lStatus.y2);
				g.DrawLine(drawPen,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
				g.DrawLine(drawPen,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
				g.DrawLine(drawPen,lStatus.x4,lStatus.y4,lStatus.x5,lStatus.y5);
				g.DrawLine(drawPen,lStatus.x5,lStatus.y5,lStatus.x6,lStatus.y6);
				Point[] Pt = 
					{
						new Point(lStatus._x2+lStatus.endNode._w/2, lStatus._y2 ),
						new Point(lStatus._x2+lStatus.endNode._w/2+4, lStatus._y2 -12),
						new Point(lStatus._x2+lStatus.endNode._w/2-4, lStatus._y2-12)
					};
				lStatus.tPoint=Pt;
			}
			else if(lStatus.LineType==19)
			{
				if(lStatus.lType!="xor")
					g.DrawString(lStatus.TransitionName,myFont,groundBrush,lStatus.x2+(lStatus.x3-lStatus.x2)/2 - lStatus.TransitionName.Length*14/2,lStatus.y2-14);
				g.DrawLine(drawPen,lStatus.x1,lStatus.y1,lStatus.x2,lStatus.y2);
				g.DrawLine(drawPen,lStatus.x2,lStatus.y2,lStatus.x3,lStatus.y3);
				g.DrawLine(drawPen,lStatus.x3,lStatus.y3,lStatus.x4,lStatus.y4);
				Point[] Pt = 
					{
						new Point(lStatus._x2+lStatus.endNode._w/2, lStatus._y2+lStatus.endNode._h),
						new Point(lStatus._x2+lStatus.endNode._w/2+4, lStatus._y2+lStatus.endNode._h+12),
						new Point(lStatus._x2+lStatus.endNode._w/2-4, lStatus._y2+lStatus.endNode._h+12)
					};
				lStatus.tPoint=Pt;
			}

			// Arrowheads are drawn only when a triangle exists. It is painted white when this is
			// CurLine being moved in MoveState 2, and omitted entirely in MoveState 5.
			if(lStatus.LineType!=1 && lStatus.LineType!=2 && lStatus.LineType!=3)
			{ 
				if(lStatus.tPoint!=null)
					if((lStatus==CurLine)&&lStatus.isMove&&lStatus.MoveState==2)
					{
						g.DrawPolygon(Pens.White,lStatus.tPoint);
						g.FillPolygon(Brushes.White,lStatus.tPoint);
					}
					else if(lStatus.MoveState!=5)
					{
						g.DrawPolygon(drawPen,lStatus.tPoint);
						// A separate brush is used so the fill matches the line colour even when
						// the label brush was switched to white.
						using(SolidBrush arrowBrush=new SolidBrush(lStatus.PenColor))
							g.FillPolygon(arrowBrush,lStatus.tPoint);
					}
				
			}
			groundBrush.Dispose();
			drawPen.Dispose();
			myFont.Dispose();
		}

		/// <summary>
		/// Clears the selection flag on every node and every line.
		/// </summary>
		private void SetNoSelected()
		{
			for(int i=0;i<gStatusList.Count;i++)
				((FlowStatus)gStatusList[i]).isSelected=false;
			for(int i=0;i<lStatusList.Count;i++)
				((LineStatus)lStatusList[i]).isSelected=false;
		}

		/// <summary>
		/// On Delete, removes a single selected element per key press, preferring a line over a
		/// node. Other keys are ignored.
		/// </summary>
		public void Form1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			FlowStatus fStatus=null;
			LineStatus tStatus=null;
			if(e.KeyCode==System.Windows.Forms.Keys.Delete)
			{
				// The first selected line found is unlinked from both endpoint nodes and from the
				// global list. The method then repaints and returns, so selected nodes are
				// untouched by this key press.
				for(int i=0;i<lStatusList.Count;i++)
					if(((LineStatus)lStatusList[i]).isSelected)
					{
						((LineStatus)lStatusList[i]).beginNode.Lines.Remove((LineStatus)lStatusList[i]);
						((LineStatus)lStatusList[i]).endNode.Lines.Remove((LineStatus)lStatusList[i]);
						lStatusList.Remove((LineStatus)lStatusList[i]);
						repaint();
						return;
					}

				// Reached only when no line is selected. The first selected node is removed
				// together with every line attached to it.
				for(int i=0;i<gStatusList.Count;i++)
					if(((FlowStatus)gStatusList[i]).isSelected)
					{
                        fStatus = (FlowStatus)gStatusList[i];

						// Deleting the node of type 0 or type 1 clears HasBegin or HasEnd
						// respectively.
						if(fStatus.intStatusTypeId==0)
							HasBegin=false;
						else if(fStatus.intStatusTypeId==1)
							HasEnd=false;
						// Each attached line is removed from the node at its other end and from
						// lStatusList. It is not removed from this node's own Lines, which is the
						// list being iterated, so its indices stay stable during the loop. A line
						// whose begin and end are both this node is removed only from lStatusList.
						for(int j=0;j<((FlowStatus)gStatusList[i]).Lines.Count;j++)
						{
							tStatus=(LineStatus)((FlowStatus)gStatusList[i]).Lines[j];
							if(tStatus.beginNode!=(FlowStatus)gStatusList[i])
								tStatus.beginNode.Lines.Remove(tStatus);
							if(tStatus.endNode!=(FlowStatus)gStatusList[i])
								tStatus.endNode.Lines.Remove(tStatus);
							lStatusList.Remove(tStatus);						
						}
						// The node is removed after its lines. The loop then stops, so one node is
						// deleted per key press.
						gStatusList.Remove((FlowStatus)gStatusList[i]);
						repaint();
						break;
					}
			}
		}

		/// <summary>
		/// Opens the property dialog for the first selected element, checking nodes before lines.
		/// </summary>
		private void pictureBox1_DoubleClick(object sender, System.EventArgs e)
		{
			for(int i=0;i<gStatusList.Count;i++)
				if(((FlowStatus)gStatusList[i]).isSelected)
				{
					// CurActivity is assigned before the type check, so it changes even for node
					// types 6 and 7, which open no dialog.
					CurActivity=(FlowStatus)gStatusList[i];
					if(CurActivity.intStatusTypeId==6 || CurActivity.intStatusTypeId==7)
						return;
					// Each dialog receives the form's wfid before being shown modally.
					frmProp.wfid=wfid;
					frmProp.ShowDialog();
					return;
				}
			for(int i=0;i<lStatusList.Count;i++)
				if(((LineStatus)lStatusList[i]).isSelected)
				{
					// CurTransition is set before the "xor" check, so it changes even when no
					// dialog opens.
					CurTransition=(LineStatus)lStatusList[i];
					if(CurTransition.lType=="xor")
						return;
					// Lines leaving a node of type 2 open frmAgree; all other lines open frmLine.
					if(CurTransition.beginNode.intStatusTypeId==2)
					{
                        frmAgree.wfid = wfid;
                        frmAgree.ShowDialog();
					}
					else
					{
                        frmLine.wfid = wfid;
                        frmLine.ShowDialog();
					}
					// Only the first selected line is handled.
					break;
				}
		}

	}
}
