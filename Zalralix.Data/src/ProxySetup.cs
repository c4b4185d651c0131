/*
 * Collects a proxy address and optional user name, password and domain, then checks them against
 * the server before accepting them. The constructor prefills the boxes from
 * ImgPersistance.Instance.Proxy and then translates every control's text. OK, or Enter in the
 * address box, calls ValidateProxy, which requests proxy.php from the server through the entered
 * proxy. Only a response body of exactly "proxy_success" copies the box values into the result
 * fields and clears canceled. Callers read Canceled, Proxy, UserName, Password and Domain after
 * the dialog closes. Escape, Cancel or the title-bar close leave canceled true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.IO;
using Zalralix.UI;
using Zalralix.Resources;
using Zalralix.Languages;
using System.Security.Principal;

namespace Zalralix.Data
{
    class ProxySetup : Form
    {
        private TextBox ProxyText;
        private System.ComponentModel.Container components;

        ImgDBConnection connection;
        private Panel ControlsLineGrey;
        private Panel ControlsLineBlack;
        private Panel HeaderPanel;
        private TextElement ProxySetupText;
        private PictureBox HeaderPicture;
        private Panel ControlsPanel;
        private SkinnedButton Cancel;
        private SkinnedButton OK;

        /// <summary>
        /// Together with user, pass and domain, this is assigned only in OK_Click after validation
        /// succeeds, and stays null otherwise.
        /// </summary>
        string proxy;
        private Panel HeaderLineWhite;
        private Panel HeaderLineBlack;
        private FancyLabel proxyTextWarning;
        private TextElement AddressLabel;
        private TextElement UserLabel;
        private TextBox UserNameBox;
        private TextElement PasswordLabel;
        private TextBox PasswordBox;
        string user;

        private TextElement DomainLabel;
        private TextBox DomainBox;
        string pass;
        string domain;

        public string Domain { get { return domain; } }
        public string Password { get { return pass; } }
        public string UserName { get { return user; } }
        /// <summary>
        /// Starts true, so closing by Escape, the title-bar button or Cancel all report a cancel;
        /// only a successful OK_Click clears it.
        /// </summary>
        bool canceled =true;
        public bool Canceled
        {
            get
            {
                return canceled;
            }
        }
        public string Proxy
        {
            get
            {
                return proxy;
            }
        }
        /// <summary>
        /// The form is raised above other windows each time it is activated.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            BringToFront();
            base.OnActivated(e);
        }
        public ProxySetup(ImgDBConnection connection, bool showReason)
        {
            Application.EnableVisualStyles();
            InitializeComponent();
            this.connection = connection;
            // Enter in the address box runs the same check as the OK button.
            ProxyText.KeyPress += new KeyPressEventHandler(ProxyText_KeyPress);
            // Escape in any box closes the dialog as a cancel.
            ProxyText.KeyUp += new KeyEventHandler(TextBox_KeyUp);
            UserNameBox.KeyUp += new KeyEventHandler(TextBox_KeyUp);
            PasswordBox.KeyUp += new KeyEventHandler(TextBox_KeyUp);
            DomainBox.KeyUp += new KeyEventHandler(TextBox_KeyUp);
            // When showReason is false, the explanatory label stays hidden.
            if (!showReason) proxyTextWarning.Visible = false;
            try
            {
                IWebProxy testProxy = ImgPersistance.Instance.Proxy;
                if (testProxy != null)
                {
                    // An unparsable Server value throws here and lands in the empty catch.
                    Uri server = new Uri(ImgPersistance.Instance.Server);
                    Uri proxyUri = testProxy.GetProxy(server);
                    // GetProxy hands back the server address itself when the request would bypass
                    // the proxy, so the box is only filled when a real proxy sits in front of the
                    // server.
                    if (proxyUri != null && proxyUri.ToString().Length > 0 && proxyUri != server)
                    {
                        ProxyText.Text = proxyUri.ToString();
                        // Only the user name and domain are restored; the password box always
                        // starts empty.
                        if (testProxy.Credentials is NetworkCredential)
                        {
                            if ((testProxy.Credentials as NetworkCredential).UserName != null)
                                UserNameBox.Text = (testProxy.Credentials as NetworkCredential).UserName;
                            if ((testProxy.Credentials as NetworkCredential).Domain != null)
                                DomainBox.Text = (testProxy.Credentials as NetworkCredential).Domain;
                        }
                    }
                }
            }
            catch { }
            // Translate runs after prefilling and visits every control, the text boxes included,
            // so their current text is also passed to ResourceLanguage.Translate.
            Translate(this);
        }
        /// <summary>
        /// Children are translated before the control itself, and a null translation keeps the
        /// existing text.
        /// </summary>
        void Translate(Control control)
        {
            foreach (Control ctr in control.Controls)
            {
                // Recursion reaches controls nested in panels, such as the header text and the two
                // skinned buttons.
                Translate(ctr);
            }
            try
            {
                string translated = ResourceLanguage.Translate(control.Text);
                if (translated != null) control.Text = translated;
            }
            catch (NotSupportedException)
            {
                // Stops only this control; its children have already been translated.
                return;
            }
        }
        /// <summary>
        /// Closing this way leaves canceled true unless an earlier OK already succeeded.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProxySetup));
            this.ProxyText = new System.Windows.Forms.TextBox();
            this.ControlsLineGrey = new System.Windows.Forms.Panel();
            this.ControlsLineBlack = new System.Windows.Forms.Panel();
            this.HeaderPanel = new System.Windows.Forms.Panel();
            this.HeaderPicture = new System.Windows.Forms.PictureBox();
            this.ProxySetupText = new Zalralix.UI.TextElement();
            this.ControlsPanel = new System.Windows.Forms.Panel();
            this.Cancel = new Zalralix.UI.SkinnedButton();
            this.OK = new Zalralix.UI.SkinnedButton();
            this.HeaderLineWhite = new System.Windows.Forms.Panel();
            this.HeaderLineBlack = new System.Windows.Forms.Panel();
            this.proxyTextWarning = new Zalralix.UI.FancyLabel();
            this.AddressLabel = new Zalralix.UI.TextElement();
            this.UserLabel = new Zalralix.UI.TextElement();
            this.UserNameBox = new System.Windows.Forms.TextBox();
            this.PasswordLabel = new Zalralix.UI.TextElement();
            this.PasswordBox = new System.Windows.Forms.TextBox();
            this.DomainLabel = new Zalralix.UI.TextElement();
            this.DomainBox = new System.Windows.Forms.TextBox();
            this.HeaderPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HeaderPicture)).BeginInit();
            this.ControlsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ProxyText
            // 
            this.ProxyText.BackColor = System.Drawing.Color.FromArgb(58, 58, 58);
            this.ProxyText.ForeColor = System.Drawing.Color.Gainsboro;
            this.ProxyText.Location = new System.Drawing.Point(77, 84);
            this.ProxyText.MaxLength = 128;
            this.ProxyText.Name = "ProxyText";
            this.ProxyText.Size = new System.Drawing.Size(168, 20);
            this.ProxyText.TabIndex = 0;
            this.ProxyText.Text = "http://";
            // 
            // ControlsLineGrey
            // 
            this.ControlsLineGrey.BackColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.ControlsLineGrey.Location = new System.Drawing.Point(0, 211);
            this.ControlsLineGrey.Name = "ControlsLineGrey";
            this.ControlsLineGrey.Size = new System.Drawing.Size(260, 1);
            this.ControlsLineGrey.TabIndex = 50;
            // 
            // ControlsLineBlack
            // 
            this.ControlsLineBlack.BackColor = System.Drawing.Color.Black;
            this.ControlsLineBlack.Location = new System.Drawing.Point(0, 210);
            this.ControlsLineBlack.Name = "ControlsLineBlack";
            this.ControlsLineBlack.Size = new System.Drawing.Size(260, 1);
            this.ControlsLineBlack.TabIndex = 49;
            // 
            // HeaderPanel
            // 
            this.HeaderPanel.BackColor = System.Drawing.Color.FromArgb(250, 250, 240);
            this.HeaderPanel.Controls.Add(this.HeaderPicture);
            this.HeaderPanel.Controls.Add(this.ProxySetupText);
            this.HeaderPanel.Location = new System.Drawing.Point(0, 1);
            this.HeaderPanel.Name = "HeaderPanel";
            this.HeaderPanel.Size = new System.Drawing.Size(257, 38);
            this.HeaderPanel.TabIndex = 48;
            // 
            // HeaderPicture
            // 
            this.HeaderPicture.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.HeaderPicture.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("HeaderPicture.BackgroundImage")));
            this.HeaderPicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.HeaderPicture.Location = new System.Drawing.Point(222, 5);
            this.HeaderPicture.Name = "HeaderPicture";
            this.HeaderPicture.Size = new System.Drawing.Size(26, 30);
            this.HeaderPicture.TabIndex = 19;
            this.HeaderPicture.TabStop = false;
            // 
            // ProxySetupText
            // 
            this.ProxySetupText.BackColor = System.Drawing.Color.FromArgb(250, 250, 240);
            this.ProxySetupText.DisableFade = true;
            this.ProxySetupText.Highlight = false;
            this.ProxySetupText.Location = new System.Drawing.Point(3, 7);
            this.ProxySetupText.Name = "ProxySetupText";
            this.ProxySetupText.Size = new System.Drawing.Size(148, 30);
            this.ProxySetupText.TabIndex = 18;
            this.ProxySetupText.TabStop = false;
            this.ProxySetupText.Tag2 = null;
            this.ProxySetupText.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.ProxySetupText.TextColour = System.Drawing.Color.FromArgb(20, 20, 20);
            this.ProxySetupText.TextColour2 = null;
            this.ProxySetupText.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ProxySetupText.TextValue = ResourceLanguage.Translate("Proxy Setup");
            // 
            // ControlsPanel
            // 
            this.ControlsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ControlsPanel.BackColor = System.Drawing.Color.FromArgb(88, 88, 88);
            this.ControlsPanel.Controls.Add(this.Cancel);
            this.ControlsPanel.Controls.Add(this.OK);
            this.ControlsPanel.Location = new System.Drawing.Point(0, 211);
            this.ControlsPanel.Name = "ControlsPanel";
            this.ControlsPanel.Size = new System.Drawing.Size(257, 36);
            this.ControlsPanel.TabIndex = 47;
            // 
            // Cancel
            // 
            this.Cancel.BrightnessBias = 20;
            this.Cancel.ButtonFont = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Cancel.ButtonText = "Cancel";
            this.Cancel.DisableFade = false;
            this.Cancel.Location = new System.Drawing.Point(169, 7);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(80, 24);
            this.Cancel.TabIndex = 1;
            this.Cancel.Underlined = false;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // OK
            // 
            this.OK.BrightnessBias = 20;
            this.OK.ButtonFont = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.OK.ButtonText = "OK";
            this.OK.DisableFade = false;
            this.OK.Location = new System.Drawing.Point(90, 7);
            this.OK.Name = "OK";
            this.OK.Size = new System.Drawing.Size(80, 24);
            this.OK.TabIndex = 0;
            this.OK.Underlined = false;
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // HeaderLineWhite
            // 
            this.HeaderLineWhite.BackColor = System.Drawing.Color.White;
            this.HeaderLineWhite.Location = new System.Drawing.Point(0, 38);
            this.HeaderLineWhite.Name = "HeaderLineWhite";
            this.HeaderLineWhite.Size = new System.Drawing.Size(260, 1);
            this.HeaderLineWhite.TabIndex = 52;
            // 
            // HeaderLineBlack
            // 
            this.HeaderLineBlack.BackColor = System.Drawing.Color.Black;
            this.HeaderLineBlack.Location = new System.Drawing.Point(0, 39);
            this.HeaderLineBlack.Name = "HeaderLineBlack";
            this.HeaderLineBlack.Size = new System.Drawing.Size(260, 1);
            this.HeaderLineBlack.TabIndex = 51;
            // 
            // proxyTextWarning
            // 
            this.proxyTextWarning.DisableFade = false;
            this.proxyTextWarning.Font = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.proxyTextWarning.ForeColor = System.Drawing.Color.Silver;
            this.proxyTextWarning.Location = new System.Drawing.Point(5, 45);
            this.proxyTextWarning.Name = "proxyTextWarning";
            this.proxyTextWarning.Size = new System.Drawing.Size(245, 36);
            this.proxyTextWarning.TabIndex = 53;
            this.proxyTextWarning.Text = "ProxyRequired";
            // 
            // AddressLabel
            // 
            this.AddressLabel.BackColor = System.Drawing.Color.Transparent;
            this.AddressLabel.DisableFade = false;
            this.AddressLabel.Highlight = false;
            this.AddressLabel.Location = new System.Drawing.Point(3, 86);
            this.AddressLabel.Name = "AddressLabel";
            this.AddressLabel.Size = new System.Drawing.Size(68, 16);
            this.AddressLabel.TabIndex = 54;
            this.AddressLabel.TabStop = false;
            this.AddressLabel.Tag2 = null;
            this.AddressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.AddressLabel.TextColour = System.Drawing.Color.Silver;
            this.AddressLabel.TextColour2 = null;
            this.AddressLabel.TextFont = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AddressLabel.TextValue = ResourceLanguage.Translate("Address:");
            // 
            // UserLabel
            // 
            this.UserLabel.BackColor = System.Drawing.Color.Transparent;
            this.UserLabel.DisableFade = false;
            this.UserLabel.Highlight = false;
            this.UserLabel.Location = new System.Drawing.Point(3, 112);
            this.UserLabel.Name = "UserLabel";
            this.UserLabel.Size = new System.Drawing.Size(68, 16);
            this.UserLabel.TabIndex = 56;
            this.UserLabel.TabStop = false;
            this.UserLabel.Tag2 = null;
            this.UserLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.UserLabel.TextColour = System.Drawing.Color.Silver;
            this.UserLabel.TextColour2 = null;
            this.UserLabel.TextFont = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UserLabel.TextValue = ResourceLanguage.Translate("User:");
            // 
            // UserNameBox
            // 
            this.UserNameBox.BackColor = System.Drawing.Color.FromArgb(58, 58, 58);
            this.UserNameBox.ForeColor = System.Drawing.Color.Gainsboro;
            this.UserNameBox.Location = new System.Drawing.Point(77, 110);
            this.UserNameBox.MaxLength = 32;
            this.UserNameBox.Name = "UserNameBox";
            this.UserNameBox.Size = new System.Drawing.Size(168, 20);
            this.UserNameBox.TabIndex = 1;
            // 
            // PasswordLabel
            // 
            this.PasswordLabel.BackColor = System.Drawing.Color.Transparent;
            this.PasswordLabel.DisableFade = false;
            this.PasswordLabel.Highlight = false;
            this.PasswordLabel.Location = new System.Drawing.Point(3, 138);
            this.PasswordLabel.Name = "PasswordLabel";
            this.PasswordLabel.Size = new System.Drawing.Size(68, 16);
            this.PasswordLabel.TabIndex = 58;
            this.PasswordLabel.TabStop = false;
            this.PasswordLabel.Tag2 = null;
            this.PasswordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.PasswordLabel.TextColour = System.Drawing.Color.Silver;
            this.PasswordLabel.TextColour2 = null;
            this.PasswordLabel.TextFont = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PasswordLabel.TextValue = ResourceLanguage.Translate("Password:");
            // 
            // PasswordBox
            // 
            this.PasswordBox.BackColor = System.Drawing.Color.FromArgb(58, 58, 58);
            this.PasswordBox.ForeColor = System.Drawing.Color.Gainsboro;
            this.PasswordBox.Location = new System.Drawing.Point(77, 136);
            this.PasswordBox.MaxLength = 32;
            this.PasswordBox.Name = "PasswordBox";
            this.PasswordBox.Size = new System.Drawing.Size(168, 20);
            this.PasswordBox.TabIndex = 2;
            this.PasswordBox.UseSystemPasswordChar = true;
            // 
            // DomainLabel
            // 
            this.DomainLabel.BackColor = System.Drawing.Color.Transparent;
            this.DomainLabel.DisableFade = false;
            this.DomainLabel.Highlight = false;
            this.DomainLabel.Location = new System.Drawing.Point(3, 164);
            this.DomainLabel.Name = "DomainLabel";
            this.DomainLabel.Size = new System.Drawing.Size(68, 16);
            this.DomainLabel.TabIndex = 60;
            this.DomainLabel.TabStop = false;
            this.DomainLabel.Tag2 = null;
            this.DomainLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.DomainLabel.TextColour = System.Drawing.Color.Silver;
            this.DomainLabel.TextColour2 = null;
            this.DomainLabel.TextFont = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DomainLabel.TextValue = ResourceLanguage.Translate("Domain:");
            // 
            // DomainBox
            // 
            this.DomainBox.BackColor = System.Drawing.Color.FromArgb(58, 58, 58);
            this.DomainBox.ForeColor = System.Drawing.Color.Gainsboro;
            this.DomainBox.Location = new System.Drawing.Point(77, 162);
            this.DomainBox.MaxLength = 32;
            this.DomainBox.Name = "DomainBox";
            this.DomainBox.Size = new System.Drawing.Size(168, 20);
            this.DomainBox.TabIndex = 3;
            // 
            // ProxySetup
            // 
            this.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
            this.ClientSize = new System.Drawing.Size(257, 246);
            this.Controls.Add(this.DomainLabel);
            this.Controls.Add(this.DomainBox);
            this.Controls.Add(this.PasswordLabel);
            this.Controls.Add(this.PasswordBox);
            this.Controls.Add(this.UserLabel);
            this.Controls.Add(this.UserNameBox);
            this.Controls.Add(this.AddressLabel);
            this.Controls.Add(this.proxyTextWarning);
            this.Controls.Add(this.HeaderLineWhite);
            this.Controls.Add(this.HeaderLineBlack);
            this.Controls.Add(this.ControlsLineGrey);
            this.Controls.Add(this.ControlsLineBlack);
            this.Controls.Add(this.HeaderPanel);
            this.Controls.Add(this.ControlsPanel);
            this.Controls.Add(this.ProxyText);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = Zalralix.Resources.ResourceManager.GetFormIcon();
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProxySetup";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Proxy";
            this.Load += new System.EventHandler(this.ProxySetup_Load);
            this.HeaderPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.HeaderPicture)).EndInit();
            this.ControlsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Reached both from the OK button and from Enter in the address box.
        /// </summary>
        private void OK_Click(object sender, EventArgs e)
        {
            string problem = null;
            // The result properties are set only after the server accepts the proxy, so a failed
            // check keeps the dialog open and leaves them unchanged.
            if (!ValidateProxy(ref problem))
            {
                MessageBox.Show(problem, ResourceLanguage.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // These are the same box values that ValidateProxy just tested, read again from the
            // controls.
            pass = PasswordBox.Text;
            domain = DomainBox.Text;
            user = UserNameBox.Text;
            proxy = ProxyText.Text;
            canceled = false;
            Close();
        }

        /// <summary>
        /// Returns true only when the response body is exactly "proxy_success"; in every other case
        /// the reason is written to the ref argument.
        /// </summary>
        private bool ValidateProxy(ref string problem)
        {
            // Cleared on every attempt, before the request and whether or not it succeeds.
            ImgPersistance.Instance.QueryCache.Clear();
            // An empty result never matches "proxy_success", so a body that cannot be read still
            // leads to the rejection message.
            string result = "";
            string password = PasswordBox.Text;
            string domain = DomainBox.Text;
            string username = UserNameBox.Text;
            string proxy = ProxyText.Text;

            try
            {
                // Username and password are passed even when empty, and an empty password is still
                // used.
                NetworkCredential userCredential = new NetworkCredential(username, password);
                // The domain is added only when one was typed.
                if (domain != null && domain.Length > 0) userCredential = new NetworkCredential(username, password, domain);
                IWebProxy proxyServer = WebRequest.DefaultWebProxy;
                // An empty address uses the system default proxy, which does not carry the entered
                // credentials.
                if (proxy.Length > 0) proxyServer = new WebProxy(proxy,true,null,userCredential);

                // The check URL is the configured server address with "/proxy.php" appended, so a
                // server value S requests S/proxy.php.
                Uri address = new Uri(ImgPersistance.Instance.Server + "/proxy.php");
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(address);
                // KeepAlive off closes the connection after this single check.
                request.KeepAlive = false;
                request.Proxy = proxyServer;
                // Turning off Expect100Continue stops the service point from waiting for a
                // 100-continue reply.
                request.ServicePoint.Expect100Continue = false;
                request.ContentType = "application/x-www-form-urlencoded";

                // GetResponse throws a WebException for error status codes and for connection or
                // proxy-authentication failures, so those reach the catch rather than the body
                // check.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    result = reader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                // The message of any exception, from bad URIs to network errors, becomes the text
                // shown in OK_Click.
                problem = e.Message;
                return false;
            }
            // The comparison is exact and case-sensitive, so a body with a trailing newline or
            // space counts as a rejection.
            if (result == "proxy_success")
                return true;
            // Any other body is shown to the user as it was received.
            problem = "Web server rejection:" + Environment.NewLine + Environment.NewLine + result;
            return false;
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            // Cancel sets true again even after an earlier successful OK, so the dialog ends as
            // canceled.
            canceled = true;
            Close();
        }

        private void ProxyText_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\n' || e.KeyChar == '\r')
            {
                // Passing this as the sender has no effect because OK_Click does not read it.
                OK_Click(this, EventArgs.Empty);
            }
        }

        private void ProxySetup_Load(object sender, EventArgs e)
        {
            // The header picture is loaded from the form resources in InitializeComponent and then
            // hidden on every load.
            HeaderPicture.Visible = false;
        }	
    }
}
