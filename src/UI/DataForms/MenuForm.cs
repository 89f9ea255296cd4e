/*
 * Shows a list of options in a form and reports the user's choice through DialogResult and
 * GetSelectedItem. Callers add entries with AddItem: each entry is stored as an OptionsItem in
 * lItems and redrawn by ReloadItems, and SetMode can relabel the select command. The placeholder
 * rows built in InitializeComponent are shown only until the first AddItem, because its reload
 * clears the list. When the form is activated, the first row is selected and focused, and focus is
 * pulled back to the list whenever it leaves.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

namespace LorsaNo.UI.DataForms
{
	public class MenuForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MenuItem menuItem1;		
		private System.Windows.Forms.ListView listView1;
		
		private System.Windows.Forms.ColumnHeader titleCM;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem2;
		private string iTitle="";
				
		private ArrayList lItems = new ArrayList();
		public MenuForm(string title)
		{			
			iTitle = title;
			InitializeComponent();
			titleCM.Text = title;
			SetControls();		
			this.Activated += new EventHandler(MenuForm_Activated);
			listView1.LostFocus +=new EventHandler(listView1_LostFocus);
			this.ControlBox = false;
			this.MinimizeBox = false;

		}

		private void listView1_LostFocus(object sender, EventArgs e)
		{
			listView1.Focus();
		}

		private void MenuForm_Activated(object sender, EventArgs e)
		{
			listView1.Items[0].Selected =true;
			listView1.Items[0].Focused = true;
			listView1.Focus();
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.listView1 = new System.Windows.Forms.ListView();
			this.titleCM = new System.Windows.Forms.ColumnHeader();
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			this.menuItem1.Text = TXT.SELECT;
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			this.menuItem2.Text = TXT.CANCEL;
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// listView1
			// 
			this.listView1.Columns.Add(this.titleCM);
			
			this.listView1.Font = new System.Drawing.Font("Segoe Condensed", 12F, System.Drawing.FontStyle.Bold);
			this.listView1.FullRowSelect = true;
			System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem();
			System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem();
			System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem();
			System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem();
			System.Windows.Forms.ListViewItem listViewItem5 = new System.Windows.Forms.ListViewItem();
			System.Windows.Forms.ListViewItem listViewItem6 = new System.Windows.Forms.ListViewItem();
			System.Windows.Forms.ListViewItem listViewItem7 = new System.Windows.Forms.ListViewItem();
			System.Windows.Forms.ListViewItem listViewItem8 = new System.Windows.Forms.ListViewItem();
			listViewItem1.Text = "11112";
			listViewItem2.Text = "22223";
			listViewItem3.Text = "3";
			listViewItem4.Text = "4";
			listViewItem5.Text = "5";
			listViewItem6.Text = "6";
			listViewItem7.Text = "7";
			listViewItem8.Text = "8";
			this.listView1.Items.Add(listViewItem1);
			this.listView1.Items.Add(listViewItem2);
			this.listView1.Items.Add(listViewItem3);
			this.listView1.Items.Add(listViewItem4);
			this.listView1.Items.Add(listViewItem5);
			this.listView1.Items.Add(listViewItem6);
			this.listView1.Items.Add(listViewItem7);
			this.listView1.Items.Add(listViewItem8);
			this.listView1.Location = new System.Drawing.Point(12, 16);
			this.listView1.Size = new System.Drawing.Size(147, 145);
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// titleCM
			// 
			this.titleCM.Text = "Title";
			this.titleCM.Width = 104;
			// 
			// MenuForm
			// 
			this.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.ClientSize = new System.Drawing.Size(176, 180);
			this.Controls.Add(this.listView1);
			this.Menu = this.mainMenu1;
			this.Text = TXT.MENU_FORM;	
			this.MouseDown +=new MouseEventHandler(MenuForm_MouseDown);
		}
		/// <summary>
		/// Lays the list out by form height. At 240 or less it fills the lower two thirds, e.g.
		/// Height 240 gives Top 80 and Height 160. Taller forms use the lower half, e.g. Height 320
		/// gives Top 160 and Height 160.
		/// </summary>
		public void SetControls()
		{
			if(Height<=240)
			{
				listView1.Width = Width - 4;
				listView1.Height = Height*2/3;
				listView1.Top = Height/3;
			}
			else
			{
				listView1.Width = Width - 4;
				listView1.Height = Height/2;
				listView1.Top = Height/2;
			}
			listView1.Left = 2;
			titleCM.Width = listView1.Width-3;
			listView1.ItemActivate += new EventHandler(listView1_ItemActivate);
		}	

		private void listView1_ItemActivate(object sender, EventArgs e)
		{
		
		}
		public void AddItem(string str, string action, TActionType tType)
		{
			OptionsItem item;
			item = new OptionsItem();
			item.aType = tType;
			item.item = str;
			item.action = action;
			lItems.Add(item);
			ReloadItems();
		}
		public void SetMode(TMenuMode tMode)
		{
			if(tMode == TMenuMode.TOptionMenuSMS)
			{
				menuItem1.Text = TXT.SEND_SMS;
			}
			if(tMode == TMenuMode.TOptionMenuWeb)
			{
				menuItem1.Text = TXT.EXECUTE;
			}
		}
		/// <summary>
		/// Rebuilds the rows from lItems in the same order, so each row's index equals its item's
		/// index in lItems, which GetSelectedItem relies on. NUL characters are trimmed from both
		/// ends of every text, and the prefix added depends on the action type.
		/// </summary>
		private void ReloadItems()
		{			
			listView1.Items.Clear();
			foreach(OptionsItem item in lItems)
			{
				System.Windows.Forms.ListViewItem itemL = new ListViewItem();				
				switch(item.aType)
				{
				case TActionType.TDIAL:  
					itemL.Text = TXT.DIAL_QM + item.item.Trim('\0');
					break;
				case TActionType.TSMS:
					itemL.Text = TXT.SEND_SMS +" " + item.item.Trim('\0');
					break;	
				case TActionType.TWEB:
					itemL.Text = "URL: " +item.item.Trim('\0');
					break;	
				case TActionType.TUNKNOWN:
					itemL.Text = item.item.Trim('\0');
					break;	

				}
				listView1.Items.Add(itemL);
			}
		}
		public OptionsItem GetSelectedItem()
		{
			int i = listView1.FocusedItem.Index;
			return (OptionsItem)lItems[i];
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;	
			Close();
		}

		private void MenuForm_MouseDown(object sender, MouseEventArgs e)
		{
			
			
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;	
			Close();
		}

	}
}
