using System;
using System.Windows.Forms;
using System.Drawing;

namespace LorsaNo.Controls
{
    public class NPictureBox : PictureBox
    {
        public NPictureBox()
        {
        }

        public String text = "";
        public String copyright = "";
        public String supportEmail = "";
        public int x = 0;

        public int y = 40;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Font fnt = new Font("Tahoma", 10, FontStyle.Bold);
            Graphics g = e.Graphics;
            Brush br = new SolidBrush(Color.White);
            int strWidth = (int)g.MeasureString(text, fnt).Width;
            g.DrawString(text, fnt, br, Width - strWidth - 15, y);

            int ny = y + (int)g.MeasureString(text, fnt).Height;
            int copyrightStrWidth = (int)g.MeasureString(copyright, fnt).Width;
            g.DrawString(copyright, fnt, br, Width - copyrightStrWidth - 15, ny);

            // Both steps down use the height of text, not the height of the line above, so all
            // three rows are spaced by that one measure.
            ny += (int)g.MeasureString(text, fnt).Height;
            int supwidth = (int)g.MeasureString(supportEmail, fnt).Width;
            g.DrawString(supportEmail, fnt, br, Width - supwidth - 15, ny);
            fnt.Dispose();
            br.Dispose();
        }
    }
}
