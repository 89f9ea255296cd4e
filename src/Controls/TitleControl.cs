/*
 * Panel that tiles titlebckg.bmp across its width and centres text in 14-point Tahoma over it. Its
 * ITControl members take no part in that drawing: Draw only moves the layout one 11-point line
 * down from yTop, like TBreak, and the control reports itself as never visible or active.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace LorsaNo.Controls
{
	public class TitleControl:Panel,ITControl
	{

		public String text = "";
		private Font titleFont = new Font("Tahoma",14,FontStyle.Regular);

		public Font font = new Font("Tahoma",11,FontStyle.Regular);
		public Bitmap bckImg = new Bitmap(MainForm1.APP_PATH + "bmp/titlebckg.bmp");
		public Color color = Color.FromArgb(0, 74, 127);
    
		public TitleControl()
		{
		}
 
 
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			// Draws the bitmap at every x from 0 to Width - 1, each copy overlapping the last, so
			// the strip fills the width whatever the bitmap's width.
			for (int i = 0; i < Width; i++)
				g.DrawImage(bckImg, i, 0);

			int xPoint = (int)((Width-g.MeasureString(text, titleFont).Width)/2);
			int yPoint = (int)((Height-g.MeasureString(text, titleFont).Height)/2);
			Brush br = new SolidBrush(color);
			g.DrawString(text, titleFont, br, xPoint, yPoint);
			br.Dispose();
		} 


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
