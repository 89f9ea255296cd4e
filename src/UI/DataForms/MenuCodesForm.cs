/*
 * A Cancel/Select dialog listing actions, each shown with its title, its action string and an icon
 * chosen by action type. SetData must fill the panel before the form is shown or GetSelectedAction
 * is called. The caller then reads DialogResult and, on OK, the chosen action. Select, or an
 * action raised by the panel, closes with OK, and Cancel closes with Cancel.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using LorsaNo;
using LorsaNo.Controls;
using LorsaNo.UI.XMLParser;

namespace LorsaNo.UI.DataForms
{
	public class MenuCodesForm : System.Windows.Forms.Form
	{
		private MenuItem menuItem1;
		private MenuItem menuItem2;
		/// <summary>
		/// The list given to SetData, without any leading title string.
		/// </summary>
		private ArrayList actionList;
		private TPanel panel;
		private MainMenu mainMenu1;
		private ImageList imageList2 = null;
		private String title = "";
		public MenuCodesForm()
		{
			InitializeComponent();
			ImageListCreate();
			this.panel = new TPanel();
			panel.Top = 0;
			panel.Left = 0;
			panel.Width = this.Width;
			panel.Height = this.Height;
			panel.onAction +=new LorsaNo.Controls.Action(panel_onAction);
			this.Controls.Add(panel);
			this.KeyDown +=new KeyEventHandler(MenuCodesForm_KeyDown);
		}
		private void panel_onAction(object act)
		{
			this.menuItem2_Click(null,null);
		}
		private void ImageListCreate()
		{
			imageList2 = new ImageList();
			// The eleven images are taken from History's resources in order, giving the indexes 0
			// to 10 used by GetIconNum.
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( History ));
			imageList2.ImageSize = new System.Drawing.Size(  24 , 24 );
			imageList2.Images.Clear();
			imageList2.Images.Add((Image)(resources.GetObject("resource10")));
			imageList2.Images.Add((Image)(resources.GetObject("resource11")));
			imageList2.Images.Add((Image)(resources.GetObject("resource12")));
			imageList2.Images.Add((Image)(resources.GetObject("resource13")));
			imageList2.Images.Add((Image)(resources.GetObject("resource14")));
			imageList2.Images.Add((Image)(resources.GetObject("resource15")));
			imageList2.Images.Add((Image)(resources.GetObject("resource16")));
			imageList2.Images.Add((Image)(resources.GetObject("resource17")));
			imageList2.Images.Add((Image)(resources.GetObject("resource18")));
			imageList2.Images.Add((Image)(resources.GetObject("resource19")));
			imageList2.Images.Add((Image)(resources.GetObject("resource20")));
		}
		public Object GetSelectedAction()
		{
			// Returns null when the panel's selected number is at or past the end of actionList.
			if( panel.GetSelectedNum() >= actionList.Count)
			{
				return null;
			}
			return actionList[panel.GetSelectedNum()];
		}
		public bool SetData(ArrayList actionList)
		{
			this.actionList = actionList;
			// A leading String becomes the title and is removed from the caller's own list.
			// Without one, the title keeps its earlier value, which is empty on first use.
			if(actionList != null && actionList.Count > 0 && actionList[0].GetType() == typeof(String))
			{
				title = (String)actionList[0];
				actionList.RemoveAt(0);
			}
			// A null list passes the title check untouched and returns false here, before anything
			// is added to the panel.
			if(actionList == null)
			{
				return false;
			}
			TSLabel head = new TSLabel(title);
			head.font = new Font("Tahoma",11,FontStyle.Bold);
			head.align = ContentAlignment.TopCenter;
			head.valign = TValign.TBottom;
			head.color = Color.DarkBlue;

			THBreak hbreak = new THBreak();
			TBreak  br = new TBreak();
			panel.AddControl(head);
			panel.AddControl(hbreak);
			
			int active = 0;
            // Every remaining element must implement IAction, or the foreach cast throws.
            foreach (IAction action in actionList)
            {
                TListItem item = new TListItem();
                item.line1 = action.GetTitle();
                item.line2 = action.GetActionString();
                item.icon = (Bitmap)imageList2.Images[GetIconNum(action)];
                // Only the first item is marked active, and the panel's current index is set to
                // that item's index if it was still -1.
                if (active == 0)
                {
                    item.SetActive(true);
                }
                int num = panel.AddControl(item);
                if (panel.currentActive == -1)
                {
                    panel.currentActive = num;
                }
                panel.AddControl(br);
                active++;
            }
			return true;
		}
		private int GetIconNum( IAction action)
		{
			int ret =0;
			// Each check compares against a different type, so only one can match. An unlisted
			// type gets image 0, and a Basic_SMS action gets image 2.
			if( action.GetActionType() == typeof(Basic_Calendar))
			{
				ret = 9;
			}
			if( action.GetActionType() == typeof(Basic_Contact))
			{
				ret = 6;
			}
			if( action.GetActionType() == typeof(Basic_EMAIL))
			{
				ret = 3;
			}
			if( action.GetActionType() == typeof(Basic_MMS))
			{
				ret = 5;
			}
			if( action.GetActionType() == typeof(Basic_SMS))
			{
				ret = 2;
			}
			if( action.GetActionType() == typeof(Basic_TEL))
			{
				ret = 1;
			}
			if( action.GetActionType() == typeof(Basic_WEB))
			{
				ret = 4;
			}
			if( action.GetActionType() == typeof(Basic_Note))
			{
				ret = 10;
			}
			return ret;
		}
		private void MenuCodesForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			panel.Screens_KeyDown(e);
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
			mainMenu1 = new MainMenu();
			menuItem1 = new MenuItem();
			menuItem2 = new MenuItem();
			
			mainMenu1.MenuItems.Add(menuItem1);
			mainMenu1.MenuItems.Add(menuItem2);
			
			menuItem1.Text = TXT.CANCEL;
			menuItem1.Click += new EventHandler(this.menuItem1_Click);
			
			menuItem2.Text = TXT.SELECT;
			menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
			
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Menu = this.mainMenu1;
			this.Text = Properties.Resources.appName;
		}
		#endregion

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
