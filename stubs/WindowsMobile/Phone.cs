// Stand-in for the phone: Windows Mobile's telephony and status APIs do not exist here.
// Each act the phone would carry out is printed as one line on standard output.
using System;

namespace Microsoft.WindowsMobile
{
    internal static class Device
    {
        /// <summary>
        /// Prints "device: act name=value ...", each text cut at its first NUL as the phone reads it.
        /// </summary>
        internal static void Say(string act, params object[] namesAndValues)
        {
            string line = "device: " + act;
            for (int i = 0; i + 1 < namesAndValues.Length; i += 2)
            {
                line += " " + namesAndValues[i] + "=" + Text(namesAndValues[i + 1]);
            }
            Console.WriteLine(line);
        }

        internal static string Text(object value)
        {
            string s = value == null ? "" : value.ToString();
            int nul = s.IndexOf('\0');
            return nul >= 0 ? s.Substring(0, nul) : s;
        }
    }
}

namespace Microsoft.WindowsMobile.Telephony
{
    public class Phone
    {
        public void Talk(string number, bool showPrompt)
        {
            Microsoft.WindowsMobile.Device.Say("dial", "number", number);
        }
    }
}

namespace Microsoft.WindowsMobile.Status
{
    /// <summary>The phone has its radio on, a SIM and a full signal.</summary>
    public static class SystemState
    {
        public static bool PhoneRadioOff { get { return false; } }
        public static string ActiveApplication { get { return ""; } }
        public static int PhoneSignalStrength { get { return 100; } }
        public static bool PhoneNoSim { get { return false; } }
        public static bool PhoneNoService { get { return false; } }
        public static bool PhoneSearchingForService { get { return false; } }
    }
}
