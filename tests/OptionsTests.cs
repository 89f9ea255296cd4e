/*
 * Xunit tests of the main window's Options menu, its Exit soft key and the Enter key, driven
 * through the Phone harness. Choose resets the phone, starts an App, clicks one main-window
 * handler by name and passes each modal form to the optional answer callback. Tests then check the
 * dialogs shown, the resolver requests, the device log and the files written under Phone.Folder.
 * Some tests reload a second App without showing it, to prove that a setting was kept.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using LorsaNo.Controls;
using LorsaNo.UI;
using Xunit;

namespace LorsaNo.Tests
{
    /// <summary>The Options menu, the Exit soft key and Enter.</summary>
    public class OptionsTests
    {
        /// <summary>
        /// Tests that leave answer out check only the device log or the dialog list.
        /// </summary>
        static Outcome Choose(string handler, System.Func<Form, DialogResult> answer = null)
        {
            Phone.Reset();
            return Phone.Run(() =>
            {
                using (App app = new App()) app.Click(handler);
            }, answer);
        }

        [Fact]
        public void Enter_code_keeps_the_digits_and_resolves_them_as_an_ezcode_and_exit_returns_to_the_camera()
        {
            Phone.Reset();
            List<string> seen = new List<string>();
            Outcome run = Phone.Run(() =>
            {
                using (App app = new App())
                {
                    app.Click("menuItem4_Click");
                    // Leaving the short-code dialog through its Exit item keeps the camera
                    // running.
                    Assert.Equal(TAppState.TCameraOn, app.Ui.m_AppState);
                    app.Click("menuItem4_Click");
                    // Waits for decoding to finish so the resolver and device lines exist before
                    // the asserts.
                    Phone.Get<Thread>(app.Ui, "decodeThread").Join(10000);
                }
            }, form =>
            {
                if (seen.Count == 0)
                {
                    seen.Add("exit");
                    Phone.Call(form, "menuItem1_Click", null, System.EventArgs.Empty);
                    return DialogResult.None;
                }
                TextBox code = Phone.Get<TextBox>(form, "tb");
                // The box drops the letter, so the text recorded just below is "123456", and the
                // second menu item is then enabled.
                code.Text = "12a3456";
                seen.Add(code.Text + " " + form.Menu.MenuItems[1].Enabled);
                Phone.Call(form, "menuItem2_Click", null, System.EventArgs.Empty);
                return DialogResult.None;
            });
            Assert.Equal(new[] { "ShortCode", "ShortCode" }, run.Dialogs);
            Assert.Equal(new[] { "exit", "123456 True" }, seen);
            // The digits are sent to the resolver as an EZ code.
            Assert.Contains("barcode=123456 btype=EZ userid=1234567", Phone.ResolverLines());
            Assert.Contains("device: dial number=5559876", run.Device);
        }

        [Fact]
        public void History_item_opens_the_history_under_the_history_tab()
        {
            int tab = -1;
            Assert.Equal(new[] { "History" }, Choose("menuItem5_Click", form =>
            {
                // The tab index is read while the History dialog is up; at 2, History_GotFocus
                // sends no key.
                tab = STabControl.GetCurrentScreenInd();
                return DialogResult.Cancel;
            }).Dialogs);
            Assert.Equal(2, tab);
        }

        [Fact]
        public void Invite_friend_composes_the_invitation_sms()
        {
            // The stub only prints the compose form, so the test reads the device log.
            Assert.Contains("device: compose sms to=+ body=Scan codes with your phone too: http://www.example.com/get",
                Choose("menuItem6_Click").Device);
        }

        [Fact]
        public void Update_asks_the_server_and_says_there_are_no_updates()
        {
            Phone.Reset();
            Outcome run = Phone.Run(() =>
            {
                // What Update's thread runs, here on the thread that answers the message.
                using (App app = new App()) app.Scan("UPDATE");
            });
            // The update check goes to the resolver as a DM request for the UPDATE code.
            Assert.Contains("barcode=UPDATE btype=DM", Phone.ResolverLines());
            Assert.Equal("MessageBox: There are no updates available", run.Shown);
            Assert.DoesNotContain("device: sound", run.Device);
        }

        [Fact]
        public void Audio_switches_the_scan_beep_off_relabels_the_item_and_is_kept()
        {
            Phone.Reset();
            Outcome run = Phone.Run(() =>
            {
                using (App app = new App())
                {
                    // The label names the state a click would switch to, so it reads OFF while
                    // audio is on.
                    Assert.Equal("Audio: OFF", Phone.Get<MenuItem>(app.Form, "menuAudio").Text);
                    app.Click("menuAudio_Click");
                    Assert.Equal("Audio: ON", Phone.Get<MenuItem>(app.Form, "menuAudio").Text);
                    app.Scan("XTEL");
                }
                // A fresh App reads audio.ini and starts with audio off.
                using (App again = new App(show: false)) Assert.False(again.Ui.AudioEnabled);
            });
            Assert.Equal("OFF", File.ReadAllText(Phone.Folder + "audio.ini").Trim());
            Assert.Contains("device: dial number=5551234", run.Device);
            // The scan still dials but plays no sound.
            Assert.DoesNotContain("device: sound", run.Device);
        }

        [Fact]
        public void Help_pages_the_supported_codes_and_the_faq_link()
        {
            List<string> seen = new List<string>();
            Outcome run = Choose("menuItem8_Click", form =>
            {
                seen.Add(form.Controls.OfType<TitleControl>().Single().text);
                Phone.Call(form, "menuItem1_Click", null, System.EventArgs.Empty);
                seen.Add(Phone.Get<int>(form, "currentScreen") + " " + form.Controls.OfType<TitleControl>().Single().text);
                // pn_onAction takes a string action: SUPPORTED opens the supported-codes page, "0"
                // goes to screen 0, and LINKTOHTTP starts the browser on the FAQ link.
                Phone.Call(form, "pn_onAction", "SUPPORTED");
                TPanel panel = form.Controls.OfType<TPanel>().Single();
                seen.Add(form.Controls.OfType<TitleControl>().Single().text + ": " + string.Join(",",
                    Phone.Get<ArrayList>(panel, "iTControls").OfType<TSLabel>().Select(l => Phone.Get<string>(l, "text"))));
                // Goes back one page, from the supported codes to help screen 1.
                Phone.Call(form, "menuItem2_Click", null, System.EventArgs.Empty);
                seen.Add(Phone.Get<int>(form, "currentScreen") + " " + form.Controls.OfType<TitleControl>().Single().text);
                Phone.Call(form, "pn_onAction", "0");
                seen.Add(Phone.Get<int>(form, "currentScreen") + " " + form.Controls.OfType<TitleControl>().Single().text);
                Phone.Call(form, "pn_onAction", "LINKTOHTTP");
                return DialogResult.None;
            });
            Assert.Equal(new[] { "Screens" }, run.Dialogs);
            Assert.Equal(new[] { "Help", "1 Help", "Supported Codes: EZcode", "1 Help", "0 Help" }, seen);
            Assert.Contains("device: run iexplore.exe http://www.example.com/faq", run.Device);
        }

        [Fact]
        public void About_shows_the_version_copyright_support_and_build()
        {
            string[] lines = null;
            Outcome run = Choose("menuItem3_Click", form =>
            {
                TPanel panel = Phone.Get<TPanel>(form, "bPanel");
                // The About lines are the TSLabel texts of the bPanel panel, in display order.
                lines = Phone.Get<ArrayList>(panel, "iTControls").OfType<TSLabel>().Select(l => Phone.Get<string>(l, "text")).ToArray();
                Phone.Call(form, "menuOK_Click", null, System.EventArgs.Empty);
                return DialogResult.None;
            });
            Assert.Equal(new[] { "AboutScreen" }, run.Dialogs);
            Assert.Equal(new[] { "Version 1.7.0", "Copyright 2008", "support@example.com", "Build 170" }, lines);
        }

        [Fact]
        public void Exit_releases_the_camera_and_ends()
        {
            Phone.Reset();
            Phone.Run(() =>
            {
                using (App app = new App())
                {
                    // Exit sets the finishing flag and stops the camera and its thread before the
                    // App is disposed.
                    app.Click("menuItem1_Click");
                    Assert.True(Phone.Get<bool>(app.Form, "finishing"));
                    Assert.True(app.Ui.Exiting);
                    Assert.False(app.Ui.cam.CAMERA_READY);
                    Assert.False(app.Ui.cam.threadLive);
                }
            });
        }

        [Fact]
        public void Enter_while_the_camera_runs_says_no_action()
        {
            Phone.Reset();
            Outcome run = Phone.Run(() =>
            {
                using (App app = new App())
                {
                    // Enter is sent as a '\r' key press on the main window while the camera runs.
                    Phone.Call(app.Form, "MainForm1_KeyPress", app.Form, new KeyPressEventArgs('\r'));
                }
            });
            Assert.Equal("MessageBox: No Action", run.Shown);
        }
    }
}
