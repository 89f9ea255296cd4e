/*
 * Draws a one-pixel light-blue rule from x 0 to 320, one 9-point line below lastObjY (the lowest
 * bottom reached so far) and shifted up by the scroll offset. It returns that y as top, middle and
 * bottom, so the next item starts under it at x 0.
 */
using System.Drawing;


namespace LorsaNo.Controls
{
	public class THBreak:ITControl
	{
		public Font font = new Font("Tahoma",9,FontStyle.Regular);
		public Color color = Color.FromArgb(157, 207, 237);

		public LocPoint Draw(LocPoint lpoint,int lastObjY,int sYOffset,Graphics g,int StartX)
		{
			int xPoint = 0;
			Pen p = new Pen(color);
			int yBot = lastObjY+((int)g.MeasureString("Test", font).Height);  
			g.DrawLine(p, xPoint, yBot - sYOffset - 1, 320, yBot - sYOffset - 1);
			p.Dispose();
          
			return new LocPoint(xPoint, yBot, yBot, yBot);
		}

		public ContentAlignment GetAlign()
		{
			return ContentAlignment.TopLeft;
		}

		public Font GetFont()
		{
			return font;
		}

		public bool IsControlVisible(int yOffset, int width, int height)
		{
			return false;
		}

		public void SetScreenWidth(int width)
		{
		 
		}

		public bool IsActiveControl()
		{
			return false;
		}


	}  
}
