/*
 * Turns an XML document of action and system elements into two lists: IAction objects (plus plain
 * title strings from multi-action codesets), and system setting objects. Parse walks the document
 * once with a forward-only reader and carries state between nodes: the current action or system
 * object and the last property name. An opening element creates the object, each following text
 * node sets one field chosen by the property name, and the matching end element appends the object
 * to its list. The getters return empty lists until Parse runs, and afterwards they return the
 * lists the last call built.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections;
using System.IO;


namespace LorsaNo.UI.XMLParser
{
    public class WidgetParser
    {
        /// <summary>
        /// Tags we are using to identify the types of XML codes and its subtypes- at the start of xml parsing
        /// </summary>
        private const String ACTION = "action";
        private const String SYSTEM = "system";
        /// <summary>
        /// TYPE, NAME, TITLE, SINGLEACTION and GUID are attribute names, which GetAttribute matches
        /// with exact case, so an attribute spelled Type is not found.
        /// </summary>
        private const String TYPE = "type";
        private const String PROPERTY = "property";
        private const String NAME = "name";
        /// <summary>
        /// Tags we are using to identify the types of XML codes and its subtypes- at the start of xml parsing
        /// </summary>
        private const String INFO = "info";
        /// <summary>
        /// INFO, UPDATE, MKTDATA and CONFIG are system type values, compared after lowercasing.
        /// DISABLEMKT, ANSWERSRECEIVED and FORCE are property names, compared with exact case.
        /// </summary>
        private const String UPDATE = "update";
        private const String MKTDATA = "mktdata";
        private const String DISABLEMKT = "disablemktq";
        private const String ANSWERSRECEIVED = "answersreceived";
        private const String FORCE = "force";
        /// <summary>
        /// Tags we are using to identify the types of XML codes and its subtypes- at the start of xml parsing
        /// </summary>
        private const String WEB = "web";
        /// <summary>
        /// Action type values, compared after lowercasing the type attribute. TEL also serves as
        /// the contact property that holds a phone number.
        /// </summary>
        private const String SMS = "sms";
        private const String TEL = "tel";
        private const String CONTACT = "contact";
        private const String MMS = "mms";
        private const String EMAIL = "email";
        private const String CALENDAR = "calendar";
        private const String NOTE = "note";
        /// <summary>
        /// Tags we are using to identify the types of XML codes and its subtypes- at the start of xml parsing
        /// </summary>
        private const String TITLE = "title";
        /// <summary>
        /// Property names, matched case-sensitively against the name attribute of a property
        /// element. Some, such as SUBJECT and BODY, are shared by several action kinds.
        /// </summary>
        private const String NUM = "num";
        private const String TEXT = "text";
        private const String URL = "url";
        private const String CELLTEL = "celltel";
        private const String EMAIL1 = "email1";
        private const String EMAIL2 = "email2";
        private const String ADDRESS = "address";
        private const String COMPANY = "company";
        private const String BIRTHDAY = "birthday";
        private const String MESSAGE = "message";
        private const String SUBJECT = "subject";
        private const String BODY = "body";
        private const String TONAME = "toname";
        private const String TO = "to";
        private const String SUMMARY = "summary";
        private const String STARTDATE = "startdate";
        private const String ENDDATE = "enddate";
        private const String LOCATION = "location";
        private const String ATTENDEE = "attendee";

        /// <summary>
        /// CODESET is an element name, SINGLEACTION and GUID are attributes, and ALLOWEDCODES is a
        /// property of the config system element.
        /// </summary>
        private const String CODESET = "codeset";
        private const String SINGLEACTION = "singleaction";
        private const String ALLOWEDCODES = "allowedcodeencodings";
        private const String CONFIG = "config";
        private const String GUID = "guid";
        
        //list of basic objects
        private ArrayList actionList = new ArrayList();  //list of basic objects
        //list of system actions
        private ArrayList systemList = new ArrayList();  //list of system objects
        /// <summary>
        /// Nothing to set up: both lists come from their field initializers, so the getters return
        /// empty lists before the first Parse.
        /// </summary>
        public WidgetParser()
        {
        }
        /// <summary>
        /// Returns true on success. Any exception while reading, including one from a missing type
        /// attribute or malformed XML, makes it return false. The previous lists are replaced at
        /// the start of the call, so after a failure they hold only what was collected before the
        /// error. With fromUrl true, inputXml is still encoded but never read, because the reader
        /// loads a fixed address instead.
        /// </summary>
        public Boolean Parse(String inputXml, Boolean fromUrl)
        {
            try
            {
                /**
                 * Parse URL if we got URL equal true, else get xml string  
                 */
                UTF8Encoding utf8Encoding = new UTF8Encoding();
                // The text is encoded to UTF-8 bytes and wrapped in a memory stream, because a
                // string passed straight to XmlTextReader would be taken as an address.
                byte[] bytes = utf8Encoding.GetBytes(inputXml);
                MemoryStream xmlStream = new MemoryStream(bytes);


                XmlTextReader xr = null;
                if (fromUrl)
                {

                    xr = new XmlTextReader("http://feeds.example/widget/widget.xml");
                }
                else
                {
                    xr = new XmlTextReader(xmlStream);      // actually this is used! not url!               
                }
                // The DOCTYPE declaration is skipped rather than processed.
                xr.DtdProcessing = DtdProcessing.Ignore;
                String actiontype = "";
                String systemType = "";
                String actiontitle = "";
                // These flags and objects persist across loop iterations. They mark whether the
                // reader is inside an action or system element and which object the text nodes
                // should fill.
                Boolean action = false;
                Boolean system = false;
                Object curType = null;
                Object curSystem = null;

                // element holds the name attribute of the last property element and keeps it until
                // the next one. Any later text node, even one outside that property, is therefore
                // assigned to the same field.
                String element = "";
                /**
                 * Leave actionlist and actionsysem empty
                 */
                actionList = new ArrayList();
                // Fresh lists for each call; lists handed out by an earlier getter call keep the
                // old results.
                systemList = new ArrayList();

                while (xr.Read())
                {
                    // Returns the reader to the node itself after any attribute access; for the
                    // element and text nodes read here the position does not change.
                    xr.MoveToElement();
                    /**
                     * If elemet is single-action, add it to the action list! No other info needed
                     */
                    if (xr.NodeType == XmlNodeType.Element)
                    {
                        // Only a codeset whose singleaction attribute is false adds its title, as
                        // a plain string, to actionList, so callers see strings mixed with IAction
                        // objects. The comparison ignores case, so False also matches. A codeset
                        // without singleaction yields null here, the ToLower call throws, and
                        // Parse returns false.
                        if (xr.Name.ToLower() == CODESET && xr.GetAttribute(SINGLEACTION).ToLower() == "false")
                        {
                            string title = xr.GetAttribute(TITLE);
                            actionList.Add(title);
                        }
                        // Element names, end tags and types are matched without regard to case,
                        // but property names below are matched case-sensitively.
                        if (xr.Name.ToLower() == ACTION)
                        {
                            // A missing title leaves actiontitle null, and the new object's Title
                            // is null too.
                            actiontitle = xr.GetAttribute(TITLE);
                            action = true;
                            // A missing type attribute throws here and Parse returns false.
                            // Otherwise actiontype is stored lowercased, which lets the text
                            // branches below compare it directly with the constants.
                            actiontype = xr.GetAttribute(TYPE).ToLower();
                            /**
                             * Check what is the type of the action
                             */
                            if (actiontype.ToLower() == TEL)
                            {
                                // For a type matching none of these, no object is created and
                                // curType keeps its earlier value, which is null before the first
                                // action.
                                curType = new Basic_TEL(actiontitle);
                            }
                            if (actiontype.ToLower() == SMS)
                            {
                                curType = new Basic_SMS(actiontitle);
                            }
                            if (actiontype.ToLower() == WEB)
                            {
                                curType = new Basic_WEB(actiontitle);
                            }
                            if (actiontype.ToLower() == CONTACT)
                            {
                                curType = new Basic_Contact(actiontitle);
                            }
                            if (actiontype.ToLower() == MMS)
                            {
                                curType = new Basic_MMS(actiontitle);
                            }
                            if (actiontype.ToLower() == EMAIL)
                            {
                                curType = new Basic_EMAIL(actiontitle);
                            }
                            if (actiontype.ToLower() == CALENDAR)
                            {
                                curType = new Basic_Calendar(actiontitle);
                            }
                            if (actiontype.ToLower() == NOTE)
                            {
                                curType = new Basic_Note(actiontitle);
                            }
                        }
                        /**
                         * We found a system type element! 
                         */
                        if (xr.Name.ToLower() == SYSTEM)
                        {
                            // As with actions, the type attribute is required and is lowercased.
                            // An unknown type leaves curSystem holding its earlier value.
                            system = true;
                            systemType = xr.GetAttribute(TYPE).ToLower();
                            if (systemType.ToLower() == INFO)
                            {
                                curSystem = new System_Message();
                            }
                            if (systemType.ToLower() == UPDATE)
                            {
                                curSystem = new System_Update();
                            }
                            if (systemType.ToLower() == MKTDATA)
                            {
                                curSystem = new System_MKTQ();
                            }
                            if (systemType.ToLower() == CONFIG)
                            {
                                curSystem = new System_Config();
                                // guid comes from an attribute, unlike the other config values. A
                                // missing or non-integer value makes int.Parse throw, and the
                                // empty catch leaves guid at 0: guid="42" gives 42, guid="x" gives
                                // 0.
                                String guid = xr.GetAttribute(GUID);
                                try
                                {
                                    ((System_Config)curSystem).guid = int.Parse(guid);
                                }
                                catch (Exception)
                                {
                                }
                            }

                        }
                        // The element name itself must be a lowercase property here; its name
                        // attribute selects the field that the following text fills.
                        if (xr.Name == PROPERTY)
                        {
                            element = xr.GetAttribute(NAME);
                        }
                    }
                    /**
                     * If element is illigal ignore it!
                     * else check the data
                     */
                    if (xr.NodeType == XmlNodeType.Text)
                    {
                        // Only Text nodes carry values. CDATA sections and whitespace are separate
                        // node types and are skipped, so a value wrapped in CDATA leaves its field
                        // empty.
                        if (action)
                        {
                            ////Check the type and add the andtitionals info to this type (according to content type)
                            if (actiontype == TEL && element == NUM)
                            {
                                ((Basic_TEL)curType).Num = xr.Value;
                            }
                            // Each cast relies on curType having been created for the same
                            // actiontype at the opening element.
                            if (actiontype == SMS)
                            {
                                if (element == NUM)
                                {
                                    ((Basic_SMS)curType).Num = xr.Value;
                                }

                                if (element == TEXT)
                                {
                                    ((Basic_SMS)curType).Text = xr.Value;
                                }
                            }
                            if (actiontype == WEB)
                            {
                                if (element == URL)
                                {
                                    ((Basic_WEB)curType).Url = xr.Value;
                                }
                            }
                            // Contact fields come from properties named name, tel, celltel and so
                            // on; name and tel reuse the tag constants.
                            if (actiontype == CONTACT)
                            {
                                if (element == NAME)
                                {
                                    ((Basic_Contact)curType).Name = xr.Value;
                                }
                                if (element == TEL)
                                {
                                    ((Basic_Contact)curType).Tel = xr.Value;
                                }
                                if (element == CELLTEL)
                                {
                                    ((Basic_Contact)curType).CellTel = xr.Value;
                                }
                                if (element == EMAIL1)
                                {
                                    ((Basic_Contact)curType).Email1 = xr.Value;
                                }
                                if (element == EMAIL2)
                                {
                                    ((Basic_Contact)curType).Email2 = xr.Value;
                                }
                                if (element == ADDRESS)
                                {
                                    ((Basic_Contact)curType).Address = xr.Value;
                                }
                                if (element == COMPANY)
                                {
                                    ((Basic_Contact)curType).Company = xr.Value;
                                }
                                if (element == BIRTHDAY)
                                {
                                    ((Basic_Contact)curType).Birthday = xr.Value;
                                }
                            }
                            if (actiontype == MMS)
                            {
                                if (element == NUM)
                                {
                                    ((Basic_MMS)curType).Num = xr.Value;
                                }
                                if (element == SUBJECT)
                                {
                                    ((Basic_MMS)curType).Subject = xr.Value;
                                }
                                if (element == BODY)
                                {
                                    ((Basic_MMS)curType).Body = xr.Value;
                                }
                            }
                            if (actiontype == EMAIL)
                            {
                                if (element == TONAME)
                                {
                                    ((Basic_EMAIL)curType).ToName = xr.Value;
                                }
                                if (element == TO)
                                {
                                    ((Basic_EMAIL)curType).To = xr.Value;
                                }
                                if (element == SUBJECT)
                                {
                                    ((Basic_EMAIL)curType).Subject = xr.Value;
                                }
                                if (element == BODY)
                                {
                                    ((Basic_EMAIL)curType).Body = xr.Value;
                                }
                            }
                            if (actiontype == CALENDAR)
                            {
                                if (element == SUMMARY)
                                {
                                    ((Basic_Calendar)curType).Summary = xr.Value;
                                }
                                if (element == STARTDATE)
                                {
                                    ((Basic_Calendar)curType).StartDate = xr.Value;
                                }
                                if (element == ENDDATE)
                                {
                                    ((Basic_Calendar)curType).EndDate = xr.Value;
                                }
                                if (element == LOCATION)
                                {
                                    ((Basic_Calendar)curType).Location = xr.Value;
                                }
                                if (element == ATTENDEE)
                                {
                                    ((Basic_Calendar)curType).Attendee = xr.Value;
                                }
                            }
                            // A note's text comes from the property named message, not text.
                            if (actiontype == NOTE)
                            {
                                if (element == MESSAGE)
                                {
                                    ((Basic_Note)curType).NoteStr = xr.Value;
                                }
                            }
                        }
                    }

                    // This check is separate from the action branch. If a system element sits
                    // inside an action, or the reverse, one text node fills both current objects.
                    if (xr.NodeType == XmlNodeType.Text)
                    {
                        if (system)
                        {
                            if (systemType == INFO)
                            {
                                if (element == TEXT)
                                {
                                    ((System_Message)curSystem).info = xr.Value;
                                }
                            }
                            if (systemType == MKTDATA)
                            {
                                // answersreceived becomes true whenever that property has any
                                // text, whatever it says; even a value of false sets it.
                                if (element == ANSWERSRECEIVED)
                                {
                                    ((System_MKTQ)curSystem).answersreceived = true;
                                }
                                else
                                    if (element == DISABLEMKT)
                                    {
                                        // Boolean.Parse accepts true or false in any case, with
                                        // surrounding spaces. Anything else throws, and the flag
                                        // is stored as false: True gives true, yes gives false.
                                        Boolean isDisabled = false;
                                        try
                                        {
                                            isDisabled = Boolean.Parse(xr.Value);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                        ((System_MKTQ)curSystem).mktdisabled = isDisabled;
                                    }
                            }
                            if (systemType == CONFIG)
                            {
                                if (element == ALLOWEDCODES)
                                {
                                    // -1 marks text that is not an integer: 12 gives 12, abc gives
                                    // -1. With no such property, the field keeps its default of 0.
                                    int codes = -1;
                                    try
                                    {
                                        codes = int.Parse(xr.Value);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    ((System_Config)curSystem).allowedCodes = codes;
                                }
                            }
                            if (systemType == UPDATE)
                            {
                                // Like answersreceived, force is set by the mere presence of text,
                                // so a force property holding false still sets it to true.
                                if (element == FORCE)
                                {
                                    ((System_Update)curSystem).force = true;
                                }
                                if (element == URL)
                                {
                                    ((System_Update)curSystem).url = xr.Value;
                                }
                                if (element == MESSAGE)
                                {
                                    ((System_Update)curSystem).message = xr.Value;
                                }
                            }
                        }
                    }

                    // A self-closing action or system element produces no EndElement node. Its
                    // object is therefore never added, and its flag stays set for the nodes that
                    // follow.
                    if (xr.NodeType == XmlNodeType.EndElement)
                    {
                        /**
                         * When end of element, add the element to the list, and initiate the variables (false)
                         */
                        if (xr.Name.ToLower() == ACTION)
                        {
                            // Clearing the flag and the type ends field assignment for this
                            // object. curType itself is not cleared and still refers to it.
                            actionList.Add(curType);
                            action = false;
                            actiontype = "";
                        }
                        if (xr.Name.ToLower() == SYSTEM)
                        {
                            // Setting system to false is what stops further text from filling
                            // curSystem.
                            systemList.Add(curSystem);
                            system = false;
                            actiontype = "";
                        }
                    }
                }

                // Reached only when the whole document was read without an exception.
                xr.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the live list built by the last Parse, not a copy; it may hold both title
        /// strings and IAction objects.
        /// </summary>
        public ArrayList getActionList()
        {
            return actionList;
        }
        /// <summary>
        /// Also returns the live list, not a copy; its entries are objects of the System_ classes.
        /// </summary>
        public ArrayList getSystemList()
        {
            return systemList;
        }
    }
}
