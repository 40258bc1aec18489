using System.Drawing;
using System.Windows.Forms;

namespace QuadeRio
{
    public partial class Wizard
    {
        private System.ComponentModel.IContainer components;
        private Button browseButton;
        private Button convertButton;
        private Button registerButton;
        private Button helpButton;
        private Button supportButton;
        private Button loadingButton;
        private ProgressBar scanProgressBar;
        private Label statusLabel;
        private PictureBox logoPicture;
        private TreeView treeViewLeftMenu;
        private ImageList treeImages;
        private Panel contentPanel;
        private DataGridView resultsGrid;
        private Panel rightPanel;
        private TabControl mainTabs;
        private TabPage previewPage;
        private TabPage attachmentsPage;
        private WebBrowser previewBrowser;
        private ListBox itemList;
        private TextBox addressTextBox;
        private FolderBrowserDialog folderDialog;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.browseButton = new Button();
            this.convertButton = new Button();
            this.registerButton = new Button();
            this.helpButton = new Button();
            this.supportButton = new Button();
            this.loadingButton = new Button();
            this.scanProgressBar = new ProgressBar();
            this.statusLabel = new Label();
            this.logoPicture = new PictureBox();
            this.treeViewLeftMenu = new TreeView();
            this.treeImages = new ImageList(this.components);
            this.contentPanel = new Panel();
            this.resultsGrid = new DataGridView();
            this.rightPanel = new Panel();
            this.mainTabs = new TabControl();
            this.previewPage = new TabPage();
            this.attachmentsPage = new TabPage();
            this.previewBrowser = new WebBrowser();
            this.itemList = new ListBox();
            this.addressTextBox = new TextBox();
            this.folderDialog = new FolderBrowserDialog();
            this.SuspendLayout();
            // buttons
            this.browseButton.Text = "Browse...";
            this.browseButton.SetBounds(8, 8, 100, 30);
            this.browseButton.Click += new System.EventHandler(this.BrowseFolder);
            this.convertButton.Text = "Convert";
            this.convertButton.SetBounds(116, 8, 100, 30);
            this.convertButton.Click += new System.EventHandler(this.OpenMainControl);
            this.registerButton.Text = "Register";
            this.registerButton.SetBounds(224, 8, 100, 30);
            this.registerButton.Click += new System.EventHandler(this.LaunchHelp);
            this.helpButton.Text = "Help";
            this.helpButton.SetBounds(332, 8, 80, 30);
            this.helpButton.Click += new System.EventHandler(this.OpenHelpLink);
            this.supportButton.Text = "Support";
            this.supportButton.SetBounds(420, 8, 80, 30);
            this.supportButton.Click += new System.EventHandler(this.OpenSupportLink);
            this.loadingButton.Text = "Loading... (click to stop)";
            this.loadingButton.SetBounds(508, 8, 170, 30);
            this.loadingButton.Visible = false;
            this.loadingButton.Click += new System.EventHandler(this.AskFullTrialSaving);
            this.scanProgressBar.SetBounds(686, 12, 150, 22);
            this.scanProgressBar.Style = ProgressBarStyle.Marquee;
            this.scanProgressBar.Visible = false;
            this.logoPicture.SetBounds(844, 4, 148, 38);
            this.logoPicture.BackColor = Color.SteelBlue;
            this.logoPicture.Click += new System.EventHandler(this.IgnoreClick);
            this.statusLabel.SetBounds(8, 620, 984, 22);
            this.statusLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.statusLabel.Click += new System.EventHandler(this.OnEmptyClick);
            // folder tree
            for (int i = 0; i < 19; i++)
                this.treeImages.Images.Add(new Bitmap(16, 16));
            this.treeViewLeftMenu.SetBounds(8, 46, 260, 568);
            this.treeViewLeftMenu.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.treeViewLeftMenu.CheckBoxes = true;
            this.treeViewLeftMenu.HideSelection = false;
            this.treeViewLeftMenu.ImageList = this.treeImages;
            this.treeViewLeftMenu.AfterSelect += new TreeViewEventHandler(this.StopScanning);
            this.treeViewLeftMenu.AfterCheck += new TreeViewEventHandler(this.OnTreeNodeChecked);
            // item grid and preview
            this.contentPanel.SetBounds(276, 46, 716, 568);
            this.contentPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.resultsGrid.SetBounds(0, 0, 716, 230);
            this.resultsGrid.AllowUserToAddRows = false;
            this.resultsGrid.ReadOnly = true;
            this.resultsGrid.RowHeadersVisible = false;
            this.resultsGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.resultsGrid.CellClick += new DataGridViewCellEventHandler(this.OnResultsGridCellClick);
            this.rightPanel.SetBounds(0, 236, 716, 332);
            this.rightPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.rightPanel.Paint += new PaintEventHandler(this.OnPanelPaint);
            this.mainTabs.SetBounds(0, 0, 450, 332);
            this.mainTabs.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.previewPage.Text = "Preview";
            this.attachmentsPage.Text = "Attachments";
            this.previewBrowser.SetBounds(0, 0, 442, 306);
            this.previewBrowser.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.itemList.SetBounds(0, 0, 442, 306);
            this.itemList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.addressTextBox.SetBounds(456, 0, 260, 332);
            this.addressTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.addressTextBox.Multiline = true;
            this.addressTextBox.ReadOnly = true;
            this.addressTextBox.ScrollBars = ScrollBars.Vertical;
            this.previewPage.Controls.Add(this.previewBrowser);
            this.attachmentsPage.Controls.Add(this.itemList);
            this.mainTabs.TabPages.Add(this.previewPage);
            this.mainTabs.TabPages.Add(this.attachmentsPage);
            this.rightPanel.Controls.Add(this.mainTabs);
            this.rightPanel.Controls.Add(this.addressTextBox);
            this.contentPanel.Controls.Add(this.resultsGrid);
            this.contentPanel.Controls.Add(this.rightPanel);
            // form
            this.ClientSize = new Size(1000, 648);
            this.Controls.AddRange(new Control[] { this.browseButton, this.convertButton, this.registerButton, this.helpButton, this.supportButton, this.loadingButton, this.scanProgressBar, this.logoPicture, this.treeViewLeftMenu, this.contentPanel, this.statusLabel });
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.Shown += new System.EventHandler(this.OnWizardShown);
            this.Resize += new System.EventHandler(this.ResizeControls);
            this.ResumeLayout(false);
        }
    }
}
