using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace LorsaNo
{
    public class SplashScreen : Form
    {
        public LorsaNo.Controls.NPictureBox pbox = null;
        private System.Windows.Forms.Timer timer1;
        private MainMenu mainMenu1;
        private TSType sType = TSType.TUnknow;
        string versionNum = "";

        /// <summary>
        /// Splash screen
        /// Just draw an image with some text
        /// </summary>
        /// <param name="ttype">The type of splash screen</param>
        /// <param name="versionNum">The version number to displayed</param>
        public SplashScreen(TSType ttype,string versionNum)
        {
            InitializeComponent();
            sType = ttype;
            this.versionNum = versionNum;
        }
        #region Dispose
        protected override void Dispose(bool disposing)
        {

            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.pbox = new LorsaNo.Controls.NPictureBox();
            this.timer1 = new System.Windows.Forms.Timer();
            // 
            // pbox
            // 
            this.pbox.Location = new System.Drawing.Point(6, 6);
            this.pbox.Size = new System.Drawing.Size(169, 173);
            this.pbox.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            // 
            // SplashScreen
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(27)))), ((int)(((byte)(140)))), ((int)(((byte)(209)))));
            this.ClientSize = new System.Drawing.Size(176, 180);
            this.ControlBox = false;
            this.Controls.Add(this.pbox);
            this.Menu = this.mainMenu1;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Activated += new System.EventHandler(this.SplashScreen_Activated);
            this.Load += new System.EventHandler(this.SplashScreen_Load);

        }
        #endregion

        private void pictureBox1_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Everything is sized and positioned here rather than in the constructor, because the form
        /// is maximized and its final Width and Height are only known once it loads.
        /// </summary>
        private void SplashScreen_Load(object sender, EventArgs e)
        {

            pbox.text = TXT.VERSION + " " + this.versionNum;

            pbox.copyright = LorsaNo.Properties.Resources.copyright;

            pbox.supportEmail = LorsaNo.Properties.Resources.support;
            pbox.Top = 0;
            pbox.Left = 0;
            pbox.Width = this.Width;
            pbox.Height = this.Height;
            if (sType == TSType.TSplash)
            {
                pbox.copyright = "";
                pbox.supportEmail = "";
            }

            // The about screen gets a menu with a single Cancel item, since it has no timer to
            // close it.
            if (sType == TSType.TAbout)
            {
                this.Text = "ScanLife";
                MainMenu m1 = new MainMenu();
                MenuItem mI = new MenuItem();
                m1.MenuItems.Add(mI);
                this.Menu = m1;
                mI.Text = TXT.CANCEL;
                mI.Click += new EventHandler(this.mItem_Click);
            }

            // 240 x 268
            if (this.Width == 240)
            {
                pbox.x = 144;
                pbox.y = 187;
            }
            // 240 x 268
            if (this.Width == 240 && this.Height == 268)
            {
                pbox.x = 144;
                pbox.y = 187;
            }

            // 240 x 348
            if (this.Width == 240 && this.Height == 348)
            {
                pbox.x = 144;
                pbox.y = 307;
            }

            // 240 x 188
            if (this.Width == 240 && this.Height == 188)
            {
                pbox.x = 144;
                pbox.y = 128;
            }

            // 320 x 400
            if (this.Width == 320)
            {
                pbox.x = 144;
                pbox.y = 138;
                pbox.Left = 0;
                pbox.Top = 0;
                pbox.SizeMode = PictureBoxSizeMode.StretchImage; 
            }

        }

        /// <summary>
        /// Activated can fire more than once, for example after focus returns. Each time it adds
        /// another Tick handler, so the handler list grows, although the first tick disables the
        /// timer.
        /// </summary>
        private void SplashScreen_Activated(object sender, EventArgs e)
        {
            if (sType == TSType.TSplash)
            {
                this.timer1.Tick += new EventHandler(timer1_Tick);
                this.timer1.Enabled = true;
            }
        }

        void mItem_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// A normal splash closes itself after a single one-second tick (Interval 1000). The timer
        /// is disabled first so that it never fires again.
        /// </summary>
        void timer1_Tick(object sender, EventArgs e)
        {
            this.timer1.Enabled = false;
            this.Close();
        }


    }
}
