/*
 * TMenu holds static on/off flags named after menu entries. WinAPI.GetHWnd finds a control's
 * native window handle by briefly giving the control mouse capture, reading the capture window,
 * then restoring the earlier capture holder.
 */
#region

using System;
using System.Windows.Forms;
using System.Reflection.Emit;
using System.Runtime.InteropServices;


#endregion
namespace LorsaNo.UI {
	public class TMenu {
		public static bool SHORT_CODE = false;
		public static bool HISTORY = false;
		public static bool INVITE_FRIEND = false;
		public static bool UPDATE = false;
		public static bool HELP = false;
		public static bool ABOUT = false;
		public static bool PROVIDER_ID = false;
		public static bool EXIT = false;
		public static bool AUDIO = false;
	}

	class WinAPI {
		[DllImport("coredll.dll")]
		static extern IntPtr SetCapture(IntPtr hWnd);
		[DllImport("coredll.dll")]
		static extern IntPtr GetCapture();

		public static IntPtr GetHWnd(Control ctrl) {
			IntPtr Old = GetCapture();
			ctrl.Capture = true;
			IntPtr hWnd = GetCapture();
			ctrl.Capture = false;
			SetCapture(Old);
			return hWnd;
		}
	}
}
