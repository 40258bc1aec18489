/*
 * Scans the path held in currentPath and fills the wizard's results view with mail, note, task,
 * calendar or contact entries. It also handles clicks on result rows, form load and the
 * registration check. ScanPath picks a branch by how the lower-cased path ends: a single mail
 * file, a note, task or calendar source read item by item, a contact source split into single
 * cards, or a plain folder of mail files. Each item shown gets the next value of a running serial
 * and is drawn through a Paint*Control method. Its source path and serial are appended together to
 * filePaths and pendingNodeIndexes. OnResultsGridCellClick later maps a row's serial back through
 * pendingNodeIndexes, and RefreshGridRow routes that choice to ShowSelectedItem on the thread that
 * owns the controls.
 */
#region using directives

using Microsoft.Win32;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Text;
using EmbeddedResources;

#endregion

namespace QuadeRio
{
    public partial class Wizard : System.Windows.Forms.Form
    {
        /// <summary>
        /// Adds one painted entry per readable item found at currentPath. The outer try means any
        /// failure that escapes the inner handlers still reaches the closing steps in the catch,
        /// which hide the loading button and the progress bar. Items added before such a failure
        /// stay on screen.
        /// </summary>
        private void ScanPath()
        {
            try
            {

                // The three counts are zeroed before each scan. The note, task and calendar loops
                // below are bounded by them, so a loop adds nothing unless the matching call with
                // index -1 changes its count first.
                iTotalNotes = 0;
                iTotalCalendars = 0;
                iTotalTasks = 0;
                String Subject;
                Aspose.Email.Outlook.MapiMessage msg;
                Aspose.Email.Mail.MailMessage emailMessage;
                // Running serial for this scan. It is raised before an item is painted, so the
                // first item is serial 1. The same value goes into pendingNodeIndexes and the
                // item's serial field.
                int cnt = 0;
                String itemPath = string.Empty;
                // Turns true once the first item has been shown through RefreshGridRow(0, 0, 0).
                // That call therefore happens at most once per scan, whichever branch adds the
                // first item.
                Boolean PaintEditTB = false;

                // Set when the path ends with either of two table suffixes. Such paths never reach
                // File.GetAttributes, and the plain-folder branch scans them twice: once as given
                // and once as their parent folder.
                Boolean IsFolder = false;

                // A value of 0 starts the progress display. The calls with -1 at the end and in
                // the outer catch hide it again.
                SetProgressBarValue(null, 0);

                if (currentPath.ToLower().EndsWith(StringTable.GetString(77)) ||
                    currentPath.ToLower().EndsWith(StringTable.GetString(5533)))
                {
                    IsFolder = true;
                }

                // For any other path the real attributes are read. File.GetAttributes throws when
                // the path does not exist, and the outer catch then only hides the loading state.
                FileAttributes attributes;
                if (IsFolder)
                    attributes = FileAttributes.Directory;
                else
                    attributes = File.GetAttributes(currentPath);

                // Non-directory path: only a file ending in the mail suffix is handled. Any other
                // file falls through and adds nothing.
                if ((attributes & FileAttributes.Directory) != FileAttributes.Directory)
                {

                    #region Single File Insertion

                    // A file the library cannot load is dropped by the empty catch. cnt is raised
                    // only after Load and FromMailMessage succeed, so a failed file uses no serial
                    // and the two lists stay unchanged.
                    try
                    {
                        itemPath = currentPath;
                        if (itemPath.ToLower().EndsWith(StringTable.GetString(5554)))
                        {
                            emailMessage = Aspose.Email.Mail.MailMessage.Load(itemPath);

                            // Attach keeps the first table string by default and switches to the
                            // second when the converted message has at least one attachment. For
                            // example, a message with two attachments shows the second string.
                            string Attach = StringTable.GetString(2167);

                            // The loaded message is converted to its MAPI form, which supplies
                            // both the attachment count and the subject used for the row.
                            msg = Aspose.Email.Outlook.MapiMessage.FromMailMessage(emailMessage);

                            if (msg.Attachments.Count >= 1)
                                Attach = StringTable.GetString(584);

                            cnt++;

                            Subject = msg.Subject;

                            if (Subject == string.Empty)
                                Subject = "";


                            InBoxClass ibc = new InBoxClass();

                            ibc.Att = Attach;
                            ibc.Serial = cnt.ToString();
                            ibc.Subject = Subject;

                            PaintInBoxControl(ibc, cnt);

                            // filePaths and pendingNodeIndexes are appended together on every path
                            // that adds an item. Position n in one list therefore refers to the
                            // same item as position n in the other, which the cell-click handler
                            // depends on.
                            filePaths.Add(itemPath);
                            pendingNodeIndexes.Add(cnt);

                            if (!PaintEditTB)
                            {
                                // Shows the first added item: list position 0, node index 0, grid
                                // row 0.
                                RefreshGridRow(0, 0, 0);

                                PaintEditTB = true;
                            }
                        }
                    }
                    catch
                    {
                    }

                    #endregion Single File Insertion

                }
                else
                {
                    #region Normal Check

                    // When bypassFolderCheck is true, the whole folder section is skipped. A
                    // directory path then ends the scan with nothing added.
                    if (!bypassFolderCheck)
                    {
                        //Notes
                        if (currentPath.ToLower().EndsWith(StringTable.GetString(5561)))
                        {
                            // The note source is currentPath with a fixed suffix appended. The -1
                            // call runs only when that file exists.
                            itemPath = currentPath + StringTable.GetString(5582);

                            // The call with -1 comes before the loop. iTotalNotes was reset to
                            // zero at the top, so the notes are read only if this call sets that
                            // count.
                            if (File.Exists(itemPath)) CreateNoteVcfFile(itemPath, -1);


                            try
                            {
                                // Each index asks for one note from the same source file. A null
                                // result skips that index without using a serial. Every note added
                                // records the same itemPath in filePaths, so notes are told apart
                                // only by list position.
                                for (int i = 0; i < iTotalNotes; i++)
                                {
                                    Aspose.Email.Outlook.MapiNote msgitem = CreateNoteVcfFile(itemPath, i);

                                    if (msgitem != null)
                                    {
                                        cnt++;


                                        CalendarClass cc = new CalendarClass();

                                        // Notes have no sender or end time, so the subject fills
                                        // SenderName as well as Subject, and the creation date
                                        // fills both date columns.
                                        cc.SenderName = msgitem.Subject;
                                        cc.Serial = cnt.ToString();
                                        cc.Subject = msgitem.Subject;
                                        cc.StartingDate = msgitem.CreationDate.ToString();
                                        cc.EndingDate = msgitem.CreationDate.ToString();

                                        // Notes, tasks and calendar items are all drawn with the
                                        // calendar row control and carry the running serial.
                                        PaintCalendarControl(cc, cnt);

                                        filePaths.Add(itemPath);
                                        pendingNodeIndexes.Add(cnt);

                                        if (!PaintEditTB)
                                        {
                                            RefreshGridRow(0, 0, 0);

                                            PaintEditTB = true;
                                        }
                                    }
                                }


                            }
                            catch
                            {
                            }
                        }

                        // TASKS
                        else if (currentPath.ToLower().EndsWith(StringTable.GetString(5603)))
                        {
                            // The task source follows the same pattern: a fixed suffix on
                            // currentPath, an index -1 call when the file exists, then one call
                            // per index up to iTotalTasks.
                            itemPath = currentPath + StringTable.GetString(5624);

                            if (File.Exists(itemPath)) CreateTaskVcfFile(itemPath, -1);

                            try
                            {
                                // The bound iTotalTasks is zero unless the -1 call above changed
                                // it. An exception from any index ends the loop through the catch
                                // below, keeping the tasks already added.
                                for (int i = 0; i < iTotalTasks; i++)
                                {


                                    Aspose.Email.Outlook.MapiTask msgitem = CreateTaskVcfFile(itemPath, i);

                                    if (msgitem != null)
                                    {
                                        cnt++;


                                        CalendarClass cc = new CalendarClass();

                                        cc.SenderName = msgitem.Subject;
                                        cc.Serial = cnt.ToString();
                                        cc.Subject = msgitem.Subject;
                                        // A task's start date and due date fill the two date
                                        // columns, with the subject again used as the sender name.
                                        cc.StartingDate = msgitem.StartDate.ToString();
                                        cc.EndingDate = msgitem.DueDate.ToString();

                                        PaintCalendarControl(cc, cnt);

                                        filePaths.Add(itemPath);
                                        pendingNodeIndexes.Add(cnt);

                                        if (!PaintEditTB)
                                        {
                                            RefreshGridRow(0, 0, 0);

                                            PaintEditTB = true;
                                        }
                                    }
                                }


                            }
                            catch
                            {
                            }
                        }



                        // Appoints
                        else if (currentPath.ToLower().EndsWith(StringTable.GetString(5651)) || currentPath.ToLower().EndsWith(StringTable.GetString(5678)))
                        {
                            // Two folder suffixes lead here. The calendar source is read the same
                            // way as notes and tasks, bounded by iTotalCalendars.
                            itemPath = currentPath + StringTable.GetString(5709);

                            if (File.Exists(itemPath)) CreateCalendarVcfFile(itemPath, -1);


                            try
                            {
                                for (int i = 0; i < iTotalCalendars; i++)
                                {
                                    Aspose.Email.Outlook.MapiCalendar msgitem = CreateCalendarVcfFile(itemPath, i);

                                    if (msgitem != null)
                                    {
                                        cnt++;

                                        CalendarClass cc = new CalendarClass();

                                        cc.SenderName = msgitem.Subject;
                                        cc.Serial = cnt.ToString();
                                        cc.Subject = msgitem.Subject;
                                        // A calendar item fills the date columns from its own
                                        // start and end dates.
                                        cc.StartingDate = msgitem.StartDate.ToString();
                                        cc.EndingDate = msgitem.EndDate.ToString();

                                        PaintCalendarControl(cc, cnt);

                                        filePaths.Add(itemPath);
                                        pendingNodeIndexes.Add(cnt);

                                        if (!PaintEditTB)
                                        {
                                            RefreshGridRow(0, 0, 0);

                                            PaintEditTB = true;
                                        }
                                    }
                                }


                            }
                            catch
                            {
                            }
                        }

                        //Contacts
                        else if (currentPath.ToLower().EndsWith(StringTable.GetString(5736)) ||
                            (currentPath.ToLower().EndsWith(StringTable.GetString(5763))) ||
                            (currentPath.ToLower().EndsWith(StringTable.GetString(5792))) ||
                            (currentPath.ToLower().EndsWith(StringTable.GetString(5841))) ||
                            (currentPath.ToLower().EndsWith(StringTable.GetString(5892))) ||
                            currentPath.ToLower().EndsWith(StringTable.GetString(5921))
                            )
                        {
                            // Establish path and DELETE
                            String vcfPath = Path.GetTempPath();
                            {
                                // Fixed temporary file name in the user's temp folder. Deleting it
                                // first means a file left by an earlier scan is never parsed
                                // again. If nothing recreates it, ReadAllBytes below throws and
                                // the outer catch ends the contact scan with nothing added.
                                vcfPath += StringTable.GetString(2929) + StringTable.GetString(2944);
                                if (File.Exists(vcfPath)) File.Delete(vcfPath);
                            }

                            // The contact source is currentPath with a fixed suffix, passed to
                            // CreateVcfFile only when it exists. After that, parsing works only on
                            // the temporary file built above.
                            itemPath = currentPath + StringTable.GetString(5950);
                            if (File.Exists(itemPath)) CreateVcfFile(itemPath);

                            try
                            {
                                // From here on itemPath is the temporary file, so every contact
                                // added records that one temporary path in filePaths rather than
                                // its source.
                                itemPath = vcfPath;

                                if (itemPath.ToLower().EndsWith(StringTable.GetString(5977)))
                                {
                                    // The whole temporary file is decoded as UTF-8 and then cut
                                    // into single cards by searching for a start marker and an end
                                    // marker.
                                    byte[] bytes = System.IO.File.ReadAllBytes(itemPath);
                                    string data = Encoding.UTF8.GetString(bytes);


                                    bool CheckProgress = true;

                                    // Each pass copies the text from the first start marker up to,
                                    // but not including, the next end marker. The loop stops when
                                    // either marker is missing. For example, with a start at 10
                                    // and an end at 50, characters 10 to 49 become one card.
                                    while (CheckProgress)
                                    {
                                        int start = data.IndexOf(StringTable.GetString(3016));

                                        if (start == -1)
                                            break;

                                        // The end marker is searched for from the start position,
                                        // so an end marker lying before this card's start is never
                                        // paired with it.
                                        int end = data.IndexOf(StringTable.GetString(3507), start);

                                        if (end == -1)
                                            break;

                                        String strDataToWrite = data.Substring(start, end - start);

                                        // Everything before the end marker is removed, so the next
                                        // pass begins at the old end marker. In the example above,
                                        // 50 characters are removed and the following card's start
                                        // is found from there.
                                        data = data.Remove(0, end);

                                        // Establish path and DELETE
                                        String cardPath = Path.GetTempPath();
                                        {
                                            // Every card reuses one temporary file. It is deleted
                                            // before each write, so a card shorter than the
                                            // previous one carries no leftover text.
                                            cardPath += StringTable.GetString(5984) + StringTable.GetString(2944);
                                            if (File.Exists(cardPath)) File.Delete(cardPath);
                                        }

                                        // Written as UTF-8 to match the encoding passed to
                                        // FromVCard when the card is parsed.
                                        File.WriteAllBytes(cardPath, Encoding.UTF8.GetBytes(strDataToWrite));

                                        //Convert into Outlook Contact Format
                                        if (File.Exists(cardPath))
                                        {
                                            ContactsClass cc = new ContactsClass();

                                            cnt++;

                                            // A card that cannot be read is left out, giving its
                                            // number back, and the scan goes on with the next one.
                                            try
                                            {
                                            // Parsing a card with the library is the step that can
                                            // throw. It sends control to the catch that gives the
                                            // serial back.
                                            Aspose.Email.Outlook.MapiContact cont = Aspose.Email.Outlook.MapiContact.FromVCard(cardPath, Encoding.UTF8);

                                            string FullName = cont.NameInfo.DisplayName;
                                            string Company = cont.ProfessionalInfo.CompanyName;
                                            string Email = string.Empty;
                                            string Email1 = string.Empty;
                                            string Email2 = string.Empty;
                                            string Email3 = string.Empty;

                                            // Each email slot is read in its own try, so a missing
                                            // slot leaves an empty string without losing the other
                                            // two.
                                            try
                                            {
                                                Email1 = Convert.ToString(cont.ElectronicAddresses.Email1.EmailAddress);

                                            }
                                            catch
                                            {
                                            }

                                            try
                                            {
                                                Email2 = Convert.ToString(cont.ElectronicAddresses.Email2.EmailAddress);

                                            }
                                            catch
                                            {
                                            }

                                            try
                                            {
                                                Email3 = Convert.ToString(cont.ElectronicAddresses.Email3.EmailAddress);

                                            }
                                            catch
                                            {

                                            }
                                            // Null values become empty, so the branches below need
                                            // to compare only against string.Empty.
                                            if (Email1 == null)
                                                Email1 = string.Empty;

                                            if (Email2 == null)
                                                Email2 = string.Empty;

                                            if (Email3 == null)
                                                Email3 = string.Empty;



                                            // Email joins the filled slots in slot order. With all
                                            // three filled, the separators come from two table
                                            // strings; with two filled, only the first separator
                                            // is used. For example, slots 1 and 3 filled give
                                            // address 1, the first separator, then address 3.
                                            // Values are re-read from the contact rather than
                                            // taken from Email1 to Email3.
                                            if (Email1 != string.Empty &&
                                                Email2 != string.Empty &&
                                                Email3 != string.Empty)
                                            {
                                                String[] MultiStrings = {
                                                                            Convert.ToString(cont.ElectronicAddresses.Email1.EmailAddress),
                                                                            StringTable.GetString(5999),
                                                                            Convert.ToString(cont.ElectronicAddresses.Email2.EmailAddress),
                                                                            StringTable.GetString(6008),
                                                                            Convert.ToString(cont.ElectronicAddresses.Email3.EmailAddress)
                                                                        };

                                                Email = string.Concat(MultiStrings);
                                            }
                                            // 1, 2
                                            else if (Email1 != string.Empty &&
                                                    Email2 != string.Empty &&
                                                    Email3 == string.Empty)
                                            {
                                                Email = Convert.ToString(cont.ElectronicAddresses.Email1.EmailAddress)
                                                                          + StringTable.GetString(5999)
                                                                          + Convert.ToString(cont.ElectronicAddresses.Email2.EmailAddress);
                                            }

                                            // 1, 3
                                            else if (Email1 != string.Empty &&
                                                    Email2 == string.Empty &&
                                                    Email3 != string.Empty)
                                            {
                                                Email = Convert.ToString(cont.ElectronicAddresses.Email1.EmailAddress)
                                                                          + StringTable.GetString(5999)
                                                                          + Convert.ToString(cont.ElectronicAddresses.Email3.EmailAddress);
                                            }


                                            // 2, 3
                                            else if (Email1 == string.Empty &&
                                                    Email2 != string.Empty &&
                                                    Email3 != string.Empty)
                                            {
                                                Email = Convert.ToString(cont.ElectronicAddresses.Email2.EmailAddress)
                                                                          + StringTable.GetString(5999)
                                                                          + Convert.ToString(cont.ElectronicAddresses.Email3.EmailAddress);

                                            }

                                            // 1
                                            else if (Email1 != string.Empty &&
                                                        Email2 == string.Empty &&
                                                        Email3 == string.Empty)
                                            {
                                                Email = Convert.ToString(cont.ElectronicAddresses.Email1.EmailAddress);
                                            }

                                            // 2
                                            else if (Email1 == string.Empty &&
                                                         Email2 != string.Empty &&
                                                         Email3 == string.Empty)
                                            {
                                                Email = Convert.ToString(cont.ElectronicAddresses.Email2.EmailAddress);
                                            }

                                            // 3
                                            else if (Email1 == string.Empty &&
                                                         Email2 == string.Empty &&
                                                         Email3 != string.Empty)
                                            {
                                                Email = Convert.ToString(cont.ElectronicAddresses.Email3.EmailAddress);
                                            }

                                            // none
                                            else if (Email1 == string.Empty &&
                                                         Email2 == string.Empty &&
                                                         Email3 == string.Empty)
                                            {
                                                // All eight combinations of filled and empty slots
                                                // are covered, so Email is always assigned by one
                                                // branch.
                                                Email = string.Empty;
                                            }




                                            // Each further field is read in its own try and stays
                                            // empty when reading it throws, so one unreadable
                                            // field does not drop the contact.
                                            string JobTitle = string.Empty;
                                            string WebPageAddress = string.Empty;
                                            string BusinessAddress = string.Empty;
                                            string BusinessPhone = string.Empty;
                                            string BusinessPhone2 = string.Empty;
                                            try
                                            {
                                                JobTitle = cont.ProfessionalInfo.Title;
                                            }
                                            catch
                                            {
                                            }

                                            try
                                            {
                                                WebPageAddress = cont.PersonalInfo.BusinessHomePage;
                                            }
                                            catch
                                            {
                                            }

                                            try
                                            {
                                                BusinessAddress = cont.PhysicalAddresses.WorkAddress.Address;
                                            }
                                            catch
                                            {
                                            }

                                            try
                                            {
                                                BusinessPhone = Convert.ToString(cont.Telephones.BusinessTelephoneNumber);
                                            }
                                            catch
                                            {
                                            }

                                            try
                                            {
                                                BusinessPhone2 = Convert.ToString(cont.Telephones.Business2TelephoneNumber);
                                            }
                                            catch
                                            {
                                            }


                                            // Business phones combine like the emails. Both
                                            // numbers give the first, a separator and the second;
                                            // one number gives just that number; neither leaves
                                            // the result empty.
                                            string BusinessPhones = string.Empty;

                                            if (BusinessPhone == null)
                                                BusinessPhone = string.Empty;

                                            if (BusinessPhone2 == null)
                                                BusinessPhone2 = string.Empty;

                                            if (BusinessPhone != string.Empty &&
                                                BusinessPhone2 != string.Empty)
                                                BusinessPhones = Convert.ToString(cont.Telephones.BusinessTelephoneNumber) + StringTable.GetString(6017) + cont.Telephones.Business2TelephoneNumber;
                                            else if (BusinessPhone != string.Empty && BusinessPhone2 == string.Empty)
                                                BusinessPhones = Convert.ToString(cont.Telephones.BusinessTelephoneNumber);
                                            else if (BusinessPhone == string.Empty && BusinessPhone2 != string.Empty)
                                                BusinessPhones = Convert.ToString(cont.Telephones.Business2TelephoneNumber);

                                            // Home phones are read and joined in the same way,
                                            // using the same separator as the business phones.
                                            string HomePhone = string.Empty;
                                            string HomePhone2 = string.Empty;

                                            try
                                            {
                                                HomePhone = cont.Telephones.HomeTelephoneNumber;
                                            }
                                            catch
                                            {

                                            }

                                            try
                                            {
                                                HomePhone2 = cont.Telephones.Home2TelephoneNumber;
                                            }
                                            catch
                                            {

                                            }

                                            if (HomePhone == null)
                                                HomePhone = string.Empty;

                                            if (HomePhone2 == null)
                                                HomePhone2 = string.Empty;


                                            string HomePhones = string.Empty;

                                            if (HomePhone != string.Empty &&
                                                HomePhone2 != string.Empty)
                                                HomePhones = Convert.ToString(cont.Telephones.HomeTelephoneNumber) + StringTable.GetString(6017) + Convert.ToString(cont.Telephones.Home2TelephoneNumber);
                                            else if (HomePhone != string.Empty && HomePhone2 == string.Empty)
                                                HomePhones = Convert.ToString(cont.Telephones.HomeTelephoneNumber);
                                            else if (HomePhone == string.Empty && HomePhone2 != string.Empty)
                                                HomePhones = Convert.ToString(cont.Telephones.Home2TelephoneNumber);

                                            // Fax, mobile number and home address are read
                                            // directly, each in its own try, with no joining.
                                            string BusinessFax = string.Empty;
                                            string MobilePhone = string.Empty;
                                            string HomeAddress = string.Empty;


                                            try
                                            {
                                                BusinessFax = cont.ElectronicAddresses.BusinessFax.FaxNumber;
                                            }
                                            catch
                                            {
                                            }

                                            try
                                            {
                                                MobilePhone = cont.Telephones.MobileTelephoneNumber;
                                            }
                                            catch
                                            {
                                            }

                                            try
                                            {
                                                HomeAddress = cont.PhysicalAddresses.HomeAddress.Address;
                                            }
                                            catch
                                            {
                                            }

                                            // A null or whitespace-only value becomes "", so no
                                            // field handed to ContactsClass is null. FullName and
                                            // Company are also trimmed when they are assigned
                                            // below.
                                            if (FullName == null || FullName.Trim() == string.Empty)
                                                FullName = "";
                                            if (Company == null || Company.Trim() == string.Empty)
                                                Company = "";
                                            if (Email == null || Email.Trim() == string.Empty)
                                                Email = "";
                                            if (JobTitle == null || JobTitle.Trim() == string.Empty)
                                                JobTitle = "";
                                            if (WebPageAddress == null || WebPageAddress.Trim() == string.Empty)
                                                WebPageAddress = "";
                                            if (BusinessAddress == null || BusinessAddress.Trim() == string.Empty)
                                                BusinessAddress = "";

                                            if (BusinessPhones == null || BusinessPhones.Trim() == string.Empty)
                                                BusinessPhones = "";
                                            if (HomePhones == null || HomePhones.Trim() == string.Empty)
                                                HomePhones = "";
                                            if (BusinessFax == null || BusinessFax.Trim() == string.Empty)
                                                BusinessFax = "";
                                            if (MobilePhone == null || MobilePhone.Trim() == string.Empty)
                                                MobilePhone = "";
                                            if (HomeAddress == null || HomeAddress.Trim() == string.Empty)
                                                HomeAddress = "";





                                            // SNo carries the running serial as text. This is the
                                            // value the cell-click handler reads back from the
                                            // grid to locate the item.
                                            cc.SNo = cnt.ToString();
                                            cc.FullName = FullName.Trim();
                                            cc.Company = Company.Trim();
                                            cc.Email = Email;
                                            cc.JobTitle = JobTitle;
                                            cc.WebPageAddress = WebPageAddress;
                                            cc.BusinessAddress = BusinessAddress;
                                            cc.BusinessPhoneNo = BusinessPhones;
                                            cc.HomePhoneNo = HomePhones;
                                            cc.BusinessFaxNo = BusinessFax;
                                            cc.MobilePhoneNo = MobilePhone;
                                            cc.HomeAddress = HomeAddress;

                                            PaintContactControl(cc, cnt);

                                            // The path recorded here is the shared temporary file.
                                            // For contacts, the two lists pair the serial with
                                            // that file rather than with each card.
                                            filePaths.Add(itemPath);
                                            pendingNodeIndexes.Add(cnt);


                                            if (!PaintEditTB)
                                            {
                                                RefreshGridRow(0, 0, 0);

                                                PaintEditTB = true;
                                            }
                                            }
                                            catch
                                            {
                                                cnt--;
                                            }
                                        }
                                    }
                                }
                            }
                            catch
                            { }


                        }
                        else
                        {
                            // Number of folders to scan. An ordinary directory is scanned once. A
                            // path recognised by suffix as a folder is scanned twice: first as
                            // given, then as its parent.
                            int startFor;

                            if (IsFolder)
                                startFor = 2;
                            else
                                startFor = 1;

                            try
                            {
                                for (int k1 = 0; k1 < startFor; k1++)
                                {

                                    var folder = currentPath;

                                    if (k1 == 1)
                                    {
                                        // The parent is the text before the last backslash. For
                                        // example, C:\a\b becomes C:\a. A path with no backslash
                                        // stays unchanged, so it is scanned a second time as is.
                                        var slash = folder.LastIndexOf('\\');

                                        if (slash != -1)
                                            folder = folder.Substring(0, slash);
                                    }
                                    #region InBox

                                    string[] emls = new string[this.Controls.Count];

                                    // Only files directly inside the folder that match the table
                                    // pattern are listed, with forward slashes turned into
                                    // backslashes before the suffix test below.
                                    if (Directory.Exists(folder))
                                        emls = Array.ConvertAll(Directory.GetFiles(folder, StringTable.GetString(6024), SearchOption.TopDirectoryOnly), p => p.Replace('/', '\\'));


                                    for (int i2 = 0; i2 < emls.Length; i2++)
                                    {
                                        // When fullTrialSavingChosen is set, listing stops at the
                                        // next file, and items already added stay.
                                        if (fullTrialSavingChosen)
                                        {
                                            break;
                                        }


                                        // Each file has its own try, so an unreadable file is
                                        // skipped. cnt rises only after the file loads, so the
                                        // skip uses no serial.
                                        try
                                        {
                                            itemPath = emls[i2];
                                            if (itemPath.ToLower().EndsWith(StringTable.GetString(5554)))
                                            {
                                                emailMessage = Aspose.Email.Mail.MailMessage.Load(itemPath);

                                                string Attach = StringTable.GetString(2167);

                                                msg = Aspose.Email.Outlook.MapiMessage.FromMailMessage(emailMessage);

                                                if (msg.Attachments.Count >= 1)
                                                    Attach = StringTable.GetString(584);


                                                // Serials continue across both passes, so files from
                                                // the parent folder are numbered after those from
                                                // the first folder.
                                                cnt++;

                                                Subject = msg.Subject;

                                                if (Subject == string.Empty)
                                                    Subject = "";


                                                InBoxClass ibc = new InBoxClass();

                                                ibc.Att = Attach;
                                                ibc.Serial = cnt.ToString();
                                                ibc.Subject = Subject;

                                                PaintInBoxControl(ibc, cnt);

                                                filePaths.Add(itemPath);
                                                pendingNodeIndexes.Add(cnt);

                                                if (!PaintEditTB)
                                                {
                                                    RefreshGridRow(0, 0, 0);

                                                    PaintEditTB = true;
                                                }
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    #endregion
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                    #endregion Normal Check
                }

                // Hide loading button
                HideLoadingButton();

                // HIDE PROGRESS BAR
                SetProgressBarValue(null, -1);


            }
            catch
            {
                // The same clean-up as the normal ending runs here, so a failure anywhere in the
                // scan still hides the loading button and the progress bar.
                HideLoadingButton();

                // HIDE PROGRESS BAR
                SetProgressBarValue(null, -1);
            }
        }








        /// <summary>
        /// Maps a clicked grid row to its scanned item. It finds the column named by a table
        /// string, reads that cell's serial and turns serial n into list position n - 1. It then
        /// takes the value stored at that position in pendingNodeIndexes, minus one, as the node
        /// index. For example, a serial of "3" gives position 2; if pendingNodeIndexes[2] is 3, the
        /// node index is 2. A serial of 0 or below does nothing.
        /// </summary>
        private void OnResultsGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {

                int col = resultsGrid.ColumnCount;

                int f = -1;

                // f stops at the first column whose Name matches. If none matches, f ends equal to
                // the column count, the cell lookup throws, and the catch ignores the click.
                for (f = 0; f < col; f++)
                {
                    if (resultsGrid.Columns[f].Name == StringTable.GetString(300))
                        break;
                }

                String id = resultsGrid.Rows[e.RowIndex].Cells[f].Value.ToString();

                // Convert.ToInt32 throws on text that is not a number. The catch below then
                // ignores the click.
                int iid = System.Convert.ToInt32(id);

                if (iid - 1 >= 0)
                {
                    iid--;
                    // Position iid must be inside pendingNodeIndexes, which holds one entry per
                    // added item. A larger serial throws and is ignored the same way.
                    int idx = pendingNodeIndexes[iid];

                    idx--;
                    // Passes the list position, the node index and the clicked row index on to the
                    // display step.
                    RefreshGridRow(iid, idx, e.RowIndex);
                }
            }
            catch
            {
            }
        }



        /// <summary>
        /// On the thread that owns statusLabel, this calls ShowSelectedItem directly. From any
        /// other thread it sends itself back through Invoke with the same three arguments, so
        /// ShowSelectedItem runs only on the control's thread. Invoke waits until that call has
        /// finished.
        /// </summary>
        private void RefreshGridRow(int cdx, int idx, int lineNumber)
        {
            try
            {
                if (this.statusLabel.InvokeRequired == false)
                {
                    ShowSelectedItem(cdx, idx, lineNumber);
                }
                else
                {
                    // The GridRowHandler delegate takes the same three int parameters as this
                    // method, so the second call takes the direct branch.
                    GridRowHandler d =
                        new GridRowHandler(RefreshGridRow);
                    this.Invoke(d, new object[] { cdx, idx, lineNumber });
                }

            }
            catch
            {
            }
        }




        /// <summary>
        /// The designer's component container is disposed only when disposing is true, which is the
        /// case for an explicit Dispose call. The base form then releases its own resources in both
        /// cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }








        /// <summary>
        /// Runs the registration check and ApplyLicense, empties the left tree, then stores the
        /// starting widths of the grid, panels, browser, list, tabs and form, plus the address box
        /// position. An exception at any step silently skips the remaining steps.
        /// </summary>
        private void OnFormLoad(object sender, EventArgs e)
        {
            try
            {

                // Runs first so that demoMode, the captions and the window title are set before
                // ApplyLicense is called.
                bool registrationChecked = CheckRegistration();

                ApplyLicense();

                treeViewLeftMenu.Nodes.Clear();

                gridWidth = resultsGrid.Width;
                originalSidePanelWidth = rightPanel.Width;
                browserWidth = previewBrowser.Width;
                listBoxWidth = itemList.Width;
                leftPanelWidth = contentPanel.Width;
                originalTabWidth = mainTabs.Width;
                formWidth = this.Width;

                // originalTextBoxX and savedTextBoxLeft both start from the address box's X
                // position at load.
                Point init = addressTextBox.Location;
                originalTextBoxX = init.X;
                savedTextBoxLeft = init.X;

            }

            catch
            {
            }
        }



        #region Major Checkers

        /// <summary>
        /// Starts in demo mode. It builds a registry key name by passing the UTF-8 bytes of a table
        /// string through GetBytes with 10 and decoding the result, storing the name in
        /// launchArguments. It then opens that key under HKEY_CLASSES_ROOT. Only a non-null value
        /// that is not empty under the second table name turns demo mode off. A missing key, a
        /// missing or empty value, or any registry exception keeps demo mode. It returns true on
        /// every path.
        /// </summary>
        private bool CheckRegistration()
        {
            demoMode = true;

            String s = StringTable.GetString(6031);
            byte[] b = System.Text.Encoding.UTF8.GetBytes(s);
            byte[] encb = GetBytes(b, 10);

            // launchArguments keeps the decoded key name after this method returns.
            launchArguments = System.Text.Encoding.UTF8.GetString(encb);


            try
            {
                RegistryKey rk = Registry.ClassesRoot.OpenSubKey(launchArguments);



                if (rk != null)
                {
                    var kkk = rk.GetValue(StringTable.GetString(6060));

                    if (kkk != null)
                        if (kkk.ToString() != "")
                            demoMode = false;
                }

            }
            catch (Exception)
            {
            }


            // Both branches set the same message caption. Only the window title differs, and the
            // registered branch also disables registerButton.
            if (demoMode)
            {
                messageBoxCaption = StringTable.GetString(6087);


                applicationTitle = StringTable.GetString(6142);
            }
            else
            {
                messageBoxCaption = StringTable.GetString(6087);


                applicationTitle = StringTable.GetString(6223);
                registerButton.Enabled = false;
            }

            // The form's title bar shows whichever title was chosen above.
            this.Text = applicationTitle;

            return true;
        }

        /// <summary>
        /// Returns a new array of the same length with each byte XOR-ed with iValue. For example,
        /// 65 XOR 10 gives 75. Applying it twice with the same value restores the input, and an
        /// empty input gives an empty array. Convert.ToByte throws OverflowException if a result
        /// falls outside 0 to 255, which cannot happen for a byte XOR-ed with 10.
        /// </summary>
        public byte[] GetBytes(byte[] szData, int iValue)
        {

            byte[] szRet = new byte[szData.Length];

            for (int i = 0; i < szData.Length; i++)
                szRet[i] = System.Convert.ToByte(szData[i] ^ iValue);

            return szRet;



        }

        #endregion Major Checkers




    }
}
