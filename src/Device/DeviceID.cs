/*
 * Reads two device description strings through the platform's SystemParametersInfo call and
 * publishes them in static fields. Creating an instance is what fills those fields, so code that
 * reads DEVICE_NAME or DEVICE_PLATFORM before any DeviceID is created sees empty strings.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace LorsaNo.Device
{
	public class DeviceID
	{
		[ DllImport("coredll.dll", EntryPoint="SystemParametersInfo", SetLastError= true)] 
		static extern int SystemParametersInfoString( int uiAction, int uiParam, StringBuilder pvParam, int fWinIni ); 

		const int SPI_GETPLATFORMTYPE = 257; // Return platform type. The pvParam parameter must point to a StringBuilder buffer. 
		const int SPI_GETOEMINFO = 258; // Return OEM Info.  The pvParam parameter muest point to a StringBuilder buffer. 

		public static string DEVICE_NAME = "";
		public static string DEVICE_PLATFORM = "";

		public DeviceID()
		{
			DEVICE_NAME = GetOEMInfo();
			DEVICE_PLATFORM = GetDevicePlatform();
		}

		private static string GetOEMInfo() 
		{ 
			try 
			{ 
				StringBuilder builder = new StringBuilder(256); 

				// A zero return means the query failed; that case falls through to the fixed
				// fallback text, as does an exception from the native call.
				if(SystemParametersInfoString( SPI_GETOEMINFO, builder.Capacity, builder, 00) != 0) 
					return builder.ToString(); 
			} 
			catch{} 

			return "<Unknown platform>"; 
		} 

		private static string GetDevicePlatform() 
		{ 
			try 
			{ 
				StringBuilder builder = new StringBuilder(256); 

				if(SystemParametersInfoString( SPI_GETPLATFORMTYPE, builder.Capacity, builder, 00) != 0) 
					return builder.ToString(); 
			} 

			catch{} 

			return "<Unknown platform>"; 
		} 

	}
}
