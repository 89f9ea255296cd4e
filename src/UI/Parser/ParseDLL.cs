#region

using System;
using System.Runtime.InteropServices;
using System.IO;
using LorsaNo.UI.DeviceTools;
#if !REMOVECONTACTSFEATURE
using Microsoft.WindowsMobile.PocketOutlook;
#endif
#endregion


namespace LorsaNo.UI.Parser {
	public class CVAR {
		public static System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();


		/* field length */
		public static int DATA_LENGTH = 256;
		public static int URL_LENGTH = 256;
		public static int TEL_LENGTH = 30;
		public static int TITLE_LENGTH = 100;
		public static int NAME_LENGTH = 64;
		public static int ADDR_LENGTH = 256;
		public static int EMAIL_LENGTH = 128;
		public static int DATE_LENGTH = 12;
		public static int ORG_LENGTH = 100;

		public static int DCD_QR = 200;
		public static int DCD_DM = 201;
		public static int DCD_EZ = 202;
		public static int DCD_DMS = 203;
		public static int DCD_EZS = 204;
		public static int DCD_DMB = 205;
		public static int DCD_DMP = 206;
		public static int DCD_UNK = 0;
		/* menu type */
		public enum T_IMODE_MenuType {
			E_IMODE_M_NULL = -1,
			E_IMODE_M_PERSONAL = 0,
			E_IMODE_M_OPTIONS = 1,
			E_IMODE_M_TEST = 2,
		};

		/* service type */
		public enum T_IMODE_ServiceType {
			E_IMODE_S_Reserved = 0,
			E_IMODE_S_TEL = 1,
			E_IMODE_S_CONTACT = 2,
			E_IMODE_S_SMS = 3,
			E_IMODE_S_WEB = 4,
			E_IMODE_S_MMS = 5,
			E_IMODE_S_EMAIL = 6,
			E_IMODE_S_CALENDAR = 7,
			E_IMODE_S_NOTE = 8,
			E_IMODE_S_JAVA = 9,
			E_IMODE_S_VISIO = 10,
			E_IMODE_S_COUPON = 11,
			E_IMODE_S_MENUS = 12,
			E_IMODE_S_DATAFORM = 13,
			E_IMODE_S_TICKET = 14,
			E_MODE_UNSUPPORTED = 15,
		};

		public enum T_IMODE_BarcodeType {
			E_IMODE_B_BASIC = 0,
			E_IMODE_B_PREMIUM = 50,
		};
	}

	/* call barcode parsing library */
	public class BParser {
		[DllImport("ParseDLL.dll")]
		public static extern IntPtr GetData(
				byte[] barcode,
				int bCodeFormat,
				int bCodeSize,
				ref int size,
				ref int sType,                  // from T_IMODE_ServiceType
				ref int bType,                  // from T_IMODE_BarcodeType
				ref IntPtr newValuePtr,
				ref IntPtr titlePtr,
				ref IntPtr providerID_ptr,
				ref bool im_status,
				bool useENC
				);

		IntPtr m_hwnd;

		public BParser() {
		}

		public BParser(IntPtr hwnd) {
			m_hwnd = hwnd;
		}

		public static System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();

		public byte[] Parse(byte[] bcode, int bCodeFormat, ref CVAR.T_IMODE_ServiceType obType,
				ref CVAR.T_IMODE_BarcodeType bType, ref byte[] title, ref byte[] pvID, ref byte[] encBcode,
				ref bool im_status, bool useENC) {
			int out_length = 0;
			int Ob_type = (int)CVAR.T_IMODE_ServiceType.E_MODE_UNSUPPORTED;
			int B_type = (int)CVAR.T_IMODE_BarcodeType.E_IMODE_B_BASIC;


			byte[] newValueData = new byte[1024];
			IntPtr newValueByte = IntPtr.Zero;
			IntPtr titlePtr = IntPtr.Zero;
			IntPtr providerID_ptr = IntPtr.Zero;
			byte[] outByte = null;
			System.IntPtr outPtr = GetData(bcode, bCodeFormat, bcode.Length, ref out_length, ref Ob_type,
				ref B_type, ref newValueByte, ref titlePtr, ref providerID_ptr, ref im_status, useENC);

			if (outPtr != IntPtr.Zero) {
				outByte = new byte[out_length];
				System.Runtime.InteropServices.Marshal.Copy(outPtr, outByte, 0, out_length);
			}
			if (newValueByte != IntPtr.Zero) {
				System.Runtime.InteropServices.Marshal.Copy(newValueByte, newValueData, 0, 1024);
				encBcode = newValueData;
			}
			if (titlePtr != IntPtr.Zero) {
				System.Runtime.InteropServices.Marshal.Copy(titlePtr, title, 0, CVAR.TITLE_LENGTH);
			}
			if (providerID_ptr != IntPtr.Zero) {
				System.Runtime.InteropServices.Marshal.Copy(providerID_ptr, pvID, 0, 64);
			}
			obType = (CVAR.T_IMODE_ServiceType)Ob_type;
			bType = (CVAR.T_IMODE_BarcodeType)B_type;

			if (outByte == null) {
				obType = CVAR.T_IMODE_ServiceType.E_MODE_UNSUPPORTED;
			}

			return outByte;			
		}

	}

	//--- vCard data
	public class IMODE_VCARD {
		public byte[] im_fn = new byte[CVAR.NAME_LENGTH];
		public byte[] im_tellcell = new byte[CVAR.TEL_LENGTH];
		public byte[] im_tell = new byte[CVAR.TEL_LENGTH];
		public byte[] im_email1 = new byte[CVAR.EMAIL_LENGTH];
		public byte[] im_email2 = new byte[CVAR.EMAIL_LENGTH];
		public byte[] im_adr = new byte[CVAR.ADDR_LENGTH];
		public byte[] im_org = new byte[CVAR.ORG_LENGTH];
		public byte[] im_bday = new byte[CVAR.DATE_LENGTH];

		public IMODE_VCARD() {
		}

		public IMODE_VCARD(byte[] data) {
			MemoryStream s = new MemoryStream(data);
			s.Read(im_fn, 0, CVAR.NAME_LENGTH);
			s.Read(im_tellcell, 0, CVAR.TEL_LENGTH);
			s.Read(im_tell, 0, CVAR.TEL_LENGTH);
			s.Read(im_email1, 0, CVAR.EMAIL_LENGTH);
			s.Read(im_email2, 0, CVAR.EMAIL_LENGTH);
			s.Read(im_adr, 0, CVAR.ADDR_LENGTH);
			s.Read(im_org, 0, CVAR.ORG_LENGTH);
			s.Read(im_bday, 0, CVAR.DATE_LENGTH);
		}
	}

	public class IMODE_TEL {
		public byte[] im_number = new byte[CVAR.TEL_LENGTH];

		public IMODE_TEL(byte[] data) {
			im_number = data;
		}
	}

	//--- SMS 
	public class IMODE_SMS {
		public byte[] im_to = new byte[CVAR.TEL_LENGTH];
		public byte[] im_body = new byte[CVAR.DATA_LENGTH];

		public IMODE_SMS(byte[] data) {
			MemoryStream s = new MemoryStream(data);
			s.Read(im_to, 0, CVAR.TEL_LENGTH);
			s.Read(im_body, 0, CVAR.DATA_LENGTH);
		}
	}

	//--- MMS data
	public class IMODE_MMS {
		public byte[] im_to = new byte[CVAR.EMAIL_LENGTH];
		public byte[] im_subject = new byte[CVAR.TITLE_LENGTH];
		public byte[] im_body = new byte[CVAR.DATA_LENGTH];

		public IMODE_MMS(byte[] data) {
			MemoryStream s = new MemoryStream(data);
			s.Read(im_to, 0, CVAR.EMAIL_LENGTH);
			s.Read(im_subject, 0, CVAR.TITLE_LENGTH);
			s.Read(im_body, 0, CVAR.DATA_LENGTH);
		}
	}

	//--- Web data
	public class IMODE_WEB {
		public byte[] im_url = new byte[CVAR.URL_LENGTH];
		public int url_short_id;

		public IMODE_WEB(byte[] data) {
			MemoryStream s = new MemoryStream(data);
			s.Read(im_url, 0, CVAR.URL_LENGTH);
			byte[] intByte = new byte[4];
			s.Read(intByte, 0, 4);
			url_short_id = BitConverter.ToInt32(intByte, 0);
		}
	}

	//--- E-Mail Data
	public class IMODE_EMAIL {
		public byte[] im_to = new byte[CVAR.EMAIL_LENGTH];
		public byte[] im_subject = new byte[CVAR.TITLE_LENGTH];
		public byte[] im_body = new byte[CVAR.DATA_LENGTH];

		public IMODE_EMAIL(byte[] data) {
			MemoryStream s = new MemoryStream(data);
			s.Read(im_to, 0, CVAR.EMAIL_LENGTH);
			s.Read(im_subject, 0, CVAR.TITLE_LENGTH);
			s.Read(im_body, 0, CVAR.DATA_LENGTH);
		}
	}

	//--- Calendar data
	public class IMODE_CALENDAR {
		public byte[] im_summary = new byte[CVAR.TITLE_LENGTH];
		public byte[] im_dtstart = new byte[CVAR.DATE_LENGTH];
		public byte[] im_dtend = new byte[CVAR.DATE_LENGTH];
		public byte[] im_location = new byte[CVAR.NAME_LENGTH];
		public byte[] im_attendee = new byte[CVAR.DATA_LENGTH];

		public IMODE_CALENDAR(byte[] data) {
			MemoryStream s = new MemoryStream(data);
			s.Read(im_summary, 0, CVAR.TITLE_LENGTH);
			s.Read(im_dtstart, 0, CVAR.DATE_LENGTH);
			s.Read(im_dtend, 0, CVAR.DATE_LENGTH);
			s.Read(im_location, 0, CVAR.NAME_LENGTH);
			s.Read(im_attendee, 0, CVAR.DATA_LENGTH);
		}
	}

	//--- Note data
	public class IMODE_NOTE {
		public byte[] im_summary = new byte[CVAR.TITLE_LENGTH];
		public byte[] im_desc = new byte[CVAR.DATA_LENGTH];
		public byte[] im_dtstart = new byte[CVAR.DATE_LENGTH];

		public IMODE_NOTE(byte[] data) {
			MemoryStream s = new MemoryStream(data);
			s.Read(im_summary, 0, CVAR.TITLE_LENGTH);
			s.Read(im_desc, 0, CVAR.DATA_LENGTH);
			s.Read(im_dtstart, 0, CVAR.DATE_LENGTH);
		}
	}

	//--- Java data
	public class IMODE_JAVA {
		public byte[] im_url = new byte[CVAR.URL_LENGTH];
		public byte[] im_cmd = new byte[CVAR.URL_LENGTH];
		public byte[] im_param = new byte[CVAR.DATA_LENGTH];

		public IMODE_JAVA(byte[] data) {
			MemoryStream s = new MemoryStream(data);
			s.Read(im_url, 0, CVAR.URL_LENGTH);
			s.Read(im_cmd, 0, CVAR.URL_LENGTH);
			s.Read(im_param, 0, CVAR.DATA_LENGTH);
		}
	}

	public class IMODE_VISIO {
		public byte[] im_number = new byte[CVAR.TEL_LENGTH];

		public IMODE_VISIO(byte[] data) {
			MemoryStream s = new MemoryStream(data);
			s.Read(im_number, 0, CVAR.TEL_LENGTH);
		}
	}

	public class IMODE_MENUS {
		public CVAR.T_IMODE_MenuType im_menu_type;
		public byte[] im_number = new byte[CVAR.TEL_LENGTH];
		public byte[] im_url = new byte[CVAR.URL_LENGTH];
		public byte[] im_short_code = new byte[CVAR.TEL_LENGTH];
		public byte[] im_menu_keyword = new byte[CVAR.NAME_LENGTH];
		public int im_menu_num_options;
		public byte[] im_dis = new byte[CVAR.DATA_LENGTH];
		public byte[] im_res = new byte[CVAR.DATA_LENGTH];

		public IMODE_MENUS(byte[] data) {
			MemoryStream s = new MemoryStream(data);
			byte[] intByte = new byte[4];
			s.Read(intByte, 0, 4);
			im_menu_type = (CVAR.T_IMODE_MenuType)BitConverter.ToInt32(intByte, 0);
			s.Read(im_number, 0, CVAR.TEL_LENGTH);
			s.Read(im_url, 0, CVAR.URL_LENGTH);
			s.Read(im_short_code, 0, CVAR.TEL_LENGTH);
			s.Read(im_menu_keyword, 0, CVAR.NAME_LENGTH);
			intByte = new byte[4];
			s.Read(intByte, 0, 4);
			im_menu_num_options = BitConverter.ToInt32(intByte, 0);
			s.Read(im_dis, 0, CVAR.DATA_LENGTH);
			s.Read(im_res, 0, CVAR.DATA_LENGTH);
		}
	}

	public class IMODE_DATAFORM {
		public byte[] im_fname = new byte[CVAR.NAME_LENGTH];
		public byte[] im_lname = new byte[CVAR.NAME_LENGTH];
		public byte[] im_addr = new byte[CVAR.ADDR_LENGTH];
		public byte[] im_number = new byte[CVAR.TEL_LENGTH];
		public byte[] im_email = new byte[CVAR.EMAIL_LENGTH];
		public byte[] im_sex = new byte[2];
		public byte[] im_country = new byte[CVAR.NAME_LENGTH];
		public int age;
		public byte[] im_hobbies = new byte[CVAR.DATA_LENGTH];
		public byte[] im_bankacc = new byte[CVAR.NAME_LENGTH];
		public byte[] im_postURL = new byte[CVAR.URL_LENGTH];

		public IMODE_DATAFORM(byte[] data) {
			MemoryStream s = new MemoryStream(data);
			s.Read(im_fname, 0, CVAR.NAME_LENGTH);
			s.Read(im_lname, 0, CVAR.NAME_LENGTH);
			s.Read(im_addr, 0, CVAR.ADDR_LENGTH);
			s.Read(im_number, 0, CVAR.TEL_LENGTH);
			s.Read(im_email, 0, CVAR.EMAIL_LENGTH);
			s.Read(im_sex, 0, 2);
			s.Read(im_country, 0, CVAR.NAME_LENGTH);
			byte[] intByte = new byte[4];
			s.Read(intByte, 0, 4);
			age = BitConverter.ToInt32(intByte, 0);
			s.Read(im_hobbies, 0, CVAR.DATA_LENGTH);
			s.Read(im_bankacc, 0, CVAR.NAME_LENGTH);
			s.Read(im_postURL, 0, CVAR.URL_LENGTH);
		}
	}
}
