/*
 * Xunit tests of the History and Favourites dialogs, driven through the Phone harness. Phone.Run
 * runs a scripted body and passes each modal form to a callback, which inspects it through
 * Phone.Get, calls its private handlers by name through Phone.Call and returns a DialogResult for
 * it. Rows and Options read what a History form shows, and Left opens the History tab from the
 * main window. Each test starts with Phone.Reset, so saved history from an earlier test is not
 * carried over.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LorsaNo.Controls;
using LorsaNo.UI;
using LorsaNo.UI.DataForms;
using Xunit;

namespace LorsaNo.Tests
{
    /// <summary>The History and Favorites lists and their options.</summary>
    public class HistoryTests
    {
        static string[] Rows(Form history)
        {
            NHistory screen = Phone.Get<NHistory>(history, "histScreen2");
            // Only TListItem rows are returned, so the breaks and the empty-history label are not
            // counted.
            return screen.itControls.OfType<TListItem>().Select(i => i.line1).ToArray();
        }

        static string[] Options(Form history)
        {
            // Item 1 of the main menu is Options, so this returns the submenu texts in menu order.
            return history.Menu.MenuItems[1].MenuItems.Cast<MenuItem>().Select(i => i.Text).ToArray();
        }

        /// <summary>Left on the main window while the camera runs, as the user moves to the History tab.</summary>
        static void Left(App app)
        {
            app.Ui.Form1_GotFocus(null, null);
            Phone.Call(app.Form, "MainForm1_KeyDown", app.Form, new KeyEventArgs(Keys.Left));
        }

        /// <summary>
        /// Two scans fill the history, the first dialog makes a favourite, and a second App built
        /// from the saved files must find both entries and the favourite.
        /// </summary>
        [Fact]
        public void History_lists_resolved_codes_newest_first_and_makes_one_a_favorite_that_survives_a_restart()
        {
            Phone.Reset();
            List<string[]> lists = new List<string[]>();
            List<string[]> options = new List<string[]>();
            Phone.Run(() =>
            {
                using (App app = new App())
                {
                    app.Scan("XTEL");
                    app.Scan("XWEB");
                    Left(app);
                }
                using (App again = new App(show: false))
                {
                    Assert.Equal(2, Phone.Get<HistoryEngine>(again.Ui, "hsEngine").itemList.Count);
                    // The favourite is XWEB, the newest entry and the first row, which shows that
                    // the panel's default selection is the first row.
                    Assert.Equal("XWEB", ((HistoryItem)Phone.Get<HistoryEngine>(again.Ui, "fvEngine").itemList[0]).data);
                }
            }, form =>
            {
                lists.Add(Rows(form));
                options.Add(Options(form));
                // Cancel is returned for the second dialog, which the asserts show is the
                // favourites list.
                if (lists.Count > 1) return DialogResult.Cancel;
                // The result is not returned here; menuFavorite_Click sets Retry itself.
                Phone.Call(form, "menuFavorite_Click", null, System.EventArgs.Empty);
                return DialogResult.None;
            });
            Assert.Equal(new[] { "http://www.example.com/", "5551234" }, lists[0]);
            Assert.Equal(new[] { "http://www.example.com/" }, lists[1]);
            Assert.Equal(new[] { "Execute", "View", "Make Favorite", "Edit data", "Delete", "Delete all", "Help" }, options[0]);
            // The favourites screen lacks Make Favorite, which its constructor removes.
            Assert.Equal(new[] { "Execute", "View", "Edit data", "Delete", "Delete all", "Help" }, options[1]);
        }

        [Fact]
        public void History_options_view_edit_delete_help_execute_and_delete_all()
        {
            Phone.Reset();
            int shown = 0;
            Outcome run = Phone.Run(() =>
            {
                using (App app = new App())
                {
                    app.Scan("XTEL");
                    app.Scan("XWEB");
                    app.Scan("XEMAIL");
                    Left(app);
                    // Waits up to ten seconds for the decode thread started by Execute before
                    // opening the History tab again.
                    Phone.Get<Thread>(app.Ui, "decodeThread").Join(10000);
                    Left(app);
                }
            }, form =>
            {
                if (form is History && shown++ == 0)
                {
                    TPanel panel = Phone.Get<NHistory>(form, "histScreen2").pn;
                    Phone.Call(form, "menuItem3_Click", null, System.EventArgs.Empty);
                    Phone.Call(form, "menuItem4_Click", null, System.EventArgs.Empty);
                    // The newest entry, XEMAIL, is the first row and has been renamed by the
                    // TextField answer below.
                    Assert.Equal(new[] { "Mail Jane", "http://www.example.com/", "5551234" }, Rows(form));
                    // Selects the second row, the web entry, which Delete then removes.
                    panel.currentActive = 1;
                    Phone.Call(form, "menuItem5_Click", null, System.EventArgs.Empty);
                    Assert.Equal(new[] { "Mail Jane", "5551234" }, Rows(form));
                    Phone.Call(form, "menuHelp_Click", null, System.EventArgs.Empty);
                    // After the delete, row 1 is the phone number, so Execute runs XTEL.
                    panel.currentActive = 1;
                    Phone.Call(form, "menuItem7_Click", null, System.EventArgs.Empty);
                    return DialogResult.None;
                }
                if (form is History)
                {
                    Phone.Call(form, "menuItem6_Click", null, System.EventArgs.Empty);
                    Assert.Empty(Rows(form));
                    Assert.Contains(Phone.Get<NHistory>(form, "histScreen2").itControls.OfType<TSLabel>(), l => Phone.Get<string>(l, "text") == "Empty History?");
                    return DialogResult.Cancel;
                }
                if (form is TextField)
                {
                    Phone.Get<TextBox>(form, "textBox1").Text = "Mail Jane";
                    return DialogResult.OK;
                }
                // Message boxes titled Delete or Delete all are confirmed with Yes; any other
                // dialog is closed with OK.
                return form.Text == "Delete" || form.Text == "Delete all" ? DialogResult.Yes : DialogResult.OK;
            });
            Assert.Equal(new[] { "History", "MessageBox: jane@example.com", "TextField", "MessageBox: Delete item?", "Screens",
                "History", "MessageBox: Delete all?" }, run.Dialogs);
            // XTEL reaches the resolver twice: once when scanned and again when executed from the
            // list.
            Assert.Equal(2, Phone.ResolverLines().Split('\n').Count(l => l.Contains("barcode=XTEL ")));
            // Only the part of the log after the email compose is searched, so this dial comes
            // from Execute and not from the first scan.
            Assert.Contains("device: dial number=5551234", run.Device.Substring(run.Device.IndexOf("compose email")));
            // After Delete all, the saved history holds nothing but this one line.
            Assert.Equal("1.7.0", File.ReadAllText(Phone.Folder + "history.dat").Trim());
        }
    }
}
