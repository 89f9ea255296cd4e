/*
 * Shared enums for control kinds, screen kinds, vertical alignment, item types and line types. All
 * but the alignment enum end with an unknown or undefined member.
 */
namespace LorsaNo
{
    public enum TControlType
    {
        TText,
        TImage,
        TBreak,
        TUnknown
    }

    public enum TSType { 
        TSplash, TAbout, TUnknow        
    };

    public enum TValign { 
        TTop, TMid,TBottom        
    }

    public enum TItemType
    {
        TCHOICE, TNUMBER, TDATE, TTIME, TSLIDER, TTEXT, TUNDEFINED
    }

    public enum TLineType
    {
        TQEUSTION, TTYPE, TDATA, TUNDEFINED
    }
}
