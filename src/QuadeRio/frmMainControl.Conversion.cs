/*
 * Drives the export step of the main control dialog. It lists the sources, keeps the output path
 * and options in step with the chosen format, and starts one export method per format on a worker
 * thread. ReadFolderStructure walks a source tree, converts .eml and .msg files, and records each
 * target in processedFiles or each error in failedFiles; CompleteConversion and GetReportPath
 * later read those lists. The worker and the UI share IsCancelled, the counters and the lists, and
 * ReadFolderStructure changes controls only through Invoke. StartConversion must reset that shared
 * state before each run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Aspose.Email.Formats.Mbox;
using Aspose.Email.Mail;
using Aspose.Email.Outlook;
using Aspose.Email.Outlook.Pst;
using iTextSharp.text;
using iTextSharp.text.pdf;
using SautinSoft;

namespace QuadeRio
{
    public partial class frmMainControl : Form
    {
        /// <summary>
        /// Lists the collected sources and the source folder.
        /// </summary>
        private void ListSources(object sender, EventArgs e)
        {
            // The designer adds this Load handler after HandleFormLoad, so it runs second. It
            // appends one grid row per path and never clears the grid.
            this.Text = strApplicationTitle;
            sourcePathTextBox.Text = strSourceDirectory;
            foreach (string path in ListSelectedPath)
                mboxGrid.Rows.Add(path);
        }

        /// <summary>
        /// Fits the options and the output place to the chosen format: a storage file (.pst)
        /// unless directory mode is on, otherwise a folder.
        /// </summary>
        private void FitOptionsToFormat()
        {
            // Index 0 is the PST entry. Directory mode and name translation apply only to it, and
            // file-name formats are disabled for PST (0) and MBOX (4), which write into containers
            // rather than one file per message.
            int format = formatComboBox.SelectedIndex;
            bool pstFile = format == 0 && !DirectoryModeCheckBox.Checked;
            DirectoryModeCheckBox.Enabled = format == 0;
            TranslateFolderNamesCheckBox.Enabled = format == 0;
            fileNameFormatComboBox.Enabled = format != 0 && format != 4;
            fileLabel.Visible = pstFile;
            folderLabel.Visible = !pstFile;
            // Drops a trailing file name when a dot follows the last backslash: C:\out\mail.pst
            // becomes C:\out, while C:\my.dir\out stays as it is.
            string path = OutputPathTextBox.Text.Trim();
            int slash = path.LastIndexOf('\\');
            if (slash != -1 && path.LastIndexOf('.') > slash)
                path = path.Substring(0, slash);
            // With no backslash, LastIndexOf gives -1 and the whole name is kept. In PST mode .pst
            // is added unless the name already ends with it (case-sensitive); for example, C:\out
            // with Mail gives C:\out\Mail.pst.
            string name = SaveFileDialog.FileName.Substring(SaveFileDialog.FileName.LastIndexOf('\\') + 1);
            if (pstFile)
                path += ResourceGlobal.strBackSlash + (name.EndsWith(ResourceGlobal.strPSTExtensionDot) ? name : name + ResourceGlobal.strPSTExtensionDot);
            OutputPathTextBox.Text = path;
        }

        private void BrowseOutput(object sender, EventArgs e)
        {
            // Uses the same PST test as FitOptionsToFormat: a single storage file needs a save
            // dialog, and any other case needs a folder.
            if (formatComboBox.SelectedIndex == 0 && !DirectoryModeCheckBox.Checked)
            {
                if (SaveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Forward slashes become backslashes because later code splits paths at the
                    // last backslash.
                    SaveFileDialog.FileName = SaveFileDialog.FileName.Replace('/', '\\');
                    OutputPathTextBox.Text = SaveFileDialog.FileName;
                }
            }
            else if (folderBrowserDialog.ShowDialog(this) == DialogResult.OK)
                OutputPathTextBox.Text = folderBrowserDialog.SelectedPath.Replace('/', '\\');
        }

        /// <summary>
        /// Runs the export of the chosen format on the worker thread.
        /// </summary>
        private void StartConversion(object sender, EventArgs e)
        {
            // The order must match formatComboBox's items, since the selected index picks the
            // export; indexes 7 and 8 are the two Word entries.
            ThreadStart[] exports = { ExportMailToPstFormat0, ExportMailToMsgFormat1, ExportMailToHtmlFormat2, ExportMailToFolderFormat3, ExportMailToMboxFormat4, ExportMailToPdfFormat5, ExportMailToTextFormat6, ExportMailToWordFormat7, ExportMailToWordFormat8 };
            // Ignores the click when no output path is given or a worker is still alive, so at
            // most one run is active.
            if (OutputPathTextBox.Text.Trim().Length == 0 || (worker != null && worker.IsAlive))
                return;
            // Resets the shared run state before the worker starts. fileCounter starts at 1 for
            // naming, processedNodeCount feeds the demo folder cap, and the empty GlobalFolderName
            // makes the first MBOX target open a new writer.
            IsCancelled = false;
            processedNodeCount = 0;
            fileCounter = 1;
            processedFiles.Clear();
            failedFiles.Clear();
            GlobalFolderName = string.Empty;
            // Copied to fields here, on the UI thread, so the run can use them without reading
            // controls.
            fileNameFormatIndex = fileNameFormatComboBox.SelectedIndex;
            splitModeIndex = splitComboBox.SelectedIndex;
            // One step per source entry; ReadFolderStructure sets Value to index + 1, capped at
            // Maximum.
            overallProgressBar.Maximum = srcMboxFiles.Count;
            overallProgressBar.Value = 0;
            // Start stays disabled until StopProgress enables it again.
            startButton.Enabled = false;
            progressBar.Visible = true;
            progressLabel.Text = "Converting...";
            // The STA apartment suits COM components that need a single-threaded apartment, and it
            // must be set before Start or the call throws.
            worker = new Thread(exports[formatComboBox.SelectedIndex]);
            worker.SetApartmentState(ApartmentState.STA);
            worker.Start();
        }

        /// <summary>
        /// Stops a running export between two items; with none running, closes the dialog.
        /// </summary>
        private void CancelConversion(object sender, EventArgs e)
        {
            // Only sets the flag. ReadFolderStructure reads it before each message and each
            // subfolder, so the current item finishes first.
            if (worker != null && worker.IsAlive)
                IsCancelled = true;
            else
                Close();
        }

        private void HandleFormClosing(object sender, FormClosingEventArgs e)
        {
            // Pumps messages while waiting. The worker's Invoke calls need the UI thread, so
            // blocking without DoEvents would hang both threads.
            IsCancelled = true;
            while (worker != null && worker.IsAlive)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Ends the progress display. Safe to call from any thread.
        /// </summary>
        private void StopProgress()
        {
            // From another thread, Invoke re-runs this method on the UI thread and waits; the
            // return keeps the calling thread away from the controls.
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(StopProgress));
                return;
            }
            progressBar.Visible = false;
            // The label depends on IsCancelled as it stands when this line runs.
            progressLabel.Text = IsCancelled ? "Stopped." : "Done.";
            statusLabel.Text = string.Empty;
            startButton.Enabled = true;
        }

        /// <summary>
        /// Ends the progress display and shows how many items were converted and failed.
        /// </summary>
        private void CompleteConversion()
        {
            // The counts are read when the lambda runs on the UI thread; for example, 12 and 3
            // give "12 converted, 3 failed".
            StopProgress();
            Invoke(new MethodInvoker(() => countLabel.Text = processedFiles.Count + " converted, " + failedFiles.Count + " failed"));
        }

        private void Memory_Collect()
        {
            // Forces a full collection and waits for pending finalizers before the progress
            // display ends.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            StopProgress();
        }

        /// <summary>
        /// Writes the report of the run (each item converted, each item that failed and why) into
        /// the output folder and returns its path.
        /// </summary>
        private string GetReportPath(string outputPath)
        {
            // An existing directory is used as it is; otherwise the path is taken as a file and
            // its folder is used, so C:\out\Mail.pst gives C:\out. A non-directory path with no
            // backslash makes Substring throw.
            string folder = Directory.Exists(outputPath) ? outputPath : outputPath.Substring(0, outputPath.LastIndexOf('\\'));
            // Each call overwrites reportPath, and WriteAllLines replaces any earlier report at
            // that path.
            reportPath = folder + "\\QuadeRio report.txt";
            List<string> lines = new List<string> { "Converted: " + processedFiles.Count };
            foreach (object item in processedFiles)
                lines.Add("  " + item);
            lines.Add("Failed: " + failedFiles.Count);
            foreach (object item in failedFiles)
                lines.Add("  " + item);
            File.WriteAllLines(reportPath, lines);
            return reportPath;
        }

        /// <summary>
        /// The storage export's result to open: the storage file, or the report when the output is
        /// a folder of storage files.
        /// </summary>
        private string AttachFile(string outputPath)
        {
            // An existing file means one storage file was written; otherwise the path is treated
            // as a folder and the report goes there.
            return File.Exists(outputPath) ? outputPath : GetReportPath(outputPath);
        }

        /// <summary>
        /// The full name of the first file the export wrote, or the report when none was written.
        /// </summary>
        private string FullFileName(string outputPath)
        {
            return processedFiles.Count > 0 ? processedFiles[0].ToString() : GetReportPath(outputPath);
        }

        internal static string MessageHeader(MailMessage mail, string lineBreak)
        {
            // Joins four header lines with lineBreak: callers pass "\n" for HTML and PDF and
            // "\r\n" for text. A null field adds empty text, since concatenation treats null as
            // empty.
            return "From: " + mail.From + lineBreak + "To: " + mail.To + lineBreak + "Date: " + mail.Date + lineBreak + "Subject: " + mail.Subject;
        }

        private static string MessageToHtml(MailMessage mail)
        {
            // The subject, header and plain body are HTML-encoded, and header newlines become
            // <br>. HtmlBody goes in unencoded when it is not null; otherwise the plain body is
            // wrapped in <pre>.
            return "<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(mail.Subject) + "</title></head><body><p>"
                + WebUtility.HtmlEncode(MessageHeader(mail, "\n")).Replace("\n", "<br>") + "</p><hr>"
                + (mail.HtmlBody ?? "<pre>" + WebUtility.HtmlEncode(mail.Body) + "</pre>") + "</body></html>";
        }

        /// <summary>
        /// Converts source entry index in the format formatCode. A mail file (.eml, .msg) is one
        /// item; a folder gives each mail file in it, then each subfolder holding mail below it,
        /// into a matching PST subfolder (format 0) or directory. Every item converted or failed is
        /// recorded for the report. In demo mode at most 25 messages of a folder are taken, and the
        /// exports whose notice says so stop after five folders that hold mail.
        /// </summary>
        private void ReadFolderStructure(int index, int formatCode, FolderInfo pstFolder, string destinationFolder, string sourcePath, string subFolderPath)
        {
            // Indexed by formatCode, so its order must match the format list. PST (0) gets no
            // extension because messages go into the storage file.
            string[] extensions = { "", ".msg", ".html", ".eml", ".mbox", ".pdf", ".txt", ".doc", ".docx" };
            List<string> mails = new List<string>();
            string[] subFolders = new string[0];
            if (Directory.Exists(sourcePath))
            {
                foreach (string file in Directory.GetFiles(sourcePath))
                    if (file.ToLower().EndsWith(".eml") || file.ToLower().EndsWith(".msg"))
                        mails.Add(file.Replace('/', '\\'));
                // Formats 0, 1, 2, 5 and 6 count toward the five-folder cap. A folder counts only
                // if it holds messages directly, and the test comes before the increment, so the
                // sixth such folder returns with its subfolders unvisited.
                bool fiveFolderLimit = formatCode <= 2 || formatCode == 5 || formatCode == 6;
                if (mails.Count > 0 && blDemo && !WizardForm.blFullTrialSaving && fiveFolderLimit && processedNodeCount >= 5)
                    return;
                if (mails.Count > 0)
                    processedNodeCount++;
                // Sorting that ignores case keeps message order, and so counter names and the
                // 25-message cap, stable for the same files.
                mails.Sort(StringComparer.OrdinalIgnoreCase);
                subFolders = Array.ConvertAll(Directory.GetDirectories(sourcePath), p => p.Replace('/', '\\'));
                Array.Sort(subFolders, StringComparer.OrdinalIgnoreCase);
            }
            else
                mails.Add(sourcePath);
            // The last path segment, used for the MBOX name: C:\mail\Inbox gives Inbox.
            string folderName = sourcePath.Substring(sourcePath.LastIndexOf('\\') + 1);
            Invoke(new MethodInvoker(() => { statusLabel.Text = sourcePath; overallProgressBar.Value = Math.Min(index + 1, overallProgressBar.Maximum); }));
            // The demo cap applies per call, so each folder gets at most 25 messages (i from 0 to
            // 24).
            for (int i = 0; i < mails.Count && !IsCancelled && !(blDemo && i >= 25); i++)
            {
                try
                {
                    MailMessage mail = MailMessage.Load(mails[i]);
                    // A blank built name falls back to fallbackFileName. If the name already
                    // exists with this extension, _ and the counter are added: with Report.html
                    // present and fileCounter 7, the result is Report_7.html.
                    string target = BuildFileName(mail, fileCounter, mails[i]);
                    target = destinationFolder + "\\" + (target.Trim().Length == 0 ? fallbackFileName : target.Trim());
                    if (File.Exists(target + extensions[formatCode]))
                        target += "_" + fileCounter;
                    target += extensions[formatCode];
                    // Counts every message that gets this far, even one whose save then fails.
                    fileCounter++;
                    switch (formatCode)
                    {
                        case 0:
                            // The message goes into the current PST folder; target then serves
                            // only as a report label built from the output path, folder path and
                            // subject.
                            pstFolder.AddMessage(MapiMessage.FromMailMessage(mail));
                            target = OutputPathTextBox.Text.Trim() + subFolderPath + "\\" + mail.Subject;
                            break;
                        case 1:
                            MapiMessage.FromMailMessage(mail).Save(target);
                            break;
                        case 2:
                            File.WriteAllText(target, MessageToHtml(mail));
                            break;
                        case 3:
                            mail.Save(target);
                            break;
                        case 4:
                            // All messages of one source folder go into one file named after it. A
                            // new writer opens whenever the target changes, and the previous one
                            // is disposed; the second argument is whether processedFiles already
                            // holds this target.
                            target = destinationFolder + "\\" + folderName + ".mbox";
                            if (GlobalFolderName != target)
                            {
                                if (mboxWriter != null)
                                    mboxWriter.Dispose();
                                mboxWriter = new MboxrdStorageWriter(target, processedFiles.Contains(target));
                                GlobalFolderName = target;
                            }
                            mboxWriter.WriteMessage(mail);
                            break;
                        case 5:
                            using (FileStream pdf = File.Create(target))
                            {
                                // Closing the document finishes the PDF in the stream before the
                                // using block disposes it.
                                Document document = new Document();
                                PdfWriter.GetInstance(document, pdf);
                                document.Open();
                                document.Add(new Paragraph(MessageHeader(mail, "\n")));
                                document.Add(new Paragraph(" "));
                                document.Add(new Paragraph(mail.Body));
                                document.Close();
                            }
                            break;
                        case 6:
                            File.WriteAllText(target, MessageHeader(mail, "\r\n") + "\r\n\r\n" + mail.Body);
                            break;
                        default:
                            // A temporary HTML file is converted to .doc (7) or .docx (8). A
                            // nonzero result becomes an exception, so the message is recorded as
                            // failed.
                            string html = Path.GetTempFileName();
                            File.WriteAllText(html, MessageToHtml(mail));
                            int result = officeConverter.ConvertFile(html, target, formatCode == 7 ? UseOffice.eDirection.HTML_to_DOC : UseOffice.eDirection.HTML_to_DOCX);
                            File.Delete(html);
                            if (result != 0)
                                throw new IOException("Word could not convert the message (" + result + ").");
                            break;
                    }
                    // Reached only when no exception is thrown, so each message is recorded in
                    // exactly one list.
                    processedFiles.Add(target);
                }
                catch (Exception ex)
                {
                    // The error is stored with its source path, and the loop moves on to the next
                    // message.
                    failedFiles.Add(mails[i] + ": " + ex.Message);
                }
            }
            foreach (string folder in subFolders)
            {
                string name = folder.Substring(folder.LastIndexOf('\\') + 1);
                bool holdsMail = false;
                // A subfolder is entered only if it, or any folder below it, holds an .eml or .msg
                // file; cancelling skips the rest.
                foreach (string file in Directory.GetFiles(folder, "*.*", SearchOption.AllDirectories))
                    holdsMail |= file.ToLower().EndsWith(".eml") || file.ToLower().EndsWith(".msg");
                if (IsCancelled || !holdsMail)
                    continue;
                // For PST, a subfolder of that name is found or added, and destinationFolder stays
                // the same. subFolderPath grows, for example to \Inbox\Work.
                if (formatCode == 0)
                    ReadFolderStructure(index, formatCode, pstFolder.GetSubFolder(name, true) ?? pstFolder.AddSubFolder(name), destinationFolder, folder, subFolderPath + "\\" + name);
                else
                {
                    // CreateDirectory does nothing when the folder already exists.
                    Directory.CreateDirectory(destinationFolder + "\\" + name);
                    ReadFolderStructure(index, formatCode, pstFolder, destinationFolder + "\\" + name, folder, subFolderPath + "\\" + name);
                }
            }
        }
    }
}
