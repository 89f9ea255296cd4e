/*
 * End-to-end tests that run a whole App inside Phone.Run and check the Outcome. A code is fed
 * either directly through app.Scan or as a line appended to Phone.CameraFile. The Outcome is
 * checked against the resolver's logged query lines, the device lines the app produced, and the
 * dialogs it showed. Modal forms are answered through callbacks that read or set their private
 * controls. Failure and cancel paths point m_eURL at a closed or silent port. Tests that change
 * shared files or the current directory restore them in finally, and every run starts with
 * Phone.Reset.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using LorsaNo.Controls;
using LorsaNo.UI;
using LorsaNo.UI.DataForms;
using Xunit;

namespace LorsaNo.Tests
{
    /// <summary>Codes from the camera resolved against the resolver and acted on.</summary>
    public class ScanTests
    {
        /// <summary>
        /// Resets Phone so output from an earlier run cannot leak in, then scans one code in a
        /// fresh App. Each shown form is passed to the answer callback, and its DialogResult
        /// decides how the form closes. type defaults to 201.
        /// </summary>
        static Outcome Scan(string code, Func<Form, DialogResult> answer = null, int type = 201)
        {
            Phone.Reset();
            return Phone.Run(() =>
            {
                using (App app = new App())
                {
                    app.Scan(code, type);
                    // A contact is saved and shown on a thread of its own.
                    Thread.Sleep(code.Contains("CONTACT") ? 1000 : 0);
                }
            }, answer);
        }

        [Fact]
        public void A_code_seen_by_the_camera_beeps_is_resolved_and_dialed()
        {
            Phone.Reset();
            Outcome run = Phone.Run(() =>
            {
                using (App app = new App())
                {
                    // After the pause, one line is appended to the camera file. The test waits
                    // until decodeThread exists and joins it for up to 10 s, so the dial has
                    // happened before App is disposed.
                    Thread.Sleep(1600);
                    File.AppendAllText(Phone.CameraFile, "201 XTEL\n");
                    Phone.WaitFor(() => Phone.Get<Thread>(app.Ui, "decodeThread") != null);
                    Phone.Get<Thread>(app.Ui, "decodeThread").Join(10000);
                }
            });
            // The resolver log lists the query fields separated by spaces. The beep must come
            // before the dial.
            Assert.Contains("barcode=XTEL btype=DM userid=1234567", Phone.ResolverLines());
            Assert.Contains("device: sound " + Phone.Folder + "decode.wav\ndevice: dial number=5551234", run.Device);
            Assert.Empty(run.Dialogs);
        }

        [Theory]
        [InlineData("XSMS", "device: compose sms to=5551234 body=Hello there")]
        [InlineData("XEMAIL", "device: compose email to=jane@example.com name=Jane subject=Hello body=Mail body")]
        [InlineData("XMMS", "device: compose mms to=5551234 subject=Picture body=MMS body")]
        [InlineData("XWEB", "device: run iexplore.exe http://www.example.com/")]
        [InlineData("XCONTACT", "device: contact saved name=Jane Doe mobile=5550002 work=5550001 email=jane@example.com email2=doe@example.com address=1 Main St company=Example Co birthday=1980-02-15")]
        [InlineData("XCAL", "device: appointment subject=Meeting location=Room 1 start=2009-01-15 10:00 end=2009-01-15 11:00")]
        public void Xml_replies_make_the_phone_act(string code, string device)
        {
            Assert.Contains(device, Scan(code).Device);
        }

        [Fact]
        public void Xml_note_and_calendar_messages()
        {
            // XCALBAD shows the expired-code message and creates no appointment.
            Assert.Equal("MessageBox: Remember the milk", Scan("XNOTE").Shown);
            Assert.Equal("MessageBox: New calendar item", Scan("XCAL").Shown);
            Outcome bad = Scan("XCALBAD");
            Assert.Equal("MessageBox: The barcode you have scanned is expired. Please check your date and time settings", bad.Shown);
            Assert.DoesNotContain("appointment", bad.Device);
        }

        [Fact]
        public void Several_actions_are_listed_with_their_icons_and_the_chosen_one_runs()
        {
            string[] rows = null;
            Outcome run = Scan("XMULTI", form =>
            {
                // Reads the list rows through the panel's private iTControls, recording each row's
                // lines and whether it has an icon. It then picks the second list item by its
                // index among all controls, since other controls may sit between rows.
                TPanel panel = Phone.Get<TPanel>(form, "panel");
                System.Collections.ArrayList items = Phone.Get<System.Collections.ArrayList>(panel, "iTControls");
                rows = items.OfType<TListItem>().Select(i => i.line1 + "|" + i.line2 + "|" + (i.icon != null)).ToArray();
                panel.currentActive = items.IndexOf(items.OfType<TListItem>().ElementAt(1));
                return DialogResult.OK;
            });
            Assert.Equal(new[] { "MenuCodesForm" }, run.Dialogs);
            Assert.Equal(new[] { "Call us|5551234|True", "Our site|http://www.example.com/|True", "Text us|5551234|True" }, rows);
            Assert.Contains("device: run iexplore.exe http://www.example.com/", run.Device);
            Assert.DoesNotContain("dial", run.Device);
        }

        [Fact]
        public void System_replies_info_config_and_update()
        {
            Outcome info = Scan("XINFO");
            Assert.Equal("MessageBox: This campaign has ended", info.Shown);

            Phone.Reset();
            // Values kept from an earlier run are read at start and replaced by the reply.
            File.WriteAllText(Phone.Folder + "guid.dat", "17\n");
            File.WriteAllText(Phone.Folder + "alc.dat", "2\n");
            Phone.Run(() =>
            {
                using (App app = new App())
                {
                    app.Scan("XCONFIG");
                    app.Scan("XTEL");
                }
            });
            Assert.Equal("4242", File.ReadAllText(Phone.Folder + "guid.dat").Trim());
            Assert.Equal("6", File.ReadAllText(Phone.Folder + "alc.dat").Trim());
            Assert.Contains("barcode=XTEL btype=DM userid=1234567 version=170 mktqfeed=true appid=1 guid=4242", Phone.ResolverLines());

            // A plain update shows its notice and the scan then goes on. A forced one shows its
            // message and opens the update address.
            Outcome update = Scan("XUPDATE");
            Assert.Equal(new[] { "MessageBox: A new version is out", "MessageBox: Scanned after the update notice" }, update.Dialogs);
            Outcome forced = Scan("XFORCE");
            Assert.Equal("MessageBox: You must update now", forced.Shown);
            Assert.Contains("device: run iexplore.exe http://www.example.com/update", forced.Device);
        }

        [Theory]
        [InlineData("TEL1", "device: dial number=5551234")]
        [InlineData("SMS1", "device: compose sms to=5551234 body=Hello there")]
        [InlineData("VCD1", "device: contact shown name=Jane Doe mobile=5550002 work=5550001 email=jane@example.com email2=doe@example.com address=1 Main St company=Example Co birthday=1980-02-15")]
        [InlineData("WEB1", "device: run iexplore.exe http://www.example.com/page")]
        [InlineData("WEBS", "device: run iexplore.exe https://www.example.com/secure")]
        [InlineData("EML1", "device: compose email to=jane@example.com name= subject=Hello body=Mail body")]
        [InlineData("CAL1", "device: appointment subject=Meeting location=Room 1 start=2009-01-15 10:00 end=2009-01-15 11:30")]
        public void Text_replies_make_the_phone_act(string code, string device)
        {
            Assert.Contains(device, Scan(code).Device);
        }

        [Fact]
        public void Web_replies_edit_the_link_first_or_save_a_shortcut_by_their_action_digit()
        {
            string folder = Path.Combine(Path.GetTempPath(), "lorsano-favorites");
            Directory.CreateDirectory(folder);
            string saved = Path.Combine(folder, "\\Windows\\Favorites\\www.example.com.url");
            string bare = Path.Combine(folder, "\\Windows\\Favorites\\www.example.org.url");
            // Both shortcut paths are deleted first, so the existence checks only see this run's
            // files. The temp folder is the current directory for the scans and is restored in
            // finally.
            File.Delete(saved);
            File.Delete(bare);
            string working = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                Outcome edited = Scan("WEB2", form =>
                {
                    // Types an edited link into the save form and clicks its menu item. The
                    // browser must open the edited link, and no shortcut may be written.
                    Phone.Get<TextBox>(form, "textBox1").Text = "www.example.com/edited";
                    Phone.Call(form, "menuItem1_Click", null, EventArgs.Empty);
                    return DialogResult.None;
                });
                Assert.Equal(new[] { "WebLinkSave" }, edited.Dialogs);
                Assert.Contains("device: run iexplore.exe http://www.example.com/edited", edited.Device);
                Assert.False(File.Exists(saved));

                Outcome kept = Scan("WEB4");
                Assert.Empty(kept.Dialogs);
                Assert.Contains("device: run iexplore.exe http://www.example.com/saved", kept.Device);
                // WEB4 writes a shortcut holding only the scheme and host, with no dialog, and
                // opens the full link.
                Assert.Equal("[InternetShortcut]\nURL=http://www.example.com\n", File.ReadAllText(saved));
                Scan("WEB4BARE");
                Assert.Equal("[InternetShortcut]\nURL=http://www.example.org\n", File.ReadAllText(bare));

                // Cancelling the save form opens no browser at all.
                Outcome both = Scan("WEB6", form => DialogResult.Cancel);
                Assert.Equal(new[] { "WebLinkSave" }, both.Dialogs);
                Assert.DoesNotContain("iexplore", both.Device);
            }
            finally
            {
                Environment.CurrentDirectory = working;
            }
        }

        /// <summary>
        /// The menu forms act on the focused row, so focusing one and returning OK picks it.
        /// </summary>
        static DialogResult Choose(Form form, int row)
        {
            ListView list = Phone.Get<ListView>(form, "listView1");
            list.Items[row].Focused = true;
            return DialogResult.OK;
        }

        [Fact]
        public void Menu_replies_send_the_choice_by_sms_or_to_the_web_or_offer_dial_sms_and_url()
        {
            Outcome sms = Scan("MNUSMS", form => Choose(form, 1));
            Assert.Equal(new[] { "MenuForm" }, sms.Dialogs);
            Assert.Contains("device: compose sms to=55555 body=G", sms.Device);

            Outcome web = Scan("MNUWEB", form => Choose(form, 2));
            Assert.Contains("device: run iexplore.exe http://www.example.com/vote?choice=B", web.Device);

            string[] offered = null;
            Outcome personal = Scan("MNUPERS", form =>
            {
                offered = Phone.Get<ListView>(form, "listView1").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                return Choose(form, 0);
            });
            // The personal menu offers dial, SMS and URL entries. Row 0 dials and row 2 opens the
            // address.
            Assert.Equal(new[] { "Dial?5551234", "Send SMS 55555", "URL: www.example.com/" }, offered);
            Assert.Contains("device: dial number=5551234", personal.Device);
            Assert.Contains("device: run iexplore.exe http://www.example.com/", Scan("MNUPERS", form => Choose(form, 2)).Device);
        }

        [Fact]
        public void Data_form_replies_show_their_fields()
        {
            string[] fields = null;
            Outcome run = Scan("DTF1", form =>
            {
                fields = Phone.Get<ListView>(form, "listView1").Items.Cast<ListViewItem>()
                    .Select(i => i.SubItems[0].Text + "=" + i.SubItems[1].Text.TrimEnd('\0')).ToArray();
                return DialogResult.OK;
            });
            Assert.Equal(new[] { "DataForm" }, run.Dialogs);
            Assert.Equal(new[] { "First Name=Jane", "Last Name=Doe", "Address=1 Main St", "Tel=5551234", "Email=jane@example.com",
                "Sex=F", "Country=UK", "Hobbies=Reading", "Account Number=12345678" }, fields);
        }

        [Theory]
        [InlineData("MMS1")]
        [InlineData("NTE1")]
        [InlineData("JAV1")]
        [InlineData("VIS1")]
        [InlineData("CPN1")]
        [InlineData("TKT1")]
        public void Unsupported_text_replies_say_so(string code)
        {
            Outcome run = Scan(code);
            Assert.Equal("MessageBox: The code you scanned is not a valid barcode. Please try another one", run.Shown);
            Assert.DoesNotContain("device: run", run.Device);
            Assert.DoesNotContain("device: compose", run.Device);
        }

        [Fact]
        public void Unknown_codes_wrong_replies_and_a_stopped_server_are_reported()
        {
            Assert.Equal("MessageBox: Barcode is not registered", Scan("NOSUCHCODE").Shown);
            Assert.Equal("MessageBox: Connection error, wrong response", Scan("BAD").Shown);

            Phone.Reset();
            Outcome down = Phone.Run(() =>
            {
                using (App app = new App())
                {
                    app.Ui.m_eURL = "http://127.0.0.1:" + FreePort() + "/wap/resolver";
                    app.Scan("XTEL");
                }
            });
            Assert.Equal("MessageBox: Connection error, please check the network setting", down.Shown);
        }

        static int FreePort()
        {
            // Binds port 0 so the system picks a free port, then stops the listener. The port is
            // then almost surely closed when the app tries it, and that gives the network error.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void Cancel_while_the_server_is_contacted_returns_to_the_camera()
        {
            Phone.Reset();
            // The listener never accepts, so the request hangs. The scan runs on its own thread so
            // this thread can cancel it.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                Outcome run = Phone.Run(() =>
                {
                    using (App app = new App())
                    {
                        app.Ui.m_eURL = "http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/wap/resolver";
                        Thread worker = new Thread(() => app.Scan("XTEL"));
                        worker.Start();
                        // Cancels only once the connection is pending and the state is
                        // TConnToServer. The worker must then end within 5 s with the state back
                        // at TCameraOn, showing no dialog and dialing nothing.
                        Phone.WaitFor(() => silent.Pending() && app.Ui.m_AppState == TAppState.TConnToServer);
                        Assert.Equal(TAppState.TConnToServer, app.Ui.m_AppState);
                        app.Ui.CancelConnection();
                        Assert.True(worker.Join(5000));
                        Assert.Equal(TAppState.TCameraOn, app.Ui.m_AppState);
                    }
                });
                Assert.Empty(run.Dialogs);
                Assert.DoesNotContain("dial", run.Device);
            }
            finally
            {
                silent.Stop();
            }
        }

        [Fact]
        public void After_a_wrong_reply_or_a_data_form_on_the_resolving_thread_the_camera_sees_the_next_code()
        {
            Phone.Reset();
            Outcome run = Phone.Run(() =>
            {
                using (App app = new App())
                {
                    foreach (string code in new[] { "BAD", "DTF1", "TEL1" })
                    {
                        // The form's thread runs its loop meanwhile, as the program's does.
                        Pump(1600);
                        // Each code is followed until decodeThread is a new thread that has
                        // finished, for at most 10 s. This shows the camera is watched again after
                        // the error and after the data form.
                        Thread before = Phone.Get<Thread>(app.Ui, "decodeThread");
                        File.AppendAllText(Phone.CameraFile, "201 " + code + "\n");
                        DateTime end = DateTime.Now.AddSeconds(10);
                        Thread decode;
                        while (((decode = Phone.Get<Thread>(app.Ui, "decodeThread")) == before || decode.IsAlive) && DateTime.Now < end)
                            Pump(50);
                    }
                }
            });
            Assert.Equal(new[] { "MessageBox: Connection error, wrong response", "DataForm" }, run.Dialogs);
            Assert.Contains("device: dial number=5551234", run.Device);
        }

        /// <summary>
        /// Keeps this thread's message loop running, calling DoEvents every 20 ms for the given
        /// time.
        /// </summary>
        static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void A_qr_code_shows_its_text_and_is_not_sent()
        {
            // Type 200 shows the code's text in a message box and sends no query to the resolver.
            Outcome run = Scan("Meet me at noon", type: 200);
            Assert.Equal("MessageBox: Meet me at noon", run.Shown);
            Assert.DoesNotContain("barcode=", Phone.ResolverLines());
        }

        [Fact]
        public void Browser_mode_opens_the_resolver_url_with_the_query_and_ends()
        {
            Phone.Reset();
            // In BROWSER mode the app opens the resolver address with the query in the browser,
            // sets finishing, and the resolver itself receives nothing. DIRECT is written back in
            // finally.
            File.WriteAllText(Phone.Folder + "connection.ini", "BROWSER\n");
            try
            {
                bool finishing = false;
                Outcome run = Phone.Run(() =>
                {
                    using (App app = new App())
                    {
                        app.Scan("XTEL");
                        finishing = Phone.Get<bool>(app.Form, "finishing");
                    }
                });
                Assert.Contains("device: run iexplore.exe http://www.resolver.example/wap/resolver?barcode=XTEL&btype=DM&userid=1234567&version=170&mktqfeed=true&appid=1&guid=0", run.Device);
                Assert.True(finishing);
                Assert.DoesNotContain("barcode=", Phone.ResolverLines());
            }
            finally
            {
                File.WriteAllText(Phone.Folder + "connection.ini", "DIRECT\n");
            }
        }
    }
}
