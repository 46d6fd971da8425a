/*
 * Node helpers for the flow designer form. updateLocation keeps a dragged FlowStatus inside
 * pictureBox1. GetSplitType and GetJoinType walk a node's lines to find a neighbour and the line's
 * ID. btnToPic_Click draws the diagram into a bitmap through repaint(Graphics) and saves it in the
 * format chosen in the save dialog.
 */
using System;
using System.Windows.Forms;

namespace DrawWorkFlowC
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Each branch clamps an axis. e.X + last_x is kept between 0 and pictureBox1.Width - _w,
        /// and e.Y + last_y between 35 and pictureBox1.Height - _h. An axis already in range passes
        /// e.X or e.Y through. Example: Width 500, _w 100, last_x 20, e.X 450 gives 470 &gt; 400,
        /// so x becomes 400 - 20 = 380.
        /// </summary>
        public void updateLocation(System.Windows.Forms.MouseEventArgs e, FlowStatus objStatus)
        {
            // no mas del límite izquierdo y superior del panel
            if (e.X + objStatus.last_x < 0 && e.Y + objStatus.last_y < 35)
                objStatus.setLocation(-1 * objStatus.last_x, 35 - objStatus.last_y);
            else if (e.X + objStatus.last_x < 0 && (e.Y + objStatus.last_y) >= 35)
                if (e.Y + objStatus.last_y <= pictureBox1.Height - objStatus._h)
                    objStatus.setLocation(-1 * objStatus.last_x, e.Y);
                else
                    objStatus.setLocation(-1 * objStatus.last_x, pictureBox1.Height - objStatus._h - objStatus.last_y);
            else if ((e.X + objStatus.last_x) >= 0 && (e.Y + objStatus.last_y) < 35)
                if (e.X + objStatus.last_x <= this.pictureBox1.Width - objStatus._w)
                    objStatus.setLocation(e.X, 35 - objStatus.last_y);
                else
                    objStatus.setLocation(this.pictureBox1.Width - objStatus._w - objStatus.last_x, 35 - objStatus.last_y); 
            //límite inferior y derecho
            else if (e.Y + objStatus.last_y <= pictureBox1.Height - objStatus._h && e.X + objStatus.last_x <= pictureBox1.Width - objStatus._w)
                objStatus.setLocation(e.X, e.Y);
            else if (e.Y + objStatus.last_y <= pictureBox1.Height - objStatus._h && e.X + objStatus.last_x > pictureBox1.Width - objStatus._w)
                objStatus.setLocation(pictureBox1.Width - objStatus._w - objStatus.last_x, e.Y);
            else if (e.Y + objStatus.last_y > pictureBox1.Height - objStatus._h && e.X + objStatus.last_x <= pictureBox1.Width - objStatus._w)
                objStatus.setLocation(e.X, pictureBox1.Height - objStatus._h - objStatus.last_y); 
            else
                objStatus.setLocation(pictureBox1.Width - objStatus._w - objStatus.last_x, pictureBox1.Height - objStatus._h - objStatus.last_y); 
        }

        public void repaint()
        {
            repaint(null);
        }

        //节点的连线数：direction 0 转入，1 转出
        public int GetLineCount(FlowStatus node, int direction)
        {
            // Any direction other than 0 returns the outgoing count.
            return direction == 0 ? node.InLineCount : node.OutLineCount;
        }

        //节点的后继节点（优先取 AND/XOR 节点），tranId 为连线的 ID
        public FlowStatus GetSplitType(FlowStatus node, out int tranId)
        {
            return GetNeighbour(node, true, out tranId);
        }

        //节点的前驱节点（优先取 AND/XOR 节点），tranId 为连线的 ID
        public FlowStatus GetJoinType(FlowStatus node, out int tranId)
        {
            return GetNeighbour(node, false, out tranId);
        }

        private FlowStatus GetNeighbour(FlowStatus node, bool outLine, out int tranId)
        {
            FlowStatus found = null;
            tranId = 0;
            foreach (LineStatus line in node.Lines)
            {
                FlowStatus other = outLine ? line.endNode : line.beginNode;
                // Only lines that start at node (outgoing) or end at it (incoming) count, and the
                // far end of each is the candidate.
                if ((outLine ? line.beginNode : line.endNode) != node)
                    continue;
                // The first candidate is kept unless one with type id 6 or 7 appears, which
                // replaces it and ends the search. Example: outgoing lines to A (type 2), B (type
                // 6) and C (type 7) return B and the ID of B's line. With no matching line the
                // result is null and tranId is 0.
                if (found == null || other.intStatusTypeId == 6 || other.intStatusTypeId == 7)
                {
                    found = other;
                    tranId = line.ID;
                    if (other.intStatusTypeId == 6 || other.intStatusTypeId == 7)
                        break;
                }
            }
            return found;
        }

        //另存为图片：BMP、JPG 或 GIF
        private void btnToPic_Click(object sender, System.EventArgs e)
        {
            if (dlgSave.ShowDialog() != DialogResult.OK)
                return;
            System.Drawing.Bitmap img = new System.Drawing.Bitmap(pictureBox1.Width, pictureBox1.Height);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(img);
            // A new bitmap starts as transparent black, so it is cleared to white before repaint
            // draws on it.
            g.Clear(System.Drawing.Color.White);
            repaint(g);
            g.Dispose();
            System.Drawing.Imaging.ImageFormat[] formats = { System.Drawing.Imaging.ImageFormat.Bmp, System.Drawing.Imaging.ImageFormat.Jpeg, System.Drawing.Imaging.ImageFormat.Gif };
            // FilterIndex is 1-based, so filter 2 selects Jpeg. Math.Max turns an index of 0 into
            // Bmp rather than -1.
            using (img)
                img.Save(dlgSave.FileName, formats[Math.Max(0, dlgSave.FilterIndex - 1)]);
        }
    }
}
