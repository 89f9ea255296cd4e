/*
 * Declares the basic control contract for type, text, alignment and boldness. Also declares a
 * contract for active controls that toggles activity and exposes a list of active rectangles and
 * an action object.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using LorsaNo.Controls;
namespace LorsaNo {
    public interface IControl {//the most basic sell interface
        TControlType GetControlType();
        void SetText(String text);
        String GetText();
        void SetAlign(ContentAlignment align);
        ContentAlignment GetAlign();
        void SetBold(bool isBold);
        bool GetIsBold();
    }

    public interface ITActive {
        void SetActive(bool active);
        ArrayList GetActiveRects();
        object GetAction();
    }
}
