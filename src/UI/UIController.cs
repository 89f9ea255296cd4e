/*
 * Controls a barcode-scanning camera screen: it turns the camera on and off as the form gains and
 * loses focus, takes each decoded code, and resolves it either locally or through a server before
 * launching a call, SMS, e-mail, browser, contact, calendar entry or menu. Decodes, history or
 * favorites picks, typed codes and update requests all set m_bcode and codeType, mark busy and run
 * Action on a new worker thread. Action parses the code, records history and calls ExecuteResponse
 * or ExecuteResponseXML. Those methods set m_AppState, which HandleFormRepaint turns into menu
 * text and the overlay panel. Settings and counters live in small text files next to the
 * executable, read by LoadSettings.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using LorsaNo.Device;
using LorsaNo.UI.Parser;
using LorsaNo.UI.Network;
using LorsaNo.UI.CameraDriver;
using LorsaNo.UI.ActionController;
using LorsaNo.UI.DataForms;
using LorsaNo.UI.XMLParser;
using LorsaNo.UI.Sound;
using System.IO;
using System.Reflection;
using LorsaNo.UI.DeviceTools;

namespace LorsaNo.UI
{
	/// <summary>
	/// Holds one camera session and all per-scan state in fields, so only one scan can be in
	/// progress at a time; the busy flag is what keeps a second one from starting.
	/// </summary>
	public class UIController
	{
		private delegate void SetFormDelegate();
		/// <summary>
		/// Raised by conn_onHttpCanceled; the call is wrapped in a catch, so having no subscriber
		/// is harmless.
		/// </summary>
		public event Cancel onThreadFinished;
		public bool firstLaunch = false;
		//MKT QUESTIONS
		public bool showMKTQuestions = true;
		public bool MKTAnswersReady = false;		
		/// <summary>
		/// Count of scans read from scancount.dat at load time; below 2 it turns on mktqFeed, which
		/// is sent with each connection string.
		/// </summary>
		public int decoderCounter = 0;
		public string mktqAnswers = "";
		/// <summary>
		/// Passed to GetConnString together with mktqAnswers and iGUID on every server request.
		/// </summary>
		public bool mktqFeed = false;
		private History pFHistory = null;
		private History pHistory = null;		
		private Screens sc = null;		
		private bool CameraReleased = false;
		public bool AudioEnabled = true;//true by default
		private bool isHttpForceCanceled = false;
		private bool localMode = false;
		private bool noDecode = false;
		/// <summary>
		/// Once true, both focus handlers return at once, so the camera is neither restarted nor
		/// released while the form closes.
		/// </summary>
		public bool Exiting = false;
		/// <summary>
		/// Drives HandleFormRepaint and the focus handlers; StartCamera only does work when this is
		/// not already TCameraOn.
		/// </summary>
		public TAppState m_AppState = TAppState.TStart;
		public SysAction sysAct = new SysAction();
		public Thread tr = null;
		private HistoryEngine hsEngine = null;
		private HistoryEngine fvEngine = null;
		/// <summary>
		/// The camera preview panel; it is hidden while a request, dialog or list is up and shown
		/// again through SetActiveMode or HandleFormRepaint.
		/// </summary>
		public Panel m_panel = null;
		public Form	 m_form = null;
		private SoundPlay snd = null;
		private Thread decodeThread = null;
		private bool mMenusExecuted = false;


		/// <summary>
		/// Decoder type of the current code, compared against the CVAR.DCD_ constants in Action and
		/// passed to the parser.
		/// </summary>
		private int codeType = 0;

		BParser ps = null;
		private bool canDecode = true;
		/// <summary>
		/// Milliseconds since midnight of the last camera start or dialog close; cam_onDecode
		/// ignores decodes that come within 1500 ms of it.
		/// </summary>
		private double cTime = 0;
		/// <summary>
		/// Name taken from a replayed history or favorites item; when set it replaces the generated
		/// history name once and is then cleared.
		/// </summary>
		private string itemHistory = "";
		/// <summary>
		/// Provider id used for the next history item; filled from a replayed item or from the
		/// parser, and reset to empty after each scan.
		/// </summary>
		private string m_ProviderID = "";
		private ArrayList urls = new ArrayList();
		private IntPtr m_hwnd;
		/// <summary>
		/// Output buffers of BParser.Parse for the item title and provider id; they are reused
		/// across scans and decoded with CVAR.enc.
		/// </summary>
		private byte[] iTitle = new byte[CVAR.TITLE_LENGTH];//item title
		private byte[] iPvID = new byte[64];//item Provider id
		private CVAR.T_IMODE_ServiceType obType;
		public HttpConnection_N conn = null;
		/// <summary>
		/// Bytes of the code being resolved; written by every entry point before Action starts and
		/// possibly replaced by encBCode after parsing.
		/// </summary>
		private byte[] m_bcode;
		DeviceID devID = new DeviceID();
		private string xmessage = "";
		public string m_AppPath = "";
		public Bitmap bmpSplash = null;
		public Bitmap bmpAbout = null;
		public string m_Platform = "";
		public string m_URL = "";
		public string m_eURL = "";
		/// <summary>
		/// Every path in the code shown here sets this back to -1, and while it is -1 Action pauses
		/// the camera, plays the sound and adds history items.
		/// </summary>
		private int countUrl = -1;
		public string m_UserID = "";
		public string m_AppName = "";
		private bool im_status = true;
		/// <summary>
		/// Parser output that replaces m_bcode whenever the parser reports im_status as true.
		/// </summary>
		private byte[] encBCode = new byte[1024];// for bericode
		public string mConnType = "";
		/// <summary>
		/// True sends every code through the system browser and exits the application; false
		/// fetches the reply directly over HttpConnection_N.
		/// </summary>
		private bool bBrowser = true;///by default
		/// <summary>
		/// Action digit taken from the server reply; ExecuteResponse uses it for web links and it
		/// is stored with each history item.
		/// </summary>
		private int aType = 8;
		/// <summary>
		/// Value and label for the history entry of the current scan, set by whichever action
		/// branch runs.
		/// </summary>
		private string iHisValue = "";
		private string iHisName = "";
		private string bcodeS = "";
		/// <summary>
		/// Set before a worker thread starts and on focus loss, and cleared when a scan ends or the
		/// camera restarts; while set, cam_onDecode drops every decode.
		/// </summary>
		private bool busy = false;
		public CameraControl cam = null;
		/// <summary>
		/// Overlay that shows progress text; it starts hidden in the middle third of the form and
		/// HandleFormRepaint stretches it over the whole form.
		/// </summary>
		private Connecting connPan = new Connecting("");
		public  DialogResult HelpDialogResults = DialogResult.None;
		private string APP_NAME = "";//Scanlife, Flashtag, ..	
		/// <summary>
		/// Passed to every BParser.Parse call; only one APP_NAME value turns it on.
		/// </summary>
		private bool USE_ENC = false; // use Base64Encoding
		private bool FROM_HISTORY = false;// if code from Hostory
		private WidgetParser iXMLParser = new WidgetParser();
		/// <summary>
		/// Code types the camera may decode, sent to CameraInit; kept at 4 unless alc.dat or a
		/// server config gives a positive number.
		/// </summary>
		private int iAllowedCodes = 4;
		/// <summary>
		/// Server-assigned id persisted in guid.dat and sent with every connection string; 0 until
		/// the server supplies one.
		/// </summary>
		private int iGUID = 0;// gUID 
		private System.Windows.Forms.Timer timerResume = null;
		private System.Windows.Forms.Timer timerFocus = null;
		/// <summary>
		/// Set after a focus gain so the next TCameraOn repaint shows the camera panel once and
		/// then clears the flag.
		/// </summary>
		public static bool PanelGoingToBeVisible = false;
		
		public UIController()
		{
		}

		/// <summary>
		/// Wires the controller to the main form and the camera panel: the parser is bound to the
		/// panel's window handle, the overlay is added to the form, and the two resume and focus
		/// timers are created disabled. LoadSettings must still run before a scan, since it sets
		/// m_AppPath and creates the sound and history objects.
		/// </summary>
		public UIController(Form mainForm, Panel cameraPanel,string APP_NAME)
		{     
			this.APP_NAME = APP_NAME;

			// The same handle is given to BParser here and to CameraInit later, so the camera
			// draws into this panel.
			m_hwnd = WinAPI.GetHWnd(cameraPanel);

			cameraPanel.Click += new EventHandler(cameraPanel_Click);
			m_form = mainForm;
			m_panel = cameraPanel;

			ps = new BParser(m_hwnd);
			// Initial geometry only; HandleFormRepaint later resizes the overlay to fill the form.
			connPan.Top = (m_form.Height / 3);
			connPan.Left = 0;
			connPan.Height = (m_form.Height / 3);
			connPan.Visible = false;
			connPan.Width = m_form.Width;
			m_form.Controls.Add(connPan);
			connPan.Paint += new PaintEventHandler(connPan_Paint);

			if (APP_NAME == "BIDI") {
				USE_ENC = true;
			}

			// The two timers form a chain: ResumeCamera arms timerResume, its tick resumes the
			// camera and arms timerFocus, and that tick focuses the form, each 100 ms apart.
			timerResume = new System.Windows.Forms.Timer();
			timerFocus = new System.Windows.Forms.Timer();
			
			timerResume.Interval = 100;
			timerFocus.Interval = 100;
			
			timerFocus.Tick += new EventHandler(FocusHandler);
			timerResume.Tick += new EventHandler(ResumeHandler);
			
			timerFocus.Enabled = false;
			timerResume.Enabled = false;
		}

		private void cameraPanel_Click(object sender, EventArgs e)
		{
			MessageBox.Show("Panel has a focus");
		}

		/// <summary>
		/// First step of the resume chain; it disables itself so the camera resumes once per
		/// ResumeCamera call, and hands over to the focus timer.
		/// </summary>
		public void ResumeHandler(Object sender, EventArgs e)
		{
			cam.setResumeCamera();
			timerResume.Enabled = false;
			timerFocus.Enabled = true;
		}

		/// <summary>
		/// Last step of the chain; returning focus to the form after the camera resumes lets
		/// Form1_GotFocus run again.
		/// </summary>
		public void FocusHandler(Object sender, EventArgs e)
		{
			m_form.Focus();
			timerFocus.Enabled = false;
		}

		private void connPan_Paint(object sender, PaintEventArgs e)
		{
			HandleFormRepaint();
		}

		/// <summary>
		/// Reads KEYS.ini and switches on TMenu flags named in its [MENU] section; a flag is only
		/// ever set to true here, never back to false. The first exception ends reading, so a MENU
		/// line without '=' makes Substring throw and leaves all later keys unread.
		/// </summary>
		public void LoadINISettings()
		{
			try
			{
				string sec = "";
				string strLine,value;
				int p;

				// Relies on m_AppPath, so LoadSettings must run first; a missing file goes
				// straight to the catch and leaves every flag as it was.
				TextReader f = new StreamReader(m_AppPath+"KEYS.ini");

				while ((strLine=f.ReadLine()) != null)
				{
					// Lines starting with ';' are comments, and empty lines are skipped.
					if (strLine.Length > 0 && strLine[0]!=';')
					{
						// A line such as [MENU] sets sec to MENU; keys are only acted on while the
						// last header seen is MENU.
						if (strLine[0]=='[' && strLine[strLine.Length-1]==']')
						{
							sec = strLine.Substring(1,strLine.Length-2);
						}
						else if (sec == "MENU")
						{
							// For HISTORY=on, p is 7, value becomes HISTORY and strLine becomes
							// on, which ToUpper matches against ON.
							p = strLine.IndexOf('=');
							value = strLine.Substring(0,p);
							strLine = strLine.Substring(p+1,strLine.Length-p-1);
							if (value == "SHORT_CUT_CODE")
								if (strLine.ToUpper()=="ON")
									TMenu.SHORT_CODE = true;
							if (value == "HISTORY")
								if (strLine.ToUpper()=="ON")
									TMenu.HISTORY = true;
							if (value == "INVITE_FRIEND")
								if (strLine.ToUpper()=="ON")
									TMenu.INVITE_FRIEND = true;
							if (value == "UPDATE")
								if (strLine.ToUpper()=="ON")
									TMenu.UPDATE = true;
							if (value == "HELP")
								if (strLine.ToUpper()=="ON")
									TMenu.HELP = true;
							if (value == "ABOUT")
								if (strLine.ToUpper()=="ON")
									TMenu.ABOUT = true;
							if (value == "PROVIDER_ID")
								if (strLine.ToUpper()=="ON")
									TMenu.PROVIDER_ID = true;
							if (value == "AUDIO")
								if (strLine.ToUpper()=="ON")
									TMenu.AUDIO = true;
							if (value == "EXIT")
							{								
								if (strLine.ToUpper()=="ON")
									TMenu.EXIT = true;
							}
						}
					}
				}
				// Reached only when the whole file is read without error; an exception skips the
				// Close.
				f.Close();
					
			} 
			catch(Exception eg)
			{
			}
		}

		/// <summary>
		/// Loads the configuration files in a fixed order and returns false as soon as a required
		/// one is missing or empty. Required are connection.ini, urls.ini with at least one line,
		/// config.ini with a non-empty first line, and both bitmaps; any exception also returns
		/// false. The optional files (scan count, marketing info, guid, user id, audio, allowed
		/// codes) fall back to defaults or recreate themselves.
		/// </summary>
		public bool LoadSettings()
		{
			string bmp1 = "bmp/1.jpg";
			string bmp2 = "bmp/2.jpg";

			// Settings files are read from the folder of the executable, and a trailing separator
			// is added so names can be appended.
			m_AppPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);
			m_AppPath = m_AppPath + Path.DirectorySeparatorChar;			
			try
			{
				// Only the exact words BROWSER and DIRECT change the mode; any other first line
				// keeps bBrowser at its default of true.
				StreamReader fc = new StreamReader(m_AppPath+"connection.ini");
				mConnType = fc.ReadLine();
				if (mConnType == "BROWSER")
					bBrowser = true;
				if (mConnType == "DIRECT")
					bBrowser = false;

				fc.Close();

				//read the list of URL
				TextReader urlI = new StreamReader(m_AppPath+"urls.ini");
				// Every line, blank ones included, is added to urls; an empty file returns false.
				string line1 = urlI.ReadLine();
				while (line1 != null)
				{
                    urls.Add(line1);
					line1 = urlI.ReadLine();
				}
				urlI.Close();
				if (urls.Count == 0)
					return false;

				// Only the first line is used; it becomes both the base URL and the direct-mode
				// URL m_eURL.
				TextReader f = new StreamReader(m_AppPath+"config.ini");
				m_URL = f.ReadLine();
				f.Close();
				if (m_URL == null || m_URL == "")
					return false;
				
				m_eURL = m_URL;
				// Both images are loaded eagerly, so a missing splash or about image makes the
				// whole load fail.
				bmpSplash = new System.Drawing.Bitmap(m_AppPath+bmp1);				
				bmpAbout = new System.Drawing.Bitmap(m_AppPath+bmp2);
				
				// GetScan creates scancount.dat with 1 when it is missing, so a first run counts
				// as one scan and decoderCounter is 1.
				decoderCounter = GetScan();

				GetMKTInfo();

				// With decoderCounter 0 or 1 and the questions still enabled, mktqFeed is turned
				// on for this session.
				if (decoderCounter < 2) {
					if (showMKTQuestions) {
						mktqFeed = true;
					}
				}
				
				GetGUID();
				
				// A missing user.ini marks a first launch and rewrites the scan count to 0 on
				// disk; decoderCounter keeps the value already read.
				TextReader f2 = null;
				try															
				{				
					f2 = new StreamReader(m_AppPath+"user.ini");
					m_UserID = f2.ReadLine();
				}
				catch(Exception e4)
				{
					firstLaunch = true;
					TextWriter fs1 = new StreamWriter(m_AppPath+"scancount.dat");
					fs1.WriteLine("0");
					fs1.Close();
				}
				finally
				{
					if (f2 != null)
						f2.Close();
				}

				// The sound player and both history engines are created only here, so Action and
				// the history screens depend on LoadSettings having succeeded.
				snd = new SoundPlay(m_AppPath);
				hsEngine = new HistoryEngine(m_AppPath, "1.7.0");
				hsEngine.LoadHistory();

				fvEngine = new HistoryEngine(m_AppPath, "1.7.0", "favorites.dat");
				fvEngine.LoadHistory();	
			
				ReadAudioSettings(); //read audio setting
				GetAllowedCodes();
			}
			catch(Exception eg)
			{
				return false;
			}
			return true;
		}

		/**
		 * Event Handling method if got Form Focus
		 * */
		public void Form1_GotFocus(object sender, EventArgs e)
		{
			SetTargetVisible(false);
			if (Exiting) return;
			if (m_AppState == TAppState.TConnToServer || m_AppState == TAppState.TMenu)
				return;

			// One focus gain while in TLaunchingExternalSep is consumed by moving to
			// TLaunchingExternal, so the camera is not restarted while an external application
			// opens.
			if (m_AppState == TAppState.TLaunchingExternalSep) {
				m_AppState = TAppState.TLaunchingExternal;
				return;				
			}

			// Restarts the camera and clears busy so decodes are accepted again after a dialog or
			// an external application returns focus.
			StartCamera();
			busy = false;
			HandleFormRepaint();

			// Set after the repaint, so the camera panel is shown by the next TCameraOn repaint
			// rather than this one.
			PanelGoingToBeVisible = true;
		}
		
		/**
		 * Event Handling method if lost Form Focus
		 * */
		public void Form1_LostFocus(object sender, EventArgs e)
		{
			// Skipped while a scan is running, so focus lost to a dialog or launched application
			// during Action does not release the camera underneath it.
			SetTargetVisible(false);
			if (Exiting) return;
			if (busy) return;
			if (cam == null) return;
			// The camera object is released and dropped only when DTools.CheckNativeCamera is
			// true; otherwise it stays and is resumed on the next focus gain.
			if (DTools.CheckNativeCamera()) {
				cam.ReleaseCamera();
				if (cam != null) {
					cam.CAMERA_READY = false;
					cam.ReleaseCamera();
					Thread.Sleep(300);
					cam = null;
				}
				CameraReleased = true;
			}

			// Moving off TCameraOn is what lets StartCamera run again on the next focus gain.
			if (m_AppState == TAppState.TCameraOn)
				m_AppState = TAppState.TCameraOff;
			
			m_panel.Visible = false;		

			// Blocks decodes until Form1_GotFocus clears it.
			busy = true;
		}

		/// <summary>
		/// Shutdown cleanup: turns the camera off, ends or abandons the connection, and disposes
		/// the help screens and both history dialogs so they are recreated if used again.
		/// </summary>
		public void Release()
		{	
			if (cam != null) 
			{
				cam.CAMERA_READY = false;
				//Switch off camera!
				cam.ReleaseCamera();
				Thread.Sleep(300);
			}
			// Without a live connection the cancel path still runs, so onThreadFinished fires in
			// either case.
			if (conn != null)
			{			
				conn.ReleaseConnection();
			}
			else
				conn_onHttpCanceled();
			
			if(sc != null)
			{
				sc.Dispose();
				sc	= null;
			}
			if (pHistory != null)
			{
				pHistory.Dispose();
				pHistory = null;
			}
			if (pFHistory != null)
			{
				pFHistory.Dispose();
				pFHistory = null;
			}
		}

		/// <summary>
		/// Clears the connection and thread references and raises onThreadFinished; an exception
		/// from the event, including NullReferenceException when nothing is subscribed, is
		/// swallowed.
		/// </summary>
		private void conn_onHttpCanceled()
		{	
			conn = null;
			if (tr != null)
				tr = null;
			try
			{
				onThreadFinished();
			} 
			catch(Exception ef)
			{
			}


		}
		
		/// <summary>
		/// Cancels the request in progress from the UI. The flag set in finally makes the worker
		/// return quietly once GetDataByCode comes back, and the camera is restarted here instead.
		/// A null conn throws NullReferenceException, which is caught, so cancelling with no
		/// request still restores the camera.
		/// </summary>
		public void CancelConnection()
		{
			try
			{
				conn.ReleaseConnection();
			}
			catch(NullReferenceException)
			{
				
			}
			finally
			{
				// Checked by Action right after each GetDataByCode call; whichever path sees it
				// first resets it.
				isHttpForceCanceled = true;
				Application.DoEvents();
				busy = false;
				m_panel.Visible = true;
				m_AppState = TAppState.TCameraOff;
				SetActiveMode();
			}
		}

		/// <summary>
		/// Shows the camera panel and restarts the camera; StartCamera only acts when m_AppState is
		/// not TCameraOn, which is why callers set TCameraOff first.
		/// </summary>
		private void SetActiveMode()
		{			
			m_panel.Visible = true;
			StartCamera();			
		}

		/// <summary>
		/// Turns scanning on: creates and initialises the camera on first use, otherwise resumes it
		/// through the timer chain if it reports ready. A failed CameraInit shows a message and
		/// exits the application.
		/// </summary>
		public void StartCamera() 
		{			
			SetTargetVisible(true);
			// The aiming target is shown even when the camera is already on and nothing else
			// changes.
			if (m_AppState == TAppState.TCameraOn) return;
			
			m_AppState = TAppState.TCameraOn;
			AllInvalidate();
			// The camera is created lazily and again after Form1_LostFocus has released and
			// dropped it.
			if (cam==null) 
			{
				cam = new CameraControl();
				cam.onDecode += new LorsaNo.UI.CameraDriver.DecodedMedia(cam_onDecode);
				// iAllowedCodes at this moment decides which codes the new camera decodes; later
				// changes reach it through SaveAllowedCodes.
				if (!cam.CameraInit(m_hwnd, DeviceID.DEVICE_NAME, iAllowedCodes)) {
					MessageBox.Show(TXT.CAMERA_IN_USE);
					((MainForm1)m_form).Exit();
					return;
				}

			}
			else
			{
				// An existing camera that is not ready is left as it is.
				if (cam.CAMERA_READY)
					ResumeCamera();
			}
			// Starts within 1000 ms of the last recorded start do not move cTime. Example: cTime
			// 10000, start at 10500 returns early; a decode at 11200 gives 1200, under 1500, and
			// is ignored, while one at 11600 is accepted.
			if ((DateTime.Now.TimeOfDay.TotalMilliseconds - cTime) < 1000)
				return;
			cTime = DateTime.Now.TimeOfDay.TotalMilliseconds;
		}

		/// <summary>
		/// Disabling both timers first drops any pending resume or focus step, so the camera stays
		/// paused.
		/// </summary>
		private void PauseCamera()
		{
			timerFocus.Enabled = false;
			timerResume.Enabled = false;
			cam.setPauseCamera();
		}

		private void ResumeCamera() 
		{
			// Mono's Windows Forms ties a Timer to the thread that enables it, so a worker's call
			// (the resolving thread) is handed to the form's thread.
			if (m_form.InvokeRequired)
			{
				m_form.BeginInvoke(new MethodInvoker(ResumeCamera));
				return;
			}
			timerResume.Enabled = true;
		}
		
		private void resumeThread() 
		{
			Thread.Sleep(100);
			cam.setResumeCamera();
		}

		/// <summary>
		/// Repainting the overlay triggers connPan_Paint, which runs HandleFormRepaint, so this is
		/// how state changes reach the menu and panels.
		/// </summary>
		public void AllInvalidate() 
		{
			connPan.Invalidate();
			m_form.Invalidate();		
		}
		/// <summary>
		/// Asks the server for an update by running Action with the marker code UPDATE; codeType is
		/// not changed, and Action checks the text before any code-type branch.
		/// </summary>
		public void Update() 
		{			
			m_bcode = CVAR.enc.GetBytes("UPDATE");
			busy = true;
			m_panel.Visible = false;
			
			ThreadStart decodeThreadStart = new ThreadStart(Action);
			decodeThread = null;			
			decodeThread = new Thread(decodeThreadStart);
			decodeThread.Start();
		}

		/// <summary>
		/// This is event handling callback function
		/// Event "CameraControl.onDecode" and this method will be invoke 
		/// </summary>
		/// <param name="code">bytes of the decoded barcode</param>
		/// <param name="pCodeType">TCodeType from CameraControl</param>
		private void cam_onDecode(byte[] code, int pCodeType)
		{
			// A scan, dialog or lost focus is in progress, so the decode is dropped without
			// re-arming the camera thread.
			if (busy == true)  {
				return;
			}			
			// Ignores decodes that arrive within 1.5 s of the last camera start or dialog close,
			// and re-arms the camera thread so scanning continues. cTime is milliseconds since
			// midnight, so a gap across midnight comes out large and negative and is not a wait.
			if (Math.Abs(DateTime.Now.TimeOfDay.TotalMilliseconds - cTime) < 1500) {
				cam.CreateCameraThread();  // invoke camera Thread
				return;
			}
			
			// With SetNoDecode active every decode is discarded but scanning continues.
			if (noDecode == true) {
				cam.CreateCameraThread();  // invoke camera Thread
				return;
			}

			// busy and the hidden panel must be set before the worker starts, so a second decode
			// on this path cannot start another Action.
			busy = true;
			m_panel.Visible = false;			
			codeType = pCodeType;

			// The camera buffer may carry zero padding; only the bytes before the first zero are
			// kept.
			m_bcode = CleanCode(code);
			ThreadStart decodeThreadStart = new ThreadStart(Action);
			decodeThread = null;			
			decodeThread = new Thread(decodeThreadStart);
			decodeThread.Start();			
		}

		/// <summary>
		/// Returns a new array with the bytes up to, not including, the first zero byte. Example:
		/// {65, 66, 0, 67} gives {65, 66}; an array with no zero is copied whole, and one starting
		/// with zero gives an empty array.
		/// </summary>
		private byte[] CleanCode(byte[] code)
		{
			int i=0;
			// The length test comes first, so an array without a zero does not read past its end.
			while (i < code.Length && code[i] != 0)
				i++;
			byte[] res = new byte[i];
			MemoryStream ms = new MemoryStream(code);
			ms.Read(res, 0, i);
			
			return res;
		}

		/// <summary>
		/// Worker-thread body that resolves m_bcode. It builds a connection (fixed resolver in
		/// browser mode, m_eURL in direct mode), then takes one path: UPDATE, a QR code shown as
		/// text, EZ codes, or DataMatrix codes. Each server path builds a connection string and
		/// either opens the browser and exits, or fetches the reply and runs it through
		/// ExecuteResponseXML or ExecuteResponse. A successful run counts the scan and rewrites the
		/// newest history entry with the value, name and icon the action produced.
		/// </summary>
		private void Action() 
		{
            string connStr = "", iString = "", dataStr = "";
			HttpConnection_N myConn= null;
			
			// In browser mode the resolver address is fixed and m_eURL is not used.
			if (bBrowser) 
			{				
				myConn = new HttpConnection_N(m_Platform, "http://www.resolver.example/wap/resolver",m_UserID, DeviceID.DEVICE_PLATFORM);
			}
			else 
			{
				myConn = new HttpConnection_N(m_Platform, m_eURL,m_UserID, DeviceID.DEVICE_PLATFORM);
			}

			// Published in a field so CancelConnection on the UI thread can release this same
			// connection.
			conn = myConn;
			string codeS = CVAR.enc.GetString(m_bcode,0, m_bcode.Length);
			
			// For real scans the camera is paused and the sound played before any network work;
			// update requests skip this.
			if (countUrl == -1 && codeS != "UPDATE")
			{
				PauseCamera();
				m_AppState = TAppState.TCameraOff;
			    if (AudioEnabled)
					snd.Play();
			}

			// Update path: the reply can be XML handled by ExecuteResponseXML, one exact
			// no-updates text, or the bracketed format read by ExecuteResponse.
			if (codeS == "UPDATE") 
			{
				m_AppState = TAppState.TConnToServer;
				isHttpForceCanceled = false;
				AllInvalidate();
				// The marker UPDATE is itself passed as the code, so the server receives the
				// request through the same connection string as a scan.
				connStr = conn.GetConnString(codeS, dataStr, mktqAnswers, mktqFeed, iGUID);
				// Browser mode hands the whole request to the browser and closes the application,
				// so nothing after this runs.
				if(bBrowser)
				{
					sysAct.LaunchBrowser(connStr);
					busy = false;
					((MainForm1)m_form).Exit();
					return;
				}
				else
				 	iString = conn.GetDataByCode();
				// CancelConnection already restored the camera, so the worker just stops.
				if (isHttpForceCanceled) 
				{
					isHttpForceCanceled = false;
					return;
				}
				// The test lowers the case of the reply first, so an upper-case XML declaration is
				// also treated as XML.
				if (iString.ToLower().StartsWith("<?xml")) {
					int rr = ExecuteResponseXML(iString);
					if (rr == -1)
					{
						busy = false;
						Application.DoEvents();						
						busy = false;
						m_panel.Visible = true;
						m_AppState = TAppState.TCameraOff;
						SetActiveMode();
					}
					return;
				}
				else if (iString == "[START][DM][INFO]No Updates are available at this time[END]") 
				{
					SetActiveMode();
					MessageBox.Show(TXT.NO_UPDATES);
				}
				else 
				{
					// Any other reply goes through the bracketed-format parser, which shows its
					// own error when the format does not match.
					ExecuteResponse(iString);
				}
				busy = false;
				conn = null;
				return;
			}//====UPDATE
			
			// QR content is only shown in a message box; busy is cleared but the camera stays
			// paused, and the next focus gain restarts it.
			if (codeType == CVAR.DCD_QR) // QR code
			{
				MessageBox.Show(codeS);				
				busy = false;
				return;
			}
			
			// EZ path: the code is normalised, parsed, stored in history and sent to the server;
			// the reply is handled after the branches.
			if (codeType == CVAR.DCD_EZ ||codeType == CVAR.DCD_EZS) {
				// Drops leading bytes equal to 48 from m_bcode before parsing.
				EZ_LeaveZerros();
				CVAR.T_IMODE_ServiceType sType = CVAR.T_IMODE_ServiceType.E_IMODE_S_Reserved;
				CVAR.T_IMODE_BarcodeType bType = CVAR.T_IMODE_BarcodeType.E_IMODE_B_BASIC;
				ps.Parse(m_bcode, codeType, ref sType, ref bType, ref iTitle, ref iPvID, ref encBCode, ref im_status, USE_ENC);
				codeS = CVAR.enc.GetString(m_bcode, 0, m_bcode.Length);
				LeaveZerroBytes(ref codeS);
				// Lower-casing happens before the history item is built, so history and the server
				// both see the lower-case text.
				codeS = codeS.ToLower();

				if (codeType == CVAR.DCD_EZ) {
					dataStr = "EZ";
				}
				
				if (codeType == CVAR.DCD_EZS) {
					dataStr = "EZS";
				}

				// For one APP_NAME value the history name is the scan time; for all others it is
				// the code with zero characters removed, plus a separate timestamp.
				if (countUrl == -1)
				{						
					HistoryItem hi = new HistoryItem();
					hi.value=codeS;
					if (APP_NAME == "FLASHCODE") 
					{
						hi.name = DateTime.Now.ToShortDateString() +" "+ DateTime.Now.ToLongTimeString();
					}
					else 
					{
						RemoveZChar(ref codeS);
						hi.name = codeS;
						hi.timestamp = DateTime.Now.ToShortDateString() +" "+ DateTime.Now.ToLongTimeString();
					}
                    
					if (codeType == CVAR.DCD_EZ) hi.providerID = codeS;
					if (codeType == CVAR.DCD_EZS) hi.providerID = "EZS" + codeS;
					
					// A replayed history or favorites name wins over the generated one and is used
					// only once.
					if (itemHistory != "")
						hi.name = itemHistory;
					itemHistory = "";
						
					hi.data=codeS; hi.flag=codeType;								
					// EZ is the only path that reports a failed history insert to the user.
					if (!hsEngine.NewItem(hi))
						MessageBox.Show("Can't add item to history!");
				}

				// Setting TConnToServer before AllInvalidate makes the repaint show the
				// contacting-server overlay and the Cancel menu label.
				m_AppState = TAppState.TConnToServer;
				isHttpForceCanceled = false;
				AllInvalidate();
				connStr = conn.GetConnString(codeS, dataStr, mktqAnswers, mktqFeed, iGUID);	

				// In browser mode the camera is marked not ready before the application exits, so
				// nothing tries to resume it.
				if(bBrowser)
				{					
					cam.CAMERA_READY = false;
					sysAct.LaunchBrowser(connStr);
					busy = false;
					((MainForm1)m_form).Exit();
					return;
				}
				else
				{

					iString = conn.GetDataByCode();
					if (isHttpForceCanceled) 
					{
						isHttpForceCanceled = false;
						return;
					}
				}
			}
			
			// DataMatrix path; the history item is flagged DCD_DMP, which Favorites and History
			// map back to DCD_DM when replaying.
			if (codeType == CVAR.DCD_DM ||codeType == CVAR.DCD_DMS) {
				CVAR.T_IMODE_ServiceType sType = CVAR.T_IMODE_ServiceType.E_IMODE_S_Reserved;
				CVAR.T_IMODE_BarcodeType bType = CVAR.T_IMODE_BarcodeType.E_IMODE_B_BASIC;
				ps.Parse(m_bcode, codeType, ref sType, ref bType, ref iTitle, ref iPvID, ref encBCode, ref im_status, USE_ENC);

				// ch keeps the code as it was before parsing; the connection string and the
				// history text use it even though Parse can change m_bcode through encBCode.
				byte[] ch = m_bcode;
				// bType is set to premium here whatever Parse returned, so the server path below
				// is the one taken.
				bType = CVAR.T_IMODE_BarcodeType.E_IMODE_B_PREMIUM;
				if (bType == CVAR.T_IMODE_BarcodeType.E_IMODE_B_PREMIUM) {

					if (codeType == CVAR.DCD_DM) {
						dataStr = "DM";
					}
					
					if (codeType == CVAR.DCD_DMS) {
						dataStr = "DMS";
					}
						
					// Carriage returns are stripped from value, name and data before the item is
					// stored.
					if (countUrl == -1)
					{
						HistoryItem hi = new HistoryItem();
						hi.value = CVAR.enc.GetString(ch,0, ch.Length);
						LeaveZerroBytes(ref hi.value);
					
						if (itemHistory != "")
							hi.name = itemHistory;
						itemHistory = "";
						
						if (APP_NAME == "FLASHCODE") 
						{
							hi.name = DateTime.Now.ToShortDateString() +" "+ DateTime.Now.ToLongTimeString();
						}
						else 
						{	
							string n = CVAR.enc.GetString(ch,0, ch.Length);
							RemoveZChar(ref n);
							hi.name = n;
							hi.timestamp = DateTime.Now.ToShortDateString() +" "+ DateTime.Now.ToLongTimeString();
						}


						hi.flag = CVAR.DCD_DMP;
                        if (codeType == CVAR.DCD_DM)
						    hi.providerID = CVAR.enc.GetString(ch,0, ch.Length);
						if (codeType == CVAR.DCD_DMS)
						    hi.providerID = "DMS" + CVAR.enc.GetString(ch,0, ch.Length);
						hi.data = CVAR.enc.GetString(ch,0, ch.Length);
						RemoveReturnChar(ref hi.value);
						RemoveReturnChar(ref hi.name);
						RemoveReturnChar(ref hi.data);

						hsEngine.NewItem(hi);
					}
					m_AppState = TAppState.TConnToServer;
					isHttpForceCanceled = false;
					AllInvalidate();
					// The connection string carries the original code text, not the parsed title
					// or provider id.
					connStr = conn.GetConnString(CVAR.enc.GetString(ch,0, ch.Length), dataStr, mktqAnswers, mktqFeed, iGUID);
					
					if(bBrowser)
					{
						sysAct.LaunchBrowser(connStr);
						cam.CAMERA_READY = false;											
						((MainForm1)m_form).Exit();
						return;
					}
					else
					{
						iString = conn.GetDataByCode();
						if (isHttpForceCanceled) 
						{
							isHttpForceCanceled = false;
							return;
						}
					}
				}
				else {
					iString = "";					
					if (ExecuteResponse(iString) == -1) 
					{
						busy = false;
						return;
					}
					// Add to History
					HistoryItem hi = new HistoryItem();
					hi.value = iHisValue;
					hi.name = iHisName;
                    hi.timestamp = DateTime.Now.ToShortDateString() +" "+ DateTime.Now.ToLongTimeString();

					hi.providerID = m_ProviderID;
						
					if (itemHistory != "")
						hi.name = itemHistory;
					itemHistory = "";
					hi.data = CVAR.enc.GetString(m_bcode, 0, m_bcode.Length);							
					LeaveZerroBytes(ref hi.data);
					hi.flag = CVAR.DCD_DMB;
					hi.type = GetIconNum();
					hi.actionType = aType;
					hsEngine.NewItem(hi);
						
					m_ProviderID = "";										
					FROM_HISTORY = false;
					busy = false;
						
					m_AppState = TAppState.TCameraOff;
					busy = false;
					SetActiveMode();
					countUrl = -1;
					return;						
				}
			}		
			
			
			// XML replies must begin with the declaration exactly as written; anything else is
			// read as the bracketed format.
			int resu = 0;
			if (iString.StartsWith("<?xml"))
				resu = ExecuteResponseXML(iString);
			else
			resu = ExecuteResponse(iString);
			// Mono does not always give the main form its focus back (Form1_GotFocus) when a dialog
			// of this thread closes, so a text reply that launched nothing restarts the camera here.
			if (m_AppState == TAppState.TConnected)
				SetActiveMode();
			// A failed or cancelled reply is not counted and leaves the history entry created
			// above unchanged.
			if (resu == -1) 
			{						
				busy = false;
				return;
			}
			// Counts the scan in scancount.dat; LoadSettings reads the total at the next start.
			AddScan();
			HistoryItem hi2 = new HistoryItem();
			hi2.value = iHisValue;
			hi2.name = iHisName;
			hi2.timestamp = DateTime.Now.ToShortDateString() +" "+ DateTime.Now.ToLongTimeString();
			if (itemHistory != "")
							hi2.name = itemHistory;
						itemHistory = "";
			hi2.type = GetIconNum();
			hi2.actionType = aType;
			// UpdateTop overwrites the newest entry, the one added earlier in this run, with what
			// the action reported, so the list shows the resolved number or URL rather than the
			// raw code.
			hsEngine.UpdateTop(hi2);
			m_ProviderID = "";										
			busy = false;
			FROM_HISTORY = false;
		}

		/// <summary>
		/// True only for strings of at most 18 characters that are all hex digits and have a hex
		/// letter among the first five. Example: 12A45 is true; 12345 is false because its first
		/// five are all digits; 12G45 is false because G is not hex.
		/// </summary>
		private bool isCylavikDM(string barcode)
		{
			if (barcode.Length > 18) return false;
			bool flag = false;
			for (int i = 0; i < barcode.Length; i++) {
				char c = barcode[i];
				if (!isHex(c)) return false; 
				if (i < 5)
					if (!Char.IsDigit(c)) {
						if (isHex(c)) {
							flag = true;
						}					
					}
			}
		
			if (!flag) return false;
			return true;
		}

		/// <summary>
		/// Accepts 0–9 and A–F in either case; Char.IsDigit also accepts other Unicode decimal
		/// digits.
		/// </summary>
		private bool isHex(char c)
		{
			if (Char.IsDigit(c)) return true;
			if (c== 'A' || c=='B' || c=='C' || c=='D' || c=='E' || c=='F' ||
				c == 'a' || c=='b' || c=='c' || c=='d' || c=='e' || c=='f') return true;			
			return false;
		}

		/// <summary>
		/// Maps the service type of the last action to the icon number stored with a history item;
		/// any type not listed, including Reserved, gives 0.
		/// </summary>
		private int GetIconNum()
		{
			int now = 0;
			switch (obType)
			{
			case  CVAR.T_IMODE_ServiceType.E_IMODE_S_NOTE:
				now =10;
				break;
			case  CVAR.T_IMODE_ServiceType.E_IMODE_S_CALENDAR:
				now =9;
				break;
			case  CVAR.T_IMODE_ServiceType.E_IMODE_S_CONTACT:
				now =6;
				break;				
			case  CVAR.T_IMODE_ServiceType.E_IMODE_S_DATAFORM:
				now =7;
				break;
			case  CVAR.T_IMODE_ServiceType.E_IMODE_S_EMAIL:
				now =3;
				break;
			case  CVAR.T_IMODE_ServiceType.E_IMODE_S_MENUS:
				now =8;
				break;
			case  CVAR.T_IMODE_ServiceType.E_IMODE_S_MMS:
				now =5;
				break;
			case  CVAR.T_IMODE_ServiceType.E_IMODE_S_SMS:
				now =2;
				break;
			case  CVAR.T_IMODE_ServiceType.E_IMODE_S_TEL:
				now =1;
				break;
			case  CVAR.T_IMODE_ServiceType.E_IMODE_S_WEB:
				now =4;
				break;
			}
			
			return now;
		}

		/// <summary>
		/// Removes every occurrence of lStr from data, not only the first.
		/// </summary>
		private void LeaveStr(ref string data, string lStr)
		{
			data = data.Replace(lStr, "");
		}

		/// <summary>
		/// Runs one action object from an XML reply and records its service type in obType for the
		/// history icon. Types are matched with GetType equality, so only these exact classes are
		/// handled; anything else shows the not-supported message. When canChangeHistoryIcon is
		/// false, as for a choice from a multi-action menu, the history value and name are left as
		/// the caller set them.
		/// </summary>
		private void DoCylavikActions(object obj, bool canChangeHistoryIcon)
		{
			// Every supported type sets m_AppState to TLaunchingExternal before starting its
			// action, so the next focus gain sees that state.
			if (obj.GetType() == typeof(Basic_TEL))
			{
				//Make Call Action
				Basic_TEL be = (Basic_TEL)obj;
				obType = CVAR.T_IMODE_ServiceType.E_IMODE_S_TEL;
				if (canChangeHistoryIcon)
				{
					iHisValue = be.Num;
					iHisName = be.Num;
				}
				m_AppState = TAppState.TLaunchingExternal;
				AllInvalidate();
				Application.DoEvents();
				sysAct.MakeCall(be.Num);				
			}
			else if (obj.GetType() == typeof(Basic_SMS))
			{
				//Send SMS Action
				obType = CVAR.T_IMODE_ServiceType.E_IMODE_S_SMS;
				Basic_SMS be = (Basic_SMS)obj;
				if (canChangeHistoryIcon)
				{				
					iHisValue = be.Num;
					iHisName = be.Num;				
				}
				m_AppState = TAppState.TLaunchingExternal;
				sysAct.SendSMS(be.Num, be.Text);	
			}
			else if (obj.GetType() == typeof(Basic_WEB))
			{
				//Launch URL in Proper Browser
				obType = CVAR.T_IMODE_ServiceType.E_IMODE_S_WEB;
				Basic_WEB be = (Basic_WEB)obj;
				if (canChangeHistoryIcon)
				{
					iHisValue = be.Url;
					iHisName = be.Url;
				}
				m_AppState = TAppState.TLaunchingExternal;
				AllInvalidate();
				Application.DoEvents();
				sysAct.LaunchBrowser(be.Url);	
			}
			else if (obj.GetType() == typeof(Basic_Contact))
			{
				//Save Contact
				obType = CVAR.T_IMODE_ServiceType.E_IMODE_S_CONTACT;
				Basic_Contact be = (Basic_Contact)obj;
				if (canChangeHistoryIcon)
				{
					iHisValue = be.Name;
					iHisName = be.Name;
				}
				m_AppState = TAppState.TLaunchingExternal;
				AllInvalidate();
				Application.DoEvents();
				AllInvalidate();
				Application.DoEvents();
				sysAct.SaveContact(be, true);
			}
			else if (obj.GetType() == typeof(Basic_MMS))
			{
				//Send MMS Action
				obType = CVAR.T_IMODE_ServiceType.E_IMODE_S_MMS;
				Basic_MMS be = (Basic_MMS)obj;
				if (canChangeHistoryIcon)
				{
					iHisName = be.Num;
					iHisValue = be.Num;				
				}
				m_AppState = TAppState.TLaunchingExternal;
				AllInvalidate();
				Application.DoEvents();
				sysAct.SendMMS(be);				
			}	
			else if (obj.GetType() == typeof(Basic_EMAIL))
			{
				//E-Mail action
				obType = CVAR.T_IMODE_ServiceType.E_IMODE_S_EMAIL;
				Basic_EMAIL be =(Basic_EMAIL)obj;
				if (canChangeHistoryIcon)
				{
					iHisValue = be.To;
					iHisName = be.To;
				}
				m_AppState = TAppState.TLaunchingExternal;
				AllInvalidate();				
				Application.DoEvents();
				sysAct.SendEmail(be);
			}	
			else if (obj.GetType() == typeof(Basic_Calendar))
			{
				//Calendar action
				obType = CVAR.T_IMODE_ServiceType.E_IMODE_S_CALENDAR;
				Basic_Calendar be = (Basic_Calendar)obj;
				if (canChangeHistoryIcon)
				{
					iHisName = be.Summary;
					iHisValue = be.Summary;
				}
				m_AppState = TAppState.TLaunchingExternal;
				AllInvalidate();
				Application.DoEvents();
				sysAct.Calendar(be);
			}
			else if (obj.GetType() == typeof(Basic_Note))
			{
				//NOTE action
				Basic_Note be = (Basic_Note)obj;
				obType = CVAR.T_IMODE_ServiceType.E_IMODE_S_NOTE;
				m_AppState = TAppState.TLaunchingExternal;
				if (canChangeHistoryIcon)
				{
					iHisName = be.NoteStr;
					iHisValue = be.NoteStr;
				}
				AllInvalidate();
				Application.DoEvents();
				MessageBox.Show(be.NoteStr,be.Title);
			}
			else 
			{
				MessageBox.Show(TXT.BARCODE_NOT_SUPPORTED);
			}
		}

		/// <summary>
		/// Handles an XML reply in two passes: system items first (messages, marketing flags,
		/// config, update notices), then the action list. It returns 0 once an action has been
		/// started or the action menu was shown, and -1 on a parse failure, a server message, a
		/// forced update, an exception, or a reply with no actions.
		/// </summary>
		public int ExecuteResponseXML(string dataFromServer)//dataFromServer includes [START] and  [END]
		{
			try
			{
				// On a parse failure the camera state is set to TCameraOff so the next focus gain
				// restarts scanning.
				if (!iXMLParser.Parse(dataFromServer, false))
				{
					MessageBox.Show(TXT.CONNECTION_ERR_WRONG_RESPONSE);
					busy = false;
					m_AppState = TAppState.TCameraOff;
					return -1;
				}
				ArrayList list = iXMLParser.getActionList();
				ArrayList slist = iXMLParser.getSystemList();

				// Items are handled in list order; a System_Message returns at once, so items
				// after it and all actions are skipped.
				if (slist.Count > 0)
					foreach(Object obj in slist)
					{
						if (obj.GetType() == typeof(System_Message)) {
							MessageBox.Show(((System_Message)obj).info);
							busy = false;
							m_AppState = TAppState.TCameraOff;
							return -1;
						}
						// The two flags only ever turn off here and are then written to
						// mktinfo.dat, so they persist across restarts.
						if (obj.GetType() == typeof(System_MKTQ))
						{
							System_MKTQ mktq_obj = (System_MKTQ)obj;
							
							if (mktq_obj.mktdisabled) {
								showMKTQuestions = false;
							}
							if (mktq_obj.answersreceived) {
								MKTAnswersReady = false;
							}
							SetMKTInfo();
						}
						
						// The guid is stored whatever its value, while allowed codes are only
						// taken when positive, so a config without them keeps the current setting.
						if (obj.GetType() == typeof(System_Config))
						{
							System_Config myobj = (System_Config)obj;
							int g = myobj.guid;
							SaveGUID(g);
							iGUID = g;
							if (myobj.allowedCodes > 0) {
								SaveAllowedCodes(myobj.allowedCodes);
								iAllowedCodes = myobj.allowedCodes;
							}
						}
						
						// A forced update asks OK or Cancel: Cancel returns -1, OK opens the
						// update URL; both stop handling of this reply.
						if (obj.GetType() == typeof(System_Update))
						{
							System_Update myobj = (System_Update)obj;
							if (myobj.force)
							{
								DialogResult d = MessageBox.Show(myobj.message,TXT.UPDATE, 
									MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
								
								if (d == DialogResult.Cancel) return -1;
								sysAct.LaunchBrowser(myobj.url);
								
								Thread.Sleep(1000);//connect active
								m_AppState = TAppState.TLaunchingExternal;
								AllInvalidate();
								Application.DoEvents();
								connPan.Stop();

								return -1;
							}
							else 
							{
								// A non-forced notice is only shown, and its answer does not
								// change what follows.
								MessageBox.Show(myobj.message,TXT.UPDATE, MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
							}
						}
					}

					
				// A single action runs at once with history updates on; with several, the user
				// chooses one in MenuCodesForm.
				if (list.Count == 1)
				{
					m_AppState = TAppState.TLaunchingExternal;
					AllInvalidate();
					Application.DoEvents();
					DoCylavikActions(list[0], true);
					return 0;
				}
				else if (list.Count > 1)
				{
					// The history label is set to the fixed Menu code text before the dialog
					// closes, whichever action is then chosen.
					MenuCodesForm ff = new MenuCodesForm();
					ff.SetData(list);
					DialogResult dialogRes = ff.ShowDialog();
					iHisName = "Menu code";
					iHisValue = "Menu code";					
					if (dialogRes == DialogResult.OK)
					{
						m_AppState = TAppState.TLaunchingExternal;
						AllInvalidate();
						Application.DoEvents();
						DoCylavikActions(ff.GetSelectedAction(), false);
						ff.Dispose();
						// The menu icon is set after the chosen action, because DoCylavikActions
						// overwrites obType with the icon of that action.
						obType = CVAR.T_IMODE_ServiceType.E_IMODE_S_MENUS;
						return 0;
					} 
					else 
					{						
						obType = CVAR.T_IMODE_ServiceType.E_IMODE_S_MENUS;
						ff.Dispose();
						busy = false;			
						m_AppState = TAppState.TCameraOff;
						return 0;
					}
				}
			}
			catch(Exception ex)
			{

			}
			// Also reached when the reply parses but holds no actions.
			return -1;
		}
		/// <summary>
		/// Executes a reply in the bracketed format, or with an empty string parses m_bcode
		/// locally, then acts on the decoded service type. A reply such as [START]3|ABC[END] gives
		/// st 8 and end 12, so bcodeS is ABC (len 12 - 8 - 1 = 3) and aType is the digit 3 just
		/// before the bar. Replies without that shape are checked against fixed texts, each showing
		/// its own message and returning -1. It returns 0 once an action has been launched or a
		/// dialog closed, and -1 when nothing was done.
		/// </summary>
		public int ExecuteResponse(string dataFromS)
		{
			// obType is reset so an earlier scan's type cannot leak into this one when parsing
			// fails to set it.
			obType = CVAR.T_IMODE_ServiceType.E_IMODE_S_Reserved;
			CVAR.T_IMODE_BarcodeType bType = CVAR.T_IMODE_BarcodeType.E_IMODE_B_BASIC;
			byte[] bData = null;
			bcodeS = "";
			// An empty string means the code is parsed on the device without a server reply.
			if (dataFromS != "")
			{
				aType = -1;
				busy = true;
				int st = dataFromS.IndexOf('|');
				int end = dataFromS.IndexOf("[END]");
				int len = end - st - 1;
				// st must be above 0 so the character before the bar, read as aType, exists.
				if (st > 0 && end > st)
				{
					bcodeS = dataFromS.Substring(st+1, len);
					try
					{
						// A non-digit before the bar makes Int32.Parse throw; the catch restarts
						// the camera and reports a wrong response.
						string sc = dataFromS.Substring(st-1,1);
						aType = Int32.Parse(sc);
					}
					catch(Exception e)
					{
						conn = null;
						busy = false;
						SetActiveMode();
						if (dataFromS == "Application Canceled") {
							return -1;
						}
						MessageBox.Show(TXT.CONNECTION_ERR_WRONG_RESPONSE);
						return -1;
					}
				}
				else 
				{
                    // On pocketpc the camera is restarted before the message; on other platforms
                    // after it.
                    if (dataFromS == "NO_NETWORK")
                    {
                        if (DeviceID.DEVICE_PLATFORM.ToLower()=="pocketpc")
                        {
                            busy = false;
                            AllInvalidate();
                            SetActiveMode();
                            countUrl = -1;
                            
                        }
				    MessageBox.Show("Your phone is not connected to cellular network.");
					if (DeviceID.DEVICE_PLATFORM.ToLower() != "pocketpc")
		    		{
						m_AppState = TAppState.TCameraOff;
						busy = false;
						SetActiveMode();
						}
                    return -1;
                    }
                    else
					if (end > 0)
				{
				    // Reached when [END] is present but there is no bar before it, which is
				    // reported as an unregistered barcode.
				    busy = false;
				    SetActiveMode();
				    countUrl = -1;
                    MessageBox.Show("Barcode is not registered");
				    return -1;
                    }
					// A cancelled request returns quietly; CancelConnection has already restored
					// the camera.
					if (dataFromS == "Application Canceled") {
						return -1;
					}
					if (dataFromS == "Connection error") {
						MessageBox.Show(TXT.CONNECTIONS_ERR_CHECK_SETTINGS);
						busy = false;
						m_AppState = TAppState.TCameraOff;
						return -1;
					}
					MessageBox.Show(TXT.CONNECTION_ERR_WRONG_RESPONSE);
					countUrl = -1;
					busy = false;
					m_AppState = TAppState.TCameraOff;
					SetActiveMode();
					return -1;
				}
				// The payload is parsed with the current codeType; obType, the title and the
				// provider id come back through the ref buffers.
				bData = ps.Parse(CVAR.enc.GetBytes(bcodeS), codeType,
					ref obType, ref bType, ref iTitle, 
					ref iPvID, ref encBCode, ref im_status, USE_ENC);
				if (im_status) m_bcode = encBCode;
			}
			else// dataFromS = ""
			{
				// Local parse; the provider id from the code is used for history only when none
				// was set by a replayed item.
				bData = ps.Parse(m_bcode, codeType, 
					ref obType, ref bType, ref iTitle, 
					ref iPvID, ref encBCode, ref im_status, USE_ENC);
				if (im_status) m_bcode = encBCode;
				if (m_ProviderID == "") 
				{
					m_ProviderID = CVAR.enc.GetString(iPvID, 0, iPvID.Length);				
					LeaveZerroBytes(ref m_ProviderID);
				}
			}
			// Every path that reaches here leaves TConnected unless its case below sets
			// TLaunchingExternal; Action restarts the camera when TConnected remains.
			m_AppState = TAppState.TConnected;
			
			countUrl = -1;
				
			string title = CVAR.enc.GetString(iTitle, 0, iTitle.Length);
			if (title == null) title = "";
			// Each case fills iHisValue and iHisName for the history entry before launching;
			// unsupported types show a message and return -1, so they are not counted as scans.
			switch(obType) 
			{
			case CVAR.T_IMODE_ServiceType.E_IMODE_S_TEL:
				{
					IMODE_TEL im_tel = new IMODE_TEL(bData);

					string msgphone = CVAR.enc.GetString(im_tel.im_number,0,im_tel.im_number.Length);
					iHisValue = msgphone;
					iHisName = msgphone;			
					m_AppState = TAppState.TLaunchingExternal;
					AllInvalidate();
					Application.DoEvents();
					sysAct.MakeCall(msgphone);
					break;
				}	
			case CVAR.T_IMODE_ServiceType.E_IMODE_S_SMS:
				{
					IMODE_SMS im_sms = new IMODE_SMS(bData);
					string msgphone = CVAR.enc.GetString(im_sms.im_to,0,im_sms.im_to.Length);
					string msgtxt = CVAR.enc.GetString(im_sms.im_body,0,im_sms.im_body.Length);
					iHisValue = msgphone;
					iHisName = msgphone;

					m_AppState = TAppState.TLaunchingExternal;
					AllInvalidate();
					Application.DoEvents();
					sysAct.SendSMS(msgphone, msgtxt);
					break;
				}

			case CVAR.T_IMODE_ServiceType.E_IMODE_S_CONTACT:
				{
					IMODE_VCARD im_vc = new IMODE_VCARD(bData);					
					iHisValue = CVAR.enc.GetString(im_vc.im_tellcell,0,im_vc.im_tellcell.Length);					
					iHisName = iHisValue = CVAR.enc.GetString(im_vc.im_fn,0,im_vc.im_fn.Length);

					m_AppState = TAppState.TLaunchingExternal;
					if (DeviceID.DEVICE_PLATFORM.ToLower() == "pocketpc")
					{
						AllInvalidate();
						Application.DoEvents();
					}
					sysAct.SaveContact(im_vc, true);
					break;
				}

			case CVAR.T_IMODE_ServiceType.E_IMODE_S_WEB:
				{
					IMODE_WEB im_w = new IMODE_WEB(bData);
					string ms_url = CVAR.enc.GetString(im_w.im_url,0,im_w.im_url.Length);
					iHisValue = ms_url;
					iHisName = ms_url;
					// aType 2, 3, 6 or 7 lets the user edit the link first; cancelling returns 0
					// and resets cTime so the camera ignores decodes for the next 1.5 s.
					if (aType == 2 || aType == 3 || aType == 6 || aType == 7) 
					{
						WebLinkSave wls = new WebLinkSave(ms_url);
						if (wls.ShowDialog() != DialogResult.OK)
						{
							busy = false;
							wls.Dispose();
							cTime = DateTime.Now.TimeOfDay.TotalMilliseconds;
							return 0;
						}
						ms_url = wls.GetNewURL();
						wls.Dispose();
						cTime = DateTime.Now.TimeOfDay.TotalMilliseconds;
					}

					// aType 4, 5, 6 or 7 saves the link; 6 and 7 therefore both edit and save.
					if (aType == 4 || aType == 5 || aType == 6 || aType == 7) 
					{
						sysAct.SaveUrl(ms_url);
					}
					m_AppState = TAppState.TLaunchingExternal;
					AllInvalidate();
					Application.DoEvents();
					sysAct.LaunchBrowser(ms_url);
					connPan.Stop();
					break;
				}
			case CVAR.T_IMODE_ServiceType.E_IMODE_S_MMS:
				{
					MessageBox.Show(TXT.BARCODE_NOT_SUPPORTED);
					return -1;
				}
			case CVAR.T_IMODE_ServiceType.E_IMODE_S_EMAIL:
				{
						
						m_AppState = TAppState.TLaunchingExternal;
						AllInvalidate();
						Application.DoEvents();

						IMODE_EMAIL im_e = new IMODE_EMAIL(bData);
						
						string im_to = CVAR.enc.GetString(im_e.im_to,0,im_e.im_to.Length);
						string im_subj = CVAR.enc.GetString(im_e.im_subject,0,im_e.im_subject.Length);
						string im_body = CVAR.enc.GetString(im_e.im_body,0,im_e.im_body.Length);				
						iHisName = iHisValue = CVAR.enc.GetString(im_e.im_to,0,im_e.im_to.Length);

						sysAct.SendEmail("", im_to, im_subj, im_body);
						break;
				}
			case CVAR.T_IMODE_ServiceType.E_IMODE_S_CALENDAR:
				{
					IMODE_CALENDAR im_c = new IMODE_CALENDAR(bData);

					iHisValue = CVAR.enc.GetString(im_c.im_summary,0,im_c.im_summary.Length);
					iHisName = CVAR.enc.GetString(im_c.im_summary,0,im_c.im_summary.Length);
					m_AppState = TAppState.TLaunchingExternal;
					AllInvalidate();
					Application.DoEvents();
					sysAct.Calendar(im_c);
					break;
				}
			case CVAR.T_IMODE_ServiceType.E_IMODE_S_NOTE:
				{
					IMODE_NOTE im_n = new IMODE_NOTE(bData);

					MessageBox.Show(TXT.BARCODE_NOT_SUPPORTED);
					return -1;
				}

			case CVAR.T_IMODE_ServiceType.E_IMODE_S_JAVA:
				{
					IMODE_JAVA im_j = new IMODE_JAVA(bData);

					MessageBox.Show(TXT.BARCODE_NOT_SUPPORTED);
					return -1;
				}

			case CVAR.T_IMODE_ServiceType.E_IMODE_S_VISIO:
				{
					IMODE_VISIO im_vs = new IMODE_VISIO(bData);

					MessageBox.Show(TXT.BARCODE_NOT_SUPPORTED);
					return -1;
				}

			case CVAR.T_IMODE_ServiceType.E_IMODE_S_COUPON:
				{
					MessageBox.Show(TXT.BARCODE_NOT_SUPPORTED);
					return -1;
				}

			// Menu codes either show an option list sent by SMS or web, or a three-way menu of
			// number, short code and URL.
			case CVAR.T_IMODE_ServiceType.E_IMODE_S_MENUS:
				{
					IMODE_MENUS im_ms = new IMODE_MENUS(bData);
					iHisValue = CVAR.enc.GetString(im_ms.im_url,0,im_ms.im_url.Length);
					iHisName = CVAR.enc.GetString(iTitle,0,iTitle.Length);

					// is email
					int isEmail = 0;
					// The fourth character of the code decides the channel: a bar there selects
					// web, anything else selects SMS. Example: ABC|x gives web, ABCDx gives SMS,
					// and a code shorter than four characters throws and falls back to SMS.
					try {
						string eml = "";
						if (bcodeS != "") {
							eml = bcodeS.Substring(3,1);
						}
						else {
							string codeS = CVAR.enc.GetString(m_bcode,0,m_bcode.Length);
							eml = codeS.Substring(3,1);
						}
						if (eml == "|") {
							isEmail = 1;
						}
						else {
							isEmail = 0;
						}	
					}
					catch(Exception egrrr){
						isEmail = 0;
					}

					// Options menus list pairs taken from im_res (actions) and im_dis (labels).
					if(im_ms.im_menu_type == CVAR.T_IMODE_MenuType.E_IMODE_M_OPTIONS)
					{
						string stren="";

						stren = stren + "\nKeyword="+ CVAR.enc.GetString(im_ms.im_menu_keyword,0,im_ms.im_menu_keyword.Length);
						stren.Trim();
						stren = stren + "\nNumber="+ CVAR.enc.GetString(im_ms.im_number,0,im_ms.im_number.Length);
						stren = stren + "\nim_res="+ CVAR.enc.GetString(im_ms.im_res,0,im_ms.im_res.Length);
						stren = stren + "\nim_dis="+ CVAR.enc.GetString(im_ms.im_dis,0,im_ms.im_dis.Length);							
						stren = stren + "\nshort code="+ CVAR.enc.GetString(im_ms.im_short_code,0,im_ms.im_short_code.Length);						
						RemoveZChar(ref stren);
						
						ArrayList items = new ArrayList();					
						ArrayList descrs = new ArrayList();
						// Both strings are split on bars; only text followed by a bar counts.
						// Example: a|b| gives a and b, a|b gives only a. The first search starts
						// at index 1, so a bar at index 0 is not used as a separator.
						string strRes = CVAR.enc.GetString(im_ms.im_res, 0, im_ms.im_res.Length);
						string strDis = CVAR.enc.GetString(im_ms.im_dis, 0, im_ms.im_dis.Length);
						int st1=0, st2=0, len=0, rescount=0, discount=0;
						while (st1 != -1)
						{
							st1 = strRes.IndexOf('|', st1+1);
							if (st1 != -1)
							{
								string add = strRes.Substring(st2, st1-st2);
								items.Add(add);
								rescount++;
								st2 = st1+1;
							}
						}
						st1=0; 
						st2=0;
						while (st1 != -1)
						{
							st1 = strDis.IndexOf('|', st1+1);
							if (st1 != -1)
							{
								string add = strDis.Substring(st2, st1-st2);
								descrs.Add(add);
								discount++;
								st2 = st1+1;
							}
						}
						// The labels and actions are paired by position, so unequal counts are
						// rejected before the menu is built.
						if (discount != rescount)
						{
							MessageBox.Show("Wrong parameters! (im_res items count != im_dis items count)");
							busy = false;
							SetActiveMode();
							return -1;
						}						
						MenuForm mf = new MenuForm(title);
						for(int i=0; i<rescount; i++)
						{
							mf.AddItem((string)descrs[i], (string)items[i], TActionType.TUNKNOWN);
						}
						if (isEmail == 0) {
							mf.SetMode(TMenuMode.TOptionMenuSMS);
						}
						if (isEmail == 1) {
							mf.SetMode(TMenuMode.TOptionMenuWeb);						
						}

						DialogResult t = mf.ShowDialog();

						// Read before the result is checked, since the form is disposed right
						// after.
						OptionsItem oi = mf.GetSelectedItem();
						if (t == DialogResult.OK)
						{
							mf.Dispose();
							Application.DoEvents();
							string short_code =	CVAR.enc.GetString(im_ms.im_short_code, 0, im_ms.im_short_code.Length);
							string txt2 =	oi.action;
							m_AppState = TAppState.TLaunchingExternal;
							AllInvalidate();
							Application.DoEvents();


							if (isEmail == 0) 
							{
								sysAct.SendSMS(short_code, txt2);
							}

							if (isEmail == 1) 
							{
								string im_url = CVAR.enc.GetString(im_ms.im_url,0,im_ms.im_url.Length);
								LeaveZerroBytes(ref im_url);
								LeaveZerroBytes(ref txt2);
									
								// The choice is added as a query parameter: p?a=1 becomes
								// p?a=1&choice=X, and p becomes p?choice=X.
								if (im_url.IndexOf("?") >= 0) 
								{								
									im_url = im_url + "&choice=" + txt2;
								}
								else 
								{
									im_url = im_url + "?choice=" + txt2;
								}

								sysAct.LaunchBrowser(im_url);
							}
							return 0;
						} 
						else 
						{
							cTime = DateTime.Now.TimeOfDay.TotalMilliseconds;
							mf.Dispose();
						}
					}
					else
					{
						// Non-option menus go through ContextMenuCreating, which sets TMenu and
						// runs the chosen call, SMS or browser action itself.
						ContextMenuCreating(CVAR.enc.GetString(im_ms.im_number, 0, im_ms.im_number.Length), 
							CVAR.enc.GetString(im_ms.im_short_code, 0, im_ms.im_short_code.Length),
							CVAR.enc.GetString(im_ms.im_url, 0, im_ms.im_url.Length),
							title);
						cTime = DateTime.Now.TimeOfDay.TotalMilliseconds;
					}
					break;
				}
			// Shows the decoded form fields in a read-only dialog; the post URL and title only
			// become the history value and name.
			case CVAR.T_IMODE_ServiceType.E_IMODE_S_DATAFORM:
				{
					IMODE_DATAFORM im_df = new IMODE_DATAFORM(bData);
					DataForm df = new DataForm();
					string str = "";					
					
					str = CVAR.enc.GetString(im_df.im_fname,0,im_df.im_fname.Length);
					df.AddItem(TXT.FNAME,str);
					
					str = CVAR.enc.GetString(im_df.im_lname,0,im_df.im_lname.Length);
					df.AddItem(TXT.LNAME,str);					
					
					str = CVAR.enc.GetString(im_df.im_addr,0,im_df.im_addr.Length);
					df.AddItem(TXT.ADDR,str);
					
					str = CVAR.enc.GetString(im_df.im_number,0,im_df.im_number.Length);
					df.AddItem(TXT.TEL,str);
					
					str = CVAR.enc.GetString(im_df.im_email,0,im_df.im_email.Length);
					df.AddItem(TXT.EMAIL,str);

					str = CVAR.enc.GetString(im_df.im_sex,0,im_df.im_sex.Length);
					df.AddItem(TXT.SEX,str);
					
					str = CVAR.enc.GetString(im_df.im_country,0,im_df.im_country.Length);
					df.AddItem(TXT.COUNTRY,str);					
					
					str = CVAR.enc.GetString(im_df.im_hobbies,0,im_df.im_hobbies.Length);
					df.AddItem(TXT.HOBBIES,str);
					
					str = CVAR.enc.GetString(im_df.im_bankacc,0,im_df.im_bankacc.Length);
					df.AddItem(TXT.ACCNUM,str);
					
					iHisValue = CVAR.enc.GetString(im_df.im_postURL,0,im_df.im_postURL.Length);
					iHisName = CVAR.enc.GetString(iTitle,0,iTitle.Length);

					df.ShowDialog();
					df.Dispose();
					break;
				}
			case CVAR.T_IMODE_ServiceType.E_IMODE_S_TICKET:
				{
					MessageBox.Show(TXT.BARCODE_NOT_SUPPORTED);
					return -1;
				}
			case CVAR.T_IMODE_ServiceType.E_MODE_UNSUPPORTED:
				{
					MessageBox.Show(TXT.BARCODE_NOT_SUPPORTED);
					return -1;
				}
			}
			return 0;			
		}
	
		/// <summary>
		/// Drops leading bytes equal to 48 from m_bcode and re-encodes the rest. Example: 48, 48,
		/// 55, 49 becomes 55, 49. The loop stops at the first other byte, which is put back in
		/// front because ReadByte already consumed it; if every byte is 48, ReadByte ends with -1.
		/// </summary>
		private void EZ_LeaveZerros()
		{
			MemoryStream ms = new MemoryStream(m_bcode);			
			int ch = 48;
			while (ch == 48) 
			{
				ch = ms.ReadByte();
			}
			// Reads the remaining bytes as ASCII from the position where the loop stopped.
			StreamReader sr = new StreamReader(ms, System.Text.Encoding.ASCII);
			string data = (char)ch + sr.ReadToEnd();			
			byte[] buf = CVAR.enc.GetBytes(data);
			m_bcode = buf;					
		}

		/// <summary>
		/// Cuts the string at its first zero character. Example: abc, a zero, then de gives abc; an
		/// empty string stays empty. RemoveZChar instead removes zeros anywhere and keeps the text
		/// after them.
		/// </summary>
		public void LeaveZerroBytes(ref string str)
		{
			string ch = str.Length > 0 ? str.Substring(0, 1) : "\0";
			int count = 0;
			string total = "";
			while (ch != "\0") 
			{
				total = total + ch;
				count++;
				ch = count < str.Length ? str.Substring(count, 1) : "\0";
			}
			str = total;
		}
	
		/// <summary>
		/// Shows a three-item menu for a non-option menu code. A choice runs through
		/// pMenu_OnSelected; Cancel restores the camera and clears busy.
		/// </summary>
		private void ContextMenuCreating(string phone, string sms, string url, string Title)
		{		 
			m_AppState = TAppState.TMenu;
			MenuForm mf = new MenuForm(Title);
			mf.AddItem(phone, "",TActionType.TDIAL);
			mf.AddItem(sms,"", TActionType.TSMS);			
			mf.AddItem(url,"", TActionType.TWEB);
			DialogResult t = mf.ShowDialog();

			OptionsItem oi = mf.GetSelectedItem();
			if (t == DialogResult.OK)
			{
				mf.Dispose();
				Application.DoEvents();
				pMenu_OnSelected(oi);
			} 
			else 
			{
				mf.Dispose();
				m_panel.Visible = true;
				busy = false;
				SetActiveMode();			
			}
		}
		
		/// <summary>
		/// Routes the chosen item to the matching click handler through a temporary MenuItem
		/// carrying the item text, so those handlers also work as menu events.
		/// </summary>
		private void pMenu_OnSelected(OptionsItem oItem) 
		{
			
			MenuItem mi = new MenuItem();
			mi.Text =  oItem.item;
			
			if (oItem.aType == TActionType.TDIAL) 
			{
				mPhone_Click (mi, null);
			}
			if (oItem.aType == TActionType.TWEB) 
			{
				mUrl_Click (mi, null);
			}
			if (oItem.aType == TActionType.TSMS) 
			{
				mSms_Click (mi, null);
			}
			if (oItem.aType == TActionType.TACTIONCANCEL) 					
				mMenusExecuted = true;
		}
		
		/// <summary>
		/// Takes the text after the first colon, skipping it and the next character. Example: Web:
		/// abc gives abc; text without a colon is used whole.
		/// </summary>
		private void mUrl_Click(object sender, EventArgs e)
		{
			string res = "";
			string ts = ((MenuItem)sender).Text;
			// Only the first colon counts, so a label whose value has its own colon is cut at the
			// label's colon.
			int st = ts.IndexOf(":");
			if (st >=0)
				res = ts.Substring(st+2);
			else res = ts;

			sysAct.LaunchBrowser(res);

			mMenusExecuted = true;			
			m_AppState = TAppState.TLaunchingExternal;
			AllInvalidate();

		}
		
		/// <summary>
		/// Same label parsing as mUrl_Click; opens an SMS to that number with an empty body.
		/// </summary>
		private void mSms_Click(object sender, EventArgs e)
		{
			string phn = "";
			string ts = ((MenuItem)sender).Text;
			int st = ts.IndexOf(":");
			if (st >=0)
				phn = ts.Substring(st+2);
			else phn = ts;
			sysAct.SendSMS(phn, "");
			mMenusExecuted = true;
			m_AppState = TAppState.TLaunchingExternal;
			AllInvalidate();
		}
		
		/// <summary>
		/// Same label parsing as mUrl_Click; the overlay is repainted before dialling so it shows
		/// while the call starts.
		/// </summary>
		private void mPhone_Click(object sender, EventArgs e)
		{
			string phn = "";
			string ts = ((MenuItem)sender).Text;
			int st = ts.IndexOf(":");
			if (st >=0)
				phn = ts.Substring(st+2);
			else phn = ts;		
			m_AppState = TAppState.TLaunchingExternal;
			AllInvalidate();
			Application.DoEvents();
			
			sysAct.MakeCall(phn);
		}

		/// <summary>
		/// Builds a new string without any zero characters; unlike LeaveZerroBytes it keeps the
		/// text after a zero.
		/// </summary>
		private void RemoveZChar(ref string str)
		{
			string newS = "";
			for (int q=0; q<str.Length; q++) 
			{
				if (str[q] != 0)
					newS = newS + str[q];
			}
			str = newS;
		}

		/// <summary>
		/// Removes every carriage return and leaves line feeds in place.
		/// </summary>
		private void RemoveReturnChar(ref string str)
		{
			string newS = "";
			for (int q=0; q<str.Length; q++) 
			{
				if (str[q] != '\r')
					newS = newS + str[q];
			}
			str = newS;
		}
		/// <summary>
		/// Hides every direct child control of the form, including the camera panel and the
		/// overlay.
		/// </summary>
		public void ResetControls() 
		{
			for(int i = 0; i < m_form.Controls.Count; i++) 
			{				
				if (m_form.Controls[i] != null) 
				{
					m_form.Controls[i].Visible = false;
				}
			}
		}
		private void InvForm() 
		{
			AllInvalidate();
		}

		/// <summary>
		/// Maps m_AppState onto the soft menu and overlay. It assumes the form menu has at least
		/// two items: item 0 is Exit or Cancel and item 1 is Options. TCameraOff leaves everything
		/// as it is.
		/// </summary>
		public void HandleFormRepaint() 
		{
			switch (m_AppState) 
			{
				// Camera on: both menu items enabled with Exit and Options labels, and the overlay
				// hidden.
				case TAppState.TCameraOn:
					((System.Windows.Forms.Menu)m_form.Menu).MenuItems[1].Enabled = true;
					((System.Windows.Forms.Menu)m_form.Menu).MenuItems[0].Enabled = true;
					((System.Windows.Forms.Menu)m_form.Menu).MenuItems[0].Text = TXT.EXIT;
					((System.Windows.Forms.Menu)m_form.Menu).MenuItems[1].Text = TXT.OPTIONS;
					connPan.Visible = false;
				if (PanelGoingToBeVisible) 
				{
					m_panel.Visible = true;
					PanelGoingToBeVisible = false;
				}
					break;
				// Stop before Start restarts the overlay's progress display from the beginning for
				// each request.
				case TAppState.TConnToServer:
					connPan.Stop();
					connPan.Start();
					((System.Windows.Forms.Menu)m_form.Menu).MenuItems[1].Enabled = false;
					((System.Windows.Forms.Menu)m_form.Menu).MenuItems[0].Text = TXT.CANCEL;

					SetTargetVisible(false);
					connPan.SetString(TXT.CONTACTING_SERVER);					
					connPan.Left = 0;
					
					connPan.Width = m_form.Width;
					connPan.Height = m_form.Height;
					connPan.Top = 0;
					connPan.Visible = true;
					
					m_panel.Visible = false;

					Application.DoEvents();
					break;
				case TAppState.TLaunchingExternal:
					connPan.Stop();
					connPan.Start();
					SetTargetVisible(false);
					((System.Windows.Forms.Menu)m_form.Menu).MenuItems[1].Enabled = false;
					((System.Windows.Forms.Menu)m_form.Menu).MenuItems[0].Text = TXT.CANCEL;
					connPan.SetString(TXT.LAUNCHING_APPLICATION);
					connPan.Left = 0;
					connPan.Width = m_form.Width;
					connPan.Height = m_form.Height;
					connPan.Top = 0;
					connPan.Visible = true;
					break;
				// Here the roles are swapped: item 0 is disabled and item 1 becomes Cancel; the
				// overlay is not restarted.
				case TAppState.TLaunchingExternalSep:
					SetTargetVisible(false);
					((System.Windows.Forms.Menu)m_form.Menu).MenuItems[0].Enabled = false;
					((System.Windows.Forms.Menu)m_form.Menu).MenuItems[1].Text =TXT.CANCEL;
					connPan.SetString(TXT.LAUNCHING_APPLICATION);	
					connPan.Left = 0;
					connPan.Width = m_form.Width;
					connPan.Height = m_form.Height;
					connPan.Top = 0;
					connPan.Visible = true;
					break;
				case TAppState.TCameraOff:
					break;
			}
		}

		/// <summary>
		/// Matches only controls whose exact type is Target and that sit directly on the form.
		/// </summary>
		private void SetTargetVisible(bool visible) 
		{
			foreach (Control q in m_form.Controls)
			{
				if (q.GetType() == typeof (LorsaNo.Controls.Target)) 
				{
					q.Visible = visible;
				}	
			}
		}

		/// <summary>
		/// Shows the favorites list with the camera paused. Yes replays the selected item through
		/// Action as if scanned, Abort exits, and closing after switching to tab 2 opens the
		/// history list.
		/// </summary>
		public void Favorites() 
		{		
			SetTargetVisible(false);
			PauseCamera();
			// The dialog is created once and only refilled afterwards, so its state carries over
			// between openings.
			if (pFHistory == null) 
			{
				pFHistory = new History(ref fvEngine, true, this);
			} 
			else 
			{
				pFHistory.FillList();
			}
			m_panel.Visible = false;
			m_AppState = TAppState.TMenu;
			DialogResult r = pFHistory.ShowDialog();
			if (r == DialogResult.Yes) 
			{
				Application.DoEvents();
				// With nothing selected the method returns with the camera paused and m_AppState
				// still TMenu.
				if (pFHistory.selectedItem < 0) return;
				
					HistoryItem hItem = (HistoryItem)fvEngine.itemList[pFHistory.selectedItem];
					string h_BCode = "";
					// Both branches take the stored data; only items outside these four types also
					// restore the saved aType.
					if (hItem.flag == CVAR.DCD_EZ || hItem.flag == CVAR.DCD_EZS || hItem.flag == CVAR.DCD_DMP || hItem.flag == CVAR.DCD_DMS)
					{					
						h_BCode = hItem.data;
					}
					else 
					{
						h_BCode = hItem.data;
						aType = hItem.actionType;
					}
					m_ProviderID = hItem.providerID;
					codeType = hItem.flag;
					// Stored DMB and DMP items are replayed as DM so Action takes its DataMatrix
					// branch.
					if (codeType == CVAR.DCD_DMB || codeType == CVAR.DCD_DMP) codeType = CVAR.DCD_DM;					
					// The stored name goes to itemHistory so the replayed entry keeps it instead
					// of a newly built name.
					if (hItem.name.Length>0)
					{						
						itemHistory = hItem.name;					
					}
					m_bcode = CVAR.enc.GetBytes(h_BCode);
					busy = true;
					m_panel.Visible = false;
					FROM_HISTORY = true;
				ThreadStart decodeThreadStart = new ThreadStart(Action);
				decodeThread = null;			
				decodeThread = new Thread(decodeThreadStart);
				decodeThread.Start();	
			} 
			else 
			{
				AllInvalidate();
				if (r == DialogResult.Abort) 
				{
					((MainForm1)m_form).Exit();
					return;
				}
				// Tab 2 means the user moved to the history tab, so that list opens next.
				if (LorsaNo.Controls.STabControl.GetCurrentScreenInd() == 2)
				{
					History();
				}
			}
		}



		/// <summary>
		/// Shows the history list with the camera paused. Yes replays the selected item, Retry
		/// copies the export item into favorites and switches there, Abort exits, and moving to tab
		/// 1 opens favorites.
		/// </summary>
		public void History() 
		{						
			SetTargetVisible(false);
			PauseCamera();
			if (pHistory == null) 
			{
				pHistory = new History(ref hsEngine, this);
			}
			else 
			{
				pHistory.FillList();
			}
			Thread.Sleep(20);
			m_panel.Visible = false;
			m_AppState = TAppState.TMenu;
			DialogResult r = pHistory.ShowDialog();

			if (r == DialogResult.Yes) 
			{
				m_AppState = TAppState.TConnToServer;
				AllInvalidate();
				Application.DoEvents();
				// The state is already TConnToServer here, so a missing selection leaves the
				// connecting overlay shown.
				if (pHistory.selectedItem < 0) return;
				HistoryItem hItem = (HistoryItem)hsEngine.itemList[pHistory.selectedItem];
				string h_BCode = "";
					if (hItem.flag == CVAR.DCD_EZ || hItem.flag == CVAR.DCD_EZS || hItem.flag == CVAR.DCD_DMP || hItem.flag == CVAR.DCD_DMS)
					{					
						h_BCode = hItem.data;
					}
					else 
					{
						h_BCode = hItem.data;
						aType = hItem.actionType;
					}
					m_ProviderID = hItem.providerID;
					codeType = hItem.flag;
					if (codeType == CVAR.DCD_DMB || codeType == CVAR.DCD_DMP) codeType = CVAR.DCD_DM;					
					if (hItem.name.Length>0)
					{
						itemHistory = hItem.name;
					}
					// Saves the history file before the replay adds to it.
					hsEngine.SaveHistory();

					m_bcode = CVAR.enc.GetBytes(h_BCode);
					busy = true;
					m_panel.Visible = false;
					FROM_HISTORY = true;
				ThreadStart decodeThreadStart = new ThreadStart(Action);
				decodeThread = null;			
				decodeThread = new Thread(decodeThreadStart);
				decodeThread.Start();	
			} 
			else 
			{
				// Retry is the export request: the item is added to favorites only if no favorite
				// already has the same data.
				if (r == DialogResult.Retry)
				{
					AllInvalidate();
					//export realization
					int i = 0;
					bool isEl = false;
					foreach(HistoryItem historyE in fvEngine.itemList) 
					{						
						if (historyE.data == pHistory.exportItem.data) 
						{
							isEl = true;
							break;
						}
						i++;
					}
					if (!isEl) 
					{
						fvEngine.NewItem(pHistory.exportItem);
					}

					// Moves the tab control one to the left, so the favorites tab matches the list
					// opened next.
					LorsaNo.Controls.STabControl.keyLeft();
					Favorites();
					return;
				}
				if (r == DialogResult.Abort) 
				{
					((MainForm1)m_form).Exit();
					return;
				}
				// Tab 1 means the user switched to favorites.
				if (LorsaNo.Controls.STabControl.GetCurrentScreenInd() == 1) 
				{
					m_AppState = TAppState.TMenu;
					AllInvalidate();
					Favorites();
				}
			}
		}
					
		/// <summary>
		/// Opens an SMS with the invitation text from resources and a number field holding only a
		/// plus sign; the camera stays paused until focus returns.
		/// </summary>
		public void Invite() 
		{
			SetTargetVisible(false);
			PauseCamera();
			m_panel.Visible = false;			
			m_AppState = TAppState.TMenu;
			AllInvalidate();
			Application.DoEvents();
			string phn = "+";
			string txt2 = LorsaNo.Properties.Resources.GetScanlife;
			
			sysAct.SendSMS(phn, txt2);
			m_AppState = TAppState.TCameraOff;
		}

		/// <summary>
		/// Shows the help or intro screens, pausing the camera only when the scanning tab (index 0)
		/// is current. The dialog is reused and reset to its first screen, and its result is kept
		/// in HelpDialogResults.
		/// </summary>
		public void Help(bool help) 
		{
			if (LorsaNo.Controls.STabControl.GetCurrentScreenInd() == 0) 
			{
				SetTargetVisible(false);				
				PauseCamera();
			}
			m_AppState = TAppState.TMenu;
			if (sc == null){
				sc = new Screens(help, iAllowedCodes, this);
			} else {
				sc.currentScreen = 0;
			}
			HelpDialogResults = sc.ShowDialog();
			m_AppState = TAppState.TCameraOff;
			// Calling the focus handler directly restarts the camera, since the dialog closing may
			// not do it.
			this.Form1_GotFocus(null, null);
		}
		/// <summary>
		/// Options → Enter Code: the digits typed in ShortCode are resolved as an EZcode, the way a
		/// decoded one is. The camera stays paused while the form is up and comes back after Exit.
		/// </summary>
		public void EnterCode()
		{
			// The aiming target is hidden before pausing so it does not show over the form.
			SetTargetVisible(false);
			PauseCamera();
			m_panel.Visible = false;
			m_AppState = TAppState.TMenu;
			ShortCode codeForm = new ShortCode(TXT.ENTERCODE);
			DialogResult r = codeForm.ShowDialog();
			string code = codeForm.GetCode();
			codeForm.Dispose();
			// Cancelling takes the same restart path as closing help.
			if (r != DialogResult.OK)
			{
				m_AppState = TAppState.TCameraOff;
				this.Form1_GotFocus(null, null);
				return;
			}
			// The typed digits are treated as an EZ decode, so Action strips leading 48 bytes and
			// keeps the rest of the EZ path.
			codeType = CVAR.DCD_EZ;
			m_bcode = CVAR.enc.GetBytes(code);
			busy = true;
			m_panel.Visible = false;
			ThreadStart decodeThreadStart = new ThreadStart(Action);
			decodeThread = new Thread(decodeThreadStart);
			decodeThread.Start();
		}

		public void SetLocal()
		{
			localMode = true;
		}

		/// <summary>
		/// Stays on for the rest of the session; cam_onDecode then discards every decode.
		/// </summary>
		public void SetNoDecode() 
		{
			noDecode = true;
		}

		/// <summary>
		/// Replaces the server URL with the user's text, persists it in config.ini, and makes it
		/// the direct-mode URL at once.
		/// </summary>
		public void NewConnString() 
		{
			TextField tfield = new TextField(TXT.ENTER_NEW_STRING, m_URL);
			tfield.ShowDialog();
			m_URL = tfield.GetValue();
			SaveConnString(m_URL);
			m_eURL = m_URL;
			tfield.Dispose();
		}

		/// <summary>
		/// Overwrites config.ini; LoadSettings reads only the first line back.
		/// </summary>
		private void SaveConnString(string connStr) 
		{
			TextWriter tex3 = new StreamWriter(m_AppPath+"config.ini");
			tex3.WriteLine(connStr);
			tex3.Close();
		}

		/// <summary>
		/// Writes the type and switches mode at once; any value other than BROWSER selects direct
		/// mode, unlike LoadSettings, which keeps the default for unknown values. A write failure
		/// shows a message and leaves the mode unchanged.
		/// </summary>
		public void SaveConnectionType(string type) 
		{
			try 
			{
				TextWriter f = new StreamWriter(m_AppPath+"connection.ini");
				f.WriteLine(type);
				f.Close();
				if (type == "BROWSER")
					bBrowser = true;
				else
					bBrowser = false;
				mConnType = type;
			}	
			catch(Exception e) 
			{
				MessageBox.Show("Can't change connection type!");
			}
		}

		/// <summary>
		/// Only a first line of exactly OFF disables sound; a missing file or any other text keeps
		/// AudioEnabled as it was.
		/// </summary>
		public void ReadAudioSettings()
		{
			try
			{
				StreamReader fs = new StreamReader(m_AppPath+"audio.ini");
				string fl = fs.ReadLine();
				fs.Close();
				if (fl == "OFF")
					AudioEnabled = false;
			}
			catch(Exception e1){}
		}

		/// <summary>
		/// Writes ON or OFF, the form ReadAudioSettings reads back.
		/// </summary>
		public void SaveAudioSettings() 
		{
			string s1 = "OFF";
			if (AudioEnabled) s1 = "ON";
			TextWriter ts = new StreamWriter(m_AppPath+"audio.ini");
			ts.WriteLine(s1);
			ts.Close();
		}

		/// <summary>
		/// Returns a random seven-digit number: Next(0, 8999999) gives 0 to 8999998, and adding
		/// 1000000 gives 1000000 to 9999998.
		/// </summary>
		public	string GetUserID()
		{
			string res = "";
			Random rnd = new Random();		
			int userID = rnd.Next(0, 8999999);
			userID = userID + 1000000;
			res = res + userID;			
			return res;
		}

		/// <summary>
		/// Reads the scan count; when the file is missing or not a number it writes 1 and returns
		/// 1.
		/// </summary>
		private int GetScan() 
		{
			int scanCount = 0;
			try 
			{
				StreamReader fsC = new StreamReader(m_AppPath+"scancount.dat");
				string sC = fsC.ReadLine();
				fsC.Close();
				
				scanCount = Int32.Parse(sC);
			}	
			catch(Exception e2) 
			{
				TextWriter fscp = new StreamWriter(m_AppPath+"scancount.dat");
				fscp.WriteLine("1");
				fscp.Close();
				return 1;
			}
			return scanCount;
		}

		/// <summary>
		/// Adds one to the stored count. Example: a file holding 4 becomes 5; a missing or
		/// unreadable file is treated as 0 and becomes 1.
		/// </summary>
		private void AddScan() 
		{
			int scc = 0;
			try 
			{
				StreamReader fsCr = new StreamReader(m_AppPath+"scancount.dat");
				string sC = fsCr.ReadLine();
				fsCr.Close();
				
				scc = Int32.Parse(sC);
			}	
			catch(Exception e4) 
			{
			}
			
			TextWriter fscp = new StreamWriter(m_AppPath+"scancount.dat");
			fscp.WriteLine(""+(scc+1));
			fscp.Close();
		}

		/// <summary>
		/// Writes the two flags as True or False on separate lines, which Boolean.Parse in
		/// GetMKTInfo reads back.
		/// </summary>
		public void SetMKTInfo() {
			TextWriter fscp = new StreamWriter(m_AppPath+"mktinfo.dat");
			fscp.WriteLine(""+showMKTQuestions);
			fscp.WriteLine(""+MKTAnswersReady);
			fscp.Close();
		}

		
		/// <summary>
		/// Stores the count in alc.dat and passes it to a live camera; write errors are ignored,
		/// leaving file and camera unchanged.
		/// </summary>
		public void SaveAllowedCodes(int codes) {
			try {
				TextWriter tw = new StreamWriter(m_AppPath+"alc.dat");
				tw.WriteLine(""+codes);
				tw.Flush();
				tw.Close();				
				if (cam != null) {
					cam.UpdateAllowedCodes(codes);
				}
			}
			catch (Exception e) {
			}
		}

		/// <summary>
		/// A missing alc.dat resets the value to 4 and writes it; a value that is not a number or
		/// is zero or less keeps the current iAllowedCodes.
		/// </summary>
		public void GetAllowedCodes()
		{
			StreamReader tr = null;
			try {
				tr = new StreamReader(m_AppPath+"alc.dat");
				string read = tr.ReadLine();
				try {
					int gg = Int32.Parse(read);
					if (gg > 0) {
						iAllowedCodes = gg;
					}
				}
				catch (Exception egh) {}		
				tr.Close();
			}
			catch (Exception ert)
			{
				if (tr != null) tr.Close();
				iAllowedCodes = 4;
				SaveAllowedCodes(iAllowedCodes);
			}
		}

		/// <summary>
		/// Write errors are ignored, so the guid then lasts only for this session.
		/// </summary>
		public void SaveGUID(int value) {
			try {
				TextWriter tw = new StreamWriter(m_AppPath+"guid.dat");
				tw.WriteLine(""+value);
				tw.Close();				
				
			}
			catch (Exception e) {		
			}
		}

		/// <summary>
		/// A missing guid.dat is recreated with 0; only a positive stored value replaces iGUID.
		/// </summary>
		public void GetGUID()
		{
			StreamReader tr = null;
			try {
				tr = new StreamReader(m_AppPath+"guid.dat");
				string read = tr.ReadLine();
				try {
					int gg = Int32.Parse(read);
					if (gg > 0) {
						iGUID = gg;
					}
				}
				catch (Exception egh) {}		
				tr.Close();
			}
			catch (Exception ert)
			{
				if (tr != null) tr.Close();	
				SaveGUID(0);
			}
		}

		/// <summary>
		/// Restores the two marketing flags from mktinfo.dat and, when answers are marked ready,
		/// loads the answer line sent with each request. A missing or unreadable file is rewritten
		/// with the current values.
		/// </summary>
		public void GetMKTInfo() 
		{
			try
			{
				StreamReader fs23 = new StreamReader(m_AppPath+"mktinfo.dat");
				string fl = fs23.ReadLine();
				string fl2 = fs23.ReadLine();
				fs23.Close();
				// Boolean.Parse accepts True or False in any case, which SetMKTInfo writes; other
				// text throws and the file is rewritten.
				showMKTQuestions = Boolean.Parse(fl);
				MKTAnswersReady = Boolean.Parse(fl2);
			}
			catch(Exception ert5){
				TextWriter fscq = new StreamWriter(m_AppPath+"mktinfo.dat");
				fscq.WriteLine(""+showMKTQuestions);
				fscq.WriteLine(""+MKTAnswersReady);
				fscq.Close();
			}
			
			// Without ready answers mktqAnswers keeps its value, an empty string unless set
			// elsewhere.
			if (!MKTAnswersReady) return;
			
			try {
				StreamReader fs232 = new StreamReader(m_AppPath+"mktAnswers.dat");
				string fl = fs232.ReadLine();
				fs232.Close();
				mktqAnswers = fl;
			}
			catch(Exception erte){
			}

		}


	}

}
