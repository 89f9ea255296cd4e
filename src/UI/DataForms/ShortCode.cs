/*
 * Collects a numeric code of six or seven digits and returns it through GetCode once the form
 * closes with DialogResult.OK. The constructor places a tab strip at the top, a coloured panel
 * holding the text box at the bottom, and an image centred between them. On every text change,
 * non-digits are stripped and the OK command is enabled only from six digits on. The left command
 * clears typed text, or closes with Abort when the box is empty. When the soft input panel opens
 * or closes, the layout is recomputed against the visible desktop height so the text box stays
 * above it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using LorsaNo.Controls;
namespace LorsaNo.UI.DataForms
{
	public class ShortCode : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MainMenu mainMenu1;
		private TextBox tb = new TextBox();
		private PictureBox pb = null;
		private Panel pn = null;
		private Bitmap image = new Bitmap(MainForm1.APP_PATH + "bmp/manual.jpg");
		private STabControl tabsPanel=null;
		private Microsoft.WindowsCE.Forms.InputPanel inp = null;
		private int currentHeight = 0;
		public ShortCode(string title)
		{
			InitializeComponent();
			this.Activated +=new EventHandler(ShortCode_Activated);
			currentHeight = this.Width;
			// Creating the input panel can throw; inp then stays null, and every later use checks
			// for that.
			try
			{
				inp = new InputPanel();
				inp.EnabledChanged +=new EventHandler(inp_EnabledChanged);
			}
			catch(Exception)
			{

			}
			this.Resize +=new EventHandler(ShortCode_Resize);
			this.KeyDown +=new KeyEventHandler(ShortCode_KeyDown);
			tabsPanel = new STabControl(MainForm1.screensTitles);
			tabsPanel.Top = 0;
			tabsPanel.Left = 0;
			tabsPanel.Width = Width;
			tabsPanel.Height = 25;
			Controls.Add(tabsPanel);
			this.ControlBox= false;
			this.MinimizeBox = false;
			pn = new Panel();
			pn.Width = this.Width;
			pn.Height = tb.Height*2;
			pn.BackColor = Color.FromArgb(255, Color.FromArgb(11329779));
			pn.Top = this.Height - pn.Height;
			Controls.Add(pn);
			pb = new PictureBox();
			pb.Image = image;
			pb.Width = image.Width;
			pb.Height = image.Height;
			pb.Left = (this.Width - image.Width)/2;
			// Centres the picture vertically in the gap between the main form's tab strip and the
			// panel: its top is the strip height plus half of the space left after the picture's
			// own height.
			pb.Top = ((STabControl)MainForm1.tabsPanel).Height + (pn.Top - ((STabControl)MainForm1.tabsPanel).Height-pb.Height)/2;
			Controls.Add(pb);
			tb.Width = pb.Width;
			tb.Left = (this.Width - tb.Width)/2;
			tb.Top = tb.Height/2;
			pn.Controls.Add(tb);
			tb.MaxLength = 7;
			// The prompt is set before the TextChanged handler is attached below, so it is not
			// stripped of non-digit characters during construction.
			tb.Text = TXT.ENTERCODE;
			tb.GotFocus +=new EventHandler(tb_GotFocus);
			tb.LostFocus +=new EventHandler(tb_LostFocus);
			tb.TextChanged +=new EventHandler(textBox1_TextChanged);
			tb.KeyDown +=new KeyEventHandler(tb_KeyDown);
			LorsaNo.UI.DeviceTools.DTools.SetInputMode(tb,LorsaNo.UI.DeviceTools.InputMode.Numbers);
			this.Text = "ScanLife";
			this.menuItem1.Text = TXT.EXIT;
			this.menuItem2.Text = TXT.OK;
			tabsPanel.OnTabClick+=new LorsaNo.Controls.Delegate(tabsPanel_OnTabClick);
			this.Closing+= new System.ComponentModel.CancelEventHandler(ShortCode_Closing);
		}

		private void ShortCode_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if(inp != null)
			{
				inp.Enabled =false;
			}
		}
		private void tabsPanel_OnTabClick(TabsActive owner)
		{
		
		}

		private void tb_KeyDown(object sender, KeyEventArgs e)
		{			
			// Right is forwarded to the form-level close only when the box is empty, so once
			// digits are entered it moves the caret instead.
			if(((TextBox)sender).Text.Equals("") && e.KeyCode == Keys.Right)
			{
				ShortCode_KeyDown(sender, e);
			}
		}

		private void ShortCode_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Left)
			{
				DialogResult = DialogResult.Cancel;	
				Close();
			}
			if(e.KeyCode == Keys.Right)
			{
				DialogResult = DialogResult.Cancel;	
				Close();
			}
		}

		private void ShortCode_Activated(object sender, EventArgs e)
		{
		}

		private void tb_GotFocus(object sender, EventArgs e)
		{
			LorsaNo.UI.DeviceTools.DTools.SetInputMode((Control)sender,LorsaNo.UI.DeviceTools.InputMode.Numbers);	
			if(inp != null)
			{
				inp.Enabled = true;
			}
			// The prompt is cleared on focus gain; digits already typed stay.
			if (tb.Text == TXT.ENTERCODE) tb.Text = "";
		}

		private void tb_LostFocus(object sender, EventArgs e)
		{
			if(inp != null)
			{
				inp.Enabled = false;
			}
		}

		private void inp_EnabledChanged(object sender, EventArgs e)
		{
			if(inp.Enabled)
			{
				// While the input panel is open, its visible desktop height is used directly. When
				// it closes, the tab strip height is subtracted, e.g. 268 minus 25 gives 243, and
				// the panel's bottom edge is placed at that height.
				currentHeight = inp.VisibleDesktop.Height;	
			}
			else
			{
				currentHeight = inp.VisibleDesktop.Height - tabsPanel.Height;
			}

			pn.Width = this.Width;
			pn.Height = tb.Height*2;
			pn.Top = currentHeight - pn.Height;
			pb.Width = image.Width;
			pb.Height = image.Height;
			pb.Left = (this.Width - image.Width)/2;
			pb.Top = tabsPanel.Height + (pn.Top - tabsPanel.Height-pb.Height)/2;			
			tb.Width = pb.Width;
			tb.Left = (this.Width - tb.Width)/2;
			tb.Top = tb.Height/2;
		}

		private void ShortCode_Resize(object sender, EventArgs e)
		{
			
		}
		
		private void textBox1_LostFocus(object sender, EventArgs e)
		{			

		}

		private void textBox1_TextChanged(object sender, EventArgs e)
		{
			LeaveNoDigits();
			if(tb.Text.Length>0)
			{
				menuItem1.Text =  TXT.CANCEL;
				
			}
			else
			{
				menuItem1.Text = TXT.EXIT;
			}
		}
		private void LeaveNoDigits()
		{
			string tmp = "";
			for (int idx = 0; idx < tb.Text.Length; idx++ )
			{
				// Keeps only digit characters and puts the caret after the last one. OK is enabled
				// at six or more digits, and MaxLength caps the input at seven.
				if (char.IsDigit(tb.Text[idx])) tmp += tb.Text[idx];				
			}
			tb.Text = tmp;
			tb.SelectionStart = tb.Text.Length;
			if(tmp.Length>=6)
			{
				menuItem2.Enabled = true;
			}
			else
			{
				menuItem2.Enabled = false;
			}
		}
		protected override void Dispose( bool disposing )
		{
			if(image!=null)
			{
				image.Dispose();
			}
			if(tabsPanel!=null)
			{
				tabsPanel.Dispose();
			}
			base.Dispose(disposing);
			if(inp!=null)
			{
				inp.Dispose();
			}
			if(tabsPanel!=null)
			{
				tabsPanel.Dispose();
			}
			if(image!=null)
			{
				image.Dispose();
			}
		}
		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			this.mainMenu1.MenuItems.Add(this.menuItem2);
			this.menuItem1.Text = "";
			this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
			this.menuItem2.Enabled = false;
			this.menuItem2.Text = "";
			this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			// 
			// ShortCode
			// 
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(176, 180);
			this.ControlBox = false;
			this.Menu = this.mainMenu1;
		}
		
		#endregion
		private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
		{
			
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{ 
			// The left command's label doubles as state: textBox1_TextChanged shows Cancel while
			// text is present. A press then clears the box and hides the input panel instead of
			// closing the form.
			if(this.menuItem1.Text == TXT.CANCEL)
			{
				tb.Text = "";
				if(inp!= null)
				{
					inp.Enabled = false;
				}
			}
			else
			{
				DialogResult = DialogResult.Abort;	
				Close();
			}
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;	
			Close();
		}
		public string GetCode()
		{
			return tb.Text;
		}
	}
}
