using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using LorsaNo.Controls;

namespace LorsaNo
{
    /// <summary>
    /// Class Parser
    /// Implementation of HTML tag parser. It read HTML and
    /// divided on the tags and create GUI Controls accordingly
    /// </summary>
    public class Parser
    {
        public ArrayList screenList = new ArrayList();
        public string text = null;
        public Parser(string answer)
        {
            text = answer;
            Parse();
        }

        public ArrayList GetScreens()
        {
            return screenList;
        }

        /// <summary>
        /// The input is expected as [Total]N[!] followed by blocks [0]...[!0], [1]...[!1], and so
        /// on. text is consumed as each block is read, so blocks must appear in order. Bad data
        /// makes int.Parse throw, which shows a message and leaves no screens. N = 0 also gives no
        /// screens.
        /// </summary>
        private void Parse()
        {
            string total = ParseTools.DataInsideTags(ref text,"[Total]","[!]");
            int t = 0;
            try
            {
                t = int.Parse(total);
            }
            catch (Exception)
            {
                MessageBox.Show("Incorect data received");
                return;
            }
            if (t == 0)
            {
                return;
            }
            for (int j = 0; j < t; j++)
            {
                // A missing block (DataInsideTags returns null) or an empty one gives no page.
                string screen = ParseTools.DataInsideTags(ref text, "[" + j + "]", "[!" + j + "]");
                if (screen == null || screen.Length == 0) continue;
                Screen sc = new Screen(screen);
                sc.Parse();
                screenList.Add(sc);
            }
            
        }

    }

    /// <summary>
    /// Some useful tools for HTML parsing
    /// </summary>
    public class ParseTools
    {
        /// <summary>
        /// Return text inside starting and ending tag
        /// Also it returns parsed string
        /// </summary>
        /// <param name="txt">Source text to parse</param>
        /// <param name="startTag">Starting Tag</param>
        /// <param name="endTag">Ending Tag</param>
        /// <returns>String Inside Start and End Tags</returns>
        public static string DataInsideTags(ref string txt, string startTag,string endTag)
        {
            // Both tags are searched from the start of txt, and the end tag is not searched after
            // the start tag. If the end tag appears first, the computed length is negative and
            // Substring throws. Afterwards txt is cut after the end tag, so the next call starts
            // from there.
            int sT = txt.IndexOf(startTag);
            int eT = txt.IndexOf(endTag);
            if (sT == -1 || eT == -1)
            {
                return null;
            }
            string rez = txt.Substring(sT + startTag.Length, eT - (sT + startTag.Length));
            // remove tags
            txt = txt.Substring(eT+endTag.Length);
            return rez;
        }

        /// <summary>
        /// Return data betwwen two positions in text
        /// </summary>
        /// <param name="txt">Source text to parse</param>
        /// <param name="startTag">Starting position</param>
        /// <param name="endTag">Ending position</param>
        /// <returns>Text from start position to ending position</returns>
        public static string DataInsidePos(string txt, int startTag, int endTag)
        {
            // startTag and endTag are the positions of '<' and '>', which are excluded from the
            // result. For example, "<br>" with 0 and 3 gives "br".
            if (startTag >= txt.Length || endTag >= txt.Length)
                return null;

            return txt.Substring(startTag + 1, endTag - startTag - 1);
        }

        /// <summary>
        /// Remove some tags from text
        /// </summary>
        /// <param name="text">Source text to parse</param>
        /// <param name="tag">Name of tag for removal</param>
        /// <param name="startPos">Starting position of tag</param>
        public static void RemoveTag(ref string text, string tag, int startPos)
        {
            // The open tag is removed first, and the close tag is then searched from the same
            // startPos in the shortened text. A missing close tag gives -1, and Remove throws.
            string open = "<" + tag + ">";
            string close = "</" + tag + ">";
            text = text.Remove(startPos, open.Length);
            int endPos = text.IndexOf(close, startPos);
            text = text.Remove(endPos, close.Length);
        }

        /// <summary>
        /// Returns data inside open and closing tags
        /// </summary>
        /// <param name="text">Source text to parse</param>
        /// <param name="tag">Name of tag </param>
        /// <param name="startPos">Starting position of tag</param>
        /// <returns>Data between open and close tags</returns>
        public static string DataBetweenTag(string text, string tag, int startPos)
        {
            string open = "<" + tag + ">";
            string close = "</" + tag + ">";
            int st = text.IndexOf(open, startPos);
            int en = text.IndexOf(close, startPos);
            string tmp = text.Substring(st + open.Length, en - st - open.Length);
            string s = "";
            bool ins = true;
            // Any nested tags between '<' and '>' are stripped, and only the plain text is kept.
            for (int k = 0; k < tmp.Length; k++)
            {
                if (tmp[k] == '<')
                {
                    ins = false;
                }
                if (ins)
                {
                    s += tmp[k];
                }
                if (tmp[k] == '>')
                {
                    ins = true;
                }
            }
            return s;
        }

        /// <summary>
        /// Returns data until closing tag
        /// Warning. May return any tags not only text
        /// </summary>
        /// <param name="text">Source text to parse</param>
        /// <param name="tag">Name of tag </param>
        /// <param name="startPos">Starting position of tag</param>
        /// <returns>Data until close tag</returns>
        public static string DataUntilTag(string text, string tag, int startPos)
        {
            string close = "</" + tag + ">";
            // The text runs up to the given tag. Closing, br, hr, b and "key=value" tags are
            // searched literally as <tag>. Other tags are searched as </tag>. For example, "REF=X"
            // becomes "<REF=X>", not "</REF=X>".
            if (tag.IndexOf('/') >= 0)
            {
                close = "<" + tag + ">";
            }
            if (tag == "br") // special kind of tag 
            {
                close = "<" + tag + ">";
            }
            if (tag == "hr")// special kind of tag
            {
                close = "<" + tag + ">";
            }
            if (tag == "b")// special kind of tag
            {
                close = "<" + tag + ">";
            }
            if (tag.IndexOf("=") >= 0)// special kind of tag
            {
                close = close.Replace("/", "");
            }
            int en = text.IndexOf(close, startPos);
            // "end" means the text runs to the end of the input.
            if (tag == "end")
            {
                en = text.Length;
            }
            if (en == -1)
            {
                // When the tag is not found, this message itself is returned as text, and the
                // caller shows it as a label.
                return "Parsing Error 0";
            }
            string tmp = text.Substring(startPos, en - startPos);
            string s = "";
            bool ins = true;
            for (int k = 0; k < tmp.Length; k++)
            {
                if (tmp[k] == '<')
                {
                    ins = false;
                }
                if (ins)
                {
                    s += tmp[k];
                }
                if (tmp[k] == '>')
                {
                    ins = true;
                }
            }
            return s;
        }
    }

    /// <summary>
    /// Coordinates Creating controls and taggs
    /// Each code should end correctly a tag or screen briaks
    /// NOTE:Some tags can't be closed
    /// </summary>
    public class Screen
    {
        /// <summary>
        /// A Screen parses one page block into an ordered list of controls. Text between tags
        /// becomes labels, and tags add images, breaks, bold, links and a title.
        /// </summary>
        private string ScreenName = "";
        private string text = "";
        private ArrayList controlArray = new ArrayList();
        public Screen(string scrDesc)
        {
            text = scrDesc;
        }

        /// <summary>
        /// The main function parses given HTML text
        /// Should end successfully, otherwise JUNK
        /// </summary>
        public bool Parse()
        {
            // all marks where unconsumed text begins. Each handled tag sets it to just past its
            // '>', so that the next DataUntilTag call collects the text between tags. isOpenTag
            // records whether a tag is open, and tag holds its name.
            bool isOpenTag = false;
            int startTag = 0;
            int endTag = 0;
            int i = 0;
            int all = 0;
            string tag = "";
            ContentAlignment align = ContentAlignment.TopLeft;
            bool isBold = false;
            bool boldInOpenTag = false;
            string linkId = "";
            while (true)
            {
                // An empty text throws here, because text[0] is read before any length check.
                char ch = text[i];
                if (ch == '<')
                {
                    startTag = i;
                }
                if (ch == '>')
                {
                    endTag = i;

                    string tagType = ParseTools.DataInsidePos(text, startTag, endTag);

                    // add image and continue parsing
                    //

                    int imgTagIndx = 0;
                    string imgTag = "";
                    int imgNum = -1;
                    string resInText = "";

                    if (tagType.IndexOf("img=") >= 0)
                    {

                        // <img=N> loads bmp/_N.png, placing any text before it first. A
                        // non-numeric N aborts the whole page.
                        imgTagIndx = tagType.IndexOf("img=") + 4;
                        imgTag = tagType.Substring(imgTagIndx, tagType.Length - imgTagIndx);
                        imgNum = -1;
                        try
                        {
                            imgNum = int.Parse(imgTag);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Incorrect resource data");
                            return false;

                        }

                        // now find data after this tag
                        resInText = ParseTools.DataUntilTag(text, "img=" + imgNum, all);
                        if (resInText.Length > 0)
                        {
                            CreateTextControl(resInText, align, isBold);
                        }
                        // yes i found this tag &img=
                        //

                        CreateImageControl(imgNum,align);
                        all = i + 1;
                        i++;
                        // When a tag ends the input, false is returned at once, and no trailing
                        // text is added.
                        if (i >= text.Length) return false;
                        continue;
                    }
                    //
                    string brTag = "";
                    if (tagType == "br")
                    {
                        brTag = ParseTools.DataUntilTag(text, "br", all);
                        if (brTag.Length > 0)
                        {
                            CreateTextControl(brTag, align, isBold);
                        }
                        AddBreak();
                        all = i + 1;
                        i++;
                        if (i >= text.Length) return false;
                        continue;
                    }
                    string hrTag = "";
                    if (tagType == "hr")
                    {
                        hrTag = ParseTools.DataUntilTag(text, "hr", all);
                        if (hrTag.Length > 0)
                        {
                            CreateTextControl(hrTag, align, isBold);
                        }
                        AddHBreak();
                        all = i + 1;
                        i++;
                        if (i >= text.Length) return false;
                        continue;
                    }
                    string boldTag = "";
                    if (tagType == "b")
                    {
                        // <b> adds the pending text in the current style, and later text is bold
                        // until </b>.
                        boldTag = ParseTools.DataUntilTag(text, "b", all);
                        if (boldTag.Length > 0)
                        {
                            CreateTextControl(boldTag, align, isBold);
                        }
                        all = i + 1;
                        i++;
                        isBold = true;
                        boldInOpenTag = isOpenTag;
                        isOpenTag = true;
                        if (i >= text.Length) return false;
                        continue;
                    }


                    // create only titles
                    // check tags that are exsts
                    if (!isOpenTag)
                    {
                        if (tagType == "c")
                        {
                            align = ContentAlignment.TopCenter;
                        }
                        if (tagType == "t")
                        {
                            isBold = true;
                        }

                        isOpenTag = true;
                        tag = tagType;
                        //
                        all = i + 1;
                    }
                    else
                    {
                        // parse tags here
                        //
                        if (tagType == "c")
                        {
                            align = ContentAlignment.TopCenter;
                        }
                        if (tagType == "b")
                        {
                            isBold = true;
                        }
                        // </t> closes a title only if <t> was the open tag. The title text is not
                        // used, because CreateTitleControl adds an empty TitleControl and
                        // ShowScreen later sets its text.
                        if (tagType == "/t") // && closed tag
                        {
                            if (ClosedTag(tagType))
                            {
                                string nTag = tagType.Replace("/", "");
                                if (nTag == tag) // &&1closed tag
                                {
                                    isOpenTag = false;
                                    ParseTools.DataUntilTag(text,"hr", all);
                                    CreateTitleControl(ParseTools.DataUntilTag(text,tagType,all));
                                    isBold = false;
                                    all = i + 1;
                                    // This continue skips the i++ below, so the same '>' is seen
                                    // again. The next pass checks isOpenTag, which is now false,
                                    // and treats the tag as a newly opened tag.
                                    continue;
                                }
                            }
                        }
                        if (tagType == "/b") // && closed tag
                        {
                            if (ClosedTag(tagType))
                            {
                                string nTag = tagType.Replace("/", "");
                                // A tag that was open before <b> stays open.
                                isOpenTag = boldInOpenTag;
                                boldTag = ParseTools.DataUntilTag(text, "/b", all);
                                if (boldTag.Length > 0)
                                {
                                    CreateTextControl(boldTag, align, isBold);
                                }
                                isBold = false;
                                all = i + 1;
                            }
                        }
                        // open link type <REF=SUPPORTED> <REF>for instance
                        if (tagType.IndexOf("REF") >= 0)
                        {
                            if (!ClosedTag(tagType))
                            {
                                int linkIdindx = tagType.IndexOf("REF=") + 4;
                                string linkIdSt = tagType.Substring(linkIdindx, tagType.Length - linkIdindx);
                                string linkText = ParseTools.DataUntilTag(text, "REF="+linkIdSt, all);
                                if (linkText.Length > 0)
                                {
                                    CreateTextControl(linkText, align, isBold);
                                }
                                // save link ID
                                linkId = linkIdSt; 
                            }
                            else
                            {
                                string linkText = ParseTools.DataUntilTag(text, "REF", all);
                                if (linkText.Length > 0)
                                {
                                    CreateLinkControl(linkText,linkId,align, isBold);
                                }
                                linkId = "";
                            }
                            all = i + 1;
                        }
                        // Any closing tag that matches the open tag ends a paragraph. The
                        // paragraph text is added, followed by a line break, and alignment and
                        // bold are reset.
                        if (ClosedTag(tagType))
                        {
                            string nTag = tagType.Replace("/", "");
                            if (nTag == tag)
                            {
                                isOpenTag = false;
                                string tmpText = ParseTools.DataUntilTag(text, tagType, all);

                                CreateTextControl(tmpText, align, isBold);
                                AddBreak();
                                align = ContentAlignment.TopLeft;
                                isBold = false;
                                all = i + 1;
                            }
                        }
                    }

                }
                i++;
                if (i >= text.Length)
                    break;
            }
            // Any text after the last tag becomes a final label, even when it is empty. The method
            // returns false on every path.
            string end = ParseTools.DataUntilTag(text, "end", all);
            CreateTextControl(end, align, isBold);
            return false;
        }


        private void AddBreak()
        {
            TBreak br = new TBreak();
            controlArray.Add(br);
        }
        private void AddHBreak()
        {
            THBreak br = new THBreak();
            controlArray.Add(br);
        }

        private void CreateTextControl(string str, ContentAlignment align, bool isBold)
        {
            TSLabel cont = new TSLabel(str);
            if (isBold)
            cont.font = new Font("Tahoma",  11, FontStyle.Bold);
            else
            cont.font = new Font("Tahoma", 11, FontStyle.Regular);
            cont.align = align;
            controlArray.Add(cont);
        }

        public void CreateTitleControl(string title)
        {
           
            TitleControl tc = new TitleControl();
            controlArray.Add(tc);
        }
        private void CreateLinkControl(string str, string linkId, ContentAlignment align, bool isBold)
        {
            TSLink cont = new TSLink(str);
            cont.linkID = linkId;
            if (isBold)
            cont.font = new Font("Tahoma", 11, FontStyle.Bold | FontStyle.Underline);
            else
                cont.font = new Font("Tahoma", 11, FontStyle.Underline);
            cont.align = align;
            controlArray.Add(cont);
        }
        private void CreateImageControl(int imgIndex, ContentAlignment align)
        {
            TSImage imgCont = new TSImage();
            imgCont.align = align;
            // The image index selects a file bmp/_N.png under APP_PATH. A missing file throws, and
            // the Bitmap is handed to the control.
            Bitmap bmp = new Bitmap(MainForm1.APP_PATH + "bmp/_" + imgIndex + ".png");
            imgCont.width = bmp.Width;
            imgCont.height = bmp.Height;
            imgCont.SetImage(bmp);
            controlArray.Add(imgCont);
        }

        /// <summary>
        /// Any '/' in the tag counts as closing, including a '/' in an attribute value.
        /// </summary>
        private bool ClosedTag(string tag)
        {
            if (tag.IndexOf('/') >= 0)
            {
                return true;
            }
            return false;
        }

        public ArrayList GetControls()
        {
            return controlArray;
        }
    }

    /// <summary>
    /// This control stores parsed text
    /// </summary>
    public class TextControl : IControl
    {
        private TControlType cType = TControlType.TText;
        private string text = "";
        private ContentAlignment align = ContentAlignment.TopLeft;
        private bool isBold = false;
        public TextControl()
        {
        }
        #region IControl Members

        public TControlType GetControlType()
        {
            return cType;
        }

        public void SetText(string str)
        {
            text = str;
        }

        public string GetText()
        {
            return text;
        }

        public void SetAlign(ContentAlignment align)
        {
            this.align = align;
        }

        public ContentAlignment GetAlign()
        {
            return align;
        }

        public void SetBold(bool isBold)
        {
            this.isBold = isBold;
        }

        public bool GetIsBold()
        {
            return isBold;
        }
        #endregion
    }

    /// <summary>
    /// This control stores BReak between TExt controls
    /// </summary>
    public class TBreakControl : IControl
    {
        private TControlType cType = TControlType.TBreak;
        private string text = "";
        private ContentAlignment align = ContentAlignment.TopLeft;
        private bool isBold = false;
        public TBreakControl()
        {
        }
        #region IControl Members

        public TControlType GetControlType()
        {
            return cType;
        }

        public void SetText(string str)
        {
            text = str;
        }

        public string GetText()
        {
            return text;
        }

        public void SetAlign(ContentAlignment align)
        {
            this.align = align;
        }

        public ContentAlignment GetAlign()
        {
            return align;
        }

        public void SetBold(bool isBold)
        {
            this.isBold = isBold;
        }

        public bool GetIsBold()
        {
            return isBold;
        }
        #endregion
    }


}
