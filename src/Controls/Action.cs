/*
 * Declares a callback type that takes one untyped object and returns nothing.
 */
namespace LorsaNo.Controls
{
    public delegate void Action(object act);
}
