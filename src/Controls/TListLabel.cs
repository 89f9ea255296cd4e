/*
 * Selectable wrapped text label for a TPanel list. The first Draw wraps the text into strings with
 * renderText and sets rendered, and later draws reuse those lines. Each draw records the lines'
 * area as the tap rectangle and returns a point from which the next item continues. TPanel sets
 * its width, active state and visibility, and GetAction returns null, so the panel's action
 * handler receives null for it.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Collections;
using System.Windows.Forms.Design;

namespace LorsaNo.Controls
{
	public class TListLabel:ITControl,ITActive
	{
		public int radioID = -1;
		private string text = "";
		public Font font = new Font("Tahoma",10,FontStyle.Bold);
        public Color color = Color.FromArgb(0, 174, 27);
        public Color activeColor = Color.FromArgb(0, 74, 127);
        public Color activeBackg = Color.FromArgb(0xf8, 95, 21);
		public bool selected = false;
		private ArrayList strings = new ArrayList();
        private Rectangle rect;
		/// <summary>
		/// Public so a caller can clear it; while it stays true, a later width change does not
		/// rewrap the text.
		/// </summary>
		public bool rendered = false;
		private int width = 0;
		public ContentAlignment align = ContentAlignment.TopLeft;
		public TValign valign = TValign.TTop;
		private bool active = false;
		private ArrayList activeRects = new ArrayList();
		private bool activeRectsFilled = false;

		public TListLabel(string text)
		{
			this.text = text;
		}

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

		public bool IsControlVisible(int yOffset, int width, int height)
		{
           // True only when every line, shifted by yOffset, is inside the panel height.
           if ((rect.Top - yOffset >= 0) && (rect.Bottom - yOffset <= height))
			{
				return true;
			}
			return false;
		}

		public void SetScreenWidth(int width)
		{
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
		/// Draws the text wrapped by renderText, on activeBackg across the whole width while
		/// active. Its lines are the tap area; like TSLabel it returns the top of its last line, so
		/// a TBreak after it starts the next line.
		/// </summary>
		public LocPoint Draw(LocPoint lpoint,int lastObjY,int sYOffset,Graphics g,int StartX)
		{
			int x = lpoint.xPoint;
			int y = lpoint.yTop;
			if (valign == TValign.TMid)
				y = lpoint.yMid;
			if (valign == TValign.TBottom)
				y = lpoint.yBot;

			int lineHeight = (int)g.MeasureString("Test", this.font).Height;
			int textX = x;
			if (!rendered)
			{
				renderText(g, text, width - textX - 10, 0, y, lastObjY);
			}
			// An empty text still reserves one line, so the rectangle and the returned point move
			// down by a line.
			int lines = System.Math.Max(strings.Count, 1);

			// Unscrolled y, as the panel expects.
			rect = new Rectangle(0, y, width, lines * lineHeight);
			activeRects.Clear();
			activeRects.Add(rect);

			if (active)
			{
				g.FillRectangle(new SolidBrush(activeBackg), 0, y - sYOffset, width, rect.Height);
			}
			Brush brush = new SolidBrush(active ? activeColor : color);

			int x2 = textX;
			int j = 0;
			foreach (string s in strings)
			{
				g.DrawString(s, font, brush, textX, y + j * lineHeight - sYOffset);
				x2 = textX + (int)g.MeasureString(s, font).Width;
				j++;
			}

			int lastTop = y + (lines - 1) * lineHeight;
			return new LocPoint(x2, lastTop, lastTop, lastTop + lineHeight);
		}

		/// <summary>
		/// Grows a line from its start one character at a time, measuring it. On overflow it cuts
		/// at the last space and drops that space, or, with no space, cuts before the current
		/// character, which then starts the next line. With width 100, if "ab c" measures 90 and
		/// "ab cd" 105, the line "ab" is added and the next one starts at "cd". A newline always
		/// ends a line, and two in a row add an empty one.
		/// </summary>
		private int renderText(Graphics g,string s,int width,int startXDisp,int y,int lastObjY)
		{
        int pixelCount;
        int prevSamplesPtr = 0;
        int curSamplesPtr = 0;
        int sSz = s.Length;
        int lastSpacePtr = -1;
        strings.Clear();
        char curChar;
        int tmpY = 0;
        while(curSamplesPtr < sSz)
        {
           
            // tmpY is where the line being built would sit; while lastObjY is below it, the line
            // counts as sharing a row with an earlier item.
            tmpY = y + (strings.Count * (int)(g.MeasureString("Test", this.font).Height));
            curChar = s[curSamplesPtr];
            if(curChar == '\n')
            {
                if(prevSamplesPtr != curSamplesPtr) strings.Add(s.Substring(prevSamplesPtr,curSamplesPtr - prevSamplesPtr));
                else strings.Add("");

                curSamplesPtr++;
                prevSamplesPtr = curSamplesPtr;
                lastSpacePtr = -1;
                continue;
            }

            if(curChar == ' ')
            {
                lastSpacePtr = curSamplesPtr;
            }
            pixelCount = (int)(g.MeasureString(s.Substring(prevSamplesPtr,curSamplesPtr-prevSamplesPtr+1),this.font).Width);
            // startXDisp is 0 at the one call here, so the first-row tests repeat the plain width
            // tests.
            if (pixelCount > width || ((strings.Count==0 || lastObjY>tmpY) && pixelCount > width-startXDisp))
            {
                if (lastSpacePtr == -1)
                {
                    // A character wider than a whole line gets a line of its own.
                    if (curSamplesPtr == prevSamplesPtr && pixelCount > width) curSamplesPtr++;
                    strings.Add(s.Substring(prevSamplesPtr, curSamplesPtr - prevSamplesPtr));
                }
                else
                {

                    strings.Add(s.Substring(prevSamplesPtr, lastSpacePtr - prevSamplesPtr));
                    curSamplesPtr = lastSpacePtr+1;
                   
                    lastSpacePtr = -1;
                }
                prevSamplesPtr = curSamplesPtr;                     
            }
				else if  (pixelCount == width || ((strings.Count==0 || lastObjY>tmpY) && pixelCount == width-startXDisp))
				{
					if (lastSpacePtr == -1)
					{
						strings.Add(s.Substring(prevSamplesPtr, curSamplesPtr + 1 - prevSamplesPtr));
						curSamplesPtr++;
					}
					else
					{

						strings.Add(s.Substring(prevSamplesPtr, lastSpacePtr - prevSamplesPtr));
						curSamplesPtr = lastSpacePtr + 1;
                   
						lastSpacePtr = -1;
					}
					prevSamplesPtr = curSamplesPtr;                    
				}
            else
            {
                curSamplesPtr++;
            }
        }

        // Adds whatever is left after the last break as the final line.
        if(prevSamplesPtr < curSamplesPtr)
        {
            strings.Add(s.Substring(prevSamplesPtr, curSamplesPtr - prevSamplesPtr));
        }
        rendered = true;
        return (int)(strings.Count * g.MeasureString("Test", this.font).Height);

		}
	}  
}
