/*
 * Scrolling panel that draws a list of ITControl items itself rather than hosting them as child
 * controls; only TextBox items added through AddTControls become children. OnPaintBackground lays
 * the items out top to bottom into an off-screen bitmap, each Draw starting from the point the
 * previous one returned, and sizes the scroll bar from the lowest bottom reached. yOffset follows
 * the scroll bar. currentActive indexes the selected item: taps and the Up and Down keys move it,
 * and a second tap or Enter passes its GetAction to onAction subscribers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;

namespace LorsaNo.Controls
{
	public class TPanel:Panel
	{
		private Action actionHandler;

		public event Action onAction
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.actionHandler = (Action)System.Delegate.Combine(this.actionHandler, value);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.actionHandler = (Action)System.Delegate.Remove(this.actionHandler, value);
			}
		}
  
		/// <summary>
		/// Every entry must be an ITControl; entries whose IsActiveControl is true are also cast to
		/// ITActive.
		/// </summary>
		ArrayList iTControls = new ArrayList();
		Bitmap bm = null;
		Bitmap bm320=null;
		public int yOffset = 0;
		public VScrollBar vs = null;
		public int currentActive = -1;

		public TPanel()
		{
			bm = new Bitmap(MainForm1.APP_PATH + "bmp/bckg.jpg");
            bm320 = new Bitmap(MainForm1.APP_PATH + "bmp/bckg320.jpg");
			this.vs = new VScrollBar();
			vs.Width = 10;
			vs.Left = Width - vs.Width;
			vs.Height = Height;
			this.vs.ValueChanged+=new EventHandler(vs_ValueChanged);
			this.Controls.Add(vs);
			this.MouseDown+=new MouseEventHandler(TPanel_MouseDown);
			this.Resize+=new EventHandler(TPanel_Resize);
		}

		public TPanel(Bitmap bm,Bitmap bm320)
		{
			this.bm = bm;
			this.bm320 = bm320;
			this.vs = new VScrollBar();
			vs.Width = 10;
			vs.Left = Width - vs.Width;
			vs.Height = Height;
			this.vs.ValueChanged+=new EventHandler(vs_ValueChanged);
			this.Controls.Add(vs);
			this.MouseDown+=new MouseEventHandler(TPanel_MouseDown);
			this.Resize+=new EventHandler(TPanel_Resize);
		}
  

     

        protected override void Dispose(bool disposing)
        {
            bm320.Dispose();
            bm.Dispose();
            this.vs.Dispose();
            base.Dispose(disposing);
        }

		/// <summary>
		/// id must index an ITActive entry; it becomes the only active one.
		/// </summary>
		public void onControlFocus(int id)
		{
			if (currentActive != -1)
				((ITActive)this.iTControls[currentActive]).SetActive(false);

			((ITActive)this.iTControls[id]).SetActive(true);
			currentActive = id;
			this.Invalidate();
		}

		public void onControlKeyDown(int id,KeyEventArgs e)
		{
			Screens_KeyDown(e);
		}

		private void TPanel_Resize(object sender,EventArgs e)
		{
			foreach (ITControl g in iTControls)
			{
				g.SetScreenWidth(this.Width - 20);

				// Radio labels, list items and list labels are then given the full width instead
				// of Width - 20, so their highlight spans the panel.
				if ((g.GetType() == typeof(TRadioLabel)) || (g.GetType() == typeof(TListItem)) ||(g.GetType() == typeof(TListLabel)))
				{
					g.SetScreenWidth(Width);
				}
			}
		}

		/// <summary>
		/// Tap rectangles are kept unscrolled, so their bounds are shifted up by yOffset before the
		/// tap is compared. A first tap on an item selects it, scrolling 25 toward the tapped half
		/// when the item is not fully visible. A tap on the item already selected passes its
		/// GetAction to onAction, and with no subscriber the empty catch absorbs the throw.
		/// </summary>
		private void TPanel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int itemIndex = -1;
			foreach (ITControl g in iTControls)
			{
				itemIndex++;
				if (g.IsActiveControl())
				{
					ArrayList lactiveRects = ((ITActive)g).GetActiveRects();
					if (lactiveRects != null)
					{

						foreach (Rectangle rr in lactiveRects)
						{
							if (e.Y > rr.Top - yOffset && e.Y < rr.Bottom - yOffset && e.X > rr.Left && e.X < rr.Right)
							{
								if (itemIndex != currentActive)
								{
									if (!((ITControl)iTControls[itemIndex]).IsControlVisible(yOffset,this.Width,this.Height))
									{
										if (e.Y > (this.Height / 2))
											this.vs.Value = Math.Min(this.vs.Value + 25, this.vs.Maximum);
										else
											this.vs.Value = Math.Max(this.vs.Value - 25, this.vs.Minimum);
									}
									if (currentActive != -1)
										((ITActive)iTControls[currentActive]).SetActive(false);

									((ITActive)iTControls[itemIndex]).SetActive(true);
									currentActive = itemIndex;
									this.Parent.Focus();
								}
								else
								{
									try
									{
										actionHandler(((ITActive)iTControls[itemIndex]).GetAction());
									}
									catch (System.Exception)
									{
									}

								}

							}
						}
					}
				}
			}
			this.Invalidate();
		}
		
		

		private void vs_ValueChanged(object sender, EventArgs e)
		{
			// Scroll position and drawing offset are kept equal; the repaint lays everything out
			// again at the new offset.
			yOffset = this.vs.Value;
			this.Invalidate();
		}

		public int AddControl(ITControl control)
		{
			int id = iTControls.Add(control);
			// Items get their widths only here and when the panel is resized.
			TPanel_Resize(this, EventArgs.Empty);
			return id;
		}

		/// <summary>
		/// Replaces the list outright. Casting an item that is not a TextBox throws, and the catch
		/// turns that into a skip, so only TextBox items become child controls.
		/// </summary>
		public void AddTControls(ArrayList tControls)
		{
			this.iTControls = tControls;
			foreach (ITControl c in iTControls)
			{
				TextBox txtb = null;
				try
				{
					txtb = (TextBox)c;
				}
				catch (System.Exception)
				{
				}
				if (txtb != null)
				{

					this.Controls.Add(txtb);
				}
			}
			TPanel_Resize(this, EventArgs.Empty);
		}

		public void CleanList()
		{
		}
  
		/// <summary>
		/// Counts active items up to and including the selected one, giving its position among
		/// selectable items: for [TBreak, TListItem, TBreak, TListItem] with currentActive 3 it
		/// returns 1. With nothing selected the loop never breaks and returns the number of active
		/// items minus one.
		/// </summary>
		public int GetSelectedNum()
		{
			int res = -1;
			for (int i = 0; i < iTControls.Count; i++)
			{
				ITControl control = (ITControl)iTControls[i];
				if (control.IsActiveControl())
					res++;
				if (currentActive == i)
					break;
			}
			return res;
		}
  
		public Object GetSelectedObject()
		{
			for (int i = 0; i < iTControls.Count; i++)
			{
				ITControl control = (ITControl)iTControls[i];
				if ((control.IsActiveControl()) && (currentActive == i))
				{
					return iTControls[i];
				}
			}
			return null;
		}

		public void Screen_KeyPress(KeyPressEventArgs e)
		{ 
			// Only when an item is selected does character 134 or a carriage return pass its
			// GetAction to onAction.
			if (e.KeyChar == 134 || e.KeyChar=='\r')
			{
				if (currentActive != -1)
					try
					{
						actionHandler(((ITActive)iTControls[currentActive]).GetAction());
					}
					catch (System.Exception)
					{
					}
			}
		}

		/// <summary>
		/// Down and Up move the selection to the nearest active item that is fully visible. When
		/// there is none in that direction they scroll 40 instead, so later presses find the items
		/// that scrolled into view. Focus goes back to the parent unless the new item is a
		/// TTextBox.
		/// </summary>
		public void Screens_KeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Down)
			{
				int nextActive = FindNextActiveControl(currentActive);
				if (nextActive == -1)
				{
					this.vs.Value = Math.Min(this.vs.Value + 40, this.vs.Maximum);
				}
				else
				{
					if (currentActive != -1)
						((ITActive)iTControls[currentActive]).SetActive(false);

					((ITActive)iTControls[nextActive]).SetActive(true);
					currentActive = nextActive;
					if (this.iTControls[nextActive].GetType() != typeof(TTextBox))
						this.Parent.Focus();
				}

			}

			if (e.KeyCode == System.Windows.Forms.Keys.Up)
			{
				int nextActive = FindPriorActiveControl(currentActive);
				if (nextActive == -1)
				{
					this.vs.Value = Math.Max(this.vs.Value - 40, this.vs.Minimum);
				}
				else
				{
					if (currentActive != -1)
						((ITActive)iTControls[currentActive]).SetActive(false);

					((ITActive)iTControls[nextActive]).SetActive(true);
					currentActive = nextActive;
					if (this.iTControls[nextActive].GetType() != typeof(TTextBox))
						this.Parent.Focus();
				}

			}

			this.Invalidate();
		}

		private int FindNextActiveControl(int current)
		{
			int res = -1;
			for (int i = current + 1; i < iTControls.Count; i++)
			{
				ITControl control = (ITControl)iTControls[i];
				if (control.IsActiveControl() && control.IsControlVisible(yOffset,this.Width,this.Height))
				{
					res = i;
					break;
				}
			}
			return res;
		}

		private int FindPriorActiveControl(int current)
		{
			int res = -1;
			for (int i = current - 1; i >= 0; i--)
			{
				ITControl control = (ITControl)iTControls[i];
				if (control.IsActiveControl() && control.IsControlVisible(yOffset,this.Width,this.Height))
				{
					res = i;
					break;
				}
			}
			return res;
		}
  
		protected override void OnResize(EventArgs e)
		{

			base.OnResize(e);
			vs.Left = this.Width - vs.Width;
			vs.Height = this.Height;
		}
 
		protected override void OnPaintBackground(PaintEventArgs e)
		{ 

			Bitmap m = new Bitmap(Width, Height);
			Graphics g = Graphics.FromImage(m);

			if (Width <= 240)
				g.DrawImage(bm, new Rectangle(0, 0, this.Width, this.Height), new Rectangle(0, 0, bm.Width, bm.Height), GraphicsUnit.Pixel);
			else
				g.DrawImage(bm320, new Rectangle(0, 0, this.Width, this.Height), new Rectangle(0, 0, bm320.Width, bm320.Height), GraphicsUnit.Pixel);
            
			int left = 10;
		
			int lastObjY = 0;
			
			Pen redPen = new Pen(Color.Black);
		
			Graphics pg = e.Graphics;  
			LocPoint resP = new LocPoint();
			g.Clip = new Region(new Rectangle(0, 0, this.Width, this.Height));
			foreach (ITControl a in iTControls)
			{  
				// Each item starts at x 10 with the previous result's y values and gets the
				// previous result's x as StartX; lastObjY keeps the lowest bottom so far.
				LocPoint p = new LocPoint(left,resP.yTop,resP.yMid,resP.yBot);
				resP = a.Draw(p, lastObjY, yOffset, g, resP.xPoint);
				if (resP.yBot > lastObjY)
					lastObjY = resP.yBot;
			}


			TextBox currLastObject = new TextBox();
			currLastObject.Text = "222";


			currLastObject.Left = resP.xPoint;
			currLastObject.Top = resP.yTop - yOffset;

			// For example, content reaching 400 in a 300-high panel gives diff 100, a visible bar
			// and a Maximum of 140.
			int diff = lastObjY - this.Height;
			if (diff > 0)
			{
				this.vs.Visible = true;
			}
			else
			{
				this.vs.Visible = false;

			}
			// Kept at 0 or more, or the scroll bar would pull Value, and so yOffset, below 0.
			this.vs.Maximum = Math.Max(diff + 40, 0);


			pg.DrawImage(m, 0, 0);
			currLastObject.Dispose();
			redPen.Dispose();
			g.Dispose();
			m.Dispose();
		}

		/// <summary>
		/// Left empty, without calling the base, so everything on screen comes from
		/// OnPaintBackground and the Paint event is not raised.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
		}

	}
}
