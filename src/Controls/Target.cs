/*
 * Panel that paints red marks: a vertical bar when it is 4 pixels wide, a horizontal bar when it
 * is 4 pixels high, and, according to tPos, a short tick at the left or right of its top or bottom
 * edge. The conditions are independent, so several marks can be drawn in one paint.
 */
using System.Windows.Forms;
using System.Drawing;

namespace LorsaNo.Controls
{
    public class Target : Panel
    {

        public TagetPos tPos = TagetPos.Undefined;

        public Target()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics gr = e.Graphics;

            Brush br = new SolidBrush(Color.Red);

            if (Width == 4)
            {
                gr.FillRectangle(br, 1, 1, 2, 11);
            }

            if (Height == 4)
            {
                gr.FillRectangle(br, 1, 1, 11, 2);
            }

            if (tPos == TagetPos.LeftTop)
            {
                gr.FillRectangle(br, 1, 1, 2, 4);
            }
            if (tPos == TagetPos.RightTop)
            {
                gr.FillRectangle(br, Width - 3, 1, 2, 4);
            }
            if (tPos == TagetPos.LeftBottom)
            {
                gr.FillRectangle(br, 1, 0, 2, 2);
            }
            if (tPos == TagetPos.RightBottom)
            {
                gr.FillRectangle(br, Width - 3, 0, 2, 2);
            }
            br.Dispose();
        }


    }
}
