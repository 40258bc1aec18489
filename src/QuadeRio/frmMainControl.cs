/*
 * Sets up the main wizard form and builds output file names for exported mail messages. ResetForm
 * puts the option boxes back to their first entries and proposes a desktop output path ending in
 * .docx. BuildFileName turns a message's subject, sender and date into a name pattern, chosen by
 * fileNameFormatIndex, which ResetForm sets to 0. CenterTitle pads the caption with spaces so the
 * title appears centred in the title bar.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using SautinSoft;


namespace QuadeRio
{
    //Basic Control Class of Wizard
    public partial class frmMainControl : System.Windows.Forms.Form
    {
        private int translationSet;
        public int iTotalNodes;
        private int processedNodeCount;
        public Wizard WizardForm;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.OpenFileDialog openMboxDialog;
        private System.Windows.Forms.TextBox OutputPathTextBox;
        private System.Windows.Forms.SaveFileDialog SaveFileDialog;
        private System.Windows.Forms.RadioButton sourceRadioButton;
        private System.Windows.Forms.TextBox sourcePathTextBox;
        private System.Windows.Forms.Label folderLabel;
        private System.Windows.Forms.Label fileLabel;
        private System.Windows.Forms.Button browseButton;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.ProgressBar overallProgressBar;
        private System.Windows.Forms.Label countLabel;
        private System.Windows.Forms.Label infoLabel;
        private System.Windows.Forms.DataGridView mboxGrid;
        private System.Windows.Forms.GroupBox optionsGroupBox;
        private System.Windows.Forms.PictureBox logoPictureBox;
        private System.Windows.Forms.PictureBox bannerPictureBox;
        private string dateText = string.Empty;
        private string subjectText = string.Empty;
        private string senderText = string.Empty;
        private string fallbackFileName = string.Empty;
        private Aspose.Email.Formats.Mbox.MboxrdStorageWriter mboxWriter;
        public System.Collections.ArrayList srcMboxFiles = new System.Collections.ArrayList();
        private UseOffice officeConverter;
        public List<string> ListSelectedPath;
        public string strApplicationTitle;
        public string strMessageBoxCaption;
        private string statusText;
        public string GlobalFolderName = string.Empty;
        public bool blDemo;
        private bool IsCancelled;
        private Thread worker;
        private string reportPath;
        private System.Collections.ArrayList processedFiles = new System.Collections.ArrayList();
        private int fileCounter = 1;
        private System.Collections.ArrayList failedFiles = new System.Collections.ArrayList();
        public string strSourceDirectory;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox splitComboBox;
        private System.Windows.Forms.ComboBox fileNameFormatComboBox;
        private System.Windows.Forms.Label splitLabel;
        private System.Windows.Forms.Label formatLabel;
        private System.Windows.Forms.Button buyNowButton;
        /// <summary>
        /// Chooses which pattern BuildFileName uses: 0 to 10 are handled there, and any other value
        /// yields an empty name. ResetForm sets it back to 0 together with the file name combo box.
        /// </summary>
        private int fileNameFormatIndex;
        private int splitModeIndex;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.Label progressLabel;
        private System.Windows.Forms.PictureBox iconPictureBox;
        private System.Windows.Forms.CheckBox DirectoryModeCheckBox;
        private System.Windows.Forms.CheckBox TranslateFolderNamesCheckBox;
        private System.Windows.Forms.ComboBox formatComboBox;
        private System.Windows.Forms.Button startButton;
    
        public frmMainControl()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Hooks the closing event here, after InitializeComponent, so that every close of this
            // form goes through HandleFormClosing.
            this.FormClosing += new FormClosingEventHandler(HandleFormClosing);
        }

        //centering title bar text
        private void CenterTitle()
        {
            // Measures text with the form's own graphics and font, so the padding matches what the
            // title bar shows. The object is disposed once measuring ends.
            Graphics g = this.CreateGraphics();
            float center;
            // Integer division happens before the float assignment, so for an odd width the half
            // pixel is dropped: a width of 501 gives 250.
            center = this.Width / 2;

            SizeF actualText = g.MeasureString(this.Text.Trim(), this.Font);
            // x1 is the left edge where the trimmed text would start if centred. For a width of
            // 400 and text 120 wide, it is 200 - 60 = 140.
            double x1 = center - actualText.Width / 2;

            SizeF newchar = g.MeasureString(" ", this.Font);
            double newCharWidth = newchar.Width;
            string str = " "; //basic string with which need to add extra spaces.
            // Adds one space per space width until the next space would reach x1. With spaces 4
            // wide and x1 = 140, i runs 0, 4, ..., 132, which is 34 additions on top of the
            // starting space, for 35 in all.
            for (double i = 0; i + newCharWidth < x1; i = i + newCharWidth)
            {
                str = str + " ";
            }

            g.Dispose();
            // Trimming first strips padding from an earlier call, so calling this again re-centres
            // the title instead of adding more spaces.
            this.Text = str + this.Text.Trim();
        }
      
        protected override void Dispose(bool disposing)
        {
            // Only managed disposal releases the designer components; the base class still runs on
            // both paths.
            if (disposing && components != null) components.Dispose();
            base.Dispose(disposing);
        }

        private void HandleFormLoad(object sender, EventArgs e)
        {
            // Defaults must be in place before FitOptionsToFormat runs, since it runs against the
            // combo box selections set here.
            ResetForm();
            FitOptionsToFormat();
        }

        private bool ResetForm()
        {
            // blDemo decides whether the buy button shows; in the else branch the logo picture box
            // is also disabled.
            if (this.blDemo)
                this.buyNowButton.Visible = false;
            else
            {
                this.buyNowButton.Visible = true;
                this.logoPictureBox.Enabled = false;
            }

            fileNameFormatComboBox.SelectedIndex = 0;
            fileNameFormatIndex = 0;
            splitComboBox.SelectedIndex = 0;
            formatComboBox.SelectedIndex = 0;
            splitModeIndex = 0;
            // The split options start disabled.
            splitComboBox.Enabled = false;
            // Forward slashes are turned into backslashes so the later "\\" joins and the
            // LastIndexOf('\\') in BuildFileName work on one separator style.
            OutputPathTextBox.Text = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop).Replace('/', '\\');

            // The save dialog opens in the desktop folder before the file name is appended to the
            // text box.
            SaveFileDialog.InitialDirectory = OutputPathTextBox.Text;

            fallbackFileName = "Word";
            // The suffix carries the full month name followed by the day and year, so the default
            // name changes from day to day.
            string strDate = System.DateTime.Now.ToString("_MMMMddyyyy");
            string stat = "Garrafen_Outlook_Backup" + strDate;
            // The dialog gets the bare name, while the text box gets the same name with .docx on
            // the full path.
            SaveFileDialog.FileName = stat;

            OutputPathTextBox.Text = OutputPathTextBox.Text + "\\" + stat + ".docx";
            // There is no path that returns false.
            return true;
        }

        private string BuildFileName(Aspose.Email.Mail.MailMessage mailMessage, int msgCount, string strFolderName)
        {
          
            // Each part starts empty, so if a block below throws, that part adds nothing but its
            // underscore separators to the name.
            string FileName = string.Empty;
            string strsubject = string.Empty;
            string strfrom = string.Empty;
            string strDate = string.Empty;
            string strmon = string.Empty;
            string stryear = string.Empty;
            string strhr = string.Empty;
            string strmin = string.Empty;
            string strsec = string.Empty;
            // The empty catch stops a missing or failing subject from ending the method;
            // strsubject then stays empty.
            try
            {
                if (mailMessage.Subject.ToString().Length > 0)
                {
                    strsubject = mailMessage.Subject.ToString();
                    string sub = strsubject.Trim();
                    // Replaces characters that Windows forbids in file names, plus tab and line
                    // feed, with underscores: "Re: a/b" becomes "Re_ a_b".
                    strsubject = strsubject.Replace(':', '_');
                    strsubject = strsubject.Replace('*', '_');
                    strsubject = strsubject.Replace('?', '_');
                    strsubject = strsubject.Replace('>', '_');
                    strsubject = strsubject.Replace('<', '_');
                    strsubject = strsubject.Replace('|', '_');
                    strsubject = strsubject.Replace('\"', '_');
                    strsubject = strsubject.Replace('\\', '_');
                    strsubject = strsubject.Replace('/', '_');
                    strsubject = strsubject.Replace('\t', '_');
                    strsubject = strsubject.Replace('\n', '_');
                }
            }
            catch
            {
            }
            try
            {
                // Same treatment as the subject, so a display name in angle brackets ends up
                // between underscores.
                if (mailMessage.From.ToString().Length > 0)
                {
                    strfrom = mailMessage.From.ToString();
                    string formail = strfrom.Trim();
                    strfrom = strfrom.Replace(':', '_');
                    strfrom = strfrom.Replace('*', '_');
                    strfrom = strfrom.Replace('?', '_');
                    strfrom = strfrom.Replace('>', '_');
                    strfrom = strfrom.Replace('<', '_');
                    strfrom = strfrom.Replace('|', '_');
                    strfrom = strfrom.Replace('\"', '_');
                    strfrom = strfrom.Replace('\\', '_');
                    strfrom = strfrom.Replace('/', '_');
                    strfrom = strfrom.Replace('\t', '_');
                    strfrom = strfrom.Replace('\n', '_');
                }
            }
            catch
            {
            }
            try
            {
                // The date parts are not zero-padded: day 5 gives "5" and hour 9 with minute 5
                // gives "95" in the formats that join hour and minute directly. If reading the
                // date throws, any part not yet read stays empty.
                strDate = mailMessage.Date.Day.ToString();
                strmon = mailMessage.Date.Month.ToString();
                stryear = mailMessage.Date.Year.ToString();
                strhr = mailMessage.Date.Hour.ToString();
                strmin = mailMessage.Date.Minute.ToString();
                strsec = mailMessage.Date.Second.ToString();
            }
            catch
            {
            }
            // Format 0 ignores the message and uses the last backslash segment of strFolderName
            // without its extension, so "C:\\mail\\Inbox.mbox" gives "Inbox". A folder name with
            // no backslash gives an empty string.
            if (fileNameFormatIndex == 0)
            {
                string strname = string.Empty;
                int Ext = strFolderName.LastIndexOf('\\');
                if (Ext != -1)
                {
                    strname = strFolderName.Substring(Ext + 1);
                    Ext = strname.LastIndexOf('.');
                    if (Ext != -1)
                        strname = strname.Substring(0, Ext);
                }
                FileName = strname;
            }
            else if (fileNameFormatIndex == 1)
            {
                FileName = strsubject + "_" + strDate + "_" + strmon + "_" + stryear;
            }
            else if (fileNameFormatIndex == 2)
            {
                FileName = strfrom + "_" + strsubject + "_" + stryear + "_" + strmon + "_" + strDate;
            }
            else if (fileNameFormatIndex == 3)
            {
                FileName = strfrom + "_" + strsubject + "_" + strDate + "_" + strmon + "_" + stryear;
            }
            else if (fileNameFormatIndex == 4)
            {
                FileName = strDate + "_" + strmon + "_" + stryear + "_" + strfrom + "_" + strsubject;
            }
            else if (fileNameFormatIndex == 5)
            {
                // Only this format puts a space between the date and time groups and includes
                // seconds.
                FileName = stryear + "_" + strmon + "_" + strDate + " " + strhr + "_" + strmin + "_" + strsec + "_" + strfrom + "_" + strsubject;
            }
            else if (fileNameFormatIndex == 6)
            {
                FileName = stryear + "_" + strmon + "_" + strDate + "_" + strhr + strmin;
            }
            else if (fileNameFormatIndex == 7)
            {
                FileName = strfrom + "_" + stryear + "_" + strmon + "_" + strDate + "_" + strhr + strmin;
            }
            else if (fileNameFormatIndex == 8)
            {
                FileName = strmon + "_" + strDate + "_" + stryear + "_" + strsubject + "_" + strfrom;
            }
            else if (fileNameFormatIndex == 9)
            {
                FileName = stryear + "_" + strmon + "_" + strDate + "_" + strfrom + "_" + strsubject;
            }
            else if (fileNameFormatIndex == 10)
            {
                // Format 10 uses the caller's message counter alone, so names are unique only as
                // far as msgCount is.
                FileName = msgCount.ToString();
            }
            // The name has no extension or folder; callers add those. It may be empty for format 0
            // or an index outside 0 to 10.
            return FileName;
        }
    }
}
