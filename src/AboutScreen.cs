namespace LorsaNo {
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using LorsaNo.Controls;

    public class AboutScreen : System.Windows.Forms.Form{
    	private System.Windows.Forms.MainMenu mainMenu1;
    	private Font font = new Font( "Tahoma", 10, FontStyle.Bold );
    	private System.Windows.Forms.MenuItem menuOK;
    	private String build;
    	private String version;
    	private String copyright;
    	private String support;
    	private TPanel bPanel;

        	public AboutScreen() {
	    	//
	    	// Required for Windows Form Designer support
	    	//
	    	InitializeComponent();
            // Init must run after InitializeComponent, because it adds its OK item to mainMenu1,
            // which InitializeComponent creates.
            Init();
        	}

        	/// <summary>
        	/// Clean up any resources being used.
        	/// </summary>
        	protected override void Dispose( bool disposing ) {
            		base.Dispose( disposing );
        	}

        	#region Windows Form Designer generated code
        	/// <summary>
        	/// Required method for Designer support - do not modify
        	/// the contents of this method with the code editor.
        	/// </summary>
        	private void InitializeComponent(){
            		this.mainMenu1 = new System.Windows.Forms.MainMenu();
            		this.ClientSize = new System.Drawing.Size(240, 294);
            		this.ControlBox=false;
            		this.Location = new System.Drawing.Point(0, 0);
            		this.Menu = this.mainMenu1;
            		this.Text=LorsaNo.Properties.Resources.appName;
            		this.WindowState = System.Windows.Forms.FormWindowState.Maximized;

            		this.Resize += new EventHandler(AboutScreen_Resize);
        	}
        	#endregion
        	public void Init(){
			bPanel=new TPanel();
			bPanel.Top=0;
			bPanel.Left=0;
			bPanel.Width=this.Width;
			bPanel.Height=this.Height;
			this.Controls.Add(bPanel);
		menuOK = new System.Windows.Forms.MenuItem();
		mainMenu1.MenuItems.Add( menuOK );
		menuOK.Text=TXT.OK;
		menuOK.Click += new EventHandler( menuOK_Click );
		build=LorsaNo.Properties.Resources.build;
		version=LorsaNo.Properties.Resources.version;
		copyright=LorsaNo.Properties.Resources.copyright;
		support=LorsaNo.Properties.Resources.support;
		TSImage pic = new TSImage();
		pic.align=ContentAlignment.MiddleCenter;
		// The picture is read from the about.bmp file under the application path. Its drawn size
		// is set to the bitmap's own size, so TSImage draws it unstretched.
		Bitmap bpic=new Bitmap(MainForm1.APP_PATH+"bmp/about.bmp");
		pic.SetImage(bpic);
		pic.SetDimension(bpic.Width, bpic.Height);
		TSLabel lbl = new TSLabel("Version "+version);
		lbl.align=ContentAlignment.MiddleCenter;
		TSLabel lbl2 = new TSLabel(copyright);
		lbl2.align=ContentAlignment.MiddleCenter;
		TSLabel lbl3 = new TSLabel(support);
		lbl3.align=ContentAlignment.MiddleCenter;
		TSLabel lbl4 = new TSLabel("Build "+build);
		lbl4.align=ContentAlignment.MiddleCenter;
		
		// Elements are laid out in the order they are added, so this sequence is the on-screen
		// order. The three breaks leave extra space below the picture.
		bPanel.AddControl(pic);
		bPanel.AddControl(new TBreak());
		bPanel.AddControl(new TBreak());
		bPanel.AddControl(new TBreak());
		bPanel.AddControl(lbl);
		bPanel.AddControl(new TBreak());
		bPanel.AddControl(lbl2);
		bPanel.AddControl(new TBreak());
		bPanel.AddControl(lbl3);
		bPanel.AddControl(new TBreak());
		bPanel.AddControl(lbl4);
		bPanel.AddControl(new TBreak());
        	}

        private void menuOK_Click(object sender, System.EventArgs e)
        {
             this.Close();
        }
        private void AboutScreen_Resize(object sender, System.EventArgs e)
        {
		bPanel.Width=this.Width;
		bPanel.Top=0;
		bPanel.Height=this.Height;
        }
   }
}
