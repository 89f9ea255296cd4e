#region

using System;
using System.IO;
using System.Text;
using System.Net;
using System.Windows.Forms;
using LorsaNo.UI.DeviceTools;
#if !REMOVECONTACTSFEATURE
using Microsoft.WindowsMobile.PocketOutlook;
#endif
#endregion

namespace LorsaNo.UI.Network {
	#region delegates

	public class HTTPConn {
		public event ResponseDelegate onResponse;
		public event HttpCanceledDelegate onHttpCanceled;
		public event HttpErrorDelegate onHttpError;

		private string m_URL = "";
		private string m_Platform = "";
		private string m_UserID = "";
		private string m_DevVer = "";
		private string connString = "";
		public string serverString = "";

		private bool Canceled = false;
		public HttpWebRequest request = null;
		public HttpWebResponse resp = null;

		public HTTPConn(string platform, string url, string userID, string devPlatform) {
			m_Platform = platform;
			m_URL = url;
			m_UserID = userID;
		}

		public string GetConnString(string bcode, string codetype, string mktq, bool mktqFeed, int guid) {
			string temp = bcode.Length > 0 ? bcode.Substring(0, 1) : "\0";
			int i = 0;
			string vText = "";
			while (temp != "\0") {
				vText = vText + temp;
				i++;
				temp = i < bcode.Length ? bcode.Substring(i, 1) : "\0";
			}

			if (bcode == "UPDATE") {
				codetype = "DM";
			}

			string app_id = "&appid=" + LorsaNo.Properties.Resources.applicationid;
			string mktqFeedS = "";
			if (mktqFeed) { mktqFeedS = "&mktqfeed=true"; }
			connString = "barcode=" + Uri.EscapeDataString(vText) + "&btype=" + codetype + "&userid=" + m_UserID +
					"&version=" + LorsaNo.Properties.Resources.build + mktq + mktqFeedS + app_id + "&guid=" + guid;
			return connString;
		}

		public string GetDataByCode() {
			string responseText = "";
			Canceled = false;
			try {
				ASCIIEncoding encoding = new ASCIIEncoding();
				byte[] data = encoding.GetBytes(connString);
				int Con = DTools.GetNetWorkStatus();
				if (Con <= 0) {
					return "NO_NETWORK";
				}

				resp = null;

				request = (HttpWebRequest)WebRequest.Create(m_URL);
				request.Method = "POST";
				request.ContentType = "application/x-www-form-urlencoded";
				request.ContentLength = data.Length;
				request.KeepAlive = false;
				request.AllowAutoRedirect = true;
				request.MaximumAutomaticRedirections = 10;
				request.Timeout = 15000;
				request.UserAgent = "Mozilla/3.0 (compatible; MyBrowser/1.0)";

				Stream requestStream = request.GetRequestStream();
				requestStream.Write(data, 0, data.Length);
				requestStream.Close();

				StreamReader readStream = null;
				try {
					resp = (HttpWebResponse)request.GetResponse();
					readStream = new StreamReader(resp.GetResponseStream(), Encoding.UTF8);
					responseText = readStream.ReadToEnd();
					readStream.Close();
				}
				catch (Exception ex) {
					if (resp != null) resp.Close();
					else if (ex is WebException && ((WebException)ex).Response != null) ((WebException)ex).Response.Close();
					responseText = "Connection error";
					if (Canceled) {
						responseText = "Application Canceled";
						request = null;
						onHttpCanceled();
					}
					return responseText;
				}

				if (readStream != null) readStream.Close();
				readStream = null;
				if (request != null) request.Abort();
				request = null;
				if (resp != null) resp.Close();
				resp = null;


				return responseText;
			}
			catch (WebException we) {
				responseText = "Connection error";
				if (Canceled) {
					responseText = "Application Canceled";
					request = null;
					onHttpCanceled();
				}
				return responseText;
			}
		}

		public void ReleaseConnection() {
			if (request != null) {
				Canceled = true;
				request.Abort();
			}
			else
				onHttpCanceled();
		}

		private void EndRequest(IAsyncResult iRes) {
		}

		private void ResponseReceived(IAsyncResult iRes) {
			HttpWebResponse response = null;
			StreamReader responseStream = null;
			string responseText = "";
			if (Canceled) {
				request = null;
				try {
					onHttpCanceled();
				}
				catch (Exception) {
				}

				return;
			}
			try {
				response = (HttpWebResponse)request.EndGetResponse(iRes);
				responseStream = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
				responseText = responseStream.ReadToEnd();
				responseStream.Close();

				request.Abort();
				response.Close();

				onResponse(responseText);
			}
			catch (UnauthorizedAccessException accessex) {
				MessageBox.Show("Connection error: " + accessex.Message);
			}
			catch (Exception ex) {
				try {
					onHttpError();
				}
				catch (Exception) {
				}
			}
			request = null;
		}
	}
	#endregion
}
