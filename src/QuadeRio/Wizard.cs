using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Aspose.Email.Mail;
using Aspose.Email.Outlook;
using Aspose.Email.Outlook.Pst;
using EmbeddedResources;

namespace QuadeRio
{
    public partial class Wizard : Form
    {
        private string currentPath = string.Empty;
        private string sourceDirectory = string.Empty;
        private bool demoMode = true;
        private string applicationTitle = string.Empty;
        private string messageBoxCaption = string.Empty;
        private string launchArguments = string.Empty;
        private bool bypassFolderCheck;
        private bool treeReady;
        private bool fullTrialSavingChosen;
        public bool blFullTrialSaving;
        private int iTotalNotes;
        private int iTotalTasks;
        private int iTotalCalendars;
        private List<string> filePaths = new List<string>();
        private List<int> pendingNodeIndexes = new List<int>();
        private List<string> nodePathParts = new List<string>();
        private List<FolderInfoClass> folderInfos = new List<FolderInfoClass>();
        private string parentFolderName = string.Empty;
        private Thread loadThread;
        private int gridWidth;
        private int originalSidePanelWidth;
        private int browserWidth;
        private int listBoxWidth;
        private int leftPanelWidth;
        private int originalTabWidth;
        private int formWidth;
        private int originalTextBoxX;
        private int savedTextBoxLeft;

        public Wizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds a storage folder's node under nodes and records the folder with its parent's name.
        /// </summary>
        private void AddNode(string parentName, TreeNodeCollection nodes, string text, FolderInfo folderInfo)
        {
            nodes.Add(folderInfo.DisplayName, text, 6, 6);
            folderInfos.Add(new FolderInfoClass { FolderName = folderInfo.DisplayName, Parent = parentName });
        }

        /// <summary>
        /// Fills the grid's columns, in the order the view added them, from the start of values.
        /// </summary>
        private void AddGridRow(params object[] values)
        {
            DataGridViewRow row = resultsGrid.Rows[resultsGrid.Rows.Add()];
            for (int i = 0; i < values.Length && i < resultsGrid.ColumnCount; i++)
                row.Cells[i].Value = values[i];
        }

        private void PaintInBoxControl(InBoxClass obj, int counter)
        {
            if (resultsGrid.InvokeRequired)
                this.Invoke(new InBoxHandler(PaintInBoxControl), obj, counter);
            else
                AddGridRow(obj.Att, obj.Serial, obj.Subject);
        }

        private void PaintCalendarControl(CalendarClass obj, int counter)
        {
            if (resultsGrid.InvokeRequired)
                this.Invoke(new CalendarHandler(PaintCalendarControl), obj, counter);
            else
                AddGridRow(obj.Serial, obj.SenderName, obj.Subject);
        }

        private void PaintContactControl(ContactsClass obj, int counter)
        {
            if (resultsGrid.InvokeRequired)
                this.Invoke(new ContactsHandler(PaintContactControl), obj, counter);
            else
                AddGridRow(obj.SNo, obj.FullName, obj.Company, obj.Email, obj.JobTitle, obj.WebPageAddress, obj.BusinessAddress,
                    obj.BusinessPhoneNo, obj.HomePhoneNo, obj.BusinessFaxNo, obj.MobilePhoneNo, obj.HomeAddress);
        }

        /// <summary>
        /// Shows the scan's progress bar at value, or hides it when value is -1. Safe to call from
        /// any thread.
        /// </summary>
        private void SetProgressBarValue(object sender, int value)
        {
            if (InvokeRequired)
            {
                this.Invoke(new Action<object, int>(SetProgressBarValue), sender, value);
                return;
            }
            scanProgressBar.Visible = value != -1;
            if (value != -1)
                scanProgressBar.Value = value;
        }

        /// <summary>
        /// Names the selected folder in the status line; an item number of zero or more follows it.
        /// </summary>
        private void populateSelectedNodeName(object sender, int itemNo)
        {
            TreeNode node = treeViewLeftMenu.SelectedNode;
            statusLabel.Text = node == null ? string.Empty : node.Text;
            if (node != null && itemNo >= 0)
                statusLabel.Text += " #" + (itemNo + 1);
        }

        /// <summary>
        /// Shows item idx of the scanned list, whose source file is filePaths[cdx]: a message's
        /// body in the preview, its addresses in the text box and its attachments in the list; a
        /// note, task or calendar item read again from its export by number, its fields in the text
        /// box and a note's body in the preview; a contact by the fields of its grid row lineNumber.
        /// </summary>
        private void ShowSelectedItem(int cdx, int idx, int lineNumber)
        {
            string path = filePaths[cdx];
            itemList.Items.Clear();
            addressTextBox.Text = string.Empty;
            populateSelectedNodeName(null, idx);
            if (path.ToLower().EndsWith(".eml") || path.ToLower().EndsWith(".msg"))
            {
                MailMessage mail = MailMessage.Load(path);
                addressTextBox.Text = frmMainControl.MessageHeader(mail, "\r\n");
                foreach (Attachment attachment in mail.Attachments)
                    itemList.Items.Add(attachment.Name);
                previewBrowser.DocumentText = mail.HtmlBody ?? "<pre>" + WebUtility.HtmlEncode(mail.Body) + "</pre>";
                return;
            }
            string body = string.Empty;
            if (currentPath.ToLower().EndsWith(StringTable.GetString(5561)))
            {
                MapiNote note = CreateNoteVcfFile(path, idx);
                addressTextBox.Text = "Subject: " + note.Subject + "\r\nDate: " + note.CreationDate;
                body = note.Body;
            }
            else if (currentPath.ToLower().EndsWith(StringTable.GetString(5603)))
            {
                MapiTask task = CreateTaskVcfFile(path, idx);
                addressTextBox.Text = "Subject: " + task.Subject + "\r\nStart: " + task.StartDate + "\r\nDue: " + task.DueDate + "\r\nOwner: " + task.Users.Owner;
            }
            else if (currentPath.ToLower().EndsWith(StringTable.GetString(5651)) || currentPath.ToLower().EndsWith(StringTable.GetString(5678)))
            {
                MapiCalendar item = CreateCalendarVcfFile(path, idx);
                addressTextBox.Text = "Subject: " + item.Subject + "\r\nStart: " + item.StartDate + "\r\nEnd: " + item.EndDate + "\r\nLocation: " + item.Location;
            }
            else
            {
                List<string> fields = new List<string>();
                foreach (DataGridViewCell cell in resultsGrid.Rows[lineNumber].Cells)
                    fields.Add(Convert.ToString(cell.Value));
                addressTextBox.Text = string.Join("\r\n", fields);
            }
            previewBrowser.DocumentText = "<pre>" + WebUtility.HtmlEncode(body) + "</pre>";
        }
    }
}
