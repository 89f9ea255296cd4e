/*
 * Holds the user-facing strings as static fields of one struct, so every screen reads its labels,
 * prompts and messages from a single place. The fields are static but neither const nor readonly,
 * so any code can assign a new text at runtime, and every later reader sees the new value. The
 * struct declares no instance fields, so a TXT value carries no data and the texts are reached
 * only through the type name.
 */
namespace LorsaNo
{

    /// <summary>
    /// Members are read as TXT.NAME. Creating an instance gains nothing, since every field is
    /// static.
    /// </summary>
    public struct TXT
    {
        /// <summary>
        /// HISTORY, HISTORY_SCREEN and HISTRY_TAB hold the same text but are separate fields, so
        /// assigning one leaves the other two unchanged.
        /// </summary>
        public static string HISTORY = "History";
        public static string INVITE_FRIEND = "Invite Friend";
        public static string UPDATE = "Update";
        public static string HELP = "Help";
        public static string ABOUT = "About";
        public static string EXIT = "Exit";
        public static string SERVER_ADDRESS = "Server address";
        public static string OPENT_LINK = "Open link";
        public static string OK = "OK";
        public static string CANCEL = "Cancel";
        public static string SELECT = "Select";
        public static string YES = "Yes";
        public static string NO = "No";
        public static string ENTER_NEW_STRING = "Enter new string:";
        public static string SEND_SMS = "Send SMS";
        public static string DIAL_QM = "Dial?";
        public static string NEW_CONTACT_ADDED = "New contact added";
        public static string NEW_CALENDAR_ITEM = "New calendar item";
        public static string VIEW = "View";
        public static string EDIT_DATA = "Edit data";
        public static string EXECUTE = "Execute";
        public static string DELETE = "Delete";
        public static string DELETE_ALL = "Delete all";
        public static string DELETE_ALL_QM = "Delete all?";
        public static string EDIT_NAME = "Edit name";
        public static string MENU_FORM = "Menu";
        public static string DATA_FORM = "Data";
        /// <summary>
        /// Captions for personal data entries, from first name down to account number.
        /// </summary>
        public static string FNAME = "First Name";
        public static string LNAME = "Last Name";
        public static string ADDR = "Address";
        public static string TEL = "Tel";
        public static string EMAIL = "Email";
        public static string SEX = "Sex";
        public static string COUNTRY = "Country";
        public static string HOBBIES = "Hobbies";
        public static string ACCNUM = "Account Number";
        public static string CONTACTING_SERVER = "Contacting server...";
        public static string LAUNCHING_APPLICATION = "Launching application...";
        /*** exceptions ***/
        public static string DO_YOU_WANT_ASSIGN_NAME = "Do you want to assign a name to this item to help you identify it easily in your action history?";
        /// <summary>
        /// The block from here to the end mixes error texts with screen titles, menu labels and
        /// prompts.
        /// </summary>
        public static string CAMERA_IN_USE = "Camera is in use";
        public static string NO_UPDATES = "There are no updates available";
        public static string WRONG_DATE = "The barcode you have scanned is expired. Please check your date and time settings";
        public static string CONNECTION_ERR_WRONG_RESPONSE = "Connection error, wrong response";
        public static string CONNECTIONS_ERR_CHECK_SETTINGS = "Connection error, please check the network setting";
        public static string BARCODE_NOT_SUPPORTED = "The code you scanned is not a valid ScanLife barcode. Please try another one";
        public static string APPSETTINGS_NOT_FOUND = "Settings file is unavailable, please reinstall the application";
        public static string UNKNOWN_ERROR = "Unknown exception";
        public static string PROVIDER_ID = "Provider ID";
        public static string CONFIRM_EXIT = "Are you sure you want to exit?";
        public static string ABOUT_SCREEN = "About Screen";
        public static string OPTIONS = "Options";
        public static string HELP_SCREEN = "Help Screen";
        public static string HISTORY_SCREEN = "History";
        public static string PROVIDERID_INVALID = "Provider id invalid";
        public static string DELETE_ITEM_QM = "Delete item?";
        public static string NO_ITEMS = "There are no items";
        public static string EMPTY_HISTORY = "Empty History?";
        public static string MAKE_FAVORITE = "Make Favorite";
        public static string AUDIO = "Audio";
        /// <summary>
        /// AUDIOON and AUDIOOFF already hold the text of AUDIO followed by a state, so each is a
        /// complete label on its own.
        /// </summary>
        public static string AUDIOON = "Audio: ON";
        public static string AUDIOOFF = "Audio: OFF";
        public static string LAUNCHSCREENS = "Launch Settings";
        public static string LAUNCHSCREENS1ST = "Launch SmartPhone Settings Panel?";
        public static string SUPPORTED_CODES = "Supported Codes";
        public static string NEXT = "Next";
        public static string BACK = "Back";
        public static string INTRODUCTION = "Introduction";
        public static string FAVORITES = "Favorites";
        public static string HISTRY_TAB = "History";
        public static string SCANNER = "Scanner";
        public static string ENTERCODE = "Enter Code";
        /// <summary>
        /// VERSION holds only a one-letter prefix, so any version number has to be appended by the
        /// caller.
        /// </summary>
        public static string VERSION = "V";
        public static string NOCLICK = "No Action";
        public static string AGREE = "Agree";
        /// <summary>
        /// BEFORE_ACCESSING ends mid-sentence with no period, so it reads as complete only when
        /// another text follows it.
        /// </summary>
        public static string BEFORE_ACCESSING = "Before accessing ScanLife, please agree to the terms of the";
        public static string CANNOT_LOAD_MKTQ = "Cannot load marketing questionnaire";
        public static string DISAGREE = "Disagree";
        public static string LICENSE_AGREEMENT = "License Agreement";
        /// <summary>
        /// OF, PLEASE_ANSWER and QUESTION are fragments rather than sentences, so a caller has to
        /// join them with numbers or other texts to form a message.
        /// </summary>
        public static string OF = "of";
        public static string PLEASE_ACCEPT = "Please accept";
        public static string PLEASE_ANSWER = "Please answer";
        public static string QUESTION = "question";
        public static string SCANLIFE_EULA = "ScanLifeMobile End User Licensing Agreement";
        public static string SKIP_QUESTION = "Skip question?";
        public static string STANDART_USAGE = "Standard Usage Agreement";
        public static string START = "Start";

    }
}
