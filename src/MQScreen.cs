/*
 * Runs a marketing questionnaire as a full-screen form, one question per screen. The constructor
 * reads questions.ini through MQParser into itemList and shows an invitation. Start records the
 * question count, then Next and Back move currentItem and rebuild the screen with MakeScreen. Each
 * Next stores an answer fragment in answers, and after the last question SaveMKTQ writes them all
 * as one line to mktAnswers.dat and closes the form, which hands control back to the main form.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using LorsaNo.UI;
using LorsaNo.Controls;


namespace LorsaNo
{
	public class MQScreen : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem1;
	
		public ArrayList itemList = new ArrayList();
		private int currentItem =0;
		private MQItem mqi = null;
		private String m_AppPath="";
		public String[] answers = null;
		private UIController m_uicontr = null;
		/// <summary>
		/// Panel of the current question screen; it stays null until the first MakeScreen, so keys
		/// are ignored on the invitation.
		/// </summary>
		TPanel pn = null;
		public MQScreen(String appPath,UIController uicontr)
		{
			m_uicontr = uicontr;
			m_AppPath = appPath;
			InitializeComponent();
			if(!LoadQuestions())
			{
				MessageBox.Show("Can not load marketing question");
			}
			this.KeyDown +=new KeyEventHandler(MQScreen_KeyDown);
			this.MouseDown +=new MouseEventHandler(MQScreen_MouseDown);
			this.Paint +=new PaintEventHandler(MQScreen_Paint);
			this.Closed +=new EventHandler(MQScreen_Closed);
			// One slot more than the questions: slot 0 holds the count set by Start, and slots 1
			// to Count hold the answers.
			answers = new String[itemList.Count+1];
			ShowInvitation();
		}
		private void MQScreen_Closed(object sender, System.EventArgs e)
		{
			m_uicontr.m_AppState = TAppState.TCameraOff;
			m_uicontr.Form1_GotFocus(null,null);
			((MainForm1)m_uicontr.m_form).Show();
			((MainForm1)m_uicontr.m_form).Focus();
		}
		private void MQScreen_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}
		private void MQScreen_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
		}
		private void MQScreen_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if( pn != null)
			{
				pn.Screens_KeyDown(e);
			}
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			
			mainMenu1.MenuItems.Add(menuItem2);
			mainMenu1.MenuItems.Add(menuItem1);
			
			this.menuItem1.Text = "Back";
			this.menuItem1.Click +=new EventHandler(menuItem1_Click);
			
			this.menuItem2.Text = "Next";
			this.menuItem2.Click +=new System.EventHandler(this.menuItem2_Click);
			
			this.BackColor = Color.SlateGray;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Menu = this.mainMenu1;
			this.Text = Properties.Resources.appName;
			this.WindowState = FormWindowState.Maximized;
			this.ControlBox = false;
		}
		#endregion

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			// The invitation clears this item's text, so Back does nothing there.
			if(menuItem2.Text == "")
			{
				return;
			}
			currentItem--;
			MakeScreen(currentItem);
		}

		private void ShowInvitation()
		{
			this.menuItem1.Text = "Start";
			this.menuItem2.Text = "";
			TPanel intTpanel = new TPanel();
			intTpanel.Top = 0;
			intTpanel.Left = 0;
			intTpanel.Width = this.Width;
			intTpanel.Height = this.Height;
			this.Controls.Add(intTpanel);
			ArrayList tcontrolsList = new ArrayList();
			TBreak br = new TBreak();
			br.font = new Font("Tahoma",13,FontStyle.Regular);
			tcontrolsList.Add(br);
			TSLabel label3 = new TSLabel(TXT.PLEASE_ANSWER);
			label3.font = new Font("Tahoma",11,FontStyle.Bold);
			tcontrolsList.Add(label3);
			tcontrolsList.Add(br);
			tcontrolsList.Add(br);
			tcontrolsList.Add(br);
			TSLabel label2 = new TSLabel(TXT.STANDART_USAGE);
			label2.font = new Font("Tahoma",8,FontStyle.Regular);
			tcontrolsList.Add(label2);
			intTpanel.AddTControls(tcontrolsList);
		}
		private void MakeScreen(int num)
		{
			menuItem1.Text = TXT.NEXT;
			menuItem2.Text = TXT.BACK;
			// Back is disabled on the first question, so currentItem cannot drop below zero.
			if( num == 0)
			{
				this.menuItem2.Enabled = false;
			}
			else
			{
				this.menuItem2.Enabled = true;
			}
			this.Controls.Clear();
			TitleControl title = new TitleControl();
			// For the second of five questions (num 1) the title reads question 2 of 5.
			title.text = TXT.QUESTION+" "+(num+1)+" "+TXT.OF+" "+itemList.Count;
			title.Width = this.Width;
			title.Height = ((Bitmap)title.bckImg).Height;
			title.Left = 0;
			title.Top = 0;
			this.Controls.Add(title);
			pn = new TPanel();
			pn.Top = title.Height;
			pn.Left = 0;
			pn.Width = this.Width;
			pn.Height = this.Height-title.Height;
			this.Controls.Add(pn);
			// With an empty itemList, Start leads here and leaves an empty panel.
			if( num > itemList.Count-1)
			{
				return;
			}

			ArrayList tcontrolsList = new ArrayList();
			MQItem item = (MQItem)itemList[num];
			TBreak br = new TBreak();
			br.font = new Font("Tahoma",13,FontStyle.Regular);
			TBreak intBr = new TBreak();
			intBr.font = new Font("Tahoma",9,FontStyle.Regular);
			tcontrolsList.Add(intBr);
			TSLabel label3 = new TSLabel(" " + item.question);
			label3.font = new Font("Tahoma",11,FontStyle.Regular);
			tcontrolsList.Add(label3);
			tcontrolsList.Add(br);
			
			if( item.type == TItemType.TCHOICE)
			{
				// Options get radioID 0, 1, 2 and so on, and the skip entry takes the next id, so
				// with three options skip is 3. The first option starts selected.
				int q = 0;
				foreach( String val in item.dataOptions)
				{
					TRadioLabel radio = new TRadioLabel(val);
					radio.radioID = q;
					if( q == 0)
					{
						radio.selected = true;
					}
					radio.width = this.Width;
					radio.font = new Font("Tahoma",11,FontStyle.Regular);
					tcontrolsList.Add(radio);
					tcontrolsList.Add(br);
					q++;
				}
				TRadioLabel skipradio = new TRadioLabel(TXT.SKIP_QUESTION);
				skipradio.radioID = q;
				skipradio.font = new Font("Tahoma",11,FontStyle.Regular);
				skipradio.width = this.Width;
				tcontrolsList.Add(skipradio);
			}
			if( item.type == TItemType.TNUMBER)
			{
				tcontrolsList.Add(intBr);
				TTextBox tb = new TTextBox();
				tb.align = ContentAlignment.TopRight;
				tb.id = tcontrolsList.Count;
				// The focus hook is attached only on Pocket PC, but key handling reaches the panel
				// on every platform.
				if(Device.DeviceID.DEVICE_PLATFORM.ToLower() =="pocketpc")
				{
					tb.onFocus +=new GotFocus(pn.onControlFocus);
				}
				tb.onKeyDown +=new KeyFocus(pn.onControlKeyDown);
				tcontrolsList.Add(tb);
				
				tcontrolsList.Add(br);

				tcontrolsList.Add(intBr);
				TRadioLabel skipradio = new TRadioLabel(TXT.SKIP_QUESTION);
				skipradio.radioID = 1;
				skipradio.font = new Font("Tahoma",11,FontStyle.Regular);
				skipradio.width = this.Width;
				tcontrolsList.Add(skipradio);
			}

			int it = 0;
			bool active = true;
			pn.AddTControls(tcontrolsList);
			// This runs after AddTControls. Every control gets the width less 20 and radio labels
			// the full width, and the first active control becomes the panel's current one.
			foreach(ITControl control in tcontrolsList)
			{
				control.SetScreenWidth(this.Width-20);
				if( control.GetType() == typeof(TRadioLabel))
				{
					control.SetScreenWidth(this.Width);
				}
				if( control.IsActiveControl())
				{
					if( active == true)
					{
						((ITActive)control).SetActive(true);
						active = false;
						pn.currentActive = it;
					}
				}
				it++;
				
			}
			
		}
		private void pn_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}
		private bool LoadQuestions()
		{
			ArrayList list = new ArrayList();
			try
			{
				// The path is joined without a separator, so m_AppPath must end with one. Any read
				// error is swallowed, and lines read before it are kept.
				TextReader tr = new StreamReader(m_AppPath+("questions.ini"));
				while(true)
				{
					String val = tr.ReadLine();
					if( val == null)
					{
						break;
					}
					list.Add(val);					
				}
				tr.Close();
			}
			catch (Exception)
			{
			}
			if( list.Count == 0)
			{
				return false;
			}
			MQParser mp = new MQParser(list);
			return mp.Parse(ref itemList);
		}

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			if(menuItem1.Text == TXT.START)
			{
				answers[currentItem] = "&mktq="+this.itemList.Count;
				this.MakeScreen(currentItem);
				return;
			}
			// Incrementing first makes the keys count from one: answering the first question
			// stores answers[1] as "&mktq1=…".
			currentItem++;
			Object selected = pn.GetSelectedObject();
			// A radio stores its radioID, so skip on a choice question stores the option count; a
			// text box stores its text as typed.
			if( selected.GetType() == typeof(TRadioLabel))
			{
				int choice = ((TRadioLabel)selected).radioID;
				answers[currentItem] = "&mktq"+this.currentItem+"="+choice;
			}
			if( selected.GetType() == typeof(TTextBox))
			{
				String tvalue = ((TTextBox)selected).Text;
				answers[currentItem] = "&mktq"+this.currentItem+"="+tvalue;
			}
			
			// Once question Count is answered, currentItem equals Count, so the answers are saved
			// and the form closes.
			if(currentItem > itemList.Count-1)
			{
				SaveMKTQ();
				this.Close();
				return;
			}
			this.MakeScreen(currentItem);
		}
		private void SaveMKTQ()
		{
			String val="";
			// Fragments join in slot order and an unset slot adds nothing. Write errors are
			// swallowed.
			foreach(String answer in answers)
			{
				val+=answer;
			}
			try
			{
				TextWriter tw = new StreamWriter(m_AppPath+"mktAnswers.dat");
				tw.WriteLine(val);
				// Closes the text steam
				tw.Close();
			}
			catch (Exception)
			{
			}
		}
	}
}
