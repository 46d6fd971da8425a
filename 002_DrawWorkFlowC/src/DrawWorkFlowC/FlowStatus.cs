/*
 * Holds one flowchart node: its rectangle, its drag state, the lines attached to it and the
 * properties saved with it. Geometry helpers serve drawing and hit testing. The in and out line
 * counts come from comparing each attached LineStatus's beginNode or endNode with this node by
 * reference.
 */
using System.Collections;
using System.Drawing;

namespace DrawWorkFlowC
{
	/// <summary>
	/// FlowStatus 流程图中的节点：位置与大小、连线，以及保存到 XPDL 的节点属性。
	/// intStatusTypeId：0 开始，1 结束，2 会签，3 Dll，4 邮件，5 普通，6 AND 节点，7 XOR 节点
	/// </summary>
	public class FlowStatus
	{
		//节点的位置和大小
		public int _x;
		public int _y;
		public int _w;
		public int _h;
		//拖动时鼠标与节点左上角的距离
		public int last_x;
		public int last_y;
		public bool isSelected;
		public int isMove;
		public int isMoving;
		//与节点相连的所有连线（进入和离开）
		public ArrayList Lines = new ArrayList();

		//节点属性
		public int ID;
		public int intStatusTypeId;
		public int dblStatusId;
		public string strStatusName = "";
		public string ActivityName = "";
		public string FinishMode = "Manual";
		public int SelType = 2;
		public string PerformInfo = "";
		public string TableStyle = "";
		public bool isAutoSubmit;
		public bool isAllowRecall;
		public bool isAllowPause;
		public bool isAllowCancel;
		public bool isSendToNext;
		public bool opertype;
		public bool CanSeeAttachment;
		public bool CanSeeDealInfo;
		//0 普通，1 会签按人数，2 会签按百分比，3 Dll 或邮件
		public int DefineType;
		public string PerCount = "";
		public int PersonCount;
		//Dll 节点的文件、类、方法(参数)；邮件节点的标题与内容
		public string DllFilename = "";
		public string DllClassname = "";
		public string DllMethodname = "";

		public FlowStatus()
		{
		}

		public FlowStatus(int x, int y, int w, int h)
		{
			_x = x;
			_y = y;
			_w = w;
			_h = h;
		}

		//会签同意人数
		public int AgreeNum
		{
			get{ return PersonCount; }
			set{ PersonCount = value; }
		}

		//连线连接点：各边的中点
		public Point LeftPoint
		{
			// Integer division rounds down: x=100, y=60, w=75, h=45 gives a left point of (100,
			// 82) and a top point of (137, 60).
			get{ return new Point(_x, _y + _h / 2); }
		}

		public Point TopPoint
		{
			get{ return new Point(_x + _w / 2, _y); }
		}

		public Point RightPoint
		{
			get{ return new Point(_x + _w, _y + _h / 2); }
		}

		public Point BottomPoint
		{
			get{ return new Point(_x + _w / 2, _y + _h); }
		}

		public int InLineCount
		{
			get{ return CountLines(false); }
		}

		public int OutLineCount
		{
			get{ return CountLines(true); }
		}

		/// <summary>
		/// A line whose begin and end are both this node counts once as incoming and once as
		/// outgoing.
		/// </summary>
		private int CountLines(bool outLine)
		{
			int count = 0;
			foreach (LineStatus line in Lines)
			{
				if ((outLine ? line.beginNode : line.endNode) == this)
					count++;
			}
			return count;
		}

		//拖动时按鼠标位置加上 last_x、last_y 定位
		public void setLocation(int x, int y)
		{
			// The offsets are added to the mouse position: with both at -20 and the mouse at (150,
			// 90), the node moves to (130, 70).
			_x = x + last_x;
			_y = y + last_y;
		}

		public bool contains(int x, int y)
		{
			// Edges count as inside, so a node with w=75 accepts every x from _x to _x+75
			// inclusive.
			return x >= _x && x <= _x + _w && y >= _y && y <= _y + _h;
		}

		public bool intersect(FlowStatus other)
		{
			// Rectangle.IntersectsWith treats rectangles that only touch along an edge as not
			// intersecting, unlike contains, which counts edge points.
			return new Rectangle(_x, _y, _w, _h).IntersectsWith(new Rectangle(other._x, other._y, other._w, other._h));
		}

		public bool EqualValue(FlowStatus other)
		{
			// The same reference or the same ID counts as equal; a null argument is never equal.
			return other == this || (other != null && other.ID == ID);
		}
	}
}
