/*
 * A modal dialog that either logs a user in or creates a new account on the server through
 * ImgDBConnection, then holds the resulting identity in read-only properties after it closes. The
 * constructor fixes the layout and option states: the login panel is shown first, and kiosk mode
 * shortens the form. Only CreateLoginButton_Click or CreateNewAccount switch to the create panel.
 * OK_Click starts the working-bar timer and calls ProcessOKLogic, which validates input and runs
 * each server call on its own thread while pumping messages until that thread joins. A lock on the
 * form instance keeps timer frames from overlapping a stop of the timer.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Drawing.Text;
using System.Diagnostics;
using System.ComponentModel;

using System.Windows.Forms;

using Zalralix.UI;
using Zalralix.Languages;

namespace Zalralix.Data {
	/// <summary>
	/// The C_ text boxes and options sit on CreateUserPanel. R_Email and R_Password sit on
	/// LoginPanel, which is nested inside LoginUserPanel together with the R_ option boxes.
	/// </summary>
	internal class CreateAccount : Form {

    #region Form Components

		private TextBox C_UserName;
		private TextBox C_Email;

		private TextBox C_Password;
		private TextBox C_ConfirmPassword;

		private Zalralix.UI.SkinnedCheckBox C_SavePassword;
		private Zalralix.UI.SkinnedCheckBox C_AutoLogin;
		private Zalralix.UI.SkinnedCheckBox R_StorePassword;

		private TextBox R_Password;
		private TextBox R_Email;
		private Zalralix.UI.SkinnedCheckBox R_AutoLogin;

		/// <summary>
		/// Filled by CreateNewUser on the create path, or copied from connection.UserID on the
		/// login path.
		/// </summary>
		private string uid;
		private string name;
		private string email;
		private string password;
		/// <summary>
		/// Comes from CreateNewUser on the create path, or from RecoverUserSalt on the login path.
		/// </summary>
		private string salt;

		private bool storePassword;
		private bool storeAll;
		/// <summary>
		/// Only the login path sets this, so it stays false after an account is created.
		/// </summary>
		private bool userSubscription;

		/// <summary>
		/// A new instance is built for each server attempt in ProcessOKLogic, and DBConnection
		/// returns it.
		/// </summary>
		private ImgDBConnection connection;

		/// <summary>
		/// Recomputed on every edit of C_Password. It stays false until the box is first edited, so
		/// a create attempt with an untouched password is refused.
		/// </summary>
		private bool validPassword;

		private System.Windows.Forms.PictureBox WorkingBar;
		private Panel LoginPanel;
		private Panel ControlsPanel;
		private bool kioskMode;
		private Panel CreateUserPanel;
		private Panel LoginUserPanel;
		private SkinnedButton CreateLoginButton;
		private SkinnedButton LoginButton;
		private TextElement UserLoginText;
		private Panel HeaderPanel;
		/// <summary>
		/// Only CreateLoginButton_Click sets this, and nothing here clears it. Once the create
		/// panel has been shown, OK takes the create path unless kiosk mode is on.
		/// </summary>
		private bool creatingUser;
		private Panel HeaderLineBlack;
		private Panel HeaderLineWhite;
		private Panel ControlsLineGrey;
		private Panel ControlsLineBlack;
		private System.Windows.Forms.PictureBox HeaderPicture;
		private SkinnedButton OK;
		private SkinnedButton Cancel;
		private TextElement create_password;
		private TextElement create_email;
		private TextElement create_name;
		private TextElement create_confirm_password;
		private TextElement C_SavePasswordText;
		private TextElement C_AutoLoginText;
		private TextElement login_password;
		private TextElement login_email;
		private TextElement R_StorePasswordText;
		private TextElement R_AutoLoginText;
		private TextElement PrivacyLink;
		private TextElement R_ForgotPassword;

		/// <summary>
		/// A Forms timer raises Tick on the UI thread, and only while messages are pumped. During a
		/// server call that happens inside the DoEvents wait loops, which is what lets the bar
		/// move.
		/// </summary>
		private System.Windows.Forms.Timer animateTimer = new System.Windows.Forms.Timer();

		private TextElement C_PasswordStrength;
		#endregion

		private bool canceled = true;

		// Required designer variable.
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The values below are meaningful only after a successful OK. Until then they hold
		/// defaults or partial results of a failed attempt.
		/// </summary>
		public bool UserCanceled { get { return canceled; } }
		public string UserSalt { get { return salt; } }
		/// <summary>
		/// Kiosk mode reports both store flags as true whatever the check boxes hold.
		/// </summary>
		public bool UserStorePassword { get { return storePassword || kioskMode; } }
		public bool UserSubscription { get { return userSubscription; } }
		public bool UserStoreAll { get { return storeAll || kioskMode; } }
		public string UserPassword { get { return password; } }
		public string UserName { get { return name; } }
		public string UserID { get { return uid; } }
		public string UserEmail { get { return email; } }
		internal ImgDBConnection DBConnection { get { return connection; } }

		/// <summary>
		/// InitializeComponent must run first because every later line touches designer-created
		/// controls. Translate(this) runs last so that it sees every control.
		/// </summary>
		public CreateAccount(bool kioskMode) {
			this.kioskMode = kioskMode;
			Application.EnableVisualStyles(); InitializeComponent();

			//From Resources
			Icon = Zalralix.Resources.ResourceManager.GetFormIcon();

			//Kiosk mode logs in by ID only
			if(kioskMode) {
				// Kiosk mode never offers the create panel, so ProcessOKLogic always takes the
				// login path there.
				CreateLoginButton.Enabled = false;
				// Kiosk mode removes 128 px of height. It moves the login fields and the button
				// strip up and shrinks the form by the same amount.
				LoginPanel.Location = new Point(LoginPanel.Location.X, 32);
				// ControlsPanel starts at y = 253 in the designer, so it ends up at y = 125.
				ControlsPanel.Location = new Point(ControlsPanel.Location.X, ControlsPanel.Location.Y - 128);
				Height -= 128;
				PrivacyLink.Visible = false;
				R_ForgotPassword.Visible = false;
				login_email.TextValue = ResourceLanguage.Translate("Login ID:");
			}
			create_name.TextValue = ResourceLanguage.Translate("School Name:");
			UserLoginText.TextValue = ResourceLanguage.Translate("Login");

			//But disallow options for shared PC's because this program runs with
			//limited user rights and can't save passwords
			R_StorePassword.Visible = false;
			R_StorePasswordText.Visible = false;
			C_SavePassword.Visible = false;
			C_SavePasswordText.Visible = false;

			// The timer is only wired here; OK_Click starts it and stops it.
			animateTimer.Tick += AnimateWorkingBar; animateTimer.Interval = 5; //ms

			// Auto-login is forced on and cannot be changed. Save-password stays unchecked on the
			// login panel, so UserStorePassword is false outside kiosk mode.
			C_AutoLogin.Enabled = false; R_AutoLogin.Enabled = false;
			C_AutoLoginText.Enabled = false; R_AutoLoginText.Enabled = false;
			// Setting Checked may raise the CheckedChanged handlers, which re-enable the
			// save-password boxes. The Enabled = false lines below come after this line so that
			// they win.
			C_AutoLogin.Checked = true; R_AutoLogin.Checked = true;

			C_SavePassword.Enabled = false; R_StorePassword.Enabled = false;
			C_SavePasswordText.Enabled = false; R_StorePasswordText.Enabled = false;
			C_SavePassword.Checked = true; R_StorePassword.Checked = false;

			//On login start with panel
			UserLoginText.TextValue = ResourceLanguage.Translate("User Login");
			CreateLoginButton.Visible = false;
			LoginButton.Visible = false;
			// The designer places this panel at (319, 48) with size 165 x 103. These lines move it
			// into the visible area and size it to fill the space between header and buttons.
			LoginUserPanel.Visible = true; LoginUserPanel.Location = new Point(12, 48); LoginUserPanel.Size = new Size(350, 199);
			// The designer leaves OK disabled until a panel has been chosen.
			OK.Enabled = true;

			//Handle the Enter key on the text boxes
			C_UserName.KeyPress += EnterHandle;
			C_Email.KeyPress += EnterHandle;
			C_Password.KeyPress += EnterHandle;
			C_ConfirmPassword.KeyPress += EnterHandle;

			R_Password.KeyPress += EnterHandle;
			R_Email.KeyPress += EnterHandle;
			//Translate all controls
			Translate(this);
		}

		/// <summary>
		/// The key press is not marked handled. The re-entry guard in OK_Click stops a second
		/// submit while one is already running.
		/// </summary>
		private void EnterHandle(object o, KeyPressEventArgs e) {
			// Ctrl+Enter produces '\n' and Enter produces '\r', so both submit.
			if(e.KeyChar == '\n' || e.KeyChar=='\r') OK_Click(o, EventArgs.Empty);
		}

		/// <summary>
		/// Recursive depth-first walk over the whole control tree, reassigning each control's Text.
		/// </summary>
		private void Translate(Control control) {
			// Children are translated first. A null from Translate leaves the control's text
			// unchanged.
			foreach(Control child in control.Controls) Translate(child);
			//We use a generic control object not aware of any previous translations,
			//so don't translate again unless already translated text is later updated
			string text = ResourceLanguage.Translate(control.Text);
			if(text != null) control.Text = text; 
		}

		/// <summary>
		/// Disables all four option check boxes and their labels, the same state the constructor
		/// already leaves them in.
		/// </summary>
		public void SetLimitedRights(bool limitedUserAccountFirstTime) {
			C_SavePassword.Enabled = false; C_AutoLogin.Enabled = false;
			R_AutoLogin.Enabled = false; R_StorePassword.Enabled = false;
			C_SavePasswordText.Enabled = false; C_AutoLoginText.Enabled = false;
			R_AutoLoginText.Enabled = false; R_StorePasswordText.Enabled = false;
		}

		public void SetDefaultExistingLogin() {
		}

		/// <summary>
		/// Releases the designer component container. connection is not disposed here.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateAccount));
			this.C_ConfirmPassword = new System.Windows.Forms.TextBox();
			this.C_Password = new System.Windows.Forms.TextBox();
			this.C_Email = new System.Windows.Forms.TextBox();
			this.C_UserName = new System.Windows.Forms.TextBox();
			this.LoginPanel = new System.Windows.Forms.Panel();
			this.R_ForgotPassword = new Zalralix.UI.TextElement();
			this.login_password = new Zalralix.UI.TextElement();
			this.login_email = new Zalralix.UI.TextElement();
			this.R_Password = new System.Windows.Forms.TextBox();
			this.R_Email = new System.Windows.Forms.TextBox();
			this.WorkingBar = new System.Windows.Forms.PictureBox();
			this.ControlsPanel = new System.Windows.Forms.Panel();
			this.PrivacyLink = new Zalralix.UI.TextElement();
			this.Cancel = new Zalralix.UI.SkinnedButton();
			this.OK = new Zalralix.UI.SkinnedButton();
			this.CreateUserPanel = new System.Windows.Forms.Panel();
			this.C_PasswordStrength = new Zalralix.UI.TextElement();
			this.C_SavePasswordText = new Zalralix.UI.TextElement();
			this.C_AutoLoginText = new Zalralix.UI.TextElement();
			this.create_confirm_password = new Zalralix.UI.TextElement();
			this.create_password = new Zalralix.UI.TextElement();
			this.create_email = new Zalralix.UI.TextElement();
			this.create_name = new Zalralix.UI.TextElement();
			this.C_SavePassword = new Zalralix.UI.SkinnedCheckBox();
			this.C_AutoLogin = new Zalralix.UI.SkinnedCheckBox();
			this.LoginUserPanel = new System.Windows.Forms.Panel();
			this.R_StorePasswordText = new Zalralix.UI.TextElement();
			this.R_AutoLoginText = new Zalralix.UI.TextElement();
			this.R_AutoLogin = new Zalralix.UI.SkinnedCheckBox();
			this.R_StorePassword = new Zalralix.UI.SkinnedCheckBox();
			this.HeaderPanel = new System.Windows.Forms.Panel();
			this.HeaderPicture = new System.Windows.Forms.PictureBox();
			this.UserLoginText = new Zalralix.UI.TextElement();
			this.HeaderLineBlack = new System.Windows.Forms.Panel();
			this.HeaderLineWhite = new System.Windows.Forms.Panel();
			this.ControlsLineGrey = new System.Windows.Forms.Panel();
			this.ControlsLineBlack = new System.Windows.Forms.Panel();
			this.LoginButton = new Zalralix.UI.SkinnedButton();
			this.CreateLoginButton = new Zalralix.UI.SkinnedButton();
			this.LoginPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.WorkingBar)).BeginInit();
			this.ControlsPanel.SuspendLayout();
			this.CreateUserPanel.SuspendLayout();
			this.LoginUserPanel.SuspendLayout();
			this.HeaderPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.HeaderPicture)).BeginInit();
			this.SuspendLayout();
			// 
			// C_ConfirmPassword
			// 
			this.C_ConfirmPassword.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(58)))), ((int)(((byte)(58)))));
			this.C_ConfirmPassword.ForeColor = System.Drawing.Color.Gainsboro;
			this.C_ConfirmPassword.Location = new System.Drawing.Point(127, 114);
			this.C_ConfirmPassword.MaxLength = 32;
			this.C_ConfirmPassword.Name = "C_ConfirmPassword";
			this.C_ConfirmPassword.Size = new System.Drawing.Size(168, 20);
			this.C_ConfirmPassword.TabIndex = 7;
			this.C_ConfirmPassword.UseSystemPasswordChar = true;
			// 
			// C_Password
			// 
			this.C_Password.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(58)))), ((int)(((byte)(58)))));
			this.C_Password.ForeColor = System.Drawing.Color.Gainsboro;
			this.C_Password.Location = new System.Drawing.Point(127, 82);
			this.C_Password.MaxLength = 32;
			this.C_Password.Name = "C_Password";
			this.C_Password.Size = new System.Drawing.Size(168, 20);
			this.C_Password.TabIndex = 5;
			this.C_Password.UseSystemPasswordChar = true;
			this.C_Password.TextChanged += new System.EventHandler(this.C_Password_TextChanged);
			// 
			// C_Email
			// 
			this.C_Email.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(58)))), ((int)(((byte)(58)))));
			this.C_Email.ForeColor = System.Drawing.Color.Gainsboro;
			this.C_Email.Location = new System.Drawing.Point(127, 50);
			this.C_Email.MaxLength = 64;
			this.C_Email.Name = "C_Email";
			this.C_Email.Size = new System.Drawing.Size(208, 20);
			this.C_Email.TabIndex = 3;
			// 
			// C_UserName
			// 
			this.C_UserName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(58)))), ((int)(((byte)(58)))));
			this.C_UserName.ForeColor = System.Drawing.Color.Gainsboro;
			this.C_UserName.Location = new System.Drawing.Point(127, 18);
			this.C_UserName.MaxLength = 24;
			this.C_UserName.Name = "C_UserName";
			this.C_UserName.Size = new System.Drawing.Size(208, 20);
			this.C_UserName.TabIndex = 1;
			// 
			// LoginPanel
			// 
			this.LoginPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.LoginPanel.Controls.Add(this.R_ForgotPassword);
			this.LoginPanel.Controls.Add(this.login_password);
			this.LoginPanel.Controls.Add(this.login_email);
			this.LoginPanel.Controls.Add(this.R_Password);
			this.LoginPanel.Controls.Add(this.R_Email);
			this.LoginPanel.Location = new System.Drawing.Point(6, 12);
			this.LoginPanel.Name = "LoginPanel";
			this.LoginPanel.Size = new System.Drawing.Size(354, 89);
			this.LoginPanel.TabIndex = 7;
			// 
			// R_ForgotPassword
			// 
			this.R_ForgotPassword.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.R_ForgotPassword.Cursor = System.Windows.Forms.Cursors.Hand;
			this.R_ForgotPassword.DisableFade = true;
			this.R_ForgotPassword.Highlight = false;
			this.R_ForgotPassword.Location = new System.Drawing.Point(125, 67);
			this.R_ForgotPassword.Name = "R_ForgotPassword";
			this.R_ForgotPassword.Size = new System.Drawing.Size(202, 14);
			this.R_ForgotPassword.TabIndex = 50;
			this.R_ForgotPassword.TabStop = false;
			this.R_ForgotPassword.Tag2 = null;
			this.R_ForgotPassword.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.R_ForgotPassword.TextColour = System.Drawing.Color.DodgerBlue;
			this.R_ForgotPassword.TextColour2 = null;
			this.R_ForgotPassword.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.R_ForgotPassword.TextValue = "Recover Forgotten Password";
			this.R_ForgotPassword.Visible = false;
			// 
			// login_password
			// 
			this.login_password.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.login_password.DisableFade = true;
			this.login_password.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.login_password.Highlight = false;
			this.login_password.Location = new System.Drawing.Point(6, 38);
			this.login_password.Name = "login_password";
			this.login_password.Size = new System.Drawing.Size(118, 16);
			this.login_password.TabIndex = 2;
			this.login_password.TabStop = false;
			this.login_password.Tag2 = null;
			this.login_password.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.login_password.TextColour = System.Drawing.Color.Gainsboro;
			this.login_password.TextColour2 = null;
			this.login_password.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.login_password.TextValue = "Password:";
			// 
			// login_email
			// 
			this.login_email.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.login_email.DisableFade = true;
			this.login_email.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.login_email.Highlight = false;
			this.login_email.Location = new System.Drawing.Point(5, 6);
			this.login_email.Name = "login_email";
			this.login_email.Size = new System.Drawing.Size(118, 16);
			this.login_email.TabIndex = 0;
			this.login_email.TabStop = false;
			this.login_email.Tag2 = null;
			this.login_email.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.login_email.TextColour = System.Drawing.Color.Gainsboro;
			this.login_email.TextColour2 = null;
			this.login_email.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.login_email.TextValue = "Email Address:";
			// 
			// R_Password
			// 
			this.R_Password.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(58)))), ((int)(((byte)(58)))));
			this.R_Password.ForeColor = System.Drawing.Color.Gainsboro;
			this.R_Password.Location = new System.Drawing.Point(125, 36);
			this.R_Password.MaxLength = 32;
			this.R_Password.Name = "R_Password";
			this.R_Password.Size = new System.Drawing.Size(208, 20);
			this.R_Password.TabIndex = 3;
			this.R_Password.UseSystemPasswordChar = true;
			// 
			// R_Email
			// 
			this.R_Email.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(58)))), ((int)(((byte)(58)))));
			this.R_Email.ForeColor = System.Drawing.Color.Gainsboro;
			this.R_Email.Location = new System.Drawing.Point(125, 4);
			this.R_Email.MaxLength = 64;
			this.R_Email.Name = "R_Email";
			this.R_Email.Size = new System.Drawing.Size(208, 20);
			this.R_Email.TabIndex = 1;
			// 
			// WorkingBar
			// 
			this.WorkingBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(88)))), ((int)(((byte)(88)))));
			this.WorkingBar.Location = new System.Drawing.Point(8, 6);
			this.WorkingBar.Name = "WorkingBar";
			this.WorkingBar.Size = new System.Drawing.Size(360, 8);
			this.WorkingBar.TabIndex = 12;
			this.WorkingBar.TabStop = false;
			// 
			// ControlsPanel
			// 
			this.ControlsPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(88)))), ((int)(((byte)(88)))));
			this.ControlsPanel.Controls.Add(this.PrivacyLink);
			this.ControlsPanel.Controls.Add(this.Cancel);
			this.ControlsPanel.Controls.Add(this.OK);
			this.ControlsPanel.Controls.Add(this.WorkingBar);
			this.ControlsPanel.Location = new System.Drawing.Point(0, 253);
			this.ControlsPanel.Name = "ControlsPanel";
			this.ControlsPanel.Size = new System.Drawing.Size(380, 56);
			this.ControlsPanel.TabIndex = 13;
			// 
			// PrivacyLink
			// 
			this.PrivacyLink.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(88)))), ((int)(((byte)(88)))));
			this.PrivacyLink.Cursor = System.Windows.Forms.Cursors.Hand;
			this.PrivacyLink.DisableFade = true;
			this.PrivacyLink.Highlight = false;
			this.PrivacyLink.Location = new System.Drawing.Point(12, 23);
			this.PrivacyLink.Name = "PrivacyLink";
			this.PrivacyLink.Size = new System.Drawing.Size(135, 14);
			this.PrivacyLink.TabIndex = 49;
			this.PrivacyLink.TabStop = false;
			this.PrivacyLink.Tag2 = null;
			this.PrivacyLink.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.PrivacyLink.TextColour = System.Drawing.Color.DodgerBlue;
			this.PrivacyLink.TextColour2 = null;
			this.PrivacyLink.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PrivacyLink.TextValue = "Email Address:";
			this.PrivacyLink.Click += new System.EventHandler(this.PrivacyLink_Click);
			// 
			// Cancel
			// 
			this.Cancel.BrightnessBias = 20;
			this.Cancel.ButtonFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Cancel.ButtonText = "Cancel";
			this.Cancel.Cursor = System.Windows.Forms.Cursors.Hand;
			this.Cancel.DisableFade = true;
			this.Cancel.FlatAppearance.BorderSize = 0;
			this.Cancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.Cancel.Location = new System.Drawing.Point(285, 17);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(88, 28);
			this.Cancel.TabIndex = 1;
			this.Cancel.Underlined = false;
			this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// OK
			// 
			this.OK.BrightnessBias = 20;
			this.OK.ButtonFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.OK.ButtonText = "OK";
			this.OK.Cursor = System.Windows.Forms.Cursors.Hand;
			this.OK.DisableFade = true;
			this.OK.Enabled = false;
			this.OK.FlatAppearance.BorderSize = 0;
			this.OK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.OK.Location = new System.Drawing.Point(196, 17);
			this.OK.Name = "OK";
			this.OK.Size = new System.Drawing.Size(88, 28);
			this.OK.TabIndex = 0;
			this.OK.Underlined = false;
			this.OK.Click += new System.EventHandler(this.OK_Click);
			// 
			// CreateUserPanel
			// 
			this.CreateUserPanel.Controls.Add(this.C_PasswordStrength);
			this.CreateUserPanel.Controls.Add(this.C_SavePasswordText);
			this.CreateUserPanel.Controls.Add(this.C_AutoLoginText);
			this.CreateUserPanel.Controls.Add(this.create_confirm_password);
			this.CreateUserPanel.Controls.Add(this.create_password);
			this.CreateUserPanel.Controls.Add(this.create_email);
			this.CreateUserPanel.Controls.Add(this.create_name);
			this.CreateUserPanel.Controls.Add(this.C_SavePassword);
			this.CreateUserPanel.Controls.Add(this.C_Email);
			this.CreateUserPanel.Controls.Add(this.C_Password);
			this.CreateUserPanel.Controls.Add(this.C_AutoLogin);
			this.CreateUserPanel.Controls.Add(this.C_ConfirmPassword);
			this.CreateUserPanel.Controls.Add(this.C_UserName);
			this.CreateUserPanel.Location = new System.Drawing.Point(314, 154);
			this.CreateUserPanel.Name = "CreateUserPanel";
			this.CreateUserPanel.Size = new System.Drawing.Size(135, 92);
			this.CreateUserPanel.TabIndex = 14;
			this.CreateUserPanel.Visible = false;
			// 
			// C_PasswordStrength
			// 
			this.C_PasswordStrength.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.C_PasswordStrength.DisableFade = true;
			this.C_PasswordStrength.Highlight = false;
			this.C_PasswordStrength.Location = new System.Drawing.Point(298, 100);
			this.C_PasswordStrength.Name = "C_PasswordStrength";
			this.C_PasswordStrength.Size = new System.Drawing.Size(60, 16);
			this.C_PasswordStrength.TabIndex = 16;
			this.C_PasswordStrength.Tag2 = null;
			this.C_PasswordStrength.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.C_PasswordStrength.TextColour = System.Drawing.Color.WhiteSmoke;
			this.C_PasswordStrength.TextColour2 = null;
			this.C_PasswordStrength.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.C_PasswordStrength.TextValue = "";
			// 
			// C_SavePasswordText
			// 
			this.C_SavePasswordText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.C_SavePasswordText.DisableFade = true;
			this.C_SavePasswordText.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.C_SavePasswordText.Highlight = false;
			this.C_SavePasswordText.Location = new System.Drawing.Point(145, 174);
			this.C_SavePasswordText.Name = "C_SavePasswordText";
			this.C_SavePasswordText.Size = new System.Drawing.Size(140, 16);
			this.C_SavePasswordText.TabIndex = 11;
			this.C_SavePasswordText.TabStop = false;
			this.C_SavePasswordText.Tag2 = null;
			this.C_SavePasswordText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.C_SavePasswordText.TextColour = System.Drawing.Color.Gainsboro;
			this.C_SavePasswordText.TextColour2 = null;
			this.C_SavePasswordText.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.C_SavePasswordText.TextValue = "Save Password";
			// 
			// C_AutoLoginText
			// 
			this.C_AutoLoginText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.C_AutoLoginText.DisableFade = true;
			this.C_AutoLoginText.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.C_AutoLoginText.Highlight = false;
			this.C_AutoLoginText.Location = new System.Drawing.Point(145, 152);
			this.C_AutoLoginText.Name = "C_AutoLoginText";
			this.C_AutoLoginText.Size = new System.Drawing.Size(140, 16);
			this.C_AutoLoginText.TabIndex = 9;
			this.C_AutoLoginText.TabStop = false;
			this.C_AutoLoginText.Tag2 = null;
			this.C_AutoLoginText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.C_AutoLoginText.TextColour = System.Drawing.Color.Gainsboro;
			this.C_AutoLoginText.TextColour2 = null;
			this.C_AutoLoginText.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.C_AutoLoginText.TextValue = "Login Automatically";
			// 
			// create_confirm_password
			// 
			this.create_confirm_password.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.create_confirm_password.DisableFade = true;
			this.create_confirm_password.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.create_confirm_password.Highlight = false;
			this.create_confirm_password.Location = new System.Drawing.Point(7, 115);
			this.create_confirm_password.Name = "create_confirm_password";
			this.create_confirm_password.Size = new System.Drawing.Size(118, 16);
			this.create_confirm_password.TabIndex = 6;
			this.create_confirm_password.TabStop = false;
			this.create_confirm_password.Tag2 = null;
			this.create_confirm_password.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.create_confirm_password.TextColour = System.Drawing.Color.Gainsboro;
			this.create_confirm_password.TextColour2 = null;
			this.create_confirm_password.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.create_confirm_password.TextValue = "Confirm Password:";
			// 
			// create_password
			// 
			this.create_password.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.create_password.DisableFade = true;
			this.create_password.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.create_password.Highlight = false;
			this.create_password.Location = new System.Drawing.Point(7, 84);
			this.create_password.Name = "create_password";
			this.create_password.Size = new System.Drawing.Size(118, 16);
			this.create_password.TabIndex = 4;
			this.create_password.TabStop = false;
			this.create_password.Tag2 = null;
			this.create_password.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.create_password.TextColour = System.Drawing.Color.Gainsboro;
			this.create_password.TextColour2 = null;
			this.create_password.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.create_password.TextValue = "Password:";
			// 
			// create_email
			// 
			this.create_email.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.create_email.DisableFade = true;
			this.create_email.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.create_email.Highlight = false;
			this.create_email.Location = new System.Drawing.Point(7, 52);
			this.create_email.Name = "create_email";
			this.create_email.Size = new System.Drawing.Size(118, 16);
			this.create_email.TabIndex = 2;
			this.create_email.TabStop = false;
			this.create_email.Tag2 = null;
			this.create_email.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.create_email.TextColour = System.Drawing.Color.Gainsboro;
			this.create_email.TextColour2 = null;
			this.create_email.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.create_email.TextValue = "Email Address:";
			// 
			// create_name
			// 
			this.create_name.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.create_name.DisableFade = true;
			this.create_name.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.create_name.Highlight = false;
			this.create_name.Location = new System.Drawing.Point(7, 19);
			this.create_name.Name = "create_name";
			this.create_name.Size = new System.Drawing.Size(118, 16);
			this.create_name.TabIndex = 0;
			this.create_name.TabStop = false;
			this.create_name.Tag2 = null;
			this.create_name.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.create_name.TextColour = System.Drawing.Color.Gainsboro;
			this.create_name.TextColour2 = null;
			this.create_name.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.create_name.TextValue = "Name:";
			// 
			// C_SavePassword
			// 
			this.C_SavePassword.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
			this.C_SavePassword.BrightnessBias = 0;
			this.C_SavePassword.ButtonFont = null;
			this.C_SavePassword.ButtonText = null;
			this.C_SavePassword.Checked = false;
			this.C_SavePassword.CheckText = this.C_SavePasswordText;
			this.C_SavePassword.Cursor = System.Windows.Forms.Cursors.Hand;
			this.C_SavePassword.DisableFade = true;
			this.C_SavePassword.FlatAppearance.BorderSize = 0;
			this.C_SavePassword.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.C_SavePassword.ForeColor = System.Drawing.Color.Gainsboro;
			this.C_SavePassword.Location = new System.Drawing.Point(127, 173);
			this.C_SavePassword.Name = "C_SavePassword";
			this.C_SavePassword.Size = new System.Drawing.Size(18, 17);
			this.C_SavePassword.TabIndex = 10;
			this.C_SavePassword.TabStop = false;
			this.C_SavePassword.Underlined = false;
			this.C_SavePassword.UseVisualStyleBackColor = false;
			// 
			// C_AutoLogin
			// 
			this.C_AutoLogin.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
			this.C_AutoLogin.BrightnessBias = 0;
			this.C_AutoLogin.ButtonFont = null;
			this.C_AutoLogin.ButtonText = null;
			this.C_AutoLogin.Checked = true;
			this.C_AutoLogin.CheckText = this.C_AutoLoginText;
			this.C_AutoLogin.Cursor = System.Windows.Forms.Cursors.Hand;
			this.C_AutoLogin.DisableFade = true;
			this.C_AutoLogin.FlatAppearance.BorderSize = 0;
			this.C_AutoLogin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.C_AutoLogin.ForeColor = System.Drawing.Color.Gainsboro;
			this.C_AutoLogin.Location = new System.Drawing.Point(127, 151);
			this.C_AutoLogin.Name = "C_AutoLogin";
			this.C_AutoLogin.Size = new System.Drawing.Size(18, 17);
			this.C_AutoLogin.TabIndex = 8;
			this.C_AutoLogin.TabStop = false;
			this.C_AutoLogin.Underlined = false;
			this.C_AutoLogin.UseVisualStyleBackColor = false;
			this.C_AutoLogin.CheckedChanged += new System.EventHandler(this.C_AutoLogin_CheckedChanged);
			// 
			// LoginUserPanel
			// 
			this.LoginUserPanel.Controls.Add(this.R_StorePasswordText);
			this.LoginUserPanel.Controls.Add(this.R_AutoLoginText);
			this.LoginUserPanel.Controls.Add(this.LoginPanel);
			this.LoginUserPanel.Controls.Add(this.R_AutoLogin);
			this.LoginUserPanel.Controls.Add(this.R_StorePassword);
			this.LoginUserPanel.Location = new System.Drawing.Point(319, 48);
			this.LoginUserPanel.Name = "LoginUserPanel";
			this.LoginUserPanel.Size = new System.Drawing.Size(165, 103);
			this.LoginUserPanel.TabIndex = 15;
			this.LoginUserPanel.Visible = false;
			// 
			// R_StorePasswordText
			// 
			this.R_StorePasswordText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.R_StorePasswordText.DisableFade = true;
			this.R_StorePasswordText.Enabled = false;
			this.R_StorePasswordText.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.R_StorePasswordText.Highlight = false;
			this.R_StorePasswordText.Location = new System.Drawing.Point(149, 132);
			this.R_StorePasswordText.Name = "R_StorePasswordText";
			this.R_StorePasswordText.Size = new System.Drawing.Size(140, 16);
			this.R_StorePasswordText.TabIndex = 3;
			this.R_StorePasswordText.TabStop = false;
			this.R_StorePasswordText.Tag2 = null;
			this.R_StorePasswordText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.R_StorePasswordText.TextColour = System.Drawing.Color.Gainsboro;
			this.R_StorePasswordText.TextColour2 = null;
			this.R_StorePasswordText.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.R_StorePasswordText.TextValue = "Save Password";
			// 
			// R_AutoLoginText
			// 
			this.R_AutoLoginText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.R_AutoLoginText.DisableFade = true;
			this.R_AutoLoginText.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.R_AutoLoginText.Highlight = false;
			this.R_AutoLoginText.Location = new System.Drawing.Point(148, 108);
			this.R_AutoLoginText.Name = "R_AutoLoginText";
			this.R_AutoLoginText.Size = new System.Drawing.Size(140, 16);
			this.R_AutoLoginText.TabIndex = 1;
			this.R_AutoLoginText.TabStop = false;
			this.R_AutoLoginText.Tag2 = null;
			this.R_AutoLoginText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.R_AutoLoginText.TextColour = System.Drawing.Color.Gainsboro;
			this.R_AutoLoginText.TextColour2 = null;
			this.R_AutoLoginText.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.R_AutoLoginText.TextValue = "Login Automatically";
			// 
			// R_AutoLogin
			// 
			this.R_AutoLogin.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
			this.R_AutoLogin.BrightnessBias = 0;
			this.R_AutoLogin.ButtonFont = null;
			this.R_AutoLogin.ButtonText = null;
			this.R_AutoLogin.Checked = false;
			this.R_AutoLogin.CheckText = this.R_AutoLoginText;
			this.R_AutoLogin.Cursor = System.Windows.Forms.Cursors.Hand;
			this.R_AutoLogin.DisableFade = true;
			this.R_AutoLogin.FlatAppearance.BorderSize = 0;
			this.R_AutoLogin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.R_AutoLogin.ForeColor = System.Drawing.Color.Gainsboro;
			this.R_AutoLogin.Location = new System.Drawing.Point(131, 107);
			this.R_AutoLogin.Name = "R_AutoLogin";
			this.R_AutoLogin.Size = new System.Drawing.Size(18, 17);
			this.R_AutoLogin.TabIndex = 0;
			this.R_AutoLogin.TabStop = false;
			this.R_AutoLogin.Underlined = false;
			this.R_AutoLogin.UseVisualStyleBackColor = false;
			this.R_AutoLogin.CheckedChanged += new System.EventHandler(this.R_AutoLogin_CheckedChanged);
			// 
			// R_StorePassword
			// 
			this.R_StorePassword.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
			this.R_StorePassword.BrightnessBias = 0;
			this.R_StorePassword.ButtonFont = null;
			this.R_StorePassword.ButtonText = null;
			this.R_StorePassword.Checked = false;
			this.R_StorePassword.CheckText = this.R_StorePasswordText;
			this.R_StorePassword.Cursor = System.Windows.Forms.Cursors.Hand;
			this.R_StorePassword.DisableFade = true;
			this.R_StorePassword.Enabled = false;
			this.R_StorePassword.FlatAppearance.BorderSize = 0;
			this.R_StorePassword.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.R_StorePassword.ForeColor = System.Drawing.Color.Gainsboro;
			this.R_StorePassword.Location = new System.Drawing.Point(131, 131);
			this.R_StorePassword.Name = "R_StorePassword";
			this.R_StorePassword.Size = new System.Drawing.Size(18, 17);
			this.R_StorePassword.TabIndex = 2;
			this.R_StorePassword.TabStop = false;
			this.R_StorePassword.Underlined = false;
			this.R_StorePassword.UseVisualStyleBackColor = false;
			// 
			// HeaderPanel
			// 
			this.HeaderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(240)))));
			this.HeaderPanel.Controls.Add(this.HeaderPicture);
			this.HeaderPanel.Controls.Add(this.UserLoginText);
			this.HeaderPanel.Location = new System.Drawing.Point(0, 0);
			this.HeaderPanel.Name = "HeaderPanel";
			this.HeaderPanel.Size = new System.Drawing.Size(380, 40);
			this.HeaderPanel.TabIndex = 42;
			// 
			// HeaderPicture
			// 
			this.HeaderPicture.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.HeaderPicture.Location = new System.Drawing.Point(345, 5);
			this.HeaderPicture.Name = "HeaderPicture";
			this.HeaderPicture.Size = new System.Drawing.Size(26, 30);
			this.HeaderPicture.TabIndex = 19;
			this.HeaderPicture.TabStop = false;
			// 
			// UserLoginText
			// 
			this.UserLoginText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(240)))));
			this.UserLoginText.DisableFade = true;
			this.UserLoginText.Highlight = false;
			this.UserLoginText.Location = new System.Drawing.Point(3, 7);
			this.UserLoginText.Name = "UserLoginText";
			this.UserLoginText.Size = new System.Drawing.Size(257, 30);
			this.UserLoginText.TabIndex = 18;
			this.UserLoginText.TabStop = false;
			this.UserLoginText.Tag2 = null;
			this.UserLoginText.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.UserLoginText.TextColour = System.Drawing.Color.FromArgb(((int)(((byte)(20)))), ((int)(((byte)(20)))), ((int)(((byte)(20)))));
			this.UserLoginText.TextColour2 = null;
			this.UserLoginText.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.UserLoginText.TextValue = "User Login";
			// 
			// HeaderLineBlack
			// 
			this.HeaderLineBlack.BackColor = System.Drawing.Color.Black;
			this.HeaderLineBlack.Location = new System.Drawing.Point(0, 41);
			this.HeaderLineBlack.Name = "HeaderLineBlack";
			this.HeaderLineBlack.Size = new System.Drawing.Size(380, 1);
			this.HeaderLineBlack.TabIndex = 43;
			// 
			// HeaderLineWhite
			// 
			this.HeaderLineWhite.BackColor = System.Drawing.Color.White;
			this.HeaderLineWhite.Location = new System.Drawing.Point(0, 40);
			this.HeaderLineWhite.Name = "HeaderLineWhite";
			this.HeaderLineWhite.Size = new System.Drawing.Size(380, 1);
			this.HeaderLineWhite.TabIndex = 44;
			// 
			// ControlsLineGrey
			// 
			this.ControlsLineGrey.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(120)))), ((int)(((byte)(120)))), ((int)(((byte)(120)))));
			this.ControlsLineGrey.Location = new System.Drawing.Point(0, 253);
			this.ControlsLineGrey.Name = "ControlsLineGrey";
			this.ControlsLineGrey.Size = new System.Drawing.Size(380, 1);
			this.ControlsLineGrey.TabIndex = 46;
			// 
			// ControlsLineBlack
			// 
			this.ControlsLineBlack.BackColor = System.Drawing.Color.Black;
			this.ControlsLineBlack.Location = new System.Drawing.Point(0, 252);
			this.ControlsLineBlack.Name = "ControlsLineBlack";
			this.ControlsLineBlack.Size = new System.Drawing.Size(380, 1);
			this.ControlsLineBlack.TabIndex = 45;
			// 
			// LoginButton
			// 
			this.LoginButton.BrightnessBias = 0;
			this.LoginButton.ButtonFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.LoginButton.ButtonText = "Login to an account";
			this.LoginButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.LoginButton.DisableFade = true;
			this.LoginButton.FlatAppearance.BorderSize = 0;
			this.LoginButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.LoginButton.Location = new System.Drawing.Point(100, 142);
			this.LoginButton.Name = "LoginButton";
			this.LoginButton.Size = new System.Drawing.Size(180, 40);
			this.LoginButton.TabIndex = 1;
			this.LoginButton.Underlined = false;
			this.LoginButton.Click += new System.EventHandler(this.LoginButton_Click);
			// 
			// CreateLoginButton
			// 
			this.CreateLoginButton.BrightnessBias = 0;
			this.CreateLoginButton.ButtonFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CreateLoginButton.ButtonText = "Create a new account";
			this.CreateLoginButton.Cursor = System.Windows.Forms.Cursors.Hand;
			this.CreateLoginButton.DisableFade = true;
			this.CreateLoginButton.FlatAppearance.BorderSize = 0;
			this.CreateLoginButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.CreateLoginButton.Location = new System.Drawing.Point(100, 101);
			this.CreateLoginButton.Name = "CreateLoginButton";
			this.CreateLoginButton.Size = new System.Drawing.Size(180, 40);
			this.CreateLoginButton.TabIndex = 0;
			this.CreateLoginButton.Underlined = false;
			this.CreateLoginButton.Click += new System.EventHandler(this.CreateLoginButton_Click);
			// 
			// CreateAccount
			// 
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.ClientSize = new System.Drawing.Size(378, 307);
			this.Controls.Add(this.LoginUserPanel);
			this.Controls.Add(this.CreateUserPanel);
			this.Controls.Add(this.ControlsLineGrey);
			this.Controls.Add(this.ControlsLineBlack);
			this.Controls.Add(this.HeaderLineWhite);
			this.Controls.Add(this.HeaderLineBlack);
			this.Controls.Add(this.HeaderPanel);
			this.Controls.Add(this.LoginButton);
			this.Controls.Add(this.CreateLoginButton);
			this.Controls.Add(this.ControlsPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CreateAccount";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "User Login";
			this.Load += new System.EventHandler(this.CreateAccount_Load);
			this.Shown += new System.EventHandler(this.CreateAccount_Shown);
			this.LoginPanel.ResumeLayout(false);
			this.LoginPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.WorkingBar)).EndInit();
			this.ControlsPanel.ResumeLayout(false);
			this.CreateUserPanel.ResumeLayout(false);
			this.CreateUserPanel.PerformLayout();
			this.LoginUserPanel.ResumeLayout(false);
			this.HeaderPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.HeaderPicture)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void C_Password_TextChanged(object sender, EventArgs e) {
			bool hasSmallLetters = false;
			bool hasDigits = false;
			bool hasCapitals = false;
			bool hasLength = false;
			bool hasSpaces = false;

			// Reset before any early return, so an invalid entry leaves the flag false.
			validPassword = false;

			// The length is counted in chars, so six characters of any kind meet the length point.
			if(C_Password.Text.Length >= 6) hasLength = true;
			for(int i = 0; i < C_Password.Text.Length; i++) {
				if(Char.IsDigit(C_Password.Text[i])) hasDigits = true;
				if(Char.IsLetter(C_Password.Text[i])) {
					if(Char.IsUpper(C_Password.Text[i])) hasCapitals = true;
					if(Char.IsLower(C_Password.Text[i])) hasSmallLetters = true;
				}
				// Any character that is neither letter nor digit, not only a space, makes the
				// password invalid.
				if(!Char.IsLetterOrDigit(C_Password.Text[i])) hasSpaces = true;
			}

			// The text "null" in any letter case is rejected in the same way as a character that
			// is neither letter nor digit.
			if(C_Password.Text.ToLower().IndexOf("null") != -1) hasSpaces = true;
			if(hasSpaces) {
				C_PasswordStrength.TextValue = ResourceLanguage.Translate("Invalid");
				C_PasswordStrength.TextColour = Color.Red;
				return;
			}

			// The rating counts one point each for lower case, digit, upper case and a length of 6
			// or more. For example, "abc12" scores 2 ("OK"), and "Abc123" scores 4 ("Strong").
			// Empty text scores 0 and clears the label.
			validPassword = true;
			int rating = 0;
			if(hasSmallLetters) rating++;
			if(hasDigits) rating++;
			if(hasCapitals) rating++;
			if(hasLength) rating++;

			switch(rating) {
				case 0: C_PasswordStrength.TextValue = ""; break;
				case 1: C_PasswordStrength.TextValue = ResourceLanguage.Translate("Weak");
						C_PasswordStrength.TextColour = Color.Red; break;
				case 2: C_PasswordStrength.TextValue = ResourceLanguage.Translate("OK");
						C_PasswordStrength.TextColour = Color.Orange; break;
				case 3: C_PasswordStrength.TextValue = ResourceLanguage.Translate("Good");
						C_PasswordStrength.TextColour = Color.PowderBlue; break;
				case 4: C_PasswordStrength.TextValue = ResourceLanguage.Translate("Strong");
						C_PasswordStrength.TextColour = Color.PaleGreen; break;

			}
		}

		/// <summary>
		/// The constructor disables R_AutoLogin, so this runs only when Checked is changed in code,
		/// such as in the constructor itself.
		/// </summary>
		private void R_AutoLogin_CheckedChanged(object sender, EventArgs e) {
			// Saving the password is only offered when auto-login is checked.
			R_StorePassword.Enabled = R_AutoLogin.Checked;
			R_StorePasswordText.Enabled = R_AutoLogin.Checked;
		}

		/// <summary>
		/// Mirrors the login-panel rule for the create panel's save-password box.
		/// </summary>
		private void C_AutoLogin_CheckedChanged(object sender, EventArgs e) {
			C_SavePassword.Enabled = C_AutoLogin.Checked;
			C_SavePasswordText.Enabled = C_AutoLogin.Checked;
		}

		/// <summary>
		/// Closing directly skips ProcessOKLogic, so every result property keeps its default.
		/// </summary>
		private void Cancel_Click(object sender, EventArgs e) {
			canceled = true;
			Close();
		}

		private void OK_Click(object sender, EventArgs e) {
			// The dialog is re-entered while the server calls run, because the wait loops below
			// call Application.DoEvents, so Enter or a click can reach this handler again. The
			// running timer marks an attempt in progress, and the form is disabled for its length.
			if(animateTimer.Enabled) return;
			Enabled = false;
			//Lowercase the email addresses
			C_Email.Text = C_Email.Text.ToLower(); R_Email.Text = R_Email.Text.ToLower();
			animateTimer.Start();
			try {
				ProcessOKLogic();
			} finally {
				// Also when a server call's error is rethrown, so that a later OK is not refused.
				lock(this) {
					animateTimer.Stop();
					Enabled = true;
					Focus();
				}
			}
			// Refresh repaints the bar with its plain back colour. This erases the last animation
			// frame, which was drawn straight to the window outside Paint.
			WorkingBar.Refresh();
		}

		/// <summary>
		/// Validates, runs the server calls, and on success sets the result fields and closes the
		/// form. Any failure shows a message and returns with the form still open.
		/// </summary>
		private void ProcessOKLogic() {
			OK.Enabled = false;
			Cancel.Enabled = false;

			try {
				bool modem = false;

				//validate and analyse
				if(!kioskMode) {
					// The checks run in a fixed order and only the first failure is reported. For
					// example, mismatched passwords hide a missing name.
					if(creatingUser && C_Password.Text != C_ConfirmPassword.Text) {
						MessageBox.Show(ResourceLanguage.Translate("Passwords do not match"), ResourceLanguage.Translate("Warning"),
							MessageBoxButtons.OK, MessageBoxIcon.Warning); return;
					}
					if(creatingUser && C_UserName.Text.Length < 1) {
						MessageBox.Show(ResourceLanguage.Translate("Name is not valid or contains invalid characters"), ResourceLanguage.Translate("Warning"),
							MessageBoxButtons.OK, MessageBoxIcon.Warning); return;
					}
					if(creatingUser && C_Email.Text.Length < 1) {
						MessageBox.Show(ResourceLanguage.Translate("Email address contains invalid characters"), ResourceLanguage.Translate("Warning"),
							MessageBoxButtons.OK, MessageBoxIcon.Warning); return;
					}
					if(creatingUser && !validPassword) {
						MessageBox.Show(ResourceLanguage.Translate("Passwords is not valid"), ResourceLanguage.Translate("Warning"),
							MessageBoxButtons.OK, MessageBoxIcon.Warning); return;
					}
				}

				//Check the user connection
				if(!Connection.QueryUserConnection(ref modem)) return;

				//Create new account or login?
				if(creatingUser && !kioskMode) {
					string email = C_Email.Text;
					bool emailValid = false;

					Exception error = null;
					// Each server call runs on a fresh thread and writes its results into captured
					// locals. Any exception is kept in error and rethrown, wrapped, on the UI
					// thread after the join.
					Thread checkThread = new Thread(() => {
						try {
							emailValid = ImgDBConnection.ValidateEmail(email);
						} catch(Exception e2) {
							error = e2;
						}
					});

					checkThread.Start();
					while(!checkThread.Join(25)) Application.DoEvents();
					// The wrapped exception leaves OK_Click after both finally blocks have
					// re-enabled the controls.
					if(error != null) throw new Exception("Inner exception", error);

					if(!emailValid) {
						// Translated strings may hold a literal backslash-n, which is turned into
						// a real line break here.
						MessageBox.Show(ResourceLanguage.Translate("The specified email address does not appear to be valid.").Replace(@"\n","\n"),
							ResourceLanguage.Translate("Warning"), MessageBoxButtons.OK); return;
					}

					connection = new ImgDBConnection(null, null, null);

					bool createdUser = false;
					// The text box values are copied on the UI thread before the worker starts, so
					// the worker never touches the controls.
					string pass = C_Password.Text;
					string user = C_UserName.Text;
					string error2 = null;
					Thread createThread = new Thread(() => {
						try {
							// uid and salt are written on the worker thread. They are read only
							// after Join returns, which makes the writes visible to this thread.
							createdUser = connection.CreateNewUser(email, pass, user, out error2, out uid, out salt);
						} catch(Exception e2) {
							error = e2;
						}
					});

					createThread.Start();
					while(!createThread.Join(25)) Application.DoEvents();
					if(error != null) throw new Exception("Inner exception", error);

					if(!createdUser) {
						connection.Dispose(); connection = null;
						// A message returned by the server is preferred; the generic text is only
						// a fallback.
						if(error2 == null) error2 = ResourceLanguage.Translate("The email address or password is invalid");
						MessageBox.Show(error2, ResourceLanguage.Translate("Error"),
							MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return;
					}

					// The result fields are set only after the server accepted the new user.
					name = C_UserName.Text;
					password = C_Password.Text;
					this.email = C_Email.Text;
					storeAll = C_AutoLogin.Checked;
					// The create path reads R_StorePassword, and the constructor leaves it
					// unchecked and disabled, so storePassword stays false here.
					storePassword = R_StorePassword.Checked && storeAll;
				} else {
					// This branch also runs in kiosk mode, even when creatingUser is set.
					storeAll = R_AutoLogin.Checked;
					storePassword = R_StorePassword.Checked && storeAll;
					connection = new ImgDBConnection(null, null, null);

					// These are stored before the server confirms the login. After a failed
					// attempt they stay set, but canceled stays true.
					this.email = R_Email.Text;
					password = R_Password.Text;
					string error2 = null;

					bool recoveredUser = false;
					string email = R_Email.Text;
					string pass = R_Password.Text;

					Exception error = null;

					Thread recoverThread = new Thread(() => {
						try {
							// The steps run in order. The salt lookup must succeed before the
							// ident is fetched, and a failed ValidatePrivateUser clears name so
							// the attempt counts as failed. kioskMode is passed as 1 and a normal
							// login as 0.
							salt = connection.RecoverUserSalt(email, out error2);
							// The salt lookup counts as successful when it leaves error2 null.
							// Otherwise name keeps its previous value, normally null, and the
							// attempt fails.
							if(error2 == null) name = connection.RecoverUserIdent(email, pass, kioskMode ? 1 : 0, out error2);
							if(name != null) {
								recoveredUser = true;
								if(!connection.ValidatePrivateUser(email, ImgPersistance.Instance.UserUnqiueHash, out error2)) {
									name = null; recoveredUser = false;
								}
							}
						} catch(Exception e2) {
							error = e2;
						}
					});

					recoverThread.Start();
					while(!recoverThread.Join(25)) Application.DoEvents();
					if(error != null) throw new Exception("Inner exception", error);

					// recoveredUser is true only when an ident was found and ValidatePrivateUser
					// accepted it.
					if(recoveredUser) {
						if(name == null) {
							ThreadStart recoverName = delegate {
								try {
									name = connection.RecoverUserName(email, pass, out error2);
								} catch(Exception e2) {
									error = e2;
								}
							};

							recoverThread = new Thread(recoverName);
							recoverThread.Start();
							while(!recoverThread.Join(25)) Application.DoEvents();
							if(error != null) throw new Exception("Inner exception", error);
						}

						if(name == null) {
							connection.Dispose(); connection = null;
							if(error2 == null) error2 = ResourceLanguage.Translate("The email address or password is invalid");
							MessageBox.Show(error2, ResourceLanguage.Translate("Error"),
								MessageBoxButtons.OK, MessageBoxIcon.Warning); return;
						}

						// Cleared so a message left by an earlier step is not shown if this step
						// fails without setting one.
						error2 = null;
						// The ID is fetched only when the connection does not already hold one
						// after the earlier calls. Its result replaces recoveredUser as the
						// success flag.
						if(connection.UserID == null) {
							ThreadStart recoverID = delegate {
								try {
									recoveredUser = connection.RecoverUserID(email, pass, out error2);
								} catch(Exception e2) {
									error = e2;
								}
							};

							recoverThread = new Thread(recoverID);
							recoverThread.Start();
							while(!recoverThread.Join(25)) Application.DoEvents();
							if(error != null) throw new Exception("Inner exception", error);

							if(!recoveredUser) {
								// Every failure path disposes the connection and leaves it null,
								// so DBConnection is null unless the login succeeded.
								connection.Dispose(); connection = null;
								if(error2 == null) error2 = ResourceLanguage.Translate("The email address or password is invalid");
								MessageBox.Show(error2, ResourceLanguage.Translate("Error"),
									MessageBoxButtons.OK, MessageBoxIcon.Warning); return;
							}
						}

						// uid is copied from the connection, so both paths end with a user ID set.
						uid = connection.UserID;

						error2 = null;
						ThreadStart recoverSubscription = delegate {
							try {
								// userSubscription is written on the worker thread and is only
								// read after the join.
								userSubscription = connection.RecoverUserSubscription(email, out error2);
							} catch(Exception e2) {
								error = e2;
							}
						};

						recoverThread = new Thread(recoverSubscription);
						recoverThread.Start();
						while(!recoverThread.Join(25)) Application.DoEvents();
						if(error != null) throw new Exception("Inner exception", error);
					} else {
						connection.Dispose(); connection = null;
						if(error2 == null) error2 = ResourceLanguage.Translate("The email address or password is invalid");
						MessageBox.Show(error2, ResourceLanguage.Translate("Error"),
							MessageBoxButtons.OK, MessageBoxIcon.Warning); return;
					}
				}

				// canceled starts true, and this is the only place it becomes false. Closing with
				// the title bar button therefore reads as a cancel.
				canceled = false;
				// OK_Click disabled the form, and Mono ignores Close on a disabled form.
				Enabled = true;
				Close();
			} finally {
				// This runs on every exit, including the validation returns and rethrown worker
				// errors.
				OK.Enabled = true;
				Cancel.Enabled = true;
			}
		}

		/// <summary>
		/// Stopping under the lock means no tick can be drawing on the bar while the form closes.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e) {
			lock(this) {
				animateTimer.Stop();
			}
			base.OnClosing(e);
		}

		/// <summary>
		/// updateBarIterator is the horizontal offset of the gradient in pixels, from 0 to the bar
		/// width. updateBarColourSwap flips at the end of each sweep.
		/// </summary>
		private int updateBarIterator;
		private bool updateBarColourSwap;
		private void AnimateWorkingBar(object o, EventArgs e) {
			// The same lock is taken where the timer is stopped, so a frame is never drawn in the
			// middle of a stop.
			lock(this) {
				// Each frame is composed in an off-screen bitmap and copied to the bar's window in
				// one DrawImage, so the layers do not flicker.
				Graphics g = Graphics.FromHwnd(WorkingBar.Handle);

				Bitmap bitMap = new Bitmap(WorkingBar.Width, WorkingBar.Height);
				Graphics offScreen = Graphics.FromImage(bitMap);

				Rectangle ClientDiagonal = WorkingBar.ClientRectangle;
				// The gradient is shifted right by the iterator. The part pushed past the right
				// edge is clipped by the bitmap, and the part that wraps is drawn from x = 0
				// below.
				ClientDiagonal.X += updateBarIterator;

				Color c0 = WorkingBar.BackColor;
				Color c1 = Color.Silver;
				if(updateBarColourSwap) {
					Color colour = c0;
					c0 = c1; c1 = colour;
				}

				//Moving gradient
				Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(ClientDiagonal, c0, c1,
					System.Drawing.Drawing2D.LinearGradientMode.Horizontal);

				// The main band covers from the offset to the right edge. With a 360 px bar and an
				// offset of 100, X is 100 and the width is 360 - 99 = 261.
				ClientDiagonal.Width -= updateBarIterator - 1;
				if(ClientDiagonal.Width > 0) offScreen.FillRectangle(brush, ClientDiagonal);
				brush.Dispose();

				//Wrapped part of the gradient
				ClientDiagonal.Width = WorkingBar.ClientSize.Width + 1;
				// The wrapped brush starts one full width to the left, so its colours line up with
				// the main band. With a 360 px bar and an iterator of 100, the brush spans -260 to
				// 101, and only 0 to 100 is filled.
				ClientDiagonal.X -= WorkingBar.ClientSize.Width;
				brush = new System.Drawing.Drawing2D.LinearGradientBrush(ClientDiagonal, c1, c0,
					System.Drawing.Drawing2D.LinearGradientMode.Horizontal);

				ClientDiagonal.Width = (updateBarIterator) + 1;
				ClientDiagonal.X = 0;
				if(ClientDiagonal.Width > 0) offScreen.FillRectangle(brush, ClientDiagonal);
				brush.Dispose();

				//Top + Bottom edge fade
				ClientDiagonal = new Rectangle(0, 0, WorkingBar.ClientSize.Width, WorkingBar.ClientSize.Height / 2);
				brush = new System.Drawing.Drawing2D.LinearGradientBrush(ClientDiagonal, WorkingBar.BackColor,
					Color.FromArgb(0, WorkingBar.BackColor), System.Drawing.Drawing2D.LinearGradientMode.Vertical);
				offScreen.FillRectangle(brush, ClientDiagonal);
				brush.Dispose();

				ClientDiagonal = new Rectangle(0, WorkingBar.ClientSize.Height / 2, WorkingBar.ClientSize.Width, WorkingBar.ClientSize.Height / 2);
				brush = new System.Drawing.Drawing2D.LinearGradientBrush(ClientDiagonal, Color.FromArgb(0, WorkingBar.BackColor),
					WorkingBar.BackColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
				offScreen.FillRectangle(brush, ClientDiagonal);
				brush.Dispose();

				//Left + Right edge fade
				brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, WorkingBar.ClientSize.Width / 4, WorkingBar.ClientSize.Height), WorkingBar.BackColor,
					Color.FromArgb(0, WorkingBar.BackColor), System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
				offScreen.FillRectangle(brush, new Rectangle(0, 0, WorkingBar.ClientSize.Width / 4 - 2, WorkingBar.ClientSize.Height));
				brush.Dispose();

				brush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(WorkingBar.ClientSize.Width * 3 / 4, 0, WorkingBar.ClientSize.Width / 4, WorkingBar.ClientSize.Height), Color.FromArgb(0, WorkingBar.BackColor),
					WorkingBar.BackColor, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
				offScreen.FillRectangle(brush, new Rectangle(WorkingBar.ClientSize.Width * 3 / 4 + 1, 0, WorkingBar.ClientSize.Width / 4 - 1, WorkingBar.ClientSize.Height));
				brush.Dispose(); offScreen.Dispose();

				//Finialise
				g.DrawImage(bitMap, 0, 0); g.Dispose();
				bitMap.Dispose();

				// The bar moves 5 px per tick. On a 360 px bar that is 72 ticks per sweep, after
				// which the two colours swap so the next sweep runs the other way round.
				updateBarIterator += 5;
				if(updateBarIterator > WorkingBar.ClientSize.Width) {
					updateBarIterator = 0; updateBarColourSwap = !updateBarColourSwap;
				}
			}
		}

		/// <summary>
		/// Swaps the login panel for the create panel at the same position and size, and marks the
		/// form as creating a user.
		/// </summary>
		private void CreateLoginButton_Click(object sender, EventArgs e) {
			UserLoginText.TextValue = ResourceLanguage.Translate("Create Account");
			CreateLoginButton.Visible = false;
			LoginButton.Visible = false;
			LoginUserPanel.Visible = false; 
			CreateUserPanel.Visible = true; CreateUserPanel.Location = new Point(12, 48); CreateUserPanel.Size = new Size(350, 199);
			creatingUser = true;
			OK.Enabled = true;
		}

		public void CreateNewAccount() {
			// The handler does not read its arguments, so null is passed.
			CreateLoginButton_Click(this, null);
		}

		/// <summary>
		/// Shows the login panel in the place the constructor already uses. creatingUser and
		/// CreateUserPanel are left as they are.
		/// </summary>
		private void LoginButton_Click(object sender, EventArgs e) {
			UserLoginText.TextValue = ResourceLanguage.Translate("User Login");
			CreateLoginButton.Visible = false;
			LoginButton.Visible = false;
			LoginUserPanel.Visible = true; LoginUserPanel.Location = new Point(12, 48); LoginUserPanel.Size = new Size(350, 199);
			OK.Enabled = true;
		}

		private void PrivacyLink_Click(object sender, EventArgs e) {
			// Process.Start throws Win32Exception when nothing on the machine can open the
			// address.
			try { Process.Start(ImgPersistance.Instance.Server + "privacy.php"); } catch(System.ComponentModel.Win32Exception) { MessageBox.Show(ResourceLanguage.Translate("Failed to initalise WebBrowser"), ResourceLanguage.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error); }
		}

		/// <summary>
		/// The constructor hid CreateLoginButton; it is shown again here. HeaderPicture is also
		/// made visible at load.
		/// </summary>
		private void CreateAccount_Load(object sender, EventArgs e) {
			HeaderPicture.Visible = true;
			// The constructor hides this button and Load shows it again. In kiosk mode it stays
			// disabled.
			CreateLoginButton.Visible = true;
		}

		private void CreateAccount_Shown(object sender, EventArgs e) {
			// The login email box gets focus, even when the create panel was chosen before the
			// form was shown.
			R_Email.Focus();
		}

		/// <summary>
		/// A CheckBox that accepts a transparent BackColor, which a plain CheckBox rejects unless
		/// this style is set.
		/// </summary>
		private class TransCheckBox : CheckBox {
			public TransCheckBox() {
				SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			}
		}
	}
}
