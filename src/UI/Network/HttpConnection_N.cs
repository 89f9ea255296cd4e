/*
 * Wraps a native networking library that posts a barcode query to a server and reports the
 * outcome. The constructor splits the given URL into a host and a path prefix kept in connString,
 * GetConnString appends the query parameters to that prefix, and GetHttpData or GetDataByCode then
 * hand the host and connString to the native library, so GetConnString must run before either
 * fetch. GetHttpData starts an asynchronous request and waits on the static iConnectionActive
 * flag, which the hidden message window clears. GetDataByCode blocks and copies the response bytes
 * itself.
 */
#region

using System;
using System.Runtime.InteropServices;

using Microsoft.WindowsCE.Forms;
using System.Threading;
#endregion

namespace LorsaNo.UI.Network {
	public class HttpConnection_N {
		/// <summary>
		/// Static, so it is shared by every instance and by the nested window class.
		/// </summary>
		public static bool iConnectionActive = false;
		public const Int32 WM_ERR_CONN = 1047;
		public const Int32 WM_OK_CONN = 1048;

		[DllImport("NetworkAsync.dll")]
		private static extern bool Init(IntPtr hwnd);
		[DllImport("NetworkAsync.dll")]
		private static extern bool SetServerURL(string lpServer);
		[DllImport("NetworkAsync.dll")]
		private static extern bool StartConection();
		[DllImport("NetworkAsync.dll")]
		private static extern IntPtr StartConnectionSyncWithCheck(); 
		[DllImport("NetworkAsync.dll")]
		private static extern IntPtr StartConnectionSync();
		[DllImport("NetworkAsync.dll")]
		private static extern int GetRespDataLength();
		[DllImport("NetworkAsync.dll")]
		private static extern bool ReleaseNetworkConnection();
		[DllImport("NetworkAsync.dll")]
		private static extern bool SetPostParameters(string lpMethod, string lpContent);
		[DllImport("NetworkAsync.dll")]
		private static extern bool SetCBMessages(Int32 respMsg, Int32 errMsg);
		[DllImport("NetworkAsync.dll")]
		private static extern Int32 GetHttpStatus();
		[DllImport("NetworkAsync.dll")]
		private static extern bool IsForcedToQuit();

		
		private TestMessageWindow msgWindow;

		/// <summary>
		/// Receives the result messages registered through SetCBMessages. Both the success and the
		/// error message only clear the flag, so the waiting loop cannot tell them apart.
		/// </summary>
		internal class TestMessageWindow : MessageWindow {
			protected override void WndProc(ref Microsoft.WindowsCE.Forms.Message msg) {
				switch (msg.Msg) {
					case WM_ERR_CONN:
						iConnectionActive = false;
						break;
					case WM_OK_CONN:
						iConnectionActive = false;
						break;
					default:
						break;
				}
				base.WndProc(ref msg);
				return;
			}
		}

		string connString = "";
		string m_URL = "";
		string m_Platform = "";
		string m_UserID = "";
		string m_DevVer = "";

		public HttpConnection_N(string platform, string url, string userID, string devPlatform) {
			m_Platform = platform;
			m_URL = getHost(url);
			m_UserID = userID;
			msgWindow = new TestMessageWindow();
		}

		string getHost(string url) {
			if (url.IndexOf("http://") > -1) {
				url = url.Substring("http://".Length);
			}
			int i = url.IndexOf('/');
			if (i > 0) {
				connString = url.Substring(i) + '?';
				url = url.Substring(0, i);
			}
			return url;
		}

		public string GetConnString(string bcode, string codetype, string mktq, bool mktqFeed, int guid) {
			if (bcode == null) {
				return null;
			}
			// Removes every embedded null character before the value is escaped.
			string vText = bcode.Replace("\0", "");
			if (bcode.ToUpper() == "UPDATE") {
				codetype = "DM";
			}

			string app_id = "&appid=" + LorsaNo.Properties.Resources.applicationid;
			string mktqFeedS = "";
			if (mktqFeed) { mktqFeedS = "&mktqfeed=true"; }
			connString = connString + "barcode=" + Uri.EscapeDataString(vText) + "&btype=" + codetype + "&userid=" + m_UserID +
						"&version=" + LorsaNo.Properties.Resources.build + mktq + mktqFeedS + app_id + "&guid=" + guid;
			// The host goes in front, so the browser mode opens the resolver URL with this query.
			return m_URL + connString;
		}

		public string GetHttpData() {
			iConnectionActive = true;
			string method = "post";
			// The window handle is passed so that the native side can post WM_OK_CONN or
			// WM_ERR_CONN back to it.
			Init(msgWindow.Hwnd);
			SetCBMessages(WM_OK_CONN, WM_ERR_CONN);
			SetServerURL(m_URL);
			SetPostParameters(method, connString);
			StartConection();
			// Waits until WndProc clears the flag; the messages are pumped meanwhile, so the window
			// gets them on the thread that made it.
			while (iConnectionActive) {
				System.Windows.Forms.Application.DoEvents();
				Thread.Sleep(100);
			}
			// Returns an empty string whatever the outcome, because the response data is not read
			// here.
			return "";
		}

		public string GetDataByCode() {
			string IMStatus = "";
			iConnectionActive = true;
			string method = "post";
			Init(msgWindow.Hwnd);
			SetCBMessages(WM_OK_CONN, WM_ERR_CONN);
			SetServerURL(m_URL);
			SetPostParameters(method, connString);

			IntPtr pRespData = StartConnectionSyncWithCheck();
			int lengthData = GetRespDataLength();

			// The response is used only when both a non-zero pointer and a positive length come
			// back. Otherwise IsForcedToQuit decides between the cancel text and the error text.
			if (lengthData > 0 && pRespData != IntPtr.Zero) {
				byte[] data = new byte[lengthData];
				Marshal.Copy(pRespData, data, 0, lengthData);
				IMStatus = System.Text.Encoding.UTF8.GetString(data, 0, data.Length);
			}
            else {
                if (IsForcedToQuit()) {
                    IMStatus = "Application Canceled";
                }
                else {
                    IMStatus = "Connection error";
                }
            }

			return IMStatus;
		}
		public void ReleaseConnection() {
			ReleaseNetworkConnection();
		}
	}
}
