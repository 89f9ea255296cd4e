/*
 * Declares callbacks for a tab state change, a focus change by id, and a keypress by id.
 */
using System;
using System.Windows.Forms;

namespace LorsaNo.Controls
{
    public delegate void Delegate(TabsActive owner);

    public delegate void GotFocus(int id);

    public delegate void KeyFocus(int id, KeyEventArgs e);
}
