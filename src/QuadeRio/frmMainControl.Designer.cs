using System.Drawing;
using System.Windows.Forms;

namespace QuadeRio
{
    public partial class frmMainControl
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bannerPictureBox = new PictureBox();
            this.logoPictureBox = new PictureBox();
            this.iconPictureBox = new PictureBox();
            this.infoLabel = new Label();
            this.mboxGrid = new DataGridView();
            this.formatLabel = new Label();
            this.formatComboBox = new ComboBox();
            this.optionsGroupBox = new GroupBox();
            this.fileNameFormatComboBox = new ComboBox();
            this.splitLabel = new Label();
            this.splitComboBox = new ComboBox();
            this.DirectoryModeCheckBox = new CheckBox();
            this.TranslateFolderNamesCheckBox = new CheckBox();
            this.sourceRadioButton = new RadioButton();
            this.sourcePathTextBox = new TextBox();
            this.folderLabel = new Label();
            this.fileLabel = new Label();
            this.OutputPathTextBox = new TextBox();
            this.browseButton = new Button();
            this.statusLabel = new Label();
            this.progressLabel = new Label();
            this.progressBar = new ProgressBar();
            this.overallProgressBar = new ProgressBar();
            this.countLabel = new Label();
            this.startButton = new Button();
            this.cancelButton = new Button();
            this.buyNowButton = new Button();
            this.openMboxDialog = new OpenFileDialog();
            this.SaveFileDialog = new SaveFileDialog();
            this.folderBrowserDialog = new FolderBrowserDialog();
            this.SuspendLayout();
            // header
            this.bannerPictureBox.SetBounds(0, 0, 560, 50);
            this.bannerPictureBox.BackColor = Color.SteelBlue;
            this.logoPictureBox.SetBounds(570, 5, 110, 40);
            this.logoPictureBox.BackColor = Color.LightSteelBlue;
            this.iconPictureBox.SetBounds(10, 60, 32, 32);
            this.iconPictureBox.BackColor = Color.LightSteelBlue;
            this.infoLabel.SetBounds(50, 60, 630, 32);
            this.infoLabel.Text = "The checked folders below are converted to the chosen format.";
            // sources
            this.mboxGrid.SetBounds(10, 96, 670, 110);
            this.mboxGrid.AllowUserToAddRows = false;
            this.mboxGrid.ReadOnly = true;
            this.mboxGrid.RowHeadersVisible = false;
            this.mboxGrid.Columns.Add("Source", "Source");
            this.mboxGrid.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            // format and options
            this.formatLabel.SetBounds(10, 216, 100, 22);
            this.formatLabel.Text = "Save as:";
            this.formatComboBox.SetBounds(120, 214, 200, 24);
            this.formatComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.formatComboBox.Items.AddRange(new object[] { "Outlook PST (*.pst)", "MSG (*.msg)", "HTML (*.html)", "EML (*.eml)", "MBOX (*.mbox)", "PDF (*.pdf)", "Text (*.txt)", "Word 97-2003 (*.doc)", "Word (*.docx)" });
            this.formatComboBox.SelectedIndexChanged += (sender, e) => FitOptionsToFormat();
            this.optionsGroupBox.SetBounds(10, 246, 670, 110);
            this.optionsGroupBox.Text = "Options";
            this.fileNameFormatComboBox.SetBounds(10, 22, 320, 24);
            this.fileNameFormatComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.fileNameFormatComboBox.Items.AddRange(new object[] { "Source file name", "Subject_Day_Month_Year", "From_Subject_Year_Month_Day", "From_Subject_Day_Month_Year", "Day_Month_Year_From_Subject", "Year_Month_Day Hour_Min_Sec_From_Subject", "Year_Month_Day_HourMin", "From_Year_Month_Day_HourMin", "Month_Day_Year_Subject_From", "Year_Month_Day_From_Subject", "Message number" });
            this.splitLabel.SetBounds(340, 25, 80, 22);
            this.splitLabel.Text = "Split:";
            this.splitComboBox.SetBounds(420, 22, 230, 24);
            this.splitComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.splitComboBox.Items.Add("No split");
            this.DirectoryModeCheckBox.SetBounds(10, 54, 640, 22);
            this.DirectoryModeCheckBox.Text = "One storage file per mailbox (the output place is a folder)";
            this.DirectoryModeCheckBox.CheckedChanged += (sender, e) => FitOptionsToFormat();
            this.TranslateFolderNamesCheckBox.SetBounds(10, 80, 640, 22);
            this.TranslateFolderNamesCheckBox.Text = "Translate folder names";
            this.optionsGroupBox.Controls.AddRange(new Control[] { this.fileNameFormatComboBox, this.splitLabel, this.splitComboBox, this.DirectoryModeCheckBox, this.TranslateFolderNamesCheckBox });
            // output place
            this.sourceRadioButton.SetBounds(10, 366, 110, 22);
            this.sourceRadioButton.Text = "Source:";
            this.sourceRadioButton.Checked = true;
            this.sourcePathTextBox.SetBounds(120, 366, 560, 22);
            this.sourcePathTextBox.ReadOnly = true;
            this.folderLabel.SetBounds(10, 398, 110, 22);
            this.folderLabel.Text = "Output folder:";
            this.fileLabel.SetBounds(10, 398, 110, 22);
            this.fileLabel.Text = "Output file:";
            this.OutputPathTextBox.SetBounds(120, 396, 460, 22);
            this.browseButton.SetBounds(590, 394, 90, 26);
            this.browseButton.Text = "Browse...";
            this.browseButton.Click += new System.EventHandler(this.BrowseOutput);
            // progress
            this.statusLabel.SetBounds(10, 430, 670, 22);
            this.progressLabel.SetBounds(10, 456, 110, 22);
            this.progressBar.SetBounds(120, 456, 260, 20);
            this.progressBar.Style = ProgressBarStyle.Marquee;
            this.progressBar.Visible = false;
            this.overallProgressBar.SetBounds(390, 456, 290, 20);
            this.countLabel.SetBounds(10, 484, 670, 22);
            // buttons
            this.buyNowButton.SetBounds(10, 514, 100, 30);
            this.buyNowButton.Text = "Buy now";
            this.startButton.SetBounds(470, 514, 100, 30);
            this.startButton.Text = "Start";
            this.startButton.Click += new System.EventHandler(this.StartConversion);
            this.cancelButton.SetBounds(580, 514, 100, 30);
            this.cancelButton.Text = "Cancel";
            this.cancelButton.Click += new System.EventHandler(this.CancelConversion);
            this.SaveFileDialog.Filter = "Outlook storage (*.pst)|*.pst";
            // form
            this.ClientSize = new Size(690, 554);
            this.Controls.AddRange(new Control[] { this.bannerPictureBox, this.logoPictureBox, this.iconPictureBox, this.infoLabel, this.mboxGrid, this.formatLabel, this.formatComboBox, this.optionsGroupBox, this.sourceRadioButton, this.sourcePathTextBox, this.folderLabel, this.fileLabel, this.OutputPathTextBox, this.browseButton, this.statusLabel, this.progressLabel, this.progressBar, this.overallProgressBar, this.countLabel, this.buyNowButton, this.startButton, this.cancelButton });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.HandleFormLoad);
            this.Load += new System.EventHandler(this.ListSources);
            this.ResumeLayout(false);
        }
    }
}
