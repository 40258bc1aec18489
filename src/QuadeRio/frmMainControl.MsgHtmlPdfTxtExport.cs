/*
 * Exports every mailbox path in srcMboxFiles through one of four near-identical methods, which
 * differ only in the number passed as the second argument of ReadFolderStructure (2, 1, 5 or 6).
 * For each mailbox, a method rebuilds under the folder typed in OutputPathTextBox the mailbox's
 * folder path relative to strSourceDirectory, creating directories as it goes, and hands that
 * destination and the source path to ReadFolderStructure. IsCancelled is checked between
 * mailboxes. Afterwards CompleteConversion runs, a status dialog is shown, a second notice follows
 * when blDemo is set, the output folder is opened in Explorer and the path from GetReportPath is
 * started.
 */
using System;
using System.IO;
using System.Diagnostics;
using EmbeddedResources;

namespace QuadeRio
{
	public partial class frmMainControl : System.Windows.Forms.Form
	{
        /// <summary>
        /// Exports every mailbox with 2 as ReadFolderStructure's second argument, then finishes the
        /// run and reports the outcome. All steps run in sequence inside this method, so the
        /// dialogs, Explorer and the report appear only after the last mailbox is handled or the
        /// loop stops on cancellation.
        /// </summary>
        private void ExportMailToHtmlFormat2()
        {
            // An exception not caught by the inner handlers, for example one thrown by
            // ReadFolderStructure, reaches the outer catch and ends the whole export: the
            // remaining mailboxes are skipped, and CompleteConversion and the completion dialogs
            // never run.
            try
            {
                // count is the length of the source root; count + 1 skips the root and the
                // separator after it, so what remains of each mailbox path is its path relative to
                // the root.
                int count = strSourceDirectory.Length;
                int i = 0;
                // i indexes srcMboxFiles and is advanced only at the bottom of the loop, after
                // ReadFolderStructure has returned for the current mailbox.
                while (i < srcMboxFiles.Count)
                {
                    // Cancellation is polled once per mailbox, before any folder is built. A
                    // mailbox already handed to ReadFolderStructure is not stopped by this loop,
                    // and the status text below reports the interruption.
                    if (IsCancelled)
                    {
                        break;
                    }
                    string destPath = string.Empty;
                    string mailuser = string.Empty;
                    // The last separator in the source root marks where its final folder name
                    // starts; -1 means the root contains no backslash, and the output folder is
                    // then used as it is.
                    int found = strSourceDirectory.LastIndexOf('\\');

                    if (found != -1)
                    {
                        mailuser = strSourceDirectory.Substring(found + 1);

                        destPath = mailuser;
                        // Any failure while building or creating this folder is swallowed and
                        // destPath keeps the value it had reached. The later CreateDirectory calls
                        // or ReadFolderStructure then run into the same problem.
                        try
                        {
                            destPath = OutputPathTextBox.Text + "\\" + destPath;
                            if (destPath.Length > 5)
                            {
                                string lastcheck = destPath.Substring(destPath.Length - 5, 5);
                                if (lastcheck == ":\\Mail")
                                    destPath = destPath.Replace(":\\Mail", "");
                            }
                            // Directory.CreateDirectory also creates missing parent folders, so
                            // this works even when the output path does not exist yet.
                            if (!Directory.Exists(destPath))
                            {
                                Directory.CreateDirectory(destPath);
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                        destPath = OutputPathTextBox.Text;


                    //add directory

                    string withoutdrive = string.Empty;
                    // If the mailbox path is not longer than count + 1, Substring throws and the
                    // catch falls back to an empty relative path instead of aborting the export.
                    try
                    {
                        withoutdrive = srcMboxFiles[i].ToString().Substring(count + 1);
                        if (withoutdrive.Length > 5)
                        {
                            string lastcheck = withoutdrive.Substring(withoutdrive.Length - 5, 5);
                            if (lastcheck == ":\\Mail")
                                withoutdrive = withoutdrive.Replace(":\\Mail", "");
                        }
                    }
                    catch { withoutdrive = string.Empty; }
                    // Recomputed from the same root as before, so the loop below runs only when
                    // the root contains a backslash. Otherwise destPath stays at the output folder
                    // and no subfolders are made.
                    found = strSourceDirectory.LastIndexOf('\\');
                    if (found != -1)
                        while (found != -1)
                        {
                            // Each pass takes the leading folder name off the relative path.
                            // Tracing "Local\Mail.sbd\Inbox": the first pass finds "Local", the
                            // second "Mail.sbd", and the third finds no separator in "Inbox".
                            found = withoutdrive.IndexOf('\\');
                            if (found != -1)
                            {
                                // Both branches append Direc to destPath, and only the branch for
                                // a missing folder creates it, so destPath always follows the
                                // source nesting one level per pass.
                                string Direc = withoutdrive.Substring(0, found);
                                if (!Directory.Exists(destPath + "\\" + Direc))
                                {
                                    destPath = destPath + "\\" + Direc;
                                    Directory.CreateDirectory(destPath);
                                }
                                else
                                    destPath = destPath + "\\" + Direc;

                                // Removing the name and its separator shortens the string, so
                                // IndexOf finally returns -1 and the loop reaches the branch for
                                // the last segment.
                                withoutdrive = withoutdrive.Remove(0, found + 1);
                            }
                            else
                            {
                                //end of directory
                                if (withoutdrive.ToLower().EndsWith(".sbd") || withoutdrive.ToLower().EndsWith(".inbox") || withoutdrive.ToLower().EndsWith(".sent") || withoutdrive.ToLower().EndsWith(".trash") || withoutdrive.ToLower().EndsWith(".drafts") || withoutdrive.ToLower().EndsWith(".outbox") || withoutdrive.ToLower().EndsWith(".deleted") || withoutdrive.ToLower().EndsWith(".msf") || withoutdrive.ToLower().EndsWith(".dat") || withoutdrive.ToLower().EndsWith(StringTable.GetString(195)))
                                {
                                    string File_Type = withoutdrive;
                                    if (!Directory.Exists(destPath + "\\" + File_Type))
                                    {
                                        destPath = destPath + "\\" + File_Type;
                                        Directory.CreateDirectory(destPath);
                                        // Both branches stop the loop here, so the last segment is
                                        // appended to destPath exactly once.
                                        break;
                                    }
                                    else
                                        destPath = destPath + "\\" + File_Type;
                                    break;
                                }

                            }
                        }

                    //end directory
                    ReadFolderStructure(i, 2, null, destPath, srcMboxFiles[i].ToString(),"");
                    // The mailbox was passed to ReadFolderStructure with its index, 2, the
                    // finished destPath and its own source path; the index advances only after
                    // that call.
                    i++;
                }

                
                // The status names the outcome first, then the trimmed output path; a cancelled
                // run still reaches this point and is reported as interrupted.
                string strStatus;
                if (IsCancelled)
                    strStatus = "Process interrupted!";
                else
                    strStatus = "Completed.\n\n";


                strStatus += "Emails exported to: " + OutputPathTextBox.Text.Trim();
                
                // The untrimmed text is kept for the Explorer step, while the message above shows
                // the trimmed text.
                string strLastPath = OutputPathTextBox.Text;

      
                // CompleteConversion runs before any dialog, on cancellation as well as on a
                // normal finish.
                CompleteConversion();
                TopMostMessageBox.Show(strStatus, strMessageBoxCaption);


                // In demo mode a second notice follows. WizardForm.blFullTrialSaving chooses
                // between the text for the per-folder email limit and the text for the
                // folder-count limit.
                if (blDemo == true)
                {
                    //if full trial saving is on Dialog message will change to display full email saved
                    if (WizardForm.blFullTrialSaving == true)
                        strStatus = "Please note that demo version allows exporting only five emails in every folder. " + Environment.NewLine + "If you want to export all Emails Please purchase the full version";
                    else
                        strStatus = "Please note that demo version allows exporting only five folders.\n" + "If you want to export all folders Please purchase the full version";

                    TopMostMessageBox.Show(strStatus, strMessageBoxCaption);
                }

                // Explorer is started only if the output folder exists, so a missing output path
                // opens nothing.
                if (Directory.Exists(strLastPath))
                {
                    Process.Start("explorer.exe", strLastPath);
                }
                // Any failure to start the path from GetReportPath is ignored, so the export still
                // ends without an error dialog.
                try
                {
                    Process.Start(GetReportPath(OutputPathTextBox.Text.Trim()));
                }
                catch
                {
                }
            }

            catch (Exception ex)
            {
                // Only the exception message is shown, with no caption, unlike the other dialogs
                // in this method, which use strMessageBoxCaption.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Exports every mailbox the same way as ExportMailToHtmlFormat2, with the same folder
        /// mapping and wrap-up, but passes 1 as ReadFolderStructure's second argument.
        /// </summary>
        private void ExportMailToMsgFormat1()
        {
            try
            {
                // Same steps as ExportMailToHtmlFormat2. The source folder length is the prefix
                // removed from each mailbox path to get its relative folder path.
                int count = strSourceDirectory.Length;
                int i = 0;
                // One pass per entry in srcMboxFiles; the list is read by index, and each entry's
                // ToString() is the source path.
                while (i < srcMboxFiles.Count)
                {
                    if (IsCancelled)
                    {
                        break;
                    }
                    string destPath = string.Empty;
                    string mailuser = string.Empty;
                    // The user folder below is taken from the root's last path segment, so all
                    // mailboxes share one top folder under the output path.
                    int found = strSourceDirectory.LastIndexOf('\\');

                    if (found != -1)
                    {
                        mailuser = strSourceDirectory.Substring(found + 1);

                        destPath = mailuser;
                        try
                        {
                            // The output text is used exactly as typed, without trimming, when
                            // destPath is built.
                            destPath = OutputPathTextBox.Text + "\\" + destPath;
                            if (destPath.Length > 5)
                            {
                                string lastcheck = destPath.Substring(destPath.Length - 5, 5);
                                if (lastcheck == ":\\Mail")
                                    destPath = destPath.Replace(":\\Mail", "");
                            }
                            if (!Directory.Exists(destPath))
                            {
                                Directory.CreateDirectory(destPath);
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                        destPath = OutputPathTextBox.Text;


                    //add directory

                    string withoutdrive = string.Empty;
                    try
                    {
                        // Relative path of the current mailbox; a path too short for the root
                        // makes this throw, and the catch below empties it.
                        withoutdrive = srcMboxFiles[i].ToString().Substring(count + 1);
                        if (withoutdrive.Length > 5)
                        {
                            string lastcheck = withoutdrive.Substring(withoutdrive.Length - 5, 5);
                            if (lastcheck == ":\\Mail")
                                withoutdrive = withoutdrive.Replace(":\\Mail", "");
                        }
                    }
                    catch { withoutdrive = string.Empty; }
                    // When the root contains no backslash the loop is skipped and the mailbox goes
                    // straight into the output folder.
                    found = strSourceDirectory.LastIndexOf('\\');
                    if (found != -1)
                        while (found != -1)
                        {
                            // A separator means at least one more folder level remains to be
                            // mapped before the last segment.
                            found = withoutdrive.IndexOf('\\');
                            if (found != -1)
                            {
                                string Direc = withoutdrive.Substring(0, found);



                                if (!Directory.Exists(destPath + "\\" + Direc))
                                {
                                    destPath = destPath + "\\" + Direc;
                                    Directory.CreateDirectory(destPath);
                                }
                                else
                                    destPath = destPath + "\\" + Direc;

                                // After this removal the next pass works on the rest of the
                                // relative path, one level deeper.
                                withoutdrive = withoutdrive.Remove(0, found + 1);

                            }
                            else
                            {
                                //end of directory
                                if (withoutdrive.ToLower().EndsWith(".sbd") || withoutdrive.ToLower().EndsWith(".inbox") || withoutdrive.ToLower().EndsWith(".sent") || withoutdrive.ToLower().EndsWith(".trash") || withoutdrive.ToLower().EndsWith(".drafts") || withoutdrive.ToLower().EndsWith(".outbox") || withoutdrive.ToLower().EndsWith(".deleted") || withoutdrive.ToLower().EndsWith(".msf") || withoutdrive.ToLower().EndsWith(".dat") || withoutdrive.ToLower().EndsWith(StringTable.GetString(195)))
                                {

                                    // The mailbox's own name becomes the deepest folder only when
                                    // its ending is in the list above.
                                    string File_Type = withoutdrive;



                                    if (!Directory.Exists(destPath + "\\" + File_Type))
                                    {
                                        destPath = destPath + "\\" + File_Type;
                                        Directory.CreateDirectory(destPath);
                                        break;
                                    }
                                    else
                                        destPath = destPath + "\\" + File_Type;
                                    // The break ends the walk; without a listed ending, the walk
                                    // ends instead because found is -1.
                                    break;
                                }

                            }
                        }

                    //end directory


                    ReadFolderStructure(i, 1, null, destPath, srcMboxFiles[i].ToString(),"");

                    // The index moves on only after ReadFolderStructure has returned, and
                    // cancellation is checked again at the top.
                    i++;
                }


                
                string strStatus;
                if (IsCancelled)
                    strStatus = "Process interrupted!";
                else
                    strStatus = "Completed.\n\n";


                strStatus += "Emails exported to: " + OutputPathTextBox.Text.Trim();
                
                string strLastPath = OutputPathTextBox.Text;
               
                // CompleteConversion runs before the completion and demo dialogs, whether or not
                // the run was cancelled.
                CompleteConversion();
                TopMostMessageBox.Show(strStatus, strMessageBoxCaption);

                

                // The demo notice is a separate dialog shown after the status dialog, never
                // instead of it.
                if (blDemo == true)
                {
                    //if full trial saving is on Dialog message will change to display full email saved
                    if (WizardForm.blFullTrialSaving == true)
                        strStatus = "Please note that demo version allows exporting only five emails in every folder. " + Environment.NewLine + "If you want to export all Emails Please purchase the full version";
                    else
                        strStatus = "Please note that demo version allows exporting only five folders.\n" + "If you want to export all folders Please purchase the full version";

                    TopMostMessageBox.Show(strStatus, strMessageBoxCaption);
                }

                // Explorer is only opened for an existing folder, using the untrimmed path saved
                // above.
                if (Directory.Exists(strLastPath))
                {
                    System.Diagnostics.Process.Start("explorer.exe", strLastPath);
                }
                try
                {
                    // The report is started on a best-effort basis: exceptions from GetReportPath
                    // or from starting the process are swallowed.
                    Process.Start(GetReportPath(OutputPathTextBox.Text.Trim()));
                }
                catch
                {
                }
            }

            catch (Exception ex)
            {
                // Errors that escape the loop end the export here without calling
                // CompleteConversion.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Exports every mailbox with the same folder mapping, dialogs and report step as the HTML
        /// export, passing 5 as ReadFolderStructure's second argument.
        /// </summary>
        private void ExportMailToPdfFormat5()
        {
            try
            {
                // Same steps as ExportMailToHtmlFormat2, using source folder length to strip the
                // prefix from each mailbox path.
                int count = strSourceDirectory.Length;
                int i = 0;
                // The mailboxes are handled in list order, one ReadFolderStructure call per entry
                // unless IsCancelled stops the loop first.
                while (i < srcMboxFiles.Count)
                {
                    if (IsCancelled)
                    {
                        break;
                    }
                    string destPath = string.Empty;
                    string mailuser = string.Empty;
                    int found = strSourceDirectory.LastIndexOf('\\');

                    if (found != -1)
                    {
                        // Text after the root's last backslash is the user folder created under
                        // the output path.
                        mailuser = strSourceDirectory.Substring(found + 1);
                        destPath = mailuser;
                        try
                        {
                            destPath = OutputPathTextBox.Text + "\\" + destPath;
                            if (destPath.Length > 5)
                            {
                                string lastcheck = destPath.Substring(destPath.Length - 5, 5);
                                if (lastcheck == ":\\Mail")
                                    destPath = destPath.Replace(":\\Mail", "");
                            }
                            // The user folder is created once per mailbox if it is missing; later
                            // mailboxes find it already there.
                            if (!Directory.Exists(destPath))
                            {
                                Directory.CreateDirectory(destPath);
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                        destPath = OutputPathTextBox.Text;


                    //add directory

                    string withoutdrive = string.Empty;
                    try
                    {
                        // Stripping count + 1 characters removes the root and its separator,
                        // leaving only the nested folder path and the mailbox name.
                        withoutdrive = srcMboxFiles[i].ToString().Substring(count + 1);
                        if (withoutdrive.Length > 5)
                        {
                            string lastcheck = withoutdrive.Substring(withoutdrive.Length - 5, 5);
                            if (lastcheck == ":\\Mail")
                                withoutdrive = withoutdrive.Replace(":\\Mail", "");
                        }
                    }
                    catch { withoutdrive = string.Empty; }
                    found = strSourceDirectory.LastIndexOf('\\');
                    if (found != -1)
                        while (found != -1)
                        {
                            // Returns -1 once only the mailbox name is left, which sends the walk
                            // to the last-segment branch.
                            found = withoutdrive.IndexOf('\\');
                            if (found != -1)
                            {
                                string Direc = withoutdrive.Substring(0, found);



                                if (!Directory.Exists(destPath + "\\" + Direc))
                                {
                                    destPath = destPath + "\\" + Direc;
                                    Directory.CreateDirectory(destPath);
                                }
                                else
                                    destPath = destPath + "\\" + Direc;

                                // Because the text shrinks on every pass, the walk ends after as
                                // many passes as there are separators, plus one.
                                withoutdrive = withoutdrive.Remove(0, found + 1);

                            }
                            else
                            {
                                //end of directory
                                if (withoutdrive.ToLower().EndsWith(".sbd") || withoutdrive.ToLower().EndsWith(".inbox") || withoutdrive.ToLower().EndsWith(".sent") || withoutdrive.ToLower().EndsWith(".trash") || withoutdrive.ToLower().EndsWith(".drafts") || withoutdrive.ToLower().EndsWith(".outbox") || withoutdrive.ToLower().EndsWith(".deleted") || withoutdrive.ToLower().EndsWith(".msf") || withoutdrive.ToLower().EndsWith(".dat") || withoutdrive.ToLower().EndsWith(StringTable.GetString(195)))
                                {

                                    // The last segment is used as a folder name as it is, with its
                                    // original case, because only the test above lowercases it.
                                    string File_Type = withoutdrive;



                                    if (!Directory.Exists(destPath + "\\" + File_Type))
                                    {
                                        destPath = destPath + "\\" + File_Type;
                                        Directory.CreateDirectory(destPath);
                                        break;
                                    }
                                    else
                                        destPath = destPath + "\\" + File_Type;
                                    // The walk always ends after the last segment, whether or not
                                    // its folder already existed.
                                    break;
                                }

                            }
                        }

                    //end directory


                    ReadFolderStructure(i, 5, null, destPath, srcMboxFiles[i].ToString(),"");

                    // The next mailbox rebuilds destPath from the output path, so folders appended
                    // for this mailbox do not carry over.
                    i++;
                }


                string strStatus;
                if (IsCancelled)
                    strStatus = "Process interrupted!";
                else
                    strStatus = "Completed.\n\n";


                strStatus += "Emails exported to: " + OutputPathTextBox.Text.Trim();
                
                string strLastPath = OutputPathTextBox.Text;
               
                // CompleteConversion finishes the run before the result dialog is shown.
                CompleteConversion();
                TopMostMessageBox.Show(strStatus, strMessageBoxCaption);

                

                // The demo notice is shown only when blDemo is true, after the status dialog.
                if (blDemo == true)
                {
                    //if full trial saving is on Dialog message will change to display full email saved
                    if (WizardForm.blFullTrialSaving == true)
                        strStatus = "Please note that demo version allows exporting only five emails in every folder. " + Environment.NewLine + "If you want to export all Emails Please purchase the full version";
                    else
                        strStatus = "Please note that demo version allows exporting only five folders.\n" + "If you want to export all folders Please purchase the full version";

                    TopMostMessageBox.Show(strStatus, strMessageBoxCaption);
                }

                if (Directory.Exists(strLastPath))
                {
                    System.Diagnostics.Process.Start("explorer.exe", strLastPath);
                }
                try
                {
                    // Failures to open the report are ignored so that they do not reach the outer
                    // error dialog.
                    Process.Start(GetReportPath(OutputPathTextBox.Text.Trim()));
                }
                catch
                {
                }
            }

            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }


        /// <summary>
        /// Exports every mailbox with the same folder mapping and wrap-up as the HTML export,
        /// passing 6 as ReadFolderStructure's second argument.
        /// </summary>
        private void ExportMailToTextFormat6()
        {
            try
            {
                // Same steps as ExportMailToHtmlFormat2, using source folder length to strip the
                // prefix from each mailbox path.
                int count = strSourceDirectory.Length;
                int i = 0;
                // Entries are read from srcMboxFiles by index and stay in list order.
                while (i < srcMboxFiles.Count)
                {
                    if (IsCancelled)
                    {
                        break;
                    }
                    string destPath = string.Empty;
                    string mailuser = string.Empty;
                    int found = strSourceDirectory.LastIndexOf('\\');

                    if (found != -1)
                    {
                        // The last segment of the source root names the top folder that holds this
                        // run's output.
                        mailuser = strSourceDirectory.Substring(found + 1);

                        destPath = mailuser;
                        try
                        {
                            // Joined with a backslash, so a path typed with a trailing backslash
                            // produces a doubled separator here.
                            destPath = OutputPathTextBox.Text + "\\" + destPath;
                            if (destPath.Length > 5)
                            {
                                string lastcheck = destPath.Substring(destPath.Length - 5, 5);
                                if (lastcheck == ":\\Mail")
                                    destPath = destPath.Replace(":\\Mail", "");
                            }
                            if (!Directory.Exists(destPath))
                            {
                                Directory.CreateDirectory(destPath);
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                        destPath = OutputPathTextBox.Text;


                    //add directory

                    string withoutdrive = string.Empty;
                    try
                    {
                        // If the mailbox path is not longer than the root plus its separator, this
                        // throws and the relative path becomes empty.
                        withoutdrive = srcMboxFiles[i].ToString().Substring(count + 1);
                        if (withoutdrive.Length > 5)
                        {
                            string lastcheck = withoutdrive.Substring(withoutdrive.Length - 5, 5);
                            if (lastcheck == ":\\Mail")
                                withoutdrive = withoutdrive.Replace(":\\Mail", "");
                        }
                    }
                    catch { withoutdrive = string.Empty; }
                    found = strSourceDirectory.LastIndexOf('\\');
                    if (found != -1)
                        while (found != -1)
                        {
                            // The first backslash separates the next folder level from the rest of
                            // the relative path.
                            found = withoutdrive.IndexOf('\\');
                            if (found != -1)
                            {
                                string Direc = withoutdrive.Substring(0, found);



                                if (!Directory.Exists(destPath + "\\" + Direc))
                                {
                                    destPath = destPath + "\\" + Direc;
                                    Directory.CreateDirectory(destPath);
                                }
                                else
                                    destPath = destPath + "\\" + Direc;

                                // Removing the handled level moves the walk one level deeper for
                                // the next pass.
                                withoutdrive = withoutdrive.Remove(0, found + 1);

                            }
                            else
                            {
                                //end of directory
                                if (withoutdrive.ToLower().EndsWith(".sbd") || withoutdrive.ToLower().EndsWith(".inbox") || withoutdrive.ToLower().EndsWith(".sent") || withoutdrive.ToLower().EndsWith(".trash") || withoutdrive.ToLower().EndsWith(".drafts") || withoutdrive.ToLower().EndsWith(".outbox") || withoutdrive.ToLower().EndsWith(".deleted") || withoutdrive.ToLower().EndsWith(".msf") || withoutdrive.ToLower().EndsWith(".dat") || withoutdrive.ToLower().EndsWith(StringTable.GetString(195)))
                                {

                                    // The mailbox name itself becomes the deepest folder only when
                                    // its ending matched the list above.
                                    string File_Type = withoutdrive;



                                    if (!Directory.Exists(destPath + "\\" + File_Type))
                                    {
                                        destPath = destPath + "\\" + File_Type;
                                        Directory.CreateDirectory(destPath);
                                        break;
                                    }
                                    else
                                        destPath = destPath + "\\" + File_Type;
                                    // The walk stops after the last segment in both branches, so
                                    // destPath gains no further levels.
                                    break;
                                }

                            }
                        }

                    //end directory


                    ReadFolderStructure(i, 6, null, destPath, srcMboxFiles[i].ToString(),"");

                    // Moves to the next mailbox only after ReadFolderStructure has returned for
                    // this one.
                    i++;
                }


                string strStatus;
                if (IsCancelled)
                    strStatus = "Process interrupted!";
                else
                    strStatus = "Completed.\n\n";


                strStatus += "Emails exported to: " + OutputPathTextBox.Text.Trim();
                
                string strLastPath = OutputPathTextBox.Text;
               
              
                // CompleteConversion runs before the result dialog on every path that reaches the
                // end of the loop.
                CompleteConversion();
                TopMostMessageBox.Show(strStatus, strMessageBoxCaption); 


                // Same demo notice as the other exports, except that this one breaks its lines
                // with "\n" instead of Environment.NewLine.
                if (blDemo == true)
                {
                    //if full trial saving is on Dialog message will change to display full email saved
                    if (WizardForm.blFullTrialSaving == true)
                        strStatus = "Please note that demo version allows exporting only five emails in every folder. " + "\n" + "If you want to export all Emails Please purchase the full version";
                    else
                        strStatus = "Please note that demo version allows exporting only five folders.\n" + "If you want to export all folders Please purchase the full version";

                    TopMostMessageBox.Show(strStatus, strMessageBoxCaption);
                }

                if (Directory.Exists(strLastPath))
                {
                    System.Diagnostics.Process.Start("explorer.exe", strLastPath);
                }
                try
                {
                    // Starting the report is best effort; errors from GetReportPath or
                    // Process.Start are swallowed.
                    Process.Start(GetReportPath(OutputPathTextBox.Text.Trim()));
                }
                catch
                {
                }
            }

            catch (Exception ex)
            {
                // Only errors that escape the loop end up here, and CompleteConversion is skipped
                // for them.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
    }
}
