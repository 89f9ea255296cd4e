/*
 * Draws a wrapped, selectable text link in the self-drawn layout, placing its lines the same way
 * as TSLabel. As an active control it reports linkID as its action and is drawn in activeColor
 * while active. It stores one rectangle per line and uses them to paint a highlight behind the
 * text. After each Draw, rect holds the link's unscrolled bounds, which IsControlVisible tests
 * against the scrolled view.
 */
namespace LorsaNo.Controls{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Collections;

    public class TSLink: ITControl, ITActive{
         private String text="";
         public String linkID="";
         public Font font=new Font("Tahoma", 9, FontStyle.Underline);
         public Color color=Color.Blue;
         public Color activeColor=Color.FromArgb(0, 74, 127);
         public Color activeBackg=Color.FromArgb(255, Color.FromArgb(0xD6ECF0));
         private ArrayList strings=new ArrayList();
         public bool rendered=false;
         public int width=0;
         public ContentAlignment align=ContentAlignment.TopLeft;
         public TValign valign=TValign.TTop;
         private Rectangle rect=new Rectangle();
         private ArrayList activeRects=new ArrayList();
         private bool active=false;
         private bool activeRectsFilled=false;
        
	     public TSLink(String text){
	         this.text=text;
	     }


	     public object GetAction(){
		     return linkID;
	     }

	     public bool IsControlVisible(int yOffset, int width, int height){
		     // The link is visible when its scrolled top lies inside the view, or when it starts
		     // above the view but its bottom reaches into it. For example, yOffset 100, height 200
		     // and a rect from 80 to 120 give a top of -20 and a bottom of 20, so the link is
		     // visible.
		     if (((rect.Top-yOffset)>0) && ((rect.Top-yOffset)<height)){
			     return true;
		     }
		     if (((rect.Bottom-yOffset)>0) && ((rect.Top-yOffset)<height)){
			     return true;
		     }
		     return false;
	     }

	     public bool IsActiveControl(){
		     return true;
	     }

	     public void SetActive(bool active){
		     this.active=active;
	     }

	     public ArrayList GetActiveRects(){
		     return activeRects;
	     }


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
		    // Until this Draw finishes, rect sits off-screen with no size.
		    rect=new Rectangle(-10, -10, 0, 0);
		    Brush brush=new SolidBrush(active? activeColor : color);
		    Brush backBrush=new SolidBrush(activeBackg);
		    int j=0;
		    int x1=0;
		    int x2=0;
		    int y1=0; 
		    int y2=0;
		    int xoff=0;
		    int xoffd=0;
		    // The first Draw while active clears activeRects and refills it with one unscrolled
		    // rectangle per line. Only later active draws, once activeRectsFilled is set, paint
		    // the highlight from those stored rectangles.
		    if (active && !activeRectsFilled){
			    activeRects.Clear();
		    }

		    foreach(String s in strings){
                x=lpoint.xPoint;
			    y1=y+j*((int)(g.MeasureString("Test", font).Height));
			    if (j==0 || (y1<lastObjY)){
                    // As in TSLabel, the first shared line starts at startX, which is also the
                    // width reduction used for alignment.
                    if (startX>0){
                        xoffd=startX;
                        x1=startX;
                    }else{
                        xoffd=0;
                        x1=x+startX;
                    }
			        x2=x1+(int)(g.MeasureString(s, font).Width);
			    }else{
			        xoffd=0;
			        x1=x;
			        x2=x+(int)(g.MeasureString(s, font).Width);
			    }

			    y2=y1+(int)(g.MeasureString("Test", font).Height);

			    xoff=x1;
			    if (align==ContentAlignment.MiddleCenter){
				    xoff=x1+((width-xoffd)-(x2-x1))/2;
			    }
			    if (align==ContentAlignment.TopRight){
				    xoff=x1+((width-xoffd)-(x2-x1));
			    }
			    if (active){
                    if (!activeRectsFilled){
					    // Each rectangle starts at the aligned x, is as wide as the measured line,
					    // and is one line tall.
					    activeRects.Add(new Rectangle(xoff, y1, x2-x1, y2-y1));
				    }else{
                        // The rectangle is looked up by line number j, so this needs one stored
                        // rectangle for each current line.
                        Rectangle r=(Rectangle)activeRects[j];
					    g.FillRectangle(backBrush, r.X, r.Y-sYOffset, r.Width, r.Height);
				    }
			    }
			    g.DrawString(s, font, brush, xoff, y1-sYOffset);
			    j++;
		    }

		    if (strings.Count==0){
			    x2=0;
			    y1=y;
			    y2=y1+(int)(g.MeasureString("Test", font).Height);
		    }
		    
		    if (active && (!activeRectsFilled)){
			    activeRectsFilled=true;
		    }
		    brush.Dispose();
		    backBrush.Dispose();
		    // Unscrolled bounds of all the lines, which IsControlVisible tests.
		    rect=new Rectangle(0, y, width, y2-y);
		    // Returns the right edge of the last aligned line, then that line's top twice and its
		    // bottom.
		    return new LocPoint(x2+(xoff-x1), y1, y1, y2);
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
         /// Wraps the same way as TSLabel.renderText. Lines break at the last space or before the
         /// overflowing character. The limit is reduced by startXDisp on the first line and on
         /// lines above lastObjY, and a newline forces a break.
         /// </summary>
         private int renderText(Graphics g, String s, int width, int startXDisp, int y, int lastObjY){
		    int textSize=0;
		    int start=0;
		    int offset=0;
		    int size=s.Length;
		    int lastSpace=-1;
		    strings.Clear();

		    while(offset<size){
			    int yDisp=y+(strings.Count)*((int)(g.MeasureString("Test", font).Height));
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
                }else if (textSize==width|| ((strings.Count==0 || lastObjY>yDisp) && (textSize==(width-startXDisp)))){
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
		    // Returns the line count times one line height.
		    return (int)(strings.Count*g.MeasureString("Test", font).Height);
	     }

    }
}
