// Stand-in for Microsoft.WindowsCE.Forms: the phone's soft input panel and its message window.
// There is no input panel here, so the visible desktop is the whole client area of the active form.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : IDisposable
    {
        private bool enabled;
        public event EventHandler EnabledChanged;

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                if (enabled == value) return;
                enabled = value;
                if (EnabledChanged != null) EnabledChanged(this, EventArgs.Empty);
            }
        }

        public Rectangle VisibleDesktop
        {
            get
            {
                Form form = Form.ActiveForm;
                return form != null ? new Rectangle(Point.Empty, form.ClientSize) : Screen.PrimaryScreen.WorkingArea;
            }
        }

        public void Dispose()
        {
        }
    }

    public struct Message
    {
        public int Msg;
    }

    /// <summary>A window that receives the native libraries' messages; none are posted here.</summary>
    public class MessageWindow
    {
        public IntPtr Hwnd { get { return IntPtr.Zero; } }

        protected virtual void WndProc(ref Message m)
        {
        }
    }
}
