/*
 * Static helpers that read phone state through the Windows Mobile status API and act on native
 * windows through coredll calls.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using System.Runtime.InteropServices;
using Microsoft.WindowsMobile.Status;
namespace LorsaNo.UI.DeviceTools 
{
	public class DTools
	{
		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint="GetCapture")]
		private extern static IntPtr GetCapture();

		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint="GetWindow")]
		private extern static IntPtr GetWindow(IntPtr hWnd, int uCmd);

		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint="SendMessage")]
		private extern static ushort SendMessage(IntPtr hWnd, ushort msg, ushort wParam,ushort lParam );

		[System.Runtime.InteropServices.DllImport("coredll.dll")]
		public extern static int FindWindow(string lpClassName, string lpWindowName);

		public const int WM_CLOSE = 0x10;

		public DTools()
		{
		}
		/// <summary>
		/// First looks for a window titled with the active application's name, if that name
		/// contains "camera" in any case, and then for two fixed titles. WM_CLOSE is sent to each
		/// handle looked up, and the method returns true as soon as a lookup finds a window.
		/// </summary>
		public static bool CheckNativeCamera()
		{
			IntPtr h = System.IntPtr.Zero;
			string name = AppName();
			if(name.ToLower().IndexOf("camera")>=0)
			{
				h = new IntPtr(FindWindow(null,name));
				SendMessage(h,WM_CLOSE,0,0);
				if(h!=IntPtr.Zero)
				{
					return true;
				}
			}	
			h = new IntPtr(FindWindow(null,"Cбmara"));
			SendMessage(h,WM_CLOSE,0,0);
			if(h != IntPtr.Zero)
			{
				return true;
			}
			h = new IntPtr(FindWindow(null,"Camera"));
			SendMessage(h,WM_CLOSE,0,0);
			if(h !=IntPtr.Zero)
			{
				return true;
			}
			return false;
		}

		public static void SetInputMode(Control ctrl, InputMode mode)
		{
			int GW_CHILD = 5;
			ushort EM_SETINPUTMODE = 0xDE;

			// Briefly capturing the mouse makes GetCapture return the control's own window handle;
			// the input mode is then sent to that window's first child.
			ctrl.Capture = true;
			IntPtr hCapture = GetCapture();
			ctrl.Capture = false;
			IntPtr hMultiLine = GetWindow(hCapture, GW_CHILD);
			SendMessage(hMultiLine, EM_SETINPUTMODE, 0, (ushort)mode);
		}
		public static bool isOfflineMode()
		{
			return SystemState.PhoneRadioOff;
		}

		public static string AppName()
		{
			string name = Microsoft.WindowsMobile.Status.SystemState.ActiveApplication;
			// When the active application text splits at the escape character into exactly two
			// parts, the second part is used, e.g. "a\x1Bb" gives "b"; otherwise the whole text is
			// returned.
			string[] arr = name.Split('\x1B');
			if(arr.Length == 2)
			{
				name =  arr[1];
			}
			
			return name;
		}
		public static int GetNetWorkStatus()
		{
			int retVal = Microsoft.WindowsMobile.Status.SystemState.PhoneSignalStrength;
			if(Microsoft.WindowsMobile.Status.SystemState.PhoneNoSim ||
				Microsoft.WindowsMobile.Status.SystemState.PhoneNoService ||
				Microsoft.WindowsMobile.Status.SystemState.PhoneSearchingForService)
			{
				// Returns -1 when there is no SIM, no service, or a search for service is under
				// way, overriding the signal strength value.
				retVal = -1;
			}

			return retVal;
		}
	}
}
