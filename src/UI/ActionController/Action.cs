/*
 * SysAction turns parsed content into device actions through the Windows Mobile APIs: dialing a
 * number, opening SMS, email and MMS compose forms, starting the browser through a native
 * CreateProcess, creating contacts and appointments, and writing a Favorites shortcut file.
 * Messages are never sent directly: each send method only fills in a compose form for the user.
 * SaveContact(Basic_Contact) hands its contact to a worker thread through the aCont field, which
 * ContactThread reads once the thread runs. Failures are handled per method: some show a message
 * box, some return false and some are caught with no feedback at all.
 */
using System;
using System.Text;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using Microsoft.WindowsMobile.Telephony;
using Microsoft.WindowsMobile.PocketOutlook;
using LorsaNo.UI.XMLParser;
using LorsaNo.UI.Parser;

// this class is used to store information about processes when they are created
using System.Runtime.InteropServices;
namespace LorsaNo.UI.ActionController
{
    /// <summary>
    /// Sequential layout makes the four fields follow the order in which the native call writes
    /// them: process handle, thread handle, process id, thread id.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class ProcessInfo
    {
        public int Process;
        public int Thread;
        public int ProcessID;
        public int ThreadID;
    }

    public class SysAction
    {        
        /// <summary>
        /// Set by SaveContact just before it starts the worker thread; ContactThread and
        /// AnotherContactThread read the contact from here, not from a parameter.
        /// </summary>
        private Basic_Contact aCont;
        private bool edit;

        /// <summary>
        /// Used by LaunchBrowser, which passes zero for every pointer and flag argument and a
        /// 128-byte buffer in the bArray slot; the ProcessInfo object receives the new process's
        /// handles and ids.
        /// </summary>
        [DllImport("coredll.dll")]

        private static extern int CreateProcess(string strImageName,
        string strCmdLine,
        IntPtr pProcessAttributes,
        IntPtr pThreadAttributes,
        int bInheritsHandle,
        int wCreationFlags,
        IntPtr pEnvironment,
        IntPtr pCurrentDir,
        byte[] bArray,
        ProcessInfo oProc);

        /// <summary>
        /// The second argument to Phone.Talk asks the user to confirm before dialing, so this only
        /// starts the call prompt.
        /// </summary>
        public void MakeCall(string number)
        {
            Phone p = new Phone();
            p.Talk(number, true);
        }

        /// <summary>
        /// Returns true once the compose form has been shown, not once a message has been sent; an
        /// SmsException shows its own text, and any other exception is shown with an "Unknown
        /// exception:" prefix, both returning false.
        /// </summary>
        public bool SendSMS(string number, String message)
        {
            try {
                SmsMessage m = new SmsMessage(number, message);
                // Fixed 200 ms pauses on the calling thread, one before and one after the form,
                // add 400 ms to every call.
                System.Threading.Thread.Sleep(200);
                MessagingApplication.DisplayComposeForm(m);
                System.Threading.Thread.Sleep(200);
                return true; 
            }
            catch (Microsoft.WindowsMobile.PocketOutlook.SmsException ex)
            { 
                MessageBox.Show(ex.Message);
                return false;
            }
            catch (Exception ex1)
            {
                MessageBox.Show("Unknown exception:" + ex1.Message); 
                return false;
            }
        }

        /// <summary>
        /// Unpacks the Basic_EMAIL fields and then takes the same path as the four-string overload
        /// below; any exception, including a failure to get the first account, ends the method with
        /// no form and no message.
        /// </summary>
        public void SendEmail(Basic_EMAIL email)
        {
            String toName = email.ToName;
            String address = email.To;
            String subject = email.Subject;
            string body = email.Body;

            try
            {
                OutlookSession os = new OutlookSession();

                System.Threading.Thread.Sleep(400);

                //We'll go use the default email account
                EmailAccount emailAccount = os.EmailAccounts[0];

                // Create an email message
                EmailMessage email1 = new EmailMessage();
                // Create a recipient and add it to the email message
                Recipient recipient = new Recipient(toName, address);
                email1.To.Add(recipient);
               
                email1.Subject = subject;
                email1.BodyText = body;
                System.Threading.Thread.Sleep(200);
                MessagingApplication.DisplayComposeForm(emailAccount, email1);
                System.Threading.Thread.Sleep(200);
                os.Dispose();
            }
            catch (Exception)
            {
            }

        }
		
		 /// <summary>
		 /// Same steps as the Basic_EMAIL overload: open a session, take account 0, build a
		 /// one-recipient message and show the compose form; exceptions are swallowed.
		 /// </summary>
		 public void SendEmail(String toName, String toAddress, String subject, String messageBody)
        {
            try
            {
                OutlookSession os = new OutlookSession();

				System.Threading.Thread.Sleep(400);

                //We'll go use the default email account
                EmailAccount emailAccount = os.EmailAccounts[0];

                // Create an email message
                EmailMessage email = new EmailMessage();
                // Create a recipient and add it to the email message
                Recipient recipient = new Recipient(toName, toAddress);
                email.To.Add(recipient);
                email.Subject = subject;
                email.BodyText = messageBody;

                System.Threading.Thread.Sleep(200);
                MessagingApplication.DisplayComposeForm(emailAccount, email);
                System.Threading.Thread.Sleep(200);
                os.Dispose();
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Passes "MMS" as the account name so the compose form opens for that transport; failures
        /// are shown in a message box.
        /// </summary>
        public void SendMMS(Basic_MMS mms)
        {
            try
            {
                MessagingApplication.DisplayComposeForm("MMS", mms.Num, mms.Subject, mms.Body);
            }
            catch (Exception ex)
            {
                MessageBox.Show("exception:" + ex.Message);
            }
        }
		
		 /// <summary>
		 /// Same call as the Basic_MMS overload, but any exception is ignored with no feedback.
		 /// </summary>
		 public void SendMMS(String toAddress, String subject, String messageBody)
        {
            try
            {                 
                 MessagingApplication.DisplayComposeForm("MMS", toAddress, subject, messageBody);               
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The normalized URL becomes the command line of a new iexplore.exe process; neither the
        /// native return value nor the filled ProcessInfo is read afterward.
        /// </summary>
        public void LaunchBrowser(String url)
        {
            url = checkURL(url);
            ProcessInfo procInfo = new ProcessInfo();
            CreateProcess("iexplore.exe", url,
            IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, new byte[128], procInfo);
        }

        string checkURL(String url)
        {

            if (url.StartsWith("http://"))
            {
                String tmp1 = url.Substring(7);

                if (!tmp1.StartsWith("http://")) return url;
                else return checkURL(tmp1); // doubled prefix: strip one and check again.
            }
            else
            {
                return url.StartsWith("https://") ? url : "http://" + url; // This will be a corrected version if not already in the right format.
            }
        }
                      
        /// <summary>
        /// Runs on the thread started by SaveContact: it adds a new item to the Outlook contact
        /// store, copies the aCont fields, saves with Update and then shows the contact.
        /// </summary>
        void ContactThread()
        {
            OutlookSession os = new OutlookSession();
            Contact newContact = os.Contacts.Items.AddNew();
            // load contact from stateobject
            newContact.MobileTelephoneNumber = this.aCont.CellTel;
            newContact.BusinessTelephoneNumber = this.aCont.Tel;
            newContact.Email1Address = this.aCont.Email1;
            newContact.Email2Address = this.aCont.Email2;
            newContact.BusinessAddressStreet = this.aCont.Address;
            newContact.CompanyName = this.aCont.Company;
            newContact.FirstName = this.aCont.Name;
            newContact.JobTitle = this.aCont.Title;
            try 
            {
                // Birthday is read as yyyyMMdd from its first eight characters, e.g. "19840517"
                // gives 1984-05-17; a short or null string, non-digits or an impossible date throw
                // and leave the birthday unset.
                DateTime bday = new DateTime(Int32.Parse(this.aCont.Birthday.Substring(0, 4)), Int32.Parse(this.aCont.Birthday.Substring(4, 2)), Int32.Parse(this.aCont.Birthday.Substring(6, 2)));
                newContact.Birthday = bday;
            }
            catch (Exception) { }

            newContact.Update();
            newContact.ShowDialog();
            os.Dispose();
        }

        /// <summary>
        /// Stores both arguments in fields and returns at once, so the contact dialog never blocks
        /// the caller.
        /// </summary>
        public void SaveContact(Basic_Contact aCont, bool edit)
        {
            this.aCont = aCont;
            this.edit = edit;        
            ThreadStart tsContact = new ThreadStart(ContactThread);
            Thread tContact = new Thread(tsContact);
            tContact.Start();							
        }
		
		 /// <summary>
		 /// Same field mapping as ContactThread, but the contact is built with new Contact()
		 /// outside any session and Update is never called, so it is only shown.
		 /// </summary>
		 void AnotherContactThread()
        {            
            Contact newContact = new Contact();
            // load contact from stateobject
            newContact.MobileTelephoneNumber = this.aCont.CellTel;
            newContact.BusinessTelephoneNumber = this.aCont.Tel;
            newContact.Email1Address = this.aCont.Email1;
            newContact.Email2Address = this.aCont.Email2;
            newContact.BusinessAddressStreet = this.aCont.Address;
            newContact.CompanyName = this.aCont.Company;
            newContact.FirstName = this.aCont.Name;
            newContact.JobTitle = this.aCont.Title;
            try
            {
                DateTime bday = new DateTime(Int32.Parse(this.aCont.Birthday.Substring(0, 4)), Int32.Parse(this.aCont.Birthday.Substring(4, 2)), Int32.Parse(this.aCont.Birthday.Substring(6, 2)));
                newContact.Birthday = bday;
            }
            catch (Exception) { }

            
                newContact.ShowDialog();
        }

        /// <summary>
        /// Runs on the caller's thread: each vCard byte array is decoded with CVAR.enc. im_fn goes
        /// to Title rather than FirstName, and the contact is only shown, not saved with Update.
        /// </summary>
        public void SaveContact(IMODE_VCARD vCard, bool edit)
        {
            Contact newContact = new Contact();
            newContact.Title = (CVAR.enc.GetString(vCard.im_fn, 0, vCard.im_fn.Length));
            newContact.MobileTelephoneNumber = (CVAR.enc.GetString(vCard.im_tellcell, 0, vCard.im_tellcell.Length));
            newContact.BusinessTelephoneNumber = (CVAR.enc.GetString(vCard.im_tell, 0, vCard.im_tell.Length));
            newContact.Email1Address = (CVAR.enc.GetString(vCard.im_email1, 0, vCard.im_email1.Length));
            newContact.Email2Address = (CVAR.enc.GetString(vCard.im_email2, 0, vCard.im_email2.Length));
            newContact.BusinessAddressStreet = (CVAR.enc.GetString(vCard.im_adr, 0, vCard.im_adr.Length));
            newContact.CompanyName = (CVAR.enc.GetString(vCard.im_org, 0, vCard.im_org.Length));
            try
            {
                // Birthday bytes are read as yyyyMMdd at offsets 0, 4 and 6; any decode or parse
                // failure leaves it unset.
                DateTime bday = new DateTime(Int32.Parse(CVAR.enc.GetString(vCard.im_bday, 0, 4)),
                                             Int32.Parse(CVAR.enc.GetString(vCard.im_bday, 4, 2)),
                                             Int32.Parse(CVAR.enc.GetString(vCard.im_bday, 6, 2)));
                newContact.Birthday = bday;
            }
            catch (Exception) { }

                newContact.ShowDialog();
        }

        /// <summary>
        /// Dates are expected as yyMMddHHmm with the year taken as 2000 plus yy, e.g. "0903151430"
        /// gives 2009-03-15 14:30:00; a parse failure in either date shows TXT.WRONG_DATE and
        /// returns before anything is added.
        /// </summary>
        public void Calendar(Basic_Calendar cal)
        {
            String where = cal.Location;
            String what = cal.Summary;
            String start = cal.StartDate;
            String end = cal.EndDate;

            Appointment apt = new Appointment();
            apt.Subject = what;
            apt.Location = where;
            DateTime st, ed;
            try
            {
                st = new DateTime(2000 + Int32.Parse(cal.StartDate.Substring(0, 2)), Int32.Parse(cal.StartDate.Substring(2, 2)), Int32.Parse(cal.StartDate.Substring(4, 2)), Int32.Parse(cal.StartDate.Substring(6, 2)), Int32.Parse(cal.StartDate.Substring(8, 2)), 0);
                ed = new DateTime(2000 + Int32.Parse(cal.EndDate.Substring(0, 2)), Int32.Parse(cal.EndDate.Substring(2, 2)), Int32.Parse(cal.EndDate.Substring(4, 2)), Int32.Parse(cal.EndDate.Substring(6, 2)), Int32.Parse(cal.EndDate.Substring(8, 2)), 0);
            }
            catch (Exception)
            {
                MessageBox.Show(TXT.WRONG_DATE);
                return;
            }

            // Start and end are stored as parsed; nothing checks that the end comes after the
            // start.
            apt.Start = st;
            apt.End = ed;
            OutlookSession os = new OutlookSession();
            AppointmentCollection appts = os.Appointments.Items;
            appts.Add(apt);
            MessageBox.Show(TXT.NEW_CALENDAR_ITEM);
            os.Dispose();
        }
		
		
		 /// <summary>
		 /// Same flow as the Basic_Calendar overload, but both dates are decoded with CVAR.enc from
		 /// the first ten bytes of im_dtstart and im_dtend.
		 /// </summary>
		 public void Calendar(IMODE_CALENDAR cal)
        {
            String where = (CVAR.enc.GetString(cal.im_location, 0, cal.im_location.Length));
            String what = (CVAR.enc.GetString(cal.im_summary, 0, cal.im_summary.Length));
            String start = (CVAR.enc.GetString(cal.im_dtstart, 0, cal.im_dtstart.Length));
            Appointment apt = new Appointment();
            apt.Subject = what;
            apt.Location = where;
            DateTime st, ed;
            try
            {
                st = new DateTime(2000 + Int32.Parse(CVAR.enc.GetString(cal.im_dtstart, 0, 2)),
                                  Int32.Parse(CVAR.enc.GetString(cal.im_dtstart, 2, 2)),
                                  Int32.Parse(CVAR.enc.GetString(cal.im_dtstart, 4, 2)),
                                  Int32.Parse(CVAR.enc.GetString(cal.im_dtstart, 6, 2)),
                                  Int32.Parse(CVAR.enc.GetString(cal.im_dtstart, 8, 2)), 0);
                ed = new DateTime(2000 + Int32.Parse(CVAR.enc.GetString(cal.im_dtend, 0, 2)),
                                  Int32.Parse(CVAR.enc.GetString(cal.im_dtend, 2, 2)),
                                  Int32.Parse(CVAR.enc.GetString(cal.im_dtend, 4, 2)),
                                  Int32.Parse(CVAR.enc.GetString(cal.im_dtend, 6, 2)),
                                  Int32.Parse(CVAR.enc.GetString(cal.im_dtend, 8, 2)), 0);
            }
            catch (Exception)
            {
                MessageBox.Show(TXT.WRONG_DATE);
                return;
            }

            apt.Start = st;
            apt.End = ed;
            OutlookSession os = new OutlookSession();
            AppointmentCollection appts = os.Appointments.Items;
            appts.Add(apt);
            MessageBox.Show(TXT.NEW_CALENDAR_ITEM);
            os.Dispose();
        }
		
        public void SaveUrl(String url)
        {   
            string filename;
            string s = url;
            int pos = url.IndexOf("://");
            
            if (pos >= 0)
            {//correct url: http://xxxx
                s = url.Substring(pos + 3);          
            }// else url: xxxx
            
            int slashpos = s.IndexOf('/');
            // Cutting happens only when a slash follows at least one character; a leading slash
            // stays and is turned into "_" by the replacements below.
            if (slashpos > 0)
            {
                s = s.Substring(0, slashpos);
            }
            else
            {
                // Strips NUL padding only when no slash was found, as when the URL comes from a
                // fixed-size buffer.
                s = s.Trim('\0');
            }

            
            s = s.Replace("*", "_"); s = s.Replace("\\", "_"); s = s.Replace("/", "_"); s = s.Replace("&", "_");
            s = s.Replace("$", "_"); s = s.Replace("#", "_"); s = s.Replace("@", "_"); s = s.Replace("~", "_");
            

            // The sanitized host is used as the file name, so two URLs on the same host map to the
            // same file.
            filename = "\\Windows\\Favorites\\" + s + ".url";
            
            TextWriter tw;
            // StreamWriter on a path creates the file or overwrites an existing one of the same
            // name.
            tw = new StreamWriter(filename);
            tw.WriteLine("[InternetShortcut]");
            tw.WriteLine("URL=http://" + s);
            tw.Close();			
        }
    }
}
