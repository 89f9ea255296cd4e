/*
 * Draws one list row: a 32x32 stretched icon box on the left, a separator line, and two labels for
 * a title and a date text. SetActive switches the row between a highlighted look, with white bold
 * text on a colored background, and a normal look, with black regular text. The separator is
 * painted only while the row is inactive.
 */
namespace LorsaNo {
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using System.Windows.Forms;
    using LorsaNo;

    public class Item : System.Windows.Forms.Control{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1=new Label();
		private System.Windows.Forms.Label label2=new Label();
		private System.Windows.Forms.PictureBox pb=new PictureBox();
		public int id=-1;
		private Bitmap icon=null;
        private bool active=false;

        	public Item() {
            		InitializeComponent();
	    	// ItemList stacks rows by this 48-pixel height.
	    	this.Height=48;
	    	pb.Width=32;
	    	pb.Height=32;
	    	pb.Top=11;
	    	pb.Left=9;
	    	pb.BackColor=Color.Gray;
	    	pb.SizeMode=PictureBoxSizeMode.StretchImage;
	    	this.Controls.Add(pb);
	    	label1.Top=11;
	    	label1.Left=57;
	    	// Label widths run from x 57 to the row's right edge. Item_Resize recomputes them
	    	// whenever the row width changes.
	    	label1.Width=this.Width-label1.Left;
	    	label2.Top=29;
	    	label2.Left=57;
	    	label2.Width=this.Width-label2.Left;
	    	this.Controls.Add(label1);
	    	this.Controls.Add(label2);
	    	this.Resize+=new EventHandler(Item_Resize);
        	}

	private void Item_Resize(object sender, EventArgs e){
		label1.Width=this.Width-label1.Left;
	    	label2.Width=this.Width-label2.Left;
	}

        	/// <summary>
        	/// Clean up any resources being used.
        	/// </summary>
        	protected override void Dispose( bool disposing ) {
	    		if( disposing ){
				if(components != null){
					components.Dispose();
				}
	    		}
	    		base.Dispose( disposing );
        	}

        	#region Windows Form Designer generated code
        	/// <summary>
        	/// Required method for Designer support - do not modify
        	/// the contents of this method with the code editor.
        	/// </summary>
        	private void InitializeComponent(){
			this.components = new System.ComponentModel.Container();
        	}
        	#endregion
		public void SetLabelText(String text){
			this.label1.Text=text;
		}

		public void SetDateText(String text){
			this.label2.Text=text;
		}
		public void SetIcon(Image bmp){
			this.pb.Image=bmp;
		}

        	protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
		{
		base.OnPaint(pe);
		if (!active){
			// The line at x 49 separates the icon column from the labels.
			Graphics g=this.CreateGraphics();
			Pen p=new Pen(Color.Gray);
			g.DrawLine(p, 49, 0, 49, this.Height);
			p.Dispose();
			g.Dispose();
		}
		}
		/// <summary>
		/// ItemList uses this width to shorten titles before setting them.
		/// </summary>
		public int getLabelWidth(){
			return label1.Width;
		}
		public void SetActive(bool active){
            		this.active=active;
            		if (active){
				label1.ForeColor=Color.White;
				label2.ForeColor=Color.White;
				this.BackColor=Color.FromArgb(255, 180, 83);
				// Each of these assignments also sets the row's own Font to the new font.
				label1.Font=this.Font=new Font("Tahoma", 9, FontStyle.Bold);
				label2.Font=this.Font=new Font("Tahoma", 9, FontStyle.Bold);
            		}else{
				label1.ForeColor=Color.Black;
				label2.ForeColor=Color.Black;
				this.BackColor=SystemColors.InactiveCaptionText;
				label1.Font=this.Font=new Font("Tahoma", 9, FontStyle.Regular);
				label2.Font=this.Font=new Font("Tahoma", 9, FontStyle.Regular);
			}
		}
	}
}
