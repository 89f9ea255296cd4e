using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LorsaNo.UI;
using LorsaNo.UI.ActionController;
using LorsaNo.Controls;

namespace LorsaNo
{
    /// <summary>
    /// This form hosts both the first-launch licence page and the introduction and help pages.
    /// Pages are built from the tagged text in TXT.LAUNCHSCREENS or TXT.LAUNCHSCREENS1ST. The
    /// result is reported to the caller through DialogResult: OK means finished, Abort means the
    /// licence was declined, Yes means NUMBER, and Retry means the FAQ link was chosen.
    /// </summary>
    public class Screens : Form
    {
        
        private int iAllowedCodes = 0;
        private MenuItem menuRightSoft;
        private MainMenu mainMenu1;
        private MenuItem menuLeftSoft;
        private bool isFirst = false;
        private bool canExit = true;
        private bool agreement = true;
        public MainForm1 ParentForm = null;
        private string pagesText = "";
        public int currentScreen = 0;
        private Parser ps = null;
        private TPanel pn = null;
        private VScrollBar vs = null;
        private bool iHelp = false;
        private UIController m_uicontr = null;
        private bool closed = false;
        /// <summary>Screen
        /// Actually a pseudo -SCREEN - Implemented HTML Parsing
        /// and tags. Two most useful screens List of supported Codes
        /// and Help basically it is just interpreting HTML tags.
        /// </summary>
        /// <param name="help">Determines where the Screen mode. At firstRun mode or Help mode</param>
        /// <param name="codes">Indicate how many codes were supported</param>
        public Screens(bool help,int codes,UIController uicontr)
        {
            iAllowedCodes = codes;
            iHelp = help;
            this.m_uicontr = uicontr;
            pagesText = TXT.LAUNCHSCREENS;
            InitializeComponent();
            // The text is parsed once, in the constructor. Every Next and Back press then reuses
            // the same Screen objects and their control lists.
            this.ps = new Parser(pagesText);
            this.Load += new EventHandler(Screens_Load);
            this.KeyDown += new KeyEventHandler(Screens_KeyDown);
            this.KeyPress += new KeyPressEventHandler(Screens_KeyPress);
            menuRightSoft.Text = TXT.NEXT;
            menuLeftSoft.Text = TXT.BACK;
        }
        /// <summary>Screen
        /// At the very first launch this screen should be shown only once.  
        /// Just Terms of use shown for a while and ask to accept a license agreement 
        /// </summary>
        public Screens(int firstLaunch,UIController uicontr)
        {
            this.m_uicontr = uicontr;
            isFirst = true;
            pagesText = TXT.LAUNCHSCREENS1ST;
            InitializeComponent();
            ps = new Parser(pagesText);
            this.Load += new EventHandler(Screens_Load);
            this.KeyDown += new KeyEventHandler(Screens_KeyDown);
            this.KeyPress += new KeyPressEventHandler(Screens_KeyPress);
            menuRightSoft.Text = TXT.NEXT;
            menuLeftSoft.Text = TXT.BACK;
        }

        /// <summary>
        /// Closing is refused while the licence page is up (canExit is false) until the user either
        /// agrees or disagrees.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!canExit)
            {
                e.Cancel = true;
            }
            base.OnClosing(e);
        }

        /// <summary>
        /// Key events are forwarded to the current panel and marked handled. pn must therefore
        /// exist before any key arrives, which Screens_Load ensures by building a page.
        /// </summary>
        void Screens_KeyPress(object sender, KeyPressEventArgs e)
        {
            pn.Screen_KeyPress(e);
            e.Handled = true;
        }

        void Screens_KeyDown(object sender, KeyEventArgs e)
        {
            pn.Screens_KeyDown(e);
            e.Handled = true;
        }


        void Screens_Load(object sender, EventArgs e)
        {
            if (!isFirst)
            {
                this.ShowScreen(0,iHelp);
            }
            else
            {
                ShowLicense();
            }
        }

        #region Dispose
        protected override void Dispose(bool disposing)
        {
            m_uicontr = null;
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
            this.menuLeftSoft = new System.Windows.Forms.MenuItem();
            this.menuRightSoft = new System.Windows.Forms.MenuItem();

            this.mainMenu1.MenuItems.Add(this.menuLeftSoft);
            this.mainMenu1.MenuItems.Add(this.menuRightSoft);
            // 
            // menuLeftSoft
            // 
            this.menuLeftSoft.Text = "";
            this.menuLeftSoft.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuRightSoft
            // 
            this.menuRightSoft.Text = "";
            this.menuRightSoft.Click += new System.EventHandler(this.menuItem1_Click);

            this.BackColor = System.Drawing.Color.Azure;
            this.ClientSize = new System.Drawing.Size(240, 266);
            this.Menu = this.mainMenu1;
            this.Text = "ScanLife";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Closed += new System.EventHandler(this.Screens_Closed);
            this.Resize += new System.EventHandler(this.Screens_Resize);
            this.ControlBox = false;
        }
        #endregion

        #region First Screen

        /// <summary>
        /// Controls.Clear is called twice. The soft keys are relabelled Agree and Disagree, and
        /// menuItem1_Click and menuItem2_Click use those labels to recognise the licence state.
        /// </summary>
        private void ShowLicense()
        {
            this.Controls.Clear();
            ArrayList arr = new ArrayList();
            menuRightSoft.Text = TXT.AGREE;
            menuLeftSoft.Text = TXT.DISAGREE;
            this.Controls.Clear();

            TitleControl tc = new TitleControl();
            tc.text = TXT.LICENSE_AGREEMENT;
            tc.Width = this.Width;
            tc.Height = tc.bckImg.Height;
            tc.Left = 0;
            tc.Top = 0;
            this.Controls.Add(tc);

            pn = new TPanel();
            pn.Width = this.Width;
            pn.Left = 0;
            pn.Top = tc.Height;
            pn.Height = this.Height - tc.Height;

            TBreak br = new TBreak();

            TSLabel um = new TSLabel(TXT.PLEASE_ACCEPT + " ");
            um.font = new Font("Tahoma", 11, FontStyle.Regular);

            // link to license
            TSLink label2 = new TSLink(TXT.SCANLIFE_EULA);

            label2.font = new Font("Tahoma", 11, FontStyle.Underline);
            
            // The link id "EULA" is matched in pn_onAction, which opens the licence in the
            // browser.
            label2.linkID = "EULA";

            TSLabel um1 = new TSLabel(" " + TXT.BEFORE_ACCESSING);
            um1.font = new Font("Tahoma", 11, FontStyle.Regular);

            arr.Add(br);
            arr.Add(um);
            arr.Add(label2);
            arr.Add(um1);
            pn.AddTControls(arr);
            pn.onAction += new LorsaNo.Controls.Action(pn_onAction);
            this.Controls.Add(pn);
            // The form cannot be closed until Agree or Disagree sets canExit back to true.
            canExit = false;
        }

        #endregion

        #region List of Supported Codes

        /// <summary>
        /// Show Supported Codes in the screen
        /// </summary>
        private void ShowSupported()
        {
            if (pn != null)
            {
                pn.Dispose();
            }
            this.Controls.Clear();

            TitleControl tc = new TitleControl();
            tc.text = TXT.SUPPORTED_CODES;
            tc.Width = this.Width;
            tc.Height = tc.bckImg.Height;
            tc.Left = 0;
            tc.Top = 0;
            this.Controls.Add(tc);

            pn = new TPanel();
            pn.Width = this.Width;
            pn.Left = 0;
            pn.Top = tc.Height;
            pn.Height = this.Height - tc.Height;

            TBreak br = new TBreak();
            THBreak hr = new THBreak();

            ArrayList arr = new ArrayList();

            TSImage im1 = new TSImage();
            // Image files _1.png and _2.png are loaded from APP_PATH. A missing file throws here.
            Bitmap bm1 = new Bitmap(MainForm1.APP_PATH + @"bmp/_1.png");
            im1.width = bm1.Width;
            im1.height = bm1.Height;
            im1.SetImage(bm1);
            TSLabel scode = new TSLabel("EZcode");
            scode.valign = TValign.TMid;

            TSImage im2 = new TSImage();
            Bitmap bm2 = new Bitmap(MainForm1.APP_PATH + @"bmp/_2.png");
            im2.width = bm2.Width;
            // The Datamatrix row takes its height from bm1, so both rows get the EZcode image's
            // height.
            im2.height = bm1.Height;
            im2.SetImage(bm2);
            TSLabel dcode = new TSLabel("Datamatrix");
            dcode.valign = TValign.TMid;

            // iAllowedCodes is treated as a set of values. 4, 6 and 7 include EZcode, and 2, 6 and
            // 7 include Datamatrix. Any other value gives an empty list.
            if (iAllowedCodes == 4 || iAllowedCodes == 6 || iAllowedCodes == 7)
            {
                arr.Add(im1);
                arr.Add(scode);
                arr.Add(hr);
            }
            if (iAllowedCodes == 2 || iAllowedCodes == 6 || iAllowedCodes == 7)
            {
                arr.Add(im2);
                arr.Add(dcode);
                arr.Add(hr);
            }
            pn.AddTControls(arr);
            this.Controls.Add(pn);
            // An empty right soft key label marks the supported-codes page. menuItem1_Click
            // ignores the key in this state, and menuItem2_Click then returns to the current page.
            menuRightSoft.Text = "";
            menuLeftSoft.Text = TXT.BACK;

        }

        #endregion

        #region Paser HTML actions
        /// <summary>
        /// An action is either a page number or a keyword. A numeric string jumps to that page
        /// index. The keywords are handled below, and an unknown string does nothing.
        /// </summary>
        private void pn_onAction(object act)
        {
            if (act == null)
            {
                return;
            }
            int id = -1;
            try
            {
                // A non-numeric action makes int.Parse throw. The exception is swallowed and id
                // stays -1.
                id = int.Parse((string)act);
            }
            catch (Exception)
            {
            }

            if (id != -1)
            {
                currentScreen = id;
                this.ShowScreen(id,iHelp);
            }
            if ((string)act == "SUPPORTED")
            {
                this.ShowSupported();
            }

            if ((string)act == "EULA")
            {
                LorsaNo.UI.ActionController.SysAction sa = new LorsaNo.UI.ActionController.SysAction();
                sa.LaunchBrowser(LorsaNo.Properties.Resources.eulaHttp);
                return;
            }
            if ((string)act == "NUMBER")
            {
                // NUMBER closes the form with Yes, and Screens_Closed then does nothing further.
                DialogResult = DialogResult.Yes;
                this.Close();
            }
            // url has been launched switch to Camera active
            if ((string)act == "LINKTOHTTP")
            {
                // Retry only marks the result and leaves the form open. The FAQ browser launch
                // happens in Screens_Closed.
                DialogResult = DialogResult.Retry;
            }

        }
        #endregion

        /// <summary>
        /// Show Screen from parsed HTML in format
        /// <img=1>
        /// Some text here
        /// <REF=LINKID>Some link to Suported Codes</REF>
        /// <b>Some Bold text</b>
        /// </summary>
        /// <param name="scrIndx">An Index in the parsed HTML string</param>
        /// <param name="help">Show After Help selected or at First Run</param>
        private void ShowScreen(int scrIndx, bool help)
        {
            menuRightSoft.Text = TXT.NEXT;
            
            menuLeftSoft.Text = TXT.BACK;
            // The old panel is disposed before a new one is built. The title control taken from a
            // Screen is reused and is not disposed here.
            if (pn != null)
            {
                pn.Dispose();
            }
            this.Controls.Clear();
            pn = new TPanel();
            pn.Width = this.Width;
            pn.Left = 0;
            // scrIndx must be less than the number of parsed screens, or the indexer throws.
            // controls[0] also requires that the page is not empty.
            Screen s = (Screen)ps.GetScreens()[scrIndx];
            ArrayList controls = s.GetControls();

            // A page only gets a title bar when its first parsed control is a TitleControl. Its
            // text is always replaced with Introduction or Help, whatever the tag contained.
            if (controls[0] is TitleControl)
            {
                TitleControl tc = (TitleControl)controls[0];
                tc.text = TXT.INTRODUCTION;
                if (help)
                {
                    tc.text = TXT.HELP;
                }
                tc.Width = this.Width;
                tc.Height = tc.bckImg.Height;
                tc.Left = 0;
                tc.Top = 0;
                this.Controls.Add(tc);
                pn.Top = tc.Height;
                pn.Height = this.Height - tc.Height;
            }
            else
            {
                pn.Top = 0;
                pn.Height = this.Height;
            }
            
          
            pn.onAction += new LorsaNo.Controls.Action(pn_onAction);
            this.Controls.Add(pn);

            int i = 0;

            foreach (ITControl iControl in controls)
            {

                // Each control is told the width minus a 20-pixel margin. Active controls such as
                // links start unselected, so that no link is highlighted on entry.
                iControl.SetScreenWidth(this.Width - 20);
                if (iControl.IsActiveControl())
                {
                    ((ITActive)iControl).SetActive(false);
                }
                i++;
            }
            pn.AddTControls(controls);
            s = null;
        }




        // right softbutton pressed
        private void menuItem1_Click(object sender, EventArgs e)
        {
            // yes, i'm agreed a license agreement
            if (menuRightSoft.Text == TXT.AGREE)
            {
                // Agreeing turns Back off and allows closing, then shows the first page. Because
                // the Agree label replaces Next, this branch has to be checked first.
                menuLeftSoft.Enabled = false;
                canExit = true;
                this.ShowScreen(0, iHelp);
                return;
            }
            if (menuRightSoft.Text != TXT.NEXT)
            {
                return;
            }
            //
            currentScreen++;
            menuLeftSoft.Enabled = true;
            // Pressing Next past the last page finishes the sequence with OK. For example, with 3
            // screens, currentScreen reaching 3 closes the form.
            if (currentScreen > ps.GetScreens().Count - 1)
            {
                DialogResult = DialogResult.OK;
                this.Close();
                closed = true;
                return;
            }
            ShowScreen(currentScreen,iHelp);
        }


        // left softbutton pressed
        private void menuItem2_Click(object sender, EventArgs e)
        {
            if (menuLeftSoft.Text == TXT.DISAGREE)
            {
                canExit = true;
                DialogResult = DialogResult.Abort;
                this.Close();
                return;
            }
            // On the supported-codes page (empty right label), Back returns to the page it came
            // from, and currentScreen is left unchanged.
            if (menuRightSoft.Text == "")
            {
                ShowScreen(currentScreen, iHelp);
                return;
            }
            
            currentScreen--;
            // Pressing Back before the first page also closes the form with OK.
            if (currentScreen < 0)
            {
                DialogResult = DialogResult.OK;
                this.Close();

                return;
            }
            // On the first page Back is disabled during the first launch and enabled otherwise.
            if (currentScreen == 0)
            {
                if (!m_uicontr.firstLaunch)
                    menuLeftSoft.Enabled = true;
                else
                    menuLeftSoft.Enabled = false;
            }
            ShowScreen(currentScreen,iHelp);
        }

        void vs_ValueChanged(object sender, EventArgs e)
        {
            if (pn != null)
            {
                // The panel is scrolled by moving it up by the scroll bar's value.
                pn.Top = -vs.Value;
            }
        }

        /// <summary>
        /// Only an OK or unset result on the first launch returns control to the main form with the
        /// camera off. Yes and Abort leave that to the caller, and Retry opens the FAQ URL.
        /// </summary>
        void Screens_Closed(object sender, EventArgs e)
        {
            if (DialogResult == DialogResult.Yes)
            {
                return;
            }
            if (DialogResult == DialogResult.Retry)
            {
                m_uicontr.sysAct.LaunchBrowser(Properties.Resources.mobfaqUrl);
                m_uicontr.m_AppState = TAppState.TCameraOff;
                return;
            }
            if (DialogResult == DialogResult.Abort)
            {
                return;
            }
            if (this.m_uicontr.firstLaunch)
            {
                m_uicontr.m_AppState = TAppState.TCameraOff;
                m_uicontr.Form1_GotFocus(null,null);

                ((MainForm1)m_uicontr.m_form).Show();
                ((MainForm1)m_uicontr.m_form).Focus();
            }
        }

        /// <summary>
        /// On resize, the title stretches to full width and the panel fills the space below it.
        /// This relies on the title coming before the panel in Controls, which matches the order
        /// they are added in.
        /// </summary>
        private void Screens_Resize(object sender, EventArgs e)
        {
            bool isTitle = false;
            int titleHeight = 0;
            foreach (Control c in this.Controls)
            {
                if (c is TitleControl)
                {
                    c.Width = this.Width;
                    titleHeight = c.Height;
                    isTitle = true;
                }
                else if (c is TPanel)
                {
                    if (isTitle)
                    {
                        c.Top = titleHeight;
                        c.Height = this.Height - titleHeight;
                    }
                    else
                    {
                        c.Top = 0;
                        c.Height = this.Height;
                    }
                    c.Width = this.Width;
                }
            }
        }

    }
}
