// Stand-in for Aspose.Email (not served by any registry): Outlook items. A message is kept as
// MIME and written as .msg through MsgKit; notes, tasks and calendar items hold their fields;
// a contact is read from a vCard file. Only the members that QuadeRio calls are here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Aspose.Email.Mail;

namespace Aspose.Email.Outlook
{
    public class MapiMessage
    {
        internal MailMessage Mail { get; private set; }

        public static MapiMessage FromMailMessage(MailMessage message)
        {
            // This keeps the given MailMessage itself instead of converting it, so later changes
            // to that message show in this item; the library builds a separate MAPI item at this
            // call.
            return new MapiMessage { Mail = message };
        }

        public string Subject
        {
            get { return Mail.Subject; }
        }

        public List<Attachment> Attachments
        {
            get { return Mail.Attachments; }
        }

        /// <summary>Writes the message as an Outlook .msg file.</summary>
        public void Save(string path)
        {
            using (MemoryStream eml = new MemoryStream())
            using (FileStream msg = File.Create(path))
            {
                Mail.Mime.WriteTo(eml);
                eml.Position = 0;
                MsgKit.Converter.ConvertEmlToMsg(eml, msg);
            }
        }
    }

    public class MapiNote
    {
        public MapiNote(string subject, string body)
        {
            Subject = subject;
            Body = body;
        }

        public string Subject { get; set; }

        public string Body { get; set; }

        public DateTime CreationDate { get; set; }
    }

    public class MapiTaskUsers
    {
        public string Owner { get; set; }
    }

    public class MapiTask
    {
        public MapiTask(string subject, string body, DateTime startDate, DateTime dueDate)
        {
            Subject = subject;
            Body = body;
            StartDate = startDate;
            DueDate = dueDate;
            Users = new MapiTaskUsers();
        }

        public string Subject { get; set; }

        public string Body { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime DueDate { get; set; }

        public MapiTaskUsers Users { get; private set; }
    }

    public class MapiCalendarTimeZone
    {
        public MapiCalendarTimeZone(TimeZoneInfo timeZone)
        {
            TimeZone = timeZone;
        }

        public TimeZoneInfo TimeZone { get; private set; }
    }

    public enum MapiCalendarRecurrencePatternType { Day, Week, Month }

    public enum MapiCalendarRecurrenceEndType { EndAfterDate, EndAfterNOccurrences, NeverEnd }

    public enum MapiCalendarDayOfWeek { Sunday, Monday, Tuesday, Wednesday, Thursday, Friday, Saturday }

    public class MapiCalendarRecurrencePattern
    {
        public MapiCalendarRecurrencePatternType PatternType { get; set; }

        public uint Period { get; set; }

        public MapiCalendarRecurrenceEndType EndType { get; set; }

        public DayOfWeek WeekStartDay { get; set; }

        public uint OccurrenceCount { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }
    }

    public class MapiCalendarDailyRecurrencePattern : MapiCalendarRecurrencePattern
    {
    }

    public class MapiCalendarWeeklyRecurrencePattern : MapiCalendarRecurrencePattern
    {
        public MapiCalendarDayOfWeek DayOfWeek { get; set; }
    }

    public class MapiCalendarMonthlyRecurrencePattern : MapiCalendarRecurrencePattern
    {
        public uint Day { get; set; }
    }

    public class MapiCalendarEventRecurrence
    {
        public MapiCalendarRecurrencePattern RecurrencePattern { get; set; }
    }

    public class MapiCalendar
    {
        public MapiCalendar()
        {
            Recurrence = new MapiCalendarEventRecurrence();
        }

        public string Location { get; set; }

        public string Subject { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public MapiCalendarTimeZone StartDateTimeZone { get; set; }

        public bool IsAllDay { get; set; }

        public MapiCalendarEventRecurrence Recurrence { get; set; }
    }

    public class MapiContactNamePropertySet { public string DisplayName { get; set; } }

    public class MapiContactProfessionalPropertySet
    {
        public string CompanyName { get; set; }

        public string Title { get; set; }
    }

    public class MapiContactPersonalInfoPropertySet { public string BusinessHomePage { get; set; } }

    public class MapiContactElectronicAddress
    {
        public string EmailAddress { get; set; }

        public string FaxNumber { get; set; }
    }

    public class MapiContactElectronicAddressPropertySet
    {
        public MapiContactElectronicAddress Email1 { get; set; }

        public MapiContactElectronicAddress Email2 { get; set; }

        public MapiContactElectronicAddress Email3 { get; set; }

        public MapiContactElectronicAddress BusinessFax { get; set; }
    }

    public class MapiContactPhysicalAddress { public string Address { get; set; } }

    public class MapiContactPhysicalAddressPropertySet
    {
        public MapiContactPhysicalAddress WorkAddress { get; set; }

        public MapiContactPhysicalAddress HomeAddress { get; set; }
    }

    public class MapiContactTelephonePropertySet
    {
        public string BusinessTelephoneNumber { get; set; }

        public string Business2TelephoneNumber { get; set; }

        public string HomeTelephoneNumber { get; set; }

        public string Home2TelephoneNumber { get; set; }

        public string MobileTelephoneNumber { get; set; }
    }

    public class MapiContact
    {
        public MapiContactNamePropertySet NameInfo { get; private set; }

        public MapiContactProfessionalPropertySet ProfessionalInfo { get; private set; }

        public MapiContactPersonalInfoPropertySet PersonalInfo { get; private set; }

        public MapiContactElectronicAddressPropertySet ElectronicAddresses { get; private set; }

        public MapiContactPhysicalAddressPropertySet PhysicalAddresses { get; private set; }

        public MapiContactTelephonePropertySet Telephones { get; private set; }

        /// <summary>
        /// Reads the first contact of a vCard file: FN, ORG, TITLE, URL, EMAIL (up to three),
        /// TEL (work, home, cell, work fax) and ADR (work, home). A line's type comes from its
        /// parameters, as TYPE=WORK or the bare WORK of vCard 2.1.
        /// </summary>
        public static MapiContact FromVCard(string path, Encoding encoding)
        {
            MapiContact contact = new MapiContact
            {
                NameInfo = new MapiContactNamePropertySet(),
                ProfessionalInfo = new MapiContactProfessionalPropertySet(),
                PersonalInfo = new MapiContactPersonalInfoPropertySet(),
                ElectronicAddresses = new MapiContactElectronicAddressPropertySet(),
                PhysicalAddresses = new MapiContactPhysicalAddressPropertySet(),
                Telephones = new MapiContactTelephonePropertySet()
            };
            List<string> emails = new List<string>();
            foreach (string line in File.ReadAllLines(path, encoding))
            {
                int colon = line.IndexOf(':');
                // A folded vCard line, which carries on in the next line starting with a space, is
                // not joined back here, so that value loses its tail; the library unfolds such
                // lines.
                if (colon <= 0)
                    continue;
                string[] head = line.Substring(0, colon).ToUpperInvariant().Split(';');
                string value = line.Substring(colon + 1).Trim();
                string types = string.Join(";", head, 1, head.Length - 1);
                bool work = types.Contains("WORK"), home = types.Contains("HOME");
                switch (head[0])
                {
                    case "FN": contact.NameInfo.DisplayName = value; break;
                    case "ORG": contact.ProfessionalInfo.CompanyName = value.Split(';')[0]; break;
                    case "TITLE": contact.ProfessionalInfo.Title = value; break;
                    case "URL": contact.PersonalInfo.BusinessHomePage = value; break;
                    case "EMAIL": emails.Add(value); break;
                    case "ADR":
                        MapiContactPhysicalAddress address = new MapiContactPhysicalAddress { Address = string.Join(" ", value.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) };
                        if (home) contact.PhysicalAddresses.HomeAddress = address;
                        else contact.PhysicalAddresses.WorkAddress = address;
                        break;
                    case "TEL":
                        MapiContactTelephonePropertySet phones = contact.Telephones;
                        if (types.Contains("FAX")) contact.ElectronicAddresses.BusinessFax = new MapiContactElectronicAddress { FaxNumber = value };
                        else if (types.Contains("CELL")) phones.MobileTelephoneNumber = value;
                        else if (home && phones.HomeTelephoneNumber == null) phones.HomeTelephoneNumber = value;
                        else if (home) phones.Home2TelephoneNumber = value;
                        else if (work && phones.BusinessTelephoneNumber == null) phones.BusinessTelephoneNumber = value;
                        else if (work) phones.Business2TelephoneNumber = value;
                        break;
                }
                if (head[0] == "END")
                    break;
            }
            if (emails.Count > 0) contact.ElectronicAddresses.Email1 = new MapiContactElectronicAddress { EmailAddress = emails[0] };
            if (emails.Count > 1) contact.ElectronicAddresses.Email2 = new MapiContactElectronicAddress { EmailAddress = emails[1] };
            if (emails.Count > 2) contact.ElectronicAddresses.Email3 = new MapiContactElectronicAddress { EmailAddress = emails[2] };
            return contact;
        }
    }
}
