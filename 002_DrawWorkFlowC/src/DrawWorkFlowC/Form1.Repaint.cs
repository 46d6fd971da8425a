/*
 * Redraws the whole flow chart into an off-screen bitmap and then copies that bitmap onto the
 * picture box in one call. Nodes come first, each through drawNode plus DrawMargin when selected;
 * then every connector has its end coordinates refreshed from its attached nodes, its polyline
 * vertices computed or reused according to LineType, its segments, label and arrowhead drawn, and
 * its last point stored. The shared fields gStatus and lStatus are overwritten as loop cursors,
 * and connector state (coordinates, tPoint, isSelected, isMove) and the form cursor are changed as
 * a side effect of painting. The caller may pass a Graphics, for example from a paint event, or
 * null to have one created on the picture box and disposed here.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DrawWorkFlowC
{
    public partial class Form1 : Form
    {
        //重绘图片
        public void repaint(Graphics gBox)
        {
            // Records whether this method owns gBox, so only a Graphics created here is disposed
            // at the end and a caller-supplied one is left for the caller.
            bool disposeBox = false;
            if (gBox == null)
            {
                // With no target supplied, draw directly onto the picture box's surface; this
                // object is created here and so must be disposed after the final copy.
                gBox = this.pictureBox1.CreateGraphics();
                disposeBox = true;
            }
            //双缓冲绘图
            System.Drawing.Image bufferbmp = new System.Drawing.Bitmap(pictureBox1.Width, pictureBox1.Height);
            // Everything below draws on gDC, which targets the bitmap sized to the picture box, so
            // the screen is touched only once by the single DrawImage at the end and partial
            // frames are never shown.
            Graphics gDC = Graphics.FromImage(bufferbmp);

            #region 绘图
            //清除画板白色矩形
            Pen pen = Pens.White;
            // gStatus here is whatever the shared field held before this call; after a previous
            // repaint that is the last node in gStatusList, because the node loop below reassigns
            // it on every pass.
            gDC.DrawRectangle(pen, gStatus._x, gStatus._y, gStatus._w, gStatus._h);
            gDC.FillRectangle(Brushes.White, gStatus._x, gStatus._y, gStatus._w, gStatus._h);
            // The fill starts at the origin with the form's width and height; anything beyond the
            // bitmap's picture-box size is clipped, so the whole buffer is white whenever the form
            // is at least as large as the picture box.
            gDC.FillRectangle(Brushes.White, 0, 0, this.Width, this.Height);

            // 对内存数据列表循环绘制流程图节点框
            for (int i = 0; i < gStatusList.Count; i++)
            {
                // Reuses the shared gStatus field as the loop cursor, so after the loop it points
                // at the last node in the list rather than its earlier value.
                gStatus = (FlowStatus)gStatusList[i];
                // Nodes are painted before any connector, so connector lines and arrowheads end up
                // on top of node boxes; drawNode receives the list index along with the node.
                drawNode(i, gDC, gStatus);

                // Adjustment margins are drawn right after their own node, so a later node that
                // overlaps can cover them.
                if (gStatus.isSelected) { DrawMargin(gStatus, gDC); }// 绘制可调边界线
            }

            //对内存数据列表循环绘制流程线
            for (int i = 0; i < lStatusList.Count; i++)
            {
                // Reuses the shared lStatus field as the cursor over connectors; each connector's
                // fields are updated in place, so values computed here persist into the next
                // repaint.
                lStatus = (LineStatus)lStatusList[i];
                if (lStatus.beginNode != null)
                {
                    // The start corner (_x1, _y1) is copied from the begin node on every repaint,
                    // so a connector follows its node while the node is dragged; with no begin
                    // node the stored values are kept.
                    lStatus._x1 = lStatus.beginNode._x; //动画效果，实时刷新起始点坐标
                    lStatus._y1 = lStatus.beginNode._y;
                }
                if (lStatus.endNode != null)
                {
                    // Same refresh for the end corner (_x2, _y2) from the end node; the arrowheads
                    // computed further down are built from these two values and the end node's
                    // size.
                    lStatus._x2 = lStatus.endNode._x;   //动画效果，实时刷新终点点坐标
                    lStatus._y2 = lStatus.endNode._y;
                }
                //默认箭头小三角形
                Point[] defaultPoint = { new Point(lStatus._x2, lStatus._y2 + lStatus.beginNode._h / 2), new Point(lStatus._x2 - 12, lStatus._y2 + lStatus.beginNode._h / 2 + 4), new Point(lStatus._x2 - 12, lStatus._y2 + lStatus.beginNode._h / 2 - 4) };
                // Default arrowhead: the tip sits at (_x2, _y2 + beginNode._h / 2) and the base
                // lies 12 px to the left, spread 4 px up and down, so it points right. For _x2 =
                // 300, _y2 = 100, _h = 40 the points are (300,120), (288,124), (288,116). LineType
                // branches that build their own triangle replace it; types 1–4, 8, 12 and 16 keep
                // this one.
                lStatus.tPoint = defaultPoint;
                if (lStatus.MoveState == 1 && lStatus.MoveState == 2 && lStatus.MoveState == 3)
                {

                   if (lStatus._x2 > lStatus._x1)       //目标(x2,y2)在源(x2,y2)的右侧
                    {
                        if (lStatus._y2 < lStatus._y1) //目标(x2,y2)在源(x2,y2)的上部
                        {
                            if (lStatus._y1 < lStatus._y2 + lStatus.beginNode._h) //目标(x2,y2)在源(x2,y2)的上部，且不相交
                            {
                                lStatus.x1 = lStatus._x1 + lStatus.beginNode._w;
                                lStatus.y1 = lStatus._y1 + lStatus.beginNode._h / 2;
                                lStatus.x2 = lStatus._x1 + lStatus.beginNode._w + (lStatus._x2 - lStatus._x1 - lStatus.beginNode._w) / 2;
                                lStatus.y2 = lStatus._y1 + lStatus.beginNode._h / 2;
                                lStatus.x3 = lStatus._x1 + lStatus.beginNode._w + (lStatus._x2 - lStatus._x1 - lStatus.beginNode._w) / 2;
                                lStatus.y3 = lStatus._y2 + lStatus.beginNode._h / 2;
                                lStatus.x4 = lStatus._x2;
                                lStatus.y4 = lStatus._y2 + lStatus.beginNode._h / 2;
                                lStatus.LineType = 2;
                            }
                            else  //目标(x2,y2)在源(x2,y2)的正上方
                            {
                                lStatus.x1 = lStatus._x1 + lStatus.beginNode._w / 2;
                                lStatus.y1 = lStatus._y1;
                                lStatus.x2 = lStatus._x1 + lStatus.beginNode._w / 2;
                                lStatus.y2 = lStatus._y2 + lStatus.beginNode._h / 2;
                                lStatus.x3 = lStatus._x2;
                                lStatus.y3 = lStatus._y2 + lStatus.beginNode._h / 2;
                                lStatus.LineType = 1;
                            }
                        }
                        else if (lStatus._y2 < lStatus._y1 + lStatus.beginNode._h)  //目标(x2,y2)在源(x2,y2)的下部，但与源图形相交
                        {
                            lStatus.x1 = lStatus._x1 + lStatus.beginNode._w;
                            lStatus.y1 = lStatus._y1 + lStatus.beginNode._h / 2;
                            lStatus.x2 = lStatus._x1 + lStatus.beginNode._w + (lStatus._x2 - lStatus._x1 - lStatus.beginNode._w) / 2;
                            lStatus.y2 = lStatus._y1 + lStatus.beginNode._h / 2;
                            lStatus.x3 = lStatus._x1 + lStatus.beginNode._w + (lStatus._x2 - lStatus._x1 - lStatus.beginNode._w) / 2;
                            lStatus.y3 = lStatus._y2 + lStatus.beginNode._h / 2;
                            lStatus.x4 = lStatus._x2;
                            lStatus.y4 = lStatus._y2 + lStatus.beginNode._h / 2;
                            lStatus.LineType = 2;
                        }
                        else  //目标(x2,y2)在源(x2,y2)的右下部
                        {
                            lStatus.x1 = lStatus._x1 + lStatus.beginNode._w / 2;
                            lStatus.y1 = lStatus._y1 + lStatus.beginNode._h;
                            lStatus.x2 = lStatus._x1 + lStatus.beginNode._w / 2;
                            lStatus.y2 = lStatus._y2 + lStatus.beginNode._h / 2;
                            lStatus.x3 = lStatus._x2;
                            lStatus.y3 = lStatus._y2 + lStatus.beginNode._h / 2;
                            lStatus.LineType = 1;
                        }
                   }
                    else if (lStatus._y2 <= lStatus._y1) //目标(x2,y2)在源(x2,y2)的正上方或左上部
                    {
                        if (lStatus._y1 < lStatus._y2 + lStatus.endNode._h) //目标(x2,y2)在源(x2,y2)的左上部
                        {
                            lStatus.x1 = lStatus._x1 + lStatus.beginNode._w / 2;
                            lStatus.y1 = lStatus._y1;
                            lStatus.x2 = lStatus._x1 + lStatus.beginNode._w / 2;
                            lStatus.y2 = lStatus._y2 - lStatus.endNode._h;
                            lStatus.x3 = lStatus._x2 + lStatus.endNode._w / 2;
                            lStatus.y3 = lStatus._y2 - lStatus.endNode._h;
                            lStatus.x4 = lStatus._x2 + lStatus.endNode._w / 2;
                            lStatus.y4 = lStatus._y2;
                            lStatus.LineType = 3;
                            //绘制箭头批示线方向
                            Point[] tPoint = { new Point(lStatus._x2 + lStatus.endNode._w / 2, lStatus._y2), new Point(lStatus._x2 + lStatus.endNode._w / 2 + 4, lStatus._y2 - 12), new Point(lStatus._x2 + lStatus.endNode._w / 2 - 4, lStatus._y2 - 12) };
                            lStatus.tPoint = tPoint;
                        }
                        else //目标(x2,y2)在源(x2,y2)的正上方
                        {
                            lStatus.x1 = lStatus._x1 + lStatus.beginNode._w / 2;
                            lStatus.y1 = lStatus._y1;
                            lStatus.x2 = lStatus._x1 + lStatus.beginNode._w / 2;
                            lStatus.y2 = lStatus._y2 + lStatus.beginNode._h / 2;
                            lStatus.x3 = lStatus._x2 + lStatus.beginNode._w;
                            lStatus.y3 = lStatus._y2 + lStatus.beginNode._h / 2;
                            lStatus.LineType = 1;
                            //绘制箭头批示线方向
                            Point[] tPoint = { new Point(lStatus._x2 + lStatus.endNode._w, lStatus._y2 + lStatus.endNode._h / 2), new Point(lStatus._x2 + 12 + lStatus.endNode._w, lStatus._y2 + lStatus.endNode._h / 2 + 4), new Point(lStatus._x2 + 12 + lStatus.endNode._w, lStatus._y2 + lStatus.endNode._h / 2 - 4) };
                            lStatus.tPoint = tPoint;
                        }
                    }
                    else if (lStatus._y2 <= lStatus._y1 + lStatus.beginNode._h) //目标(x2,y2)在源(x2,y2)的下方偏左
                    {
                        lStatus.x1 = lStatus._x1 + lStatus.beginNode._w / 2;
                        lStatus.y1 = lStatus._y1 + lStatus.beginNode._h;
                        lStatus.x2 = lStatus._x1 + lStatus.beginNode._w / 2;
                        lStatus.y2 = lStatus._y2 + lStatus.endNode._h + lStatus.endNode._h;
                        lStatus.x3 = lStatus._x2 + lStatus.endNode._w / 2;
                        lStatus.y3 = lStatus._y2 + lStatus.endNode._h + lStatus.endNode._h;
                        lStatus.x4 = lStatus._x2 + lStatus.endNode._w / 2;
                        lStatus.y4 = lStatus._y2 + lStatus.beginNode._h;
                        lStatus.LineType = 3;
                        //绘制箭头批示线方向
                        Point[] tPoint = { new Point(lStatus._x2 + lStatus.endNode._w / 2, lStatus._y2 + lStatus.endNode._h), new Point(lStatus._x2 + lStatus.endNode._w / 2 + 4, lStatus._y2 + lStatus.endNode._h + 12), new Point(lStatus._x2 + lStatus.endNode._w / 2 - 4, lStatus._y2 + lStatus.endNode._h + 12) };
                        lStatus.tPoint = tPoint;
                    }
                    else //目标(x2,y2)在源(x2,y2)的左方
                    {
                        lStatus.x1 = lStatus._x1 + lStatus.beginNode._w / 2;
                        lStatus.y1 = lStatus._y1 + lStatus.beginNode._h;
                        lStatus.x2 = lStatus._x1 + lStatus.beginNode._w / 2;
                        lStatus.y2 = lStatus._y2 + lStatus.beginNode._h / 2;
                        lStatus.x3 = lStatus._x2 + lStatus.beginNode._w;
                        lStatus.y3 = lStatus._y2 + lStatus.beginNode._h / 2;
                        lStatus.LineType = 1;
                        //绘制箭头批示线方向
                        Point[] tPoint = { new Point(lStatus._x2 + lStatus.endNode._w, lStatus._y2 + lStatus.endNode._h / 2), new Point(lStatus._x2 + 12 + lStatus.endNode._w, lStatus._y2 + lStatus.endNode._h / 2 + 4), new Point(lStatus._x2 + 12 + lStatus.endNode._w, lStatus._y2 + lStatus.endNode._h / 2 - 4) };
                        lStatus.tPoint = tPoint;
                    }
                }//判断恢复到正常状态下箭头的走向

                //绘制画笔图片划线的方式
                Pen p = new Pen(lStatus.PenColor);//颜色设置
                // A new Pen, Font and brush are created for every connector from its PenColor and
                // disposed at the end of the iteration; the font is only used by labels of types 4
                // and above.
                Font drawfont = new Font("宋体", 10);
                SolidBrush brush = new SolidBrush(lStatus.PenColor);
                // Type 1 is a three-point path drawn with the stock black pen rather than the
                // connector's own colour; the stored x1..y3 are drawn exactly as they are without
                // recomputation.
                if (lStatus.LineType == 1)
                {
                    // Two segments, x1→x2 then x2→x3, so (x3, y3) is the path end and is what gets
                    // stored as the last point.
                    gDC.DrawLine(Pens.Black, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                    gDC.DrawLine(Pens.Black, lStatus.x2, lStatus.y2, lStatus.x3, lStatus.y3);
                    //最后一个点
                    lStatus.lastx = lStatus.x3;
                    lStatus.lasty = lStatus.y3;
                }
                else if (lStatus.LineType == 2 || lStatus.LineType == 3)
                {
                    // Types 2 and 3 share one drawing path of three black segments through four
                    // stored points, with (x4, y4) as the end.
                    gDC.DrawLine(Pens.Black, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                    gDC.DrawLine(Pens.Black, lStatus.x2, lStatus.y2, lStatus.x3, lStatus.y3);
                    gDC.DrawLine(Pens.Black, lStatus.x3, lStatus.y3, lStatus.x4, lStatus.y4);
                    //最后一个点
                    lStatus.lastx = lStatus.x4;
                    // lastx/lasty always hold the final vertex of whichever path was drawn, so
                    // they change with the LineType branch that ran.
                    lStatus.lasty = lStatus.y4;
                }
                else if (lStatus.LineType == 4)
                {
                    // When a selected connector is in MoveState 3, this repaint switches the form
                    // cursor to the move cursor and clears both isSelected and isMove, and the
                    // stored vertices are drawn without being recomputed; the same guard opens
                    // every branch from type 4 to 19.
                    if (lStatus.isSelected == true && lStatus.MoveState == 3)
                    {
                        this.Cursor = Cursors.SizeAll;
                        lStatus.isSelected = false;
                        lStatus.isMove = false;
                    }
                    else
                    {
                        // Vertices are recomputed only when the begin or end node has isMove == 1
                        // and isMoving == 0; otherwise the previously stored x1..y4 are reused, so
                        // a path edited elsewhere keeps its shape until one of its nodes is moved.
                        if ((lStatus.beginNode.isMove == 1 && lStatus.beginNode.isMoving == 0) || (lStatus.endNode.isMove == 1 && lStatus.endNode.isMoving == 0))
                        {
                            // Type 4 leaves the begin node's left point, runs to a vertical 50 px
                            // left of whichever left point is further left, goes up or down to the
                            // end node's left level, and enters the end node from the left.
                            lStatus.x1 = lStatus.beginNode.LeftPoint.X;
                            lStatus.y1 = lStatus.beginNode.LeftPoint.Y;
                            // Picks the smaller of the two left X values and subtracts 50. With
                            // begin left X = 200 and end left X = 120 the result is 120 - 50 = 70,
                            // so the vertical leg clears both nodes.
                            lStatus.x2 = (lStatus.endNode.LeftPoint.X > lStatus.beginNode.LeftPoint.X ? lStatus.beginNode.LeftPoint.X : lStatus.endNode.LeftPoint.X) - 50;
                            lStatus.y2 = lStatus.beginNode.LeftPoint.Y;
                            lStatus.x3 = lStatus.x2;
                            lStatus.y3 = lStatus.endNode.LeftPoint.Y;
                            lStatus.x4 = lStatus.endNode.LeftPoint.X;
                            lStatus.y4 = lStatus.endNode.LeftPoint.Y;

                        }
                    }
                    // Unlike types 1–3, every branch from 4 on draws with p, so these connectors
                    // use their own PenColor.
                    gDC.DrawLine(p, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                    gDC.DrawLine(p, lStatus.x2, lStatus.y2, lStatus.x3, lStatus.y3);
                    gDC.DrawLine(p, lStatus.x3, lStatus.y3, lStatus.x4, lStatus.y4);
                    //添加显示文字
                    if (lStatus.lType != "xor")
                    {
                        // Centres the label on the vertical leg by assuming 14 px per character:
                        // with x2 = 70 and a 4-character name, X = 70 - 4 * 14 / 2 = 42. Y is the
                        // midpoint of y2 and y3. Connectors whose lType is "xor" get no label.
                        gDC.DrawString(lStatus.TransitionName, drawfont, brush, lStatus.x2 - lStatus.TransitionName.Length * 14 / 2, lStatus.y2 + (lStatus.y3 - lStatus.y2) / 2);
                    }
                    //最后一个点
                    lStatus.lastx = lStatus.x4;
                    // Type 4 sets no tPoint of its own, so the default right-pointing arrow built
                    // from _x2/_y2 is used.
                    lStatus.lasty = lStatus.y4;
                }
                else if (lStatus.LineType == 5)
                {
                    // Type 5 is a six-point path from the begin node's left point to the end
                    // node's right point, used when the route must step left and then double back.
                    if (lStatus.isSelected == true && lStatus.MoveState == 3)
                    {
                        this.Cursor = Cursors.SizeAll;
                        lStatus.isSelected = false;
                        lStatus.isMove = false;
                    }
                    else
                    {
                        if ((lStatus.beginNode.isMove == 1 && lStatus.beginNode.isMoving == 0) || (lStatus.endNode.isMove == 1 && lStatus.endNode.isMoving == 0))
                        {
                            // Starts at the begin node's left point and returns along a horizontal
                            // leg at the same Y.
                            lStatus.x1 = lStatus.beginNode.LeftPoint.X;
                            lStatus.y1 = lStatus.beginNode.LeftPoint.Y;
                            // If the begin left X is 0 to 100 px right of the end right X, the
                            // vertical leg sits halfway between them; otherwise it sits 50 px left
                            // of the begin node. Example: 300 and 240 differ by 60, giving 240 +
                            // 30 = 270; with 390 and 240 the gap is 150, giving 390 - 50 = 340.
                            lStatus.x2 = lStatus.beginNode.LeftPoint.X - lStatus.endNode.RightPoint.X <= 100 && lStatus.beginNode.LeftPoint.X>=lStatus.endNode.RightPoint.X  ? lStatus.endNode.RightPoint.X + (lStatus.beginNode.LeftPoint.X - lStatus.endNode.RightPoint.X) / 2 : lStatus.beginNode.LeftPoint.X - 50;
                            lStatus.y2 = lStatus.beginNode.LeftPoint.Y;
                            lStatus.x3 = lStatus.x2;
                            // The middle horizontal leg runs at the midpoint of the two attachment
                            // Y values: begin Y = 100, end Y = 300 gives y3 = 200.
                            lStatus.y3 = lStatus.beginNode.LeftPoint.Y+(lStatus.endNode.RightPoint.Y-lStatus.beginNode.LeftPoint.Y)/2;
                            // When the begin left X is left of the end right X, the second
                            // vertical leg is placed 50 px right of the end node so the path can
                            // come back into its right side; otherwise x4 = x2, which makes the
                            // middle horizontal leg zero length.
                            lStatus.x4 = lStatus.beginNode.LeftPoint.X < lStatus.endNode.RightPoint.X ? lStatus.endNode.RightPoint.X+50:lStatus.x2;
                            lStatus.y4 = lStatus.y3;
                            lStatus.x5 = lStatus.x4;
                            // The last two points drop to the end node's right point, so the final
                            // segment enters it horizontally from the right.
                            lStatus.y5 = lStatus.endNode.RightPoint.Y;
                            lStatus.x6 = lStatus.endNode.RightPoint.X;
                            lStatus.y6 = lStatus.endNode.RightPoint.Y;

                        }
                    }
                    // Five segments drawn in order x1→x2→x3→x4→x5→x6; each segment starts where
                    // the previous one ends.
                    gDC.DrawLine(p, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                    gDC.DrawLine(p, lStatus.x2, lStatus.y2, lStatus.x3, lStatus.y3);
                    gDC.DrawLine(p, lStatus.x3, lStatus.y3, lStatus.x4, lStatus.y4);
                    gDC.DrawLine(p, lStatus.x4, lStatus.y4, lStatus.x5, lStatus.y5);
                    gDC.DrawLine(p, lStatus.x5, lStatus.y5, lStatus.x6, lStatus.y6);
                    //添加显示文字
                    if (lStatus.lType != "xor")
                    {
                        // The label is centred on the middle horizontal leg (x3 to x4) and raised
                        // 14 px above it. With x3 = 270, x4 = 350 and a 2-character name, X = 310
                        // - 14 = 296.
                        gDC.DrawString(lStatus.TransitionName, drawfont, brush, lStatus.x3 + (lStatus.x4 - lStatus.x3) / 2 - lStatus.TransitionName.Length * 14 / 2, lStatus.y3 - 14);

                    }



                    //最后一个点
                    lStatus.lastx = lStatus.x6;
                    // (x6, y6) is the end node's right point when recomputed, so lastx/lasty end
                    // at that node.
                    lStatus.lasty = lStatus.y6;

                    //绘制箭头批示线方向
                    Point[] tPoint = { new Point(lStatus._x2 + lStatus.endNode._w, lStatus._y2 + lStatus.endNode._h / 2), new Point(lStatus._x2 + 12 + lStatus.endNode._w, lStatus._y2 + lStatus.endNode._h / 2 + 4), new Point(lStatus._x2 + 12 + lStatus.endNode._w, lStatus._y2 + lStatus.endNode._h / 2 - 4) };
                    // The arrowhead tip is at the end node's right-middle (_x2 + _w, _y2 + _h / 2)
                    // with its base 12 px further right, so it points left into the node. It is
                    // built from the node's own position, so it tracks the node even when the
                    // stored vertices are not recomputed.
                    lStatus.tPoint = tPoint;
                }
                else if (lStatus.LineType == 6)
                {
                    // Type 6 routes from the begin node's left side into the end node's top.
                    if (lStatus.isSelected == true && lStatus.MoveState == 3)
                    {
                        this.Cursor = Cursors.SizeAll;
                        lStatus.isSelected = false;
                        lStatus.isMove = false;
                    }
                    else
                    {
                        if ((lStatus.beginNode.isMove == 1 && lStatus.beginNode.isMoving == 0) || (lStatus.endNode.isMove == 1 && lStatus.endNode.isMoving == 0))
                        {
                            // Path: left 50 px from the begin left point, vertical to 50 px above
                            // the end node's top, horizontal to the top point's X, then down onto
                            // it. With begin left (200,150) and end top (400,60): (200,150),
                            // (150,150), (150,10), (400,10), (400,60).
                            lStatus.x1 = lStatus.beginNode.LeftPoint.X;
                            lStatus.y1 = lStatus.beginNode.LeftPoint.Y;
                            lStatus.x2 = lStatus.beginNode.LeftPoint.X - 50;
                            lStatus.y2 = lStatus.y1;
                            lStatus.x3 = lStatus.x2;
                            lStatus.y3 = lStatus.endNode.TopPoint.Y - 50;
                            lStatus.x4 = lStatus.endNode.TopPoint.X;
                            lStatus.y4 = lStatus.endNode.TopPoint.Y - 50;
                            lStatus.x5 = lStatus.endNode.TopPoint.X;
                            lStatus.y5 = lStatus.endNode.TopPoint.Y;

                        }
                    }
                    // Four segments through five points; (x5, y5) is the end and becomes the
                    // stored last point.
                    gDC.DrawLine(p, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                    gDC.DrawLine(p, lStatus.x2, lStatus.y2, lStatus.x3, lStatus.y3);
                    gDC.DrawLine(p, lStatus.x3, lStatus.y3, lStatus.x4, lStatus.y4);
                    gDC.DrawLine(p, lStatus.x4, lStatus.y4, lStatus.x5, lStatus.y5);
                    //添加显示文字
                    if (lStatus.lType != "xor")
                    {
                        // Label centred on the first vertical leg at x2, halfway between y2 and
                        // y3.
                        gDC.DrawString(lStatus.TransitionName, drawfont, brush, lStatus.x2 - lStatus.TransitionName.Length * 14 / 2, lStatus.y2 + (lStatus.y3 - lStatus.y2) / 2);
                    }
                    //最后一个点
                    lStatus.lastx = lStatus.x5;
                    lStatus.lasty = lStatus.y5;

                    //绘制箭头批示线方向
                    Point[] tPoint = { new Point(lStatus._x2 + lStatus.endNode._w / 2, lStatus._y2), new Point(lStatus._x2 + lStatus.endNode._w / 2 + 4, lStatus._y2 - 12), new Point(lStatus._x2 + lStatus.endNode._w / 2 - 4, lStatus._y2 - 12) };
                    lStatus.tPoint = tPoint;
                }
                else if (lStatus.LineType == 7)
                {
                    // Type 7 mirrors type 6 but enters the end node from below.
                    if (lStatus.isSelected == true && lStatus.MoveState == 3)
                    {
                        this.Cursor = Cursors.SizeAll;
                        lStatus.isSelected = false;
                        lStatus.isMove = false;
                    }
                    else
                    {
                        if ((lStatus.beginNode.isMove == 1 && lStatus.beginNode.isMoving == 0) || (lStatus.endNode.isMove == 1 && lStatus.endNode.isMoving == 0))
                        {
                            // Path: left 50 px from the begin left point, vertical to 50 px below
                            // the end node's bottom point, horizontal under it, then up onto it.
                            // With end bottom (400,200) the lower horizontal leg runs at Y = 250.
                            lStatus.x1 = lStatus.beginNode.LeftPoint.X;
                            lStatus.y1 = lStatus.beginNode.LeftPoint.Y;
                            lStatus.x2 = lStatus.beginNode.LeftPoint.X - 50;
                            lStatus.y2 = lStatus.y1;
                            lStatus.x3 = lStatus.x2;
                            lStatus.y3 = lStatus.endNode.BottomPoint.Y + 50;
                            lStatus.x4 = lStatus.endNode.BottomPoint.X;
                            lStatus.y4 = lStatus.y3;
                            lStatus.x5 = lStatus.endNode.BottomPoint.X;
                            lStatus.y5 = lStatus.endNode.BottomPoint.Y;
                        }
                    }
                    gDC.DrawLine(p, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                    gDC.DrawLine(p, lStatus.x2, lStatus.y2, lStatus.x3, lStatus.y3);
                    gDC.DrawLine(p, lStatus.x3, lStatus.y3, lStatus.x4, lStatus.y4);
                    gDC.DrawLine(p, lStatus.x4, lStatus.y4, lStatus.x5, lStatus.y5);
                    //添加显示文字
                    if (lStatus.lType != "xor")
                    {
                        // Same label placement as types 4 and 6: on the x2 vertical leg at the
                        // midpoint of y2 and y3.
                        gDC.DrawString(lStatus.TransitionName, drawfont, brush, lStatus.x2 - lStatus.TransitionName.Length * 14 / 2, lStatus.y2 + (lStatus.y3 - lStatus.y2) / 2);
                    }
                    //最后一个点
                    lStatus.lastx = lStatus.x5;
                    lStatus.lasty = lStatus.y5;
                    //绘制箭头批示线方向
                    Point[] tPoint = { new Point(lStatus._x2 + lStatus.endNode._w / 2, lStatus._y2 + lStatus.endNode._h), new Point(lStatus._x2 + lStatus.endNode._w / 2 + 4, lStatus._y2 + lStatus.endNode._h + 12), new Point(lStatus._x2 + lStatus.endNode._w / 2 - 4, lStatus._y2 + lStatus.endNode._h + 12) };
                    lStatus.tPoint = tPoint;
                }
                else if (lStatus.LineType == 8)
                {
                    // Type 8 routes from the begin node's right point to the end node's left point
                    // with up to six points.
                    if (lStatus.isSelected == true && lStatus.MoveState == 3)
                    {
                        this.Cursor = Cursors.SizeAll;
                        lStatus.isSelected = false;
                        lStatus.isMove = false;
                    }
                    else
                    {
                        // Besides the node-move test, MoveState 5 alone also forces the path to be
                        // recomputed; isMove is cleared after that recompute so the state does not
                        // stick for later repaints.
                        if ((lStatus.MoveState == 5) || (lStatus.beginNode.isMove == 1 && lStatus.beginNode.isMoving == 0) || (lStatus.endNode.isMove == 1 && lStatus.endNode.isMoving == 0))
                        {
                            lStatus.x1 = lStatus.beginNode.RightPoint.X;
                            lStatus.y1 = lStatus.beginNode.RightPoint.Y;
                            // With the horizontal gap (end left X minus begin right X) from 0 to
                            // 100 the first vertical leg sits at its midpoint; otherwise it sits
                            // 50 px right of the begin node. Gap 80 from X = 200 gives 240; gap
                            // 300 gives 250.
                            lStatus.x2 = lStatus.endNode.LeftPoint.X - lStatus.beginNode.RightPoint.X <= 100 && (lStatus.endNode.LeftPoint.X - lStatus.beginNode.RightPoint.X) >= 0 ? lStatus.beginNode.RightPoint.X + (lStatus.endNode.LeftPoint.X - lStatus.beginNode.RightPoint.X) / 2 : lStatus.beginNode.RightPoint.X + 50;
                            lStatus.y2 = lStatus.beginNode.RightPoint.Y;
                            lStatus.x3 = lStatus.x2;
                            // y3 is the midpoint of the two nodes' left-point Y values, so the
                            // middle leg runs halfway between their centre lines: end Y = 300,
                            // begin Y = 100 gives 200.
                            lStatus.y3 = lStatus.endNode.LeftPoint.Y + (lStatus.beginNode.LeftPoint.Y - lStatus.endNode.LeftPoint.Y) / 2;
                            // Gap 0–100: x4 equals x2, so the middle leg has zero length. Negative
                            // gap (end node left of begin): x4 is 50 px left of the end node, so
                            // the path can come back around into its left side. Gap above 100: x4
                            // = x3, again a zero-length middle leg.
                            lStatus.x4 = lStatus.endNode.LeftPoint.X - lStatus.beginNode.RightPoint.X <= 100 && (lStatus.endNode.LeftPoint.X - lStatus.beginNode.RightPoint.X) >= 0 ? lStatus.beginNode.RightPoint.X + (lStatus.endNode.LeftPoint.X - lStatus.beginNode.RightPoint.X) / 2 : lStatus.endNode.LeftPoint.X-lStatus.beginNode.RightPoint.X<0? lStatus.endNode.LeftPoint.X-50:lStatus.x3;
                            lStatus.y4 = lStatus.y3;
                            lStatus.x5 = lStatus.x4;
                            lStatus.y5 = lStatus.endNode.LeftPoint.Y;
                            lStatus.x6 = lStatus.endNode.LeftPoint.X;
                            lStatus.y6 = lStatus.endNode.LeftPoint.Y;
                            // Only a MoveState 5 recompute clears isMove; a recompute triggered by
                            // node movement leaves the flag as it was.
                            if (lStatus.MoveState == 5)
                                lStatus.isMove = false;
                        }
                    }
                    gDC.DrawLine(p, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                    gDC.DrawLine(p, lStatus.x2, lStatus.y2, lStatus.x3, lStatus.y3);
                    gDC.DrawLine(p, lStatus.x3, lStatus.y3, lStatus.x4, lStatus.y4);
                    gDC.DrawLine(p, lStatus.x4, lStatus.y4, lStatus.x5, lStatus.y5);
                    gDC.DrawLine(p, lStatus.x5, lStatus.y5, lStatus.x6, lStatus.y6);
                    //添加显示文字
                    if (lStatus.lType != "xor")
                    {
                        // Label centred on the middle horizontal leg between x3 and x4 and placed
                        // 14 px above it.
                        gDC.DrawString(lStatus.TransitionName, drawfont, brush, lStatus.x3 + (lStatus.x4 - lStatus.x3) / 2 - lStatus.TransitionName.Length * 14 / 2, lStatus.y3 - 14);
                    }
                    //最后一个点
                    lStatus.lastx = lStatus.x6;
                    // Type 8 sets no tPoint, so it keeps the default right-pointing arrow from
                    // _x2/_y2, which suits its entry into the end node's left side.
                    lStatus.lasty = lStatus.y6;
                }
                else if (lStatus.LineType == 9)
                {
                    // Type 9 goes from the begin node's right side around to the end node's right
                    // side.
                    if (lStatus.isSelected == true && lStatus.MoveState == 3)
                    {
                        this.Cursor = Cursors.SizeAll;
                        lStatus.isSelected = false;
                        lStatus.isMove = false;
                    }
                    else
                    {
                        if ((lStatus.beginNode.isMove == 1 && lStatus.beginNode.isMoving == 0) || (lStatus.endNode.isMove == 1 && lStatus.endNode.isMoving == 0))
                        {
                            lStatus.x1 = lStatus.beginNode.RightPoint.X;
                            lStatus.y1 = lStatus.beginNode.RightPoint.Y;
                            // Takes the larger of the two right X values and adds 50, so the
                            // vertical leg clears both nodes: 260 and 310 give 360.
                            lStatus.x2 = (lStatus.beginNode.RightPoint.X > lStatus.endNode.RightPoint.X ? lStatus.beginNode.RightPoint.X : lStatus.endNode.RightPoint.X) + 50;
                            lStatus.y2 = lStatus.beginNode.RightPoint.Y;
                            lStatus.x3 = lStatus.x2;
                            lStatus.y3 = lStatus.endNode.RightPoint.Y;
                            lStatus.x4 = lStatus.endNode.RightPoint.X;
                            lStatus.y4 = lStatus.endNode.RightPoint.Y;

                        }
                    }
                    gDC.DrawLine(p, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                    gDC.DrawLine(p, lStatus.x2, lStatus.y2, lStatus.x3, lStatus.y3);
                    gDC.DrawLine(p, lStatus.x3, lStatus.y3, lStatus.x4, lStatus.y4);
                    //添加显示文字
                    if (lStatus.lType != "xor")
                    {
                        // Label on the vertical leg at x2, midway between the two horizontal legs.
                        gDC.DrawString(lStatus.TransitionName, drawfont, brush, lStatus.x2 - lStatus.TransitionName.Length * 14 / 2, lStatus.y2 + (lStatus.y3 - lStatus.y2) / 2);
                    }
                    //最后一个点
                    lStatus.lastx = lStatus.x4;
                    lStatus.lasty = lStatus.y4;

                    //绘制箭头批示线方向
                    Point[] tPoint = { new Point(lStatus._x2 + lStatus.endNode._w, lStatus._y2 + lStatus.endNode._h / 2), new Point(lStatus._x2 + 12 + lStatus.endNode._w, lStatus._y2 + lStatus.endNode._h / 2 + 4), new Point(lStatus._x2 + 12 + lStatus.endNode._w, lStatus._y2 + lStatus.endNode._h / 2 - 4) };
                    lStatus.tPoint = tPoint;
                }
                else if (lStatus.LineType == 10)
                {
                    // Type 10 leaves the begin node to the right and enters the end node from the
                    // top.
                    if (lStatus.isSelected == true && lStatus.MoveState == 3)
                    {
                        this.Cursor = Cursors.SizeAll;
                        lStatus.isSelected = false;
                        lStatus.isMove = false;
                    }
                    else
                    {
                        if ((lStatus.beginNode.isMove == 1 && lStatus.beginNode.isMoving == 0) || (lStatus.endNode.isMove == 1 && lStatus.endNode.isMoving == 0))
                        {
                            lStatus.x1 = lStatus.beginNode.RightPoint.X;
                            lStatus.y1 = lStatus.beginNode.RightPoint.Y;
                            // Path: 50 px right of the begin right point, vertical to 50 px above
                            // the end node's top, horizontal to its top X, then down. With begin
                            // right (300,150) and end top (500,60): (300,150), (350,150),
                            // (350,10), (500,10), (500,60).
                            lStatus.x2 = lStatus.beginNode.RightPoint.X + 50;
                            lStatus.y2 = lStatus.beginNode.RightPoint.Y;
                            lStatus.x3 = lStatus.x2;
                            lStatus.y3 = lStatus.endNode.TopPoint.Y - 50;
                            lStatus.x4 = lStatus.endNode.TopPoint.X;
                            lStatus.y4 = lStatus.y3;
                            lStatus.x5 = lStatus.endNode.TopPoint.X;
                            lStatus.y5 = lStatus.endNode.TopPoint.Y;

                        }
                    }
                    gDC.DrawLine(p, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                    gDC.DrawLine(p, lStatus.x2, lStatus.y2, lStatus.x3, lStatus.y3);
                    gDC.DrawLine(p, lStatus.x3, lStatus.y3, lStatus.x4, lStatus.y4);
                    gDC.DrawLine(p, lStatus.x4, lStatus.y4, lStatus.x5, lStatus.y5);
                    //添加显示文字
                    if (lStatus.lType != "xor")
                    {
                        // Here the label is centred on the upper horizontal leg x3→x4 and raised
                        // 14 px above it, not on the vertical leg.
                        gDC.DrawString(lStatus.TransitionName, drawfont, brush, lStatus.x3 + (lStatus.x4 - lStatus.x3) / 2 - lStatus.TransitionName.Length * 14 / 2, lStatus.y3 - 14);
                    }
                    //最后一个点
                    lStatus.lastx = lStatus.x5;
                    lStatus.lasty = lStatus.y5;

                    //绘制箭头批示线方向
                    Point[] tPoint = { new Point(lStatus._x2 + lStatus.endNode._w / 2, lStatus._y2), new Point(lStatus._x2 + lStatus.endNode._w / 2 + 4, lStatus._y2 - 12), new Point(lStatus._x2 + lStatus.endNode._w / 2 - 4, lStatus._y2 - 12) };
                    lStatus.tPoint = tPoint;
                }
                else if (lStatus.LineType == 11)
                {
                    // Type 11 is type 10 flipped vertically: it enters the end node from below.
                    if (lStatus.isSelected == true && lStatus.MoveState == 3)
                    {
                        this.Cursor = Cursors.SizeAll;
                        lStatus.isSelected = false;
                        lStatus.isMove = false;
                    }
                    else
                    {
                        if ((lStatus.beginNode.isMove == 1 && lStatus.beginNode.isMoving == 0) || (lStatus.endNode.isMove == 1 && lStatus.endNode.isMoving == 0))
                        {
                            // The third leg runs 50 px below the end node's bottom point, then the
                            // last leg rises onto that point.
                            lStatus.x1 = lStatus.beginNode.RightPoint.X;
                            lStatus.y1 = lStatus.beginNode.RightPoint.Y;
                            lStatus.x2 = lStatus.beginNode.RightPoint.X + 50;
                            lStatus.y2 = lStatus.beginNode.RightPoint.Y;
                            lStatus.x3 = lStatus.x2;
                            lStatus.y3 = lStatus.endNode.BottomPoint.Y + 50;
                            lStatus.x4 = lStatus.endNode.BottomPoint.X;
                            lStatus.y4 = lStatus.y3;
                            lStatus.x5 = lStatus.endNode.BottomPoint.X;
                            lStatus.y5 = lStatus.endNode.BottomPoint.Y;

                        }
                    }
                    gDC.DrawLine(p, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                    gDC.DrawLine(p, lStatus.x2, lStatus.y2, lStatus.x3, lStatus.y3);
                    gDC.DrawLine(p, lStatus.x3, lStatus.y3, lStatus.x4, lStatus.y4);
                    gDC.DrawLine(p, lStatus.x4, lStatus.y4, lStatus.x5, lStatus.y5);
                    //添加显示文字
                    if (lStatus.lType != "xor")
                    {
                        // Label on the first vertical leg at x2, midway between y2 and y3.
                        gDC.DrawString(lStatus.TransitionName, drawfont, brush, lStatus.x2 - lStatus.TransitionName.Length * 14 / 2, lStatus.y2 + (lStatus.y3 - lStatus.y2) / 2);
                    }
                    //最后一个点
                    lStatus.lastx = lStatus.x5;
                    lStatus.lasty = lStatus.y5;

                    //绘制箭头批示线方向
                    Point[] tPoint = { new Point(lStatus._x2 + lStatus.endNode._w / 2, lStatus._y2 + lStatus.endNode._h), new Point(lStatus._x2 + lStatus.endNode._w / 2 + 4, lStatus._y2 + lStatus.endNode._h + 12), new Point(lStatus._x2 + lStatus.endNode._w / 2 - 4, lStatus._y2 + lStatus.endNode._h + 12) };
                    lStatus.tPoint = tPoint;
                }
                else if (lStatus.LineType == 12)
                {
                    // Type 12 leaves the begin node from the top and enters the end node from the
                    // left.
                    if (lStatus.isSelected == true && lStatus.MoveState == 3)
                    {
                        this.Cursor = Cursors.SizeAll;
                        lStatus.isSelected = false;
                        lStatus.isMove = false;
                    }
                    else
                    {
                        if ((lStatus.beginNode.isMove == 1 && lStatus.beginNode.isMoving == 0) || (lStatus.endNode.isMove == 1 && lStatus.endNode.isMoving == 0))
                        {
                            // Path: up 50 px from the begin top point, horizontal to 50 px left of
                            // the end left point, vertical to its Y, then right into it. With
                            // begin top (200,100) and end left (400,300): (200,100), (200,50),
                            // (350,50), (350,300), (400,300).
                            lStatus.x1 = lStatus.beginNode.TopPoint.X;
                            lStatus.y1 = lStatus.beginNode.TopPoint.Y;
                            lStatus.x2 = lStatus.beginNode.TopPoint.X;
                            lStatus.y2 = lStatus.beginNode.TopPoint.Y - 50;
                            lStatus.x3 = lStatus.endNode.LeftPoint.X - 50;
                            lStatus.y3 = lStatus.y2;
                            lStatus.x4 = lStatus.x3;
                            lStatus.y4 = lStatus.endNode.LeftPoint.Y;
                            lStatus.x5 = lStatus.endNode.LeftPoint.X;
                            lStatus.y5 = lStatus.endNode.LeftPoint.Y;

                        }
                    }
                    gDC.DrawLine(p, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                    gDC.DrawLine(p, lStatus.x2, lStatus.y2, lStatus.x3, lStatus.y3);
                    gDC.DrawLine(p, lStatus.x3, lStatus.y3, lStatus.x4, lStatus.y4);
                    gDC.DrawLine(p, lStatus.x4, lStatus.y4, lStatus.x5, lStatus.y5);
                    //添加显示文字
                    if (lStatus.lType != "xor")
                    {
                        // Label centred on the upper horizontal leg x2→x3, 14 px above it.
                        gDC.DrawString(lStatus.TransitionName, drawfont, brush, lStatus.x2 + (lStatus.x3 - lStatus.x2) / 2 - lStatus.TransitionName.Length * 14 / 2, lStatus.y2 - 14);
                    }

                    //最后一个点
                    lStatus.lastx = lStatus.x5;
                    // No tPoint is set, so the default right-pointing arrow from _x2/_y2 is kept,
                    // which matches the final rightward segment into the end node's left side.
                    lStatus.lasty = lStatus.y5;
                }
                else if (lStatus.LineType == 13)
                {
                    // Type 13 leaves from the top and enters the end node from the right.
                    if (lStatus.isSelected == true && lStatus.MoveState == 3)
                    {
                        this.Cursor = Cursors.SizeAll;
                        lStatus.isSelected = false;
                        lStatus.isMove = false;
                    }
                    else
                    {
                        if ((lStatus.beginNode.isMove == 1 && lStatus.beginNode.isMoving == 0) || (lStatus.endNode.isMove == 1 && lStatus.endNode.isMoving == 0))
                        {
                            lStatus.x1 = lStatus.beginNode.TopPoint.X;
                            lStatus.y1 = lStatus.beginNode.TopPoint.Y;
                            lStatus.x2 = lStatus.beginNode.TopPoint.X;
                            lStatus.y2 = lStatus.beginNode.TopPoint.Y - 50;
                            // The vertical leg sits 50 px right of the end node's right point so
                            // the last segment can enter it leftward.
                            lStatus.x3 = lStatus.endNode.RightPoint.X + 50;
                            lStatus.y3 = lStatus.y2;
                            lStatus.x4 = lStatus.x3;
                            lStatus.y4 = lStatus.endNode.RightPoint.Y;
                            lStatus.x5 = lStatus.endNode.RightPoint.X;
                            lStatus.y5 = lStatus.endNode.RightPoint.Y;

                        }
                    }
                    gDC.DrawLine(p, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                    gDC.DrawLine(p, lStatus.x2, lStatus.y2, lStatus.x3, lStatus.y3);
                    gDC.DrawLine(p, lStatus.x3, lStatus.y3, lStatus.x4, lStatus.y4);
                    gDC.DrawLine(p, lStatus.x4, lStatus.y4, lStatus.x5, lStatus.y5);
                    //添加显示文字
                    if (lStatus.lType != "xor")
                    {
                        // Same label rule as type 12: centred over the x2→x3 horizontal leg, 14 px
                        // above it.
                        gDC.DrawString(lStatus.TransitionName, drawfont, brush, lStatus.x2 + (lStatus.x3 - lStatus.x2) / 2 - lStatus.TransitionName.Length * 14 / 2, lStatus.y2 - 14);
                    }

                    //最后一个点
                    lStatus.lastx = lStatus.x5;
                    lStatus.lasty = lStatus.y5;

                    //绘制箭头批示线方向
                    Point[] tPoint = { new Point(lStatus._x2 + lStatus.endNode._w, lStatus._y2 + lStatus.endNode._h / 2), new Point(lStatus._x2 + 12 + lStatus.endNode._w, lStatus._y2 + lStatus.endNode._h / 2 + 4), new Point(lStatus._x2 + 12 + lStatus.endNode._w, lStatus._y2 + lStatus.endNode._h / 2 - 4) };
                    lStatus.tPoint = tPoint;
                }
                else if (lStatus.LineType == 14)
                {
                    // Type 14 connects the tops of both nodes with a bracket shape above them.
                    if (lStatus.isSelected == true && lStatus.MoveState == 3)
                    {
                        this.Cursor = Cursors.SizeAll;
                        lStatus.isSelected = false;
                        lStatus.isMove = false;
                    }
                    else
                    {
                        if ((lStatus.beginNode.isMove == 1 && lStatus.beginNode.isMoving == 0) || (lStatus.endNode.isMove == 1 && lStatus.endNode.isMoving == 0))
                        {
                            lStatus.x1 = lStatus.beginNode.TopPoint.X;
                            lStatus.y1 = lStatus.beginNode.TopPoint.Y;
                            lStatus.x2 = lStatus.beginNode.TopPoint.X;
                            // The horizontal leg runs 50 px above whichever top is higher on
                            // screen (smaller Y): tops at Y = 120 and 80 give y2 = 30, so the path
                            // clears both nodes.
                            lStatus.y2 = (lStatus.beginNode.TopPoint.Y < lStatus.endNode.TopPoint.Y ? lStatus.beginNode.TopPoint.Y : lStatus.endNode.TopPoint.Y) - 50;
                            lStatus.x3 = lStatus.endNode.TopPoint.X;
                            lStatus.y3 = lStatus.y2;
                            lStatus.x4 = lStatus.endNode.TopPoint.X;
                            lStatus.y4 = lStatus.endNode.TopPoint.Y;

                        }
                    }
                    gDC.DrawLine(p, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                    gDC.DrawLine(p, lStatus.x2, lStatus.y2, lStatus.x3, lStatus.y3);
                    gDC.DrawLine(p, lStatus.x3, lStatus.y3, lStatus.x4, lStatus.y4);
                    //添加显示文字
                    if (lStatus.lType != "xor")
                    {
                        // Label centred over the top horizontal leg, 14 px above it.
                        gDC.DrawString(lStatus.TransitionName, drawfont, brush, lStatus.x2 + (lStatus.x3 - lStatus.x2) / 2 - lStatus.TransitionName.Length * 14 / 2, lStatus.y2 - 14);
                    }
                    //最后一个点
                    lStatus.lastx = lStatus.x4;
                    lStatus.lasty = lStatus.y4;
                    //绘制箭头批示线方向
                    Point[] tPoint = { new Point(lStatus._x2 + lStatus.endNode._w / 2, lStatus._y2), new Point(lStatus._x2 + lStatus.endNode._w / 2 + 4, lStatus._y2 - 12), new Point(lStatus._x2 + lStatus.endNode._w / 2 - 4, lStatus._y2 - 12) };
                    lStatus.tPoint = tPoint;
                }
                else if (lStatus.LineType == 15)
                {
                    // Type 15 leaves the begin node from the top and enters the end node from the
                    // bottom, with up to six points.
                    if (lStatus.isSelected == true && lStatus.MoveState == 3)
                    {
                        this.Cursor = Cursors.SizeAll;
                        lStatus.isSelected = false;
                        lStatus.isMove = false;
                    }
                    else
                    {
                        if ((lStatus.beginNode.isMove == 1 && lStatus.beginNode.isMoving == 0) || (lStatus.endNode.isMove == 1 && lStatus.endNode.isMoving == 0))
                        {
                            lStatus.x1 = lStatus.beginNode.TopPoint.X;
                            lStatus.y1 = lStatus.beginNode.TopPoint.Y;
                            lStatus.x2 = lStatus.beginNode.TopPoint.X;
                            // If the begin top lies 0 to 100 px below the end bottom, the first
                            // horizontal leg is at their midpoint; otherwise 50 px above the begin
                            // top. Begin top 260 and end bottom 200 give 230; begin top 400 gives
                            // 350.
                            lStatus.y2 = lStatus.beginNode.TopPoint.Y - lStatus.endNode.BottomPoint.Y <= 100 && lStatus.beginNode.TopPoint.Y>=lStatus.endNode.BottomPoint.Y ? lStatus.endNode.BottomPoint.Y + (lStatus.beginNode.TopPoint.Y - lStatus.endNode.BottomPoint.Y) / 2 : lStatus.beginNode.TopPoint.Y - 50;
                            // x3 is the midpoint between the end node's right X and the begin
                            // node's left X, the horizontal gap between the two boxes: 200 and 300
                            // give 250.
                            lStatus.x3 = lStatus.endNode.RightPoint.X + (lStatus.beginNode.LeftPoint.X - lStatus.endNode.RightPoint.X) / 2;
                            lStatus.y3 = lStatus.y2;
                            lStatus.x4 = lStatus.x3;
                            // If the begin top is above the end bottom (the nodes overlap
                            // vertically), the second horizontal leg drops to 50 px below the end
                            // node; otherwise y4 = y2 and the vertical leg x3→x4 has zero length.
                            lStatus.y4 = lStatus.beginNode.TopPoint.Y < lStatus.endNode.BottomPoint.Y? lStatus.endNode.BottomPoint.Y + 50:lStatus.y2;
                            lStatus.x5 = lStatus.endNode.BottomPoint.X;
                            lStatus.y5 = lStatus.y4;
                            lStatus.x6 = lStatus.endNode.BottomPoint.X;
                            lStatus.y6 = lStatus.endNode.BottomPoint.Y;

                        }
                    }
                    gDC.DrawLine(p, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                    gDC.DrawLine(p, lStatus.x2, lStatus.y2, lStatus.x3, lStatus.y3);
                    gDC.DrawLine(p, lStatus.x3, lStatus.y3, lStatus.x4, lStatus.y4);
                    gDC.DrawLine(p, lStatus.x4, lStatus.y4, lStatus.x5, lStatus.y5);
                    gDC.DrawLine(p, lStatus.x5, lStatus.y5, lStatus.x6, lStatus.y6);
                    //添加显示文字
                    if (lStatus.lType != "xor")
                    {
                        // Label centred over the first horizontal leg x2→x3, 14 px above it.
                        gDC.DrawString(lStatus.TransitionName, drawfont, brush, lStatus.x2 + (lStatus.x3 - lStatus.x2) / 2 - lStatus.TransitionName.Length * 14 / 2, lStatus.y2 - 14);
                    }
                    //最后一个点
                    lStatus.lastx = lStatus.x6;
                    lStatus.lasty = lStatus.y6;
                    //绘制箭头批示线方向
                    Point[] tPoint = { new Point(lStatus._x2 + lStatus.endNode._w / 2, lStatus._y2 + lStatus.endNode._h), new Point(lStatus._x2 + lStatus.endNode._w / 2 + 4, lStatus._y2 + lStatus.endNode._h + 12), new Point(lStatus._x2 + lStatus.endNode._w / 2 - 4, lStatus._y2 + lStatus.endNode._h + 12) };
                    lStatus.tPoint = tPoint;
                }
                else if (lStatus.LineType == 16)
                {
                    // Type 16 leaves the begin node from the bottom and enters the end node from
                    // the left.
                    if (lStatus.isSelected == true && lStatus.MoveState == 3)
                    {
                        this.Cursor = Cursors.SizeAll;
                        lStatus.isSelected = false;
                        lStatus.isMove = false;
                    }
                    else
                    {
                        if ((lStatus.beginNode.isMove == 1 && lStatus.beginNode.isMoving == 0) || (lStatus.endNode.isMove == 1 && lStatus.endNode.isMoving == 0))
                        {
                            // Path: down 50 px from the begin bottom point, horizontal to 50 px
                            // left of the end left point, vertical to its Y, then right into it.
                            lStatus.x1 = lStatus.beginNode.BottomPoint.X;
                            lStatus.y1 = lStatus.beginNode.BottomPoint.Y;
                            lStatus.x2 = lStatus.beginNode.BottomPoint.X;
                            lStatus.y2 = lStatus.beginNode.BottomPoint.Y + 50;
                            lStatus.x3 = lStatus.endNode.LeftPoint.X - 50;
                            lStatus.y3 = lStatus.y2;
                            lStatus.x4 = lStatus.endNode.LeftPoint.X - 50;
                            lStatus.y4 = lStatus.endNode.LeftPoint.Y;
                            lStatus.x5 = lStatus.endNode.LeftPoint.X;
                            lStatus.y5 = lStatus.endNode.LeftPoint.Y;

                        }
                    }
                    gDC.DrawLine(p, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                    gDC.DrawLine(p, lStatus.x2, lStatus.y2, lStatus.x3, lStatus.y3);
                    gDC.DrawLine(p, lStatus.x3, lStatus.y3, lStatus.x4, lStatus.y4);
                    gDC.DrawLine(p, lStatus.x4, lStatus.y4, lStatus.x5, lStatus.y5);
                    //添加显示文字
                    if (lStatus.lType != "xor")
                    {
                        // Label centred over the lower horizontal leg x2→x3, 14 px above it.
                        gDC.DrawString(lStatus.TransitionName, drawfont, brush, lStatus.x2 + (lStatus.x3 - lStatus.x2) / 2 - lStatus.TransitionName.Length * 14 / 2, lStatus.y2 - 14);
                    }
                    //最后一个点
                    lStatus.lastx = lStatus.x5;
                    // No tPoint here either, so the default right-pointing arrow from _x2/_y2 is
                    // drawn.
                    lStatus.lasty = lStatus.y5;
                }
                else if (lStatus.LineType == 17)
                {
                    // Type 17 leaves from the bottom and enters the end node from the right.
                    if (lStatus.isSelected == true && lStatus.MoveState == 3)
                    {
                        this.Cursor = Cursors.SizeAll;
                        lStatus.isSelected = false;
                        lStatus.isMove = false;
                    }
                    else
                    {
                        if ((lStatus.beginNode.isMove == 1 && lStatus.beginNode.isMoving == 0) || (lStatus.endNode.isMove == 1 && lStatus.endNode.isMoving == 0))
                        {
                            lStatus.x1 = lStatus.beginNode.BottomPoint.X;
                            lStatus.y1 = lStatus.beginNode.BottomPoint.Y;
                            lStatus.x2 = lStatus.beginNode.BottomPoint.X;
                            lStatus.y2 = lStatus.beginNode.BottomPoint.Y + 50;
                            // The vertical leg is 50 px right of the end node's right point so the
                            // last segment runs leftward into it.
                            lStatus.x3 = lStatus.endNode.RightPoint.X + 50;
                            lStatus.y3 = lStatus.y2;
                            lStatus.x4 = lStatus.x3;
                            lStatus.y4 = lStatus.endNode.RightPoint.Y;
                            lStatus.x5 = lStatus.endNode.RightPoint.X;
                            lStatus.y5 = lStatus.endNode.RightPoint.Y;

                        }
                    }
                    gDC.DrawLine(p, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                    gDC.DrawLine(p, lStatus.x2, lStatus.y2, lStatus.x3, lStatus.y3);
                    gDC.DrawLine(p, lStatus.x3, lStatus.y3, lStatus.x4, lStatus.y4);
                    gDC.DrawLine(p, lStatus.x4, lStatus.y4, lStatus.x5, lStatus.y5);
                    //添加显示文字
                    if (lStatus.lType != "xor")
                    {
                        // Same label rule as type 16.
                        gDC.DrawString(lStatus.TransitionName, drawfont, brush, lStatus.x2 + (lStatus.x3 - lStatus.x2) / 2 - lStatus.TransitionName.Length * 14 / 2, lStatus.y2 - 14);
                    }
                    //最后一个点
                    lStatus.lastx = lStatus.x5;
                    lStatus.lasty = lStatus.y5;

                    //绘制箭头批示线方向
                    Point[] tPoint = { new Point(lStatus._x2 + lStatus.endNode._w, lStatus._y2 + lStatus.endNode._h / 2), new Point(lStatus._x2 + 12 + lStatus.endNode._w, lStatus._y2 + lStatus.endNode._h / 2 + 4), new Point(lStatus._x2 + 12 + lStatus.endNode._w, lStatus._y2 + lStatus.endNode._h / 2 - 4) };
                    lStatus.tPoint = tPoint;
                }
                else if (lStatus.LineType == 18)
                {
                    // Type 18 leaves the begin node from the bottom and enters the end node from
                    // the top, with up to six points.
                    if (lStatus.isSelected == true && lStatus.MoveState == 3)
                    {
                        this.Cursor = Cursors.SizeAll;
                        lStatus.isSelected = false;
                        lStatus.isMove = false;
                    }
                    else
                    {
                        if ((lStatus.beginNode.isMove == 1 && lStatus.beginNode.isMoving == 0) || (lStatus.endNode.isMove == 1 && lStatus.endNode.isMoving == 0))
                        {
                            lStatus.x1 = lStatus.beginNode.BottomPoint.X;
                            lStatus.y1 = lStatus.beginNode.BottomPoint.Y;
                            lStatus.x2 = lStatus.beginNode.BottomPoint.X;
                            // With the end top 0 to 100 px below the begin bottom, the first
                            // horizontal leg is at their midpoint; otherwise 50 px below the begin
                            // bottom. Begin bottom 200 and end top 260 give 230; end top 500 gives
                            // 250.
                            lStatus.y2 = lStatus.endNode.TopPoint.Y - lStatus.beginNode.BottomPoint.Y <= 100 && lStatus.endNode.TopPoint.Y>=lStatus.beginNode.BottomPoint.Y ? lStatus.beginNode.BottomPoint.Y + (lStatus.endNode.TopPoint.Y - lStatus.beginNode.BottomPoint.Y) / 2 : lStatus.beginNode.BottomPoint.Y + 50;
                            // x3 is the midpoint of the begin bottom X and the end top X: 100 and
                            // 300 give 200.
                            lStatus.x3 = lStatus.beginNode.BottomPoint.X + (lStatus.endNode.TopPoint.X - lStatus.beginNode.BottomPoint.X) / 2;
                            lStatus.y3 = lStatus.y2;
                            lStatus.x4 = lStatus.x3;
                            // If the end top lies above the begin bottom, the second horizontal
                            // leg is raised to 50 px above the end node so the path can come down
                            // onto its top; otherwise y4 = y2 and the vertical leg x3→x4 has zero
                            // length.
                            lStatus.y4 = lStatus.endNode.TopPoint.Y < lStatus.beginNode.BottomPoint.Y ? lStatus.endNode.TopPoint.Y-50 : lStatus.y2;
                            lStatus.x5 = lStatus.endNode.TopPoint.X;
                            lStatus.y5 = lStatus.y4;
                            lStatus.x6 = lStatus.endNode.TopPoint.X;
                            lStatus.y6 = lStatus.endNode.TopPoint.Y;

                        }
                    }
                    gDC.DrawLine(p, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                    gDC.DrawLine(p, lStatus.x2, lStatus.y2, lStatus.x3, lStatus.y3);
                    gDC.DrawLine(p, lStatus.x3, lStatus.y3, lStatus.x4, lStatus.y4);
                    gDC.DrawLine(p, lStatus.x4, lStatus.y4, lStatus.x5, lStatus.y5);
                    gDC.DrawLine(p, lStatus.x5, lStatus.y5, lStatus.x6, lStatus.y6);
                    //添加显示文字
                    if (lStatus.lType != "xor")
                    {
                        // This label sits over the second horizontal leg x4→x5, 14 px above it,
                        // which in the overlapping case is the leg above the end node.
                        gDC.DrawString(lStatus.TransitionName, drawfont, brush, lStatus.x4 + (lStatus.x5 - lStatus.x4) / 2 - lStatus.TransitionName.Length * 14 / 2, lStatus.y4 - 14);
                    }
                    //最后一个点
                    lStatus.lastx = lStatus.x6;
                    lStatus.lasty = lStatus.y6;
                    //绘制箭头批示线方向
                    Point[] tPoint = { new Point(lStatus._x2 + lStatus.endNode._w / 2, lStatus._y2), new Point(lStatus._x2 + lStatus.endNode._w / 2 + 4, lStatus._y2 - 12), new Point(lStatus._x2 + lStatus.endNode._w / 2 - 4, lStatus._y2 - 12) };
                    lStatus.tPoint = tPoint;
                }
                else if (lStatus.LineType == 19)
                {
                    // Type 19 connects the bottoms of both nodes with a bracket below them.
                    if (lStatus.isSelected == true && lStatus.MoveState == 3)
                    {
                        this.Cursor = Cursors.SizeAll;
                        lStatus.isSelected = false;
                        lStatus.isMove = false;
                    }
                    else
                    {
                        if ((lStatus.beginNode.isMove == 1 && lStatus.beginNode.isMoving == 0) || (lStatus.endNode.isMove == 1 && lStatus.endNode.isMoving == 0))
                        {
                            lStatus.x1 = lStatus.beginNode.BottomPoint.X;
                            lStatus.y1 = lStatus.beginNode.BottomPoint.Y;
                            lStatus.x2 = lStatus.beginNode.BottomPoint.X;
                            // The horizontal leg runs 50 px below whichever bottom is lower
                            // (larger Y): bottoms at 200 and 260 give 310.
                            lStatus.y2 = (lStatus.beginNode.BottomPoint.Y > lStatus.endNode.BottomPoint.Y ? lStatus.beginNode.BottomPoint.Y : lStatus.endNode.BottomPoint.Y) + 50;
                            lStatus.x3 = lStatus.endNode.BottomPoint.X;
                            lStatus.y3 = lStatus.y2;
                            lStatus.x4 = lStatus.endNode.BottomPoint.X;
                            lStatus.y4 = lStatus.endNode.BottomPoint.Y;

                        }
                    }
                    gDC.DrawLine(p, lStatus.x1, lStatus.y1, lStatus.x2, lStatus.y2);
                    gDC.DrawLine(p, lStatus.x2, lStatus.y2, lStatus.x3, lStatus.y3);
                    gDC.DrawLine(p, lStatus.x3, lStatus.y3, lStatus.x4, lStatus.y4);
                    //添加显示文字
                    if (lStatus.lType != "xor")
                    {
                        // Label centred over the bottom horizontal leg, 14 px above it.
                        gDC.DrawString(lStatus.TransitionName, drawfont, brush, lStatus.x2 + (lStatus.x3 - lStatus.x2) / 2 - lStatus.TransitionName.Length * 14 / 2, lStatus.y2 - 14);
                    }
                    //最后一个点
                    lStatus.lastx = lStatus.x4;
                    lStatus.lasty = lStatus.y4;
                    //绘制箭头批示线方向
                    Point[] tPoint = { new Point(lStatus._x2 + lStatus.endNode._w / 2, lStatus._y2 + lStatus.endNode._h), new Point(lStatus._x2 + lStatus.endNode._w / 2 + 4, lStatus._y2 + lStatus.endNode._h + 12), new Point(lStatus._x2 + lStatus.endNode._w / 2 - 4, lStatus._y2 + lStatus.endNode._h + 12) };
                    lStatus.tPoint = tPoint;
                }
                //绘制箭头批示线方向
                gDC.DrawPolygon(p, lStatus.tPoint);
                // The triangle is outlined with p and filled with brush, both in PenColor; a
                // LineType with no branch above still gets the default triangle from the top of
                // the loop.
                gDC.FillPolygon(brush, lStatus.tPoint);
                // Pen, font and brush belong to this iteration only and are released before the
                // next connector creates its own.
                p.Dispose();
                drawfont.Dispose();
                brush.Dispose();
            }
            #endregion

            //双缓冲绘图
            gBox.DrawImage(bufferbmp, 0, 0);
            // Disposal happens after DrawImage has copied the bitmap; disposing either gDC or
            // bufferbmp before that copy would leave nothing valid to draw.
            gDC.Dispose();
            bufferbmp.Dispose();
            // Only a Graphics created at the top of this method is disposed; a caller-supplied one
            // stays usable for the caller.
            if (disposeBox) gBox.Dispose();
        }

    }
}
