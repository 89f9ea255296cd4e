/*
 * Shows a two-column list of label and value rows filled through AddItem, with one menu item that
 * closes the form. The constructor stretches the list over the form, and the handlers keep
 * keyboard focus on the list and select its first row whenever the form activates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsMobile.PocketOutlook;
using Microsoft.WindowsMobile.Status;
using LorsaNo.Controls;
using Microsoft.WindowsCE.Forms;
using LorsaNo;


namespace LorsaNo.UI.DataForms
{
	public class DataForm : Form
	{
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.ColumnHeader desc;
		private System.Windows.Forms.ColumnHeader uData;
		private System.Windows.Forms.MainMenu mainMenu1;
		
		public DataForm()
		{
            InitializeComponent();
			
			listView1.Width =  this.Width;
			listView1.Height = this.Height;
			desc.TextAlign = HorizontalAlignment.Right;
			desc.Width = 80;
            // The label column is fixed at 80 pixels and right-aligned; the value column takes the
            // rest minus 3, so a 240-pixel-wide form gives 157.
            uData.Width = this.Width - desc.Width - 3;
			listView1.Top = 0;
			listView1.Left = 0;
			this.Activated += new System.EventHandler(this.DataForm_Activated);
			this.listView1.LostFocus += new System.EventHandler(this.listView1_LostFocus);
		}
		
		private void listView1_LostFocus(object sender, System.EventArgs e)
		{
			// Pulls focus straight back so key input always goes to the list.
			this.listView1.Focus();
		}

		private void DataForm_Activated(object sender, System.EventArgs e)
		{
			// At least one row must be added before the form is shown, since Items[0] is read with
			// no count check.
			listView1.Items[0].Selected = true;
			listView1.Items[0].Focused = true;
			this.listView1.Focus();
		}

		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		public void AddItem(string desc, string value)
		{
			System.Windows.Forms.ListViewItem lViewItem;
			lViewItem = new System.Windows.Forms.ListViewItem(new string[] {desc, value} );
			this.listView1.Items.Add(lViewItem);
		}
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.listView1 = new System.Windows.Forms.ListView();
			this.desc = new System.Windows.Forms.ColumnHeader();
			this.uData = new System.Windows.Forms.ColumnHeader();
			this.menuItem1 = new System.Windows.Forms.MenuItem();

			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.listView1.Columns.Add(this.desc);
			this.listView1.Columns.Add(this.uData);
			this.listView1.FullRowSelect = true;
			this.listView1.Location = new System.Drawing.Point(20, 26);
			this.listView1.Size = new System.Drawing.Size(137, 136);
			this.listView1.View = System.Windows.Forms.View.Details;
			this.desc.Text = "";
			this.desc.Width = 60;
			this.uData.Text = "";
			this.uData.Width = 60;
			this.menuItem1.Text = TXT.CANCEL;
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			this.ClientSize = new System.Drawing.Size(176, 180);
			this.Controls.Add(this.listView1);
			this.Menu = this.mainMenu1;
			this.Text = TXT.DATA_FORM;
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			Close();
		}
	}
}
