/*
 * Declares HTTP callbacks for an error, a string response and a cancellation.
 */
namespace LorsaNo.UI.Network
{
    public delegate void HttpErrorDelegate();


    public delegate void ResponseDelegate(string response);

    public delegate void HttpCanceledDelegate();


}
