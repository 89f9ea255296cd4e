/*
 * Holders for the system entries the widget parser fills: a message, marketing flags, an update
 * notice and configuration.
 */
using System;

namespace LorsaNo.UI.XMLParser
{
    public class System_Message
    {
        public String info = "";
    }
    public class System_MKTQ
    {
        public Boolean mktdisabled = false;
        public Boolean answersreceived = false;
    }
    public class System_Update
    {
        public Boolean force = false;
        public String url = "";
        public String message = "";
    }
    public class System_Config
    {
        /// <summary>
        /// Stays 0 if the XML omits it; the parser stores -1 for text that is not an integer.
        /// </summary>
        public int allowedCodes;
        public int guid = 0;
    }
}
