/*
 * Declares a callback that receives decoded bytes and an integer code type.
 */
using LorsaNo.UI;

namespace LorsaNo.UI.CameraDriver
{
    public delegate void DecodedMedia(byte[] code, int codeType);
}
