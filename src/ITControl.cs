using System;
using System.Drawing; //needed for Graphics type
using LorsaNo.Controls;
namespace LorsaNo {
    /// <summary>
    /// Drawable control laid out top to bottom; Draw returns where the next control goes.
    /// </summary>
    public interface ITControl {
        /*************************************************************************/
        /*******************************INTERFACES********************************/
        /*************************************************************************/
        /// <summary>
        /// Draws  object to graphics and returns the next place location of the object
        /// </summary>
        /// <param name="lpoint">object we will draw act=LeftTop, right locGore=Ycore</param>
        /// <param name="lastObjY">the last object Y location</param>
        /// <param name="width"></param>
        LocPoint Draw(LocPoint lpoint, int lastObjY, int sYOffset, Graphics g, int StartX);
        /// <summary>
        /// used by ITControl to set the screen width parameter before drawing
        /// </summary>
        /// <param name="width"></param>
        void SetScreenWidth(int width);
        /// <summary>Used by ITControl interface to get aligning parameter </summary>
        /// <returns>Align parameter</returns>
        ContentAlignment GetAlign();
        /// <summary>
        /// Used by ITControl interface to get font parameter
        /// </summary>
        /// <returns>Font parameter</returns>
        Font GetFont();
        /// <summary>
        /// The function checks if the object is visble on the screen
        /// </summary>
        /// <param name="yOffset">Screen offset = 0</param>
        /// <param name="width">Object width</param>
        /// <param name="height">Object hieght</param>
        bool IsControlVisible(int yOffset,int width,int height);
        /// <summary>
        /// Returns true if object is active click object
        /// </summary>
        bool IsActiveControl();
    }
}
