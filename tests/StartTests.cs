/*
 * Drives the application's start-up on a simulated phone and checks what results from it: the
 * visible controls and menus, the files written under Phone.Folder, and the Outcome record of
 * message boxes, dialogs, device commands and resolver requests. Most tests call Phone.Reset first
 * and then run their body through Phone.Run. Phone.Run's optional second argument answers every
 * modal form the code opens. Tests work Screens and MQScreen through their private handlers with
 * Phone.Call and return DialogResult.None, or return OK for any other form.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LorsaNo.Controls;
using LorsaNo.UI;
using Xunit;

namespace LorsaNo.Tests
{
    /// <summary>Start-up, the first launch, the survey and the window's layout.</summary>
    public class StartTests
    {
        [Fact]
        public void Start_shows_the_tab_strip_the_aiming_frame_and_the_options_that_KEYS_ini_turns_on()
        {
            Phone.Reset();
            Phone.Run(() =>
            {
                using (App app = new App(show: false))
                {
                    Assert.Equal(new[] { "Scanner", "Favorites", "History" }, STabControl.screenTitles);
                    // The static tabsPanel must be the very strip the form holds, or code that
                    // reaches the strip through the static would drive a different control.
                    Assert.Same(MainForm1.tabsPanel, app.Form.Controls.OfType<STabControl>().Single());
                    // The aiming frame is made of eight Target controls.
                    Assert.Equal(8, app.Form.Controls.OfType<Target>().Count());
                    Menu.MenuItemCollection items = app.Form.Menu.MenuItems;
                    Assert.Equal(new[] { "Exit", "Options" }, items.Cast<MenuItem>().Select(i => i.Text));
                    // items[1] is the Options menu, and the order of its items is asserted
                    // exactly.
                    Assert.Equal(new[] { "Enter Code", "History", "Invite Friend", "Update", "Audio: OFF", "Help", "About", "Exit" },
                        items[1].MenuItems.Cast<MenuItem>().Select(i => i.Text));
                }
            });
        }

        [Fact]
        public void Start_without_a_settings_file_says_so_and_ends()
        {
            Phone.Reset();
            // Takes urls.ini away so the constructor cannot read it; the finally block puts it
            // back whether or not the assertions pass.
            File.Move(Phone.Folder + "urls.ini", Phone.Folder + "urls.ini.away");
            try
            {
                Outcome run = Phone.Run(() =>
                {
                    MainForm1 form = new MainForm1();
                    // Without the settings file the constructor sets finishing and builds no tab
                    // strip, so the test needs no App wrapper and shows no form.
                    Assert.True(Phone.Get<bool>(form, "finishing"));
                    Assert.Empty(form.Controls.OfType<STabControl>());
                });
                Assert.Contains("MessageBox: Settings file is unavailable", run.Shown);
            }
            finally
            {
                File.Move(Phone.Folder + "urls.ini.away", Phone.Folder + "urls.ini");
            }
        }

        [Fact]
        public void First_launch_disagreeing_to_the_licence_ends_without_a_user()
        {
            Phone.Reset(firstLaunch: true);
            MainForm1 main = null;
            Outcome run = Phone.Run(() =>
            {
                main = new MainForm1();
                main.Show();
                Application.DoEvents();
            }, form =>
            {
                // Only the Screens form is worked; choosing the EULA item and then menuItem2 ends
                // the form, and returning None lets the handlers decide how it closes.
                if (!(form is Screens)) return DialogResult.OK;
                Phone.Call(form, "pn_onAction", "EULA");
                Phone.Call(form, "menuItem2_Click", null, System.EventArgs.Empty);
                return DialogResult.None;
            });
            Assert.Equal(new[] { "Screens" }, run.Dialogs);
            // Choosing the EULA item asks the device to open the licence page in the browser.
            Assert.Contains("device: run iexplore.exe http://www.example.com/eula", run.Device);
            // Refusing the licence must leave no user file, so the next start is again a first
            // launch.
            Assert.False(File.Exists(Phone.Folder + "user.ini"));
            Assert.True(Phone.Get<bool>(main, "finishing"));
        }

        [Fact]
        public void First_launch_agreeing_and_reading_the_introduction_writes_a_seven_digit_user_id()
        {
            Phone.Reset(firstLaunch: true);
            List<string> pages = new List<string>();
            Phone.Run(() =>
            {
                using (App app = new App(show: false))
                {
                    app.Form.Show();
                    Assert.False(app.Ui.firstLaunch);
                    Assert.Equal(TAppState.TCameraOn, app.Ui.m_AppState);
                }
                // A second App on the same folder checks that the cleared first-launch state was
                // kept and not only held in memory.
                using (App again = new App(show: false))
                {
                    Assert.False(again.Ui.firstLaunch);
                }
            }, form =>
            {
                if (!(form is Screens)) return DialogResult.OK;
                MainMenu menu = form.Menu;
                pages.Add(menu.MenuItems[0].Text + "|" + menu.MenuItems[1].Text);
                // The first press agrees, the next two page through the introduction, and after
                // the last one the form is hidden, so its DialogResult is recorded.
                for (int press = 0; press < 3; press++)
                {
                    Phone.Call(form, "menuItem1_Click", null, System.EventArgs.Empty);
                    pages.Add(form.Visible ? form.Controls.OfType<TitleControl>().Single().text : form.DialogResult.ToString());
                }
                return DialogResult.None;
            });
            // The record is the first page's soft-key pair, two introduction titles and then OK.
            Assert.Equal(new[] { "Disagree|Agree", "Introduction", "Introduction", "OK" }, pages);
            // The id is seven digits with no leading zero, so it falls between 1000000 and
            // 9999999.
            Assert.Matches("^[1-9][0-9]{6}$", File.ReadAllText(Phone.Folder + "user.ini").Trim());
        }

        [Fact]
        public void Survey_after_two_codes_writes_the_answers_that_later_requests_carry()
        {
            Phone.Reset();
            // Two codes are already counted, so the scan below makes the survey appear.
            File.WriteAllText(Phone.Folder + "scancount.dat", "2\n");
            List<string> titles = new List<string>();
            Phone.Run(() =>
            {
                using (App app = new App(show: false))
                {
                    app.Form.Show();
                    app.Scan("XTEL");
                }
            }, form =>
            {
                if (!(form is MQScreen)) return DialogResult.OK;
                // Each press moves to the next question, and the title shows the position, such as
                // question 1 of 2.
                Phone.Call(form, "menuItem1_Click", null, System.EventArgs.Empty);
                titles.Add(form.Controls.OfType<TitleControl>().Single().text);
                Phone.Call(form, "menuItem1_Click", null, System.EventArgs.Empty);
                titles.Add(form.Controls.OfType<TitleControl>().Single().text);
                ((TextBox)Phone.Get<TPanel>(form, "pn").GetSelectedObject()).Text = "5";
                Phone.Call(form, "menuItem1_Click", null, System.EventArgs.Empty);
                return DialogResult.None;
            });
            Assert.Equal(new[] { "question 1 of 2", "question 2 of 2" }, titles);
            // mktq holds the number of questions, and the question that was passed over is written
            // as 0.
            Assert.Equal("&mktq=2&mktq1=0&mktq2=5", File.ReadAllText(Phone.Folder + "mktAnswers.dat").Trim());
            // The saved answers are added to the next resolver request, along with the barcode,
            // user id and version.
            Assert.Contains("barcode=XTEL btype=DM userid=1234567 version=170 mktq=2 mktq1=0 mktq2=5 appid=1 guid=0", Phone.ResolverLines());
        }

        [Fact]
        public void Resizing_to_landscape_lays_out_the_strip_the_panel_and_one_aiming_frame()
        {
            Phone.Reset();
            Phone.Run(() =>
            {
                using (App app = new App(show: false))
                {
                    // 320 by 240 is landscape, so the strip must stretch to the full width.
                    app.Form.Size = new System.Drawing.Size(320, 240);
                    Assert.Equal(320, MainForm1.tabsPanel.Width);
                    List<Target> frame = app.Form.Controls.OfType<Target>().ToList();
                    Assert.Equal(8, frame.Count);
                    // The frame is 120 pixels wide and centred: (320 − 120) / 2 = 100 on the left
                    // and (320 + 120) / 2 = 220 on the right.
                    Assert.Equal((320 - 120) / 2, frame.Min(t => t.Left));
                    Assert.Equal((320 + 120) / 2, frame.Max(t => t.Right));
                }
            });
        }

        [Fact]
        public void Splash_closes_itself_after_about_a_second()
        {
            Phone.Run(() =>
            {
                SplashScreen splash = new SplashScreen(TSType.TSplash, "1.7.0");
                // The window manager's activation, which the test display lacks.
                splash.Load += (s, e) => Phone.Call(splash, "SplashScreen_Activated", splash, System.EventArgs.Empty);
                System.DateTime start = System.DateTime.Now;
                splash.ShowDialog();
                // The range is wide so that a slow test machine does not fail the test;
                // closeSplash false leaves closing to the splash itself.
                Assert.InRange((System.DateTime.Now - start).TotalSeconds, 0.8, 3);
            }, form => DialogResult.None, closeSplash: false);
        }
    }
}
