/*
 * Declares a cancel callback, the application states from start through connection, menu, forms,
 * camera and external launches to error, and a result enum.
 */
namespace LorsaNo.UI
{
    public delegate void Cancel();

    public enum TAppState
    {
        TStart,
        TConnToServer,
        TConnected,
        TMenu,
        TDataForm,        
        TCameraOn,
        TCameraOff,
        TLaunchingExternal,
        TLaunchingExternalSep,
        THTTPCanceled,
        TError
    }

    
    public enum TXFactor
    {
        TSkip,
        TYFound,
        TNoxFactor,        
        TXFError,
        TUnknown
    }

}
