// Stand-in for the phone's Pocket Outlook: messaging compose forms, contacts and the calendar.
// Nothing is stored; each act is printed as one line on standard output.
using System;
using System.Collections.Generic;
using Microsoft.WindowsMobile;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class OutlookSession : IDisposable
    {
        /// <summary>
        /// Always holds one blank account in this stub, whatever the phone has set up, unlike the
        /// real session, which lists the device's configured accounts.
        /// </summary>
        public List<EmailAccount> EmailAccounts = new List<EmailAccount> { new EmailAccount() };
        public ContactFolder Contacts = new ContactFolder();
        public AppointmentFolder Appointments = new AppointmentFolder();

        public void Dispose()
        {
        }
    }

    public class ContactFolder
    {
        public ContactCollection Items = new ContactCollection();
    }

    public class ContactCollection
    {
        public Contact AddNew()
        {
            return new Contact();
        }
    }

    public class AppointmentFolder
    {
        public AppointmentCollection Items = new AppointmentCollection();
    }

    public class AppointmentCollection
    {
        public void Add(Appointment appointment)
        {
            Device.Say("appointment", "subject", appointment.Subject, "location", appointment.Location,
                "start", appointment.Start.ToString("yyyy-MM-dd HH:mm"), "end", appointment.End.ToString("yyyy-MM-dd HH:mm"));
        }
    }

    public class Appointment
    {
        public string Subject;
        public string Location;
        public DateTime Start;
        public DateTime End;
    }

    public class Contact
    {
        public string Title;
        public string FirstName;
        public string JobTitle;
        public string MobileTelephoneNumber;
        public string BusinessTelephoneNumber;
        public string Email1Address;
        public string Email2Address;
        public string BusinessAddressStreet;
        public string CompanyName;
        public DateTime Birthday;

        public void Update()
        {
            Say("contact saved");
        }

        public void ShowDialog()
        {
            Say("contact shown");
        }

        private void Say(string act)
        {
            Device.Say(act, "name", FirstName ?? Title, "mobile", MobileTelephoneNumber, "work", BusinessTelephoneNumber,
                "email", Email1Address, "email2", Email2Address, "address", BusinessAddressStreet, "company", CompanyName,
                "birthday", Birthday == DateTime.MinValue ? "" : Birthday.ToString("yyyy-MM-dd"));
        }
    }

    public class EmailAccount
    {
    }

    public class Recipient
    {
        public string Name;
        public string Address;

        public Recipient(string name, string address)
        {
            Name = name;
            Address = address;
        }
    }

    public class EmailMessage
    {
        public List<Recipient> To = new List<Recipient>();
        public string Subject;
        public string BodyText;
    }

    public class SmsMessage
    {
        public string To;
        public string Body;

        public SmsMessage(string to, string body)
        {
            To = to;
            Body = body;
        }
    }

    public class SmsException : Exception
    {
    }

    public static class MessagingApplication
    {
        public static void DisplayComposeForm(SmsMessage message)
        {
            Device.Say("compose sms", "to", message.To, "body", message.Body);
        }

        public static void DisplayComposeForm(EmailAccount account, EmailMessage message)
        {
            // Only the first recipient is printed and the others are dropped; the real compose
            // form addresses every recipient in To.
            Recipient to = message.To.Count > 0 ? message.To[0] : new Recipient("", "");
            Device.Say("compose email", "to", to.Address, "name", to.Name, "subject", message.Subject, "body", message.BodyText);
        }

        public static void DisplayComposeForm(string accountName, string to, string subject, string body)
        {
            Device.Say("compose " + accountName.ToLower(), "to", to, "subject", subject, "body", body);
        }
    }
}
