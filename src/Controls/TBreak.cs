/*
 * Layout-only item in a TPanel list: Draw paints nothing and returns x 0 with all three y values
 * one 11-point line below the incoming yTop, so the next item starts at the left on a new line.
 */
using System.Drawing;


namespace LorsaNo.Controls
{
	public class TBreak:ITControl
	{
		public Font font = new Font("Tahoma",11,FontStyle.Regular);
 
		public LocPoint Draw(LocPoint lpoint,int lastObjY,int sYOffset,Graphics g,int StartX)
		{
			int yTop = lpoint.yTop;
			int xPoint = 0;
			int yMid = yTop + ((int)g.MeasureString("Test", font).Height);

			int strHeight = (int)g.MeasureString("Test", this.font).Height;
			int yBot = strHeight+yMid ;

			return new LocPoint(xPoint, yMid, yMid, yMid);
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
