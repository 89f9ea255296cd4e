/*
 * Unit tests for the rules beneath scanning: how HistoryEngine orders, caps, renames and persists
 * entries, how widget XML, survey lines and page markup are parsed, how the resolver query is
 * built, and how the custom controls wrap, scroll and take taps. Each test builds its own objects.
 * History tests get their own empty temp folder, so no test reads another's saved file. Tests that
 * touch the form-level statics run inside Phone.Run and construct and dispose a MainForm1 before
 * building the object under test.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LorsaNo.Controls;
using LorsaNo.UI.DataForms;
using LorsaNo.UI.Network;
using LorsaNo.UI.XMLParser;
using Xunit;

namespace LorsaNo.Tests
{
    /// <summary>The rules that scanning and the screens rest on: the history store, the parsers, the request and the lists.</summary>
    public class RulesTests
    {
        /// <summary>
        /// Builds an item whose code fills the data slots and whose name defaults to the code. The
        /// tests can then tell a default name from a given one by comparing name with data. The
        /// fixed 1, 201 and "today" arguments play no part in any assertion.
        /// </summary>
        static HistoryItem Item(string code, string name = null)
        {
            return new HistoryItem(1, 201, code, name ?? code, code, 1, code, "today");
        }

        /// <summary>
        /// Gives each engine a fresh folder named with a GUID. The trailing slash is needed because
        /// the tests join file names by plain concatenation, as in folder + "favorites.dat".
        /// </summary>
        static string TempFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "lorsano-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void History_keeps_ten_newest_first_and_moves_a_repeated_code_up_with_its_name()
        {
            HistoryEngine history = new HistoryEngine(TempFolder(), "1.7.0");
            for (int i = 0; i < 12; i++) history.NewItem(Item("c" + i));
            // After adding c0 to c11, only ten entries remain, newest first: Range(2, 10) gives
            // 2..11, and reversed that is c11 down to c2. So c0 and c1, the two oldest, were
            // dropped.
            Assert.Equal(Enumerable.Range(2, 10).Reverse().Select(i => "c" + i), history.itemList.Cast<HistoryItem>().Select(h => h.data));

            // Renames the fifth entry, stores it back at index 4, then adds a new item with the
            // same code and a default name. The new item must go to the top, keep "Mine" and leave
            // exactly one entry for that code, so a repeat moves up rather than duplicating.
            HistoryItem renamed = (HistoryItem)history.itemList[4];
            renamed.name = "Mine";
            history.itemList[4] = renamed;
            history.NewItem(Item(renamed.data));
            Assert.Equal("Mine", ((HistoryItem)history.itemList[0]).name);
            Assert.Equal(1, history.itemList.Cast<HistoryItem>().Count(h => h.data == renamed.data));
        }

        [Fact]
        public void History_update_top_keeps_a_given_name_but_replaces_the_default()
        {
            HistoryEngine history = new HistoryEngine(TempFolder(), "1.7.0");
            history.NewItem(Item("XTEL"));
            // The top item's name equalled its code, so it counts as the default: UpdateTop
            // replaces it with the reply's name while data stays "XTEL". In the second half the
            // given name "My site" survives the update.
            history.UpdateTop(new HistoryItem { name = "5551234", value = "5551234", type = 1 });
            Assert.Equal("5551234", ((HistoryItem)history.itemList[0]).name);
            Assert.Equal("XTEL", ((HistoryItem)history.itemList[0]).data);

            history.NewItem(Item("XWEB", "My site"));
            history.UpdateTop(new HistoryItem { name = "http://www.example.com/", value = "http://www.example.com/" });
            Assert.Equal("My site", ((HistoryItem)history.itemList[0]).name);
        }

        [Fact]
        public void History_is_saved_and_loaded_and_a_damaged_file_is_dropped_after_what_was_read()
        {
            string folder = TempFolder();
            // The second engine reads two entries with no explicit save call, so each NewItem must
            // already have written the file. They load newest first, "Bee" then "a".
            HistoryEngine favorites = new HistoryEngine(folder, "1.7.0", "favorites.dat");
            favorites.NewItem(Item("a"));
            favorites.NewItem(Item("b", "Bee"));
            HistoryEngine loaded = new HistoryEngine(folder, "1.7.0", "favorites.dat");
            Assert.Equal(2, loaded.LoadHistory());
            Assert.Equal(new[] { "Bee", "a" }, loaded.itemList.Cast<HistoryItem>().Select(h => h.name));

            // A line that is not a number makes the load stop. The two entries read before it are
            // still counted, the file is deleted, and a fresh engine then loads zero.
            File.AppendAllText(folder + "favorites.dat", "not a number\n");
            Assert.Equal(2, loaded.LoadHistory());
            Assert.False(File.Exists(folder + "favorites.dat"));
            Assert.Equal(0, new HistoryEngine(folder, "1.7.0", "favorites.dat").LoadHistory());
        }

        [Fact]
        public void Widget_parser_reads_a_code_set_with_its_title_and_actions()
        {
            WidgetParser parser = new WidgetParser();
            Assert.True(parser.Parse("<?xml version=\"1.0\"?><codeset singleaction=\"false\" title=\"Pick\">" +
                "<action type=\"tel\" title=\"Call\"><property name=\"num\">123</property></action>" +
                "<action type=\"contact\" title=\"Card\"><property name=\"name\">Jo</property><property name=\"celltel\">9</property></action>" +
                "</codeset>", false));
            // Index 0 of the action list is the codeset's title string. The actions follow in
            // document order, each typed by its type attribute and carrying its own title and
            // properties.
            ArrayList actions = parser.getActionList();
            Assert.Equal("Pick", actions[0]);
            Assert.Equal("123", ((Basic_TEL)actions[1]).Num);
            Assert.Equal("Call", ((Basic_TEL)actions[1]).Title);
            Assert.Equal("Jo|9", ((Basic_Contact)actions[2]).Name + "|" + ((Basic_Contact)actions[2]).CellTel);
        }

        [Fact]
        public void Widget_parser_reads_system_replies_and_refuses_broken_ones()
        {
            WidgetParser parser = new WidgetParser();
            Assert.True(parser.Parse("<?xml version=\"1.0\"?><codeset singleaction=\"true\">" +
                "<system type=\"config\" guid=\"77\"><property name=\"allowedcodeencodings\">x</property></system>" +
                "<system type=\"mktdata\"><property name=\"disablemktq\">true</property></system>" +
                "<system type=\"update\"><property name=\"force\">false</property><property name=\"url\">u</property></system>" +
                "</codeset>", false));
            // Each system element becomes a typed entry in order. The guid attribute is read as
            // the integer 77, and the non-numeric allowedcodeencodings value leaves allowedCodes
            // at -1.
            ArrayList system = parser.getSystemList();
            Assert.Equal(77, ((System_Config)system[0]).guid);
            Assert.Equal(-1, ((System_Config)system[0]).allowedCodes);
            Assert.True(((System_MKTQ)system[1]).mktdisabled);
            Assert.True(((System_Update)system[2]).force);
            Assert.Equal("u", ((System_Update)system[2]).url);

            // Refused inputs: an action with no type attribute, a codeset without the singleaction
            // attribute, and text that is not XML at all.
            Assert.False(parser.Parse("<?xml version=\"1.0\"?><codeset singleaction=\"true\"><action title=\"x\"/></codeset>", false));
            Assert.False(parser.Parse("<?xml version=\"1.0\"?><codeset><action type=\"tel\"/></codeset>", false));
            Assert.False(parser.Parse("not xml", false));
        }

        [Fact]
        public void Survey_parser_reads_the_shipped_questions_and_refuses_unknown_lines()
        {
            ArrayList items = new ArrayList();
            // Reads the questions file shipped in Phone.Folder: one choice question with three
            // options, then one number question.
            Assert.True(new MQParser(new ArrayList(File.ReadAllLines(Phone.Folder + "questions.ini"))).Parse(ref items));
            Assert.Equal(2, items.Count);
            Assert.Equal(TItemType.TCHOICE, ((MQItem)items[0]).type);
            Assert.Equal(new[] { "Under 18", "18 to 40", "Over 40" }, ((MQItem)items[0]).dataOptions);
            Assert.Equal(TItemType.TNUMBER, ((MQItem)items[1]).type);

            ArrayList none = new ArrayList();
            // Rejected inputs: a block with an unknown type word and no closing brace, a key
            // outside the MKTQ family, and a value holding a second '='. The accepted case shows
            // that whole-line comments, blank lines and braces are skipped, leaving exactly one
            // item.
            Assert.False(new MQParser(new ArrayList { "{", "MKTQ1=Q? // asked first", "MKTQTYPE1=COLOUR" }).Parse(ref none));
            Assert.False(new MQParser(new ArrayList { "QUESTION=Q" }).Parse(ref none));
            Assert.False(new MQParser(new ArrayList { "MKTQ1=a=b" }).Parse(ref none));
            Assert.True(new MQParser(new ArrayList { "// the only question", "{", "MKTQ1=Q?", "", "MKTQTYPE1=NUM", "MKTQDATA1=0", "}" }).Parse(ref none));
            Assert.Single(none);
        }

        [Fact]
        public void Page_parser_builds_the_introduction_pages_with_title_picture_and_links()
        {
            Parser pages = null;
            // The Parser is built inside Phone.Run, after a MainForm1 has been created and
            // disposed.
            Phone.Run(() =>
            {
                new MainForm1().Dispose();
                pages = new Parser(TXT.LAUNCHSCREENS1ST);
            });
            // The first screen starts with its title control and holds one image and one link with
            // id "1". The second holds three links in source order.
            Assert.Equal(2, pages.GetScreens().Count);
            ArrayList first = ((Screen)pages.GetScreens()[0]).GetControls();
            Assert.IsType<TitleControl>(first[0]);
            Assert.Single(first.OfType<TSImage>());
            Assert.Equal(new[] { "1" }, first.OfType<TSLink>().Select(l => l.linkID));
            Assert.Equal(new[] { "SUPPORTED", "LINKTOHTTP", "0" }, ((Screen)pages.GetScreens()[1]).GetControls().OfType<TSLink>().Select(l => l.linkID));

            // The bold tag splits the centred text into three label runs plus a trailing empty
            // label. Each run's text is read from the label's private "text" field.
            Screen bold = new Screen("<c>A <b>B</b> C</c>");
            bold.Parse();
            Assert.Equal(new[] { "A ", "B", " C", "" }, bold.GetControls().OfType<TSLabel>().Select(l => Phone.Get<string>(l, "text")));
            // Although the header declares a total of 3 and sections [0] and [1] are marked, only
            // one screen results.
            Assert.Single(new Parser("[Total]3[!][0]<t>A</t>x[!0][1][!1]").GetScreens());
        }

        [Fact]
        public void Request_names_the_resolver_host_and_path_with_the_query()
        {
            // In the expected string the scheme is gone and the NUL inside "a\0b" is removed. The
            // extra "&mktq=1" comes before mktqfeed, which appears because the flag is true, and
            // guid takes the last argument, 7.
            HttpConnection_N connection = new HttpConnection_N("", "http://127.0.0.1:18765/wap/resolver", "42", "PocketPC");
            Assert.Equal("127.0.0.1:18765/wap/resolver?barcode=ab&btype=EZ&userid=42&version=170&mktq=1&mktqfeed=true&appid=1&guid=7",
                connection.GetConnString("a\0b", "EZ", "&mktq=1", true, 7));
            // The code "update" is sent with btype=DM even though EZ was passed. With the flag
            // false there is no mktqfeed field.
            Assert.EndsWith("?barcode=update&btype=DM&userid=42&version=170&appid=1&guid=0",
                new HttpConnection_N("", "http://h/p", "42", "").GetConnString("update", "EZ", "", false, 0));
            // '&', '=' and the space in the code are percent-encoded, so the code cannot add its
            // own userid field to the query.
            Assert.EndsWith("?barcode=a%26userid%3D1%20b&btype=EZ&userid=42&version=170&appid=1&guid=0",
                new HttpConnection_N("", "http://h/p", "42", "").GetConnString("a&userid=1 b", "EZ", "", false, 0));
        }

        [Fact]
        public void Http_post_encodes_the_code_and_a_cancel_leaves_the_next_request_an_error()
        {
            // Loopback port 1 is not expected to answer. Setting request and then calling
            // ReleaseConnection plays the part of a cancel. Afterwards the post body must still
            // start with the encoded code, the next GetDataByCode must return "Connection error",
            // and onHttpCanceled must not have fired.
            HTTPConn http = new HTTPConn("", "http://127.0.0.1:1/wap/resolver", "42", "");
            int canceled = 0;
            http.onHttpCanceled += () => canceled++;
            http.request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create("http://127.0.0.1:1/");
            http.ReleaseConnection();
            Assert.StartsWith("barcode=a%26userid%3D1&btype=EZ&userid=42&", http.GetConnString("a&userid=1", "EZ", "", false, 0));
            Assert.Equal("Connection error", http.GetDataByCode());
            Assert.Equal(0, canceled);
        }

        [Fact]
        public void Text_replies_without_an_action_digit_or_without_a_network_are_reported()
        {
            Phone.Reset();
            Outcome run = Phone.Run(() =>
            {
                using (App app = new App())
                {
                    // All three replies return -1. Only two dialogs are recorded, so "Application
                    // Canceled" is reported silently.
                    Assert.Equal(-1, app.Ui.ExecuteResponse("[START]x|TEL:Call;1[END]"));
                    Assert.Equal(-1, app.Ui.ExecuteResponse("NO_NETWORK"));
                    Assert.Equal(-1, app.Ui.ExecuteResponse("Application Canceled"));
                }
            });
            Assert.Equal(new[] { "MessageBox: Connection error, wrong response", "MessageBox: Your phone is not connected to cellular network." },
                run.Dialogs);
        }

        [Fact]
        public void Texts_wrap_after_a_newline_a_character_wider_than_the_line_takes_a_line_and_short_pages_do_not_scroll()
        {
            // The text holds a newline followed by a 60-character word with no break. The wrapped
            // set gets a width of 160.
            string text = "a b\n" + new string('w', 60);
            ITControl[] wrapped = { new TSLabel(text), new TSLink(text), new TRadioLabel(text), new TListLabel(text) };
            // Given no width, so each character is wider than the line.
            ITControl[] narrow = { new TSLabel("ab"), new TSLink("ab"), new TRadioLabel("ab"), new TListLabel("ab") };
            using (Bitmap bitmap = new Bitmap(240, 320))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                foreach (ITControl control in wrapped) control.SetScreenWidth(160);
                foreach (ITControl control in wrapped.Concat(narrow))
                {
                    // Each Draw runs on a task with a 5 second limit, so a wrap loop that never
                    // ends fails the test instead of hanging it.
                    System.Threading.Tasks.Task<LocPoint> draw = System.Threading.Tasks.Task.Run(() => control.Draw(new LocPoint(10, 0, 0, 0), 0, 0, g, 0));
                    Assert.True(draw.Wait(5000), control + " never ended its lines");
                }
                Assert.True(((TSLink)wrapped[1]).IsControlVisible(0, 240, 320));

                // A panel holding a single short label is painted once. yOffset staying 0 shows
                // that content shorter than the panel does not scroll.
                using (TPanel panel = new TPanel(bitmap, bitmap))
                {
                    panel.Size = new Size(240, 300);
                    panel.AddControl(new TSLabel("Short"));
                    Phone.Call(panel, "OnPaintBackground", new PaintEventArgs(g, new Rectangle(0, 0, 240, 300)));
                    Assert.Equal(0, panel.yOffset);
                }
            }
        }

        [Fact]
        public void Item_list_keeps_short_lists_in_place_and_scrolls_a_row_below_the_view_to_its_bottom_edge()
        {
            using (ImageList images = new ImageList())
            using (ItemList list = new ItemList(images))
            {
                images.Images.Add(new Bitmap(16, 16));
                list.Size = new Size(200, 100);
                Panel rows = Phone.Get<Panel>(list, "pn");
                // Pressing Up on the empty list must not throw. With one row, the rows panel stays
                // at Top 0.
                Phone.Call(list, "ItemList_KeyDown", null, new KeyEventArgs(Keys.Up));
                list.AddNewItem("First row", "today", 0);
                Assert.Equal(0, rows.Top);
                // Five rows of this height overflow the 100-pixel view. Two Downs select the third
                // row, whose bottom edge must then sit exactly on the list's bottom edge.
                for (int i = 0; i < 4; i++) list.AddNewItem("Row " + i, "today", 0);
                for (int i = 0; i < 2; i++) Phone.Call(list, "ItemList_KeyDown", null, new KeyEventArgs(Keys.Down));
                Control third = rows.Controls[2];
                Assert.Equal(list.Height, rows.Top + third.Top + third.Height);
            }
        }

        [Fact]
        public void Tab_strip_shows_the_screen_and_its_neighbour_and_finds_taps_on_its_four_areas()
        {
            string[] seen = new string[4];
            TabsActive[] taps = new TabsActive[4];
            Phone.Run(() =>
            {
                new MainForm1().Dispose();
                // keyRight, keyLeft and SetDefault are static, so the strip's position is shared
                // state. It is reset here and again at the end so other tests start from the
                // default.
                STabControl.SetDefault();
                STabControl strip = new STabControl(MainForm1.screensTitles);
                strip.Size = new Size(240, 25);
                TabsActive owner = TabsActive.LeftActive;
                strip.OnTabClick += o => owner = o;
                // lTabText and rTabText are read only after DrawToBitmap, which suggests painting
                // is what fills them.
                Func<string> paint = () =>
                {
                    strip.DrawToBitmap(new Bitmap(240, 25), new Rectangle(0, 0, 240, 25));
                    return strip.lTabText + "|" + strip.rTabText;
                };
                seen[0] = paint();
                // The first keyRight leaves the pair at "Scanner|Favorites", with the right tab
                // now the active one. The second shifts the pair to "Favorites|History". keyLeft
                // then only moves back within that pair.
                STabControl.keyRight();
                seen[1] = paint();
                STabControl.keyRight();
                seen[2] = paint();
                STabControl.keyLeft();
                seen[3] = paint();
                // Taps at x = 5, 60, 180 and 235 on the 240-pixel strip land on the left pointer,
                // left tab, right tab and right pointer respectively.
                int[] xs = { 5, 60, 180, 235 };
                for (int i = 0; i < 4; i++)
                {
                    Phone.Call(strip, "STabControl_MouseDown", strip, new MouseEventArgs(MouseButtons.Left, 1, xs[i], 10, 0));
                    taps[i] = owner;
                }
                STabControl.SetDefault();
            });
            Assert.Equal(new[] { "Scanner|Favorites", "Scanner|Favorites", "Favorites|History", "Favorites|History" }, seen);
            Assert.Equal(new[] { TabsActive.LeftPoinerClick, TabsActive.LeftTabClick, TabsActive.RightTabClick, TabsActive.RightPointerClick }, taps);
        }

        [Theory]
        [InlineData("list")]
        [InlineData("radio")]
        public void A_tap_selects_a_row_and_a_second_tap_acts_on_it(string kind)
        {
            // acted starts as the string "nothing" so the final Null check proves onAction fired
            // with a null argument.
            object acted = "nothing";
            int selected = -1;
            Phone.Run(() =>
            {
                new MainForm1().Dispose();
                TPanel panel = new TPanel();
                panel.Size = new Size(240, 200);
                new Form().Controls.Add(panel);
                ArrayList rows = new ArrayList();
                for (int i = 0; i < 3; i++)
                {
                    if (kind == "list")
                        rows.Add(new TListItem { line1 = "Row " + i, line2 = "second line", icon = new Bitmap(24, 24) });
                    else
                        rows.Add(new TRadioLabel("Choice " + i));
                    // A TBreak follows each row, so the third row sits at index 4 of the list.
                    rows.Add(new TBreak());
                }
                panel.AddTControls(rows);
                panel.currentActive = 0;
                ((ITActive)rows[0]).SetActive(true);
                panel.onAction += a => acted = a;
                // The panel is drawn once before tapping, so each row's active rectangle is laid
                // out before it is read.
                panel.DrawToBitmap(new Bitmap(240, 200), new Rectangle(0, 0, 240, 200));
                Rectangle third = (Rectangle)((ITActive)rows[4]).GetActiveRects()[0];
                MouseEventArgs tap = new MouseEventArgs(MouseButtons.Left, 1, 100, third.Top + third.Height / 2, 0);
                // The first tap on the third row only selects it: the selected number becomes 2
                // and onAction stays silent. The identical second tap is what fires onAction.
                Phone.Call(panel, "TPanel_MouseDown", panel, tap);
                selected = panel.GetSelectedNum();
                Assert.Equal("nothing", acted);
                Phone.Call(panel, "TPanel_MouseDown", panel, tap);
            });
            Assert.Equal(2, selected);
            Assert.Null(acted);
        }
    }
}
