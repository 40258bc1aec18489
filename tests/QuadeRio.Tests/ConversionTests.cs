/*
 * Drives the conversion dialog end to end, without a person at the screen. Each test builds a
 * fresh mail tree in a temporary folder and opens frmMainControl in demo mode with chosen sources.
 * It then sets the format and output controls through the Ui reflection helpers, invokes
 * StartConversion, and pumps the UI until the dialog's worker thread ends. The texts of the
 * message boxes that an Answerer dismissed during the run are collected. Results are checked in
 * the shapes the library classes write: the XML storage file for .pst, the compound-file signature
 * for .msg, mbox "From " lines and .docx paragraphs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Aspose.Email.Mail;
using DocumentFormat.OpenXml.Packaging;
using Xunit;

namespace QuadeRio.Tests
{
    public class ConversionTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of this class for every test, so each test gets its own temp
        /// folder and tree, and Dispose removes it.
        /// </summary>
        private readonly string temp = Ui.TempFolder();
        private readonly string root;
        private readonly string output;

        public ConversionTests()
        {
            // The output folder "out" sits beside the tree, not inside it, so written files never
            // show up among the sources the dialog scans.
            root = Ui.MailTree(temp);
            output = Directory.CreateDirectory(Path.Combine(temp, "out")).FullName;
        }

        public void Dispose()
        {
            Directory.Delete(temp, true);
        }

        /// <summary>The conversion dialog as the main window opens it in demo mode, with these sources.</summary>
        private frmMainControl Open(string sourceDirectory, params string[] sources)
        {
            // With no explicit sources, the directory itself becomes the single checked source,
            // which converts the whole tree.
            if (sources.Length == 0)
                sources = new[] { sourceDirectory };
            frmMainControl dialog = new frmMainControl
            {
                iTotalNodes = 1,
                WizardForm = new Wizard(),
                strSourceDirectory = Ui.Win(sourceDirectory),
                ListSelectedPath = sources.Select(Ui.Win).ToList(),
                blDemo = true,
                strApplicationTitle = "",
                strMessageBoxCaption = ""
            };
            // Each source also goes into srcMboxFiles, so both lists the dialog reads name the
            // same paths.
            foreach (string source in sources)
                dialog.srcMboxFiles.Add(Ui.Win(source));
            dialog.Show();
            // DoEvents handles the window messages queued by Show before the test reads or sets
            // any control.
            Application.DoEvents();
            return dialog;
        }

        /// <summary>Chooses the format and output place, presses Start and answers each message.</summary>
        private List<string> Run(frmMainControl dialog, int format, string outputPath, Action whileRunning = null)
        {
            // The format is chosen by combo index, and the Theory rows map 0 to 8 onto .pst, .msg,
            // .html, .eml, .mbox, .pdf, .txt, .doc and .docx.
            Ui.Get<ComboBox>(dialog, "formatComboBox").SelectedIndex = format;
            Ui.Get<TextBox>(dialog, "OutputPathTextBox").Text = Ui.Win(outputPath);
            using (Answerer answers = new Answerer())
            {
                // The Start button's handler is called directly, with a null sender.
                Ui.Call(dialog, "StartConversion", null, EventArgs.Empty);
                // whileRunning runs on the test thread while the worker converts; the cancel test
                // uses it to wait for files and then cancel.
                if (whileRunning != null)
                    whileRunning();
                // The test keeps pumping UI messages rather than blocking, until the dialog's
                // private worker thread is no longer alive.
                Ui.PumpUntil(() => !Ui.Get<Thread>(dialog, "worker").IsAlive);
                dialog.Dispose();
                // The texts are copied with ToList before the Answerer is disposed at the end of
                // the using block.
                return answers.Boxes.ToList();
            }
        }

        private string Out(string relative)
        {
            // Converted files land under output/Mail, named after the tree's root folder, with
            // source subfolders kept; for example, Inbox/Sub/c.eml in format 6 becomes
            // Mail/Inbox/Sub/c.txt.
            return Path.Combine(output, "Mail", relative);
        }

        [Theory]
        [InlineData(0, ".pst")]
        [InlineData(1, ".msg")]
        [InlineData(2, ".html")]
        [InlineData(3, ".eml")]
        [InlineData(4, ".mbox")]
        [InlineData(5, ".pdf")]
        [InlineData(6, ".txt")]
        [InlineData(7, ".doc")]
        [InlineData(8, ".docx")]
        public void EachFormatConvertsTheCheckedTree(int format, string extension)
        {
            // The storage format writes one file, so its target is a file path, while every other
            // format takes a folder.
            string target = format == 0 ? Path.Combine(output, "backup.pst") : output;
            List<string> messages = Run(Open(root), format, target);
            Assert.Equal(2, messages.Count);
            switch (format)
            {
                case 0:
                    // The path runs PersonalStorage, then the root Folder, then the folder for the
                    // tree root, which gets the Inbox kind. The source Inbox becomes an ordinary
                    // subfolder named "Inbox" holding a and b, and its own first subfolder holds c
                    // from Sub.
                    XElement mail = XElement.Load(target).Element("Folder").Element("Folder");
                    Assert.Equal("Inbox", (string)mail.Attribute("kind"));
                    XElement inbox = mail.Elements("Folder").Single(f => (string)f.Attribute("name") == "Inbox");
                    Assert.Equal(new[] { "Hello plain", "Hello html" }, inbox.Elements("Message").Select(m => (string)m.Attribute("subject")));
                    Assert.Contains("Plain body here", inbox.Element("Message").Value);
                    Assert.Equal("With attachment", (string)inbox.Element("Folder").Element("Message").Attribute("subject"));
                    return;
                case 1:
                    // D0 CF 11 E0 is the compound-file signature that an Outlook .msg file begins
                    // with; the file is then loaded back to check its subject and body.
                    Assert.Equal(new byte[] { 0xD0, 0xCF, 0x11, 0xE0 }, File.ReadAllBytes(Out("Inbox/a.msg")).Take(4));
                    MailMessage fromMsg = MailMessage.Load(Out("Inbox/a.msg"));
                    Assert.Equal("Hello plain", fromMsg.Subject);
                    Assert.Contains("Plain body here", fromMsg.Body);
                    break;
                case 4:
                    // One mbox file is written per folder and named after it, so Inbox.mbox holds
                    // a and b and Sub.mbox holds c. The file opens with the "From sender date"
                    // separator line.
                    string mbox = File.ReadAllText(Out("Inbox/Inbox.mbox"));
                    Assert.StartsWith("From alice@example.com ", mbox);
                    Assert.Contains("Subject: Hello html", mbox);
                    Assert.Contains("Plain body here", mbox);
                    Assert.True(File.Exists(Out("Inbox/Sub/Sub.mbox")));
                    return;
                case 5:
                    Assert.StartsWith("%PDF", File.ReadAllText(Out("Inbox/a.pdf")));
                    break;
                case 8:
                    using (WordprocessingDocument document = WordprocessingDocument.Open(Out("Inbox/a.docx"), false))
                    {
                        // The first paragraph must start with "From: ", so header lines come
                        // before the body text.
                        Assert.StartsWith("From: ", document.MainDocumentPart.Document.Body.Elements<DocumentFormat.OpenXml.Wordprocessing.Paragraph>().First().InnerText);
                        Assert.Contains("Hello plain", document.MainDocumentPart.Document.Body.InnerText);
                        Assert.Contains("Plain body here", document.MainDocumentPart.Document.Body.InnerText);
                    }
                    break;
                default:
                    // The .html, .eml, .txt and .doc outputs are read as text. The .doc is ASCII
                    // RTF whose first line is the font table, so its first paragraph is line index
                    // 1.
                    string text = File.ReadAllText(Out("Inbox/a" + extension));
                    Assert.Contains("Hello plain", text);
                    Assert.Contains("alice@example.com", text);
                    Assert.Contains("Plain body here", text);
                    if (format == 7)
                        Assert.StartsWith("From: ", text.Split('\n')[1]);
                    break;
            }
            Assert.True(File.Exists(Out("Inbox/b" + extension)));
            Assert.True(File.Exists(Out("Inbox/Sub/c" + extension)));
            // Empty holds no messages and is expected to produce no output folder at all.
            Assert.False(Directory.Exists(Out("Empty")));
        }

        [Fact]
        public void AMailFileSourceGoesToItsFolderBelowTheOutput()
        {
            // When a single mail file is the source, only b.eml is converted, and it lands under
            // Mail/Inbox just as it would from the tree; Single confirms that a.eml was not
            // written.
            Run(Open(root, Path.Combine(root, "Inbox", "b.eml")), 3, output);
            Assert.Contains("Subject: Hello html", File.ReadAllText(Out("Inbox/b.eml")));
            Assert.Single(Directory.GetFiles(Out("Inbox")));
        }

        [Fact]
        public void FileNameLayoutsFollowTheirOrder()
        {
            Ui.Mail(Path.Combine(root, "Inbox", "n.eml"), "Re: a/b", "Alice <alice@example.com>", "text/plain", "x");
            MailMessage mail = MailMessage.Load(Path.Combine(root, "Inbox", "n.eml"));
            DateTime d = mail.Date;
            string from = "Alice _alice@example.com_", subject = "Re_ a_b";
            // Date parts appear unpadded, as int.ToString gives them. Layout 0 is the source file
            // name without its extension, and the last layout is expected to be the number passed
            // as BuildFileName's second argument, here 7.
            string[] expected =
            {
                "n",
                subject + "_" + d.Day + "_" + d.Month + "_" + d.Year,
                from + "_" + subject + "_" + d.Year + "_" + d.Month + "_" + d.Day,
                from + "_" + subject + "_" + d.Day + "_" + d.Month + "_" + d.Year,
                d.Day + "_" + d.Month + "_" + d.Year + "_" + from + "_" + subject,
                d.Year + "_" + d.Month + "_" + d.Day + " " + d.Hour + "_" + d.Minute + "_" + d.Second + "_" + from + "_" + subject,
                d.Year + "_" + d.Month + "_" + d.Day + "_" + d.Hour + d.Minute,
                from + "_" + d.Year + "_" + d.Month + "_" + d.Day + "_" + d.Hour + d.Minute,
                d.Month + "_" + d.Day + "_" + d.Year + "_" + subject + "_" + from,
                d.Year + "_" + d.Month + "_" + d.Day + "_" + from + "_" + subject,
                "7"
            };
            frmMainControl dialog = Open(root);
            ComboBox layouts = Ui.Get<ComboBox>(dialog, "fileNameFormatComboBox");
            // The combo must offer exactly the 11 layouts listed, in this order.
            Assert.Equal(expected.Length, layouts.Items.Count);
            for (int i = 0; i < expected.Length; i++)
            {
                // The layout index is set on the private field directly, and BuildFileName is
                // called by reflection for each index.
                Ui.Set(dialog, "fileNameFormatIndex", i);
                Assert.Equal(expected[i], Ui.Call(dialog, "BuildFileName", mail, 7, Ui.Win(Path.Combine(root, "Inbox", "n.eml"))));
            }
            dialog.Dispose();
        }

        [Fact]
        public void StorageFolderKindsFollowTheSourceFolderName()
        {
            Ui.Mail(Path.Combine(root, "Trash", "t.eml"), "Gone", "a@b.c", "text/plain", "x");
            // Trash alone is the chosen source, so its message sits directly in the storage
            // folder, which is expected to carry the SentItems kind.
            Run(Open(Path.Combine(root, "Trash")), 0, Path.Combine(output, "t.pst"));
            XElement trash = XElement.Load(Path.Combine(output, "t.pst")).Element("Folder").Element("Folder");
            Assert.Equal("SentItems", (string)trash.Attribute("kind"));
            Assert.Equal("Gone", (string)trash.Element("Message").Attribute("subject"));
        }

        [Fact]
        public void DirectoryModeWritesOneStoragePerMailbox()
        {
            // In directory mode each checked source gets its own storage file, named after the
            // folder. Its display name ends with " - Sent Items".
            frmMainControl dialog = Open(root, Path.Combine(root, "Inbox"), Path.Combine(root, "Sent Items"));
            Ui.Get<CheckBox>(dialog, "DirectoryModeCheckBox").Checked = true;
            Run(dialog, 0, output);
            Assert.Equal(new[] { "Inbox.pst", "Sent Items.pst" }, Directory.GetFiles(output, "*.pst").Select(Path.GetFileName).OrderBy(n => n));
            XElement sent = XElement.Load(Path.Combine(output, "Sent Items.pst"));
            Assert.EndsWith(" - Sent Items", (string)sent.Attribute("displayName"));
            Assert.Equal("Sent one", sent.Descendants("Message").Single().Attribute("subject").Value);
            // The chosen folder alone has no mailbox below it: that entry fails, and the run says so.
            dialog = Open(root);
            Ui.Get<CheckBox>(dialog, "DirectoryModeCheckBox").Checked = true;
            List<string> messages = Run(dialog, 0, Path.Combine(temp, "each"));
            Assert.StartsWith("Conversion was stopped or some items failed", messages[0]);
            // The report's second line gives the failed count, and each failure follows as an
            // indented "path: reason" line.
            string[] report = File.ReadAllLines(Path.Combine(temp, "each", "QuadeRio report.txt"));
            Assert.Equal("Failed: 1", report[1]);
            Assert.StartsWith("  " + Ui.Win(root) + ": ", report[2]);
        }

        [Fact]
        public void AFailedMboxExportStillClosesItsFile()
        {
            Directory.CreateDirectory(Out("Inbox"));
            // A plain file placed where the Sub output folder belongs makes Sub's export fail. The
            // run then answers a single box, yet Inbox.mbox must still be complete on disk.
            File.WriteAllText(Out("Inbox/Sub"), "a file where the Sub folder goes");
            Assert.Single(Run(Open(root), 4, output));
            Assert.Contains("Subject: Hello html", File.ReadAllText(Out("Inbox/Inbox.mbox")));
        }

        [Fact]
        public void DemoModeTakesTwentyFiveMessagesAFolderAndFiveFolders()
        {
            Run(Open(root), 3, output);
            // In demo mode, Big's 30 source messages are cut to 25 in the output, while the source
            // folder keeps all 30, as the last assertion checks.
            Assert.Equal(25, Directory.GetFiles(Out("Big")).Length);
            Assert.True(File.Exists(Out("Spam/f.eml")));
            // The output is cleared between runs, so the second run's counts stand alone.
            Directory.Delete(output, true);
            Run(Open(root), 6, output);
            Assert.Equal(25, Directory.GetFiles(Out("Big")).Length);
            Assert.True(File.Exists(Out("Sent Items/d.txt")));
            // The .eml run reaches Spam, while the .txt run leaves Spam's output folder empty but
            // does write Sent Items/d.txt.
            Assert.Empty(Directory.GetFiles(Out("Spam")));
            Assert.Equal(30, Directory.GetFiles(Path.Combine(root, "Big")).Length);
        }

        [Fact]
        public void CancelStopsBetweenMessagesAndKeepsWhatWasWritten()
        {
            string folder = Path.Combine(temp, "Slow");
            for (int i = 0; i < 3; i++)
                Ui.Mail(Path.Combine(folder, "a" + i + ".eml"), "Early " + i, "a@b.c", "text/plain", "x");
            for (int i = 0; i < 3; i++)
                Ui.Mail(Path.Combine(folder, "c" + i + ".eml"), "Late " + i, "a@b.c", "text/plain", "x");
            // mkfifo makes b.eml a named pipe, so reading it blocks until the test writes to it.
            // The worker therefore stalls after a0 to a2, the test cancels, and only then is b
            // released.
            Process.Start("mkfifo", "\"" + Path.Combine(folder, "b.eml") + "\"").WaitForExit();
            frmMainControl dialog = Open(folder);
            List<string> messages = Run(dialog, 6, output, () =>
            {
                Ui.PumpUntil(() => Directory.Exists(Path.Combine(output, "Slow")) && Directory.GetFiles(Path.Combine(output, "Slow")).Length == 3);
                Ui.Call(dialog, "CancelConversion", null, EventArgs.Empty);
                File.WriteAllText(Path.Combine(folder, "b.eml"), "Subject: Blocked\r\n\r\nx\r\n");
            });
            // b finishes once the pipe is written, and the cancel takes effect before the next
            // message, so no c file is written.
            Assert.Equal(new[] { "a0.txt", "a1.txt", "a2.txt", "b.txt" }, Directory.GetFiles(Path.Combine(output, "Slow")).Select(Path.GetFileName).OrderBy(n => n));
            Assert.StartsWith("Process interrupted!", messages[0]);
        }

        [Fact]
        public void TheReportListsConvertedAndFailedItems()
        {
            File.WriteAllText(Path.Combine(root, "Inbox", "broken.msg"), "not an Outlook message");
            Run(Open(Path.Combine(root, "Inbox")), 6, output);
            string[] report = File.ReadAllLines(Path.Combine(output, "QuadeRio report.txt"));
            Assert.Equal("Converted: 3", report[0]);
            Assert.Equal("Failed: 1", report[4]);
            Assert.StartsWith("  " + Ui.Win(Path.Combine(root, "Inbox", "broken.msg")) + ": ", report[5]);
        }
    }
}
