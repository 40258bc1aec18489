/*
 * Turns a list of source mailbox paths into PST storage files through Aspose.Email. For each entry
 * it rebuilds the entry's relative directory path as a folder tree and passes the entry to
 * ReadFolderStructure to fill the chosen folder. The form's checkboxes pick the layout: either one
 * storage file at the output path, or, in directory mode, one file per mailbox name cut out of
 * each source path. They also turn on translation of folder names through GetTranslatedFolderName.
 * The folder kind is picked by matching the lowercased, untranslated name against suffixes held in
 * ResourceGlobal. The run shares state with the rest of the form through IsCancelled, failedFiles,
 * StopProgress and the output path box, and it ends by reporting the result and opening the output
 * folder.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Aspose.Email.Outlook.Pst;
using System.Diagnostics;

namespace QuadeRio
{
    public partial class frmMainControl : Form
    {
        /// <summary>
        /// Converts each entry of srcMboxFiles into the data file(s). Without directory mode, one
        /// storage file is created at the output path. With it, a new file is opened whenever the
        /// mailbox name taken from the source path changes. A failure on one entry is recorded for
        /// the report and the loop moves on. A failure outside the loop shows the exception message and stops the
        /// progress display.
        /// </summary>
        private void ExportMailToPstFormat0()
        {
            // Covers setup, the whole loop and the final report, so an exception that escapes the
            // per-entry handler also skips the result message and the opening of the output
            // folder.
            try
            {
                // Declared outside the loop so that it keeps its value between entries. When an
                // entry yields no new mailbox name, strTmp still equals pstCurrName and the same
                // storage file stays open.
                String strTmp = string.Empty;
                // Name of the mailbox whose storage file is open in directory mode. It is compared
                // with strTmp to decide when to switch files.
                String pstCurrName = string.Empty;
                PersonalStorage pstx = null;
                // Index in the entry path after which the relative folder path begins.
                // Substring(iOffset + 1) skips the separator at that index.
                int iOffset = -1;
                
                // Single-file mode: every entry goes into one storage, and its relative path is
                // measured from the end of strSourceDirectory.
                if (DirectoryModeCheckBox.Checked == false)
                {
                    //create output Pst file
                    pstx = PersonalStorage.Create(OutputPathTextBox.Text.Trim(), FileFormatVersion.Unicode);
                    // The store's display name is the full FileName from the save dialog, not only
                    // its file part.
                    pstx.Store.ChangeDisplayName(SaveFileDialog.FileName);
                    //find out the length of Source directory path, in order to build path for Pst files later
                    iOffset = strSourceDirectory.Length;
                }
                else
                {
                    //create output folder
                    Directory.CreateDirectory(OutputPathTextBox.Text.Trim());
                }

                // Stays true until a directory-mode entry yields no separator position. From then
                // on, name detection is skipped for all later entries and they all go into the
                // single storage created in that case.
                bool blSubFolderFound = true;
                // Set when the entry path has another backslash after its mailbox segment. Folder
                // building then starts at the storage root, and iOffset moves to that backslash so
                // only the rest of the path becomes folders.
                bool blmboxAndFolder = false;
                int i = 0;
                // The counter is advanced only at the bottom of the loop, after the per-entry
                // catch, so a failing entry is recorded and skipped instead of retried.
                while (i < srcMboxFiles.Count)
                {
                    // Per-entry handler: whatever fails while locating folders or reading one
                    // entry lands in failedFiles, and the loop continues with the next entry.
                    try
                    {
                        //cancel splitting process
                        if (IsCancelled == true)
                            break;
                        
                        //check if mbox and folder needs to cope with
                        blmboxAndFolder = false;
                        
                        //new pst file for subfolder/mbox
                        String strPstNewName = String.Empty; 
                        // Mailbox detection and storage switching happen only in directory mode.
                        // In single-file mode the storage created above is used for every entry.
                        if (DirectoryModeCheckBox.Checked == true)
                        {
                            if (blSubFolderFound == true)
                            {
                                // Reset for each entry, because an earlier entry may have moved
                                // iOffset to a later backslash.
                                iOffset = strSourceDirectory.Length;
                                bool blFound = false;
                                // First pattern: a case-insensitive match of strTMPPath followed
                                // by a backslash sets blFound, and the name is then cut further
                                // along in the second branch below.
                                int pos = srcMboxFiles[i].ToString().IndexOf(ResourceGlobal.strTMPPath, 0, StringComparison.CurrentCultureIgnoreCase);
                                if (pos != -1)
                                    pos = srcMboxFiles[i].ToString().IndexOf(ResourceGlobal.strBackSlash, pos, StringComparison.CurrentCultureIgnoreCase);
                                // Reached when strTMPPath or the backslash after it is missing.
                                // Next comes a search for strTMPFolderExtension, and as a last
                                // resort the first backslash at or after the end of
                                // strSourceDirectory.
                                if (pos == -1)
                                {
                                    pos = srcMboxFiles[i].ToString().IndexOf(ResourceGlobal.strTMPFolderExtension, 0, StringComparison.CurrentCultureIgnoreCase);
                                    if (pos == -1)
                                    {
                                        // With no marker at all, the separator right after the
                                        // source directory is used, so the mailbox name is the
                                        // first path component under strSourceDirectory.
                                        pos = srcMboxFiles[i].ToString().IndexOf(ResourceGlobal.strBackSlash, strSourceDirectory.Length, StringComparison.CurrentCultureIgnoreCase);                                   
                                    }
                                    else
                                    {
                                        pos = srcMboxFiles[i].ToString().IndexOf(ResourceGlobal.strBackSlash, pos, StringComparison.CurrentCultureIgnoreCase);
                                        if (pos != -1)
                                        {
                                            // A further backslash after the mailbox segment means
                                            // the entry lies inside a subfolder of that mailbox.
                                            int backSlashPos = srcMboxFiles[i].ToString().IndexOf(ResourceGlobal.strBackSlash, pos + 1, StringComparison.CurrentCultureIgnoreCase);                                           
                                            if (backSlashPos != -1)
                                            {
                                                blmboxAndFolder = true;
                                                iOffset = backSlashPos;
                                            }
                                        }
                                    }

                                    // Moves pos past the backslash so that it points at the first
                                    // character of the mailbox segment.
                                    if (pos != -1)
                                        pos++;
                                    else
                                    {
                                        // No separator was found, so directory detection stops for
                                        // the rest of the run and one storage is created at the
                                        // output path itself.
                                        blSubFolderFound = false;
                                        pstx = PersonalStorage.Create(OutputPathTextBox.Text.Trim(), FileFormatVersion.Unicode);
                                        pstx.Store.ChangeDisplayName(SaveFileDialog.FileName);
                                        iOffset = strSourceDirectory.Length;
                                    }
                                }
                                else
                                    blFound = true;

                                // Cuts the mailbox name from pos up to the next backslash, or up
                                // to the end of the path. For example, with pos 10 and the next
                                // backslash at 16, the name is the six characters at indexes 10
                                // through 15.
                                if (pos != -1)
                                {
                                    if (!blFound)
                                    {
                                        // Searches with the default culture comparison, unlike the
                                        // case-insensitive searches above.
                                        int posx = srcMboxFiles[i].ToString().IndexOf(ResourceGlobal.strBackSlash, pos);
                                        if (posx != -1)
                                            strTmp = srcMboxFiles[i].ToString().Substring(pos, posx - pos);
                                        else
                                            strTmp = srcMboxFiles[i].ToString().Substring(pos, srcMboxFiles[i].ToString().Length - pos);
                                    }
                                    else
                                    {
                                        // In the strTMPPath branch, pos is moved forward before
                                        // the next backslash is searched for.
                                        pos += 8;
                                        
                                        // The mailbox name is the path component after the
                                        // backslash found here. When yet another backslash
                                        // follows, the entry counts as mailbox-plus-folder and
                                        // iOffset is set there.
                                        int posx = srcMboxFiles[i].ToString().IndexOf(ResourceGlobal.strBackSlash, pos);
                                        if (posx != -1)
                                        {
                                            posx += 1;
                                            int poxy = srcMboxFiles[i].ToString().IndexOf(ResourceGlobal.strBackSlash, posx);
                                            if (poxy != -1)
                                            {	
					                            blmboxAndFolder = true;
                                                strTmp = srcMboxFiles[i].ToString().Substring(posx, poxy - posx);
                                                iOffset = poxy;
                                            }
                                            else
                                                strTmp = srcMboxFiles[i].ToString().Substring(posx, srcMboxFiles[i].ToString().Length - posx);
                                        }
                                    }
                                }

                                // Switching compares only with the previous entry's name, so
                                // entries of one mailbox share a file only when they are
                                // consecutive in srcMboxFiles.
                                if (pstCurrName != strTmp)
                                {                                    
                                    // An empty name keeps whatever storage is already open.
                                    if (strTmp.Length > 0)
                                    {
                                        //close previous one
                                        if (pstx != null)
                                            pstx.Dispose();

                                        //open new one
                                        String strTmpSrcPath = OutputPathTextBox.Text;
                                        // The new file is named after the mailbox and placed
                                        // directly inside the output folder.
                                        strTmpSrcPath += ResourceGlobal.strBackSlash + strTmp + ResourceGlobal.strPSTExtensionDot;
                                        pstx = PersonalStorage.Create(strTmpSrcPath.Trim(), FileFormatVersion.Unicode);
                                        
                                        //change display name for newly created pst file
                                        strPstNewName = SaveFileDialog.FileName + ResourceGlobal.strSplitMBOXPath + strTmp;
                                        // The display name combines the save dialog's FileName,
                                        // strSplitMBOXPath and the mailbox name.
                                        pstx.Store.ChangeDisplayName(strPstNewName);
                                        
                                        // Recorded after a successful Create, so a failure there
                                        // leaves the old name and the entry goes to failedFiles.
                                        pstCurrName = strTmp;
                                    }
                                }
                            }
                        }

                        //Move to the right position
                        FolderInfo fTmp = null;                       
                        // For mailbox-plus-folder entries, folders are built from the root. If
                        // reading RootFolder throws, fTmp stays null, and top-level predefined
                        // folders are created in the walk below.
                        if (blmboxAndFolder == true)
                        {
                            try
                            {
                                fTmp = pstx.RootFolder;
                            }
                            catch
                            {
                                //do nothing
                            }
                        }
                        else
                        {
                            // Otherwise the starting folder is named after the last component of
                            // strSourceDirectory. Without any backslash in it, a folder named
                            // strTMPMBOXFiles is created instead.
                            int iPos = strSourceDirectory.LastIndexOf('\\');
                            if (iPos != -1)
                            {
                                String tmpSearchFolder = strSourceDirectory.Substring(iPos + 1);
                                try
                                {
                                    // Only names longer than five characters are checked. When the
                                    // last five characters equal strTMPExtension, Replace removes
                                    // every occurrence of it from the name.
                                    if (tmpSearchFolder.Length > 5)
                                    {
                                        String tmpSub = tmpSearchFolder.Substring(tmpSearchFolder.Length - 5, 5);
                                        if (tmpSub == ResourceGlobal.strTMPExtension)
                                            tmpSearchFolder = tmpSearchFolder.Replace(ResourceGlobal.strTMPExtension, "");
                                    }

                                    String strSubFolderN = String.Empty;
                                    // When translation is on, GetTranslatedFolderName may supply
                                    // a display name. Matching still uses the untranslated name
                                    // held in strSearch, so the folder kind does not depend on
                                    // the translation.
                                    if (TranslateFolderNamesCheckBox.Checked)
                                        strSubFolderN = GetTranslatedFolderName(tmpSearchFolder);

                                    // The lowercased name can only match ResourceGlobal suffixes
                                    // that contain no uppercase letters.
                                    String strSearch = tmpSearchFolder;                            
                                    if (strSubFolderN.Length > 0)
                                        tmpSearchFolder = strSubFolderN;

                                    // The first matching suffix picks the predefined folder kind.
                                    // The strTMPJunk6 suffix counts only when iTotalNodes is 1.
                                    if (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPInbox))
                                    {
                                        // Only this branch falls back to fetching the existing
                                        // predefined folder when creation throws. Failures in the
                                        // other branches go to the catch below.
                                        try
                                        {
                                            fTmp = pstx.CreatePredefinedFolder(tmpSearchFolder, StandardIpmFolder.DeletedItems);
                                        }
                                        catch
                                        {
                                            fTmp = pstx.GetPredefinedFolder(StandardIpmFolder.DeletedItems);
                                        }
                                    }
                                    else if (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPTrash) || (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPTrash2)))
                                        fTmp = pstx.CreatePredefinedFolder(tmpSearchFolder, StandardIpmFolder.SentItems);
                                    else if (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPSent))
                                        fTmp = pstx.CreatePredefinedFolder(tmpSearchFolder, StandardIpmFolder.Notes);
                                    else if (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPDraft))
                                        fTmp = pstx.CreatePredefinedFolder(tmpSearchFolder, StandardIpmFolder.Tasks);
                                    else if ((strSearch.ToLower().EndsWith(ResourceGlobal.strTMPJunkFolders)) || (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPJunkFolders2)) || (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPJunk3)) || (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPJunk4)) || (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPJunk5)) || (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPJunk6) && iTotalNodes == 1) )
                                        fTmp = pstx.CreatePredefinedFolder(tmpSearchFolder, StandardIpmFolder.Contacts);
                                    else
                                        fTmp = pstx.CreatePredefinedFolder(tmpSearchFolder, StandardIpmFolder.Inbox);
                                }
                                catch
                                {
                                    // Any failure while naming or creating the starting folder
                                    // falls back to the storage's predefined Inbox.
                                    fTmp = pstx.GetPredefinedFolder(StandardIpmFolder.Inbox);
                                }
                            }
                            else
                            {
                                fTmp = pstx.CreatePredefinedFolder(ResourceGlobal.strTMPMBOXFiles, StandardIpmFolder.Inbox);
                            }
                        }

                        //Create folder structure based on original files/folders
                        String strSubStrPath = String.Empty;
                        // Relative path of the entry after iOffset. For example, source C:\in
                        // (length 5) and entry C:\in\A\B\m give A\B\m.
                        try
                        {
                            // An iOffset past the end of the path throws here, and the catch turns
                            // the relative path into an empty string.
                            strSubStrPath = srcMboxFiles[i].ToString().Substring(iOffset + 1);

                            if (strSubStrPath.Length > 5)
                            {
                                String tmpSub = strSubStrPath.Substring(strSubStrPath.Length - 5, 5);
                                if (tmpSub == ResourceGlobal.strTMPExtension)
                                    strSubStrPath = strSubStrPath.Replace(ResourceGlobal.strTMPExtension, "");
                            }
                        }
                        catch
                        {
                            strSubStrPath = String.Empty;
                        }


                        // The walk runs only when strSourceDirectory contains a backslash. After
                        // that, iPosSub is reused as the position of the first backslash in the
                        // remaining relative path.
                        int iPosSub = strSourceDirectory.LastIndexOf('\\');
                        if (iPosSub != -1)
                        {
                            while (iPosSub != -1)
                            {
                                // Each pass takes the leading component of the relative path. For
                                // A\B\m, the passes handle A, then B, and then m as the last
                                // component.
                                iPosSub = strSubStrPath.IndexOf('\\');
                                if (iPosSub != -1)
                                {
                                    String dirName = strSubStrPath.Substring(0, iPosSub);
                                    // Same five-character strTMPExtension check as for the
                                    // starting folder, applied to each path component.
                                    if (dirName.Length > 5)
                                    {
                                        String tmpSub = dirName.Substring(dirName.Length - 5, 5);
                                        if (tmpSub == ResourceGlobal.strTMPExtension)
                                            dirName = dirName.Replace(ResourceGlobal.strTMPExtension, "");
                                    }

                                    String strSubFolderN = String.Empty;
                                    if (TranslateFolderNamesCheckBox.Checked)
                                        strSubFolderN = GetTranslatedFolderName(dirName);

                                    String strSearch = dirName;
                                    if (strSubFolderN.Length > 0)
                                        dirName = strSubFolderN;

                                    // Without a starting folder, the component becomes a top-level
                                    // predefined folder whose kind comes from its suffix.
                                    if (fTmp == null)
                                    {
                                        if (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPSent))
                                            fTmp = pstx.CreatePredefinedFolder(dirName, StandardIpmFolder.Notes);
                                        else if (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPDraft))
                                            fTmp = pstx.CreatePredefinedFolder(dirName, StandardIpmFolder.Tasks);
                                        else
                                            fTmp = pstx.CreatePredefinedFolder(dirName, StandardIpmFolder.Inbox);
                                    }
                                    else
                                    {
                                        // Looking up an existing subfolder by name first lets
                                        // later entries of the same mailbox reuse folders instead
                                        // of adding duplicates.
                                        FolderInfo fTmpSub = fTmp.GetSubFolder(dirName, true);
                                        if (fTmpSub == null)
                                        {
                                            if (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPSent))
                                            {
                                                // At the root, a matching component becomes a
                                                // predefined folder. Deeper down, it becomes a plain
                                                // subfolder with a container class from
                                                // ResourceGlobal.
                                                if (fTmp == pstx.RootFolder)
                                                    fTmp = pstx.CreatePredefinedFolder(dirName, StandardIpmFolder.Notes);
                                                else
                                                    fTmp = fTmp.AddSubFolder(dirName, ResourceGlobal.strTMPFolderClassContacts);
                                            }
                                            else if (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPDraft))
                                            {
                                                if (fTmp == pstx.RootFolder)
                                                    fTmp = pstx.CreatePredefinedFolder(dirName, StandardIpmFolder.Tasks);
                                                else
                                                    fTmp = fTmp.AddSubFolder(dirName, ResourceGlobal.strTMPFolderClassVtask);
                                            }
                                            else if (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPInbox2))
                                            {
                                                if (fTmp == pstx.RootFolder)
                                                    fTmp = pstx.CreatePredefinedFolder(dirName, StandardIpmFolder.Inbox);
                                                else
                                                    fTmp = fTmp.AddSubFolder(dirName, ResourceGlobal.strTMPFolderClassMail);
                                            }
                                            else if (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPInbox))
                                            {
                                                if (fTmp == pstx.RootFolder)
                                                {
                                                    try
                                                    {
                                                        // Like the starting folder, this kind falls back to
                                                        // the existing predefined folder when creation
                                                        // throws.
                                                        fTmp = pstx.CreatePredefinedFolder(dirName, StandardIpmFolder.DeletedItems);
                                                    }
                                                    catch
                                                    {
                                                        fTmp = pstx.GetPredefinedFolder(StandardIpmFolder.DeletedItems);
                                                    }
                                                }
                                                else
                                                    fTmp = fTmp.AddSubFolder(dirName, ResourceGlobal.strTMPFolderClassMail);
                                            }
                                            else if (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPDraft2))
                                            {
                                                if (fTmp == pstx.RootFolder)
                                                    fTmp = pstx.CreatePredefinedFolder(dirName, StandardIpmFolder.Drafts);
                                                else
                                                    fTmp = fTmp.AddSubFolder(dirName, ResourceGlobal.strTMPFolderClassMail);
                                            }
                                            else if (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPTrash2) || (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPTrash)))
                                            {
                                                if (fTmp == pstx.RootFolder)
                                                    fTmp = pstx.CreatePredefinedFolder(dirName, StandardIpmFolder.SentItems);
                                                else
                                                    fTmp = fTmp.AddSubFolder(dirName, ResourceGlobal.strTMPFolderClassMail);
                                            }
                                            else if (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPOutbox))
                                            {
                                                if (fTmp == pstx.RootFolder)
                                                    fTmp = pstx.CreatePredefinedFolder(dirName, StandardIpmFolder.Outbox);
                                                else
                                                    fTmp = fTmp.AddSubFolder(dirName, ResourceGlobal.strTMPFolderClassMail);
                                            }
                                            else
                                                fTmp = fTmp.AddSubFolder(dirName);
                                        }
                                        else
                                            fTmp = fTmpSub;
                                    }
                                    
                                    // Drops the component just handled together with its
                                    // backslash, so the next pass starts at the following
                                    // component.
                                    strSubStrPath = strSubStrPath.Remove(0, iPosSub + 1);
                                }
                                else
                                {
                                    //last folder                                    
                                    String strSubFolderN = String.Empty;
                                    // The last component is usually the entry's own name. A
                                    // subfolder is created or reused for it only when its
                                    // untranslated name matches one of the suffix groups below;
                                    // otherwise fTmp stays at its parent.
                                    if (TranslateFolderNamesCheckBox.Checked)
                                        strSubFolderN = GetTranslatedFolderName(strSubStrPath);
                                    String strSearch = strSubStrPath;
                                    if (strSubFolderN.Length > 0)
                                        strSubStrPath = strSubFolderN;

                                    if ((strSearch.ToLower().EndsWith(ResourceGlobal.strTMPJunkFolders)) || (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPJunkFolders2)) || (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPJunk3)) || (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPJunk4)) || (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPJunk5)) || (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPJunk6)))
                                    {
                                        //check if folder already exists
                                        FolderInfo fTmpSub = fTmp.GetSubFolder(strSubStrPath, true);
                                        if (fTmpSub == null)
                                            fTmp = fTmp.AddSubFolder(strSubStrPath, ResourceGlobal.strTMPFolderClassTaskNote);
                                        else
                                            fTmp = fTmpSub;
                                    }
                                    else if ((strSearch.ToLower().EndsWith(ResourceGlobal.strTMPCalendar)) || (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPCalendar2)))
                                    {
                                        //check if folder already exists
                                        FolderInfo fTmpSub = fTmp.GetSubFolder(strSubStrPath, true);
                                        if (fTmpSub == null)
                                            fTmp = fTmp.AddSubFolder(strSubStrPath, ResourceGlobal.strTMPFolderClassAppointment);
                                        else
                                            fTmp = fTmpSub;
                                    }
                                    else if (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPDraft))
                                    {
                                        //check if folder already exists
                                        FolderInfo fTmpSub = fTmp.GetSubFolder(strSubStrPath, true);
                                        if (fTmpSub == null)
                                            fTmp = fTmp.AddSubFolder(strSubStrPath, ResourceGlobal.strTMPFolderClassVtask);
                                        else
                                            fTmp = fTmpSub;
                                    }
                                    else if (strSearch.ToLower().EndsWith(ResourceGlobal.strTMPSent))
                                    {
                                        //check if folder already exists
                                        FolderInfo fTmpSub = fTmp.GetSubFolder(strSubStrPath, true);
                                        if (fTmpSub == null)
                                            fTmp = fTmp.AddSubFolder(strSubStrPath, ResourceGlobal.strTMPFolderClassContacts);
                                        else
                                            fTmp = fTmpSub;
                                    }

                                    // Ends the walk once the last component has been handled. The
                                    // loop condition alone would not stop it here, because iPosSub
                                    // was -1 only after the search.
                                    break;
                                }
                            }
                        }
                        
                        //Read original File structure based on original folders hierarchy
                        ReadFolderStructure(i, 0, fTmp, "", srcMboxFiles[i].ToString(), "");
                    }
                    catch (Exception ex)
                    {
                        // Each failed entry is stored with its exception message. A non-empty
                        // failedFiles later turns the final message into the partial one.
                        failedFiles.Add(srcMboxFiles[i] + ": " + ex.Message);
                    }

                    // Advanced after both success and failure, so one bad entry cannot stop the
                    // loop.
                    i++;
                }

                //close
                if (pstx != null)
                    pstx.Dispose();
                
                //show message
                String strFinalDisplayMsg = OutputPathTextBox.Text.Trim();
                // In directory mode the output path is a folder, so strPSTMessage is added to the
                // saved-location text.
                if (DirectoryModeCheckBox.Checked)
                {
                    strFinalDisplayMsg += ResourceGlobal.strPSTMessage;
                }
                // A cancelled run, or one where an item failed, is reported as partial. Files
                // already written are kept.
                if (IsCancelled == false && failedFiles.Count == 0)
                    strFinalDisplayMsg = ResourceGlobal.strConvSuccessfullyMsg + ResourceGlobal.strSavedMessage + strFinalDisplayMsg;
                else
                    strFinalDisplayMsg = ResourceGlobal.strConvPartiallyMsg + ResourceGlobal.strSavedMessage + strFinalDisplayMsg;

                //find output folder and open it
                String strDirToOpen = String.Empty;
                // In directory mode the output path itself is opened. In single-file mode the path
                // is cut at its last backslash to get the containing folder. A path with
                // no backslash leaves strDirToOpen empty, and nothing is opened.
                int iPos2 = OutputPathTextBox.Text.LastIndexOf('\\');
                if (iPos2 != -1)
                {
                    if (DirectoryModeCheckBox.Checked)
                        strDirToOpen = OutputPathTextBox.Text;
                    else
                    {
                        strDirToOpen = OutputPathTextBox.Text;
                        // Keeps only the characters before the last backslash. For example,
                        // C:\out\mail.pst becomes C:\out.
                        strDirToOpen = strDirToOpen.Remove(iPos2);
                    }
                }                
                
                // The progress display is stopped before the modal message boxes appear.
                StopProgress();

                TopMostMessageBox.Show(strFinalDisplayMsg, strMessageBoxCaption);
                // In demo mode, a second message follows, and WizardForm.blFullTrialSaving decides
                // which of two info texts it shows.
                if (blDemo == true)
                {
                    if (WizardForm.blFullTrialSaving)
                        strFinalDisplayMsg = ResourceGlobal.strInfoText1;
                    else
                        strFinalDisplayMsg = ResourceGlobal.strInfoText2;

                    TopMostMessageBox.Show(strFinalDisplayMsg, strMessageBoxCaption);
                }

                // Directory.Exists is false for the empty string, so a path without a backslash
                // opens nothing.
                if (Directory.Exists(strDirToOpen) == true)
                {                    
                    Process.Start("Explorer.exe", strDirToOpen);
                }

                //open resulted Pst file
                try
                {
                    // Any exception from AttachFile or Process.Start is swallowed, because the
                    // result has already been reported to the user.
                    Process.Start(AttachFile(OutputPathTextBox.Text.Trim()));
                }
                catch
                { 
                    //do nothing
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is shown, and failedFiles is not reported in this
                // case.
                MessageBox.Show(ex.Message);

                // Stopped here too, so the progress display does not keep running after a failed
                // run.
                StopProgress();
            }
        }
    }
}
