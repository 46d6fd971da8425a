using System.Windows.Forms;

namespace DrawWorkFlowC
{
    public partial class Form1 : System.Windows.Forms.Form
    {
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
    }
}
