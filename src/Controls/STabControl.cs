/*
 * Draws a two-tab strip with a pointer image at each end. The screen titles, the current screen
 * index and the highlighted side live in static fields that every instance shares. keyRight and
 * keyLeft move the index around the list and set the highlight, and OnPaint turns that state into
 * the two tab titles. A mouse press is matched by x alone against the rectangles that DefineRects
 * lays out on each paint, and is passed to OnTabClick subscribers as a TabsActive value.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace LorsaNo.Controls
{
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
		/// <summary>
		/// Static, like the index below, so every strip and the static key methods see the same
		/// selection.
		/// </summary>
		private static TabsActive cActiveTab = TabsActive.LeftActive;


        public static String[] screenTitles = null;
        private static int currentScrIndex = 0;

		
        private static bool initialized = false;
        

       

        protected override void Dispose(bool disposing)
        {
            this.aTabBmp.Dispose();
            this.pTabBmp.Dispose();
            this.leftPBmp.Dispose();
            this.rightPBmp.Dispose();
            base.Dispose(disposing);
        }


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

   
        public STabControl(String[] screenTitles)
        {
            this.MouseDown+=new MouseEventHandler(STabControl_MouseDown);
            // Only the first instance stores the titles; later ones just hook the mouse and share
            // the static state.
            if (initialized) return;
            initialized = true;


            STabControl.screenTitles = screenTitles;
            if (STabControl.screenTitles == null) return;
            // Reads the first two titles, the pair shown before the first paint.
            lTabText = screenTitles[0];
            rTabText = screenTitles[1];

        }

        private void STabControl_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Bounds are exclusive, so a press on the exact pixel where two areas meet matches
                // none, and y is not tested. With no subscriber the call throws, and the empty
                // catch ends the handler before cActiveTab changes. A press changes only the
                // highlight; the index is moved only by keyRight and keyLeft.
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

        /// <summary>
        /// The pointers take their bitmaps' widths at the two ends, and the two tabs share the
        /// width between them.
        /// </summary>
        private void DefineRects()
        {
            leftPointer = new Rectangle(0, 0, leftPBmp.Width, Height);
            rightPointer = new Rectangle(Width - rightPBmp.Width, 0, rightPBmp.Width, Height);
            // For example, with Width 241 and both pointer bitmaps 20 wide, rightPointer starts at
            // 221, tabWidth is (221 - 20) / 2 = 100, and the right tab takes the odd remainder of
            // 101.
            int tabWidth = (rightPointer.Left - leftPointer.Right) / 2;
            leftTab = new Rectangle(leftPointer.Right, 0, tabWidth, Height);
            rightTab = new Rectangle(leftTab.Right, 0, rightPointer.Left - leftTab.Right, Height);
        }

        /// <summary>
        /// The active tab shows the current screen's title and the other tab the title of its
        /// neighbour on that side, so the first screen reads screenTitles[0] | screenTitles[1].
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            DefineRects();
            if (screenTitles != null)
            {
                int count = screenTitles.Length;
                if (cActiveTab == TabsActive.LeftActive)
                {
                    lTabText = screenTitles[currentScrIndex];
                    rTabText = screenTitles[(currentScrIndex + 1) % count];
                }
                else
                {
                    // Adding count before the modulo keeps the index from going negative: with
                    // three titles and index 0, the left tab shows title 2.
                    lTabText = screenTitles[(currentScrIndex + count - 1) % count];
                    rTabText = screenTitles[currentScrIndex];
                }
            }
            Graphics g = e.Graphics;
            g.DrawImage(leftPBmp, leftPointer);
            g.DrawImage(rightPBmp, rightPointer);
            bool leftActive = cActiveTab == TabsActive.LeftActive;
            DrawTab(g, leftTab, lTabText, leftActive);
            DrawTab(g, rightTab, rTabText, !leftActive);
        }

        private void DrawTab(Graphics g, Rectangle tab, String text, bool active)
        {
            Font font = active ? aTabFont : pTabFont;
            g.DrawImage(active ? aTabBmp : pTabBmp, tab);
            SizeF size = g.MeasureString(text, font);
            Brush brush = new SolidBrush(Color.FromArgb(0, 74, 127));
            g.DrawString(text, font, brush, tab.Left + (tab.Width - size.Width) / 2, tab.Top + (tab.Height - size.Height) / 2);
            brush.Dispose();
        }



        /// <summary>
        /// Wraps from the last title to 0. After this the right tab is highlighted and shows the
        /// new title, with the previous one on the left, so titles A, B, C at index 0 become A | B
        /// with B active.
        /// </summary>
        public static void keyRight()
        {
             currentScrIndex++;
            if (currentScrIndex > screenTitles.Length-1) currentScrIndex = 0;

            cActiveTab = TabsActive.RightActive;
           
        }

        /// <summary>
        /// Wraps from 0 to the last title and highlights the left tab; from index 1 of A, B, C the
        /// strip reads A | B with A active, and from index 0 it reads C | A.
        /// </summary>
        public static void keyLeft()
        {
            currentScrIndex--;
            if (currentScrIndex <0) currentScrIndex = screenTitles.Length-1;
            cActiveTab = TabsActive.LeftActive;
        
        }

        public static int GetCurrentScreenInd()
        { 
            return currentScrIndex;
        }

        public static void SetDefault()
        {
            currentScrIndex = 0;
            cActiveTab = TabsActive.LeftActive;
        
        }

        public static TabsActive GetActiveTab()
        {
            return cActiveTab;
        }
	}
}
