/*
 * Stores and hit-tests a connector drawn as a polyline between two FlowStatus nodes. The vertices
 * live in the public pairs x1,y1 through x6,y6, and LineType decides how many of them count: 99
 * uses one segment (x1–x2), 2 uses two, 4/9/14/19 use three, 6/7/10–13/16/17 use four, and
 * 5/8/15/18 use five. contains(x,y), contains(FlowStatus), IsResizable and PreX2/PreY2 all switch
 * on LineType this way, so the vertices and LineType must be set together before they are queried.
 * IsResizable leaves the hit segment's endpoint names in WhichX1/WhichX2, and SetlastPoint moves
 * whichever vertex matches lastx/lasty.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace DrawWorkFlowC
{
	/// <summary>
	/// LineStatusShape 的摘要说明。
	/// </summary>
	public class LineStatusShape 
	{
		//ID 做键值，唯一题见
		private int mVarId;//布局ID ＋ 代办ID(直接用6位布局ID)
		//画线的起点和终点的坐标，用于画线
		public int x1;
		/// <summary>
		/// Vertex coordinates in path order: the pair numbered n is vertex n, and only as many
		/// pairs as LineType calls for are read by the methods below.
		/// </summary>
		public int y1;
		public int x2;
		public int y2;
		public int x3;
		public int y3;
		public int x4;
		public int y4;
		public int x5;
		public int y5;
		public int x6;
		public int y6;
		/// <summary>
		/// Position that SetlastPoint compares against to find which of vertices 3 to 6 to move;
		/// nothing in this class sets it, so the caller must store the vertex's current coordinates
		/// here first.
		/// </summary>
		public int lastx;
		public int lasty;
		//画线起点节点和终点结点的坐标 逻辑关系类型
		private int mVar_x1;
		private int mVar_y1;
		private int mVar_x2;
		private int mVar_y2;
		private int mVar_lType; //Line 类型
		/// <summary>
		/// Nothing in this class reads these nodes; the geometry comes only from the vertex fields.
		/// </summary>
		public FlowStatus beginNode;
		public FlowStatus endNode;
		/// <summary>
		/// Starts black; LineStatus.lType overwrites it for its known logic types.
		/// </summary>
		public Color PenColor = Color.Black;
		public bool isMove;
		public bool isSelected; //此连线是否被选中
		public int MoveState;
		public Point[] tPoint;
		/// <summary>
		/// Shape code that every switch below reads to decide how many segments exist; a value not
		/// listed in a switch makes that member return false or 0.
		/// </summary>
		public int LineType;
		/// <summary>
		/// Names ("x1" to "x5") of the two endpoints of the segment whose midpoint IsResizable last
		/// hit; they keep their previous values when it returns false.
		/// </summary>
		public string WhichX1;
		public string WhichX2;
		public LineStatusShape()
		{
		}

		public int _x1
		{
			get{ return mVar_x1; }
			set{ mVar_x1 = value; }
		}
		public int _y1
		{
			get{ return mVar_y1; }
			set{ mVar_y1 = value; }
		}
		public int _x2
		{
			get{ return mVar_x2; }
			set{ mVar_x2 = value; }
		}

		public int _y2
		{
			get{ return mVar_y2; }
			set{ mVar_y2 = value; }
		}
		public int lTypes
		{
			get{ return mVar_lType; }
			set{ mVar_lType = value; }
		}
		public int ID
		{
			get{ return mVarId; }
			set{ mVarId = value; }
		}
		/// <summary>
		/// X of the vertex just before the last one used: x3 for three-segment types (last vertex
		/// x4), x4 for four-segment types and x5 for five-segment types. Types 2 and 99, and any
		/// unlisted type, give 0.
		/// </summary>
		public int PreX2
		{
			get
			{
				switch (LineType)
				{
					case 4:
					case 9:
					case 14:
					case 19:
						return x3;
					case 6:
					case 7:
					case 10:
					case 11:
					case 12:
					case 13:
					case 16:
					case 17:
						return x4;
					case 5:
					case 8:
					case 15:
					case 18:
						return x5;
					default:
						return 0;
				}
			}
		}
		/// <summary>
		/// Y counterpart of PreX2, using the same LineType grouping so the two always describe the
		/// same vertex.
		/// </summary>
		public int PreY2
		{
			get
			{
				switch (LineType)
				{
					case 4:
					case 9:
					case 14:
					case 19:
						return y3;
					case 6:
					case 7:
					case 10:
					case 11:
					case 12:
					case 13:
					case 16:
					case 17:
						return y4;
					case 5:
					case 8:
					case 15:
					case 18:
						return y5;
					default:
						return 0;
				}
			}
		}
		
		/// <summary>
		/// Moves the vertex that currently sits at (lastx, lasty) to (x, y), checking x6 first and
		/// x3 last. If several vertices coincide with that spot only the highest-numbered one
		/// moves, and if none of vertices 3 to 6 match nothing changes. lastx/lasty are not
		/// updated, so the caller must refresh them before the next call. Example: x5,y5 = 40,80
		/// and lastx,lasty = 40,80 while x6,y6 differ, so x5,y5 becomes x,y.
		/// </summary>
		public void SetlastPoint(int x,int y)
		{
			if (lastx == x6 &&lasty == y6)
			{
				x6 = x;
				y6 = y;
			}
			else if (lastx == x5 && lasty == y5)
			{
				x5 = x;
				y5 = y;
			}
			else if (lastx == x4 && lasty == y4)
			{
				x4 = x;
				y4 = y;
			}
			else if (lastx == x3 && lasty == y3)
			{
				x3 = x;
				y3 = y;
			}
		}

		/// <summary>
		/// 画的线是否包含所给的点
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public bool contains(int x,int y)
		{
			// Hit test with a 5-pixel tolerance: for each segment used by LineType it scans every
			// integer point of the segment's bounding box and returns true as soon as the given
			// point is within 5 of one of them in both x and y. The result equals testing the box
			// grown by 5 on every side, and each segment costs (width+1)*(height+1) steps. For a
			// diagonal segment the whole box counts, not just the line.
			int px ;
			int py ;
			switch (LineType)
			{
				// Single segment x1–x2. Example: (10,20)–(50,20) gives the box x 10..50, y 20..20;
				// (30,24) hits through px=30, py=20, while (30,26) is 6 away and misses.
				case 99:
					int XMinus = this.x1>this.x2?this.x2:this.x1;
					int XPlus = this.x1>this.x2?this.x1:this.x2;
					int YMinus = this.y1>this.y2?this.y2:this.y1;
					int YPlus = this.y1>this.y2?this.y1:this.y2;
					for(px=XMinus;px<=XPlus;px++)
					{
						for(py=YMinus;py<=YPlus;py++)
						{
							if(x >= px-5 && x <= px+5 && y >= py-5 && y<=py+5)
							{
								return true;
							}
						}
					}
				break;
				// Two segments: x1–x2, then x2–x3.
				case 2:
					XMinus = this.x1>this.x2?this.x2:this.x1;
					XPlus = this.x1>this.x2?this.x1:this.x2;
					YMinus = this.y1>this.y2?this.y2:this.y1;
					YPlus = this.y1>this.y2?this.y1:this.y2;
					for(px=XMinus;px<=XPlus;px++)
					{
						for(py=YMinus;py<=YPlus;py++)
						{
							if(x >= px-5 && x <= px+5 && y >= py-5 && y<=py+5)
							{
								return true;
							}
						}
					}
					// From here XPlus holds the smaller value and XMinus the larger, the reverse
					// of the first block; the loops run from XPlus to XMinus to match, so keep the
					// pairing when editing.
					XPlus = this.x2>this.x3?this.x3:this.x2;
					XMinus = this.x2>this.x3?this.x2:this.x3;
					YPlus = this.y2>this.y3?this.y3:this.y2;
					YMinus = this.y2>this.y3?this.y2:this.y3;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(x >= px-5 && x <= px+5 && y >= py-5 && y<=py+5)
							{
								return true;
							}
						}
					}
				break;
				// Three segments, x1 through x4.
				case 4:
				case 9:
				case 14:
				case 19:
					XMinus = this.x1>this.x2?this.x2:this.x1;
					XPlus = this.x1>this.x2?this.x1:this.x2;
					YMinus = this.y1>this.y2?this.y2:this.y1;
					YPlus = this.y1>this.y2?this.y1:this.y2;
					for(px=XMinus;px<=XPlus;px++)
					{
						for(py=YMinus;py<=YPlus;py++)
						{
							if(x >= px-5 && x <= px+5 && y >= py-5 && y<=py+5)
							{
								return true;
							}
						}
					}
					XPlus = this.x2>this.x3?this.x3:this.x2;
					XMinus = this.x2>this.x3?this.x2:this.x3;
					YPlus = this.y2>this.y3?this.y3:this.y2;
					YMinus = this.y2>this.y3?this.y2:this.y3;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(x >= px-5 && x <= px+5 && y >= py-5 && y<=py+5)
							{
								return true;
							}
						}
					}
					XPlus = this.x3>this.x4?this.x4:this.x3;
					XMinus = this.x3>this.x4?this.x3:this.x4;
					YPlus = this.y3>this.y4?this.y4:this.y3;
					YMinus = this.y3>this.y4?this.y3:this.y4;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(x >= px-5 && x <= px+5 && y >= py-5 && y<=py+5)
							{
								return true;
							}
						}
					}
				break;
				// Four segments, x1 through x5.
				case 6:
				case 7:
				case 10:
				case 11:
				case 12:
				case 13:
				case 16:
				case 17:
					XMinus = this.x1>this.x2?this.x2:this.x1;
					XPlus = this.x1>this.x2?this.x1:this.x2;
					YMinus = this.y1>this.y2?this.y2:this.y1;
					YPlus = this.y1>this.y2?this.y1:this.y2;
					for(px=XMinus;px<=XPlus;px++)
					{
						for(py=YMinus;py<=YPlus;py++)
						{
							if(x >= px-5 && x <= px+5 && y >= py-5 && y<=py+5)
							{
								return true;
							}
						}
					}
					XPlus = this.x2>this.x3?this.x3:this.x2;
					XMinus = this.x2>this.x3?this.x2:this.x3;
					YPlus = this.y2>this.y3?this.y3:this.y2;
					YMinus = this.y2>this.y3?this.y2:this.y3;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(x >= px-5 && x <= px+5 && y >= py-5 && y<=py+5)
							{
								return true;
							}
						}
					}
					XPlus = this.x3>this.x4?this.x4:this.x3;
					XMinus = this.x3>this.x4?this.x3:this.x4;
					YPlus = this.y3>this.y4?this.y4:this.y3;
					YMinus = this.y3>this.y4?this.y3:this.y4;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(x >= px-5 && x <= px+5 && y >= py-5 && y<=py+5)
							{
								return true;
							}
						}
					}
					XPlus = this.x4>this.x5?this.x5:this.x4;
					XMinus = this.x4>this.x5?this.x4:this.x5;
					YPlus = this.y4>this.y5?this.y5:this.y4;
					YMinus = this.y4>this.y5?this.y4:this.y5;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(x >= px-5 && x <= px+5 && y >= py-5 && y<=py+5)
							{
								return true;
							}
						}
					}
				break;
				// Five segments, x1 through x6.
				case 5:
				case 8:
				case 15:
				case 18:
					XMinus = this.x1>this.x2?this.x2:this.x1;
					XPlus = this.x1>this.x2?this.x1:this.x2;
					YMinus = this.y1>this.y2?this.y2:this.y1;
					YPlus = this.y1>this.y2?this.y1:this.y2;
					for(px=XMinus;px<=XPlus;px++)
					{
						for(py=YMinus;py<=YPlus;py++)
						{
							if(x >= px-5 && x <= px+5 && y >= py-5 && y<=py+5)
							{
								return true;
							}
						}
					}
					XPlus = this.x2>this.x3?this.x3:this.x2;
					XMinus = this.x2>this.x3?this.x2:this.x3;
					YPlus = this.y2>this.y3?this.y3:this.y2;
					YMinus = this.y2>this.y3?this.y2:this.y3;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(x >= px-5 && x <= px+5 && y >= py-5 && y<=py+5)
							{
								return true;
							}
						}
					}
					XPlus = this.x3>this.x4?this.x4:this.x3;
					XMinus = this.x3>this.x4?this.x3:this.x4;
					YPlus = this.y3>this.y4?this.y4:this.y3;
					YMinus = this.y3>this.y4?this.y3:this.y4;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(x >= px-5 && x <= px+5 && y >= py-5 && y<=py+5)
							{
								return true;
							}
						}
					}
					XPlus = this.x4>this.x5?this.x5:this.x4;
					XMinus = this.x4>this.x5?this.x4:this.x5;
					YPlus = this.y4>this.y5?this.y5:this.y4;
					YMinus = this.y4>this.y5?this.y4:this.y5;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(x >= px-5 && x <= px+5 && y >= py-5 && y<=py+5)
							{
								return true;
							}
						}
					}
					XPlus = this.x5>this.x6?this.x6:this.x5;
					XMinus = this.x5>this.x6?this.x5:this.x6;
					YPlus = this.y5>this.y6?this.y6:this.y5;
					YMinus = this.y5>this.y6?this.y5:this.y6;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(x >= px-5 && x <= px+5 && y >= py-5 && y<=py+5)
							{
								return true;
							}
						}
					}
				break;
				// Any other LineType, 3 included, never registers a hit.
				default:
				break;
			}
			return false;
		}

		/// <summary>
		/// Tells whether the line runs through a node: it walks the same segment boxes as
		/// contains(x,y) but asks whether any integer point lies strictly inside the node
		/// rectangle, whose bottom is pushed 15 below _y + _h. Example: _x=100, _y=50, _w=80, _h=40
		/// accepts px 101..179 and py 51..104, so a segment that only touches the left edge at
		/// x=100 does not count.
		/// </summary>
		public bool contains(FlowStatus gStatus)
		{
			int px ;
			int py ;
			switch (LineType)
			{
				case 99:
					int XMinus = this.x1>this.x2?this.x2:this.x1;
					int XPlus = this.x1>this.x2?this.x1:this.x2;
					int YMinus = this.y1>this.y2?this.y2:this.y1;
					int YPlus = this.y1>this.y2?this.y1:this.y2;
					for(px=XMinus;px<=XPlus;px++)
					{
						for(py=YMinus;py<=YPlus;py++)
						{
							if(px > gStatus._x && px < gStatus._x + gStatus._w && py > gStatus._y && py < gStatus._y + gStatus._h+15)
							{
								return true;
							}
						}
					}
					break;
				case 2:
					XMinus = this.x1>this.x2?this.x2:this.x1;
					XPlus = this.x1>this.x2?this.x1:this.x2;
					YMinus = this.y1>this.y2?this.y2:this.y1;
					YPlus = this.y1>this.y2?this.y1:this.y2;
					for(px=XMinus;px<=XPlus;px++)
					{
						for(py=YMinus;py<=YPlus;py++)
						{
							if(px > gStatus._x && px < gStatus._x + gStatus._w && py > gStatus._y && py < gStatus._y + gStatus._h+15)
							{
								return true;
							}
						}
					}
					XPlus = this.x2>this.x3?this.x3:this.x2;
					XMinus = this.x2>this.x3?this.x2:this.x3;
					YPlus = this.y2>this.y3?this.y3:this.y2;
					YMinus = this.y2>this.y3?this.y2:this.y3;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(px > gStatus._x && px < gStatus._x + gStatus._w && py > gStatus._y && py < gStatus._y + gStatus._h+15)
							{
								return true;
							}
						}
					}
					break;
				case 4:
				case 9:
				case 14:
				case 19:
					XMinus = this.x1>this.x2?this.x2:this.x1;
					XPlus = this.x1>this.x2?this.x1:this.x2;
					YMinus = this.y1>this.y2?this.y2:this.y1;
					YPlus = this.y1>this.y2?this.y1:this.y2;
					for(px=XMinus;px<=XPlus;px++)
					{
						for(py=YMinus;py<=YPlus;py++)
						{
							if(px > gStatus._x && px < gStatus._x + gStatus._w && py > gStatus._y && py < gStatus._y + gStatus._h+15)
							{
								return true;
							}
						}
					}
					XPlus = this.x2>this.x3?this.x3:this.x2;
					XMinus = this.x2>this.x3?this.x2:this.x3;
					YPlus = this.y2>this.y3?this.y3:this.y2;
					YMinus = this.y2>this.y3?this.y2:this.y3;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(px > gStatus._x && px < gStatus._x + gStatus._w && py > gStatus._y && py < gStatus._y + gStatus._h+15)
							{
								return true;
							}
						}
					}
					// Using >= here instead of > gives the same bounds, since on a tie both
					// branches pick equal values.
					XPlus = this.x3>=this.x4?this.x4:this.x3;
					XMinus = this.x3>=this.x4?this.x3:this.x4;
					YPlus = this.y3>this.y4?this.y4:this.y3;
					YMinus = this.y3>this.y4?this.y3:this.y4;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(px > gStatus._x && px < gStatus._x + gStatus._w && py > gStatus._y && py < gStatus._y + gStatus._h+15)
							{
								return true;
							}
						}
					}
					break;
				case 6:
				case 7:
				case 10:
				case 11:
				case 12:
				case 13:
				case 16:
				case 17:
					XMinus = this.x1>this.x2?this.x2:this.x1;
					XPlus = this.x1>this.x2?this.x1:this.x2;
					YMinus = this.y1>this.y2?this.y2:this.y1;
					YPlus = this.y1>this.y2?this.y1:this.y2;
					for(px=XMinus;px<=XPlus;px++)
					{
						for(py=YMinus;py<=YPlus;py++)
						{
							if(px > gStatus._x && px < gStatus._x + gStatus._w && py > gStatus._y && py < gStatus._y + gStatus._h+15)
							{
								return true;
							}
						}
					}
					XPlus = this.x2>this.x3?this.x3:this.x2;
					XMinus = this.x2>this.x3?this.x2:this.x3;
					YPlus = this.y2>this.y3?this.y3:this.y2;
					YMinus = this.y2>this.y3?this.y2:this.y3;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(px > gStatus._x && px < gStatus._x + gStatus._w && py > gStatus._y && py < gStatus._y + gStatus._h+15)
							{
								return true;
							}
						}
					}
					XPlus = this.x3>this.x4?this.x4:this.x3;
					XMinus = this.x3>this.x4?this.x3:this.x4;
					YPlus = this.y3>this.y4?this.y4:this.y3;
					YMinus = this.y3>this.y4?this.y3:this.y4;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(px > gStatus._x && px < gStatus._x + gStatus._w && py > gStatus._y && py < gStatus._y + gStatus._h+15)
							{
								return true;
							}
						}
					}
					XPlus = this.x4>this.x5?this.x5:this.x4;
					XMinus = this.x4>this.x5?this.x4:this.x5;
					YPlus = this.y4>this.y5?this.y5:this.y4;
					YMinus = this.y4>this.y5?this.y4:this.y5;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(px > gStatus._x && px < gStatus._x + gStatus._w && py > gStatus._y && py < gStatus._y + gStatus._h+15)
							{
								return true;
							}
						}
					}
					break;
				case 5:
				case 8:
				case 15:
				case 18:
					XMinus = this.x1>this.x2?this.x2:this.x1;
					XPlus = this.x1>this.x2?this.x1:this.x2;
					YMinus = this.y1>this.y2?this.y2:this.y1;
					YPlus = this.y1>this.y2?this.y1:this.y2;
					for(px=XMinus;px<=XPlus;px++)
					{
						for(py=YMinus;py<=YPlus;py++)
						{
							if(px > gStatus._x && px < gStatus._x + gStatus._w && py > gStatus._y && py < gStatus._y + gStatus._h+15)
							{
								return true;
							}
						}
					}
					XPlus = this.x2>this.x3?this.x3:this.x2;
					XMinus = this.x2>this.x3?this.x2:this.x3;
					YPlus = this.y2>this.y3?this.y3:this.y2;
					YMinus = this.y2>this.y3?this.y2:this.y3;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(px > gStatus._x && px < gStatus._x + gStatus._w && py > gStatus._y && py < gStatus._y + gStatus._h+15)
							{
								return true;
							}
						}
					}
					XPlus = this.x3>this.x4?this.x4:this.x3;
					XMinus = this.x3>this.x4?this.x3:this.x4;
					YPlus = this.y3>this.y4?this.y4:this.y3;
					YMinus = this.y3>this.y4?this.y3:this.y4;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(px > gStatus._x && px < gStatus._x + gStatus._w && py > gStatus._y && py < gStatus._y + gStatus._h+15)
							{
								return true;
							}
						}
					}
					XPlus = this.x4>this.x5?this.x5:this.x4;
					XMinus = this.x4>this.x5?this.x4:this.x5;
					YPlus = this.y4>this.y5?this.y5:this.y4;
					YMinus = this.y4>this.y5?this.y4:this.y5;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(px > gStatus._x && px < gStatus._x + gStatus._w && py > gStatus._y && py < gStatus._y + gStatus._h+15)
							{
								return true;
							}
						}
					}
					XPlus = this.x5>this.x6?this.x6:this.x5;
					XMinus = this.x5>this.x6?this.x5:this.x6;
					YPlus = this.y5>this.y6?this.y6:this.y5;
					YMinus = this.y5>this.y6?this.y5:this.y6;
					for(px=XPlus;px<=XMinus;px++)
					{
						for(py=YPlus;py<=YMinus;py++)
						{
							if(px > gStatus._x && px < gStatus._x + gStatus._w && py > gStatus._y && py < gStatus._y + gStatus._h+15)
							{
								return true;
							}
						}
					}
					break;
				// Type 3 has no segments to test and ends in false, as do unlisted types.
				case 3:
				break;
			}
			return false;
		}

		/// <summary>
		/// 判断所给的点是否落在某段线中点的拖动方框上，并记下该段的两个端点
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public bool IsResizable(int x,int y)
		{
			// Checks only segment midpoints, each with a ±5 square around it. The midpoint uses
			// integer division: x from 10 to 51 gives 10 + 41/2 = 30. Segments are tested in path
			// order and the first hit wins. Three-segment types test only x1–x2 and x2–x3, and the
			// four- and five-segment types test x1–x2 through x4–x5, so x3–x4 of a three-segment
			// line and x5–x6 of a five-segment line have no handle; types 2 and 99 have none.
			int px ;
			int py ;
			switch (LineType)
			{
				case 4:
				case 9:
				case 14:
				case 19:
					//x1 -- x2
					int XMinus = this.x1>this.x2?this.x2:this.x1;
					int XPlus = this.x1>this.x2?this.x1:this.x2;
					int YMinus = this.y1>this.y2?this.y2:this.y1;
					int YPlus = this.y1>this.y2?this.y1:this.y2;
					px = XMinus+(XPlus-XMinus)/2;
					py = YMinus + (YPlus-YMinus)/2;
					if(x >=px-5 && x <= px+5 && y>=py-5 && y<= py+5)
					{
						// On a hit the endpoint names are stored before returning, and no later
						// segment is checked.
						WhichX1 = "x1";
						WhichX2 = "x2";
						return true;
					}
					//x2 -- x3
					XPlus = this.x2>this.x3?this.x3:this.x2;
					// The names swap again here, with XPlus holding the minimum, so XPlus +
					// (XMinus - XPlus)/2 is still the midpoint.
					XMinus = this.x2>this.x3?this.x2:this.x3;
					YPlus = this.y2>this.y3?this.y3:this.y2;
					YMinus = this.y2>this.y3?this.y2:this.y3;
					px = XPlus+(XMinus-XPlus)/2;
					py = YPlus + (YMinus-YPlus)/2;
					if(x >=px-5 && x <= px+5 && y>=py-5 && y<= py+5)
					{
						WhichX1 = "x2";
						WhichX2 = "x3";
						return true;
					}
					break;
				case 5:
				case 6:
				case 7:
				case 8:
				case 10:
				case 11:
				case 12:
				case 13:
				case 15:
				case 16:
				case 17:
				case 18:
					//x1 -- x2
					XMinus = this.x1>this.x2?this.x2:this.x1;
					XPlus = this.x1>this.x2?this.x1:this.x2;
					YMinus = this.y1>this.y2?this.y2:this.y1;
					YPlus = this.y1>this.y2?this.y1:this.y2;
					px = XMinus+(XPlus-XMinus)/2;
					py = YMinus + (YPlus-YMinus)/2;
					if(x >=px-5 && x <= px+5 && y>=py-5 && y<= py+5)
					{
						WhichX1 = "x1";
						WhichX2 = "x2";
						return true;
					}
					//x2 -- x3
					XPlus = this.x2>this.x3?this.x3:this.x2;
					XMinus = this.x2>this.x3?this.x2:this.x3;
					YPlus = this.y2>this.y3?this.y3:this.y2;
					YMinus = this.y2>this.y3?this.y2:this.y3;
					px = XPlus+(XMinus-XPlus)/2;
					py = YPlus + (YMinus-YPlus)/2;
					if(x >=px-5 && x <= px+5 && y>=py-5 && y<= py+5)
					{
						WhichX1 = "x2";
						WhichX2 = "x3";
						return true;
					}
					//x3 -- x4
					XPlus = this.x3>this.x4?this.x4:this.x3;
					XMinus = this.x3>this.x4?this.x3:this.x4;
					YPlus = this.y3>this.y4?this.y4:this.y3;
					YMinus = this.y3>this.y4?this.y3:this.y4;
					px = XPlus+(XMinus-XPlus)/2;
					py = YPlus + (YMinus-YPlus)/2;
					if(x >=px-5 && x <= px+5 && y>=py-5 && y<= py+5)
					{
						WhichX1 = "x3";
						WhichX2 = "x4";
						return true;
					}
					//x4 -- x5
					XPlus = this.x4>this.x5?this.x5:this.x4;
					XMinus = this.x4>this.x5?this.x4:this.x5;
					YPlus = this.y4>this.y5?this.y5:this.y4;
					YMinus = this.y4>this.y5?this.y4:this.y5;
					px = XPlus+(XMinus-XPlus)/2;
					py = YPlus + (YMinus-YPlus)/2;
					if(x >=px-5 && x <= px+5 && y>=py-5 && y<= py+5)
					{
						WhichX1 = "x4";
						WhichX2 = "x5";
						return true;
					}
					// Reached when no tested midpoint is near the point; WhichX1/WhichX2 keep
					// their previous values.
					break;
				default:
					break;
			}
			return false;
		}

		/// <summary>
		/// Holds nothing to release, so calling it has no effect.
		/// </summary>
		public void dispose()
		{
		}
	}
}
