// Test helpers: the program's folder (this test folder, where the build puts its settings files),
// the resolver stand-in, the lines the stand-ins print for the phone, and the answers given to
// the program's modal dialogs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using LorsaNo.UI;

namespace LorsaNo.Tests
{
    public static class Phone
    {
        public static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
        public static readonly string ResolverUrl = "http://127.0.0.1:18765/wap/resolver";
        public static readonly string CameraFile = Path.Combine(Path.GetTempPath(), "lorsano-tests-camera.txt");
        static readonly string[] Written = { "user.ini", "scancount.dat", "mktinfo.dat", "mktAnswers.dat", "guid.dat",
            "alc.dat", "history.dat", "favorites.dat", "audio.ini" };
        static Process resolver;
        static readonly List<string> resolverLines = new List<string>();

        /// <summary>Removes what the program wrote; a user.ini is left unless it is a first launch.</summary>
        public static void Reset(bool firstLaunch = false)
        {
            foreach (string name in Written) File.Delete(Folder + name);
            if (!firstLaunch) File.WriteAllText(Folder + "user.ini", "1234567\n");
            LorsaNo.Controls.STabControl.SetDefault();
            Environment.SetEnvironmentVariable("LORSANO_CAMERA_FILE", CameraFile);
            File.WriteAllText(CameraFile, "");
            StartResolver();
            lock (resolverLines) resolverLines.Clear();
        }

        static void StartResolver()
        {
            if (resolver != null) return;
            string registry = Path.GetFullPath(Folder + "../../stubs/Resolver/registry.txt");
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Folder + "../resolver/Resolver.exe\" \"" + registry + "\" 18765");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            resolver = Process.Start(start);
            resolver.OutputDataReceived += (s, e) => { if (e.Data != null) lock (resolverLines) resolverLines.Add(e.Data); };
            resolver.BeginOutputReadLine();
            AppDomain.CurrentDomain.DomainUnload += (s, e) => resolver.Kill();
            AppDomain.CurrentDomain.ProcessExit += (s, e) => resolver.Kill();
            WaitFor(() => ResolverLines().Contains("listening"));
        }

        /// <summary>What the resolver stand-in has printed since the last Reset.</summary>
        public static string ResolverLines()
        {
            lock (resolverLines) return string.Join("\n", resolverLines);
        }

        public static void WaitFor(Func<bool> done, int seconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end) Thread.Sleep(50);
        }

        /// <summary>
        /// Runs body on a thread of its own, as the program's UI thread, answering each modal dialog
        /// shown there with answer (by default OK), and returns what was printed and shown. The start-up
        /// splash is closed at once unless closeSplash is false.
        /// </summary>
        public static Outcome Run(Action body, Func<Form, DialogResult> answer = null, bool closeSplash = true)
        {
            Outcome outcome = new Outcome();
            Exception failure = null;
            string capture = Path.GetTempFileName();
            Console.Out.Flush();
            int saved = dup(1);
            int fd = open(capture, 1 | 64 | 512, 420);
            dup2(fd, 1);
            close(fd);
            try
            {
                Thread thread = new Thread(() =>
                {
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
                    HashSet<Form> handled = new HashSet<Form>();
                    timer.Interval = 100;
                    timer.Tick += (s, e) =>
                    {
                        foreach (Form form in Open())
                        {
                            if (!form.Modal || handled.Contains(form)) continue;
                            handled.Add(form);
                            if (closeSplash && form is SplashScreen)
                            {
                                form.DialogResult = DialogResult.OK;
                                break;
                            }
                            // A form shown again, as the History is, is answered again.
                            EventHandler hidden = null;
                            hidden = (o, a) => { if (!form.Visible) { handled.Remove(form); form.VisibleChanged -= hidden; } };
                            form.VisibleChanged += hidden;
                            outcome.Dialogs.Add(Describe(form));
                            // Answered from the dialog's own loop, outside this tick, so that a
                            // dialog the answer opens is answered by a later tick.
                            form.BeginInvoke((MethodInvoker)delegate
                            {
                                DialogResult result = answer != null ? answer(form) : DialogResult.OK;
                                if (result != DialogResult.None && !form.IsDisposed && form.Visible) form.DialogResult = result;
                            });
                            break;
                        }
                    };
                    timer.Start();
                    try { body(); }
                    catch (Exception e) { failure = e; }
                    timer.Dispose();
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join();
            }
            finally
            {
                Console.Out.Flush();
                dup2(saved, 1);
                close(saved);
            }
            outcome.Device = File.ReadAllText(capture);
            File.Delete(capture);
            // What else reached standard output meanwhile, such as the runner's reports, goes on.
            foreach (string line in outcome.Device.Split('\n'))
            {
                if (line.Length > 0 && !line.StartsWith("device: ")) Console.WriteLine(line);
            }
            if (failure != null) throw new Exception("the program failed: " + failure, failure);
            return outcome;
        }

        static List<Form> Open()
        {
            List<Form> forms = new List<Form>();
            foreach (Form form in Application.OpenForms) forms.Add(form);
            return forms;
        }

        static string Describe(Form form)
        {
            FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return text != null ? "MessageBox: " + text.GetValue(form) : form.GetType().Name;
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                .Invoke(target, args);
        }

        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);
        }

        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(target, value);
        }

        [DllImport("libc")] static extern int dup(int fd);
        [DllImport("libc")] static extern int dup2(int fd, int to);
        [DllImport("libc")] static extern int open(string path, int flags, int mode);
        [DllImport("libc")] static extern int close(int fd);
    }

    public class Outcome
    {
        public string Device = "";
        public List<string> Dialogs = new List<string>();
        public string Shown { get { return string.Join("\n", Dialogs); } }
    }

    /// <summary>The main window as Main builds it, its controller aimed at the test resolver.</summary>
    public sealed class App : IDisposable
    {
        public readonly MainForm1 Form;
        public readonly UIController Ui;

        /// <summary>With show, the window is shown, which runs the start-up and starts the camera.</summary>
        public App(bool show = true)
        {
            Form = new MainForm1();
            Ui = Phone.Get<UIController>(Form, "uiContr");
            Ui.m_eURL = Phone.ResolverUrl;
            if (show) Form.Show();
        }

        /// <summary>Acts on a code as the camera's decode does, on this thread, so dialogs are answered.</summary>
        public void Scan(string code, int type = 201)
        {
            Phone.Set(Ui, "codeType", type);
            Phone.Set(Ui, "m_bcode", Encoding.ASCII.GetBytes(code));
            Phone.Set(Ui, "busy", true);
            Phone.Call(Ui, "Action");
        }

        public void Click(string handler)
        {
            Phone.Call(Form, handler, null, EventArgs.Empty);
        }

        public void Dispose()
        {
            if (Ui.cam != null) Ui.cam.ReleaseCamera();
            Form.Dispose();
        }
    }
}
