/*
 * Lets the user edit one text value under a caption and hands it back through GetValue after the
 * form closes. OK and Cancel only set DialogResult and close, so the caller decides whether to
 * read the value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorsaNo.UI.DataForms
{
	public class TextField : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.MainMenu mainMenu1;

		public TextField(string label, string value)
		{
			Activated +=new EventHandler(TextField_Activated);
			this.InitializeComponent();
			this.label1.Text = label;
			this.textBox1.Text = value;
			menuItem1.Text = TXT.CANCEL;
			menuItem2.Text = TXT.OK;
			this.Text = "ScanLife";

		}

		private void TextField_Activated(object sender, EventArgs e)
		{
			textBox1.Invalidate();
			textBox1.Update();
		}
		/// <summary>
		/// Runs at load so the box can be stretched to the form width minus a 10-pixel margin on
		/// each side. Selecting all lets the first keystroke replace the initial value.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			textBox1.Left = 10;
			textBox1.Width = this.Width - 20;
			textBox1.Focus();
			textBox1.SelectAll();
			textBox1.Invalidate();
		}
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		public string GetValue()
		{
			return textBox1.Text;
		}
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			this.menuItem1.Text = "";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			this.menuItem2.Text = "";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(6, 37);
			this.textBox1.Size = new System.Drawing.Size(157, 21);
			this.textBox1.Text = "textBox1";
			// 
			// label1
			// 
			
			this.label1.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Regular);
			this.label1.Location = new System.Drawing.Point(7, 15);
			this.label1.Size = new System.Drawing.Size(156, 13);
			this.label1.Text = "label1";
			// 
			// TextField
			// 
			this.BackColor = System.Drawing.SystemColors.InactiveBorder;
			this.ClientSize = new System.Drawing.Size(176, 180);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label1);
			this.Menu = this.mainMenu1;
			this.Text = "";

		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;	
			Close();
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;	
			Close();
		}
	}
}
