/*
 * Shows the entries of a HistoryEngine's itemList as a list in an NHistory panel, with an Options
 * menu to execute, view, favourite, rename, delete or clear them. Results go back to the caller
 * through DialogResult: Yes with selectedItem to execute an entry, Retry with exportItem to make
 * it a favourite, Abort for Exit, and OK after a tab switch by the Left or Right key or a tab
 * click. Every list change is saved with SaveHistory and then redrawn by FillList, which rebuilds
 * the panel so its row indexes match itemList again and enables or disables the item commands. On
 * close, History_Closed updates the UIController's state according to STabControl's current screen
 * index.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.Status;
using LorsaNo.Controls;
using Microsoft.WindowsCE.Forms;
using LorsaNo.UI;
using LorsaNo;

namespace LorsaNo.UI.DataForms
{
	/// <summary>
	/// Summary description for History.
	/// </summary>
	public class History : System.Windows.Forms.Form
	{
        private MenuItem menuOptions;
        private MenuItem menuExit;
        private MenuItem menuView;
        private MenuItem menuEdit;
        private MenuItem menuDelete;
        private MenuItem menuDeleteAll;
        private MenuItem menuRefID;
        private MenuItem menuFavorite;
        private MenuItem menuHelp;
        private System.Windows.Forms.MainMenu mainMenu1;
		private MenuItem menuExecute;
		/// <summary>
		/// The panel's selected index is used directly as an index into hsEngine.itemList, so
		/// FillList must run again after every change to the list.
		/// </summary>
		private NHistory histScreen2 = null;
		private ImageList imageList1;
		/// <summary>
		/// This 24x24 set is the one handed to NHistory in Init.
		/// </summary>
		private ImageList imageList2;
		/// <summary>
		/// Read by the caller after the dialog ends with Yes; it stays 0 until Execute runs.
		/// </summary>
		public int selectedItem = 0;
		/// <summary>
		/// Set before the form closes with DialogResult.Retry (make favourite). selectedItem holds
		/// the index when it closes with Yes (execute).
		/// </summary>
		public HistoryItem exportItem;
		/// <summary>
		/// Every list command reads and writes this engine's itemList and stores it with its
		/// SaveHistory.
		/// </summary>
		private HistoryEngine hsEngine = null;
		/// <summary>
		/// True for the favourites screen, which drops Make Favorite from the menu and moves the
		/// tab strip differently on focus.
		/// </summary>
		private bool favorites = false;
		/// <summary>
		/// Used by Help and on close, and cleared in Dispose.
		/// </summary>
		private UIController m_uicontr = null;

        public History(ref HistoryEngine hsEngine, UIController uicontrl)
        {
			m_uicontr = uicontrl;
            this.hsEngine = hsEngine;
            // Init must come after hsEngine is set, because it ends in FillList, which reads
            // hsEngine.itemList.
            this.Init();
        }

        public History(ref HistoryEngine hsEngine, bool favorites, UIController uicontrl)
        {
			m_uicontr = uicontrl;
			this.favorites = favorites;
            this.hsEngine = hsEngine;

            this.Init();

            // The favourites screen has no make-favourite entry.
            if (favorites)
            {
                this.menuOptions.MenuItems.Remove(menuFavorite);
            }
        }

        private void Init()
        {
            // This has to run first: it creates the menu items and image lists that the rest of
            // Init uses.
            this.InitializeComponent();
		
			histScreen2 = new NHistory(imageList2);
			// Keys the panel does not handle go through History_KeyDown, so the arrow keys still
			// switch tabs.
			histScreen2.onPanelKeyNotConsumed +=new KeyEventHandler(histScreen2_onPanelKeyNotConsumed);
			// A panel action does the same thing as the Execute menu item.
			histScreen2.pn.onAction += new LorsaNo.Controls.Action(pn_onAction);
			// The designer leaves every text empty; the localized TXT strings are filled in here.
			menuExit.Text = TXT.EXIT;
			menuOptions.Text = TXT.OPTIONS;
			menuView.Text = TXT.VIEW;
			menuEdit.Text = TXT.EDIT_DATA;
			menuExecute.Text = TXT.EXECUTE;
            menuDelete.Text = TXT.DELETE;
			menuDeleteAll.Text = TXT.DELETE_ALL;
			menuOptions.Text = TXT.OPTIONS;
			menuRefID.Text = TXT.PROVIDER_ID;
            menuFavorite.Text = TXT.MAKE_FAVORITE;
            menuHelp.Text = TXT.HELP;
			this.Text = "ScanLife";			
			// The panel is sized to the form here and again on every Resize.
			histScreen2.Width =  this.Width;
			histScreen2.Height = this.Height;
			histScreen2.Top = 0;
			histScreen2.Left = 0;
			this.ControlBox = false;
			this.MinimizeBox = false;
			this.Controls.Add(histScreen2);
			FillList();
			this.KeyDown += new KeyEventHandler(History_KeyDown);			
        }

		private void pn_onAction(object act)
		{
			// menuItem7_Click uses neither sender nor e, so nulls are enough.
			menuItem7_Click(null, null);
		}
		
		private void histScreen2_onPanelKeyNotConsumed(object sender, KeyEventArgs e)
		{
			History_KeyDown(sender, e);
		}

		/// <summary>
		/// A click on the tab that is already active does nothing. Any other tab click counts as a
		/// pointer click on that side.
		/// </summary>
		public void OnTabEvent(TabsActive owner)
		{
			// A tab click is first mapped to a pointer click, so both take the same path below;
			// e.g. LeftTabClick while RightActive becomes LeftPoinerClick, runs keyLeft and ends
			// the dialog with OK.
			if(owner == TabsActive.LeftTabClick)
			{
				if(STabControl.GetActiveTab() == TabsActive.LeftActive)
					return;
				else
					owner = TabsActive.LeftPoinerClick;
			}
			
			if(owner == TabsActive.RightTabClick)
			{
				if(STabControl.GetActiveTab() == TabsActive.RightActive)
					return;
				else
					owner = TabsActive.RightPointerClick;
			}
			if(owner == TabsActive.LeftPoinerClick)
			{
				STabControl.keyLeft();
				// Setting DialogResult on a form shown with ShowDialog closes it.
				this.DialogResult = DialogResult.OK;
				return;
			}

			if(owner == TabsActive.RightPointerClick)
			{
				STabControl.keyRight();
				this.DialogResult = DialogResult.OK;
				Close();
				return;
			}
		}

		public void History_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Left and Right switch tabs and end the dialog with OK. Every other key goes to the
			// list.
			if(e.KeyCode == System.Windows.Forms.Keys.Right)
			{
				STabControl.keyRight();
				this.DialogResult = DialogResult.OK;
				return;
			}
			if(e.KeyCode == System.Windows.Forms.Keys.Left)
			{
				STabControl.keyLeft();
				this.DialogResult = DialogResult.OK;
				return;
			}
			// Any key other than Left or Right goes to the panel's own key handler.
			histScreen2.NHistory_KeyDown(sender, e);
		}

		protected override void Dispose(bool disposing )
		{
			// The controller reference is dropped before the base form disposes its controls.
			m_uicontr = null;
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// mainMenu1 holds Exit as the left soft key and Options as the right one; the Options
		/// submenu keeps this order: Execute, View, Make Favorite, Edit, Delete, Delete all, Help.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = 
				new System.ComponentModel.ComponentResourceManager(typeof(History));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuExit = new System.Windows.Forms.MenuItem();
			this.menuOptions = new System.Windows.Forms.MenuItem();
			this.menuExecute = new System.Windows.Forms.MenuItem();
			this.menuView = new System.Windows.Forms.MenuItem();
            this.menuFavorite = new System.Windows.Forms.MenuItem();
			this.menuEdit = new System.Windows.Forms.MenuItem();
            this.menuDelete = new System.Windows.Forms.MenuItem();
			this.menuDeleteAll = new System.Windows.Forms.MenuItem();
			this.menuHelp = new System.Windows.Forms.MenuItem();
			this.menuRefID = new System.Windows.Forms.MenuItem();
			this.imageList1 = new System.Windows.Forms.ImageList();
			this.imageList2 = new System.Windows.Forms.ImageList();


            this.mainMenu1.MenuItems.Add(this.menuExit);
            this.mainMenu1.MenuItems.Add(this.menuOptions);
            this.menuExit.Text =  "";
            this.menuExit.Click += new System.EventHandler(this.menuItem1_Click);
            this.menuOptions.MenuItems.Add(this.menuExecute);
            this.menuOptions.MenuItems.Add(this.menuView);
            this.menuOptions.MenuItems.Add(this.menuFavorite);
            this.menuOptions.MenuItems.Add(this.menuEdit);
            this.menuOptions.MenuItems.Add(this.menuDelete);
            this.menuOptions.MenuItems.Add(this.menuDeleteAll);
            this.menuOptions.MenuItems.Add(this.menuHelp);
            this.menuOptions.Text = "Options";
            this.menuOptions.Click += new System.EventHandler(this.menuItem2_Click);
            this.menuExecute.Text =  "";
			this.menuExecute.Click += new System.EventHandler(this.menuItem7_Click);
            this.menuView.Text =  "";
            this.menuView.Click += new System.EventHandler(this.menuItem3_Click);
            this.menuFavorite.Text =  "";
            this.menuFavorite.Click += new System.EventHandler(this.menuFavorite_Click);
			this.menuEdit.Text =  "";
            this.menuEdit.Click += new System.EventHandler(this.menuItem4_Click);
            this.menuDelete.Text =  "";
            this.menuDelete.Click += new System.EventHandler(this.menuItem5_Click);
            this.menuDeleteAll.Text =  "";
            this.menuDeleteAll.Click += new System.EventHandler(this.menuItem6_Click);
			this.menuHelp.Text = "";
		    this.menuHelp.Click += new System.EventHandler(this.menuHelp_Click);
            this.menuRefID.Text =  "";
			this.imageList1.ImageSize = new System.Drawing.Size(32, 32);
			this.imageList1.Images.Clear();
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource6"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource7"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource8"))));
			this.imageList1.Images.Add(((System.Drawing.Image)(resources.GetObject("resource9"))));
			this.imageList2.ImageSize = new System.Drawing.Size(24, 24);
			this.imageList2.Images.Clear();
			this.imageList2.Images.Add(((System.Drawing.Image)(resources.GetObject("resource10"))));
			this.imageList2.Images.Add(((System.Drawing.Image)(resources.GetObject("resource11"))));
			this.imageList2.Images.Add(((System.Drawing.Image)(resources.GetObject("resource12"))));
			this.imageList2.Images.Add(((System.Drawing.Image)(resources.GetObject("resource13"))));
			this.imageList2.Images.Add(((System.Drawing.Image)(resources.GetObject("resource14"))));
			this.imageList2.Images.Add(((System.Drawing.Image)(resources.GetObject("resource15"))));
			this.imageList2.Images.Add(((System.Drawing.Image)(resources.GetObject("resource16"))));
			this.imageList2.Images.Add(((System.Drawing.Image)(resources.GetObject("resource17"))));
			this.imageList2.Images.Add(((System.Drawing.Image)(resources.GetObject("resource18"))));
			this.imageList2.Images.Add(((System.Drawing.Image)(resources.GetObject("resource19"))));
			this.imageList2.Images.Add(((System.Drawing.Image)(resources.GetObject("resource20"))));
   
			this.ClientSize = new System.Drawing.Size(240, 266);
		    this.Menu = this.mainMenu1;

            this.Closed += new System.EventHandler(this.History_Closed);
			this.GotFocus += new System.EventHandler(this.History_GotFocus);
			this.Resize += new System.EventHandler(this.History_Resize);
		}

		/// <summary>
		/// Shows the help screens modally and disposes them when they close; the history form stays
		/// open underneath.
		/// </summary>
		private void menuHelp_Click(object sender, System.EventArgs e)
		{
			Screens sh = new Screens(true, 4, this.m_uicontr);
			sh.ShowDialog();
			sh.Dispose();
		}
		/// <summary>
		/// If reading the index or the entry throws, the method returns without closing, so the
		/// dialog stays up and exportItem keeps its earlier value.
		/// </summary>
		private void menuFavorite_Click(object sender, System.EventArgs e)
		{
			try
			{
				int si = histScreen2.GetSelectedItemIndex();
				exportItem = (HistoryItem) hsEngine.itemList[si];
				// exportItem is set before the result so the caller can read it as soon as
				// ShowDialog returns Retry.
				this.DialogResult = DialogResult.Retry;
			}
			catch (Exception ex)
			{
				return;
			}
			
			Close();
		}

		#region options menu
		/// <summary>
		/// Does nothing; the menu opens the submenu by itself.
		/// </summary>
		private void menuItem2_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Abort means the user left through the Exit menu item.
		/// </summary>
		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Abort;
			this.Close();
		}
		#endregion

		#region list box stuff
		/// <summary>
		/// Rebuilds the panel from scratch: one row per entry in list order, or a centred
		/// empty-history message when there are no entries.
		/// </summary>
		public void FillList()
		{
			int i;

			histScreen2.ClearList();

			if (hsEngine.itemList.Count > 0)
			{
				i = 0;
				foreach (HistoryItem hI in hsEngine.itemList)
				{
					string name = hI.name;
					// The name is cut at its first NUL character and carriage returns are dropped,
					// e.g. "Ab\r\0x" becomes "Ab".
					CleanString(ref name);

					//Add item
					histScreen2.AddNewItem(name,hI.timestamp, hI.type);
					i++;
				}
			}
			else
			{
				// Three blank lines push the empty-history message down the screen.
				histScreen2.itControls.Add(new TBreak());
				histScreen2.itControls.Add(new TBreak());
				histScreen2.itControls.Add(new TBreak());
				
				TSLabel ts = new TSLabel(TXT.EMPTY_HISTORY);
				ts.align = ContentAlignment.TopCenter;
				histScreen2.itControls.Add(ts);
			}


			// The panel is drawn only once all rows have been added.
			histScreen2.ShowHistory();

			// Run after every rebuild, so after Delete all the item commands turn disabled.
			checkMenuItemsVisibility();
		}

		/// <summary>
		/// Every item command needs a selected entry, so all of them are disabled while the history
		/// is empty.
		/// </summary>
		private void checkMenuItemsVisibility()
		{
			if(hsEngine.itemList.Count == 0)
			{
				menuExecute.Enabled = false;
				menuView.Enabled = false;
				menuFavorite.Enabled = false;
				menuEdit.Enabled = false;
				menuDelete.Enabled = false;
				menuDeleteAll.Enabled = false;
				menuRefID.Enabled = false;
			}
			else
			{
				menuExecute.Enabled = true;
				menuView.Enabled = true;
				menuFavorite.Enabled = true;
				menuEdit.Enabled = true;
				menuDelete.Enabled = true;
				menuDeleteAll.Enabled = true;
				menuRefID.Enabled = true;
			}
		}

		/// <summary>
		/// Builds a new string one character at a time, stopping at the first NUL and skipping '\r'
		/// but keeping '\n', e.g. "A\r\nB" becomes "A\nB"; an empty input gives an empty string.
		/// </summary>
		private void CleanString(ref string str)
		{
			string s = "";


			for (int i = 0; i < str.Length; i++)
			{
				if (str[i] == 0) break;
				if (str[i] == '\r') continue;
				s = s + str[i];
			}

			str = s;
		}

		/// <summary>
		/// Shows the selected entry's value (not its name) in a message box; any exception is
		/// swallowed, so nothing happens.
		/// </summary>
		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			try
			{
				int si = histScreen2.GetSelectedItemIndex();

				MessageBox.Show(((HistoryItem) hsEngine.itemList[si]).value);
				// Focus goes back to the panel so the arrow keys reach the list again.
				histScreen2.Focus();
			}
			catch (Exception ex) {}
		}

		private void menuItem5_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (MessageBox.Show(TXT.DELETE_ITEM_QM, TXT.DELETE, MessageBoxButtons.YesNo,
					MessageBoxIcon.None, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
				{
					// The index is read only after the user confirms.
					int si = histScreen2.GetSelectedItemIndex();
					// The list is saved right away, and the view is rebuilt so screen indexes
					// match itemList again.
					hsEngine.itemList.RemoveAt(si);
					hsEngine.SaveHistory();
					histScreen2.ClearList();
					FillList();
					histScreen2.ShowHistory();
					histScreen2.pn.Invalidate();
				}
			}
			catch (Exception ex)
			{
				return;
			}
			// Runs when the answer is No as well; lets queued messages, such as the repaint asked
			// for by Invalidate, be handled before returning.
			Application.DoEvents();
		}

		/// <summary>
		/// Unlike Delete, this has no try block; afterwards FillList shows the empty message and
		/// disables the item commands.
		/// </summary>
		private void menuItem6_Click(object sender, System.EventArgs e)
		{
			if (MessageBox.Show(TXT.DELETE_ALL_QM, TXT.DELETE_ALL,
				MessageBoxButtons.YesNo, MessageBoxIcon.None, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
			{
				hsEngine.itemList.Clear();
				hsEngine.SaveHistory();
				histScreen2.ClearList();
				FillList();
				histScreen2.ShowHistory();
				histScreen2.pn.Invalidate();
			}
		}

		/// <summary>
		/// Opens a TextField filled with the current name; only OK changes anything.
		/// </summary>
		private void menuItem4_Click(object sender, System.EventArgs e)
		{
			try
			{
				int si = histScreen2.GetSelectedItemIndex();
				HistoryItem hI = (HistoryItem) (hsEngine.itemList[si]);

				TextField tf = new TextField(TXT.EDIT_NAME, hI.name);
				DialogResult res = tf.ShowDialog();

				if (res == DialogResult.OK)
				{
					// The new name is stored exactly as typed; FillList cleans it only for
					// display.
					hI.name = tf.GetValue();

					// HistoryItem is a struct, so hI is a copy. It is written back at the same
					// index to keep the order.
					hsEngine.itemList.RemoveAt(si);
					hsEngine.itemList.Insert(si, hI);
					hsEngine.SaveHistory();
					FillList();
				}
				tf.Dispose();
			}
			catch (Exception ex) {}
		}
		#endregion
		
		/// <summary>
		/// Ends the dialog with Yes and the selected index in selectedItem; the caller does the
		/// execution itself.
		/// </summary>
		private void menuItem7_Click(object sender, System.EventArgs e)
		{
			// With no entries there is nothing to execute.
			if (hsEngine.itemList.Count == 0)
				return;

			try
			{
				selectedItem = histScreen2.GetSelectedItemIndex();
				this.DialogResult = DialogResult.Yes;
				// The tab strip is reset before the dialog ends, so the caller finds it in its
				// default state.
				STabControl.SetDefault(); 
				this.Close();
				
			}
			catch (Exception ex){}
		}

        /// <summary>
        /// On screen index 0 control returns to the main form with the camera off. On other screens
        /// only a Cancel result turns the camera off.
        /// </summary>
        private void History_Closed(object sender, System.EventArgs e)
        {
			// E.g. at index 2 with a Yes result nothing changes here, and the caller handles the
			// execution.
			if(STabControl.GetCurrentScreenInd() == 0)
			{
				m_uicontr.m_AppState = TAppState.TCameraOff;
				// The main form's focus handler is called directly to refresh it before the form
				// is shown again.
				m_uicontr.Form1_GotFocus(null, null);
				m_uicontr.m_form.Show();
			}else
			{
				if(this.DialogResult == DialogResult.Cancel)
				{
					m_uicontr.m_AppState = TAppState.TCameraOff;
				}
			}
        }
		
		/// <summary>
		/// When focus returns, the tab strip is moved toward this screen's tab: the favourites
		/// screen moves from 0 or 2 toward 1, the history screen moves away from 0 and 1.
		/// </summary>
		private void History_GotFocus(object sender, System.EventArgs e)
		{
			// On the favourites screen, index 1 sends no key; on the history screen, index 2 sends
			// none.
			if(favorites)
			{	
				if(STabControl.GetCurrentScreenInd() == 0)
					STabControl.keyRight();
				else if(STabControl.GetCurrentScreenInd() == 2)
					STabControl.keyLeft();

			}else
			{	
				if(STabControl.GetCurrentScreenInd() == 1)
					STabControl.keyRight();
				else if(STabControl.GetCurrentScreenInd() == 0)
					STabControl.keyLeft();
			}
		}

        /// <summary>
        /// The panel always fills the form.
        /// </summary>
        private void History_Resize(object sender, System.EventArgs e)
        {
			histScreen2.Width =  this.Width;
			histScreen2.Height = this.Height;
        }
		#endregion

	}
}
