/*
 * Enumerates left and right tab activity and click states, plus four corner positions or
 * undefined.
 */
using System.Net.NetworkInformation;

namespace LorsaNo.Controls
{
    public enum TabsActive { LeftActive, RightActive, LeftTabClick, RightTabClick, LeftPoinerClick, RightPointerClick }

    public enum TagetPos { LeftTop, RightTop, LeftBottom, RightBottom, Undefined }

}
