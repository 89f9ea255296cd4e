/*
 * Defines one data class per action kind read from widget XML. Each class implements IAction,
 * takes its title in the constructor and exposes public string fields that the parser fills. Every
 * field starts as an empty string, so a property missing from the XML reads as empty rather than
 * null. The title can still be null when the title attribute is absent. GetActionType returns the
 * runtime type, so callers can branch on the concrete class and cast to read the remaining fields.
 */
using System;

namespace LorsaNo.UI.XMLParser
{
    /// <summary>
    /// Phone call action; GetActionString returns the number.
    /// </summary>
    public class Basic_TEL : IAction
    {
        public String Num = "";
        public String Title = "";
        public Basic_TEL(String title)
        {
            this.Title = title;
        }
        public String GetTitle()
        {
            return this.Title;
        }
        public String GetActionString()
        {
            return this.Num;
        }
        public Type GetActionType()
        {
            return this.GetType();
        }
    }

    /// <summary>
    /// GetActionString returns only Num; the message body is read from Text after casting.
    /// </summary>
    public class Basic_SMS : IAction
    {
        public String Title = "";
        public String Num = "";
        public String Text = "";
        public Basic_SMS(String title)
        {
            this.Title = title;
        }
        public String GetTitle()
        {
            return this.Title;
        }
        public String GetActionString()
        {
            return this.Num;
        }
        public Type GetActionType()
        {
            return this.GetType();
        }
    }

    /// <summary>
    /// Web action whose action string is the Url field.
    /// </summary>
    public class Basic_WEB : IAction
    {
        public String Title = "";
        public String Url = "";
        public Basic_WEB(String title)
        {
            this.Title = title;
        }
        public String GetTitle()
        {
            return this.Title;
        }
        public String GetActionString()
        {
            return this.Url;
        }
        public Type GetActionType()
        {
            return this.GetType();
        }
    }

    /// <summary>
    /// Note action; the parser fills NoteStr from the property named message.
    /// </summary>
    public class Basic_Note : IAction
    {
        public String Title = "";
        public String NoteStr = "";
        public Basic_Note(String title)
        {
            this.Title = title;
        }
        public String GetTitle()
        {
            return this.Title;
        }
        public String GetActionString()
        {
            return this.NoteStr;
        }
        public Type GetActionType()
        {
            return this.GetType();
        }
    }
    /// <summary>
    /// Contact action; GetActionString returns Name, and the other contact details are reachable
    /// only through the fields.
    /// </summary>
    public class Basic_Contact : IAction
    {
        public String Title = "";
        public String Name = "";
        public String Tel = "";
        public String CellTel = "";
        public String Email1 = "";
        public String Email2 = "";
        public String Address = "";
        public String Company = "";
        public String Birthday = "";
        public Basic_Contact(String title)
        {
            this.Title = title;
        }
        public String GetTitle()
        {
            return this.Title;
        }
        public String GetActionString()
        {
            return this.Name;
        }
        public Type GetActionType()
        {
            return this.GetType();
        }
    }
    /// <summary>
    /// MMS action; the action string is the number, and Subject and Body are read separately.
    /// </summary>
    public class Basic_MMS : IAction
    {
        public String Title = "";
        public String Num = "";
        public String Subject = "";
        public String Body = "";
        public Basic_MMS(String title)
        {
            this.Title = title;
        }
        public String GetTitle()
        {
            return this.Title;
        }
        public String GetActionString()
        {
            return this.Num;
        }
        public Type GetActionType()
        {
            return this.GetType();
        }
    }
    /// <summary>
    /// E-mail action; the action string is the To address, not ToName.
    /// </summary>
    public class Basic_EMAIL : IAction
    {
        public String Title = "";
        public String To = "";
        public String ToName = "";
        public String Subject = "";
        public String Body = "";
        public Basic_EMAIL(String title)
        {
            this.Title = title;
        }
        public String GetTitle()
        {
            return this.Title;
        }
        public String GetActionString()
        {
            return this.To;
        }
        public Type GetActionType()
        {
            return this.GetType();
        }
    }

    /// <summary>
    /// Calendar action; the action string is Summary, and the date fields stay unparsed strings.
    /// </summary>
    public class Basic_Calendar : IAction
    {
        public String Title = "";
        public String Summary = "";
        public String StartDate = "";
        public String EndDate = "";
        public String Location = "";
        public String Attendee = "";
        public Basic_Calendar(String title)
        {
            this.Title = title;
        }
        public String GetTitle()
        {
            return this.Title;
        }
        public String GetActionString()
        {
            return this.Summary;
        }
        public Type GetActionType()
        {
            return this.GetType();
        }
    }

}
