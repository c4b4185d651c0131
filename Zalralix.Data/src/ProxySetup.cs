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
        private Panel panel4;
        private Panel panel5;
        private Panel panel1;
        private TextElement textElement1;
        private PictureBox pictureBox1;
        private Panel ControlsPanel;
        private SkinnedButton Cancel;
        private SkinnedButton OK;

        string proxy;
        private Panel panel3;
        private Panel panel2;
        private FancyLabel proxyTextWarning;
        private TextElement textElement2;
        private TextElement textElement3;
        private TextBox UserNameBox;
        private TextElement textElement4;
        private TextBox PasswordBox;
        string user;

        private TextElement textElement5;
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
            ProxyText.KeyPress += new KeyPressEventHandler(PasswordText_KeyPress);
            // Escape in any box closes the dialog as a cancel.
            ProxyText.KeyUp += new KeyEventHandler(PasswordText_KeyUp);
            UserNameBox.KeyUp += new KeyEventHandler(PasswordText_KeyUp);
            PasswordBox.KeyUp += new KeyEventHandler(PasswordText_KeyUp);
            DomainBox.KeyUp += new KeyEventHandler(PasswordText_KeyUp);
            if (!showReason) proxyTextWarning.Visible = false;
            try
            {
                IWebProxy testProxy = ImgPersistance.Instance.Proxy;
                if (testProxy != null)
                {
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
        private void PasswordText_KeyUp(object sender, KeyEventArgs e)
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
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textElement1 = new Zalralix.UI.TextElement();
            this.ControlsPanel = new System.Windows.Forms.Panel();
            this.Cancel = new Zalralix.UI.SkinnedButton();
            this.OK = new Zalralix.UI.SkinnedButton();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.proxyTextWarning = new Zalralix.UI.FancyLabel();
            this.textElement2 = new Zalralix.UI.TextElement();
            this.textElement3 = new Zalralix.UI.TextElement();
            this.UserNameBox = new System.Windows.Forms.TextBox();
            this.textElement4 = new Zalralix.UI.TextElement();
            this.PasswordBox = new System.Windows.Forms.TextBox();
            this.textElement5 = new Zalralix.UI.TextElement();
            this.DomainBox = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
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
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.panel4.Location = new System.Drawing.Point(0, 211);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(260, 1);
            this.panel4.TabIndex = 50;
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.Black;
            this.panel5.Location = new System.Drawing.Point(0, 210);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(260, 1);
            this.panel5.TabIndex = 49;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(250, 250, 240);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.textElement1);
            this.panel1.Location = new System.Drawing.Point(0, 1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(257, 38);
            this.panel1.TabIndex = 48;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.BackgroundImage")));
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.Location = new System.Drawing.Point(222, 5);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(26, 30);
            this.pictureBox1.TabIndex = 19;
            this.pictureBox1.TabStop = false;
            // 
            // textElement1
            // 
            this.textElement1.BackColor = System.Drawing.Color.FromArgb(250, 250, 240);
            this.textElement1.DisableFade = true;
            this.textElement1.Highlight = false;
            this.textElement1.Location = new System.Drawing.Point(3, 7);
            this.textElement1.Name = "textElement1";
            this.textElement1.Size = new System.Drawing.Size(148, 30);
            this.textElement1.TabIndex = 18;
            this.textElement1.TabStop = false;
            this.textElement1.Tag2 = null;
            this.textElement1.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.textElement1.TextColour = System.Drawing.Color.FromArgb(20, 20, 20);
            this.textElement1.TextColour2 = null;
            this.textElement1.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textElement1.TextValue = ResourceLanguage.Translate("Proxy Setup");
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
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.Location = new System.Drawing.Point(0, 38);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(260, 1);
            this.panel3.TabIndex = 52;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Black;
            this.panel2.Location = new System.Drawing.Point(0, 39);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(260, 1);
            this.panel2.TabIndex = 51;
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
            // textElement2
            // 
            this.textElement2.BackColor = System.Drawing.Color.Transparent;
            this.textElement2.DisableFade = false;
            this.textElement2.Highlight = false;
            this.textElement2.Location = new System.Drawing.Point(3, 86);
            this.textElement2.Name = "textElement2";
            this.textElement2.Size = new System.Drawing.Size(68, 16);
            this.textElement2.TabIndex = 54;
            this.textElement2.TabStop = false;
            this.textElement2.Tag2 = null;
            this.textElement2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.textElement2.TextColour = System.Drawing.Color.Silver;
            this.textElement2.TextColour2 = null;
            this.textElement2.TextFont = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textElement2.TextValue = ResourceLanguage.Translate("Address:");
            // 
            // textElement3
            // 
            this.textElement3.BackColor = System.Drawing.Color.Transparent;
            this.textElement3.DisableFade = false;
            this.textElement3.Highlight = false;
            this.textElement3.Location = new System.Drawing.Point(3, 112);
            this.textElement3.Name = "textElement3";
            this.textElement3.Size = new System.Drawing.Size(68, 16);
            this.textElement3.TabIndex = 56;
            this.textElement3.TabStop = false;
            this.textElement3.Tag2 = null;
            this.textElement3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.textElement3.TextColour = System.Drawing.Color.Silver;
            this.textElement3.TextColour2 = null;
            this.textElement3.TextFont = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textElement3.TextValue = ResourceLanguage.Translate("User:");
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
            // textElement4
            // 
            this.textElement4.BackColor = System.Drawing.Color.Transparent;
            this.textElement4.DisableFade = false;
            this.textElement4.Highlight = false;
            this.textElement4.Location = new System.Drawing.Point(3, 138);
            this.textElement4.Name = "textElement4";
            this.textElement4.Size = new System.Drawing.Size(68, 16);
            this.textElement4.TabIndex = 58;
            this.textElement4.TabStop = false;
            this.textElement4.Tag2 = null;
            this.textElement4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.textElement4.TextColour = System.Drawing.Color.Silver;
            this.textElement4.TextColour2 = null;
            this.textElement4.TextFont = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textElement4.TextValue = ResourceLanguage.Translate("Password:");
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
            // textElement5
            // 
            this.textElement5.BackColor = System.Drawing.Color.Transparent;
            this.textElement5.DisableFade = false;
            this.textElement5.Highlight = false;
            this.textElement5.Location = new System.Drawing.Point(3, 164);
            this.textElement5.Name = "textElement5";
            this.textElement5.Size = new System.Drawing.Size(68, 16);
            this.textElement5.TabIndex = 60;
            this.textElement5.TabStop = false;
            this.textElement5.Tag2 = null;
            this.textElement5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.textElement5.TextColour = System.Drawing.Color.Silver;
            this.textElement5.TextColour2 = null;
            this.textElement5.TextFont = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textElement5.TextValue = ResourceLanguage.Translate("Domain:");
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
            this.Controls.Add(this.textElement5);
            this.Controls.Add(this.DomainBox);
            this.Controls.Add(this.textElement4);
            this.Controls.Add(this.PasswordBox);
            this.Controls.Add(this.textElement3);
            this.Controls.Add(this.UserNameBox);
            this.Controls.Add(this.textElement2);
            this.Controls.Add(this.proxyTextWarning);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.panel1);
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
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ControlsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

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
        private bool ValidateProxy(ref string excetption)
        {
            // Cleared on every attempt, before the request and whether or not it succeeds.
            ImgPersistance.Instance.QueryCache.Clear();
            string result = "";
            string password = PasswordBox.Text;
            string domain = DomainBox.Text;
            string username = UserNameBox.Text;
            string proxy = ProxyText.Text;

            try
            {
                NetworkCredential userCredential = new NetworkCredential(username, password);
                // The domain is added only when one was typed.
                if (domain != null && domain.Length > 0) userCredential = new NetworkCredential(username, password, domain);
                IWebProxy proxyServer = WebRequest.DefaultWebProxy;
                // An empty address uses the system default proxy, which does not carry the entered
                // credentials.
                if (proxy.Length > 0) proxyServer = new WebProxy(proxy,true,null,userCredential);

                Uri address = new Uri(ImgPersistance.Instance.Server + "/proxy.php");
                HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(address);
                request.KeepAlive = false;
                request.Proxy = proxyServer;
                request.ServicePoint.Expect100Continue = false;
                request.ContentType = "application/x-www-form-urlencoded";

                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    result = reader.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                excetption = e.Message;
                return false;
            }
            if (result == "proxy_success")
                return true;
            // Any other body is shown to the user as it was received.
            excetption = "Web server rejection:" + Environment.NewLine + Environment.NewLine + result;
            return false;
        }

        private void Cancel_Click(object sender, EventArgs e)
        {
            canceled = true;
            Close();
        }

        private void PasswordText_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\n' || e.KeyChar == '\r')
            {
                OK_Click(this, EventArgs.Empty);
            }
        }

        private void ProxySetup_Load(object sender, EventArgs e)
        {
            pictureBox1.Visible = false;
        }	
    }
}
