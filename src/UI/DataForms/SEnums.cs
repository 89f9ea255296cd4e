/*
 * Enumerates action kinds such as dial, SMS and web, and the menu modes.
 */
namespace LorsaNo.UI.DataForms
{
    public enum TActionType { TDIAL, TSMS, TWEB, TACTIONCANCEL, TUNKNOWN };

    public enum TMenuMode {TPersonalMenu,TOptionMenuWeb,TOptionMenuSMS,TData };
}
