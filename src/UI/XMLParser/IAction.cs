/*
 * Common contract for parsed actions: a title, a primary string and the concrete type.
 */
using System;

namespace LorsaNo.UI.XMLParser
{
    public interface IAction
    {
        String GetTitle();
        String GetActionString();
        Type GetActionType();
    }
}
