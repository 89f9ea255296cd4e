using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorsaNo.Controls
{
	/// <summary>
	/// Two-tab strip with arrow areas; the current screen index and active tab are static, so every
	/// instance shares them.
	/// </summary>
	public class STabControl: Panel
	{
	  
		private Bitmap aTabBmp = new Bitmap(MainForm1.APP_PATH + "bmp/activeTab.bmp");
		private Bitmap pTabBmp = new Bitmap(MainForm1.APP_PATH + "bmp/passiveTab.bmp");
		private Bitmap leftPBmp = new Bitmap(MainForm1.APP_PATH + "bmp/leftPointer.bmp");
		private Bitmap rightPBmp = new Bitmap(MainForm1.APP_PATH + "bmp/rightPointer.bmp");
		private Font aTabFont = new Font("Tahoma",10,FontStyle.Bold);
		private Font pTabFont = new Font("Tahoma",9,FontStyle.Bold);

		private Rectangle leftTab;
		private Rectangle rightTab;
		private Rectangle leftPointer;
		private Rectangle rightPointer;

		public String lTabText = "";
		public String rTabText = "";
		private static TabsActive cActiveTab = TabsActive.LeftActive;


        public static String[] screenTitles = null;
        private static int cureentScrIndex = 0;

		
        private static bool initialized = false;
        

       

        protected override void Dispose(bool disposing)
        {
            this.aTabBmp.Dispose();
            this.pTabBmp.Dispose();
            this.leftPBmp.Dispose();
            this.rightPBmp.Dispose();
            base.Dispose(disposing);
        }


        /// <summary>
        /// Hit areas that are never set stay empty, so taps on them match nothing.
        /// </summary>
        private Delegate tabClickHandler;

        public event Delegate OnTabClick
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                this.tabClickHandler = (Delegate)System.Delegate.Combine(this.tabClickHandler, value);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                this.tabClickHandler = (Delegate)System.Delegate.Remove(this.tabClickHandler, value);
            }
        }

   
        /// <summary>
        /// Only the first instance stores the titles; later ones just hook the mouse and leave
        /// their tab texts empty. At least two titles are needed.
        /// </summary>
        public STabControl(String[] screenTitles)
        {
            this.MouseDown+=new MouseEventHandler(STabControl_MouseDown);
            if (initialized) return;
            initialized = true;


            STabControl.screenTitles = screenTitles;
            if (STabControl.screenTitles == null) return;
            lTabText = screenTitles[0];
            rTabText = screenTitles[1];

        }

        /// <summary>
        /// Only the X position is tested. A tap raises the click event and then marks the side
        /// active; exceptions, including one from having no handler, are swallowed, and then the
        /// active side is left unchanged.
        /// </summary>
        private void STabControl_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.X > leftPointer.Left && e.X < leftPointer.Right)
                {
                    tabClickHandler(TabsActive.LeftPoinerClick);
                    cActiveTab = TabsActive.LeftActive;
                }

                if (e.X > rightPointer.Left && e.X < rightPointer.Right)
                {
                    tabClickHandler(TabsActive.RightPointerClick);
                    cActiveTab = TabsActive.RightActive;
                }

                if (e.X > leftTab.Left && e.X < leftTab.Right)
                {
                    tabClickHandler(TabsActive.LeftTabClick);
                    cActiveTab = TabsActive.LeftActive;
                }

                if (e.X > rightTab.Left && e.X < rightTab.Right)
                {
                    tabClickHandler(TabsActive.RightTabClick);
                    cActiveTab = TabsActive.RightActive;
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void DefineRects()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
           
        }



        /// <summary>
        /// Moves forward through screenTitles and wraps to 0 after the last; screenTitles must be
        /// set.
        /// </summary>
        public static void keyRight()
        {
             cureentScrIndex++;
            if (cureentScrIndex > screenTitles.Length-1) cureentScrIndex = 0;

            cActiveTab = TabsActive.RightActive;
           
        }

        /// <summary>
        /// Moves back and wraps to the last index below 0.
        /// </summary>
        public static void keyLeft()
        {
            cureentScrIndex--;
            if (cureentScrIndex <0) cureentScrIndex = screenTitles.Length-1;
            cActiveTab = TabsActive.LeftActive;
        
        }

        public static int GetCurrentScreenInd()
        { 
            return cureentScrIndex;
        }

        public static void SetDefault()
        {
            cureentScrIndex = 0;
            cActiveTab = TabsActive.LeftActive;
        
        }

        public static TabsActive GetActiveTab()
        {
            return cActiveTab;
        }
	}
}
