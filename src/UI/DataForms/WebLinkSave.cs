/*
 * Shows a URL in an editable box on the lower half of the form and returns the edited text through
 * GetNewURL when the user chooses to open it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorsaNo.UI.DataForms
{
	public class WebLinkSave : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.MainMenu mainMenu1;
		private string url ="";

		public WebLinkSave(string url)
		{		
			InitializeComponent();
			// The argument only fills the text box. The url field stays empty until the open
			// command copies the box into it, so GetNewURL returns an empty string after Cancel.
			this.textBox1.Text = url;
			this.panel1.Width = this.Width;
			this.panel1.Height = this.Height/2;
			this.panel1.Top = this.Height/2;
			this.panel1.Left = 0;
			this.textBox1.Left = 3;
			this.textBox1.Width = this.Width - 6;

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
			this.panel1 = new System.Windows.Forms.Panel();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			this.menuItem1.Text = TXT.OPENT_LINK;
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			this.menuItem2.Text = TXT.CANCEL;
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.panel1.Controls.Add(this.textBox1);
			this.panel1.Location = new System.Drawing.Point(4, 102);
			this.panel1.Size = new System.Drawing.Size(171, 77);
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(8, 35);
			this.textBox1.Size = new System.Drawing.Size(151, 24);
			this.textBox1.Text = "textBox1";
			// 
			// WebLinkSave
			// 
			this.ClientSize = new System.Drawing.Size(176, 180);
			this.Controls.Add(this.panel1);
			this.Menu = this.mainMenu1;
			this.Text = "";

		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;	
			Close();
		}
		public string GetNewURL()
		{
			return url;
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			url = textBox1.Text;
			DialogResult = DialogResult.OK;	
			Close();
		}
	}
}
