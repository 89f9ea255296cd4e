/*
 * Selectable two-line list row for a TPanel. Draw lays the row out from the incoming point,
 * records the whole row as the tap rectangle and returns the point below it, while the panel
 * drives SetScreenWidth, SetActive and the visibility test. The highlight and text colour follow
 * the active flag set by the panel, and texts too long for the row are shortened with FixLength.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows.Forms.Design;

namespace LorsaNo.Controls
{
    public class TListItem : ITControl, ITActive
    {
        private Rectangle rect;
        public string line1 = "";
        public string line2 = "";
        public Font font = new Font("Tahoma", 10, FontStyle.Bold);
        public Font font2 = new Font("Tahoma", 9, FontStyle.Regular);

        public Color color = Color.FromArgb(0, 74, 127);
        public Color activeColor = Color.FromArgb(0, 74, 127);
        /// <summary>
        /// Alpha 255 is given explicitly because the packed value has no alpha byte, which on its
        /// own would leave the colour fully transparent.
        /// </summary>
        public Color activeBackg = Color.FromArgb(255, Color.FromArgb(0x8FC8E9));
        public bool selected = false;
        private ArrayList strings = new ArrayList();

        public bool rendered = false;
        public int width = 0;
        public ContentAlignment align = ContentAlignment.TopLeft;
        public TValign valign = TValign.TTop;
        private bool active = false;
        private ArrayList activeRects = new ArrayList();
        public Bitmap icon = null;
        private bool activeRectsFilled = false;

        public object GetAction()
        {
            return null;
        }

        public ContentAlignment GetAlign()
        {
            return align;
        }

        public Font GetFont()
        {
            return font;
        }

        /// <summary>
        /// True only when the whole row, shifted by yOffset, lies inside the panel height; TPanel's
        /// key navigation only moves to rows that pass.
        /// </summary>
        public bool IsControlVisible(int yOffset, int width, int height)
        {
            if ((rect.Top - yOffset >= 0) && (rect.Bottom - yOffset <= height))
            {
                return true;
            }
            return false;
        }

        public void SetScreenWidth(int width)
        {
            // TPanel gives list items the full panel width, so the row and its highlight span the
            // panel.
            this.width = width;
        }

        public bool IsActiveControl()
        {
            return true;
        }

        public void SetActive(bool active)
        {
            this.active = active;
        }

        public ArrayList GetActiveRects()
        {
            return activeRects;
        }

        /// <summary>
        /// Draws the row: the icon, then line1 in font above line2 in font2, each cut with
        /// FixLength to the width left beside the icon. The whole row is its tap area, and the
        /// next item starts below it.
        /// </summary>
        public LocPoint Draw(LocPoint lpoint, int lastObjY, int sYOffset, Graphics g, int StartX)
        {
            int x = lpoint.xPoint;
            int y = lpoint.yTop;
            // valign picks which of the previous item's y values the row starts at.
            if (valign == TValign.TMid)
                y = lpoint.yMid;
            if (valign == TValign.TBottom)
                y = lpoint.yBot;

            int height1 = (int)g.MeasureString("Test", font).Height;
            int height2 = (int)g.MeasureString("Test", font2).Height;
            int iconWidth = 0;
            int iconHeight = 0;
            if (icon != null)
            {
                iconWidth = icon.Width + 6;
                iconHeight = icon.Height;
            }
            // For example, a 32-pixel icon with text heights 17 and 15 gives Max(32, 32) + 6 = 38;
            // without an icon the text alone sets the height.
            int rowHeight = System.Math.Max(iconHeight, height1 + height2) + 6;

            // Stored with unscrolled y, so the panel's tap test and IsControlVisible take the
            // offset off themselves.
            rect = new Rectangle(0, y, width, rowHeight);
            activeRects.Clear();
            activeRects.Add(rect);

            if (active)
            {
                g.FillRectangle(new SolidBrush(activeBackg), 0, y - sYOffset, width, rowHeight);
            }
            if (icon != null)
            {
                g.DrawImage(icon, x, y - sYOffset + (rowHeight - iconHeight) / 2);
            }

            int textX = x + iconWidth;
            string text1 = line1;
            string text2 = line2;
            // Leaves 10 pixels at the right edge; on a 240-wide row with a 24-pixel icon drawn
            // from x 10, that is 240 - 40 - 10 = 190 pixels.
            FixLength(g, font, ref text1, width - textX - 10);
            FixLength(g, font2, ref text2, width - textX - 10);
            Brush brush = new SolidBrush(active ? activeColor : color);
            int textY = y - sYOffset + (rowHeight - height1 - height2) / 2;
            g.DrawString(text1, font, brush, textX, textY);
            g.DrawString(text2, font2, brush, textX, textY + height1);

            return new LocPoint(0, y + rowHeight, y + rowHeight, y + rowHeight);
        }

        /// <summary>
        /// Removes one character at a time, measuring the rest with the ellipsis added, until it
        /// fits, then appends the ellipsis; a string narrower than width is returned unchanged.
        /// </summary>
        private void FixLength(Graphics gr,Font fnt,ref string str,int width)
        { 
            int strW = (int)gr.MeasureString(str, fnt).Width;
            if (strW < width) return;

            while(strW > width)
            {
                str = str.Remove(str.Length - 1, 1);
                strW = (int)gr.MeasureString(str + "...", fnt).Width;
            }
         
            str += "...";
        }
    }

    

}
