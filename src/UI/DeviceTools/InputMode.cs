/*
 * Enumerates four text input modes, including a numeric mode and a plain text mode.
 */
namespace LorsaNo.UI.DeviceTools
{
    public enum InputMode { Spell, T9, Numbers, Text };

}
