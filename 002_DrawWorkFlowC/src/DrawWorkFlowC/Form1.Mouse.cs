/*
 * Turns raw mouse down, move and up events into edits of a workflow diagram held in gStatusList
 * (nodes, FlowStatus) and lStatusList (transitions, LineStatus). Which edit happens depends on the
 * toolbar toggle that is checked: the node buttons create a node at the click, btnYd selects and
 * drags nodes, transition endpoints and transition segments, and btnAnd or btnXor start a new
 * transition from a node. The three events share state through form fields (gStatus, lStatus,
 * CurTransition, gStatusTemp, isSize, DrawRed, RedRec, HasBegin, HasEnd). So a drag only works if
 * mouse down first sets isMove and MoveState. While dragging, the code draws straight onto
 * pictureBox1 and erases each earlier frame by drawing over it in white. repaint then rebuilds the
 * whole picture on release.
 */
using System.Drawing;
using System.Windows.Forms;
using DrawWorkFlowC;
using System.Data.SqlClient; 
using System.Drawing.Printing; 
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Microsoft.Win32;

namespace DrawWorkFlowC
{
    /// <summary>
    /// Form1 的摘要说明。
    /// </summary>
    public partial class Form1 : System.Windows.Forms.Form
    {
        #region 处理鼠标事件

        // 鼠标事件包括Mouse Down,Mouse Move,Mouse Up
        public void drawMouseObjs(MouseEventArgs ex, int intEvent)
        {


            // Starts as the current node and is the node whose isMove flag decides, in move and
            // up, whether a node drag is in progress. In a btnYd mouse down it is replaced by the
            // node under the cursor, if any. FlowStatus is compared with null elsewhere, so this
            // is a shared reference and its flag changes are seen through gStatus too.
            FlowStatus gsTemp = gStatus;
            switch (intEvent)
            {
                case 1: //Mouse Down
                    // Any of the eight node tools being checked means this click creates a node;
                    // the checks at 33 and 42 can abort it before anything is added.
                    if (btnKs.Checked == true || btnJs.Checked == true || btnPt.Checked == true || btnDll.Checked == true || btnYj.Checked == true || btnPt2.Checked == true || btnXorNode.Checked || btnAndNode.Checked)
                    {
                        if (btnKs.Checked == true)
                        {
                            // HasBegin is set at 62 when a start node is created, so only one node
                            // of the btnKs kind can exist until something clears the flag.
                            if (HasBegin == true)
                            {
                                MessageBox.Show("开始节点已经存在!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                               
                                // This break leaves the switch, so nothing is added and no repaint
                                // happens; the message box is the only effect.
                                break;
                            }
                        }
                        if (btnJs.Checked == true)
                        {
                            if (HasEnd == true)
                            {
                                MessageBox.Show("结束节点已经存在!", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                
                                // Same rule as at 37 for the btnJs node, guarded by HasEnd, which
                                // is set at 67.
                                break;
                            }
                        }
                      
                        FlowStatus flowClass;
                        // The node is built from the click position and a fixed 44 by 44 size; the
                        // bounds checks elsewhere read the size back through _w and _h.
                        flowClass = new FlowStatus(ex.X,ex.Y,44,44);
                        gStatusList.Add(flowClass); //向画结点数组里添加新建的画结点
                        // NewID is the node's index in gStatusList, not its diagram ID; its ID is
                        // assigned two lines below.
                        int NewID = gStatusList.Count - 1;
                        // The array has Count - 1 slots, so it holds the IDs of every node except
                        // the one just added; the new ID is one more than what
                        // BaseFunction.GetMaxValue returns for them.
                        int[] ID = new int[gStatusList.Count - 1]; //创建一个容量为画结点容量的ID数组
                        for (int i = 0; i < gStatusList.Count - 1; i++)
                            ID[i] = ((FlowStatus)gStatusList[i]).ID; //画结点ID赋值
                        ((FlowStatus)gStatusList[NewID]).ID = BaseFunction.GetMaxValue(ID, ID.Length) + 1; //声明新画结点ID
                        // The type id follows the first checked button in this order: btnKs 0,
                        // btnJs 1, btnPt 2, btnDll 3, btnYj 4, btnPt2 5, btnAndNode 6, btnXorNode
                        // 7. Only btnKs and btnJs also set a uniqueness flag.
                        if (btnKs.Checked == true)
                        {
                            //开始结点
                            ((FlowStatus)gStatusList[NewID]).intStatusTypeId = 0;
                            HasBegin = true;
                        }
                        else if (btnJs.Checked == true)
                        {
                            ((FlowStatus)gStatusList[NewID]).intStatusTypeId = 1;
                            HasEnd = true;
                        }
                        else if (btnPt.Checked == true)
                            ((FlowStatus)gStatusList[NewID]).intStatusTypeId = 2;
                        else if (btnDll.Checked == true)
                            ((FlowStatus)gStatusList[NewID]).intStatusTypeId = 3;
                        else if (btnYj.Checked == true)
                            ((FlowStatus)gStatusList[NewID]).intStatusTypeId = 4;
                        else if (btnPt2.Checked == true)
                            ((FlowStatus)gStatusList[NewID]).intStatusTypeId = 5;
                        else if (btnAndNode.Checked)
                            ((FlowStatus)gStatusList[NewID]).intStatusTypeId = 6;
                        else if (btnXorNode.Checked)
                            ((FlowStatus)gStatusList[NewID]).intStatusTypeId = 7;
                        
                        ((FlowStatus)gStatusList[NewID]).ActivityName = "节点" + ((FlowStatus)gStatusList[NewID]).ID.ToString();
                        ((FlowStatus)gStatusList[NewID]).dblStatusId = 1;
                        ((FlowStatus)gStatusList[NewID]).FinishMode = "Manual";
                        ((FlowStatus)gStatusList[NewID]).SelType = 2;  //人员用avialable列表进行选择
                        ((FlowStatus)gStatusList[NewID]).PerformInfo = "";    //人员代码
                        ((FlowStatus)gStatusList[NewID]).strStatusName = "状态1";
                        // Makes the new node current, so later mouse moves and the drop target
                        // check at 630 start from it.
                        gStatus = (FlowStatus)gStatusList[NewID];
                        repaint(); //解决画新建的画结点后，其临时的画剪切板上仍然存在

                    }
                    else if (btnYd.Checked)
                    {
                        // Selection is cleared before hit testing, so only what lies under this
                        // click ends up selected.
                        SetNoSelected(); //把所有图元都设置为未选中
                        repaint(); //解决存在多个选定图元

                        #region 托动结点
                        //处理结点图元
                        for (int i = 0; i < gStatusList.Count; i++)
                        {
                            // Every node containing the point gets isSelected, but gsTemp keeps
                            // the last one in list order. With overlapping nodes, the later one in
                            // gStatusList is the one that gets dragged.
                            if (((FlowStatus)gStatusList[i]).contains(ex.X, ex.Y))
                            {
                                gsTemp = (FlowStatus)gStatusList[i];
                                gsTemp.isSelected = true;
                            }
                        }
                        #endregion 

                        #region 转换线
                        //处理转移图元
                        Graphics gl = this.pictureBox1.CreateGraphics();
                        // Holds the line hit in this pass, so the margin at 151 is drawn only for
                        // a line that is both hit and current.
                        LineStatus lastTransition = null;
                        // Each line is first deselected. The first line that is hit and is already
                        // CurTransition, with the cursor on a resize handle or an endpoint, starts
                        // a drag and ends the loop.
                        for (int i = 0; i < lStatusList.Count; i++)
                        {
                            // Reset for every line, so the isSize result of one line's handle test
                            // does not block the segment drag check of the next.
                            isSize = false;
                            ((LineStatus)lStatusList[i]).isSelected = false;
                            if (((LineStatus)lStatusList[i]).contains(ex.X, ex.Y))
                            {
                               // lStatus points at every hit line, even one that ends up not being
                               // dragged, so a later mouse move with isMove still set would act on
                               // it.
                               lStatus =  (LineStatus)lStatusList[i];

                                lastTransition = (LineStatus)lStatusList[i];
                                repaint();   //清除细微的红颜色
                                lastTransition.isSelected = true;
                                // A click within 3 pixels of the start point (x1, y1) or the end
                                // point (lastx, lasty) leaves CurTransition unchanged. An endpoint
                                // drag below therefore only starts if the line was made current by
                                // an earlier click on its body.
                                if (ex.X >= ((LineStatus)lStatusList[i]).x1 - 3
                         && ex.X <= ((LineStatus)lStatusList[i]).x1 + 3
                         && ex.Y >= ((LineStatus)lStatusList[i]).y1 - 3
                         && ex.Y <= ((LineStatus)lStatusList[i]).y1 + 3
                        )
                                {
                                }
                                else if (ex.X >= ((LineStatus)lStatusList[i]).lastx - 3
                         && ex.X <= ((LineStatus)lStatusList[i]).lastx + 3
                         && ex.Y >= ((LineStatus)lStatusList[i]).lasty - 3
                         && ex.Y <= ((LineStatus)lStatusList[i]).lasty + 3
                        )
                                {
                                    
                                }
                                else if (((LineStatus)lStatusList[i]).IsResizable(ex.X, ex.Y))
                                {
                                  

                                    // The first click on a resize handle of a line that is not yet
                                    // current only makes it current, and sets isSize so the check
                                    // at 154 does not start a segment drag. A second click on the
                                    // handle starts the drag.
                                    if (CurTransition != (LineStatus)lStatusList[i])
                                        isSize = true;

                                    CurTransition = (LineStatus)lStatusList[i];
                                }
                                else
                                    CurTransition = (LineStatus)lStatusList[i];

                                // The selection margin is drawn whenever the line just hit is the
                                // current transition, whichever branch above ran.
                                if (lastTransition == CurTransition)
                                    DrawLineMargin(gl, lastTransition);
                            }
                            // Segment drag start: the line must already be current, not have been
                            // made current by this very click (isSize false), and the cursor must
                            // be on a resize handle.
                            if (((LineStatus)lStatusList[i]) == CurTransition && isSize == false && ((LineStatus)lStatusList[i]).IsResizable(ex.X, ex.Y))
                            {
                                repaint();   //清除细微的红颜色

                                ((LineStatus)lStatusList[i]).isMove = true;
                                lStatus = (LineStatus)lStatusList[i];
                                // WhichX1 names the first vertex of the segment under the cursor.
                                // Equal x values mean the segment is vertical and moves sideways,
                                // so SizeWE is shown; otherwise SizeNS. For example, x2 = x3 = 150
                                // gives SizeWE.
                                if (lStatus.WhichX1 == "x2")
                                {
                                    if (lStatus.x2 == lStatus.x3)
                                    {
                                        Cursor = Cursors.SizeWE;
                                    }
                                    else
                                        Cursor = Cursors.SizeNS;
                                }
                                else if (lStatus.WhichX1 == "x3")
                                {
                                    if (lStatus.x3 == lStatus.x4)
                                    {
                                        Cursor = Cursors.SizeWE;
                                    }
                                    else
                                        Cursor = Cursors.SizeNS;

                                }
                                else if (lStatus.WhichX1 == "x4")
                                {
                                    if (lStatus.x4 == lStatus.x5)
                                    {
                                        Cursor = Cursors.SizeWE;
                                    }
                                    else
                                        Cursor = Cursors.SizeNS;
                                }
                                lStatus.isSelected = true;
                                // MoveState 3 tells mouse move to call DrawPartLine and tells
                                // mouse up to keep the margin visible instead of reconnecting
                                // nodes.
                                lStatus.MoveState = 3;

                                // This break leaves only the line loop. Control goes on to dispose
                                // gl at 237 and to the node check at 240, so a node under the same
                                // point can also be set up for dragging.
                                break;
                            }
                               
                            else if (ex.X >= ((LineStatus)lStatusList[i]).x1 - 3
                         && ex.X <= ((LineStatus)lStatusList[i]).x1 + 3
                         && ex.Y >= ((LineStatus)lStatusList[i]).y1 - 3
                         && ex.Y <= ((LineStatus)lStatusList[i]).y1 + 3 && CurTransition == (LineStatus)lStatusList[i])
                            {
                                // The node drag flags are cleared because mouse move tests
                                // gsTemp.isMove before lStatus. Without this, a node under the
                                // endpoint would be dragged instead of the line.
                                gsTemp.isSelected = false;
                                gsTemp.isMove = 0;
                                gsTemp.isMoving = 0;
                                repaint();

                                ((LineStatus)lStatusList[i]).isMove = true;
                                lStatus = (LineStatus)lStatusList[i];

                                // Cross cursor marks an endpoint drag, while SizeWE and SizeNS
                                // mark a segment drag.
                                Cursor = Cursors.Cross;
                                lStatus.isSelected = true;
                                // MoveState 1 means the start point is being dragged. Mouse move
                                // moves x1 and y1, and mouse up may attach the line to a new begin
                                // node.
                                lStatus.MoveState = 1;
                               
                                gl.Dispose();
                                // Returning skips both the node drag setup and the switch's break,
                                // so gl must be disposed first.
                                return;
                            }
                            else if (ex.X >= ((LineStatus)lStatusList[i]).lastx - 3
                            && ex.X <= ((LineStatus)lStatusList[i]).lastx + 3
                            && ex.Y >= ((LineStatus)lStatusList[i]).lasty - 3
                            && ex.Y <= ((LineStatus)lStatusList[i]).lasty + 3
                             && CurTransition == (LineStatus)lStatusList[i])
                            {
                                gsTemp.isSelected = false;
                                gsTemp.isMove = 0;
                                gsTemp.isMoving = 0;
                                repaint();

                                ((LineStatus)lStatusList[i]).isMove = true;
                                lStatus = (LineStatus)lStatusList[i];

                                Cursor = Cursors.Cross;
                                lStatus.isSelected = true;
                                // MoveState 2 means the end point (lastx, lasty) is being dragged.
                                // Mouse move updates it through SetlastPoint, and mouse up may
                                // attach the line to a new end node.
                                lStatus.MoveState = 2;

                                gl.Dispose();
                                return;
                            }

                        }
                        gl.Dispose();
                        #region 控件事件

                        // If no node was hit, gsTemp is still the earlier gStatus, and this test
                        // on it fails unless the click is also inside that node. In that case no
                        // node drag starts.
                        if (gsTemp.contains(ex.X, ex.Y))
                        {
                            Graphics g = this.pictureBox1.CreateGraphics();
                            // Stores the offset from cursor to the node's top-left corner, so the
                            // node keeps its grip point while dragged. A node at _x 100 clicked at
                            // X 120 gives last_x = -20.
                            gsTemp.last_x = gsTemp._x - ex.X;
                            gsTemp.last_y = gsTemp._y - ex.Y;
                            // isMove = 1 routes the next mouse moves and the mouse up into the
                            // node drag branches. isMoving marks that no move step has happened
                            // yet.
                            gsTemp.isMove = 1;
                            gsTemp.isMoving = 1;
                            int x_Left = gsTemp._x;
                            int y_Left = gsTemp._y;
                            int w_w = gsTemp._w;
                            int h_h = gsTemp._h;
                            // gStatusTemp keeps the node's position, type and name from before the
                            // drag. Mouse move redraws it at 385 when the moving outline overlaps
                            // that old spot.
                            gStatusTemp._x = x_Left;
                            gStatusTemp._y = y_Left;
                            gStatusTemp.intStatusTypeId = gsTemp.intStatusTypeId;
                            gStatusTemp.ActivityName = gsTemp.ActivityName;
                            
                            DrawMargin(gsTemp, g);
                            // The node being dragged becomes current, so mouse move and mouse up
                            // refer to it through gsTemp on the next calls.
                            gStatus = gsTemp;

                                g.Dispose();
                           

                        }
                        #endregion

                    }
                    #endregion
                    else if (btnAnd.Checked || btnXor.Checked)
                    {
                        #region 转移线判断
                        // A new transition starts at the click. isMove is set at once so every
                        // mouse move until release draws the rubber band line.
                        lStatus = new LineStatus();

                        lStatus.isMove = true;
                        lStatus._x1 = ex.X;
                        lStatus._y1 = ex.Y;


                        // Bounds are inclusive on all four sides. Each node containing the start
                        // point gets the line in its Lines, and beginNode ends as the last such
                        // node in list order.
                        for (int i = 0; i < gStatusList.Count; i++)
                        {
                            if (lStatus._x1 >= ((FlowStatus)gStatusList[i])._x &&
                                lStatus._x1 <= ((FlowStatus)gStatusList[i])._x + ((FlowStatus)gStatusList[i])._w &&
                                lStatus._y1 >= ((FlowStatus)gStatusList[i])._y &&
                                lStatus._y1 <= ((FlowStatus)gStatusList[i])._y + ((FlowStatus)gStatusList[i])._h
                               )
                            {
                                lStatus.beginNode = (FlowStatus)gStatusList[i];
                                lStatus.beginNode.Lines.Add(lStatus);   //将此画结点出发的线添加到该结点所含线集合中

                                // MoveState 5 marks that a begin node was found. Without it the
                                // line is dropped at 316 and never enters lStatusList.
                                lStatus.MoveState = 5;
                            }
                        }

                        if (lStatus.MoveState == 5)
                        {
                            if (btnXor.Checked)
                                lStatus.lType = "xor";
                            else if (btnAnd.Checked)
                                lStatus.lType = "and";
                            else
                                lStatus.lType = "direct";

                            // The line is added before its ID is computed, so the ID array below
                            // has Count - 1 slots and leaves the new line out.
                            lStatusList.Add(lStatus);   //向画转移数组里添加此画转移

                            int[] ID = new int[lStatusList.Count - 1]; //创建一个容量为画转移容量的ID数组
                            for (int i = 0; i < lStatusList.Count - 1; i++)
                                ID[i] = ((LineStatus)lStatusList[i]).ID; //画转移ID赋值
                            ((LineStatus)lStatusList[lStatusList.Count - 1]).ID = BaseFunction.GetMaxValue(ID, ID.Length) + 1; //声明新画转移ID

                            ((LineStatus)lStatusList[lStatusList.Count - 1]).TransitionName = "转移" + ((LineStatus)lStatusList[lStatusList.Count - 1]).ID.ToString();
                            // A line leaving a node of type id 2 gets CondType "AGREE"; lines from
                            // any other node type get "CONDITION".
                            if (((LineStatus)lStatusList[lStatusList.Count - 1]).beginNode.intStatusTypeId == 2)
                                ((LineStatus)lStatusList[lStatusList.Count - 1]).CondType = "AGREE";
                            else
                                ((LineStatus)lStatusList[lStatusList.Count - 1]).CondType = "CONDITION";
                        }
                        else
                        {
                            // Clearing lStatus makes the following mouse moves and the mouse up
                            // skip the line branches.
                            lStatus = null;
                            MessageBox.Show("你还没有选中新增线段的起始节点！", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        #endregion
                    }
                    break;

                case 2: //Mouse Move
                    // Shows the cursor position in the first status bar panel on every move,
                    // whatever else is going on.
                    sb1.Panels[0].Text = "(" + ex.X.ToString() + "," + ex.Y.ToString() + ")";

                    #region 托动结点
                    // Node drag in progress, started by the mouse down at 245.
                    if (gsTemp.isMove == 1)
                    {
                            //...托动画结点
                            Graphics g = this.pictureBox1.CreateGraphics();
                            int x_Left = gsTemp._x;
                            int y_Left = gsTemp._y;
                            int w_w = gsTemp._w;
                            int h_h = gsTemp._h;
                            // The outline at the node's old position is erased with a white dashed
                            // rectangle before the new position is computed.
                            Pen p = new Pen(Color.White);
                            p.DashStyle = DashStyle.Dash;
                            g.DrawRectangle(p, x_Left, y_Left, w_w, h_h);
                            // Keeps the node inside the picture box: its left edge at least 0, its
                            // top at least 35, its right edge within Width and its bottom within
                            // Height. Each value passed to setLocation is either the cursor or the
                            // cursor position at which the edge would touch the limit. For
                            // example, with last_x = -20 and ex.X = 10, 10 - 20 is below 0, so 20
                            // is passed, and 20 - 20 = 0.
                            if ((ex.X + gsTemp.last_x) < 0 && (ex.Y + gsTemp.last_y) < 35)
                                gsTemp.setLocation(-gsTemp.last_x, 35 - gsTemp.last_y);
                            else if ((ex.X + gsTemp.last_x) < 0 && (ex.Y + gsTemp.last_y) >= 35)
                            {
                                // Left edge is clamped; the vertical value is the cursor unless
                                // the bottom edge would pass Height.
                                if (ex.Y + gsTemp.last_y <= this.pictureBox1.Height - gsTemp._h)
                                    gsTemp.setLocation(-gsTemp.last_x, ex.Y);
                                else
                                    gsTemp.setLocation(-gsTemp.last_x, this.pictureBox1.Height - gsTemp._h - gsTemp.last_y);
                            }
                            else if ((ex.X + gsTemp.last_x) >= 0 && (ex.Y + gsTemp.last_y) < 35)
                            {
                                // Top edge is clamped; the horizontal value is the cursor unless
                                // the right edge would pass Width.
                                if (ex.X + gsTemp.last_x + gsTemp._w <= this.pictureBox1.Width)
                                    gsTemp.setLocation(ex.X, 35 - gsTemp.last_y);
                                else
                                    gsTemp.setLocation(this.pictureBox1.Width - gsTemp._w - gsTemp.last_x, 35 - gsTemp.last_y);
                            }
                            else
                            {
                                // Neither the left nor the top limit applies, so only the bottom
                                // and right limits are checked, each on its own axis.
                                if (ex.Y + gsTemp.last_y <= this.pictureBox1.Height - gsTemp._h)
                                {
                                    if (ex.X + gsTemp.last_x <= this.pictureBox1.Width - gsTemp._w)
                                        gsTemp.setLocation(ex.X, ex.Y);
                                    else
                                        gsTemp.setLocation(this.pictureBox1.Width - gsTemp._w - gsTemp.last_x, ex.Y);
                                }
                                else
                                {
                                    if (ex.X + gsTemp.last_x <= this.pictureBox1.Width - gsTemp._w)
                                        gsTemp.setLocation(ex.X, this.pictureBox1.Height - gsTemp._h - gsTemp.last_y);
                                    else
                                        gsTemp.setLocation(this.pictureBox1.Width - gsTemp._w - gsTemp.last_x, this.pictureBox1.Height - gsTemp._h - gsTemp.last_y);
                                }
                            }
                            // The node's position after clamping, used to draw the new outline at
                            // 396.
                            int pre_x = gsTemp._x;
                            int pre_y = gsTemp._y;
                            // Clears the first-step marker set at mouse down, so isMoving is 1
                            // only until the first move.
                            if (gsTemp.isMoving == 1)
                            {
                                gsTemp.isMoving = 0;
                            }
                            // Redraws every other node that the moved node now overlaps, repairing
                            // what the erase rectangle painted over. EqualValue keeps the dragged
                            // node itself out.
                            for (int i = 0; i < gStatusList.Count; i++)
                            {
                                if (!gsTemp.EqualValue((FlowStatus)gStatusList[i]) && ((FlowStatus)gStatusList[i]).intersect(gsTemp))
                                {
                                    drawNode(i, g, (FlowStatus)gStatusList[i]);
                                }
                            }

                            // Restores the drawing at the node's original spot when the outline
                            // overlaps it, using the snapshot from mouse down.
                            if (gStatusTemp.intersect(gsTemp))
                            {
                                drawNode(1, g, gStatusTemp);
                                DrawMargin(gStatusTemp, g);
                            }
                            // Redraws all lines on each step, so lines attached to or crossing the
                            // node are repaired after the erase.
                            for (int i = 0; i < lStatusList.Count; i++)
                            {
                                redrawLine((LineStatus)lStatusList[i], g, lStatus);

                            }
                            // The same dashed pen, now black, draws the outline at the new
                            // position; the real node is drawn by repaint at mouse up.
                            p.Color = Color.Black;
                            g.DrawRectangle(p, pre_x, pre_y, w_w, h_h);
                            p.Dispose();
                            g.Dispose();
                        
                    }
                    #endregion

                        #region 托动转移
                        else if (lStatus != null)
                    {
                        // Line drag or rubber band in progress: lStatus is set only when mouse
                        // down chose a line or started a new one.
                        Graphics g = this.pictureBox1.CreateGraphics();
                        if (lStatus.isMove)
                        {
                            // Nodes under the line are redrawn, so the white erase strokes below
                            // do not leave holes in them.
                            for (int i = 0; i < gStatusList.Count; i++)
                            {
                                if (lStatus.contains((FlowStatus)gStatusList[i]))
                                {
                                    drawNode(1, g, (FlowStatus)gStatusList[i]);
                                }
                            }
                            for (int i = 0; i < lStatusList.Count; i++)
                            {
                                redrawLine((LineStatus)lStatusList[i], g, lStatus);
                            }
                            // Removes the red connection marker drawn on the previous move (see
                            // 500) by filling RedRec white and redrawing gStatus, the node it was
                            // drawn on.
                            if (DrawRed)
                            {
                                g.FillRectangle(Brushes.White, RedRec);
                                
                                drawNode(1, g, gStatus);
                                DrawRed = false;
                            }
                        }
                       
                        if (lStatus.isMove && !lStatus.isSelected)
                        {
                            // Builds the arrow head from the previous end point: the tip at (_x2,
                            // _y2) and two corners 17 pixels left and 10 pixels above and below.
                            // It is computed before _x2 and _y2 move to the cursor at 462.
                            Point[] p1 = 
							{
								new Point(lStatus._x2,lStatus._y2),
								new Point(lStatus._x2-17,lStatus._y2+10),
								new Point(lStatus._x2-17,lStatus._y2-10)
							};
                            Point[] tPoint = p1;
                            lStatus.tPoint = tPoint;
                            Pen paint = new Pen(Color.White);
                            
                            paint.DashStyle = DashStyle.Dash;
                            // Erases the rubber band drawn on the previous move by redrawing it in
                            // white.
                            g.DrawLine(paint, lStatus._x1, lStatus._y1, lStatus._x2, lStatus._y2);

                                // LineType 99 marks an unattached line. Mouse up sets 8 when the
                                // release lands on a node and otherwise discards the line.
                                lStatus.LineType = 99;
                                lStatus.x1 = lStatus._x1;
                                lStatus.y1 = lStatus._y1;
                                lStatus.x2 = ex.X;
                                lStatus.y2 = ex.Y;


                            for (int i = 0; i < gStatusList.Count; i++)
                            {
                                if (lStatus.contains((FlowStatus)gStatusList[i]))
                                {
                                    drawNode(1, g, (FlowStatus)gStatusList[i]);
                                }
                            }
                            paint.Color = Color.Black;
                            // Draws the new rubber band from the start point to the cursor in
                            // black dash.
                            g.DrawLine(paint, lStatus._x1, lStatus._y1, ex.X, ex.Y);
                            paint.Dispose();

                            // Remembers the drawn end point, so the next move can erase exactly
                            // this segment.
                            lStatus._x2 = ex.X;
                            lStatus._y2 = ex.Y;
                        }
                        else if (lStatus.isMove && lStatus.isSelected)
                        {

                            // An existing line selected at mouse down is being reshaped; MoveState
                            // says which part.
                            Pen paint = new Pen(Color.White);
                            
                            paint.DashStyle = DashStyle.Dash;

                            // The previous frame is erased per mode: for MoveState 1 the first
                            // segment, for 2 the last segment from PreX2, PreY2, and for 3
                            // DrawPartLine handles the segment.
                            if (lStatus.MoveState == 1)
                            {
                                g.DrawLine(paint, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                                g.DrawLine(Pens.White, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                            }
                            else if (lStatus.MoveState == 2)
                            {
                                g.DrawLine(paint, lStatus.PreX2, lStatus.PreY2, lStatus.lastx, lStatus.lasty);
                                g.DrawLine(Pens.White, lStatus.PreX2, lStatus.PreY2, lStatus.lastx, lStatus.lasty);
                            }
                            else if (lStatus.MoveState == 3)
                            {
                               DrawPartLine(g,lStatus);
                            }
                               
                            paint.Color = Color.Black;

                            // Scans the nodes for a connection point under the cursor. gStatus is
                            // overwritten for each node checked, so afterwards it is the node that
                            // was hit, or the last node in the list if none was. Mouse up treats
                            // gStatus as the drop target.
                            for (int i = 0; i < gStatusList.Count; i++)
                            {
                                gStatus = (FlowStatus)gStatusList[i];
                                // The hit box spans 8 pixels left, 7 right, 7 up and 8 down. For a
                                // LeftPoint at (100, 60) that is X 92 to 107 and Y 53 to 68. The
                                // marker is a 15 by 15 red square from (92, 53) with a 9 by 9
                                // white square 3 pixels in.
                                if (ex.X >= gStatus.LeftPoint.X - 8)
                                    if (ex.X <= gStatus.LeftPoint.X + 7)
                                        if (ex.Y >= gStatus.LeftPoint.Y - 7)
                                            if (ex.Y <= gStatus.LeftPoint.Y + 8)
                                            {
                                                drawNode(1, g, gStatus);
                                                DrawRed = true;

                                                g.FillRectangle(Brushes.Red, gStatus.LeftPoint.X - 8, gStatus.LeftPoint.Y - 7, 15, 15);
                                                g.FillRectangle(Brushes.White, gStatus.LeftPoint.X - 5, gStatus.LeftPoint.Y - 4, 9, 9);
                                                // Only the corner of RedRec is set here; the erase
                                                // at 422 relies on its size being set elsewhere.
                                                RedRec.X = gStatus.LeftPoint.X - 8;
                                                RedRec.Y = gStatus.LeftPoint.Y - 7;
                                                // Stops at the first node with a hit. Within a node,
                                                // Left is checked before Top, Right and Bottom, so
                                                // where boxes overlap the earlier one gets the
                                                // marker.
                                                break;
                                            }
                                if (ex.X >= gStatus.TopPoint.X - 8)
                                    if (ex.X <= gStatus.TopPoint.X + 7)
                                        if (ex.Y >= gStatus.TopPoint.Y - 7)
                                            if (ex.Y <= gStatus.TopPoint.Y + 8)
                                            {
                                                drawNode(1, g, gStatus);
                                                DrawRed = true;

                                                g.FillRectangle(Brushes.Red, gStatus.TopPoint.X - 8, gStatus.TopPoint.Y - 7, 15, 15);
                                                g.FillRectangle(Brushes.White, gStatus.TopPoint.X - 5, gStatus.TopPoint.Y - 4, 9, 9);

                                                RedRec.X = gStatus.TopPoint.X - 8;
                                                RedRec.Y = gStatus.TopPoint.Y - 7;
                                                break;
                                            }
                                if (ex.X >= gStatus.RightPoint.X - 8)
                                    if (ex.X <= gStatus.RightPoint.X + 7)
                                        if (ex.Y >= gStatus.RightPoint.Y - 7)
                                            if (ex.Y <= gStatus.RightPoint.Y + 8)
                                            {
                                                drawNode(1, g, gStatus);
                                                DrawRed = true;

                                                g.FillRectangle(Brushes.Red, gStatus.RightPoint.X - 8, gStatus.RightPoint.Y - 7, 15, 15);
                                                g.FillRectangle(Brushes.White, gStatus.RightPoint.X - 5, gStatus.RightPoint.Y - 4, 9, 9);

                                                RedRec.X = gStatus.RightPoint.X - 8;
                                                RedRec.Y = gStatus.RightPoint.Y - 7;

                                                break;
                                            }
                                if (ex.X >= gStatus.BottomPoint.X - 8)
                                    if (ex.X <= gStatus.BottomPoint.X + 7)
                                        if (ex.Y >= gStatus.BottomPoint.Y - 7)
                                            if (ex.Y <= gStatus.BottomPoint.Y + 8)
                                            {
                                                drawNode(1, g, gStatus);
                                                DrawRed = true;

                                                g.FillRectangle(Brushes.Red, gStatus.BottomPoint.X - 8, gStatus.BottomPoint.Y - 7, 15, 15);
                                                g.FillRectangle(Brushes.White, gStatus.BottomPoint.X - 5, gStatus.BottomPoint.Y - 4, 9, 9);

                                                RedRec.X = gStatus.BottomPoint.X - 8;
                                                RedRec.Y = gStatus.BottomPoint.Y - 7;

                                                break;
                                            }

                            }




                            // Draws the new frame: DrawPartLine moves the segment to the cursor,
                            // otherwise the dragged endpoint follows the cursor.
                            if (lStatus.MoveState == 3)
                            {
                                DrawPartLine(g, lStatus,ex.X,ex.Y);
                            }
                            else if (lStatus.x1 == lStatus.x2)
                            {
                                // Start point drag: the first segment is drawn from the cursor to
                                // (x2, y2), and x1, y1 take the cursor so mouse up can compare
                                // them.
                                if (lStatus.MoveState == 1)
                                {
                                    g.DrawLine(paint, ex.X, ex.Y, lStatus.x2, lStatus.y2);
                                    lStatus.x1 = ex.X;
                                    lStatus.y1 = ex.Y;
                                }
                                else if (lStatus.MoveState == 2)
                                {
                                    // End point drag: the last segment is drawn from the fixed
                                    // PreX2, PreY2 to the cursor, and the end point is stored
                                    // through SetlastPoint and in lastx, lasty.
                                    g.DrawLine(paint, lStatus.PreX2, lStatus.PreY2, ex.X, ex.Y);

                                    lStatus.SetlastPoint(ex.X, ex.Y);
                                    lStatus.lastx = ex.X;
                                    lStatus.lasty = ex.Y;
                                }
                            }
                            else
                            {
                                if (lStatus.MoveState == 1)
                                {
                                    g.DrawLine(paint, ex.X, ex.Y, lStatus.x2, lStatus.y2);
                                    lStatus.x1 = ex.X;
                                    lStatus.y1 = ex.Y;
                                }
                                else if (lStatus.MoveState == 2)
                                {
                                    g.DrawLine(paint, lStatus.PreX2, lStatus.PreY2, ex.X, ex.Y);

                                    lStatus.SetlastPoint(ex.X, ex.Y);
                                    lStatus.lastx = ex.X;
                                    lStatus.lasty = ex.Y;
                                }
                            }
                            paint.Dispose();








                        }
                        g.Dispose();
                    }
                    #endregion
                    break;

                case 3: //Mouse Up
                    #region 托动结点
                    // The node drag ends: updateLocation applies the release position, repaint
                    // clears the dashed outlines, and resetting isMove makes later moves stop
                    // dragging.
                    if (gsTemp.isMove == 1)
                    {


                        updateLocation(ex, gsTemp);
                        repaint();
                        gsTemp.isMove = 0;

                    }
                    #endregion
                    #region 托动转移线
                    else if (lStatus != null && lStatus.isMove)
                    {
                       

                        // Line release: a reshaped existing line reattaches or restores, a segment
                        // drag keeps its margin, and a new rubber band line is attached or
                        // discarded.
                        Graphics g = this.pictureBox1.CreateGraphics();
                        // With no current node there is no drop target. The method returns without
                        // the final repaint, so dashed frames stay on screen.
                        if (gStatus == null)
                        {
                            g.Dispose();
                            return;
                        }


                        // Start point drop. gStatus is the node left by the last move scan at 489,
                        // and the cursor is tested against its four connection points with the
                        // same boxes as the red marker.
                        if (lStatus.isSelected && lStatus.MoveState == 1)
                        {
                            // The routing code is begin side plus end side: begin Left 4, Right 8,
                            // Top 12, Bottom 16, plus end Left 0, Right 1, Top 2, Bottom 3.
                            // Dropping on a Left point while the end sits on the end node's Top
                            // point gives 4 + 2 = 6.
                            if (ex.X >= gStatus.LeftPoint.X - 8 && ex.X <= gStatus.LeftPoint.X + 7
                                && ex.Y >= gStatus.LeftPoint.Y - 7 && ex.Y <= gStatus.LeftPoint.Y + 8)
                            {
                                // The end side is found by matching lastx, lasty exactly against
                                // endNode's points. If none match, SetLineType is skipped, but the
                                // line is still moved to the new begin node below.
                                if (lStatus.lastx == lStatus.endNode.LeftPoint.X && lStatus.lasty == lStatus.endNode.LeftPoint.Y)
                                    SetLineType(gStatus, lStatus.endNode, 4);
                                else if (lStatus.lastx == lStatus.endNode.RightPoint.X && lStatus.lasty == lStatus.endNode.RightPoint.Y)
                                    SetLineType(gStatus, lStatus.endNode, 5);
                                else if (lStatus.lastx == lStatus.endNode.TopPoint.X && lStatus.lasty == lStatus.endNode.TopPoint.Y)
                                    SetLineType(gStatus, lStatus.endNode, 6);
                                else if (lStatus.lastx == lStatus.endNode.BottomPoint.X && lStatus.lasty == lStatus.endNode.BottomPoint.Y)
                                    SetLineType(gStatus, lStatus.endNode, 7);

                                // Moves ownership: the line leaves the old begin node's Lines and
                                // joins gStatus's, and _x1, _y1 take the new node's top-left
                                // corner.
                                lStatus.beginNode.Lines.Remove(lStatus);
                                lStatus.beginNode = gStatus;
                                lStatus._x1 = lStatus.beginNode._x;
                                lStatus._y1 = lStatus.beginNode._y;

                                gStatus.Lines.Add(lStatus);
                            }
                            else if (ex.X >= gStatus.RightPoint.X - 8 && ex.X <= gStatus.RightPoint.X + 7
                                && ex.Y >= gStatus.RightPoint.Y - 7 && ex.Y <= gStatus.RightPoint.Y + 8)
                            {
                                if (lStatus.lastx == lStatus.endNode.LeftPoint.X && lStatus.lasty == lStatus.endNode.LeftPoint.Y)
                                    SetLineType(gStatus, lStatus.endNode, 8);
                                else if (lStatus.lastx == lStatus.endNode.RightPoint.X && lStatus.lasty == lStatus.endNode.RightPoint.Y)
                                    SetLineType(gStatus, lStatus.endNode, 9);
                                else if (lStatus.lastx == lStatus.endNode.TopPoint.X && lStatus.lasty == lStatus.endNode.TopPoint.Y)
                                    SetLineType(gStatus, lStatus.endNode, 10);
                                else if (lStatus.lastx == lStatus.endNode.BottomPoint.X && lStatus.lasty == lStatus.endNode.BottomPoint.Y)
                                    SetLineType(gStatus, lStatus.endNode, 11);

                                lStatus.beginNode.Lines.Remove(lStatus);
                                lStatus.beginNode = gStatus;
                                lStatus._x1 = lStatus.beginNode._x;
                                lStatus._y1 = lStatus.beginNode._y;

                                gStatus.Lines.Add(lStatus);
                            }
                            else if (ex.X >= gStatus.TopPoint.X - 8 && ex.X <= gStatus.TopPoint.X + 7
                                && ex.Y >= gStatus.TopPoint.Y - 7 && ex.Y <= gStatus.TopPoint.Y + 8)
                            {
                                if (lStatus.lastx == lStatus.endNode.LeftPoint.X && lStatus.lasty == lStatus.endNode.LeftPoint.Y)
                                    SetLineType(gStatus, lStatus.endNode, 12);
                                else if (lStatus.lastx == lStatus.endNode.RightPoint.X && lStatus.lasty == lStatus.endNode.RightPoint.Y)
                                    SetLineType(gStatus, lStatus.endNode, 13);
                                else if (lStatus.lastx == lStatus.endNode.TopPoint.X && lStatus.lasty == lStatus.endNode.TopPoint.Y)
                                    SetLineType(gStatus, lStatus.endNode, 14);
                                else if (lStatus.lastx == lStatus.endNode.BottomPoint.X && lStatus.lasty == lStatus.endNode.BottomPoint.Y)
                                    SetLineType(gStatus, lStatus.endNode, 15);

                                lStatus.beginNode.Lines.Remove(lStatus);
                                lStatus.beginNode = gStatus;
                                lStatus._x1 = lStatus.beginNode._x;
                                lStatus._y1 = lStatus.beginNode._y;

                                gStatus.Lines.Add(lStatus);
                            }
                            else if (ex.X >= gStatus.BottomPoint.X - 8 && ex.X <= gStatus.BottomPoint.X + 7
                                && ex.Y >= gStatus.BottomPoint.Y - 7 && ex.Y <= gStatus.BottomPoint.Y + 8)
                            {
                                if (lStatus.lastx == lStatus.endNode.LeftPoint.X && lStatus.lasty == lStatus.endNode.LeftPoint.Y)
                                    SetLineType(gStatus, lStatus.endNode, 16);
                                else if (lStatus.lastx == lStatus.endNode.RightPoint.X && lStatus.lasty == lStatus.endNode.RightPoint.Y)
                                    SetLineType(gStatus, lStatus.endNode, 17);
                                else if (lStatus.lastx == lStatus.endNode.TopPoint.X && lStatus.lasty == lStatus.endNode.TopPoint.Y)
                                    SetLineType(gStatus, lStatus.endNode, 18);
                                else if (lStatus.lastx == lStatus.endNode.BottomPoint.X && lStatus.lasty == lStatus.endNode.BottomPoint.Y)
                                    SetLineType(gStatus, lStatus.endNode, 19);

                                lStatus.beginNode.Lines.Remove(lStatus);
                                lStatus.beginNode = gStatus;
                                lStatus._x1 = lStatus.beginNode._x;
                                lStatus._y1 = lStatus.beginNode._y;

                                gStatus.Lines.Add(lStatus);
                            }
                            else
                                SetLineType(lStatus.beginNode, lStatus.endNode, lStatus.LineType);

                            // Puts back the move cursor, replacing the Cross set at mouse down.
                            Cursor = Cursors.SizeAll;

                            // Clearing both flags stops mouse move from reshaping this line and
                            // keeps this branch from running again on the next release.
                            lStatus.isSelected = false;
                            lStatus.isMove = false;
                            g.Dispose();

                        }
                        else if (lStatus.isSelected && lStatus.MoveState == 2)
                        {
                            // End point drop: the begin side comes from matching x1, y1 against
                            // beginNode's points, and the end side from the point of gStatus under
                            // the cursor. Begin Right with end Left gives 8, as in the table at
                            // 639.
                            if (ex.X >= gStatus.LeftPoint.X - 8 && ex.X <= gStatus.LeftPoint.X + 7
                                && ex.Y >= gStatus.LeftPoint.Y - 7 && ex.Y <= gStatus.LeftPoint.Y + 8)
                            {
                                if (lStatus.x1 == lStatus.beginNode.LeftPoint.X && lStatus.y1 == lStatus.beginNode.LeftPoint.Y)
                                    SetLineType(lStatus.beginNode, gStatus, 4);
                                else if (lStatus.x1 == lStatus.beginNode.RightPoint.X && lStatus.y1 == lStatus.beginNode.RightPoint.Y)
                                    SetLineType(lStatus.beginNode, gStatus, 8);
                                else if (lStatus.x1 == lStatus.beginNode.TopPoint.X && lStatus.y1 == lStatus.beginNode.TopPoint.Y)
                                    SetLineType(lStatus.beginNode, gStatus, 12);
                                else if (lStatus.x1 == lStatus.beginNode.BottomPoint.X && lStatus.y1 == lStatus.beginNode.BottomPoint.Y)
                                    SetLineType(lStatus.beginNode, gStatus, 16);

                                // Moves ownership of the line's end from the old end node to
                                // gStatus, and sets _x2, _y2 to gStatus's top-left corner.
                                lStatus.endNode.Lines.Remove(lStatus);
                                lStatus.endNode = gStatus;
                                lStatus._x2 = lStatus.endNode._x;
                                lStatus._y2 = lStatus.endNode._y;

                                gStatus.Lines.Add(lStatus);
                            }
                            else if (ex.X >= gStatus.RightPoint.X - 8 && ex.X <= gStatus.RightPoint.X + 7
                                && ex.Y >= gStatus.RightPoint.Y - 7 && ex.Y <= gStatus.RightPoint.Y + 8)
                            {
                                if (lStatus.x1 == lStatus.beginNode.LeftPoint.X && lStatus.y1 == lStatus.beginNode.LeftPoint.Y)
                                    SetLineType(lStatus.beginNode, gStatus, 5);
                                else if (lStatus.x1 == lStatus.beginNode.RightPoint.X && lStatus.y1 == lStatus.beginNode.RightPoint.Y)
                                    SetLineType(lStatus.beginNode, gStatus, 9);
                                else if (lStatus.x1 == lStatus.beginNode.TopPoint.X && lStatus.y1 == lStatus.beginNode.TopPoint.Y)
                                    SetLineType(lStatus.beginNode, gStatus, 13);
                                else if (lStatus.x1 == lStatus.beginNode.BottomPoint.X && lStatus.y1 == lStatus.beginNode.BottomPoint.Y)
                                    SetLineType(lStatus.beginNode, gStatus, 17);

                                lStatus.endNode.Lines.Remove(lStatus);
                                lStatus.endNode = gStatus;
                                lStatus._x2 = lStatus.endNode._x;
                                lStatus._y2 = lStatus.endNode._y;

                                gStatus.Lines.Add(lStatus);
                            }
                            else if (ex.X >= gStatus.TopPoint.X - 8 && ex.X <= gStatus.TopPoint.X + 7
                                && ex.Y >= gStatus.TopPoint.Y - 7 && ex.Y <= gStatus.TopPoint.Y + 8)
                            {
                                if (lStatus.x1 == lStatus.beginNode.LeftPoint.X && lStatus.y1 == lStatus.beginNode.LeftPoint.Y)
                                    SetLineType(lStatus.beginNode, gStatus, 6);
                                else if (lStatus.x1 == lStatus.beginNode.RightPoint.X && lStatus.y1 == lStatus.beginNode.RightPoint.Y)
                                    SetLineType(lStatus.beginNode, gStatus, 10);
                                else if (lStatus.x1 == lStatus.beginNode.TopPoint.X && lStatus.y1 == lStatus.beginNode.TopPoint.Y)
                                    SetLineType(lStatus.beginNode, gStatus, 14);
                                else if (lStatus.x1 == lStatus.beginNode.BottomPoint.X && lStatus.y1 == lStatus.beginNode.BottomPoint.Y)
                                    SetLineType(lStatus.beginNode, gStatus, 18);

                                lStatus.endNode.Lines.Remove(lStatus);
                                lStatus.endNode = gStatus;
                                lStatus._x2 = lStatus.endNode._x;
                                lStatus._y2 = lStatus.endNode._y;

                                gStatus.Lines.Add(lStatus);
                            }
                            else if (ex.X >= gStatus.BottomPoint.X - 8 && ex.X <= gStatus.BottomPoint.X + 7
                                && ex.Y >= gStatus.BottomPoint.Y - 7 && ex.Y <= gStatus.BottomPoint.Y + 8)
                            {
                                if (lStatus.x1 == lStatus.beginNode.LeftPoint.X && lStatus.y1 == lStatus.beginNode.LeftPoint.Y)
                                    SetLineType(lStatus.beginNode, gStatus, 7);
                                else if (lStatus.x1 == lStatus.beginNode.RightPoint.X && lStatus.y1 == lStatus.beginNode.RightPoint.Y)
                                    SetLineType(lStatus.beginNode, gStatus, 11);
                                else if (lStatus.x1 == lStatus.beginNode.TopPoint.X && lStatus.y1 == lStatus.beginNode.TopPoint.Y)
                                    SetLineType(lStatus.beginNode, gStatus, 15);
                                else if (lStatus.x1 == lStatus.beginNode.BottomPoint.X && lStatus.y1 == lStatus.beginNode.BottomPoint.Y)
                                    SetLineType(lStatus.beginNode, gStatus, 19);

                                lStatus.endNode.Lines.Remove(lStatus);
                                lStatus.endNode = gStatus;
                                lStatus._x2 = lStatus.endNode._x;
                                lStatus._y2 = lStatus.endNode._y;

                                gStatus.Lines.Add(lStatus);
                            }
                            else
                                SetLineType(lStatus.beginNode, lStatus.endNode, lStatus.LineType);

                            Cursor = Cursors.SizeAll;

                            lStatus.isSelected = false;
                            lStatus.isMove = false;
                            g.Dispose();
                        }
                        else if (lStatus.MoveState == 3)
                        {
                            // Setting isSize makes the final check at 852 skip the repaint, so the
                            // selection margin drawn after this repaint stays visible.
                            isSize = true;
                            repaint();

                            DrawLineMargin(g, CurTransition);
                            g.Dispose();
                        }
                        else
                        {
                            // Erases the last rubber band frame before the line is either attached
                            // or removed.
                            g.DrawLine(Pens.White, lStatus._x1, lStatus._y1, lStatus._x2, lStatus._y2);
                            g.Dispose();
                            lStatus._x2 = ex.X;
                            lStatus._y2 = ex.Y;
                            lStatus.isMove = false;
                            // Looks for a node whose box, bounds inclusive, contains the release
                            // point. Each such node gets the line in its Lines, and endNode ends
                            // as the last one in list order.
                            for (int i = 0; i < gStatusList.Count; i++)
                            {
                                if (lStatus._x2 >= ((FlowStatus)gStatusList[i])._x &&
                                    lStatus._x2 <= ((FlowStatus)gStatusList[i])._x + ((FlowStatus)gStatusList[i])._w &&
                                    lStatus._y2 >= ((FlowStatus)gStatusList[i])._y &&
                                    lStatus._y2 <= ((FlowStatus)gStatusList[i])._y + ((FlowStatus)gStatusList[i])._h
                                   )
                                {
                                    lStatus.endNode = (FlowStatus)gStatusList[i];
                                    ((FlowStatus)gStatusList[i]).Lines.Add(lStatus);   //将此画结点设为之出发的线添加到该结点所含线集合中                            

                                    // LineType 8 marks a line that was attached at release; the
                                    // check below reads it.
                                    lStatus.LineType = 8;



                                }
                            }
                            // With no end node the line is taken out of lStatusList and its begin
                            // node's Lines, and lStatus is cleared. A transition therefore never
                            // stays with only one end.
                            if (lStatus.LineType != 8)
                            {
                                lStatusList.Remove(lStatus);
                                lStatus.beginNode.Lines.Remove(lStatus);
                                lStatus = null;
                            }
                        }

                        // Rebuilds the whole diagram after a release, except when the segment
                        // branch at 814 set isSize to keep its margin.
                        if(isSize == false)
                            repaint();

                     
                    }
                    #endregion
                    
                    break;

            }

        }
        #endregion
    }
}
