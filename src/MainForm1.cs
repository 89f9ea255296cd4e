/*
 * Runs the scanner application's main window: it builds the tab strip, the panel handed to
 * UIController, an aiming frame of corner bars and the option menus, then routes keys, tab clicks,
 * focus and menu commands to that controller. Start-up order matters: InitLocalVar fills the TXT
 * strings and screen titles, the controller loads its settings, and only then are the menu and
 * STabControl built from those strings. On Load the form shows the splash, the first-launch
 * screens and the MQScreen questions before starting the camera. The started and finishing flags
 * gate every event handler, and all exit paths end in Application.Exit.
 */
using System;
using System.Drawing;
using System.Threading;
using System.ComponentModel;
using System.Windows.Forms;
using LorsaNo.UI;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Collections.Generic;
using System.Text;
using LorsaNo.Controls;

namespace LorsaNo 
{
	/// <summary>
	/// Several members are static, so the tab strip, screen titles and application path are shared
	/// at type level once the constructor has set them.
	/// </summary>
	public class MainForm1 : System.Windows.Forms.Form
	{
		public const string APP_NAME = "ScanLife";
        /// <summary>
        /// Null until the constructor creates it; the Resize and GotFocus handlers assume it
        /// exists, so they are attached only after it is built.
        /// </summary>
        public static STabControl tabsPanel = null;
        public static TabsActive activePos = TabsActive.LeftActive;
        /// <summary>
        /// Filled by InitLocalVar and read once by the STabControl constructor, so InitLocalVar
        /// must succeed before the strip is built.
        /// </summary>
        public static string[] screensTitles = null;
        /// <summary>
        /// Copied from the controller's m_AppPath after LoadINISettings; it stays empty if start-up
        /// stops earlier.
        /// </summary>
        public static string APP_PATH = "";

		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.MenuItem menuIServer;
        private System.Windows.Forms.MenuItem menuIConn;
        private System.Windows.Forms.MenuItem menuIDirect;
        private System.Windows.Forms.MenuItem menuIBr;

        private System.Windows.Forms.MenuItem menuProvID;
        private Label lb = null;
        private System.Windows.Forms.MenuItem menuExit;
        /// <summary>
        /// Set to null by uiContr_onThreadFinished, which is why most handlers check it before
        /// forwarding.
        /// </summary>
        private UIController uiContr = null;
        
        /// <summary>
        /// Becomes true only at the end of Load, after the splash, first-launch and question
        /// dialogs, so focus changes those dialogs cause are not forwarded to the controller.
        /// </summary>
        private bool started = false;
        /// <summary>
        /// Set when start-up fails, when the controller's thread finishes, or on Exit; Load then
        /// returns early, Activated exits, and painting, deactivation and About are skipped.
        /// </summary>
        private bool finishing = false;

        private string collectChars = "";

        private bool localMode = false;
        private MenuItem menuAudio;
        private System.Windows.Forms.Timer tm = null;
        /// <summary>
        /// Created in the constructor rather than in InitializeComponent, because the UIController
        /// constructor needs it.
        /// </summary>
        private Panel panel1;
        public static ImageList imageList1;

		public MainForm1()
		{
            // InitializeComponent runs first so the form has its size and its lifecycle handlers
            // before anything else is added.
            InitializeComponent();
            this.panel1 = new System.Windows.Forms.Panel();
            // A provisional position; it is replaced below once the tab strip's height is known.
            this.panel1.Location = new System.Drawing.Point(19, 28);
            this.panel1.Size = new System.Drawing.Size(136, 119);
            this.Controls.Add(this.panel1);

            uiContr = new UIController(this, panel1, APP_NAME);
            // Subscribed straight away so the controller can end the application through
            // uiContr_onThreadFinished from then on.
            uiContr.onThreadFinished += new Cancel(uiContr_onThreadFinished);
		    // If the strings cannot be loaded, the constructor stops before the menu and tab strip
		    // exist; Load then returns at once and Activated calls Application.Exit.
		    if(!InitLocalVar())
                {
                this.finishing = true;
                MessageBox.Show(TXT.APPSETTINGS_NOT_FOUND);
                
                return;
                }
		    // A settings failure takes the same path: finishing is set, a message is shown, and
		    // the rest of the construction is skipped.
		    if (!uiContr.LoadSettings())
                {
                finishing = true;
                MessageBox.Show(TXT.APPSETTINGS_NOT_FOUND);
                return;
                }
            
            if (uiContr != null)
                {
                // The INI settings are read after LoadSettings succeeds, and the application path
                // becomes visible to other code through the static APP_PATH.
                uiContr.LoadINISettings();
                APP_PATH = uiContr.m_AppPath;
                }
		    // Full build without the server-address items; it needs both the TXT strings and the
		    // loaded controller, so it cannot move above the checks.
		    MenuInit(false, true);
            tabsPanel = new STabControl(screensTitles);
            tabsPanel.Top = 0;
            tabsPanel.Left = 0;
            tabsPanel.Width = this.Width;
            tabsPanel.Height = 25;
            this.Controls.Add(tabsPanel);
            
            // The panel sits 2 pixels below the 25-pixel strip; for a 240x320 form it gets top 27,
            // left 1, width 238 and height 320-25-2 = 293. The Resize handler later uses left 0
            // and the full width instead.
            panel1.Top = tabsPanel.Height+2;
            panel1.Left = 1;
            panel1.Width = this.Width - 2;
            panel1.Height = this.Height-tabsPanel.Height-2;
            // Handlers are attached only after tabsPanel exists, since the Resize and tab-click
            // handlers touch it.
            KeyPress += new KeyPressEventHandler(MainForm1_KeyPress);
            KeyDown += new KeyEventHandler(MainForm1_KeyDown);
            tabsPanel.OnTabClick += new LorsaNo.Controls.Delegate(tabsPanel_OnTabClick);
            Resize += new EventHandler(MainForm1_Resize);
            // The aiming frame is otherwise set only on a resize, which a desktop window need not get.
            ReSetTarget();
        }

        /// <summary>
        /// Lays out the strip and panel again, then swaps the aiming frame for one that fits the
        /// new size.
        /// </summary>
        void MainForm1_Resize(object sender, EventArgs e)
        {
            tabsPanel.Top = 0;
            tabsPanel.Left = 0;
            tabsPanel.Width = this.Width;
            tabsPanel.Height = 25;

            this.panel1.Top = tabsPanel.Height + 2;
            this.panel1.Left = 0;
            this.panel1.Width = this.Width;
            this.panel1.Height = this.Height- tabsPanel.Height-2;
            // Removing first keeps old corner bars from piling up, since ReSetTarget always adds
            // eight new ones.
            RemoveTarget();
            ReSetTarget();
            if (this.uiContr != null)
                {
                // The camera is asked to resize only when the controller has one running.
                if (this.uiContr.cam != null)
                    {
                    this.uiContr.cam.ResizeCamera();
                    }
                }
        }
        
        /// <summary>
        /// Walks the controls backwards because removing one shifts the indexes of those after it.
        /// It matches the exact type, so a class derived from Target would be left in place.
        /// </summary>
        void RemoveTarget()
        {
            for (int i = this.Controls.Count - 1; i >= 0; i--)
            {
                Control ctrl = this.Controls[i];
                if(ctrl.GetType() ==  typeof(Target) )
                {   
                    this.Controls.Remove((Target)ctrl);
                }   
            }
        }
            /// <summary>
            /// Works out a centred square R and marks its corners with eight Target bars. The two
            /// branches are exclusive, and a square form takes the first.
            /// </summary>
            void ReSetTarget()
        {
            Rectangle R = new Rectangle();
          
            // Portrait: the side is half the width and the left edge is side/2, which centres it;
            // the top uses the fixed value 243. For a width of 240: side 120, d = 123, top 61, so
            // R = (60, 86, 120, 120).
            if(this.Width<=this.Height)
                {
                int width = this.Width / 2;
                int height = width;

                int d = 243 - width;
                int top = (d) / 2;

                R = new Rectangle(width / 2, top + 25, width, height);
                }

            // Landscape: the side is half the height, centred in the area below the 25-pixel
            // strip. For 320x240: side 120, d = 240-25-120 = 95, top 47, so R = (100, 72, 120,
            // 120).
            if(this.Width > this.Height)
                {
                int height = this.Height / 2;
                int width = height;

                int d = this.Height-25 - height;
                int top = (d) / 2;

			    R = new Rectangle((this.Width - width) / 2, top + 25, width, height);
                }

            // Each corner gets a horizontal bar of 13x4 and a vertical bar of 4x13 that share the
            // corner point and together form an L. Only the horizontal bars get a tPos.
            Target rt = new Target();
            rt.tPos = TagetPos.LeftTop;
            rt.Height = 4;
            rt.Width = 13;
            rt.Top = R.Top;
            rt.Left = R.Left;

            Target rt2 = new Target();
            rt2.tPos = TagetPos.RightTop;
            rt2.Height = 4;
            rt2.Width = 13;
            rt2.Top = R.Top;
            // Right-hand bars are shifted left by their own width so they end exactly on R's right
            // edge; bottom bars are shifted up by their height.
            rt2.Left = R.Right - rt.Width;

            Target rt3 = new Target();
            rt3.tPos = TagetPos.LeftBottom;
            rt3.Height = 4;
            rt3.Width = 13;
            rt3.Top = R.Bottom - rt3.Height;
            rt3.Left = R.Left;

            Target rt4 = new Target();
            rt4.tPos = TagetPos.RightBottom;
            rt4.Height = 4;
            rt4.Width = 13;
            rt4.Top =R.Bottom- rt4.Height;
            rt4.Left = R.Right-rt4.Width;

            this.Controls.Add(rt);
            this.Controls.Add(rt2);
            this.Controls.Add(rt3);
            this.Controls.Add(rt4);


            Target rt5 = new Target();
            rt5.Width = 4;
            rt5.Height = 13;
            rt5.Top = R.Top;
            rt5.Left = R.Left;

            Target rt6 = new Target();
            rt6.Width = 4;
            rt6.Height = 13;
            rt6.Top = R.Top;
            rt6.Left = R.Right - rt6.Width;

            Target rt7 = new Target();
            rt7.Width = 4;
            rt7.Height = 13;
            rt7.Top = R.Bottom - rt7.Height;
            rt7.Left = R.Left;

            Target rt8 = new Target();
            rt8.Width = 4;
            rt8.Height = 13;
            rt8.Top = R.Bottom - rt7.Height;
            rt8.Left = R.Right - rt7.Width;

            this.Controls.Add(rt5);
            this.Controls.Add(rt6);
            this.Controls.Add(rt7);
            this.Controls.Add(rt8);
            
            // The vertical bars are raised first and the horizontal ones last, so the horizontal
            // bars end up on top where they overlap, and all of them sit above panel1 and the
            // strip.
            rt5.BringToFront();
            rt6.BringToFront();
            rt7.BringToFront();
            rt8.BringToFront();

            rt.BringToFront();
            rt2.BringToFront();
            rt3.BringToFront();
            rt4.BringToFront();
            }
        
        /// <summary>
        /// Loads every UI string from the LorsaNo.Strings resource into the static TXT fields. Any
        /// exception returns false and the constructor then stops start-up. A missing key does not
        /// throw here; its field is just left null.
        /// </summary>
        private bool InitLocalVar()
            {
            try
                {
                // The base name is resolved in this assembly, and the current UI culture picks
                // which localized set the GetString calls return.
                ResourceManager rm = new ResourceManager("LorsaNo.Strings", Assembly.GetExecutingAssembly());
				TXT.CONFIRM_EXIT = rm.GetString("Confirm_Exit");
				TXT.ABOUT_SCREEN = rm.GetString("About_Screen");
				TXT.OPTIONS = rm.GetString("Options");
				TXT.HELP_SCREEN = rm.GetString("Help_Screen");
				TXT.HISTORY_SCREEN = rm.GetString("History_Screen");
				TXT.DELETE_ITEM_QM = rm.GetString("Delete_Item_QM");
				TXT.NO_ITEMS = rm.GetString("No_Items");
				TXT.EMPTY_HISTORY = rm.GetString("Empty_History");
				TXT.MAKE_FAVORITE = rm.GetString("Make_Favorite");
				TXT.AUDIO = rm.GetString("Audio");
				TXT.AUDIOON = rm.GetString("AudioOn");
				TXT.AUDIOOFF = rm.GetString("AudioOff");
				TXT.LAUNCHSCREENS = rm.GetString("LaunchScreens");
				TXT.LAUNCHSCREENS1ST = rm.GetString("LaunchScreens1st");
				TXT.SUPPORTED_CODES = rm.GetString("Supported_Codes");
				TXT.NEXT = rm.GetString("Next");
				TXT.BACK = rm.GetString("Back");
				TXT.INTRODUCTION = rm.GetString("Introduction");
				TXT.SCANNER = rm.GetString("Scanner");
				TXT.FAVORITES = rm.GetString("Favorites");
				TXT.HISTRY_TAB = rm.GetString("History");
				TXT.ENTERCODE = rm.GetString("Enter_Code");
				TXT.VERSION = rm.GetString("Version");
                TXT.ABOUT = rm.GetString("About");
                TXT.ACCNUM = rm.GetString("ACCNum");
                TXT.ADDR = rm.GetString("Addr");
                TXT.APPSETTINGS_NOT_FOUND = rm.GetString("App_Settings_Not_Found");
                TXT.BARCODE_NOT_SUPPORTED = rm.GetString("Barcode_Not_Supported");
                TXT.CAMERA_IN_USE = rm.GetString("Camera_In_Use");
                TXT.CANCEL = rm.GetString("Cancel");
                TXT.CONNECTION_ERR_WRONG_RESPONSE = rm.GetString("Connection_Err_Wrong_Response");
                TXT.CONNECTIONS_ERR_CHECK_SETTINGS = rm.GetString("Connections_Err_Check_Settings");
                TXT.CONTACTING_SERVER = rm.GetString("Contacting_Server");
                TXT.COUNTRY = rm.GetString("Country");
                TXT.DATA_FORM = rm.GetString("Data_Form");
                TXT.DELETE = rm.GetString("Delete");
                TXT.DELETE_ALL = rm.GetString("Delete_All");
                TXT.DELETE_ALL_QM = rm.GetString("Delete_All_QM");
                TXT.DIAL_QM = rm.GetString("Dial_QM");
                TXT.DO_YOU_WANT_ASSIGN_NAME = rm.GetString("Do_You_Want_Assign_Name");
                TXT.EDIT_DATA = rm.GetString("Edit_Data");
                TXT.EDIT_NAME = rm.GetString("Edit_Name");
                TXT.EMAIL = rm.GetString("Email");
                TXT.ENTER_NEW_STRING = rm.GetString("Enter_New_String");
                TXT.EXECUTE = rm.GetString("Execute");
                TXT.EXIT = rm.GetString("Exit");
                TXT.FNAME = rm.GetString("FName");
                TXT.HELP = rm.GetString("Help");
                TXT.HISTORY = rm.GetString("History");
                TXT.HOBBIES = rm.GetString("Hobbies");
                TXT.INVITE_FRIEND = rm.GetString("Invite_Friend");
                TXT.LAUNCHING_APPLICATION = rm.GetString("Launching_Application");
                TXT.LNAME = rm.GetString("LName");
                TXT.MENU_FORM = rm.GetString("Menu_form");
                TXT.NEW_CALENDAR_ITEM = rm.GetString("New_Calendar_Item");
                TXT.NEW_CONTACT_ADDED = rm.GetString("New_Contact_Added");
                TXT.NO = rm.GetString("No");
                TXT.NO_UPDATES = rm.GetString("No_Updates");
                TXT.OK = rm.GetString("Ok");
                TXT.OPENT_LINK = rm.GetString("Open_Link");
                TXT.SELECT = rm.GetString("Select");
                TXT.SEND_SMS = rm.GetString("Send_Sms");
                TXT.SERVER_ADDRESS = rm.GetString("Server_Address");
                TXT.SEX = rm.GetString("Sex");
                TXT.TEL = rm.GetString("Tel");
                TXT.UNKNOWN_ERROR = rm.GetString("Unknown_Error");
                TXT.UPDATE = rm.GetString("Update");
                TXT.VIEW = rm.GetString("View");
                TXT.WRONG_DATE = rm.GetString("Wrong_date");
                TXT.YES = rm.GetString("Yes");
                TXT.PROVIDER_ID = rm.GetString("ProviderID");
				TXT.NOCLICK = rm.GetString("No_Click");
				TXT.AGREE = rm.GetString("Agree");
				TXT.BEFORE_ACCESSING = rm.GetString("Before_Acessing");
				TXT.CANNOT_LOAD_MKTQ = rm.GetString("Cannot_Load_MKTQ");
				TXT.DISAGREE = rm.GetString("Disagree");
				TXT.LICENSE_AGREEMENT = rm.GetString("License_Agreement");
				TXT.OF = rm.GetString("Of");
				TXT.PLEASE_ACCEPT = rm.GetString("Please_accept");
				TXT.PLEASE_ANSWER = rm.GetString("Please_answer");
				TXT.QUESTION = rm.GetString("Question");
				TXT.SCANLIFE_EULA = rm.GetString("Scanlife_EULA");
				TXT.SKIP_QUESTION = rm.GetString("Skip_question");
				TXT.STANDART_USAGE = rm.GetString("Standart_Usage");
				TXT.START = rm.GetString("Start");

				// TEXTS
				screensTitles= new String[] { 
												 TXT.SCANNER,
												 TXT.FAVORITES, 
												 TXT.HISTRY_TAB
											 };

                // Reached only when every lookup ran without throwing. The title order matters,
                // because index 1 is treated as Favorites and index 2 as History elsewhere in this
                // class.
                return true;
                }
            catch (Exception)
                {
                return false;
                }
            }

        /// <summary>
        /// With fullReInit, or on first use, it builds a new MainMenu from new MenuItem objects, so
        /// handlers are never attached twice to the same item. Without it, only the texts and check
        /// marks are refreshed. sAddress adds the server-address entry and the connection-type
        /// submenu.
        /// </summary>
        private void MenuInit(bool sAddress, bool fullReInit)
            {
            if (mainMenu1 == null || fullReInit)
                {
                mainMenu1 = new MainMenu();
                mainMenu1.MenuItems.Clear();
                this.menuItem1 = new System.Windows.Forms.MenuItem();
                this.menuItem2 = new System.Windows.Forms.MenuItem();
                this.menuItem4 = new System.Windows.Forms.MenuItem();
                this.menuItem5 = new System.Windows.Forms.MenuItem();
                this.menuItem6 = new System.Windows.Forms.MenuItem();
                this.menuItem7 = new System.Windows.Forms.MenuItem();
                this.menuItem8 = new System.Windows.Forms.MenuItem();
                this.menuItem3 = new System.Windows.Forms.MenuItem();
                this.menuAudio = new System.Windows.Forms.MenuItem();
                this.menuProvID = new System.Windows.Forms.MenuItem();
                this.menuIServer = new System.Windows.Forms.MenuItem();
                this.menuIBr = new System.Windows.Forms.MenuItem();
                this.menuIConn = new System.Windows.Forms.MenuItem();
                this.menuIDirect = new System.Windows.Forms.MenuItem();
                this.menuExit = new System.Windows.Forms.MenuItem();
                
                // 
                // mainMenu1
                // 
                this.mainMenu1.MenuItems.Add(this.menuItem1);
                // menuItem1 is the top-level Exit command (or Cancel, see menuItem1_Click), and
                // menuItem2 is the Options menu that holds the optional entries.
                this.mainMenu1.MenuItems.Add(this.menuItem2);
                
                // Each TMenu flag decides whether its entry is added, and the order of these Adds
                // is the order shown. Items that are left out still get their handlers and texts
                // below.
                if (TMenu.SHORT_CODE)
                    {
                    this.menuItem2.MenuItems.Add(this.menuItem4);
                    }
                if (TMenu.HISTORY)
                    {
                    this.menuItem2.MenuItems.Add(this.menuItem5);
                    }
                if (TMenu.PROVIDER_ID)
                    {
                    this.menuItem2.MenuItems.Add(this.menuProvID);
                    }
                if (TMenu.INVITE_FRIEND)
                    {
                    this.menuItem2.MenuItems.Add(this.menuItem6);
                    }
                // The two connection items are attached to their own submenu, so they are
                // reachable only through menuIConn.
                if (sAddress)
                    {
                    this.menuItem2.MenuItems.Add(this.menuIServer);
                    this.menuIServer.Text = TXT.SERVER_ADDRESS;
                    this.menuIServer.Click += new EventHandler(menuIServer_Click);

                    this.menuIBr.Click += new System.EventHandler(this.menuIBr_Click);
                    this.menuIDirect.Click += new System.EventHandler(this.menuIDirect_Click);
                    this.menuIConn.MenuItems.Add(this.menuIDirect);
                    this.menuIConn.MenuItems.Add(this.menuIBr);
                    this.menuItem2.MenuItems.Add(this.menuIConn);
                    }
                if (TMenu.UPDATE)
                    {
                    this.menuItem2.MenuItems.Add(this.menuItem7);
                    }
                if (TMenu.AUDIO)
                    {
                    this.menuItem2.MenuItems.Add(this.menuAudio);
                    }
                    
                if (TMenu.HELP)
                    {
                    this.menuItem2.MenuItems.Add(this.menuItem8);
                    }
                if (TMenu.ABOUT)
                    {
                    this.menuItem2.MenuItems.Add(this.menuItem3);
                    }
                if (TMenu.EXIT)
                    {
                    this.menuItem2.MenuItems.Add(this.menuExit);
                    }
                
                // Exit and the top-level item share one handler, which decides its action from
                // menuItem1's text, not from the sender.
                this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
                this.menuExit.Click += new System.EventHandler(this.menuItem1_Click);
                this.menuAudio.Click += new System.EventHandler(this.menuAudio_Click);
                
                
                this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click_1);
                this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
                this.menuProvID.Click += new System.EventHandler(this.menuProvID_Click);
                this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click);
                this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
                this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
                this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
                this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
                // Assigning Menu swaps the form's menu for the newly built one.
                this.Menu = mainMenu1;
                }
            // These texts are set on every call, whether the build is full or partial.
            this.menuItem1.Text = TXT.EXIT;
            this.menuExit.Text = TXT.EXIT;
            this.menuIConn.Text = "Connetcion type";
            this.menuIBr.Text = "Browser connection";
            this.menuIDirect.Text = "Direct connection";
            // Only the values "BROWSER" and "DIRECT" set the check marks. On a fresh build any
            // other value leaves both unchecked, and on a partial refresh the earlier marks stay.
            if (this.uiContr != null)
                {
                if (this.uiContr.mConnType == "BROWSER")
                    {
                    this.menuIBr.Checked = true;
                    this.menuIDirect.Checked = false;
                    }
                if (this.uiContr.mConnType == "DIRECT")
                    {
                    this.menuIBr.Checked = false;
                    this.menuIDirect.Checked = true;
                    }
                }
            
            this.menuItem2.Text = TXT.OPTIONS;


            // The label names the action, not the state: while audio is enabled the item offers
            // AUDIOOFF.
            if (this.uiContr.AudioEnabled == true)
                {
                this.menuAudio.Text = TXT.AUDIOOFF;
                }
            else
                {
                this.menuAudio.Text = TXT.AUDIOON;
                }
                
            this.menuProvID.Text = TXT.PROVIDER_ID;
            this.menuItem4.Text = TXT.ENTERCODE;
            this.menuItem5.Text = TXT.HISTORY;
            this.menuItem6.Text = TXT.INVITE_FRIEND;
            this.menuItem7.Text = TXT.UPDATE;
            this.menuItem8.Text = TXT.HELP;
            this.menuItem3.Text = TXT.ABOUT;
            }

		/// <summary>
		/// Builds the hidden label and the basic form properties and hooks the lifecycle events
		/// that drive start-up, focus forwarding and exit. The client size of 176x200 is the
		/// starting size, before any resize.
		/// </summary>
		private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm1));
            this.label2 = new System.Windows.Forms.Label();
         
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(9, 6);
            this.label2.Size = new System.Drawing.Size(67, 19);
            this.label2.Text = "label1";
            this.label2.Visible = false;
            // 
            // Form1
            // 
            this.BackColor = System.Drawing.SystemColors.InactiveBorder;
            this.ClientSize = new System.Drawing.Size(176, 200);
            this.Controls.Add(this.label2);
            this.Text = MainForm1.APP_NAME;
            this.Deactivate += new EventHandler(MainForm1_Deactivate);
            this.Activated += new EventHandler(this.MainForm1_Activated);
            this.LostFocus += new EventHandler(this.MainForm1_LostFocus);
            this.GotFocus += new EventHandler(this.MainForm1_GotFocus);
            this.Load += new EventHandler(this.MainForm1_Load);
            
            this.ControlBox = false;
            this.MinimizeBox = false;
            
        }
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		/// <summary>
		/// Runs the message loop on this form. The whole constructor, including a failed start-up
		/// and its message box, completes before the loop begins.
		/// </summary>
		[MTAThread]
		static void Main() 
		{
			Application.Run(new MainForm1());
		}

		private void MainForm1_Load(object sender, EventArgs e)
		{
            // A start that failed in the constructor ends on Activated and starts nothing here.
            if (finishing)
                return;
            // The splash comes first, before any first-launch dialog or the camera.
            ShowSplash();
            // On the first launch the setup screens run modally; if they end with Abort, the
            // application exits instead of continuing.
            if (uiContr != null && uiContr.firstLaunch)
            {
                Screens scr = new Screens(1, uiContr);
                scr.ParentForm = this;
                scr.ShowDialog();

                if (scr.DialogResult == DialogResult.Abort)
                {
                    scr.Dispose();
                    // Posted, as Mono's Windows Forms fails when the application exits while the
                    // main form is still loading.
                    BeginInvoke(new MethodInvoker(Exit));
                    return;
                }

                scr.Dispose();
                // The user ID from GetUserID is written as a single line to user.ini in the
                // application path and also kept in m_UserID. After that, firstLaunch is cleared
                // so this branch does not run again in this session.
                TextWriter tw = new StreamWriter(uiContr.m_AppPath + "user.ini");
                string id = uiContr.GetUserID();
                tw.WriteLine(id);
                this.uiContr.m_UserID = id;
                tw.Close();

                this.uiContr.firstLaunch = false;
            }


            // MQScreen appears once decoderCounter is at least 2 and showMKTQuestions is set.
            // Afterwards the flag is cleared, MKTAnswersReady is set, and SetMKTInfo is called
            // before GetMKTInfo.
            if (uiContr.decoderCounter >= 2 && uiContr.showMKTQuestions)
            {
                MQScreen mktq = new MQScreen(this.uiContr.m_AppPath, this.uiContr);
                mktq.ShowDialog();
                mktq.Dispose();
                this.uiContr.showMKTQuestions = false;
                this.uiContr.MKTAnswersReady = true;
                this.uiContr.SetMKTInfo();
                this.uiContr.GetMKTInfo();
            }

            // Set before the camera starts, so the focus forwarding that follows reaches the
            // controller.
            started = true;

            // The offline notice only informs the user; start-up continues either way.
            if (UI.DeviceTools.DTools.isOfflineMode())
                {
                MessageBox.Show("Your phone is in offline mode");
                }



            if (uiContr != null)
                {
                // The camera starts last, and Focus returns keyboard input to the form so the
                // arrow keys work.
                this.uiContr.StartCamera();
                }
            this.Focus();

        }

        /// <summary>
        /// Arrow keys move between tabs only while the camera screen is active. Left opens History
        /// when the strip lands on index 2, and Right opens Favorites when it lands on index 1.
        /// </summary>
        private void MainForm1_KeyDown(object sender, KeyEventArgs e)
        {
            if (uiContr == null)
                return;
            if (this.uiContr.m_AppState == TAppState.TCameraOn)
                {
                if (e.KeyCode == Keys.Left)
                    {
                    STabControl.keyLeft();
                    if (STabControl.GetCurrentScreenInd() == 2)
                        { 
                        if (uiContr != null)
                            {
                            uiContr.History();
                            }
                        }
                    }
                if (e.KeyCode == Keys.Right)
                    {
                    STabControl.keyRight();
                    if (STabControl.GetCurrentScreenInd() == 1)
                        {
                        if (uiContr != null)
                            {
                            this.uiContr.Favorites();
                            }
                        }
                    }
                }
            
        }

        /// <summary>
        /// A click on the tab that is already active is ignored. Any other click is turned into the
        /// matching pointer click and then handled like the Left and Right keys, with the same
        /// index checks.
        /// </summary>
        private void tabsPanel_OnTabClick(TabsActive owner)
            {
            if (this.uiContr.m_AppState == TAppState.TCameraOn)
                {
                if (owner == TabsActive.LeftTabClick)
                    {
                    if (STabControl.GetActiveTab() == TabsActive.LeftActive)
                        {
                        return;
                        }
                    owner = TabsActive.LeftPoinerClick;
                    }
                if (owner == TabsActive.RightTabClick)
                    {
                    if (STabControl.GetActiveTab() == TabsActive.RightActive)
                        return;

                    owner = TabsActive.RightPointerClick;
                    }
                if (owner == TabsActive.LeftPoinerClick)
                    {
                    
                    STabControl.keyLeft();
                    if (STabControl.GetCurrentScreenInd() == 2)
                        {
                        if (uiContr != null)
                            {
                            uiContr.History();
                            }
                        }
                    }
                if (owner == TabsActive.RightPointerClick)
                    {
                    STabControl.keyRight();
                    if (STabControl.GetCurrentScreenInd() == 1)
                        {
                        if (uiContr != null)
                            {
                            this.uiContr.Favorites();
                            }
                        }
                    }
        }
            }
        
        #region UIController events

        /// <summary>
        /// Called by the controller when its thread ends. Setting finishing and dropping uiContr
        /// makes the later handlers' guards stop forwarding before Application.Exit runs.
        /// </summary>
        private void uiContr_onThreadFinished()
        {
           finishing = true;
           tm = new System.Windows.Forms.Timer();
           // tm_Tick repeats the same null-and-exit steps when this timer ticks.
           tm.Interval = 800;
           tm.Tick += new EventHandler(tm_Tick);
        uiContr = null;

           Application.Exit();
        }

        void tm_Tick(object sender, EventArgs e)
        {
            uiContr = null;
            Application.Exit();
        }

		#endregion

        #region menu item events

        /// <summary>
        /// Flips the audio flag, refreshes only the menu texts so the label shows the new action,
        /// saves the setting, and then notifies the controller as if the form had regained focus.
        /// </summary>
        private void menuAudio_Click(object sender, EventArgs e)
        {
            if (this.uiContr != null)
            {
                if (this.uiContr.AudioEnabled == true)
                    {
                    this.uiContr.AudioEnabled = false;
                    }
                else
                    {
                    this.uiContr.AudioEnabled = true;
                    }
                MenuInit(false, false);
                this.uiContr.SaveAudioSettings();
                this.uiContr.Form1_GotFocus(null, null);
                
            }
        }

		private void menuProvID_Click(object sender, System.EventArgs e)
		{
		}

        /// <summary>
        /// SaveConnectionType rebuilds the menu with the server items, and this second full rebuild
        /// replaces it with one that has none.
        /// </summary>
        private void menuIDirect_Click(object sender, System.EventArgs e)
        {
        SaveConnectionType("DIRECT");
         MenuInit(false, true);
           
        }

        private void menuIBr_Click(object sender, System.EventArgs e)
        {
        SaveConnectionType("BROWSER");
        MenuInit(false, true);
            
        }

        /// <summary>
        /// The controller asks for a new connection string, and then the menu is rebuilt without
        /// the server-address items.
        /// </summary>
        void menuIServer_Click(object sender, EventArgs e)
        {
        uiContr.NewConnString();
        MenuInit(false, true);
            
        }

        #endregion

		// FORM1 EVENTS
		#region Form1 events
		

        private void MainForm1_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            if (uiContr != null)
                {
                uiContr.HandleFormRepaint();
                }
        }

        /// <summary>
        /// Ignored until Load has finished. After forwarding, the strip is stepped one tab right
        /// from index 2 or one tab left from index 1 while the camera is on.
        /// </summary>
        private void MainForm1_GotFocus(object sender, EventArgs e)
        {
            if(!started)
                return;
            if (started)
                {
                if (uiContr != null && started)
                    {
                    this.uiContr.Form1_GotFocus(sender, e);
                    }
                // The strip is painted again whole, as the screen may have moved behind a dialog.
                tabsPanel.Invalidate();
                if (STabControl.GetCurrentScreenInd() == 2 && 
                        this.uiContr.m_AppState == TAppState.TCameraOn)
                    {
                    STabControl.keyRight();
                    // Returning here stops a move that lands on index 1 from being stepped back
                    // left by the next check.
                    return;
                    }
                if (STabControl.GetCurrentScreenInd() == 1 &&
                        this.uiContr.m_AppState == TAppState.TCameraOn)
                    {
                    STabControl.keyLeft();
                    }
                }

            
        }

        private void MainForm1_LostFocus(object sender, EventArgs e)
        {
            if(!started) return;
            
        }
		#endregion


        private void menuItem2_Click_1(object sender, System.EventArgs e)
        {
        
        }


        /// <summary>
        /// Both checks compare menuItem1's text, so a click from menuExit also exits when that text
        /// is TXT.EXIT, or cancels the connection when it is TXT.CANCEL.
        /// </summary>
        private void menuItem1_Click(object sender, System.EventArgs e)
        {
			if (menuItem1.Text == TXT.EXIT)
			{
				Exit();
			}
			if (menuItem1.Text == TXT.CANCEL)
			{
				uiContr.CancelConnection();
			}
        }
        /// <summary>
        /// Hides the window and marks finishing; with a controller it sets Exiting and releases it.
        /// The final Application.Exit runs in every case.
        /// </summary>
        public void Exit()
        {
            // Mono's Application.Exit ends only the calling thread's loop, so a worker's call
            // (browser mode) is handed to the form's thread.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(Exit));
                return;
            }
            this.Hide();
            finishing = true;
            if(uiContr != null)
                {
               
                this.uiContr.Exiting = true;
                uiContr.Release();
                }
            else
                {
                Application.Exit();
                }
            Application.Exit();	
        }
        
        /// <summary>
        /// About is not shown once shutdown has begun.
        /// </summary>
        private void menuItem3_Click(object sender, System.EventArgs e)
        {
        if (finishing)
            return;
            AboutScreen dlg = new AboutScreen();
            dlg.ShowDialog();
            dlg.Dispose();
        }

        /// <summary>
        /// This is where a start-up that failed in the constructor actually ends, since Load
        /// returned without doing anything.
        /// </summary>
        private void MainForm1_Activated(object sender, EventArgs e)
        {
        if (finishing)
        Application.Exit();
        }

        /// <summary>
        /// Repainting is handed to the controller, and skipped while finishing or after the
        /// controller has been dropped.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
            {
            if (uiContr != null && !finishing)
                {
                uiContr.HandleFormRepaint();
                }
            }

        /// <summary>
        /// Losing activation is forwarded to the controller as lost focus, except during shutdown.
        /// </summary>
        private void MainForm1_Deactivate(object sender, EventArgs e)
        {
        if(uiContr != null && !finishing)
            uiContr.Form1_LostFocus(sender, e);
        }

        /// <summary>
        /// The splash shows the version string from resources. The controller's splash bitmap is
        /// used unless the splash form is at least 320 pixels wide, in which case the about bitmap
        /// is stretched to fit.
        /// </summary>
        private void ShowSplash()
        {
            SplashScreen scr = new SplashScreen(TSType.TSplash, Properties.Resources.version);
            
            if (uiContr != null)
                {
                scr.pbox.Image = uiContr.bmpSplash;
                }

            if (scr.Width >= 320 && uiContr != null)
            {
                scr.pbox.Image = uiContr.bmpAbout;
            }
            
            if (scr.Width < 320 && uiContr != null)
            {
                scr.pbox.Image = uiContr.bmpSplash;
            }
            scr.pbox.SizeMode = PictureBoxSizeMode.StretchImage;
            scr.ShowDialog();
            scr.Dispose();
        }

        /// <summary>
        /// Hands code entry to the controller when it still exists.
        /// </summary>
        private void menuItem4_Click(object sender, System.EventArgs e)
        {
            if (uiContr != null) uiContr.EnterCode();
        }

        private void menuItem5_Click(object sender, System.EventArgs e)
        {
            // The Left key's path: the strip moves to History, then History opens.
            MainForm1_KeyDown(this, new KeyEventArgs(Keys.Left));
        }

        /// <summary>
        /// Hands the invitation to the controller when it still exists.
        /// </summary>
        private void menuItem6_Click(object sender, System.EventArgs e)
        {
            if (uiContr != null) uiContr.Invite();
        }

        /// <summary>
        /// Calls the controller's own Update, which is not the Control.Update method.
        /// </summary>
        private void menuItem7_Click(object sender, System.EventArgs e)
        {
            uiContr.Update();
        }

        /// <summary>
        /// Asks the controller to show help, passing true.
        /// </summary>
        private void menuItem8_Click(object sender, System.EventArgs e)
        {
            if (uiContr != null) uiContr.Help(true);
        }

        /// <summary>
        /// Stores the choice through the controller and rebuilds the menu with the server-address
        /// items; both callers rebuild again afterwards.
        /// </summary>
        private void SaveConnectionType(string type)
        {
        uiContr.SaveConnectionType(type);
        MenuInit(true, true);

        }




        /// <summary>
        /// While the camera screen is active, the Enter character or character code 134 brings up
        /// the TXT.NOCLICK message instead of any other action.
        /// </summary>
        private void MainForm1_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (this.uiContr == null)
                return;

            if (e.KeyChar == '\r' || e.KeyChar == 134)
            {
                if (this.uiContr.m_AppState == TAppState.TCameraOn)
                    {
                    MessageBox.Show(TXT.NOCLICK);
                    }
            }
        }

    }

}
