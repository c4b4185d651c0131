using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Zalralix.Data;
using Zalralix.UI;

namespace Zalralix.FrontEnd
{
    partial class Frontend2
    {
        delegate void SetControlEnabledHandler(object sender, bool value);
        delegate void SetControlTextHandler(object sender, string value);

        public Frontend2()
        {
            InitializeComponent();

            setUpZalralixLogger();
            logic = new Frontend2Logic(this);
            productSorter = new ProductSort();
            videoControl = new VideoSampleControl(videoBrowser);
            setupMenu.SetParent(this);

            ModulesTabButton.OnForward += TabButton_OnForward;
            SetupTabButton.OnForward += TabButton_OnForward;
            HelpTabButton.OnForward += TabButton_OnForward;
            ModulesWebBrowser.Navigating += ModulesWebBrowser_Navigating;
            modulesRefreshButton.Click += delegate { logic.ModulesRefresh(true); };
            cameraSetupButton.Click += delegate { setupMenu.LoadCameraPanel(); };
            displaySetupButton.Click += delegate { setupMenu.LoadVideoPanel(); };
            updateSetupButton.Click += updateSetupButton_Click;
            filterSetupButton.Click += delegate { setupMenu.LoadModuleFilterPanel(); };
            paddleSetupButton.Click += delegate { setupMenu.LoadPaddlePanel(); };
            foreach (Control c in detailsPanel.Controls)
                c.GotFocus += RightPanelItem_GotFocus;
            FormClosing += Frontend2_Closing;
            Application.Idle += Application_Idle;
            Disposed += delegate { Application.Idle -= Application_Idle; };

            CollectSizeData(this);
            pnlSignUp.Visible = !ImgPersistance.UserLoggedIn;
            SelectedTab = 0;
            AddProducts(logic.GetInitialProducts());
            CreateHandle(); // the refresh hands its results back through BeginInvoke
            logic.ModulesRefresh(true);
        }

        #region Events and properties
        public event EventHandler ProductClicked;
        public event EventHandler ProductDoubleClicked { add { productDoubleClicked += value; } remove { productDoubleClicked -= value; } }
        public event EventHandler SelectedTabChanged;
        public event EventHandler BrowserNavigating;
        public event CancelEventHandler OnWindowClosed;
        public event EventHandler EndFrontend;

        public string WelcomeText
        {
            set { UserWelcomeText.TextValue = value; }
        }

        public bool ModulesWebBrowserVisible
        {
            set
            {
                ModulesWebBrowser.Visible = value;
                if (value)
                    ModulesWebBrowser.BringToFront();
            }
        }

        public bool ModulesControlsEnabled
        {
            set
            {
                sortPanel.Visible = value;
                LeftMainContentPanel.Visible = value;
                ModulesRightPanel.Visible = value && displayProduct != null;
                pnlSignUp.Visible = value && !ImgPersistance.UserLoggedIn;
                if (value)
                {
                    LeftScrollTarget = ModulesLeftPanel;
                    RightScrollTarget = detailsPanel;
                }
            }
        }

        public bool SetupControlsEnabled
        {
            set
            {
                if (!value)
                {
                    // Leaving the tab shuts the open panel (and the camera) down.
                    setupMenu.Shutdown();
                }
                setupPanel.Visible = value;
            }
        }

        public bool HelpControlsEnabled
        {
            get { return helpControlsEnabled; }
            set
            {
                helpControlsEnabled = value;
                if (value)
                    ShowHelpFile();
                HelpLeftPanel.Visible = value;
                if (value)
                {
                    HelpLeftPanel.BringToFront();
                    SizeHelpLeftPanel();
                }
            }
        }

        public string LastModulesURL
        {
            get { return lastModulesURL; }
        }

        public bool Refreshing
        {
            get { return refreshing; }
            set
            {
                refreshing = value;
                if (IsHandleCreated && !IsDisposed)
                    BeginInvoke(new EventHandler(delegate { LoadingSpinLogo.Visible = refreshing; }));
            }
        }

        public Control ModulesRefreshButton
        {
            get { return modulesRefreshButton; }
        }
        #endregion

        #region Fields
        private IContainer components = null;

        Frontend2Logic logic;
        ProductSort productSorter;
        VideoSampleControl videoControl;
        EventHandler productDoubleClicked;
        Product displayProduct;
        Product[] products = new Product[0];
        Dictionary<string, System.Reflection.Assembly> trials = new Dictionary<string, System.Reflection.Assembly>();
        bool isCheckServerThreadActive;
        Thread CheckServerThread;
        bool logOut;
        bool fadeIn = true;
        bool logOffButtonHover;
        bool disableScrollLogic;
        bool showingModulesScroller;
        bool helpControlsEnabled;
        volatile bool refreshing;
        string lastModulesURL;
        FormWindowState state;
        int previousWidth;
        List<Control> allControls = new List<Control>();
        Dictionary<Control, Size> fontControls = new Dictionary<Control, Size>();
        Dictionary<Control, Point> controlLocations = new Dictionary<Control, Point>();
        Dictionary<Font, FontDetails> fonts = new Dictionary<Font, FontDetails>();
        List<string> mistranslations = new List<string>();
        Control LeftScrollTarget;
        Control RightScrollTarget;

        Panel TitlePanel;
        Panel StatusPanel;
        Panel MainPanel;
        TabButton ModulesTabButton;
        TabButton SetupTabButton;
        TabButton HelpTabButton;
        Panel ModulesButtonEdge;
        Panel SetupButtonEdge;
        Panel HelpButtonEdge;
        Button btnSocialModules;
        PictureBox websiteLogo;
        Panel LogOffLeftEdgePanel;
        TextElement UserWelcomeText;
        TextElement LogOffButton;
        Panel LogOffPopButton;
        TransparentImage LoadingSpinLogo;
        System.Windows.Forms.Timer spinTimer;
        WebBrowser ModulesWebBrowser;
        Panel sortPanel;
        Label descriptionSort;
        Label categorySort;
        Label dateSort;
        Label priceSort;
        Panel modulesRefreshButton;
        Panel LeftMainContentPanel;
        Panel ModulesLeftPanel;
        ScrollPanel LeftPanelScrollBar;
        Panel ModulesRightPanel;
        Panel RightMainContentPanel;
        ScrollPanel RightPanelScrollBar;
        Panel detailsPanel;
        PictureElement ModuleInfoImage;
        WebBrowser videoBrowser;
        TextElement ModuleInfoTextName;
        TextElement ModuleInfoCopyright;
        Label ModuleInfoTextDescription;
        SkinnedButton ModuleRunButton;
        SkinnedButton ModuleInstallButton;
        SkinnedButton ModuleVideoDemoButton;
        SkinnedButton moduleLessonsButton;
        SkinnedButton btnWorkSheet;
        SkinnedButton ModuleWebsiteButton;
        Panel pnlSignUp;
        SkinnedButton btnLogin;
        SkinnedButton btnSignUp;
        Panel HelpLeftPanel;
        Label helpText;
        Panel setupPanel;
        SkinnedButton cameraSetupButton;
        SkinnedButton displaySetupButton;
        SkinnedButton updateSetupButton;
        SkinnedButton filterSetupButton;
        SkinnedButton paddleSetupButton;
        SetupMenu setupMenu;
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Lays the window out at the 800 px design width. Every control that scales has its
        /// design size as a "w,h" Tag.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.TitlePanel = new Panel();
            this.StatusPanel = new Panel();
            this.MainPanel = new Panel();
            this.ModulesTabButton = new TabButton();
            this.SetupTabButton = new TabButton();
            this.HelpTabButton = new TabButton();
            this.ModulesButtonEdge = new Panel();
            this.SetupButtonEdge = new Panel();
            this.HelpButtonEdge = new Panel();
            this.btnSocialModules = new Button();
            this.websiteLogo = new PictureBox();
            this.LogOffLeftEdgePanel = new Panel();
            this.UserWelcomeText = new TextElement();
            this.LogOffButton = new TextElement();
            this.LogOffPopButton = new Panel();
            this.LoadingSpinLogo = new TransparentImage();
            this.spinTimer = new System.Windows.Forms.Timer(this.components);
            this.ModulesWebBrowser = new WebBrowser();
            this.sortPanel = new Panel();
            this.descriptionSort = new Label();
            this.categorySort = new Label();
            this.dateSort = new Label();
            this.priceSort = new Label();
            this.modulesRefreshButton = new Panel();
            this.LeftMainContentPanel = new Panel();
            this.ModulesLeftPanel = new Panel();
            this.LeftPanelScrollBar = new ScrollPanel();
            this.ModulesRightPanel = new Panel();
            this.RightMainContentPanel = new Panel();
            this.RightPanelScrollBar = new ScrollPanel();
            this.detailsPanel = new Panel();
            this.ModuleInfoImage = new PictureElement();
            this.videoBrowser = new WebBrowser();
            this.ModuleInfoTextName = new TextElement();
            this.ModuleInfoCopyright = new TextElement();
            this.ModuleInfoTextDescription = new Label();
            this.ModuleRunButton = new SkinnedButton();
            this.ModuleInstallButton = new SkinnedButton();
            this.ModuleVideoDemoButton = new SkinnedButton();
            this.moduleLessonsButton = new SkinnedButton();
            this.btnWorkSheet = new SkinnedButton();
            this.ModuleWebsiteButton = new SkinnedButton();
            this.pnlSignUp = new Panel();
            this.btnLogin = new SkinnedButton();
            this.btnSignUp = new SkinnedButton();
            this.HelpLeftPanel = new Panel();
            this.helpText = new Label();
            this.setupPanel = new Panel();
            this.cameraSetupButton = new SkinnedButton();
            this.displaySetupButton = new SkinnedButton();
            this.updateSetupButton = new SkinnedButton();
            this.filterSetupButton = new SkinnedButton();
            this.paddleSetupButton = new SkinnedButton();
            this.setupMenu = new SetupMenu();
            this.SuspendLayout();
            Color grey = Color.FromArgb(68, 68, 68);
            Color link = Color.FromArgb(0, 84, 227);
            Font small = new Font("Verdana", 8.25F);
            Font buttonFont = new Font("Verdana", 9.75F);
            // 
            // TitlePanel: the program's title bar, with the tabs along its bottom edge
            // 
            this.TitlePanel.Dock = DockStyle.Top;
            this.TitlePanel.Size = new Size(800, 80);
            this.TitlePanel.Tag = "800,80";
            this.TitlePanel.Paint += new PaintEventHandler(this.TitlePanel_Paint);
            this.TitlePanel.Controls.Add(this.btnSocialModules);
            this.TitlePanel.Controls.Add(this.websiteLogo);
            this.TitlePanel.Controls.Add(this.LogOffLeftEdgePanel);
            this.TitlePanel.Controls.Add(this.LogOffButton);
            this.TitlePanel.Controls.Add(this.LogOffPopButton);
            this.TitlePanel.Controls.Add(this.ModulesTabButton);
            this.TitlePanel.Controls.Add(this.SetupTabButton);
            this.TitlePanel.Controls.Add(this.HelpTabButton);
            this.TitlePanel.Controls.Add(this.ModulesButtonEdge);
            this.TitlePanel.Controls.Add(this.SetupButtonEdge);
            this.TitlePanel.Controls.Add(this.HelpButtonEdge);
            SetUpTab(this.ModulesTabButton, "&Modules", 0, this.ModulesTabButton_Click);
            SetUpTab(this.SetupTabButton, "&Setup", 1, this.SetupTabButton_Click);
            SetUpTab(this.HelpTabButton, "&Help", 2, this.HelpTabButton_Click);
            SetUpPanel(this.ModulesButtonEdge, 120, 50, 6, 30, Frontend2_res.button_edge);
            SetUpPanel(this.SetupButtonEdge, 246, 50, 6, 30, Frontend2_res.button_edge);
            SetUpPanel(this.HelpButtonEdge, 372, 50, 6, 30, Frontend2_res.button_edge);
            this.btnSocialModules.Location = new Point(4, 4);
            this.btnSocialModules.Size = new Size(116, 15);
            this.btnSocialModules.Click += new EventHandler(this.btnSocialModules_Click);
            this.websiteLogo.Location = new Point(400, 32);
            this.websiteLogo.Size = new Size(392, 40);
            this.websiteLogo.Tag = "392,40";
            this.websiteLogo.BackgroundImage = Zalralix.Resources.ResourceManager.GetBanner();
            this.websiteLogo.BackgroundImageLayout = ImageLayout.Zoom;
            this.websiteLogo.Cursor = Cursors.Hand;
            this.websiteLogo.Click += new EventHandler(this.websiteLogo_Click);
            SetUpPanel(this.LogOffLeftEdgePanel, 500, 4, 220, 25, null);
            this.LogOffLeftEdgePanel.Controls.Add(this.UserWelcomeText);
            SetUpText(this.UserWelcomeText, 5, 6, 195, 14, "", small, link);
            SetUpText(this.LogOffButton, 722, 10, 50, 14, "Log Off", small, link);
            this.LogOffButton.Cursor = Cursors.Hand;
            this.LogOffButton.Click += new EventHandler(this.LogOffButton_Click_key);
            this.LogOffButton.KeyClick += new EventHandler(this.LogOffButton_Click_key);
            SetUpPanel(this.LogOffPopButton, 774, 8, 18, 18, Frontend2_res.log_out_button);
            this.LogOffPopButton.Click += new EventHandler(this.LogOffButton_Click_key);
            foreach (Control c in new Control[] { this.LogOffButton, this.LogOffPopButton })
            {
                c.MouseEnter += new EventHandler(this.LogOffButton_MouseEnter);
                c.MouseLeave += new EventHandler(this.LogOffButton_MouseLeave);
                c.MouseDown += new MouseEventHandler(this.LogOffButton_MouseDown);
                c.MouseUp += new MouseEventHandler(this.LogOffButton_MouseUp);
            }
            // 
            // StatusPanel, with the spinner that turns while the list refreshes
            // 
            this.StatusPanel.Dock = DockStyle.Bottom;
            this.StatusPanel.Size = new Size(800, 20);
            this.StatusPanel.Tag = "800,20";
            this.StatusPanel.Paint += new PaintEventHandler(this.TitlePanel_Paint);
            this.StatusPanel.Controls.Add(this.LoadingSpinLogo);
            this.LoadingSpinLogo.Location = new Point(4, 2);
            this.LoadingSpinLogo.Size = new Size(16, 16);
            this.LoadingSpinLogo.Tag = "16,16";
            this.LoadingSpinLogo.SizeMode = PictureBoxSizeMode.StretchImage;
            this.LoadingSpinLogo.Image = new Bitmap(24, 24);
            this.LoadingSpinLogo.Visible = false;
            this.spinTimer.Interval = 50;
            this.spinTimer.Tick += new EventHandler(this.loadSpinner_Tick);
            this.spinTimer.Enabled = true;
            // 
            // MainPanel: the Modules, Setup and Help pages. Fill comes first so that the docked
            // edges are laid out around it.
            // 
            this.MainPanel.Dock = DockStyle.Fill;
            this.MainPanel.BackColor = grey;
            this.MainPanel.Controls.Add(this.ModulesWebBrowser);
            this.MainPanel.Controls.Add(this.HelpLeftPanel);
            this.MainPanel.Controls.Add(this.setupPanel);
            this.MainPanel.Controls.Add(this.LeftMainContentPanel);
            this.MainPanel.Controls.Add(this.ModulesRightPanel);
            this.MainPanel.Controls.Add(this.pnlSignUp);
            this.MainPanel.Controls.Add(this.sortPanel);
            this.ModulesWebBrowser.Dock = DockStyle.Fill;
            this.ModulesWebBrowser.Visible = false;
            // the sort headers: a left click sorts, any other button opens the filter
            this.sortPanel.Dock = DockStyle.Top;
            this.sortPanel.Size = new Size(800, 25);
            this.sortPanel.Tag = "800,25";
            this.sortPanel.Controls.Add(this.descriptionSort);
            this.sortPanel.Controls.Add(this.categorySort);
            this.sortPanel.Controls.Add(this.dateSort);
            this.sortPanel.Controls.Add(this.priceSort);
            this.sortPanel.Controls.Add(this.modulesRefreshButton);
            SetUpLabel(this.descriptionSort, 8, 5, 150, 16, "Name", this.descriptionSort_Click);
            SetUpLabel(this.categorySort, 361, 5, 67, 16, "Category", this.categorySort_Click);
            SetUpLabel(this.dateSort, 430, 5, 44, 16, "Date", this.dateSort_Click);
            SetUpLabel(this.priceSort, 292, 5, 67, 16, "Price", this.priceSort_Click);
            SetUpPanel(this.modulesRefreshButton, 474, 2, 20, 20, Frontend2_res.refresh);
            this.modulesRefreshButton.Cursor = Cursors.Hand;
            // the module list: ModulesLeftPanel holds one row per product and is scrolled
            this.LeftMainContentPanel.Dock = DockStyle.Fill;
            this.LeftMainContentPanel.Controls.Add(this.LeftPanelScrollBar);
            this.LeftMainContentPanel.Controls.Add(this.ModulesLeftPanel);
            this.LeftMainContentPanel.MouseWheel += new MouseEventHandler(this.LeftPanel_MouseWheel);
            this.ModulesLeftPanel.Location = new Point(0, 0);
            this.ModulesLeftPanel.Size = new Size(498, 0);
            this.LeftPanelScrollBar.Location = new Point(484, 0);
            this.LeftPanelScrollBar.Size = new Size(14, 410);
            this.LeftPanelScrollBar.Tag = "14,410";
            this.LeftPanelScrollBar.Visible = false;
            this.LeftPanelScrollBar.Drag += new MouseEventHandler(this.LeftPanelScrollBar_Drag);
            this.LeftPanelScrollBar.ScrollClick += new MouseEventHandler(this.LeftPanelScrollBar_ScrollClick);
            // the details of the chosen product
            this.ModulesRightPanel.Dock = DockStyle.Right;
            this.ModulesRightPanel.Size = new Size(300, 410);
            this.ModulesRightPanel.Tag = "300,410";
            this.ModulesRightPanel.Visible = false;
            this.ModulesRightPanel.Controls.Add(this.RightMainContentPanel);
            this.ModulesRightPanel.Controls.Add(this.RightPanelScrollBar);
            this.RightPanelScrollBar.Dock = DockStyle.Right;
            this.RightPanelScrollBar.Size = new Size(14, 410);
            this.RightPanelScrollBar.Tag = "14,410";
            this.RightPanelScrollBar.Drag += new MouseEventHandler(this.RightPanelScrollBar_Drag);
            this.RightPanelScrollBar.ScrollClick += new MouseEventHandler(this.RightPanelScrollBar_ScrollClick);
            this.RightMainContentPanel.Dock = DockStyle.Fill;
            this.RightMainContentPanel.Controls.Add(this.detailsPanel);
            this.RightMainContentPanel.MouseWheel += new MouseEventHandler(this.RightPanel_MouseWheel);
            SetUpPanel(this.detailsPanel, 0, 0, 286, 470, null);
            this.detailsPanel.Controls.Add(this.ModuleInfoImage);
            this.detailsPanel.Controls.Add(this.ModuleInfoTextName);
            this.detailsPanel.Controls.Add(this.ModuleInfoCopyright);
            this.detailsPanel.Controls.Add(this.ModuleRunButton);
            this.detailsPanel.Controls.Add(this.ModuleInstallButton);
            this.detailsPanel.Controls.Add(this.ModuleVideoDemoButton);
            this.detailsPanel.Controls.Add(this.moduleLessonsButton);
            this.detailsPanel.Controls.Add(this.btnWorkSheet);
            this.detailsPanel.Controls.Add(this.ModuleWebsiteButton);
            this.detailsPanel.Controls.Add(this.ModuleInfoTextDescription);
            this.ModuleInfoImage.Location = new Point(8, 8);
            this.ModuleInfoImage.Size = new Size(270, 150);
            this.ModuleInfoImage.Tag = "270,150";
            this.ModuleInfoImage.Controls.Add(this.videoBrowser);
            this.videoBrowser.Size = new Size(270, 150);
            this.videoBrowser.Tag = "!270,150";
            SetUpText(this.ModuleInfoTextName, 8, 164, 270, 22, "", new Font("Verdana", 12F, FontStyle.Bold), Color.WhiteSmoke);
            SetUpText(this.ModuleInfoCopyright, 8, 188, 270, 14, "", new Font("Verdana", 7F), Color.Silver);
            this.ModuleInfoCopyright.Cursor = Cursors.Hand;
            this.ModuleInfoCopyright.Click += new EventHandler(this.ModuleInfoCopyright_Click);
            SetUpButton(this.ModuleRunButton, 8, 208, 130, 28, "Run", buttonFont, this.ModuleRunButton_Click);
            SetUpButton(this.ModuleInstallButton, 148, 208, 130, 28, "Install", buttonFont, this.ModuleInstallButton_Click);
            SetUpButton(this.ModuleVideoDemoButton, 8, 240, 130, 28, "Video", buttonFont, this.ModuleVideoDemoButton_Click);
            SetUpButton(this.moduleLessonsButton, 148, 240, 130, 28, "Teacher Guide", buttonFont, this.moduleLessonsButton_Click);
            SetUpButton(this.btnWorkSheet, 8, 272, 130, 28, "Worksheet", buttonFont, this.btnWorkSheet_Click);
            SetUpButton(this.ModuleWebsiteButton, 148, 272, 130, 28, "Website", buttonFont, this.ModuleWebsiteButton_Click);
            this.ModuleInfoTextDescription.Location = new Point(8, 308);
            this.ModuleInfoTextDescription.Size = new Size(270, 160);
            this.ModuleInfoTextDescription.Font = small;
            this.ModuleInfoTextDescription.ForeColor = Color.Gainsboro;
            // the sign-up strip, shown while no one is logged in
            this.pnlSignUp.Dock = DockStyle.Bottom;
            this.pnlSignUp.Size = new Size(800, 45);
            this.pnlSignUp.Tag = "800,45";
            this.pnlSignUp.Resize += new EventHandler(this.pnlSignUp_Resize);
            this.pnlSignUp.Controls.Add(this.btnLogin);
            this.pnlSignUp.Controls.Add(this.btnSignUp);
            SetUpButton(this.btnLogin, 540, 8, 120, 28, "Log In", buttonFont, this.btnLogin_Click);
            SetUpButton(this.btnSignUp, 670, 8, 120, 28, "Sign Up", buttonFont, this.btnSignUp_Click);
            // the Help page
            SetUpPanel(this.HelpLeftPanel, 0, 0, 485, 500, null);
            this.HelpLeftPanel.Visible = false;
            this.HelpLeftPanel.Controls.Add(this.helpText);
            this.helpText.Dock = DockStyle.Fill;
            this.helpText.Padding = new Padding(16);
            this.helpText.Font = new Font("Verdana", 9.75F);
            this.helpText.ForeColor = Color.Gainsboro;
            // the Setup page: one button per panel, and the panel beside them
            this.setupPanel.Dock = DockStyle.Fill;
            this.setupPanel.Visible = false;
            this.setupPanel.Controls.Add(this.setupMenu);
            this.setupMenu.Location = new Point(232, 40);
            SetUpButton(this.cameraSetupButton, 24, 40, 180, 36, "Camera Setup", buttonFont, null);
            SetUpButton(this.displaySetupButton, 24, 86, 180, 36, "Display Setup", buttonFont, null);
            SetUpButton(this.updateSetupButton, 24, 132, 180, 36, "Online Update", buttonFont, null);
            SetUpButton(this.filterSetupButton, 24, 178, 180, 36, "Module List Filter", buttonFont, null);
            SetUpButton(this.paddleSetupButton, 24, 224, 180, 36, "Download Paddles", buttonFont, null);
            foreach (Control c in new Control[] { this.cameraSetupButton, this.displaySetupButton, this.updateSetupButton, this.filterSetupButton, this.paddleSetupButton })
                this.setupPanel.Controls.Add(c);
            // 
            // Frontend2
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = grey;
            this.ClientSize = new Size(800, 600);
            this.Controls.Add(this.MainPanel);
            this.Controls.Add(this.StatusPanel);
            this.Controls.Add(this.TitlePanel);
            this.Icon = Zalralix.Resources.ResourceManager.GetFormIcon();
            this.MinimumSize = new Size(640, 500);
            this.Name = "Frontend2";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Zalralix";
            this.Load += new EventHandler(this.Frontend2_Load);
            this.Resize += new EventHandler(this.Frontend2_Resize);
            this.ResumeLayout(false);
        }

        void SetUpTab(TabButton tab, string title, int index, EventHandler click)
        {
            tab.Title = title;
            tab.TitleFont = new Font("Verdana", 11.25F);
            tab.ForwardImage = new Bitmap(120, 30);
            tab.BackImage = new Bitmap(120, 30);
            tab.Location = new Point(126 * index, 50);
            tab.Size = new Size(120, 30);
            tab.Tag = "120,30";
            tab.TabIndex = index;
            tab.Click += click;
        }

        static void SetUpPanel(Panel panel, int x, int y, int w, int h, Image background)
        {
            panel.Location = new Point(x, y);
            panel.Size = new Size(w, h);
            panel.Tag = w + "," + h;
            panel.BackgroundImage = background;
            panel.BackgroundImageLayout = ImageLayout.Stretch;
        }

        static void SetUpText(TextElement text, int x, int y, int w, int h, string value, Font font, Color colour)
        {
            text.Location = new Point(x, y);
            text.Size = new Size(w, h);
            text.Tag = w + "," + h;
            text.BackColor = Color.Transparent;
            text.TextAlign = ContentAlignment.MiddleLeft;
            text.TextFont = font;
            text.TextColour = colour;
            text.TextValue = value;
        }

        static void SetUpLabel(Label label, int x, int y, int w, int h, string text, EventHandler click)
        {
            label.Location = new Point(x, y);
            label.Size = new Size(w, h);
            label.Text = text;
            label.Font = new Font("Verdana", 8.25F, FontStyle.Bold);
            label.ForeColor = Color.Gainsboro;
            label.Cursor = Cursors.Hand;
            label.Click += click;
        }

        static void SetUpButton(SkinnedButton button, int x, int y, int w, int h, string text, Font font, EventHandler click)
        {
            button.Location = new Point(x, y);
            button.Size = new Size(w, h);
            button.Tag = w + "," + h;
            button.ButtonText = text;
            button.ButtonFont = font;
            button.Cursor = Cursors.Hand;
            if (click != null)
                button.Click += click;
        }
        #endregion
    }
}
