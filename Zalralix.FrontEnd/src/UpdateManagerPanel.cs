/*
 * Shows the application's own update status and a list of module updates, and drives both kinds of
 * update. InitaliseUpdater must run first: it stores the portal and sets the static instance,
 * which the static deployment and package handlers read to reach the panel, always through Invoke
 * onto its thread. The app update starts in UpdateButton_Click, whose button then acts as Cancel
 * until the completion handler resets it. Module updates start in UpdateModules_Click, which maps
 * the selected rows back to products. pack_ProgressUpdated then turns the list into a progress
 * view and rebuilds the update list once no package is left unfinished. The static
 * updateInProgress flag is shared with FrontEndClosing, which vetoes closing while it is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Colour = System.Drawing.Color;

using Zalralix.UI;
using Zalralix.Data;
using Zalralix.Platform;
using Zalralix.Languages;

namespace Zalralix.FrontEnd
{
    /// <summary>
    /// Lists every owned, non-hardware product whose metadata version differs from its installed
    /// version, and runs both the app update and module updates for the user.
    /// </summary>
    class UpdateManagerPanel : UserControl
    {
        private System.ComponentModel.IContainer components;
        private ListBox ModuleList;
        private SkinnedButton UpdateButton;
        private SkinnedButton UpdateModules;
        private FancyLabel headingLabel;
        private FancyLabel VersionString;
        private FancyLabel UpdateAvailable;
        private FancyLabel ModuleUpdateNotice;
        private FancyLabel ModulesUpdate;

        /// <summary>
        /// Read once when the type is initialised. The deployment events are hooked, and cancel is
        /// called, on this captured object.
        /// </summary>
        static IApplicationDeployment deploy = ZalralixPlatformManager.Installer;
        /// <summary>
        /// Set by InitaliseUpdater and cleared by Shutdown. When several panels exist, the last one
        /// initialised receives all handler updates.
        /// </summary>
        private static UpdateManagerPanel instance;
        private Frontend2 portal;
        private static bool modem = false;
        /// <summary>
        /// Static, so one flag covers every panel. It is set when an app update starts and cleared
        /// on cancel or completion.
        /// </summary>
        private static bool updateInProgress = false;
        /// <summary>
        /// While true, both deployment handlers return at once and leave updateInProgress as it is.
        /// </summary>
        private static bool frontEndClosing = false;
        /// <summary>
        /// True while UpdateButton acts as a Cancel button, so the next click cancels instead of
        /// starting an update.
        /// </summary>
        private bool updating = false;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) { components.Dispose(); }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ModuleList = new System.Windows.Forms.ListBox();
            this.UpdateAvailable = new Zalralix.UI.FancyLabel();
            this.ModuleUpdateNotice = new Zalralix.UI.FancyLabel();
            this.VersionString = new Zalralix.UI.FancyLabel();
            this.ModulesUpdate = new Zalralix.UI.FancyLabel();
            this.headingLabel = new Zalralix.UI.FancyLabel();
            this.UpdateModules = new Zalralix.UI.SkinnedButton();
            this.UpdateButton = new Zalralix.UI.SkinnedButton();
            Zalralix.UI.PictureElement divider = new Zalralix.UI.PictureElement();
            this.SuspendLayout();
            // 
            // ModuleList
            // 
            this.ModuleList.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.ModuleList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ModuleList.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ModuleList.ForeColor = System.Drawing.Color.Gainsboro;
            this.ModuleList.FormattingEnabled = true;
            this.ModuleList.ItemHeight = 15;
            this.ModuleList.Location = new System.Drawing.Point(30, 133);
            this.ModuleList.Name = "ModuleList";
            this.ModuleList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.ModuleList.Size = new System.Drawing.Size(498, 122);
            this.ModuleList.TabIndex = 1;
            this.ModuleList.Tag = "498, 114";
            // 
            // UpdateAvailable
            // 
            this.UpdateAvailable.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.UpdateAvailable.DisableFade = false;
            this.UpdateAvailable.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UpdateAvailable.ForeColor = System.Drawing.Color.Gainsboro;
            this.UpdateAvailable.Location = new System.Drawing.Point(23, 80);
            this.UpdateAvailable.Name = "UpdateAvailable";
            this.UpdateAvailable.Size = new System.Drawing.Size(350, 17);
            this.UpdateAvailable.TabIndex = 3;
            this.UpdateAvailable.Tag = "350, 17";
            this.UpdateAvailable.Text = "UpdateAvaliable";
            // 
            // ModuleUpdateNotice
            // 
            this.ModuleUpdateNotice.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.ModuleUpdateNotice.DisableFade = false;
            this.ModuleUpdateNotice.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ModuleUpdateNotice.ForeColor = System.Drawing.Color.DarkGray;
            this.ModuleUpdateNotice.Location = new System.Drawing.Point(25, 267);
            this.ModuleUpdateNotice.Name = "ModuleUpdateNotice";
            this.ModuleUpdateNotice.Size = new System.Drawing.Size(405, 33);
            this.ModuleUpdateNotice.TabIndex = 5;
            this.ModuleUpdateNotice.Tag = "165, 17";
            this.ModuleUpdateNotice.Text = "Modules may require new version";
            // 
            // VersionString
            // 
            this.VersionString.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.VersionString.DisableFade = false;
            this.VersionString.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.VersionString.ForeColor = System.Drawing.Color.Gainsboro;
            this.VersionString.Location = new System.Drawing.Point(23, 59);
            this.VersionString.Name = "VersionString";
            this.VersionString.Size = new System.Drawing.Size(350, 17);
            this.VersionString.TabIndex = 2;
            this.VersionString.Tag = "350, 17";
            this.VersionString.Text = "Current Version";
            // 
            // divider
            // 
            divider.BackgroundImage = global::Zalralix.FrontEnd.Frontend2_res.horizontal_split;
            divider.Location = new System.Drawing.Point(13, 100);
            divider.Name = "divider";
            divider.Size = new System.Drawing.Size(515, 2);
            divider.TabIndex = 24;
            divider.Tag = "515, 2";
            // 
            // ModulesUpdate
            // 
            this.ModulesUpdate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.ModulesUpdate.DisableFade = false;
            this.ModulesUpdate.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ModulesUpdate.ForeColor = System.Drawing.Color.Gainsboro;
            this.ModulesUpdate.Location = new System.Drawing.Point(25, 113);
            this.ModulesUpdate.Name = "ModulesUpdate";
            this.ModulesUpdate.Size = new System.Drawing.Size(503, 17);
            this.ModulesUpdate.TabIndex = 4;
            this.ModulesUpdate.Tag = "503, 17";
            this.ModulesUpdate.Text = "ModulesUpdate";
            // 
            // headingLabel
            // 
            this.headingLabel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.headingLabel.DisableFade = false;
            this.headingLabel.Font = new System.Drawing.Font("Verdana", 36F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headingLabel.ForeColor = System.Drawing.Color.Gainsboro;
            this.headingLabel.Location = new System.Drawing.Point(3, 6);
            this.headingLabel.Name = "headingLabel";
            this.headingLabel.Size = new System.Drawing.Size(442, 44);
            this.headingLabel.TabIndex = 23;
            this.headingLabel.Tag = "442, 44";
            this.headingLabel.Text = "Update Manager";
            // 
            // UpdateModules
            // 
            this.UpdateModules.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.UpdateModules.BrightnessBias = 0;
            this.UpdateModules.ButtonFont = new System.Drawing.Font("Verdana", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UpdateModules.ButtonText = "Update";
            this.UpdateModules.Cursor = System.Windows.Forms.Cursors.Hand;
            this.UpdateModules.DisableFade = true;
            this.UpdateModules.Location = new System.Drawing.Point(436, 261);
            this.UpdateModules.Name = "UpdateModules";
            this.UpdateModules.Size = new System.Drawing.Size(96, 30);
            this.UpdateModules.TabIndex = 4;
            this.UpdateModules.Tag = "96, 30";
            // 
            // UpdateButton
            // 
            this.UpdateButton.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.UpdateButton.BrightnessBias = 0;
            this.UpdateButton.ButtonFont = new System.Drawing.Font("Verdana", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.UpdateButton.ButtonText = "Update";
            this.UpdateButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.UpdateButton.DisableFade = true;
            this.UpdateButton.Location = new System.Drawing.Point(436, 67);
            this.UpdateButton.Name = "UpdateButton";
            this.UpdateButton.Size = new System.Drawing.Size(96, 30);
            this.UpdateButton.TabIndex = 3;
            this.UpdateButton.Tag = "96, 30";
            // 
            // UpdateManagerPanel
            // 
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.Controls.Add(this.UpdateAvailable);
            this.Controls.Add(this.ModuleUpdateNotice);
            this.Controls.Add(this.VersionString);
            this.Controls.Add(divider);
            this.Controls.Add(this.ModulesUpdate);
            this.Controls.Add(this.headingLabel);
            this.Controls.Add(this.ModuleList);
            this.Controls.Add(this.UpdateModules);
            this.Controls.Add(this.UpdateButton);
            this.Name = "UpdateManagerPanel";
            this.Size = new System.Drawing.Size(535, 300);
            this.Tag = "535, 300";
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Vetoes closing the front end while an application update is running. The translated text
        /// may hold a literal backslash-n, which is turned into a real line break here.
        /// </summary>
        public static void FrontEndClosing(CancelEventArgs e)
        {
            if (updateInProgress)
            {
                MessageBox.Show(Trans("The application has not finished updating.").Replace(@"\n", "\n"), Trans("Update in progress"), MessageBoxButtons.OK, MessageBoxIcon.Question);
                e.Cancel = true;
            }
        }

        public UpdateManagerPanel()
        {
            // Translate needs the designer texts to exist, so it runs after InitializeComponent.
            InitializeComponent();
            Translate(this);

            // The click handlers are wired here, not in InitializeComponent.
            UpdateButton.Click += new EventHandler(UpdateButton_Click);
            UpdateModules.Click += new EventHandler(UpdateModules_Click);
        }

        /// <summary>
        /// Fills in the app update status and the module list. The module list is built whether or
        /// not an app update was found.
        /// </summary>
        public bool InitaliseUpdater(Frontend2 portal, out string error)
        {
            this.portal = portal;
            // Must be set before any update starts, or the static handlers find no panel and drop
            // their updates.
            instance = this;
            // Initalise returns true only when an update is available. A failed check and "no
            // update" both take the first branch.
            if (!Initalise(out error))
            {
                UpdateButton.Enabled = false;
                UpdateAvailable.Text = Trans("No Update at this time");
            }
            else
            {
                UpdateAvailable.Text = Trans("Update available. Play will restart when update completed.");
                UpdateButton.Enabled = true;
            }
            // Needs network access for a fresh catalogue. Without it, the panel reports all
            // modules as up to date.
            InitaliseModules();

            // Resetting error here discards any reason from Initalise, so this method always
            // returns true with an empty error.
            error = "";
            return error.Equals("");
        }

        /// <summary>
        /// Falls back to the untranslated text when no translation exists.
        /// </summary>
        private static string Trans(string t)
        {
            string s = Zalralix.Languages.ResourceLanguage.Translate(t);
            // A null translation falls back to the original text, for example Trans("Update")
            // gives "Update".
            if (s == null)
                return t;
            return s;
        }

        static void Error(string s, string cap)
        {
            MessageBox.Show(Trans(s), Trans(cap), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        static void Info(string s, string cap)
        {
            MessageBox.Show(Trans(s), Trans(cap), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        void InitaliseModules()
        {
            // Set only on the internet path, so offline it stays false and the else branch runs.
            bool modulesToUpdate = false;
            List<Product> updWithPlayModules = new List<Product>();
            if (Zalralix.Data.Connection.InternetConnectionAvaliable)
            {
                ImgPersistance.Instance.UpdateAllProducts();
                // Account products are refreshed only for password logins. Users logged in without
                // a password keep whatever account data is cached.
                if (!ImgPersistance.UserLoggedInWithoutPassword)
                {
                    ImgPersistance.Instance.UpdateAccountProducts();
                }
                Product[] prods = ImgPersistance.Instance.AllProducts;

                foreach (Product p in prods)
                {
                    // Any difference counts, including an installed version newer than the
                    // metadata.
                    if (!p.MetadataVersion.Equals(p.InstalledVersion))
                    {
                        // The same three conditions (outdated, owned, not hardware) are repeated
                        // in UpdateModules_Click and pack_ProgressUpdated, which rely on matching
                        // this filter.
                        if (p.Owned && !p.ProductIsHardware)
                        {
                            updWithPlayModules.Add(p);
                            modulesToUpdate = true;
                        }
                    }
                }
            }

            if (modulesToUpdate)
            {
                ModulesUpdate.Text = Trans("The following modules have updates avaliable");
                ModuleList.Enabled = true;
                ModuleList.SelectionMode = SelectionMode.MultiSimple;
                UpdateModules.Enabled = true;

                ModuleList.Items.Clear();
                ModuleList.ColumnWidth = (ModuleList.Width / 3) - 18;

                foreach (Product p in updWithPlayModules)
                {
                    string padding = "";
                    // Pads names to 42 characters so that, in the monospaced Courier New font, the
                    // version text lines up. A 10-character name gets 32 spaces, and a name of 42
                    // or more characters gets none.
                    for (int n = p.Name.Length; n < 42; n++)
                    {
                        padding += " ";
                    }
                    ModuleList.Items.Add(p.Name + padding + Trans("Version avaliable:") + " " + p.MetadataVersion.ToString());
                }
                // Every row starts selected, so a plain click on Update installs all listed
                // modules. MultiSimple lets single clicks toggle rows off.
                for (int n = 0; n < ModuleList.Items.Count; n++)
                {
                    ModuleList.SelectedIndices.Add(n);
                }
            }
            else
            {
                ModulesUpdate.Text = Trans("All installed modules are currently up to date");
                // Disabling the list and button stops UpdateModules_Click from running with
                // nothing to install.
                ModuleList.Enabled = false;
                UpdateModules.Enabled = false;
                ModuleList.Items.Clear();
            }
        }

        private bool Initalise(out string error)
        {
            error = "";
            VersionString.Text = "";
            UpdateAvailable.Text = "";
            UpdateButton.Enabled = false;
            ModuleUpdateNotice.Visible = false;

            // The checks run in this order: deployment info first, then any connection, then the
            // modem dial. Each failure shows its message box and returns false before the server
            // is contacted.
            if (Zalralix.Platform.ZalralixPlatformManager.Installer.IsNull)
            {
                error = ResourceLanguage.Translate("Application Deployment information is invalid");
                MessageBox.Show(error);
                return false;
            }

            // Passes only when there is an internet connection or at least a modem.
            if (!Zalralix.Data.Connection.InternetConnectionAvaliable && !Zalralix.Data.Connection.ModemConnectionAvaliable)
            {
                error = ResourceLanguage.Translate("Update internet connection required");
                MessageBox.Show(error);
                return false;
            }

            // With only a modem available, it must be dialled before the update check can reach
            // the server.
            if (!Zalralix.Data.Connection.InternetConnectionAvaliable && Zalralix.Data.Connection.ModemConnectionAvaliable)
            {
                if (!Zalralix.Data.Connection.ConnectModem())
                {
                    error = ResourceLanguage.Translate("Update internet connection required");
                    MessageBox.Show(error);
                    return false;
                }
            }

            // The return value reports whether an update is available, and error carries any
            // reason.
            return Zalralix.Platform.ZalralixPlatformManager.Installer.CheckForUpdatePlay(out error);
        }

        /// <summary>
        /// Recurses over the whole control tree. A null translation leaves the control's text
        /// unchanged.
        /// </summary>
        private void Translate(Control control)
        {

            // Children are translated before the control itself. An exception thrown for this
            // control therefore cannot stop its children from being translated.
            foreach (Control cont in control.Controls)
                Translate(cont);

            try
            {
                // Skipped controls keep their designer text.
                if (control is SkinnedCheckBox)
                {
                    // do nothing, they dont apply
                }
                else if (control is TextElement)
                {
                    string s = Zalralix.Languages.ResourceLanguage.Translate(((TextElement)control).TextValue);
                    if (s != null)
                        ((TextElement)control).TextValue = s;
                }
                else if (control is SkinnedButton)
                {
                    string s = Zalralix.Languages.ResourceLanguage.Translate(((SkinnedButton)control).ButtonText);
                    if (s != null)
                        ((SkinnedButton)control).ButtonText = s;
                }
                else
                {
                    string s = Zalralix.Languages.ResourceLanguage.Translate(control.Text);
                    if (s != null)
                        control.Text = s;
                }
            }
            catch (NotSupportedException)
            {
            }
        }

        /// <summary>
        /// Clearing instance makes the static progress and completion handlers return without
        /// touching a disposed panel.
        /// </summary>
        public void Shutdown()
        {
            instance = null;
        }

        private void UpdateButton_Click(object sender, EventArgs e)
        {
            // Cancel path. DoEvents paints "Canceling Update" first, because the 5 s sleep below
            // blocks the UI thread, and progress Invokes wait with it.
            if (updating)
            {
                VersionString.Text = Trans("Canceling Update");
                UpdateButton.Enabled = false;
                Application.DoEvents();
                updating = false;
                deploy.UpdateAsyncCancel();
                // Cleared at once, so FrontEndClosing stops vetoing even before the completion
                // handler reports the cancel.
                updateInProgress = false;
                System.Threading.Thread.Sleep(5000);
                UpdateButton.Enabled = true;
                UpdateButton.ButtonText = Trans("Update");
                VersionString.Text = Trans("Update Canceled");
                return;
            }
            // The version in the registry is logged before the update starts, so the log shows the
            // version being replaced.
            ZalralixLog.getInstance().writeToLogFile("update", "app", ImgPersistance.Instance.GetVersionFromRegistry(), "");
            // The update starts before the handlers are hooked on deploy.
            ZalralixPlatformManager.Installer.BeginUpdatePlay();    
            updateInProgress = true;
            // The handlers are static: a hook from an earlier start is removed first.
            deploy.UpdateProgressChanged -= deploy_UpdateProgressChanged;
            deploy.UpdateProgressChanged += deploy_UpdateProgressChanged;
            deploy.UpdateCompleted -= deploy_UpdateCompleted;
            deploy.UpdateCompleted += deploy_UpdateCompleted;
            // The button stays disabled until the first progress event enables it as Cancel.
            UpdateButton.Enabled = false;
            UpdateButton.ButtonText = Trans("Cancel");
            updating = true;
            VersionString.Text = Trans("Initalising Update"); 
            UpdateAvailable.Text = "";
        }

        private static void deploy_UpdateCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // When closing, the handler returns before updateInProgress is cleared.
            if (frontEndClosing)
                return;
            // updateInProgress is cleared before the null check, so closing is no longer blocked
            // even when the panel is already gone.
            UpdateManagerPanel panel = instance;
            // Reads the modem state as it stands when the update finishes.
            modem = Zalralix.Data.Connection.ModemConnectionActive;
            updateInProgress = false;
            if (panel == null)
                return;
            // Completion can arrive off the UI thread, so Invoke moves the UI changes onto the
            // panel's thread.
            panel.Invoke(new EventHandler((s, a) =>
            {
                panel.UpdateButton.ButtonText = Trans("Update");
                panel.updating = false;
                // A cancelled or failed update installed nothing, so no restart is asked for.
                if (e.Cancelled || e.Error != null)
                {
                    panel.VersionString.Text = e.Cancelled ? Trans("Update Canceled") : e.Error.Message;
                    panel.UpdateButton.Enabled = true;
                    return;
                }
                panel.VersionString.Text = Trans("Update Complete");
                panel.UpdateAvailable.Text = "";
                // CurrentVersion.ToString(4) logs all four version components, for example
                // 1.2.3.4.
                ZalralixLog.getInstance().writeToLogFile("update", "app", deploy.CurrentVersion.ToString(4), "");
                // Stays disabled after a successful update, so no second update can start before
                // the restart.
                panel.UpdateButton.Enabled = false;
                Info("The application must be restarted", "Information");
            }));
        }

        private static void deploy_UpdateProgressChanged(object sender, DeploymentProgressChangedEventArgs e)
        {
            // Like the completion handler, it does nothing while the front end is closing or after
            // Shutdown.
            if (frontEndClosing)
                return;
            UpdateManagerPanel panel = instance;
            if (panel == null)
                return;
            panel.Invoke(new EventHandler((s, a) =>
            {
                // The first progress makes the button a Cancel button.
                panel.UpdateButton.Enabled = true;
                panel.UpdateButton.ButtonText = Trans("Cancel");
                panel.updating = true;
                panel.VersionString.Text = Trans("Downloading Update");
                // A zero BytesTotal forces 0, so an unknown size shows "0%". Otherwise, for
                // example, 42 becomes 0.42 and prints as 42%.
                int percent = e.BytesTotal == 0 ? 0 : e.ProgressPercentage;
                panel.UpdateAvailable.Text = Trans("Downloaded:") + " " + string.Format("{0:P00}", percent * 0.01f);
            }));
        }

        // if update modules clicked
        private void UpdateModules_Click(object sender, EventArgs e)
        {

            // An empty selection stops here with a warning, before any control is disabled.
            if (ModuleList.SelectedIndices.Count == 0)
            {
                Error("Select at least one", "Error");
                return;
            }

            // Disabling both controls prevents a second click from starting the same modules
            // twice.
            UpdateModules.Enabled = false;
            ModuleList.Enabled = false;
            ModulesUpdate.Text = Trans("Updating modules");


            // Products are read again here. If the catalogue changed after InitaliseModules filled
            // the list, the row mapping below no longer matches.
            Product[] prods = ImgPersistance.Instance.AllProducts;
            int n = 0;
            foreach (Product p in prods)
            {   
                if ( !p.ProductIsHardware && !p.MetadataVersion.Equals(p.InstalledVersion))
                {
                    if (p.Owned)
                    {
                        // The index n counts only products that pass the same filter
                        // InitaliseModules used to fill the list, in AllProducts order, so the nth
                        // selected row maps to this product. Changing either filter or the order
                        // makes selections install the wrong modules.
                        if (ModuleList.GetSelected(n++))
                        {
                            //Make sure we start fresh
                            p.DeleteDownloadDirectory();
                            // The package is read after the download directory is deleted.
                            ModulePackage pack = p.InstallModule;
                            // A null package gets no progress handler, but its product is still
                            // refreshed in the portal.
                            if (pack != null)
                            {
                                // The handler is static and finds the panel through instance. One
                                // handler is added for each selected package.
                                pack.ProgressUpdated += new EventHandler(pack_ProgressUpdated);
                                ZalralixLog.getInstance().writeToLogFile("update", "module", p.Name, "");
                            }
                            // The portal refreshes the product whether or not a package was
                            // returned.
                            portal.RefreshProduct(p);
                        }
                    }
                }
            }
            // The list stays empty until the first progress event refills it with download
            // percentages.
            ModuleList.Items.Clear();
        }

        /// <summary>
        /// Each progress event from any package rebuilds the whole list, so the view always shows
        /// the current state of every unfinished download.
        /// </summary>
        static void pack_ProgressUpdated(object sender, EventArgs e)
        {
            UpdateManagerPanel panel = instance;
            if (panel == null)
                return;
            // Invoke runs the list rebuild on the panel's own thread. It reads the static instance
            // into a local first, so a Shutdown in between cannot null it mid-call.
            panel.Invoke(new EventHandler((s, a) =>
            {
                // repopulate the list box with only those modules that the user have asked to update
                Product[] prod = ImgPersistance.Instance.AllProducts;
                // BeginUpdate and EndUpdate hold back redrawing until the rebuild finishes, so the
                // list does not flicker on every event.
                panel.ModuleList.BeginUpdate();
                panel.UpdateModules.Enabled = false;
                panel.ModuleList.Items.Clear();
                panel.ModuleList.Enabled = true;
                // The list becomes a read-only progress view until every download completes.
                panel.ModuleList.SelectionMode = SelectionMode.None;
                panel.ModulesUpdate.Text = Trans("Updating modules");
                int i = 0;
                foreach (Product p in prod)
                {
                    // Lists every product that passes the same filter, not just the selected ones,
                    // as long as its package exists and has not completed.
                    if (!p.ProductIsHardware && !p.MetadataVersion.Equals(p.InstalledVersion))
                    {
                        if (p.Owned)
                        {
                            ModulePackage pack = p.InstallModule;

                            // if not null, and not completed, add to the list box
                            if ((pack != null) && !pack.Completed)
                            {
                                string padding = "";
                                // Pads names to 60 characters. A 20-character name gets 40 spaces
                                // before its percentage.
                                for (int n = p.Name.Length; n < 60; n++)
                                {
                                    padding += " ";
                                }

                                // DownloadPercent is scaled to a fraction for the P format, which
                                // multiplies by 100 again. A value of 57 becomes 0.57 and prints
                                // as 57% with no decimals.
                                panel.ModuleList.Items.Add(p.Name + padding + string.Format("{0:P00}", pack.DownloadPercent * 0.01f));
                                // Counts the rows still downloading. Zero means every package has
                                // completed.
                                i++;
                            }
                        }
                    }
                }
                panel.ModuleList.EndUpdate();

                // if counter == 0 repopulate the list and reset the modules update button text
                if (i == 0)
                {
                    // release the event handler from the module packages
                    foreach (Product p in prod)
                    {
                        // Removing a new delegate works because delegates compare by target and
                        // method, and this static method has no target. Packages that never had
                        // the handler are left unchanged.
                        ModulePackage pack = p.InstallModule;
                        if (pack != null)
                            pack.ProgressUpdated -= new EventHandler(pack_ProgressUpdated);
                    }
                    // Rebuilds the selectable update list and re-enables its controls if modules
                    // are still outdated. Otherwise the list stays disabled, with selection set to
                    // None.
                    panel.InitaliseModules();
                }
            }));
        }
    }
}
