/*
 * A history list control with a tab strip on top and a TPanel of list items below it. Callers fill
 * it with ClearList and AddNewItem, then ShowHistory lays out the items. Left and Right are raised
 * as onPanelKeyNotConsumed, other keys go to the panel, and tab clicks go up to the parent.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using LorsaNo.Controls;
using LorsaNo.UI.XMLParser;

namespace LorsaNo
{
	public class NHistory : System.Windows.Forms.Control
	{
		public event KeyEventHandler onPanelKeyNotConsumed;
		private ImageList imList = null;
		public ArrayList itControls = new System.Collections.ArrayList();
		public TPanel pn = null;
		private VScrollBar vs = null;
		private System.ComponentModel.IContainer components;
		private STabControl tabsPanel = null;
		private MenuItem menuItem1;
		private MainMenu mainMenu1;
		
		public NHistory(ImageList imList)
		{
			this.imList = imList;
			InitializeComponent();
			this.KeyDown +=new KeyEventHandler(NHistory_KeyDown);
			this.KeyPress +=new KeyPressEventHandler(NHistory_KeyPress);
			this.Resize +=new EventHandler(NHistory_Resize);
			this.MouseDown +=new MouseEventHandler(NHistory_MouseDown);
			tabsPanel= new STabControl(MainForm1.screensTitles);
			tabsPanel.Width = this.Width;
			tabsPanel.Top =0;
			tabsPanel.Left=0;
			tabsPanel.Height = 25;
			this.Controls.Add(tabsPanel);
			pn = new TPanel();
			this.Controls.Add(pn);
			tabsPanel.OnTabClick+=new LorsaNo.Controls.Delegate(tabsPanel_OnTabClick);
		}
		/// <summary>
		/// Disposes the panel and tabs whatever disposing is, and components only when it is true.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(pn != null)
			{
				pn.Dispose();
			}
			if(tabsPanel != null)
			{
				tabsPanel.Dispose();
			}
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The parent must be a UI.DataForms.History, or the cast throws.
		/// </summary>
		private void tabsPanel_OnTabClick(TabsActive owner)
		{
			((UI.DataForms.History)this.Parent).OnTabEvent(owner);
		}
		public void NHistory_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}
		private void NHistory_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if( e.KeyChar == 27) // ESC
			{
				STabControl.SetDefault();
			}
		}
		private void NHistory_Resize(object sender, System.EventArgs e)
		{
			if(tabsPanel != null)
			{
				tabsPanel.Width = this.Width;
			}
			if(pn != null)
			{
				pn.Width = this.Width;
				
				// The height uses MainForm1's shared tab strip, not this control's own.
				pn.Height = this.Height- MainForm1.tabsPanel.Height;
			}
		}
		/// <summary>
		/// Every key reaches KeyDown, as on the phone; Mono's Windows Forms would otherwise take the
		/// arrow keys for moving the focus.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			return true;
		}
		public void NHistory_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
			{
				// With no subscriber the event is null and the call throws. The exception is
				// swallowed, and the key falls through to the panel.
				try
				{
					onPanelKeyNotConsumed(null,e);
					return;
				}
				catch(Exception)
				{
				}
			}
			pn.Screens_KeyDown(e);
		}
		private void InitializeComponent()
		{
			this.ClientSize = new System.Drawing.Size(240, 268);
			
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
		}
		public void ClearList()
		{
			// Resets the selection and starts an empty item list; ShowHistory must run again to
			// show it.
			pn.currentActive = 0;
			itControls = null;
			itControls = new ArrayList();
		}
		public void AddNewItem(String label,String time, int imageIndex)
		{
			TListItem li = new TListItem();
			// NUL characters are stripped so they do not reach the item's text.
			label = label.Replace("\0","");
			li.line1 = label;
			li.line2 = time;
			// imageIndex must be a valid index into the image list given to the constructor.
			Bitmap bm = (Bitmap)imList.Images[imageIndex];
			li.icon = bm;
			this.itControls.Add(li);
		}
		public int GetSelectedItemIndex()
		{
			// ShowHistory sets this to the first active item's position in itControls.
			return pn.currentActive;
		}
		public void ShowHistory()
		{
			pn.Top = MainForm1.tabsPanel.Height;
			pn.Left = 0;
			pn.Width = this.Width;
			pn.Height = this.Height- MainForm1.tabsPanel.Height;
			int it = 0;
			bool active = true;
			// Radio labels and list items get the full width and others 20 less; only the first
			// active control is marked active and made current.
			foreach(ITControl control in itControls)
			{
				control.SetScreenWidth(this.Width-20);
				if( control.GetType() == typeof(TRadioLabel) || control.GetType() == typeof(TListItem))
				{
					control.SetScreenWidth(this.Width);
				}
				if( control.IsActiveControl())
				{
					if( active == true)
					{
						((ITActive)control).SetActive(true);
						active = false;
						pn.currentActive = it;
					}
				}
				it++;
				
			}
			
			pn.AddTControls(itControls);
		}
	}
}
