/*
 * Converts a line-based contact file into vCard 2.1 text, written to TempVCF.Vcf in the system
 * temp folder, which replaces any earlier copy. CreateVcfFile reads the input once, line by line.
 * A BEGIN:VCARD line (any case) clears the per-contact values. Later lines are matched against a
 * table of prefix pairs and their values stored. The VERSION:2.1 line then writes one output
 * record from whatever was collected. Labels and prefixes come from StringTable by number, and the
 * method returns nothing, so the temp file is its only output.
 */
using System;
using System.IO;
using System.Text;
using EmbeddedResources;

namespace QuadeRio
{
    public partial class Wizard : System.Windows.Forms.Form
    {
        /// <summary>
        /// Reads strFileName and writes one record per contact that has a VERSION:2.1 line. A
        /// contact's fields count only when they appear between its BEGIN line and that VERSION
        /// line. Lines before the first BEGIN and lines after a VERSION line are ignored until the
        /// next BEGIN.
        /// </summary>
        public void CreateVcfFile(string strFileName)
        {
            // A missing input or a write error ends the conversion: the catch closes both files,
            // keeping what was written, and passes the exception on to the caller.
            StreamWriter objVCFFile = null;
            // Both start as null so the catch can tell which of them was opened before a failure.
            StreamReader objMBXFile = null;
            // The temp file is deleted and recreated before the input is opened. A missing input
            // file therefore still leaves the new temp file behind when the exception goes to the
            // caller.
            try
            {
                //check the temporary folder.
                //find out the temporary path
                string strTempPath = System.IO.Path.GetTempPath();
                //find out the temporary filename
                strTempPath = strTempPath + "\\" + "TempVCF.Vcf";
                //need to checkopen for temp folder
                if (File.Exists(strTempPath) == true)
                {
                    //delete the temporary file
                    File.Delete(strTempPath);
                }
                //create a filestream for temp file object
                objVCFFile = new StreamWriter(strTempPath, false, Encoding.UTF8);
                //create a streamreader for mbx file
                objMBXFile = new StreamReader(strFileName);
                //declare a string
                string strLine = string.Empty;

                // Both files are closed on the normal path below, or by the catch on a failure.
                if (objMBXFile != null)
                {

                    //declare some variables
                    bool isInBody = false;
                    // isInBody becomes true at the first BEGIN line and never turns false again.
                    // isOutOfBody marks that the current contact's VERSION line has been reached.
                    // Together they mean "inside a contact, before its VERSION line", the only
                    // state in which lines are matched against the prefix table.
                    bool isOutOfBody = false;
                    // Each value below holds one property of the current contact, stored without
                    // its prefix. A repeated prefix inside one contact overwrites the earlier
                    // value, so the last occurrence wins.
                    string sPrefix = string.Empty;
                    string sGivenName = string.Empty;
                    string sMiddleName = string.Empty;
                    string sFamilyName = string.Empty;
                    string sSuffix = string.Empty;
                    string sEmail = string.Empty;
                    // sFieldN is filled from entry N of the prefix table built further down.
                    // sEmail comes from entry 6, sSuffix from entry 5, and the four name parts
                    // from entries 0 to 3.
                    string sField7 = string.Empty;
                    string sField8 = string.Empty;
                    string sField9 = string.Empty;
                    string sField10 = string.Empty;
                    string sField11 = string.Empty;
                    string sField12 = string.Empty;
                    string sField13 = string.Empty;
                    string sField14 = string.Empty;
                    string sField15 = string.Empty;
                    string sField18 = string.Empty;
                    string sField19 = string.Empty;
                    string sField20 = string.Empty;
                    string sField21 = string.Empty;
                    string sField22 = string.Empty;
                    string sField16 = string.Empty;
                    string sField17 = string.Empty;
                    string sField23 = string.Empty;
                    string sField24 = string.Empty;
                    string sField26 = string.Empty;
                    string sField27 = string.Empty;
                    string sField32 = string.Empty;
                    string sField33 = string.Empty;
                    string sField34 = string.Empty;
                    string sField38 = string.Empty;
                    string sField39 = string.Empty;
                    string sField35 = string.Empty;
                    // Both of these are set only from the timestamp entry of the prefix table, in
                    // two different forms.
                    string sUpdated = string.Empty;
                    string sRevision = string.Empty;
                    // ReadLine strips the line ending, so the comparisons below see the bare text.
                    // The loop ends at end of file, and a contact whose VERSION line never arrives
                    // writes nothing.
                    while ((strLine = objMBXFile.ReadLine()) != null)
                    {
                        //check for begin
                        if (strLine.IndexOf("BEGIN:vCard", 0, StringComparison.CurrentCultureIgnoreCase) == 0 || strLine.IndexOf("BEGIN:VCARD", 0, StringComparison.CurrentCultureIgnoreCase) == 0)
                        {
                            //initialize body bools
                            isInBody = true;
                            // Resetting here keeps the previous contact's values out of this one.
                            // Because the body test further down now passes, the BEGIN line itself
                            // is also checked against the prefix table.
                            isOutOfBody = false;
                            // Every per-contact value is cleared, sUpdated and sRevision included.
                            // A contact without a timestamp line therefore gets an empty update
                            // value and no REV line.
                            sSuffix = sFamilyName = sMiddleName = sGivenName = sPrefix = string.Empty;
                            sField11 = sField10 = sField9 = sField8 = sField7 = sEmail = string.Empty;
                            sField18 = sField15 = sField14 = sField13 = sField12 = string.Empty;
                            sField17 = sField16 = sField22 = sField21 = sField20 = sField19 = string.Empty;
                            sField27 = sField26 = sField24 = sField23 = string.Empty;
                            sField38 = sField34 = sField33 = sField32 = string.Empty;
                            sRevision = sUpdated = sField35 = sField39 = string.Empty;
                        }
                        //check for version //Start processing the variables
                        if (string.Equals(strLine, "VERSION:2.1", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // Setting isOutOfBody first keeps this VERSION line and every later
                            // line of the contact out of the prefix table. The match is on the
                            // whole line, so trailing spaces or another version number do not
                            // trigger output. Nothing is cleared here, so a second VERSION:2.1
                            // line before the next BEGIN writes the same contact again.
                            isOutOfBody = true;
                            string strTemp = "VERSION:2.1";
                            strTemp += "\r\n";
                            // Line two of every record is the fixed StringTable entry 1751,
                            // written whether or not the contact has any values.
                            strTemp += StringTable.Get(1751);
                            strTemp += "\r\n";
                            // The structured name is written only when at least one part is set.
                            // It follows family;given;middle;prefix;suffix order, and empty parts
                            // stay as empty slots between the semicolons.
                            if (sFamilyName.Length > 0 || sGivenName.Length > 0 || sMiddleName.Length > 0 || sPrefix.Length > 0 || sSuffix.Length > 0)
                            {
                                strTemp += "N:";
                                strTemp += sFamilyName;
                                strTemp += ";";
                                strTemp += sGivenName;
                                strTemp += ";";
                                strTemp += sMiddleName;
                                strTemp += ";";
                                strTemp += sPrefix;
                                strTemp += ";";
                                strTemp += sSuffix;
                                strTemp += "\r\n";
                            }
                            // FN is always written, with the five parts joined by single spaces
                            // and empty parts kept. Given name Ann and family name Lee alone give
                            // " Ann  Lee ", with leading, doubled and trailing spaces.
                            strTemp += "FN:";
                            strTemp += sPrefix;
                            strTemp += " ";
                            strTemp += sGivenName;
                            strTemp += " ";
                            strTemp += sMiddleName;
                            strTemp += " ";
                            strTemp += sFamilyName;
                            strTemp += " ";
                            strTemp += sSuffix;
                            strTemp += "\r\n";
                            // Each optional property from here on is written only when its value
                            // is non-empty. It is a StringTable label followed by the value, with
                            // nothing added between them.
                            if (sField9.Length > 0)
                            {
                                strTemp += StringTable.Get(3054);
                                strTemp += sField9;
                                strTemp += "\r\n";
                            }
                            if (sField10.Length > 0)
                            {
                                strTemp += StringTable.Get(3063);
                                strTemp += sField10;
                                strTemp += "\r\n";
                            }
                            if (sField11.Length > 0)
                            {
                                strTemp += StringTable.Get(3076);
                                strTemp += sField11;
                                strTemp += "\r\n";
                            }
                            if (sField13.Length > 0)
                            {
                                strTemp += StringTable.Get(3107);
                                strTemp += sField13;
                                strTemp += "\r\n";
                            }
                            if (sField14.Length > 0)
                            {
                                strTemp += StringTable.Get(3138);
                                strTemp += sField14;
                                strTemp += "\r\n";
                            }
                            // The work address has five slots, filled from entries 23, 24, 35, 26
                            // and 27 in that order. Like the home address, it ends with an extra
                            // semicolon before the line break.
                            if (sField23.Length > 0 || sField24.Length > 0 || sField35.Length > 0 || sField26.Length > 0 || sField27.Length > 0)
                            {
                                strTemp += "ADR;WORK:";
                                strTemp += sField23;
                                strTemp += ";";
                                strTemp += sField24;
                                strTemp += ";";
                                strTemp += sField35;
                                strTemp += ";";
                                strTemp += sField26;
                                strTemp += ";";
                                strTemp += sField27;
                                strTemp += ";";
                                strTemp += "\r\n";
                            }
                            // The home address is written when any of entries 18 to 22 is set, and
                            // empty ones stay as empty slots between semicolons.
                            if (sField18.Length > 0 || sField19.Length > 0 || sField20.Length > 0 || sField21.Length > 0 || sField22.Length > 0)
                            {
                                strTemp += "ADR;HOME:";
                                strTemp += sField18;
                                strTemp += ";";
                                strTemp += sField19;
                                strTemp += ";";
                                strTemp += sField20;
                                strTemp += ";";
                                strTemp += sField21;
                                strTemp += ";";
                                strTemp += sField22;
                                strTemp += ";";
                                strTemp += "\r\n";
                            }
                            // The order of properties inside the record is fixed by this sequence,
                            // not by the order of lines in the input.
                            if (sField12.Length > 0)
                            {
                                strTemp += StringTable.Get(3225);
                                strTemp += sField12;
                                strTemp += "\r\n";
                            }
                            if (sField15.Length > 0)
                            {
                                strTemp += StringTable.Get(3244);
                                strTemp += sField15;
                                strTemp += "\r\n";
                            }
                            if (sField16.Length > 0)
                            {
                                strTemp += StringTable.Get(3263);
                                strTemp += sField16;
                                strTemp += "\r\n";
                            }
                            if (sField32.Length > 0)
                            {
                                strTemp += StringTable.Get(3294);
                                strTemp += sField32;
                                strTemp += "\r\n";
                            }
                            // The e-mail appears here under label 3313, and again further down
                            // under label 3531 among the lines written before strTemp.
                            if (sEmail.Length > 0)
                            {
                                strTemp += StringTable.Get(3313);
                                strTemp += sEmail;
                                strTemp += "\r\n";
                            }
                            // sField7 and sField8 are written under the same label 3364, so when
                            // both are set they appear as two lines of one kind.
                            if (sField7.Length > 0)
                            {
                                strTemp += StringTable.Get(3364);
                                strTemp += sField7;
                                strTemp += "\r\n";
                            }
                            if (sField8.Length > 0)
                            {
                                strTemp += StringTable.Get(3364);
                                strTemp += sField8;
                                strTemp += "\r\n";
                            }
                            if (sField34.Length > 0)
                            {
                                strTemp += StringTable.Get(3405);
                                strTemp += sField34;
                                strTemp += "\r\n";
                            }
                            if (sField17.Length > 0)
                            {
                                strTemp += StringTable.Get(3416);
                                strTemp += sField17;
                                strTemp += "\r\n";
                            }
                            if (sField33.Length > 0)
                            {
                                strTemp += StringTable.Get(3439);
                                strTemp += sField33;
                                strTemp += "\r\n";
                            }
                            if (sField38.Length > 0)
                            {
                                strTemp += StringTable.Get(3458);
                                strTemp += sField38;
                                strTemp += "\r\n";
                            }
                            if (sField39.Length > 0)
                            {
                                strTemp += StringTable.Get(3487);
                                strTemp += sField39;
                                strTemp += "\r\n";
                            }
                            // The update line is written even when no timestamp was read, leaving
                            // its label with an empty value. The text from entry 3507 follows as
                            // the record's last line.
                            strTemp += StringTable.Get(3498);
                            strTemp += sUpdated;
                            strTemp += "\r\n";
                            strTemp += StringTable.Get(3507);
                            strTemp += "\r\n";

                            // The Write calls with a number use the (string, int) overload, which
                            // formats the string and passes the number as an argument; they do not
                            // limit the output to that many characters. Values from the input are
                            // written with the plain overload, so a brace in them is kept as text.
                            objVCFFile.Write(StringTable.Get(2513), 43);
                            // The lines written to the file before strTemp each end with an
                            // explicit CRLF, matching the line endings used inside strTemp.
                            objVCFFile.Write("\r\n", 2);
                            // REV appears only when a timestamp line was parsed for this contact,
                            // and it carries the reformatted date rather than the raw text.
                            if (sRevision.Length > 0)
                            {
                                objVCFFile.Write(StringTable.Get(2600), 6);
                                objVCFFile.Write(sRevision);
                                objVCFFile.Write("\r\n", 2);
                            }
                            // NICKNAME: is always written. If the contact has no family name,
                            // given name or e-mail, the line stays empty after the colon.
                            objVCFFile.Write("NICKNAME:", 9);
                            if (sFamilyName.Length > 0 || sGivenName.Length > 0)
                            {
                                // With both names set, the nickname is the family name, the text
                                // from entry 3526, then the given name. With only one name it is
                                // just that name, because the separator follows only a family
                                // name.
                                if (sFamilyName.Length > 0)
                                {
                                    objVCFFile.Write(sFamilyName);
                                    objVCFFile.Write(StringTable.Get(3526), 2);
                                }
                                if (sGivenName.Length > 0)
                                    objVCFFile.Write(sGivenName);
                            }
                            else if (sEmail.Length > 0)
                            {
                                // Without any name, the nickname is the part of the e-mail before
                                // the first @, or the whole e-mail if it has no @.
                                int nPos = sEmail.IndexOf('@', 0);
                                if (nPos != -1)
                                {
                                    string strTempNickname = sEmail.Substring(0, nPos);
                                    objVCFFile.Write(strTempNickname);
                                }
                                else
                                    objVCFFile.Write(sEmail);
                            }
                            objVCFFile.Write("\r\n", 2);
                            // This e-mail line is written only when an e-mail was read.
                            if (sEmail.Length > 0)
                            {
                                objVCFFile.Write(StringTable.Get(3531), 4);
                                objVCFFile.Write(sEmail);
                                objVCFFile.Write("\r\n", 2);
                            }

                            // BDAY is written with no value for every contact.
                            string strTemp1 = "BDAY:";
                            objVCFFile.Write(strTemp1, strTemp1.Length);
                            objVCFFile.Write("\r\n", 2);
                            strTemp1 = "x-wm-custom:";
                            objVCFFile.Write(strTemp1, strTemp1.Length);
                            // '\x0022' is the double quote character. This line therefore reads
                            // x-wm-custom: followed by the quoted text END:VCARD, and the argument
                            // 5 changes nothing because that text has no placeholders.
                            char chQuote = '\x0022';
                            objVCFFile.Write(chQuote.ToString(), 1);
                            objVCFFile.Write("END:VCARD", 5);
                            objVCFFile.Write(chQuote.ToString(), 1);
                            objVCFFile.Write("\r\n", 2);
                            // The second CRLF leaves a blank line before the main part in strTemp.
                            // The CRLF after strTemp, which already ends in a line break, leaves
                            // another blank line before the next record.
                            objVCFFile.Write("\r\n", 2);
                            objVCFFile.Write(strTemp);
                            objVCFFile.Write("\r\n", 2);

                        }
                        //check for boundary
                        if (isInBody && !isOutOfBody)
                        {
                            // The table is rebuilt from StringTable for each body line. Each entry
                            // pairs a prefix that must start the line with a second string that is
                            // also removed from it. The index of an entry decides, through the
                            // switch below, which variable its value fills. Adding, removing or
                            // reordering entries therefore changes where every later value goes.
                            string[][] array = new string[][]
                            {
                                new string[] { StringTable.Get(3613), StringTable.Get(3628) },
                                new string[] { StringTable.Get(3645), StringTable.Get(3668) },
                                new string[] { StringTable.Get(3693), StringTable.Get(3718) },
                                new string[] { StringTable.Get(3745), StringTable.Get(3766) },
                                new string[] { StringTable.Get(3789), StringTable.Get(3810) },
                                new string[] { StringTable.Get(3833), StringTable.Get(3850) },
                                new string[] { StringTable.Get(3869), StringTable.Get(3884) },
                                new string[] { StringTable.Get(3901), StringTable.Get(3918) },
                                new string[] { StringTable.Get(3937), StringTable.Get(3954) },
                                new string[] { StringTable.Get(3973), StringTable.Get(3998) },
                                new string[] { StringTable.Get(4025), StringTable.Get(4046) },
                                new string[] { StringTable.Get(4069), StringTable.Get(4090) },
                                new string[] { StringTable.Get(4113), StringTable.Get(4144) },
                                new string[] { StringTable.Get(4177), StringTable.Get(4200) },
                                new string[] { StringTable.Get(4225), StringTable.Get(4250) },
                                new string[] { StringTable.Get(4277), StringTable.Get(4310) },
                                new string[] { StringTable.Get(4345), StringTable.Get(4368) },
                                new string[] { StringTable.Get(4393), StringTable.Get(4418) },
                                new string[] { StringTable.Get(4445), StringTable.Get(4472) },
                                new string[] { StringTable.Get(4501), StringTable.Get(4522) },
                                new string[] { StringTable.Get(4545), StringTable.Get(4568) },
                                new string[] { StringTable.Get(4593), StringTable.Get(4620) },
                                new string[] { StringTable.Get(4649), StringTable.Get(4676) },
                                new string[] { StringTable.Get(4705), StringTable.Get(4730) },
                                new string[] { StringTable.Get(4757), StringTable.Get(4776) },
                                new string[] { StringTable.Get(4797), StringTable.Get(4818) },
                                new string[] { StringTable.Get(4841), StringTable.Get(4866) },
                                new string[] { StringTable.Get(4893), StringTable.Get(4918) },
                                new string[] { StringTable.Get(4945), StringTable.Get(4976) },
                                new string[] { StringTable.Get(5009), StringTable.Get(5032) },
                                new string[] { StringTable.Get(5057), StringTable.Get(5082) },
                                new string[] { StringTable.Get(5109), StringTable.Get(5138) },
                                new string[] { StringTable.Get(5169), StringTable.Get(5190) },
                                new string[] { StringTable.Get(5213), StringTable.Get(5230) },
                                new string[] { StringTable.Get(5249), StringTable.Get(5268) },
                                new string[] { StringTable.Get(5289), StringTable.Get(5312) },
                                new string[] { StringTable.Get(5337), StringTable.Get(5362) },
                                new string[] { StringTable.Get(5389), StringTable.Get(5410) },
                                new string[] { StringTable.Get(5433), StringTable.Get(5460) },
                                new string[] { StringTable.Get(5489), StringTable.Get(5510) },
                            };
                            // Entries are tried in order, and the search stops at the first match.
                            // A shorter prefix placed before a longer one that begins with it
                            // would take that line.
                            foreach (string[] item in array)
                            {
                                string strOldString = item[0];
                                string strNewString = item[1];
                                // The start test ignores case using the current culture, but
                                // Replace is case-sensitive. A prefix that differs from the line
                                // only in case is matched here yet stays in the stored value.
                                // Replace also removes every occurrence of both strings anywhere
                                // in the line, not only at its start.
                                if (strLine.IndexOf(strOldString, 0, StringComparison.CurrentCultureIgnoreCase) == 0)
                                {
                                    strLine = strLine.Replace(strOldString, "");
                                    strLine = strLine.Replace(strNewString, "");

                                    //Have to do something with updated so formating date/time it is , before setting/
                                    if (item == array[37])
                                    {
                                        // Entry 37 is the timestamp, found by comparing item by
                                        // reference with this same array's entry. Its value is
                                        // split as year-month-day hour:min:sec, each piece cut at
                                        // its separator. For example, "2012-03-05 14:07:09" gives
                                        // 2012, 03, 05, 14, 07 and 09.
                                        string strYear = string.Empty;
                                        string strDate = string.Empty;
                                        string strMonth = string.Empty;
                                        string strHour = string.Empty;
                                        string strMin = string.Empty;
                                        string strSecond = string.Empty;

                                        string strUpdatedTime = strLine;

                                        // The year is the text before the first '-', trimmed to
                                        // its last four characters, so " 2012" with a leading
                                        // space becomes "2012".
                                        int nTokenPosition = strUpdatedTime.IndexOf('-', 0);
                                        if (nTokenPosition != -1)
                                        {
                                            strYear = strUpdatedTime.Substring(0, nTokenPosition);
                                            if (strYear.Length > 4) strYear = strYear.Substring(strYear.Length - 4, 4);
                                            strUpdatedTime = strUpdatedTime.Remove(0, nTokenPosition + 1);
                                        }
                                        // Month and day keep only their first two characters, and
                                        // the day ends at the first space.
                                        nTokenPosition = strUpdatedTime.IndexOf('-', 0);
                                        if (nTokenPosition != -1)
                                        {
                                            strMonth = strUpdatedTime.Substring(0, nTokenPosition);
                                            if (strMonth.Length > 2) strMonth = strMonth.Substring(0, 2);
                                            strUpdatedTime = strUpdatedTime.Remove(0, nTokenPosition + 1);
                                        }
                                        // Without a space, the whole remainder becomes the day and
                                        // is not cut to two characters. The time search below then
                                        // runs on that same remainder.
                                        nTokenPosition = strUpdatedTime.IndexOf(' ', 0);
                                        if (nTokenPosition != -1)
                                        {
                                            strDate = strUpdatedTime.Substring(0, nTokenPosition);
                                            if (strDate.Length > 2) strDate = strDate.Substring(0, 2);
                                            strUpdatedTime = strUpdatedTime.Remove(0, nTokenPosition + 1);
                                        }
                                        else
                                            strDate = strUpdatedTime;
                                        // Hour and minute end at the first and second ':', and the
                                        // seconds are whatever follows, cut to two characters.
                                        // Minute and seconds are read only when both colons exist,
                                        // so "14:07" gives 14:00:00.
                                        nTokenPosition = strUpdatedTime.IndexOf(':', 0);
                                        if (nTokenPosition != -1)
                                        {
                                            strHour = strUpdatedTime.Substring(0, nTokenPosition);
                                            if (strHour.Length > 2) strHour = strHour.Substring(0, 2);
                                            strUpdatedTime = strUpdatedTime.Remove(0, nTokenPosition + 1);
                                        }
                                        nTokenPosition = strUpdatedTime.IndexOf(':', 0);
                                        if (nTokenPosition != -1)
                                        {
                                            strMin = strUpdatedTime.Substring(0, nTokenPosition);
                                            if (strMin.Length > 2) strMin = strMin.Substring(0, 2);
                                            strUpdatedTime = strUpdatedTime.Remove(0, nTokenPosition + 1);
                                            strSecond = strUpdatedTime;
                                            if (strSecond.Length > 2) strSecond = strSecond.Substring(0, 2);
                                        }
                                        // A stamp with no time part gets midnight. A missing date
                                        // part stays an empty string and Convert.ToInt32 throws on
                                        // it, as it does on non-digits; the exception ends the
                                        // whole conversion through the outer catch.
                                        if (strHour.Length <= 0) strHour = "0";
                                        if (strMin.Length <= 0) strMin = "0";
                                        if (strSecond.Length <= 0) strSecond = "0";
                                        int nYear = Convert.ToInt32(strYear);
                                        int nMonth = Convert.ToInt32(strMonth);
                                        int nDate = Convert.ToInt32(strDate);
                                        int nHour = Convert.ToInt32(strHour);
                                        int nMin = Convert.ToInt32(strMin);
                                        int nSec = Convert.ToInt32(strSecond);

                                        // The DateTime constructor throws on out-of-range values
                                        // such as month 13 or day 31 in April. Like a parse
                                        // failure, this ends the whole conversion.
                                        DateTime d = new DateTime(nYear, nMonth, nDate, nHour, nMin, nSec);
                                        // 14:07:09 becomes "20120305T140709Z"; the Z is a literal
                                        // and no time-zone conversion is done.
                                        string strFinalRev = d.ToString("yyyyMMddTHHmmssZ");
                                        //convert the string for REV
                                        sRevision = strFinalRev;
                                        // sUpdated is built from the unparsed value with '-' and
                                        // ':' removed and every space turned into T. It keeps any
                                        // text beyond the seconds, while sRevision holds only the
                                        // six parsed parts. The break below leaves the table loop,
                                        // so the timestamp never reaches the switch.
                                        strLine = strLine.Replace("-", "");
                                        strLine = strLine.Replace(":", "");
                                        //remove : and - sign
                                        sUpdated = strLine;
                                        sUpdated = sUpdated.Replace("-", "");
                                        sUpdated = sUpdated.Replace(":", "");
                                        sUpdated = sUpdated.Replace(" ", "T");
                                        sUpdated += "Z";
                                        //end code

                                        break;
                                    }

                                    // For every other entry, all '-' and ':' characters are
                                    // removed from the value before it is stored, so a value
                                    // written as 555-1234 is kept as 5551234.
                                    strLine = strLine.Replace("-", "");
                                    strLine = strLine.Replace(":", "");
                                    // Array.IndexOf finds the entry's position by reference.
                                    // Entries 4, 25, 28 to 31 and 36 have no case, so their lines
                                    // are used up and dropped, and no later entry gets a chance at
                                    // them.
                                    switch (Array.IndexOf(array, item))
                                    {
                                        case 0:
                                            sPrefix = strLine;
                                            break;
                                        case 1:
                                            sGivenName = strLine;
                                            break;
                                        case 2:
                                            sMiddleName = strLine;
                                            break;
                                        case 3:
                                            sFamilyName = strLine;
                                            break;
                                        case 5:
                                            sSuffix = strLine;
                                            break;
                                        case 6:
                                            sEmail = strLine;
                                            break;
                                        case 7:
                                            sField7 = strLine;
                                            break;
                                        case 8:
                                            sField8 = strLine;
                                            break;
                                        case 9:
                                            sField9 = strLine;
                                            break;
                                        case 10:
                                            sField10 = strLine;
                                            break;
                                        case 11:
                                            sField11 = strLine;
                                            break;
                                        case 12:
                                            sField12 = strLine;
                                            break;
                                        case 13:
                                            sField13 = strLine;
                                            break;
                                        case 14:
                                            sField14 = strLine;
                                            break;
                                        case 15:
                                            sField15 = strLine;
                                            break;
                                        case 16:
                                            sField16 = strLine;
                                            break;
                                        case 17:
                                            sField17 = strLine;
                                            break;
                                        case 18:
                                            sField18 = strLine;
                                            break;
                                        case 19:
                                            sField19 = strLine;
                                            break;
                                        case 20:
                                            sField20 = strLine;
                                            break;
                                        case 21:
                                            sField21 = strLine;
                                            break;
                                        case 22:
                                            sField22 = strLine;
                                            break;
                                        case 23:
                                            sField23 = strLine;
                                            break;
                                        case 24:
                                            sField24 = strLine;
                                            break;
                                        case 26:
                                            sField26 = strLine;
                                            break;
                                        case 27:
                                            sField27 = strLine;
                                            break;
                                        case 32:
                                            sField32 = strLine;
                                            break;
                                        case 33:
                                            sField33 = strLine;
                                            break;
                                        case 34:
                                            sField34 = strLine;
                                            break;
                                        case 35:
                                            sField35 = strLine;
                                            break;
                                        case 38:
                                            sField38 = strLine;
                                            break;
                                        case 39:
                                            sField39 = strLine;
                                            break;
                                        default:
                                            break;
                                    }
                                    // This break stops the search after the first matching entry,
                                    // whether or not that entry stored a value.
                                    break;
                                }
                            }
                        }


                    }//while object while ((strLine = objMBXFile.ReadLine())!=null)
                    //close the file
                    objMBXFile.Close();
                }
                //close the file
                objVCFFile.Close();
            }//end of try
            catch
            {
                if (objMBXFile != null)
                    objMBXFile.Close();
                if (objVCFFile != null)
                    objVCFFile.Close();
                // Rethrowing with no operand passes the same exception on with its original stack
                // trace, after both files are closed.
                throw;
            }
        }
    }
}
