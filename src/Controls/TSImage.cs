/*
 * Draws a bitmap into the self-drawn layout at the position given by a LocPoint and returns the
 * LocPoint where the next element continues. Centering uses the width passed to SetScreenWidth.
 * The color-key attribute leaves pixels of one key color undrawn, so the background shows through
 * them.
 */
namespace LorsaNo.Controls{
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Windows.Forms;

    /// <summary>
    /// Image element for the self-drawn layout. SetImage must be called before Draw, because Draw
    /// reads bmp.Width. SetDimension sets the drawn size, and the bitmap is stretched to fit it.
    /// </summary>
    public class TSImage: ITControl{
        private int screenWidth=0;
        private Font font=new Font("Tahoma", 9, FontStyle.Regular);
        private Bitmap bmp=null;
        public int width=0;
        public int height=0;
        public ContentAlignment align=ContentAlignment.TopLeft;
        

	     public TSImage(){
			
	     }

	     public bool IsControlVisible(int yOffset, int width, int height){
		     return false;
	     }

	     public bool IsActiveControl(){
		     return false;
	     }

         public LocPoint Draw(LocPoint lpoint, int lastObjY, int sYOffset, Graphics g, int startX){

            int x=lpoint.xPoint;
            int y=lpoint.yBot;
            ImageAttributes imageAttributes = new ImageAttributes();
            imageAttributes.SetColorKey(Color.FromArgb(0xFF00FF), Color.FromArgb(0xFF00FF)); 
         
            // Centered placement puts the bitmap midway in the space to the right of the start
            // position and never left of it. For example, screen width 240, start 0 and a
            // 100-pixel bitmap give xo=70.
            int xo=x+startX;
            
            if (align==ContentAlignment.MiddleCenter){
                xo=(screenWidth-(x+startX)-bmp.Width)/2;
                if (xo<(x+startX)){
                    xo=x+startX;
                }
            }

            // When the image fits within the screen width it is drawn at xo; otherwise it is drawn
            // at lpoint.xPoint. The returned x is 5 pixels past the start used for the width check
            // plus width. The other values come from the image height and one text line height:
            // height 40 and line height 14 give y+13 and y+26.
            if ((xo+width)<=screenWidth){
                g.DrawImage(bmp, new Rectangle(xo, y-sYOffset, width, height), 0,0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, imageAttributes);
                imageAttributes.Dispose();
                return new LocPoint(xo+width+5, y, y+(height+(int)(g.MeasureString("Test", font).Height))/2-(int)(g.MeasureString("Test", font).Height), y+height-(int)(g.MeasureString("Test", font).Height));
            }else{
                g.DrawImage(bmp, new Rectangle(x, y-sYOffset, width, height), 0,0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, imageAttributes);
                imageAttributes.Dispose();
                return new LocPoint(x+startX+width+5, y, y+(height+(int)(g.MeasureString("Test", font).Height))/2-(int)(g.MeasureString("Test", font).Height), y+height-(int)(g.MeasureString("Test", font).Height));
            }
         }

         public void SetScreenWidth(int width){
            this.screenWidth=width;
         }

         public void SetDimension(int width, int height){
             this.width=width;
             this.height=height;
         }
        
         public ContentAlignment GetAlign(){
             return ContentAlignment.TopLeft;   
         }

         public Font GetFont(){
             return font;
         }

         public void SetImgIndex(int imgIndex){

         }

         public void SetImage(Bitmap bmp){
             this.bmp=bmp;
         }
    }
}
