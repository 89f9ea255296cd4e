using System.Drawing;
using System.Windows.Forms;
using System.Collections;

namespace LorsaNo.Controls
{
	/// <summary>
	/// A selectable label whose text is word-wrapped into lines held in strings.
	/// </summary>
	public class TRadioLabel:ITControl,ITActive
	{
		private Rectangle rect;
		public int radioID = -1;
		private string text = "";
		public Font font = new Font("Tahoma",11,FontStyle.Bold);
		public Color color = Color.FromArgb(0, 74, 127);
		public Color activeColor = Color.White;
		public Color activeBackg = Color.FromArgb(255, Color.FromArgb(0x8FC8E9));
		public bool selected = false;
		private ArrayList strings = new ArrayList();
		public bool rendered = false;
		public int width = 0;
		public ContentAlignment align = ContentAlignment.TopLeft;
		public TValign valign = TValign.TTop;
		private bool active = false;
		private ArrayList activeRects = new ArrayList();
		private bool activeRectsFilled = false;

		public TRadioLabel(string text)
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

		/// <summary>
		/// Uses strict comparisons, so a label touching the viewport edge counts as hidden, unlike
		/// TListItem and TListLabel.
		/// </summary>
		public bool IsControlVisible(int yOffset, int width, int height)
		{
			if ((rect.Top - yOffset > 0) && (rect.Bottom - yOffset < height))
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
		/// Draws the text wrapped by renderText behind a round mark, which is filled while the label
		/// is active, on activeBackg across the whole width. Its lines are the tap area; like
		/// TSLabel it returns the top of its last line, so a TBreak after it starts the next line.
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
			int textX = x + lineHeight;
			if (!rendered)
			{
				renderText(g, text, width - textX - 10, 0, y, lastObjY);
			}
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
			// The mark is filled on the active choice, the one that Next records.
			int d = lineHeight / 2;
			int markY = y - sYOffset + (lineHeight - d) / 2;
			g.DrawEllipse(new Pen(active ? activeColor : color), x, markY, d, d);
			if (active)
			{
				g.FillEllipse(brush, x + 2, markY + 2, d - 3, d - 3);
			}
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
		/// Splits s into lines no wider than width and returns their total height. While this is
		/// the first line, or the line sits above lastObjY, startXDisp is also taken off the width,
		/// because that line starts beside the previous object.
		/// </summary>
		private int renderText(Graphics g,string s,int width,int startXDisp,int y,int lastObjY)
		{
			int lineStart = 0;
			int pos = 0;
			int length = s.Length;
			int lastSpace = -1;
			strings.Clear();
			int lineY = 0;
			int lineHeight;
			while (pos < length)
			{
				lineHeight = (int)g.MeasureString("Test", this.font).Height;
				lineY = y + strings.Count * lineHeight;
				char ch = s[pos];
				// A newline always ends the line; two newlines in a row give an empty line.
				if (ch == '\n')
				{
					if (lineStart != pos) strings.Add(s.Substring(lineStart, pos - lineStart));
					else strings.Add("");

					pos++;
					lineStart = pos;
					lastSpace = -1;
					continue;
				}

				if (ch == ' ')
				{
					lastSpace = pos;
				}
				// Measures the line up to and including the current character.
				int textWidth = (int)g.MeasureString(s.Substring(lineStart, pos - lineStart + 1), this.font).Width;
				bool firstRow = strings.Count == 0 || lastObjY > lineY;
				// Too wide: break at the last space, dropping the space and restarting after it,
				// or, with no space, break before the current character so it starts the next
				// line.
				if (textWidth > width || (firstRow && textWidth > width - startXDisp))
				{
					// If the first character alone is too wide for the shared first row this adds
					// an empty line and keeps pos, so the next pass starts the same character on a
					// new line; one wider than a whole line gets a line of its own.
					if (lastSpace == -1)
					{
						if (pos == lineStart && textWidth > width) pos++;
						strings.Add(s.Substring(lineStart, pos - lineStart));
					}
					else
					{
						strings.Add(s.Substring(lineStart, lastSpace - lineStart));
						pos = lastSpace + 1;
						lastSpace = -1;
					}
					lineStart = pos;
				}
				else if (textWidth == width || (firstRow && textWidth == width - startXDisp))
				{
					if (lastSpace == -1)
					{
						strings.Add(s.Substring(lineStart, pos + 1 - lineStart));
						pos++;
					}
					else
					{
						strings.Add(s.Substring(lineStart, lastSpace - lineStart));
						pos = lastSpace + 1;
						lastSpace = -1;
					}
					lineStart = pos;
				}
				else
				{
					pos++;
				}
			}

			// Adds the last line that had no newline or wrap after it.
			if (lineStart < pos)
			{
				strings.Add(s.Substring(lineStart, pos - lineStart));
			}
			rendered = true;
			return (int)(strings.Count * g.MeasureString("Test", this.font).Height);
		}
	}
}
