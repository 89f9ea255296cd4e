/*
 * Draws a wrapped block of text in the self-drawn layout. On the first Draw, renderText breaks the
 * text into lines that fit the width set through SetScreenWidth and caches them in strings. While
 * rendered stays true, later draws reuse those lines. Draw picks its top from the LocPoint by
 * valign, can tile a background image, draws each line left, centered or right aligned, and
 * returns a LocPoint for the next element.
 */
namespace LorsaNo.Controls{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections;

    public class TSLabel: ITControl{
         private String text="";
         public Font font=new Font("Tahoma", 9, FontStyle.Regular);
         public Color color=Color.FromArgb(0, 74, 127);
         private ArrayList strings=new ArrayList();
         public bool rendered=false;
         public int width=0;
         public ContentAlignment align=ContentAlignment.TopLeft;
         public TValign valign=TValign.TMid;
         public Bitmap backImage=null;
        
	     public TSLabel(String text){
	         this.text=text;
	     }

	     public bool IsControlVisible(int yOffset, int width, int height){
		     return false;
	     }

	     public bool IsActiveControl(){
		     return false;
	     }


        /// <summary>
        /// Lines whose top is above lastObjY are treated like the first line. They start at startX
        /// when it is positive, and startX is taken off the width used for alignment.
        /// </summary>
        public LocPoint Draw(LocPoint lpoint, int lastObjY, int sYOffset, Graphics g, int startX){

            int x=lpoint.xPoint;
            int y=0;
            if (valign==TValign.TTop)
                y=lpoint.yTop;
            if (valign==TValign.TMid)
                y=lpoint.yMid;
            if (valign==TValign.TBottom)
                y=lpoint.yBot;
                
		    if (!rendered){
			    renderText(g, text, width, startX, y, lastObjY);
		    }
		    Brush brush=new SolidBrush(color);
		    int j=0;
		    int x1=0;
		    int x2=0;
		    int y1=0; 
		    int y2=0;
		    int xoffd=0;
		    int xoffm=0;
            
            // The background image is drawn once at each pixel column from 0 to width+19, at the
            // label's top.
            if (backImage!=null){
                for (int i=0; i<(width+20); i++){
                    g.DrawImage(backImage, i, y-sYOffset);
                }
            }
           
		    foreach(String s in strings){
                x=lpoint.xPoint;
			    y1=y+j*((int)(g.MeasureString("Test", font).Height));

                if (j==0 || y1<lastObjY){
                    if (startX>0){
                        x1=startX;
                    }else{
                        x1=x+startX;
                    }
                    x2=x1+(int)(g.MeasureString(s, font).Width);
                    xoffd=startX;
                }else{
                    xoffd=0;
                    x1=x;
                    x2=x+(int)(g.MeasureString(s, font).Width);
                }

			    y2=y1+(int)(g.MeasureString("Test", font).Height);

			    xoffm=x1;
			    // For example, width 240, xoffd 0 and a 100-pixel line give xoffm = x1+70 when
			    // centered and x1+140 when right aligned.
			    if (align==ContentAlignment.MiddleCenter){
				    xoffm=x1+((width-xoffd)-(x2-x1))/2;
			    }
			    if (align==ContentAlignment.TopRight){
				    xoffm=x1+((width-xoffd)-(x2-x1));
			    }
                    
			    g.DrawString(s, font, brush, xoffm, y1-sYOffset);
			    j++;
		    }

		    if (strings.Count==0){
			    x2=0;
			    y1=y;
			    y2=y1+(int)(g.MeasureString("Test", font).Height);
		    }
		    
		    brush.Dispose();
		    // Returns the right edge of the last line after alignment, then that line's top twice
		    // and its bottom. With no lines, it returns x 0 and one empty line at y.
		    return new LocPoint( x2+(xoffm-x1), y1, y1, y2);
        }
	     
        public ContentAlignment GetAlign(){
            return this.align;
        }

        public Font GetFont(){
            return font;
        }

        public void SetScreenWidth(int width){
            this.width=width;
        }

         /// <summary>
         /// Wraps greedily. The text from start through the current character is measured. When it
         /// exceeds the limit, the line breaks at the last space, which is dropped, or else before
         /// the current character. The limit is width, or width minus startXDisp on the first line
         /// and on lines still above lastObjY. A newline always ends a line, and two adjacent
         /// newlines give an empty line. For example, if "ab c" overflows, "ab" is stored and
         /// wrapping resumes at "c".
         /// </summary>
         private int renderText(Graphics g, String s, int width, int startXDisp, int y, int lastObjY){
		    int textSize=0;
		    int start=0;
		    int offset=0;
		    int size=s.Length;
		    int lastSpace=-1;
		    strings.Clear();

		    while(offset<size){
			    int yDisp=y+strings.Count*((int)(g.MeasureString("Test", font).Height));
			    char c=s[offset];
			    if (c=='\n'){
				    if (start!=offset){
					    strings.Add(s.Substring(start, (offset)-start));
				    }else{
					    strings.Add("");
				    }
				    offset++;
				    start=offset;
				    lastSpace=-1;
				    continue;
			    }else if (c==' '){
				    lastSpace=offset;
			    }
 
			    textSize=(int)(g.MeasureString(s.Substring(start, offset+1-start), font).Width);
                if (textSize>width || ((strings.Count==0 || lastObjY>yDisp) && (textSize>(width-startXDisp)))){
				    if (lastSpace==-1){
					    // A character wider than a whole line gets a line of its own.
					    if (offset==start && textSize>width) offset++;
					    strings.Add(s.Substring(start, offset-start));
				    }else{
					    strings.Add(s.Substring(start, lastSpace-start));
					    offset=lastSpace+1;
					    lastSpace=-1;
				    }
				    start=offset;
                }else if (textSize==width || ((strings.Count==0 || lastObjY>yDisp) && (textSize==(width-startXDisp)))){
				    if (lastSpace==-1){
					    strings.Add(s.Substring(start, offset+1-start));
					    offset++;
				    }else{
					    strings.Add(s.Substring(start, lastSpace-start));
					    offset=lastSpace+1;
					    lastSpace=-1;
				    }
				    start=offset;
			    }else{
				    offset++;
			    }
		    }
 
		    if (start<offset){
			    strings.Add(s.Substring(start, offset-start));
		    }
		    rendered=true;
		    // Returns the block height, which is the line count times one line height: 3 lines of
		    // 14 pixels give 42.
		    return (int)(strings.Count*g.MeasureString("Test", font).Height);
	     }

    }
}
