/*
 * Tests the main Wizard window on the test's own thread. Each test opens one window the first time
 * it is needed, gives it mail folders and vCard or vCalendar text files that it writes into its
 * own folder, and passes handler names such as BrowseFolder and OpenMainControl. It then asserts
 * on the tree, grid, text box and fields that result. Browse and SelectNotes both end in
 * WaitForScan, so later assertions run only after the background load has finished. Dispose closes
 * the window if one was opened and deletes the test folder with everything written to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email.Outlook;
using Aspose.Email.Outlook.Pst;
using Xunit;

namespace QuadeRio.Tests
{
    /// <summary>
    /// xUnit builds a fresh instance for every test and calls Dispose after it, so no window or
    /// folder is shared between tests.
    /// </summary>
    public class WizardTests : IDisposable
    {
        /// <summary>
        /// Stays null until the wizard property is first read, which lets tests that never touch
        /// the window skip creating one.
        /// </summary>
        private Wizard shown;
        /// <summary>
        /// Deleted recursively in Dispose. Files the wizard writes under Path.GetTempPath(), such
        /// as TempVCF.Vcf and TempCalendarFile1.vcf, are not removed by it.
        /// </summary>
        private readonly string temp = Ui.TempFolder();

        public void Dispose()
        {
            if (shown != null)
                shown.Dispose();
            Directory.Delete(temp, true);
        }

        /// <summary>The main window, opened on the test's own thread, which runs its messages.</summary>
        private Wizard wizard
        {
            get
            {
                // Showing the window and then calling DoEvents handles the messages queued by
                // opening it before any test reads its state.
                if (shown == null)
                {
                    shown = new Wizard();
                    shown.Show();
                    Application.DoEvents();
                }
                return shown;
            }
        }

        private TreeView Tree
        {
            get { return Ui.Get<TreeView>(wizard, "treeViewLeftMenu"); }
        }

        private DataGridView Grid
        {
            get { return Ui.Get<DataGridView>(wizard, "resultsGrid"); }
        }

        /// <summary>Browse, answering the folder dialog with root, as a user picks a folder.</summary>
        private void Browse(string root)
        {
            // The dialog is preset with root, and the Answerer's handler presses the dialog's OK
            // button. BrowseFolder therefore continues as if a user had confirmed that folder.
            Ui.Get<FolderBrowserDialog>(wizard, "folderDialog").SelectedPath = root;
            using (new Answerer("OK", dialog => dialog.Controls.OfType<Button>().First(b => b.Text == "OK").PerformClick()))
                Ui.Call(wizard, "BrowseFolder", null, EventArgs.Empty);
            // Browsing starts a scan, so the caller sees the tree and grid only after it ends.
            WaitForScan();
        }

        private void WaitForScan()
        {
            // Stops pumping when no load thread exists or the current one has finished. The field
            // is read twice because the thread it holds can change while messages are pumped.
            Ui.PumpUntil(() => Ui.Get<System.Threading.Thread>(wizard, "loadThread") == null || !Ui.Get<System.Threading.Thread>(wizard, "loadThread").IsAlive);
            // One more pass handles anything still queued when the thread ended.
            Application.DoEvents();
        }

        private string NotesFile()
        {
            // Writes two entries. The first has a date, a subject and a body line; the second has
            // only a date and a subject. Tests rely on index 1 being "Second note" created at
            // 2023-05-06 11:00, and on index 0 having the body "First body".
            string path = Path.Combine(temp, "notes.vcf");
            File.WriteAllLines(path, new[]
            {
                "BEGIN:VCARD", "CATEGORIES:2023-04-05 10:30:15", "TEXTE;VALUE= 3DFirst note", "DONNEES;ENCODING= 3DBASE64;=0AFirst body", "END:VCARD",
                "BEGIN:VCARD", "CATEGORIES:2023-05-06 11:00:00", "TEXTE;VALUE= 3DSecond note", "END:VCARD"
            });
            return path;
        }

        /// <summary>Selects a tree node for the notes export and waits for its scan.</summary>
        private void SelectNotes()
        {
            // A browsed tree must exist before the extra node is added. That node's key is the
            // notes file path, and selecting it starts the scan that WaitForScan waits for.
            Browse(Ui.MailTree(temp));
            TreeNode node = Tree.Nodes.Add(Ui.Win(NotesFile()), "Notes");
            Tree.SelectedNode = node;
            WaitForScan();
        }

        [Fact]
        public void StartRunsLoadOnceAndStaysInDemoMode()
        {
            // Right after opening, the window is in demo mode, and the stored form and grid widths
            // match the current sizes.
            Assert.True(Ui.Get<bool>(wizard, "demoMode"));
            Assert.Equal(wizard.Width, Ui.Get<int>(wizard, "formWidth"));
            Assert.Equal(Grid.Width, Ui.Get<int>(wizard, "gridWidth"));
            Assert.True(Ui.Get<Button>(wizard, "registerButton").Enabled);
        }

        [Fact]
        public void BrowseShowsTheFolderAndItsMailFolders()
        {
            string root = Ui.MailTree(temp);
            Browse(root);
            TreeNode top = Assert.Single(Tree.Nodes.Cast<TreeNode>());
            Assert.Equal(Ui.Win(root), top.Name);
            Dictionary<string, int> icons = top.Nodes.Cast<TreeNode>().ToDictionary(n => n.Text, n => n.ImageIndex);
            // Each child folder has the image index listed here. After browsing, the first child
            // is selected.
            Assert.Equal(new Dictionary<string, int> { { "Big", 6 }, { "Drafts", 4 }, { "Inbox", 3 }, { "Sent Items", 3 }, { "Spam", 17 }, { "sendmail", 8 } }, icons);
            Assert.Equal("Sub", top.Nodes["Inbox"].Nodes[0].Text);
            Assert.Same(top.Nodes[0], Tree.SelectedNode);
        }

        [Fact]
        public void DirectoryNodeRulesPickNamesAndIcons()
        {
            // Creates one message in each named folder. The expectation shows "Archive.work"
            // listed as "Archive", and "Inbox spam" keeping its full name with the same index as
            // Inbox.
            foreach (string name in new[] { "Outbox", "Deleted Items", "Queue", "Dumpster", "Spam", "sendmail", "Archive.work", "Inbox spam" })
                Ui.Mail(Path.Combine(temp, name, "m.eml"), "s", "a@b.c", "text/plain", "b");
            TreeNode root = Tree.Nodes.Add("root");
            Ui.Call(wizard, "AddDirectoryNodes", Ui.Win(temp), root);
            Dictionary<string, int> icons = root.Nodes.Cast<TreeNode>().ToDictionary(n => n.Text, n => n.ImageIndex);
            Assert.Equal(new Dictionary<string, int> { { "Outbox", 2 }, { "Deleted Items", 5 }, { "Queue", 13 }, { "Dumpster", 18 }, { "Spam", 17 }, { "sendmail", 8 }, { "Archive", 6 }, { "Inbox spam", 3 } }, icons);
        }

        [Fact]
        public void SelectingAFolderScansItsItemsIntoTheGrid()
        {
            SelectNotes();
            // The two vCard entries give rows numbered 1 and 2. The loading button is hidden
            // again, and the text box shows the first entry.
            Assert.Equal(new[] { "1", "2" }, Grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value.ToString()));
            Assert.False(Ui.Get<Button>(wizard, "loadingButton").Visible);
            Assert.Contains("First note", Ui.Get<TextBox>(wizard, "addressTextBox").Text);
        }

        [Fact]
        public void LoadingButtonAsksWhetherToStop()
        {
            // Exactly one prompt is answered "Yes", which sets the flag. After a later scan has
            // ended, a "No" answer clears it again.
            using (Answerer answers = new Answerer("Yes"))
            {
                Ui.Call(wizard, "AskFullTrialSaving", null, EventArgs.Empty);
                Assert.Equal(1, answers.Count);
            }
            Assert.True(Ui.Get<bool>(wizard, "fullTrialSavingChosen"));
            // A click that arrives after the scan has ended still just asks.
            Browse(Ui.MailTree(temp));
            using (Answerer answers = new Answerer("No"))
            {
                Ui.Call(wizard, "AskFullTrialSaving", null, EventArgs.Empty);
                Assert.Equal(1, answers.Count);
            }
            Assert.False(Ui.Get<bool>(wizard, "fullTrialSavingChosen"));
        }

        [Fact]
        public void ClickingARowShowsThatItem()
        {
            SelectNotes();
            // Column 0, row 1 selects the second entry. The date check turns "05/06/2023" into
            // "5/6/2023", so both month-first forms pass.
            Ui.Call(wizard, "OnResultsGridCellClick", Grid, new DataGridViewCellEventArgs(0, 1));
            Assert.Contains("Second note", Ui.Get<TextBox>(wizard, "addressTextBox").Text);
            Assert.Contains("5/6/2023", Ui.Get<TextBox>(wizard, "addressTextBox").Text.Replace("05/06/2023", "5/6/2023"));
        }

        [Fact]
        public void ConvertWithNoTreeSaysSo()
        {
            using (Answerer answers = new Answerer())
            {
                // With no tree loaded, converting shows exactly one message.
                Ui.Call(wizard, "OpenMainControl", null, EventArgs.Empty);
                Assert.Equal(1, answers.Count);
            }
        }

        [Fact]
        public void ConvertWithNothingCheckedSaysSoAndWithTheRootCheckedOpensTheDialog()
        {
            string root = Ui.MailTree(temp);
            Browse(root);
            using (Answerer answers = new Answerer())
            {
                Ui.Call(wizard, "OpenMainControl", null, EventArgs.Empty);
                Assert.Equal(1, answers.Count);
            }
            // Checking the root also checks its descendants, down to Inbox's child Sub.
            Tree.Nodes[0].Checked = true;
            Assert.True(Tree.Nodes[0].Nodes["Inbox"].Nodes[0].Checked);
            List<string> sources = null;
            // The handler copies the dialog's source list before closing it, so the list can be
            // checked after the call returns.
            using (new Answerer("OK", dialog => { sources = ((frmMainControl)dialog).srcMboxFiles.Cast<string>().ToList(); dialog.Close(); }))
                Ui.Call(wizard, "OpenMainControl", null, EventArgs.Empty);
            Assert.Equal(Ui.Win(root), sources[0]);
        }

        [Fact]
        public void CollectCheckedPathsKeepsCheckedNodesOnly()
        {
            string root = Ui.MailTree(temp);
            Browse(root);
            // Returns nothing while no node is checked. After Inbox is checked, both Inbox and its
            // child Sub are returned. A null collection gives an empty list rather than an
            // exception.
            Assert.Empty((List<string>)Ui.Call(wizard, "CollectCheckedPaths", Tree.Nodes));
            Tree.Nodes[0].Nodes["Inbox"].Checked = true;
            // The hidden separator joins the node names with nothing between them.
            Assert.Equal(new[] { Ui.Win(root) + "Inbox", Ui.Win(root) + "InboxSub" }, (List<string>)Ui.Call(wizard, "CollectCheckedPaths", Tree.Nodes));
            Assert.Empty((List<string>)Ui.Call(wizard, "CollectCheckedPaths", new object[] { null }));
        }

        [Fact]
        public void RegisterWithoutTheHelperKeepsDemoMode()
        {
            // Asking for the helper when it is absent leaves demo mode on.
            Ui.Call(wizard, "LaunchHelp", null, EventArgs.Empty);
            Assert.True(Ui.Get<bool>(wizard, "demoMode"));
        }

        [Fact]
        public void ResizingKeepsTheLayout()
        {
            // Widening by 100 and then by 200 in total moves both edges by 200. For example, a
            // 500-wide grid becomes 700. Restoring the width puts both back to their first values.
            int grid = Grid.Width, box = Ui.Get<TextBox>(wizard, "addressTextBox").Left, width = wizard.Width;
            wizard.Width = width + 100;
            wizard.Width = width + 200;
            Assert.Equal(grid + 200, Grid.Width);
            Assert.Equal(box + 200, Ui.Get<TextBox>(wizard, "addressTextBox").Left);
            wizard.Width = width;
            Assert.Equal(grid, Grid.Width);
            Assert.Equal(box, Ui.Get<TextBox>(wizard, "addressTextBox").Left);
        }

        [Fact]
        public void NoteReaderCountsAndSelectsEntries()
        {
            string path = NotesFile();
            // Index -1 returns null but stores the entry count, which is 2 here. Index 2, past the
            // end, and a missing file also return null without throwing.
            Assert.Null(wizard.CreateNoteVcfFile(path, -1));
            Assert.Equal(2, Ui.Get<int>(wizard, "iTotalNotes"));
            MapiNote note = wizard.CreateNoteVcfFile(path, 1);
            Assert.Equal("Second note", note.Subject);
            Assert.Equal(new DateTime(2023, 5, 6, 11, 0, 0), note.CreationDate);
            Assert.Equal("First body", wizard.CreateNoteVcfFile(path, 0).Body);
            Assert.Null(wizard.CreateNoteVcfFile(path, 2));
            Assert.Null(wizard.CreateNoteVcfFile(Path.Combine(temp, "missing.vcf"), 0));
        }

        [Fact]
        public void TaskReaderReadsDatesSubjectAndOwner()
        {
            string path = Path.Combine(temp, "tasks.vcf");
            // The second entry has only the SUMMARIES line, yet it still counts toward the total
            // of 2. In the first entry, DTSTART gives the start, the EXTENDED-PROPERTIES value
            // gives the due date, and ETAT gives the owner.
            File.WriteAllLines(path, new[] { "BEGIN:VCARD", "SUMMARIES", "EXTENDED-PROPERTIES;AMI-TASKSTATUS=2024-01-09 17:00:00", "DTSTART:2024-01-02 09:00:00", "TEXTE;VALUE= 3DWrite report", "ETAT;VALUE=3DBob", "END:VCARD", "BEGIN:VCARD", "SUMMARIES", "END:VCARD" });
            Assert.Null(wizard.CreateTaskVcfFile(path, -1));
            Assert.Equal(2, Ui.Get<int>(wizard, "iTotalTasks"));
            MapiTask task = wizard.CreateTaskVcfFile(path, 0);
            Assert.Equal("Write report", task.Subject);
            Assert.Equal(new DateTime(2024, 1, 2, 9, 0, 0), task.StartDate);
            Assert.Equal(new DateTime(2024, 1, 9, 17, 0, 0), task.DueDate);
            Assert.Equal("Bob", task.Users.Owner);
        }

        [Fact]
        public void CalendarReaderCountsEventsAndReturnsTheChosenOne()
        {
            string path = Path.Combine(temp, "calendar.vcf");
            File.WriteAllLines(path, new[]
            {
                "BEGIN:VCALENDAR", "VERSION:2.0",
                "BEGIN:VEVENT", "UID:First meeting", "DESCRIPTION:Room 1", "VERSION:2023-05-06 10:30:00", "SEQUENCE:2023-05-06 11:30:00", "END:VEVENT",
                "BEGIN:VEVENT", "UID:Second meeting", "DESCRIPTION:Room 2", "VERSION:2023-06-07 09:00:00", "SEQUENCE:2023-06-07 10:00:00",
                "BEGIN:VALARM", "ACTION:SU\"", "END:VALARM", "END:VEVENT", "END:VCALENDAR"
            });
            // Index -1 counts the events and writes TempCalendarFile1.vcf to the system temp
            // folder. There, each event's UID value appears as a SUMMARY line.
            Assert.Null(wizard.CreateCalendarVcfFile(path, -1));
            Assert.Equal(2, Ui.Get<int>(wizard, "iTotalCalendars"));
            string written = File.ReadAllText(Path.Combine(Path.GetTempPath(), "TempCalendarFile1.vcf"));
            Assert.Contains("SUMMARY:First meeting", written);
            Assert.Contains("SUMMARY:Second meeting", written);
            Assert.Equal("First meeting", wizard.CreateCalendarVcfFile(path, 0).Subject);
            MapiCalendar second = wizard.CreateCalendarVcfFile(path, 1);
            // DESCRIPTION becomes the location, the VERSION value becomes the start and the
            // SEQUENCE value becomes the end. The second event, which holds the alarm block, is
            // expected to have a daily recurrence pattern.
            Assert.Equal(new[] { "Second meeting", "Room 2" }, new[] { second.Subject, second.Location });
            Assert.Equal(new DateTime(2023, 6, 7, 9, 0, 0), second.StartDate);
            Assert.Equal(new DateTime(2023, 6, 7, 10, 0, 0), second.EndDate);
            Assert.IsType<MapiCalendarDailyRecurrencePattern>(second.Recurrence.RecurrencePattern);
            Assert.Null(wizard.CreateCalendarVcfFile(path, 2));
        }

        [Fact]
        public void ContactExportIsRewrittenAsAVCardFile()
        {
            string path = Path.Combine(temp, "contacts.vcf");
            File.WriteAllLines(path, new[] { "VERSION:2.1" });
            // The content written here beforehand shows that the export replaces the file rather
            // than appending to it.
            File.WriteAllText(Path.Combine(Path.GetTempPath(), "TempVCF.Vcf"), "stale");
            wizard.CreateVcfFile(Ui.Win(path));
            string written = File.ReadAllText(Path.Combine(Path.GetTempPath(), "TempVCF.Vcf"));
            Assert.Contains("FN:", written);
            Assert.Contains("NICKNAME:", written);
            Assert.Contains("END:VCARD", written);
            Assert.DoesNotContain("stale", written);
            // A failure is passed on, and what was written before it stays in the file.
            Assert.Throws<FileNotFoundException>(() => wizard.CreateVcfFile(Ui.Win(Path.Combine(temp, "missing.vcf"))));
            File.WriteAllLines(path, new[] { "VERSION:2.1", "BEGIN:VCARD" });
            Assert.ThrowsAny<Exception>(() => wizard.CreateVcfFile(Ui.Win(path)));
            Assert.Contains("END:VCARD", File.ReadAllText(Path.Combine(Path.GetTempPath(), "TempVCF.Vcf")));
        }

        [Fact]
        public void StorageFoldersFillTheTree()
        {
            // Creates a Unicode storage file containing Inbox with a Work subfolder, plus a
            // "Storage" node for the menu to build under.
            using (PersonalStorage pst = PersonalStorage.Create(Path.Combine(temp, "s.pst"), FileFormatVersion.Unicode))
            {
                pst.CreatePredefinedFolder("Inbox", StandardIpmFolder.Inbox).AddSubFolder("Work");
                Tree.Nodes.Add("Storage");
                wizard.MakeTreeViewMenu(pst.RootFolder, pst, Tree.Nodes, 0);
                // Work is expected four levels down, shown as "Work0". The folder list holds the
                // root with an empty name, then Inbox, then Work, whose parent is Inbox.
                Assert.Equal("Work0", Tree.Nodes[0].Nodes[0].Nodes[0].Nodes[0].Text);
                List<FolderInfoClass> infos = Ui.Get<List<FolderInfoClass>>(wizard, "folderInfos");
                Assert.Equal(new[] { "", "Inbox", "Work" }, infos.Select(i => i.FolderName));
                Assert.Equal("Inbox", infos[2].Parent);
            }
        }
    }
}
