/*
 * Connecting is a busy panel: a centered text label above a picture strip that cycles through six
 * 144x16 frames loaded from MainForm1's resources. Start creates a 100 ms timer that moves to the
 * next frame while the panel is visible, and Stop disables and disposes that timer. Both label and
 * strip stay hidden until the first OnPaint positions them and shows them. Setting new text hides
 * the label again until the next paint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace LorsaNo.UI.DataForms
{
	public class Connecting:  Control
	{
		
		Label label1 = new Label();
		Timer timer1 = null;
		int tick = 0;
		string strInfo = "";
		
		PictureBox pb = new PictureBox();
		Graphics gr = null;
		int current = 0;
		ImageList imageList1 = null;
		
		
		public Connecting(String str)
			: base()
		{
			InitImages();
			
			
			// Alpha is forced to 255 because the single-int FromArgb reads 0xADE1F4 as ARGB with
			// alpha 0.
			this.BackColor = Color.FromArgb(255, Color.FromArgb(0xADE1F4));
			Controls.Add(label1);
			
			
			// Only a starting width: Connecting_Resize later sets the strip to the panel width
			// minus 20.
			pb.Width = this.Width - 0;
			pb.Height = 16; 
			
			// Relies on InitImages having run first; imageList1 is null until then.
			pb.Image = imageList1.Images[current];
			pb.SizeMode = PictureBoxSizeMode.StretchImage;
			pb.Visible = false;
			pb.Top = 39;
			pb.Left = 10;
			this.Controls.Add(pb);
			label1.Visible = false;
			label1.Left = 10;
			strInfo = str;
			label1.Text = this.strInfo;
			
			this.Resize += new EventHandler(Connecting_Resize);
			
			this.Paint += new PaintEventHandler(Connecting_Paint);
			
			Connecting_Paint(null, null);
			
			label1.TextChanged += new EventHandler(label1_TextChanged);
		}
		
		void InitImages()
		{
			// Frames are loaded in order from resource entries "resource" through "resource5";
			// frame 0 is the one shown first.
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm1));
			imageList1 = new ImageList();
			this.imageList1.ImageSize = new System.Drawing.Size( 144, 16 );
			this.imageList1.Images.Clear();
			this.imageList1.Images.Add( ((System.Drawing.Image)(resources.GetObject("resource"))) );
			this.imageList1.Images.Add( ((System.Drawing.Image)(resources.GetObject("resource1"))) );
			this.imageList1.Images.Add( ((System.Drawing.Image)(resources.GetObject("resource2"))) );
			this.imageList1.Images.Add( ((System.Drawing.Image)(resources.GetObject("resource3"))) );
			this.imageList1.Images.Add( ((System.Drawing.Image)(resources.GetObject("resource4"))) );
			this.imageList1.Images.Add( ((System.Drawing.Image)(resources.GetObject("resource5"))) );
			
		}
		
		public void Start()
		{
			timer1 = null;
			// Each call makes a new timer; at 100 ms per tick, one pass through the six frames
			// takes 600 ms.
			timer1 = new Timer();
			timer1.Interval = 100;			
			timer1.Tick += new EventHandler(timer1_Tick);
			timer1.Enabled = true;
			
			
			
		}
		
		public void Stop()
		{
			if(timer1 != null)
			{
				timer1.Enabled = false;
				timer1.Dispose();
			}
			
		}
		
		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
			if(this.timer1 != null)
				timer1.Dispose();
			
			if(this.pb != null)
				this.pb.Dispose();
			
			if(this.label1 != null )
				this.label1.Dispose();
			
			if (gr != null)
				gr.Dispose();			
		}
		
		/// <summary>
		/// Any text change, including one from SetString, hides the label until OnPaint shows it
		/// again.
		/// </summary>
		void label1_TextChanged(object sender, EventArgs e)
		{
			this.label1.Visible = false;
		}
		
		void Connecting_Resize(object sender, EventArgs e)
		{
			this.pb.Width = this.Width - 20;
		}
		
		void LabelPP(object o, EventArgs e)
		{
		
		}
		
		protected override void OnGotFocus(EventArgs e)
		{			
			
			base.OnGotFocus (e);
		}

		protected override void OnLostFocus(EventArgs e)
		{		
			base.OnLostFocus (e);
		}

		/// <summary>
		/// Skips hidden panels so the frame stays put; wraps the index, e.g. 5 becomes 6, which
		/// exceeds the last index 5, so it resets to 0.
		/// </summary>
		void timer1_Tick(object sender, EventArgs e)
		{
			if (!this.Visible) return;
			current ++;
			if (current > imageList1.Images.Count-1) current = 0;
			
			pb.Image.Dispose();
			pb.Image = null;
			
			pb.Image = imageList1.Images[current];	
		}
		
		public void SetString(String str)
		{
			strInfo = str;
			label1.Text = strInfo;
		}
		
		
		protected override void  OnResize(EventArgs e)
		{
			base.OnResize (e);
			
			if (gr != null)
				gr.Dispose();
			// A new Graphics is made so it matches the new size, once the window exists: under
			// Mono a window made before the panel joins its form stays outside the form.
			if (IsHandleCreated)
				gr = base.CreateGraphics();			
		}

		
		
		
		/// <summary>
		/// Centers the label on the measured text: with width 240 and text width 100, Left is 70
		/// and Width is 240 - 70 - 5 = 165. The strip goes 4 px below the label, and both are made
		/// visible only here.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (gr != null)
				gr.Dispose();
			gr = base.CreateGraphics();
			
			
			SizeF strSize = gr.MeasureString(strInfo, label1.Font);			
			label1.Left = (int)(this.Width - strSize.Width ) / 2;
			
			label1.Top = (this.Height - label1.Height ) / 2;
			
			label1.Width = this.Width - label1.Left - 5;
			
			
			pb.Top = label1.Top + label1.Height + 4;

			
			
			
			
			Pen pen1 = new Pen( Color.Black );
			
			base.OnPaint (e);

			pb.Visible = true;
			label1.Visible = true;
			
			pen1.Dispose();
		}

		private void Connecting_Paint(object sender, PaintEventArgs e)
		{
		}		
	}
}
