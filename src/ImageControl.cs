/*
 * ImageControl implements IControl as a plain value holder: its control type is fixed to TImage,
 * and text, alignment and bold flag are kept exactly as set. It adds an image index that stays -1
 * until SetImgIndex is called. LocPoint groups one x coordinate with top, middle and bottom y
 * values.
 */
using System.Drawing;

namespace LorsaNo
{
	public class ImageControl : IControl
	{
		TControlType cType = TControlType.TImage;
		string text = "";
		ContentAlignment align = ContentAlignment.TopLeft;
		bool isBold = false;
		/// <summary>
		/// Starts at -1, so callers can tell that no image index has been assigned yet.
		/// </summary>
		int index = -1;

		public ImageControl()
		{
		}
		
		#region IControl interface

           public TControlType GetControlType()
		{
			return cType;
		}

		public void SetText(string str)
		{
			text = str;
		}

		public string GetText()
		{
			return text;
		}

		public void SetAlign(ContentAlignment align)
		{
			this.align = align;
		}

		public ContentAlignment GetAlign()
		{
			return align;
		}

		public void SetBold(bool isBold)
		{
			this.isBold = isBold;
		}

		public bool GetIsBold()
		{
			return isBold;
		}
		#endregion
		
		public void SetImgIndex(int ind)
		{
			index = ind;
		}
		
		public int GetImgIndex()
		{
			return index;
		}
	}
	
	public struct LocPoint
	{
		public int xPoint;
		public int yBot;
		public int yMid;
		public int yTop;
		
		public LocPoint(int x, 
		                int yTop,
		                int yMid,
		                int yBot)
		{
			this.xPoint = x;
			this.yBot = yBot;
			this.yMid = yMid;
			this.yTop = yTop;
		}
	}
}
