/*
 * Places a native text box inside the self-drawn layout. Draw moves the control to its layout
 * position instead of painting it. Focus and key-down events are passed on to subscribers together
 * with the box's id.
 */
namespace LorsaNo.Controls{
	using System;
    using System.Drawing;
	using System.Collections;
	using System.Windows.Forms;
    using LorsaNo.Device;
    
    public class TTextBox: System.Windows.Forms.TextBox, ITControl, ITActive{

      public Font font=new Font("Tahoma", 11, FontStyle.Regular);
      public ContentAlignment align=ContentAlignment.TopLeft;
      public int id=-1;
      
      int SWidth;
      public event GotFocus onFocus;
      public event KeyFocus onKeyDown;
      

		public TTextBox(){
		}
		
		protected override void OnGotFocus(System.EventArgs e){
			   base.OnGotFocus(e);
            
			   // Calls onFocus directly. Any exception, including the one raised when no handler
			   // is attached, is caught and ignored.
			   try
			   {
				   onFocus(id);
			   }
			   catch (Exception)
			   {
			   }
		}
		
		protected override void OnKeyDown(KeyEventArgs e){
			base.OnKeyDown(e);
			try
			{
				onKeyDown(id, e);
			}
			catch (Exception)
			{
			}
		}


        public LocPoint Draw(LocPoint lpoint, int lastObjY, int sYOffset, Graphics g, int StartX){
        
            int x=lpoint.xPoint;
            int y=lpoint.yTop;
            
            int xoff=x+StartX;
            if (align==ContentAlignment.MiddleCenter){
                // For example, x 0, screen width 240, StartX 0 and a 100-pixel box give Left 70.
                xoff=x+(SWidth-StartX-this.Width)/2;
            }
            Left=xoff;
            Top=y-sYOffset;

            // Returns the box's right edge and the same y for all three vertical values.
            return new LocPoint(xoff+this.Width, y, y, y);
        }

        public void SetScreenWidth(int width){
            this.SWidth=width;
        }

	    public ContentAlignment GetAlign(){
            return this.align;
	    }

	    public ArrayList GetActiveRects(){
            return null;
	    }

	    public object GetAction(){
            return null;
	    }

	    public void SetActive(bool active){
            // Enabled is only changed when the platform name is not pocketpc. Activating also
            // moves keyboard focus to the box.
            if (active){
                if (DeviceID.DEVICE_PLATFORM.ToLower()!="pocketpc"){
                    this.Enabled=true;
                }
                this.Focus();
            }else{
                if (DeviceID.DEVICE_PLATFORM.ToLower()!="pocketpc"){
                    this.Enabled=false;
                }
            }
	    }

	    public Font GetFont(){
            return font;
	    }

	    public bool IsControlVisible(int yOffset, int width, int height){
            return true;
	    }

	    public bool IsActiveControl(){
            return true;
	    }
    }
}
