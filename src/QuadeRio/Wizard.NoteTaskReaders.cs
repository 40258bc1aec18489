/*
 * Reads note and task records from a line-based export in which each record ends with an END:VCARD
 * line, and builds one chosen record as an Aspose MapiNote or MapiTask; the file also holds small
 * form handlers and a recurrence counter. Both readers scan the whole file line by line and keep a
 * zero-based count of END:VCARD lines. A non-negative iItemNo stops the scan at that record and
 * returns it. Passing -1 reads to the end and stores the record count in iTotalNotes or
 * iTotalTasks. ShowSelectedItem calls the readers with an item index to show one record. Errors on
 * a single line are swallowed, and a failure outside the line loop returns null.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using Aspose.Email.Outlook;
using EmbeddedResources;

namespace QuadeRio
{
    public partial class Wizard : Form
    {
        private void OpenHelpLink(object sender, EventArgs e)
        {
            // Passes a string table entry to Process.Start, which hands it to the shell to open;
            // OpenSupportLink passes the same entry.
            Process.Start(StringTable.Get(750));
        }

        private void OpenSupportLink(object sender, EventArgs e)
        {
            Process.Start(StringTable.Get(750));
        }

        private void IgnoreClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Hides the loading button and clears fullTrialSavingChosen on the UI thread. A call from
        /// a worker thread is sent back through Invoke, and any exception, such as one raised while
        /// the form is being disposed, is dropped.
        /// </summary>
        private void HideLoadingButton()
        {
            try
            {
                // InvokeRequired is read from resultsGrid, which is created on the same thread as
                // the form, so it stands in for the form's own check.
                if (!resultsGrid.InvokeRequired)
                {
                    loadingButton.Visible = false;
                    fullTrialSavingChosen = false;
                }
                else
                {
                    // Invoke is synchronous, so the worker waits until the UI thread has run the
                    // parameterless re-entry, which then takes the branch above.
                    HideButtonDelegate hide = new HideButtonDelegate(HideLoadingButton);
                    this.Invoke(hide, new object[0]);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Builds a recurrence rule text from a string-table format, the start time written in a
        /// string-table date format, and the caller's rule. It then counts the occurrences the
        /// Aspose iCalendar pattern generates between dtStart and dtEnd. Exceptions from the
        /// pattern are not caught here.
        /// </summary>
        private static uint CountRecurrences(DateTime dtStart, DateTime dtEnd, string strRule)
        {
            Aspose.iCalendar.RecurrencePattern pattern = new Aspose.iCalendar.RecurrencePattern(string.Format(StringTable.Get(843), dtStart.ToString(StringTable.Get(888)), strRule));
            Aspose.iCalendar.DateCollection dates = pattern.GenerateOccurrences(dtStart, dtEnd);
            return (uint)dates.Count;
        }

        #region << Import Folders >>

        /// <summary>
        /// Returns the note at zero-based position iItemNo, or counts the notes when iItemNo is -1.
        /// A record starts at a line beginning with CATEGORIE and is closed by an exact END:VCARD
        /// line. Within a record, the TEXTE row gives the subject, the DONNEES row and its
        /// continuation lines give the body, and the CATEGORIES date gives the creation date.
        /// Returns null when the index is never reached or the file cannot be read.
        /// </summary>
        public MapiNote CreateNoteVcfFile(string strFileName, int iItemNo)
        {
            StreamReader sr = null;
            try
            {
                MapiNote rval = null;
                int iCurrentItem = 0;
                // The StreamReader constructor throws for a missing or locked file; the outer
                // catch then leads to the final return of null.
                sr = new StreamReader(strFileName);
                string str = string.Empty;
                if (sr != null)
                {
                    bool bCategory = false;
                    bool bFoundCat = false;
                    // Used as the creation date when no CATEGORIES date was parsed. A new
                    // CATEGORIE line does not reset it, so a record without its own date keeps the
                    // date parsed for an earlier record.
                    DateTime dtToday = DateTime.Today;
                    string body = string.Empty;
                    string subject = string.Empty;
                    // True while lines after a DONNEES line still belong to the body. It is set by
                    // table row 4 and cleared by the image marker or by the next CATEGORIE line.
                    bool bBody = false;

                    while ((str = sr.ReadLine()) != null)
                    {
                        #region Title Get
                        // An exception anywhere in one line's handling skips the rest of that line
                        // only; the while loop goes on with the next line.
                        try
                        {
                            string iCurToken = string.Empty;
                            // The token is at most the first 9 characters, the length of "CATEGORIE".
                            // Shorter lines use their whole length, so Substring never runs past the end.
                            if (str.Length >= 9)
                                iCurToken = str.Substring(0, 9);
                            else
                                iCurToken = str.Substring(0, str.Length);
                            try
                            {
                                // A record header starts a fresh record: subject and body are
                                // cleared and table parsing is switched on. In the same pass, the
                                // header line is also matched against the table below, so a
                                // CATEGORIES: line has its date read at once.
                                if (string.Equals(iCurToken, "CATEGORIE", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    bCategory = true;
                                    bFoundCat = false;
                                    bBody = false;
                                    subject = body = string.Empty;
                                    iCurToken = str;
                                    int ival = iCurToken.IndexOf(";TYPE=note", 0);
                                    if (ival != -1)
                                    {
                                        iCurToken = iCurToken.Remove(0, ival + 10);
                                        ival = iCurToken.IndexOf(":", 0);
                                        if (ival != -1)
                                        {
                                            iCurToken = iCurToken.Substring(0, ival - 1);
                                            iCurToken = iCurToken.Replace('"', '\0');
                                        }
                                    }
                                }
                            }
                            catch
                            { }
                            try
                            {
                                // The whole line must equal END:VCARD, ignoring case. Setting
                                // bFoundCat stops table parsing until the next CATEGORIE header,
                                // so stray lines between records are not read as fields.
                                if (string.Equals(str, "END:VCARD", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    bFoundCat = true;
                                    if (iItemNo != -1)
                                        if (iItemNo == iCurrentItem)
                                        {
                                            // The wanted record is built from the values gathered
                                            // since its header. The break leaves the while loop,
                                            // and the reader is still closed below.
                                            rval = new MapiNote(subject, body);
                                            rval.CreationDate = dtToday;
                                            break;
                                        }
                                    // Counts every closed record that was not returned. With
                                    // iItemNo of -1 this count becomes the total, for example 3
                                    // after three END:VCARD lines.
                                    iCurrentItem++;
                                }
                            }
                            catch
                            { }
                            // This check runs before the table lookup, so the DONNEES line is not
                            // added twice. On that line bBody is still false; only the lines after
                            // it are appended here.
                            if (bBody)
                            {
                                // Continuation lines are joined with CRLF. No separator comes
                                // before the first one if the DONNEES line left body empty.
                                if (body.Length > 0)
                                    body += "\r\n";

                                // A line carrying the image marker ends the body. The marker and
                                // the three characters before it are cut off, so
                                // "Hello=0A;IMAGE;JPEG;ENCODING=BASE64:..." with the marker at
                                // index 8 keeps "Hello". Unlike the first body line, continuation
                                // lines keep their =0A and =20 sequences.
                                if (str.IndexOf(";IMAGE;JPEG;ENCODING=BASE64:", 0) != -1)
                                {
                                    bBody = false;
                                    int iContactLength = str.IndexOf(";IMAGE;JPEG;ENCODING=BASE64:", 0);
                                    // If the marker starts before index 3, the length is negative
                                    // and Substring throws. The line try then skips it, after the
                                    // CRLF has already been added and bBody cleared.
                                    string strFinal = str.Substring(0, iContactLength - 3);
                                    body += strFinal;
                                }
                                else
                                    body += str;
                            }
                            if (bCategory && !bFoundCat)
                            {
                                // Each row holds the prefix that selects it and a second token to
                                // strip. The row index chooses the switch case: 0 and 1 are dates,
                                // 2 is the subject, 4 is the body, and row 3 has no case, so a
                                // matching ETAT line stores nothing.
                                string[][] rgArrays = 
                                    new string[][] {
													new string[] {"CATEGORIES:", "\r\n" },
													new string[] {"SOMMAIRE;VALUE=3D", "\r\n"},
													new string[] {"TEXTE;VALUE= 3D",""},
													new string[] {"ETAT;VALUE=3D",""},
													new string[] {"DONNEES;ENCODING= 3DBASE64;=0A", ";IMAGE;JPEG;ENCODING=BASE64:"}
                                    };

                                int iMax = rgArrays.Length;
                                for (int i = 0; i < iMax; i++)
                                {
                                    try
                                    {
                                        string needToken1 = rgArrays[i][0];
                                        string needToken2 = rgArrays[i][1];
                                        // The prefix must start the line, and the first matching
                                        // row wins because of the break after the switch. Replace
                                        // then removes every occurrence of the tokens in the line,
                                        // not only the leading one.
                                        if (str.IndexOf(needToken1, 0) == 0)
                                        {
                                            // orig is kept because str is rewritten below, and row
                                            // 4's second token is the image marker itself, so only
                                            // the untouched line can still show whether the marker
                                            // was present.
                                            string orig = str;
                                            str = str.Replace(needToken1, "");
                                            if (needToken2.Length > 0) str = str.Replace(needToken2, "");
                                            // Quoted-printable line feeds and spaces are removed
                                            // rather than decoded, so "TEXTE;VALUE=
                                            // 3DShopping=20list" gives the subject "Shoppinglist".
                                            str = str.Replace("=0A", "");
                                            str = str.Replace("=20", "");
                                            switch (i)
                                            {
                                                case 2:
                                                    {
                                                        subject = str;
                                                        break;
                                                    }
                                                case 4:
                                                    {
                                                        body = str;
                                                        // A DONNEES line that already holds the image marker
                                                        // is the whole body. Only the marker itself was
                                                        // stripped from str, so any text after it stays in
                                                        // body. Without the marker, the following lines are
                                                        // appended as continuation.
                                                        if (orig.IndexOf(";IMAGE;JPEG;ENCODING=BASE64:", 0) == -1)
                                                        {
                                                            bBody = true;
                                                        }
                                                        break;
                                                    }
                                                // Both date rows run the same parse, but only row
                                                // 0's result is stored, as the creation date.
                                                case 0:
                                                case 1:
                                                    {
                                                        // The parse expects "YYYY-MM-DD hh:mm:ss", cutting
                                                        // at the first '-', the second '-', a space and then
                                                        // colons. Each missing separator leaves its part
                                                        // empty, and later parts are taken from what
                                                        // remains.
                                                        string iYear = string.Empty;
                                                        string iMonth = string.Empty;
                                                        string iDay = string.Empty;
                                                        string iHr = string.Empty;
                                                        string iMin = string.Empty;
                                                        string iSec = string.Empty;
                                                        string substr = str;
                                                        int ix = substr.IndexOf('-', 0);
                                                        if (ix != -1)
                                                        {
                                                            iYear = substr.Substring(0, ix);
                                                            // Only the last four characters before the first '-'
                                                            // are kept as the year, so any prefix left before it
                                                            // is dropped; "ab1234" becomes "1234".
                                                            if (iYear.Length > 4)
                                                                iYear = iYear.Substring(iYear.Length - 4, 4);
                                                            substr = substr.Remove(0, ix + 1);
                                                        }
                                                        ix = substr.IndexOf('-', 0);
                                                        if (ix != -1)
                                                        {
                                                            iMonth = substr.Substring(0, ix);
                                                            substr = substr.Remove(0, ix + 1);
                                                        }
                                                        // If there is no space after the day, the day stays
                                                        // empty, becomes 0 below, and the DateTime
                                                        // constructor throws.
                                                        ix = substr.IndexOf(' ', 0);
                                                        if (ix != -1)
                                                        {
                                                            iDay = substr.Substring(0, ix);
                                                            substr = substr.Remove(0, ix + 1);
                                                        }
                                                        ix = substr.IndexOf(':', 0);
                                                        if (ix != -1)
                                                        {
                                                            iHr = substr.Substring(0, ix);
                                                            substr = substr.Remove(0, ix + 1);
                                                        }
                                                        // With a second colon, the rest is the seconds, cut
                                                        // to two characters, so "07Z" gives 07. Without one,
                                                        // the rest is the minutes, so "05:06" gives hour 5,
                                                        // minute 6, second 0. With no colon at all, the
                                                        // whole remainder is read as minutes.
                                                        ix = substr.IndexOf(':', 0);
                                                        if (ix != -1)
                                                        {
                                                            iMin = substr.Substring(0, ix);
                                                            substr = substr.Remove(0, ix + 1);
                                                            iSec = substr;
                                                            if (iSec.Length > 2)
                                                                iSec = iSec.Substring(0, 2);
                                                        }
                                                        else
                                                            iMin = substr;

                                                        // Empty parts become "0". Convert.ToInt32 throws on
                                                        // non-digit text, and DateTime rejects month or day
                                                        // 0. The catch below then swallows the error, and
                                                        // the for loop goes on to test the remaining rows
                                                        // against the already stripped text.
                                                        if (iYear.Length <= 0) iYear = "0";
                                                        if (iMonth.Length <= 0) iMonth = "0";
                                                        if (iDay.Length <= 0) iDay = "0";
                                                        if (iHr.Length <= 0) iHr = "0";
                                                        if (iMin.Length <= 0) iMin = "0";
                                                        if (iSec.Length <= 0) iSec = "0";
                                                        int iYYY = Convert.ToInt32(iYear);
                                                        int iMMM = Convert.ToInt32(iMonth);
                                                        int iDDD = Convert.ToInt32(iDay);
                                                        int iHH = Convert.ToInt32(iHr);
                                                        int iMM = Convert.ToInt32(iMin);
                                                        int iSS = Convert.ToInt32(iSec);
                                                        DateTime dtDateTimeVCF = new DateTime(iYYY, iMMM, iDDD, iHH, iMM, iSS);

                                                        if (i == 0)
                                                        {
                                                            dtToday = dtDateTimeVCF;
                                                        }
                                                        break;
                                                    }
                                            }
                                            break;
                                        }
                                    }
                                    catch
                                    {

                                    }
                                }

                            }
                        }
                        catch
                        { }

                        #endregion
                    }

                    sr.Close();

                }

                // Only a counting call updates iTotalNotes; a call for one item leaves it
                // unchanged.
                if (iItemNo == -1)
                    iTotalNotes = iCurrentItem;

                // Still null if the scan reached the end before record iItemNo, and always null in
                // counting mode.
                return rval;
            }
            catch
            {
                // Reached when opening or reading the file fails outside the per-line handlers;
                // the reader is closed and null is returned.
                if (sr != null)
                    sr.Close();
            }
            return null;
        }

        /// <summary>
        /// Returns the task at zero-based position iItemNo, or counts the tasks when iItemNo is -1,
        /// using the same record scan as CreateNoteVcfFile. A record starts at a line beginning
        /// with SUMMARIES and ends at an exact END:VCARD line. The task gets the subject, an empty
        /// body, and the start and due dates, and its owner is set to the text of the ETAT row.
        /// Fields take exactly one line each; there are no continuation lines.
        /// </summary>
        public MapiTask CreateTaskVcfFile(string strFileName, int iItemNo)
        {
            StreamReader sr = null;
            try
            {
                MapiTask rval = null;
                int iCurrentItem = 0;
                sr = new StreamReader(strFileName);
                string str = string.Empty;
                if (sr != null)
                {
                    bool bCategory = false;
                    bool bFoundCat = false;
                    // Both dates default to today and are not reset by a new SUMMARIES header, so
                    // a record without its own dates keeps those parsed for an earlier record.
                    DateTime dtStart = DateTime.Today;
                    DateTime dtDue = DateTime.Today;
                    string subject = string.Empty;
                    string body = string.Empty;
                    while ((str = sr.ReadLine()) != null)
                    {
                        #region Title Get
                        try
                        {
                            string iCurToken = string.Empty;
                            if (str.Length >= 9)
                                iCurToken = str.Substring(0, 9);
                            else
                                iCurToken = str.Substring(0, str.Length);
                            try
                            {
                                // Only the subject is cleared on a new header. The owner text and
                                // the dates carry over until a later line in this record replaces
                                // them.
                                if (string.Equals(iCurToken, "SUMMARIES", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    bCategory = true;
                                    bFoundCat = false;
                                    subject = string.Empty;
                                    iCurToken = str;
                                    int ival = iCurToken.IndexOf(";TYPE=note", 0);
                                    if (ival != -1)
                                    {
                                        iCurToken = iCurToken.Remove(0, ival + 10);
                                        ival = iCurToken.IndexOf(":", 0);
                                        if (ival != -1)
                                        {
                                            iCurToken = iCurToken.Substring(0, ival - 1);
                                            iCurToken = iCurToken.Replace('"', '\0');
                                        }
                                    }
                                }
                            }
                            catch
                            { }
                            try
                            {
                                if (string.Equals(str, "END:VCARD", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    bFoundCat = true;
                                    if (iItemNo != -1)
                                        if (iItemNo == iCurrentItem)
                                        {
                                            rval = new MapiTask(subject, string.Empty, dtStart, dtDue);
                                            // The ETAT text gathered as body goes into
                                            // Users.Owner, not into the task's body, which is
                                            // built empty.
                                            rval.Users.Owner = body;
                                            break;
                                        }
                                    iCurrentItem++;
                                }
                            }
                            catch
                            { }
                            if (bCategory && !bFoundCat)
                            {
                                // Row order fixes the switch cases below: 1 is the due date, 2
                                // (DTSTART) is the start date, 3 is the subject and 4 is the owner text.
                                string[][] rgArrays =
                                    new string[][] {
													new string[] {"SOMMAIRE;VALUE=3D", "\r\n" },
													new string[] {"EXTENDED-PROPERTIES;AMI-TASKSTATUS=", "\r\n"},
													new string[] {"DTSTART:",""},
													new string[] {"TEXTE;VALUE= 3D",""},
													new string[] {"ETAT;VALUE=3D", ""}
                                    };

                                int iMax = rgArrays.Length;
                                for (int i = 0; i < iMax; i++)
                                {
                                    try
                                    {
                                        string needToken1 = rgArrays[i][0];
                                        string needToken2 = rgArrays[i][1];
                                        // As in the note reader, the prefix must start the line
                                        // and the first matching row wins. There is no orig copy
                                        // here, because no case needs the unstripped line.
                                        if (str.IndexOf(needToken1, 0) == 0)
                                        {
                                            str = str.Replace(needToken1, "");
                                            if (needToken2.Length > 0) str = str.Replace(needToken2, "");
                                            // Quoted-printable =0A and =20 sequences are removed,
                                            // not decoded, before the text is stored.
                                            str = str.Replace("=0A", "");
                                            str = str.Replace("=20", "");
                                            switch (i)
                                            {
                                                case 3:
                                                    {
                                                        subject = str;
                                                        break;
                                                    }
                                                case 4:
                                                    {
                                                        body = str;
                                                        break;
                                                    }
                                                case 0:
                                                case 1:
                                                case 2:
                                                    {
                                                        string iYear = string.Empty;
                                                        string iMonth = string.Empty;
                                                        string iDay = string.Empty;
                                                        string iHr = string.Empty;
                                                        string iMin = string.Empty;
                                                        string iSec = string.Empty;
                                                        string substr = str;
                                                        int ix = substr.IndexOf('-', 0);
                                                        if (ix != -1)
                                                        {
                                                            iYear = substr.Substring(0, ix);
                                                            if (iYear.Length > 4)
                                                                iYear = iYear.Substring(iYear.Length - 4, 4);
                                                            substr = substr.Remove(0, ix + 1);
                                                        }
                                                        ix = substr.IndexOf('-', 0);
                                                        if (ix != -1)
                                                        {
                                                            iMonth = substr.Substring(0, ix);
                                                            substr = substr.Remove(0, ix + 1);
                                                        }
                                                        ix = substr.IndexOf(' ', 0);
                                                        if (ix != -1)
                                                        {
                                                            iDay = substr.Substring(0, ix);
                                                            substr = substr.Remove(0, ix + 1);
                                                        }
                                                        ix = substr.IndexOf(':', 0);
                                                        if (ix != -1)
                                                        {
                                                            iHr = substr.Substring(0, ix);
                                                            substr = substr.Remove(0, ix + 1);
                                                        }
                                                        ix = substr.IndexOf(':', 0);
                                                        if (ix != -1)
                                                        {
                                                            iMin = substr.Substring(0, ix);
                                                            substr = substr.Remove(0, ix + 1);
                                                            iSec = substr;
                                                            if (iSec.Length > 2)
                                                                iSec = iSec.Substring(0, 2);
                                                        }
                                                        else
                                                            iMin = substr;

                                                        if (iYear.Length <= 0) iYear = "0";
                                                        if (iMonth.Length <= 0) iMonth = "0";
                                                        if (iDay.Length <= 0) iDay = "0";
                                                        if (iHr.Length <= 0) iHr = "0";
                                                        if (iMin.Length <= 0) iMin = "0";
                                                        if (iSec.Length <= 0) iSec = "0";
                                                        int iYYY = Convert.ToInt32(iYear);
                                                        int iMMM = Convert.ToInt32(iMonth);
                                                        int iDDD = Convert.ToInt32(iDay);
                                                        int iHH = Convert.ToInt32(iHr);
                                                        int iMM = Convert.ToInt32(iMin);
                                                        int iSS = Convert.ToInt32(iSec);
                                                        DateTime dtDateTimeVCF = new DateTime(iYYY, iMMM, iDDD, iHH, iMM, iSS);

                                                        // Row 0's date, from SOMMAIRE, is parsed but not
                                                        // stored; a parse error in any date row is swallowed
                                                        // by the catch below.
                                                        if (i == 1)
                                                            dtDue = dtDateTimeVCF;
                                                        else if (i == 2)
                                                            dtStart = dtDateTimeVCF;
                                                        break;
                                                    }
                                            }
                                            break;
                                        }
                                    }
                                    catch
                                    {

                                    }
                                }

                            }
                        }
                        catch
                        { }

                        #endregion
                    }

                    sr.Close();

                }

                // Only a counting call updates iTotalTasks; the count is the number of END:VCARD
                // lines seen.
                if (iItemNo == -1)
                    iTotalTasks = iCurrentItem;

                return rval;
            }
            catch
            {
                // Reached when opening or reading the file fails outside the per-line handlers;
                // the reader is closed and null is returned.
                if (sr != null)
                    sr.Close();
            }
            return null;
        }
        #endregion
    }
}
