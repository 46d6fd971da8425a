/*
 * Computes a right-angled polyline that joins an edge anchor of one flow node to an edge anchor of
 * another, and writes its bend points into this form's lStatus field. SetLineType picks one of
 * sixteen routes from the linetype code 4 to 19. Each code pairs a start side of BeginStatus
 * (left, right, top or bottom) with an end side of EndStatus, as the region titles name. Each
 * route leaves its start anchor, turns at points usually set 50 units out from a node edge, and
 * enters its end anchor. Where two facing edges are 0 to 100 apart, the route bends at the middle
 * of that gap instead. The method returns nothing, so the result exists only in lStatus.
 */
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace DrawWorkFlowC
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Each case writes only the points it needs: codes 4, 9, 14 and 19 fill x1..x4; codes 5,
        /// 8, 15 and 18 fill x1..x6; the rest fill x1..x5. Higher-numbered fields keep whatever an
        /// earlier call left there, so LineType is the only field here that tells how many points
        /// this call set.
        /// </summary>
        private void SetLineType(FlowStatus BeginStatus, FlowStatus EndStatus, int linetype)
        {
            // A linetype outside 4..19 matches no case, so lStatus, including its LineType, is
            // left unchanged.
            switch (linetype)
            {
                #region 连接线类型是自左至左(4)
                case 4:
                    
                    lStatus.x1 = BeginStatus.LeftPoint.X;
                    lStatus.y1 = BeginStatus.LeftPoint.Y;
                    // The vertical leg runs 50 left of whichever left edge is further left, so it
                    // clears both nodes. For example, Begin.Left (200,100) and End.Left (300,250)
                    // give the points (200,100), (150,100), (150,250), (300,250).
                    lStatus.x2 = (EndStatus.LeftPoint.X > BeginStatus.LeftPoint.X ? BeginStatus.LeftPoint.X : EndStatus.LeftPoint.X) - 50;
                    lStatus.y2 = BeginStatus.LeftPoint.Y;
                    lStatus.x3 = lStatus.x2;
                    lStatus.y3 = EndStatus.LeftPoint.Y;
                    lStatus.x4 = EndStatus.LeftPoint.X;
                    lStatus.y4 = EndStatus.LeftPoint.Y;

                    lStatus.LineType = 4;
                    break;
                #endregion

                #region 连接线类型是自左至右(5)
                case 5:
                    lStatus.x1 = BeginStatus.LeftPoint.X;
                    lStatus.y1 = BeginStatus.LeftPoint.Y;
                    // If End's right edge lies 0 to 100 left of Begin's left edge, the first bend
                    // sits halfway across the gap; otherwise it steps 50 left of Begin. For
                    // example, Begin.Left.X 300 and End.Right.X 240 give a gap of 60, so x2 is
                    // 270.
                    lStatus.x2 = (BeginStatus.LeftPoint.X - EndStatus.RightPoint.X <= 100 && BeginStatus.LeftPoint.X >= EndStatus.RightPoint.X) ? EndStatus.RightPoint.X + (BeginStatus.LeftPoint.X - EndStatus.RightPoint.X) / 2 : BeginStatus.LeftPoint.X - 50;
                    lStatus.y2 = BeginStatus.LeftPoint.Y;
                    lStatus.x3 = lStatus.x2;
                    // The middle horizontal leg sits halfway between the two anchor heights, so
                    // anchors at Y 100 and 200 put it at 150.
                    lStatus.y3 = BeginStatus.LeftPoint.Y + (EndStatus.RightPoint.Y - BeginStatus.LeftPoint.Y) / 2;
                    // When End's right edge is right of Begin's left edge, the route loops round
                    // to 50 right of End before dropping. Otherwise x4 equals x2, the middle leg
                    // has zero length, and the route is one vertical run. In the 300/240 example
                    // this gives (300,100), (270,100), (270,150), (270,150), (270,200), (240,200).
                    lStatus.x4 = BeginStatus.LeftPoint.X < EndStatus.RightPoint.X ? EndStatus.RightPoint.X + 50 : lStatus.x2;
                    lStatus.y4 = lStatus.y3;
                    lStatus.x5 = lStatus.x4;
                    lStatus.y5 = EndStatus.RightPoint.Y;
                    lStatus.x6 = EndStatus.RightPoint.X;
                    lStatus.y6 = EndStatus.RightPoint.Y;

                    lStatus.LineType = 5;
                    break;
                #endregion

                #region 连接线类型是自左至顶(6)
                case 6:
                    lStatus.x1 = BeginStatus.LeftPoint.X;
                    lStatus.y1 = BeginStatus.LeftPoint.Y;
                    lStatus.x2 = BeginStatus.LeftPoint.X - 50;
                    lStatus.y2 = lStatus.y1;
                    lStatus.x3 = lStatus.x2;
                    // Y grows downward in WinForms client coordinates, so subtracting 50 gives a
                    // row 50 above End's top; the last leg drops from that row into the top
                    // anchor.
                    lStatus.y3 = EndStatus.TopPoint.Y - 50;
                    lStatus.x4 = EndStatus.TopPoint.X;
                    lStatus.y4 = EndStatus.TopPoint.Y - 50;
                    lStatus.x5 = EndStatus.TopPoint.X;
                    lStatus.y5 = EndStatus.TopPoint.Y;

                    lStatus.LineType = 6;
                    break;
                #endregion

                #region 连接线类型是自左至底(7)
                case 7:
                    lStatus.x1 = BeginStatus.LeftPoint.X;
                    lStatus.y1 = BeginStatus.LeftPoint.Y;
                    lStatus.x2 = BeginStatus.LeftPoint.X - 50;
                    lStatus.y2 = lStatus.y1;
                    lStatus.x3 = lStatus.x2;
                    // This mirrors code 6: the horizontal leg runs 50 below End's bottom, and the
                    // last leg rises into the bottom anchor.
                    lStatus.y3 = EndStatus.BottomPoint.Y + 50;
                    lStatus.x4 = EndStatus.BottomPoint.X;
                    lStatus.y4 = lStatus.y3;
                    lStatus.x5 = EndStatus.BottomPoint.X;
                    lStatus.y5 = EndStatus.BottomPoint.Y;

                    lStatus.LineType = 7;
                    break;
                #endregion

                #region 连接线类型是自右至左(8)
                case 8:
                    lStatus.x1 = BeginStatus.RightPoint.X;
                    lStatus.y1 = BeginStatus.RightPoint.Y;
                    // The gap here is End's left X minus Begin's right X. A gap of 0 to 100 puts
                    // the first bend at its midpoint; any other gap steps 50 right of Begin.
                    lStatus.x2 = (EndStatus.LeftPoint.X - BeginStatus.RightPoint.X <= 100 && EndStatus.LeftPoint.X - BeginStatus.RightPoint.X >= 0) ? BeginStatus.RightPoint.X + (EndStatus.LeftPoint.X - BeginStatus.RightPoint.X) / 2 : BeginStatus.RightPoint.X + 50;
                    lStatus.y2 = BeginStatus.RightPoint.Y;
                    lStatus.x3 = lStatus.x2;
                    // The middle row sits halfway between End's height and Begin's LeftPoint.Y;
                    // the start height comes from LeftPoint, not RightPoint.
                    lStatus.y3 = EndStatus.LeftPoint.Y + (BeginStatus.LeftPoint.Y - EndStatus.LeftPoint.Y) / 2;
                    // There are three outcomes. A gap of 0 to 100 keeps the same midpoint X,
                    // giving one vertical run. A negative gap (End left of Begin) swings to 50
                    // left of End. A gap over 100 reuses x3, so the run stays 50 right of Begin
                    // and a final horizontal leg crosses to End. For example, Begin.Right
                    // (100,50), End.Left (160,150) and Begin.Left.Y 50 give a gap of 60, so x2 =
                    // x4 = 130 and y3 = 100.
                    lStatus.x4 = (EndStatus.LeftPoint.X - BeginStatus.RightPoint.X <= 100 && EndStatus.LeftPoint.X - BeginStatus.RightPoint.X >= 0) ? BeginStatus.RightPoint.X + (EndStatus.LeftPoint.X - BeginStatus.RightPoint.X) / 2 : EndStatus.LeftPoint.X - BeginStatus.RightPoint.X < 0 ? EndStatus.LeftPoint.X - 50 : lStatus.x3;
                    lStatus.y4 = lStatus.y3;
                    lStatus.x5 = lStatus.x4;
                    lStatus.y5 = EndStatus.LeftPoint.Y;
                    lStatus.x6 = EndStatus.LeftPoint.X;
                    lStatus.y6 = EndStatus.LeftPoint.Y;

                    lStatus.LineType = 8;
                    break;
                #endregion

                #region 连接线类型是自右至右(9)
                case 9:
                    lStatus.x1 = BeginStatus.RightPoint.X;
                    lStatus.y1 = BeginStatus.RightPoint.Y;
                    // The vertical leg goes 50 right of whichever right edge is further right, so
                    // both nodes stay to its left.
                    lStatus.x2 = (BeginStatus.RightPoint.X > EndStatus.RightPoint.X ? BeginStatus.RightPoint.X : EndStatus.RightPoint.X) + 50;
                    lStatus.y2 = BeginStatus.RightPoint.Y;
                    lStatus.x3 = lStatus.x2;
                    lStatus.y3 = EndStatus.RightPoint.Y;
                    lStatus.x4 = EndStatus.RightPoint.X;
                    lStatus.y4 = EndStatus.RightPoint.Y;

                    lStatus.LineType = 9;
                    break;
                #endregion

                #region 连接线类型是自右至顶(10)
                case 10:
                    lStatus.x1 = BeginStatus.RightPoint.X;
                    lStatus.y1 = BeginStatus.RightPoint.Y;
                    // The route steps 50 right of Begin, moves vertically to the row 50 above
                    // End's top, then turns and drops into the top anchor.
                    lStatus.x2 = BeginStatus.RightPoint.X + 50;
                    lStatus.y2 = BeginStatus.RightPoint.Y;
                    lStatus.x3 = lStatus.x2;
                    lStatus.y3 = EndStatus.TopPoint.Y - 50;
                    lStatus.x4 = EndStatus.TopPoint.X;
                    lStatus.y4 = lStatus.y3;
                    lStatus.x5 = EndStatus.TopPoint.X;
                    lStatus.y5 = EndStatus.TopPoint.Y;

                    lStatus.LineType = 10;
                    break;
                #endregion

                #region 连接线类型是自右至底(11)
                case 11:
                    lStatus.x1 = BeginStatus.RightPoint.X;
                    lStatus.y1 = BeginStatus.RightPoint.Y;
                    // The first leg matches code 10, but the horizontal leg sits 50 below End's
                    // bottom and the route rises into the bottom anchor.
                    lStatus.x2 = BeginStatus.RightPoint.X + 50;
                    lStatus.y2 = BeginStatus.RightPoint.Y;
                    lStatus.x3 = lStatus.x2;
                    lStatus.y3 = EndStatus.BottomPoint.Y + 50;
                    lStatus.x4 = EndStatus.BottomPoint.X;
                    lStatus.y4 = lStatus.y3;
                    lStatus.x5 = EndStatus.BottomPoint.X;
                    lStatus.y5 = EndStatus.BottomPoint.Y;

                    lStatus.LineType = 11;
                    break;
                #endregion

                #region 连接线类型是自顶至左(12)
                case 12:
                    lStatus.x1 = BeginStatus.TopPoint.X;
                    lStatus.y1 = BeginStatus.TopPoint.Y;
                    lStatus.x2 = BeginStatus.TopPoint.X;
                    // The route rises 50 above Begin's top, runs to 50 left of End's left edge,
                    // moves vertically to End's height, and enters from the left.
                    lStatus.y2 = BeginStatus.TopPoint.Y - 50;
                    lStatus.x3 = EndStatus.LeftPoint.X - 50;
                    lStatus.y3 = lStatus.y2;
                    lStatus.x4 = lStatus.x3;
                    lStatus.y4 = EndStatus.LeftPoint.Y;
                    lStatus.x5 = EndStatus.LeftPoint.X;
                    lStatus.y5 = EndStatus.LeftPoint.Y;

                    lStatus.LineType = 12;
                    break;
                #endregion

                #region 连接线类型是自顶至右(13)
                case 13:
                    lStatus.x1 = BeginStatus.TopPoint.X;
                    lStatus.y1 = BeginStatus.TopPoint.Y;
                    lStatus.x2 = BeginStatus.TopPoint.X;
                    lStatus.y2 = BeginStatus.TopPoint.Y - 50;
                    // As in code 12, except the vertical leg is 50 right of End's right edge, so
                    // the route enters End from the right.
                    lStatus.x3 = EndStatus.RightPoint.X + 50;
                    lStatus.y3 = lStatus.y2;
                    lStatus.x4 = lStatus.x3;
                    lStatus.y4 = EndStatus.RightPoint.Y;
                    lStatus.x5 = EndStatus.RightPoint.X;
                    lStatus.y5 = EndStatus.RightPoint.Y;

                    lStatus.LineType = 13;
                    break;
                #endregion

                #region 连接线类型是自顶至顶(14)
                case 14:
                    lStatus.x1 = BeginStatus.TopPoint.X;
                    lStatus.y1 = BeginStatus.TopPoint.Y;
                    lStatus.x2 = BeginStatus.TopPoint.X;
                    // The horizontal leg runs 50 above the higher of the two tops; for example,
                    // tops at Y 120 and 80 give a row at 30.
                    lStatus.y2 = (BeginStatus.TopPoint.Y < EndStatus.TopPoint.Y ? BeginStatus.TopPoint.Y : EndStatus.TopPoint.Y) - 50;
                    lStatus.x3 = EndStatus.TopPoint.X;
                    lStatus.y3 = lStatus.y2;
                    lStatus.x4 = EndStatus.TopPoint.X;
                    lStatus.y4 = EndStatus.TopPoint.Y;

                    lStatus.LineType = 14;
                    break;
                #endregion

                #region 连接线类型是自顶至底(15)
                case 15:
                    lStatus.x1 = BeginStatus.TopPoint.X;
                    lStatus.y1 = BeginStatus.TopPoint.Y;
                    lStatus.x2 = BeginStatus.TopPoint.X;
                    // If End's bottom is 0 to 100 above Begin's top, the first row sits halfway
                    // between them; otherwise it is 50 above Begin's top.
                    lStatus.y2 = (BeginStatus.TopPoint.Y - EndStatus.BottomPoint.Y <= 100 && BeginStatus.TopPoint.Y >= EndStatus.BottomPoint.Y) ? EndStatus.BottomPoint.Y + (BeginStatus.TopPoint.Y - EndStatus.BottomPoint.Y) / 2 : BeginStatus.TopPoint.Y - 50;
                    // The vertical leg sits halfway between End's right edge and Begin's left
                    // edge, measured from the Left and Right points rather than the top or bottom
                    // anchors.
                    lStatus.x3 = EndStatus.RightPoint.X + (BeginStatus.LeftPoint.X - EndStatus.RightPoint.X) / 2;
                    lStatus.y3 = lStatus.y2;
                    lStatus.x4 = lStatus.x3;
                    // When Begin's top is above End's bottom, the route goes round to 50 below
                    // End. Otherwise y4 equals y2, so the fourth and fifth points stay on the
                    // first row. For example, Begin.Top.Y 300 and End.Bottom.Y 240 give a gap of
                    // 60, so y2 = y4 = 270.
                    lStatus.y4 = BeginStatus.TopPoint.Y < EndStatus.BottomPoint.Y ? EndStatus.BottomPoint.Y + 50 : lStatus.y2;
                    lStatus.x5 = EndStatus.BottomPoint.X;
                    lStatus.y5 = lStatus.y4;
                    lStatus.x6 = EndStatus.BottomPoint.X;
                    lStatus.y6 = EndStatus.BottomPoint.Y;

                    lStatus.LineType = 15;
                    break;
                #endregion

                #region 连接线类型是自底至左(16)
                case 16:
                    lStatus.x1 = BeginStatus.BottomPoint.X;
                    lStatus.y1 = BeginStatus.BottomPoint.Y;
                    lStatus.x2 = BeginStatus.BottomPoint.X;
                    // The route drops 50 below Begin, runs to 50 left of End's left edge, moves
                    // vertically to End's height, and enters from the left.
                    lStatus.y2 = BeginStatus.BottomPoint.Y + 50;
                    lStatus.x3 = EndStatus.LeftPoint.X - 50;
                    lStatus.y3 = lStatus.y2;
                    lStatus.x4 = EndStatus.LeftPoint.X - 50;
                    lStatus.y4 = EndStatus.LeftPoint.Y;
                    lStatus.x5 = EndStatus.LeftPoint.X;
                    lStatus.y5 = EndStatus.LeftPoint.Y;

                    lStatus.LineType = 16;
                    break;
                #endregion

                #region 连接线类型是自底至右(17)
                case 17:
                    lStatus.x1 = BeginStatus.BottomPoint.X;
                    lStatus.y1 = BeginStatus.BottomPoint.Y;
                    lStatus.x2 = BeginStatus.BottomPoint.X;
                    lStatus.y2 = BeginStatus.BottomPoint.Y + 50;
                    // If Begin's left edge is left of End's right edge, the vertical leg goes 50
                    // right of End. Otherwise it sits halfway between End's right edge and Begin's
                    // left edge; for example, 300 and 400 give 350.
                    lStatus.x3 = BeginStatus.LeftPoint.X < EndStatus.RightPoint.X ? EndStatus.RightPoint.X + 50 : EndStatus.RightPoint.X + (BeginStatus.LeftPoint.X - EndStatus.RightPoint.X) / 2;
                    lStatus.y3 = lStatus.y2;
                    lStatus.x4 = lStatus.x3;
                    lStatus.y4 = EndStatus.RightPoint.Y;
                    lStatus.x5 = EndStatus.RightPoint.X;
                    lStatus.y5 = EndStatus.RightPoint.Y;

                    lStatus.LineType = 17;
                    break;
                #endregion

                #region 连接线类型是自底至顶(18)
                case 18:
                    lStatus.x1 = BeginStatus.BottomPoint.X;
                    lStatus.y1 = BeginStatus.BottomPoint.Y;
                    lStatus.x2 = BeginStatus.BottomPoint.X;
                    // This mirrors code 15 vertically: if End's top is 0 to 100 below Begin's
                    // bottom, the first row sits halfway between them; otherwise it is 50 below
                    // Begin.
                    lStatus.y2 = (EndStatus.TopPoint.Y - BeginStatus.BottomPoint.Y <= 100 && EndStatus.TopPoint.Y >= BeginStatus.BottomPoint.Y) ? BeginStatus.BottomPoint.Y + (EndStatus.TopPoint.Y - BeginStatus.BottomPoint.Y) / 2 : BeginStatus.BottomPoint.Y + 50;
                    // The vertical leg sits halfway between the two anchor X values; for example,
                    // 100 and 300 give 200.
                    lStatus.x3 = BeginStatus.BottomPoint.X + (EndStatus.TopPoint.X - BeginStatus.BottomPoint.X) / 2;
                    lStatus.y3 = lStatus.y2;
                    lStatus.x4 = lStatus.x3;
                    // If End's top is above Begin's bottom, the route climbs to 50 above End
                    // before turning. Otherwise y4 equals y2 and the route stays on the first row.
                    lStatus.y4 = EndStatus.TopPoint.Y < BeginStatus.BottomPoint.Y ? EndStatus.TopPoint.Y - 50 : lStatus.y2;
                    lStatus.x5 = EndStatus.TopPoint.X;
                    lStatus.y5 = lStatus.y4;
                    lStatus.x6 = EndStatus.TopPoint.X;
                    lStatus.y6 = EndStatus.TopPoint.Y;

                    lStatus.LineType = 18;
                    break;
                #endregion

                #region 连接线类型是自底至底(19)
                case 19:
                    lStatus.x1 = BeginStatus.BottomPoint.X;
                    lStatus.y1 = BeginStatus.BottomPoint.Y;
                    lStatus.x2 = BeginStatus.BottomPoint.X;
                    // The horizontal leg runs 50 below the lower of the two bottoms, so neither
                    // node is crossed.
                    lStatus.y2 = (BeginStatus.BottomPoint.Y > EndStatus.BottomPoint.Y ? BeginStatus.BottomPoint.Y : EndStatus.BottomPoint.Y) + 50;
                    lStatus.x3 = EndStatus.BottomPoint.X;
                    lStatus.y3 = lStatus.y2;
                    lStatus.x4 = EndStatus.BottomPoint.X;
                    lStatus.y4 = EndStatus.BottomPoint.Y;

                    lStatus.LineType = 19;
                    break;
                #endregion
            }
        }
    }
}
