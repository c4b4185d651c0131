/*
 * Drives a panel that checks for and installs a newer version of the network-deployed application
 * and lists owned modules whose available version differs from the installed one. The deployment
 * handle, the current panel instance and the update-in-progress flag are static, so the static
 * event handlers and the closing check can reach them without a panel reference. InitaliseUpdater
 * must run after construction: it stores the portal and the instance and then fills the version
 * labels and the module list. Deployment and module progress events redraw the panel through
 * Invoke, and nothing is redrawn once Shutdown has cleared the instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Deployment.Application;
using System.Threading;
using System.Windows.Forms;
using Zalralix.Data;
using Zalralix.Toolkit;
using Zalralix.UI;


namespace Zalralix.FrontEnd
{
    internal partial class UpdateManagerPanel : UserControl
    {
        /// <summary>
        /// When the application is not network-deployed, deploy stays null, and every later check
        /// treats that as having no update source.
        /// </summary>
        static UpdateManagerPanel()
        {
            try
            {
                if (ApplicationDeployment.IsNetworkDeployed)
                { deploy = ApplicationDeployment.CurrentDeployment; }
            }
            catch (DeploymentException) { deploy = null; }
        }

        public static void FirstRunUpdate()
        {
            // Runs only on the first launch after an install or update; otherwise it returns
            // without starting anything.
            if (deploy == null || deploy.IsFirstRun == false)
            {
                return;
            }

            deploy.UpdateAsync();
            updateInProgress = true;
            deploy.UpdateProgressChanged += deploy_UpdateProgressChanged;
            deploy.UpdateCompleted += deploy_UpdateCompleted;
        }

        public static void FrontEndClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Closing is vetoed while a download started here or by FirstRunUpdate has not yet
            // raised its completion event.
            if (updateInProgress == true)
            {
                // Any literal backslash-n pair in the translated text is turned into a real line
                // break before the text is shown.
                MessageBox.Show(Trans("The application has not finished updating.").Replace("\\n", "\n"),
                    Trans("Update in progress"), MessageBoxButtons.OK, MessageBoxIcon.Question);
                e.Cancel = true;
            }
        }


        public UpdateManagerPanel()
        {
            InitializeComponent();

            // Runs after InitializeComponent so that the designer-set texts exist to be replaced
            // with translated ones.
            Translate(this);

            UpdateButton.Click += UpdateButton_Click;
            UpdateModules.Click += UpdateModules_Click;
        }

        /// <summary>
        /// Returns false with a translated error when there is no deployment, no connection or a
        /// failed update check; the module list is filled only when that check succeeds.
        /// </summary>
        public bool InitaliseUpdater(Frontend2 portal, out string error)
        {
            this.portal = portal;
            // Sets the static instance that the static deployment and package handlers read, so
            // those handlers only update this panel after this call.
            instance = this;
            if (Initalise(out error) == false)
            { return false; }

            InitaliseModules();

            return true;
        }

        private static string Trans(string t)
        {
            string s = Language.Translate(t);
            // Language.Translate returns null for an unknown string, and the original text is then
            // used unchanged.
            return s ?? t;
        }

        private static void Error(string s, string cap)
        {
            MessageBox.Show(Trans(s), Trans(cap),
                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private static void Info(string s, string cap)
        {
            MessageBox.Show(Trans(s), Trans(cap),
                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        private void InitaliseModules()
        {

            bool modReq = false;
            List<Product> modules = new List<Product>();

            // Without an internet connection no products are refreshed, modReq stays false, and
            // the panel reports every module as up to date.
            if (Connection.InternetConnectionAvaliable == true)
            {
                ImgPersistance.Instance.UpdateAllProducts();
                // Account products are refreshed only for a user who logged in with a password.
                if (ImgPersistance.UserLoggedInWithoutPassword == false)
                {
                    ImgPersistance.Instance.UpdateAccountProducts();
                }
                var products = ImgPersistance.Instance.AllProducts;

                foreach (Product prod in products)
                {
                    // A product is listed when it is owned and its available module version is not
                    // equal to its installed version.
                    if (prod.ModuleVersion.Equals(prod.InstalledVersion) == false && prod.Owned == true)
                    {
                        modules.Add(prod);
                        modReq = true;
                    }
                }
            }

            if (modReq == true)
            {
                ModulesUpdate.Text = Trans("The following modules have updates avaliable");
                ModuleList.Enabled = true;
                ModuleList.SelectionMode = SelectionMode.MultiSimple;
                UpdateModules.Enabled = true;

                ModuleList.Items.Clear();
                // With the designer width of 498 this gives 498 / 3 - 18 = 148.
                ModuleList.ColumnWidth = ((ModuleList.Width / 3) - 18);

                foreach (Product prod in modules)
                {
                    string padding = "";

                    // Pads each name with spaces up to 42 characters so the version text lines up
                    // in the fixed-width font; a 10-character name gets 32 spaces, and names of 42
                    // or more get none.
                    for (int i = prod.Name.Length; i < 42; i++)
                    {
                        padding += " ";
                    }

                    ModuleList.Items.Add(prod.Name + padding + Trans("Version avaliable:")
                        + " " + prod.ModuleVersion.ToString());
                }

                // Every listed module starts out selected, so clicking the module button with no
                // change updates all of them.
                for (int i = 0; i < ModuleList.Items.Count; i++)
                {
                    ModuleList.SelectedIndices.Add(i);
                }
            }
            else
            {
                ModulesUpdate.Text = Trans("All installed modules are currently up to date");
                ModuleList.Enabled = false;
                UpdateModules.Enabled = false;
                ModuleList.Items.Clear();
            }
        }

        /// <summary>
        /// Clears the labels and disables the update button first, so an early error return leaves
        /// no stale version text or usable button. It returns true both when an update is available
        /// and when the version is already current.
        /// </summary>
        private bool Initalise(out string error)
        {
            error = "";
            VersionString.Text = "";
            UpdateAvailable.Text = "";
            UpdateButton.Enabled = false;
            ModuleUpdateNotice.Visible = false;

            if (deploy == null)
            {
                error = Trans("Application Deployment information is invalid");
                return false;
            }


            if (Connection.InternetConnectionAvaliable == false && Connection.ModemConnectionAvaliable == false)
            {
                error = Trans("Update internet connection required");
                return false;
            }

            // When only a modem is available it is dialled first, and a failed dial ends the check
            // with the same error as having no connection.
            if (Connection.InternetConnectionAvaliable == false && Connection.ModemConnectionAvaliable == true)
            {
                if (Connection.ConnectModem() == false)
                {
                    error = Trans("Update internet connection required");
                    return false;
                }
                else
                {
                    modem = true;
                }
            }


            UpdateCheckInfo info = null;
            Exception exc = null;

            if (deploy != null)
            {
                // The update check runs on a worker thread while this thread pumps messages every
                // 25 ms, so the panel keeps painting during the call; any exception is captured in
                // exc rather than thrown here.
                Thread t = new Thread(() =>
                {
                    try
                    {
                        info = deploy.CheckForDetailedUpdate();
                    }
                    catch (Exception e) { exc = e; }
                });
                t.Start();
                while (t.Join(25) == false)
                { Application.DoEvents(); }

                // A DeploymentException is reported as an unreachable update site, and any other
                // exception as a general deployment error, each with the current version.
                if (exc is DeploymentException)
                {
                    error = Trans("Unable to conatact update website") + " (" + deploy.CurrentVersion.ToString() + ")";
                    return false;
                }
                else if (exc != null)
                {
                    error = Trans("Application deployment error") + " (" + deploy.CurrentVersion.ToString() + ")";
                    return false;
                }

                if (info.UpdateAvailable)
                {
                    VersionString.Text = Trans("Update version avaliable:") + "\t" + info.AvailableVersion.ToString();
                    if (info.IsUpdateRequired)
                    {
                        VersionString.Text += "\t\t" + Trans("(This is a required update)");
                    }

                    // The size is shown in whole kilobytes rounded up by adding one: 2048 bytes
                    // gives 2 + 1 = 3, and 100 bytes gives 0 + 1 = 1.
                    UpdateAvailable.Text = Trans("Update size:") + "\t" + (((info.UpdateSizeBytes / 1024) + 1)) + Trans("kb");
                    ModuleUpdateNotice.Visible = true;
                    UpdateButton.Enabled = true;
                }
                else
                {
                    VersionString.Text = Trans("The portal version is up to date") + " (" + deploy.CurrentVersion.ToString() + ")";
                }
            }
            else
            {
                error = Trans("Application deployment error");
            }

            return true;
        }

        private void Translate(Control control)
        {
            // Children are translated before the control itself, so nested containers at any depth
            // are covered.
            foreach (Control c in control.Controls)
            {
                Translate(c);
            }

            try
            {
                // Checkboxes are skipped entirely.
                if (control is SkinnedCheckBox)
                {
                    return;
                }
                else if (control is TextElement)
                {
                    // TextElement and SkinnedButton keep their shown text in TextValue and
                    // ButtonText, so those properties are translated instead of Text.
                    string s = Language.Translate(((TextElement)control).TextValue);
                    if (s != null)
                    {
                        ((TextElement)control).TextValue = s;
                    }
                }
                else if (control is SkinnedButton)
                {
                    string s = Language.Translate(((SkinnedButton)control).ButtonText);
                    if (s != null)
                    {
                        ((SkinnedButton)control).ButtonText = s;
                    }
                }
                else
                {
                    string s = Language.Translate(control.Text);
                    if (s != null)
                    {
                        control.Text = s;
                    }
                }
            }
            catch (NotSupportedException) { }
        }

        /// <summary>
        /// Clearing the static instance makes the deployment and package handlers return without
        /// touching this panel.
        /// </summary>
        public void Shutdown()
        {
            instance = null;
        }

        private void UpdateButton_Click(object sender, EventArgs e)
        {
            // The updating flag makes this one button act as Cancel while a download runs and as
            // Update otherwise.
            if (updating == true)
            {
                VersionString.Text = Trans("Canceling Update");
                UpdateButton.Enabled = false;
                Application.DoEvents();
                updating = false;
                // The in-progress flag is cleared right after cancelling, so the form may close
                // again.
                deploy.UpdateAsyncCancel();
                updateInProgress = false;
                // The UI thread is blocked for five seconds before the button is re-enabled and
                // relabelled.
                System.Threading.Thread.Sleep(5000);
                UpdateButton.Enabled = true;
                UpdateButton.ButtonText = Trans("Update");
                VersionString.Text = Trans("Update Canceled");
            }
            else
            {
                deploy.UpdateAsync();
                updateInProgress = true;
                // The handlers are static: a hook from an earlier start is removed first.
                deploy.UpdateProgressChanged -= deploy_UpdateProgressChanged;
                deploy.UpdateProgressChanged += deploy_UpdateProgressChanged;
                deploy.UpdateCompleted -= deploy_UpdateCompleted;
                deploy.UpdateCompleted += deploy_UpdateCompleted;

                // The button stays disabled until the first progress event re-enables it as
                // Cancel.
                UpdateButton.Enabled = false;
                UpdateButton.ButtonText = Trans("Cancel");
                updating = true;
                VersionString.Text = Trans("Initalising Update");
                UpdateAvailable.Text = "";
            }
        }

        private static void deploy_UpdateCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (frontEndClosing == true)
            { return; }

            // The deployment handle is fetched again after the update finishes.
            deploy = ApplicationDeployment.CurrentDeployment;

            UpdateManagerPanel panel = instance;

            modem = Connection.ModemConnectionActive;
            // Cleared before the panel check, so closing is allowed again even when no panel is
            // showing.
            updateInProgress = false;

            if (panel == null) { return; }

            // Invoke runs the label changes on the thread that owns the panel's controls.
            panel.Invoke(new EventHandler((object s, EventArgs ev) =>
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
                panel.UpdateButton.Enabled = false;
                // The restart notice is shown only on success, after the button has been disabled
                // so the same update cannot be started again.
                Info("The application must be restarted", "Information");

            }));
        }

        private static void deploy_UpdateProgressChanged(object sender, DeploymentProgressChangedEventArgs e)
        {
            if (frontEndClosing == true)
            { return; }

            UpdateManagerPanel panel = instance;
            if (panel == null) { return; }

            // Each progress event also resets the button to an enabled Cancel and sets updating,
            // so a click now cancels the download.
            panel.Invoke(new EventHandler((object s, EventArgs ev) =>
            {
                panel.UpdateButton.Enabled = true;
                panel.UpdateButton.ButtonText = Trans("Cancel");
                panel.updating = true;
                panel.VersionString.Text = Trans("Downloading Update");
                int percent = e.ProgressPercentage;

                // When the total size is zero the shown progress is forced to 0.
                if (e.BytesTotal == 0)
                {
                    percent = 0;
                }

                // The percentage is scaled to a fraction for the P format; 37 becomes 0.37 and
                // prints as 37 percent with no decimals.
                panel.UpdateAvailable.Text = Trans("Downloaded:") + " " + string.Format("{0:P00}", ((float)percent) * 0.01F);
            }));
        }

        private void UpdateModules_Click(object sender, EventArgs e)
        {
            if (ModuleList.SelectedIndices.Count == 0)
            {
                Error("Select at least one", "Error");
                return;
            }

            UpdateModules.Enabled = false;
            ModuleList.Enabled = false;
            ModulesUpdate.Text = Trans("Updating modules");


            var products = ImgPersistance.Instance.AllProducts;

            // List index i is matched to the i-th product that passes the same owned-and-outdated
            // test used in InitaliseModules, so this relies on AllProducts keeping the same order
            // and versions since the list was built.
            int selected = 0;
            foreach (Product prod in products)
            {
                if (prod.ModuleVersion.Equals(prod.InstalledVersion) == false && prod.Owned == true)
                {
                    if (ModuleList.GetSelected(selected++) == true)
                    {
                        // Each selected product's download directory is deleted before its install
                        // package is fetched.
                        prod.DeleteDownloadDirectory();

                        ModulePackage pack = prod.InstallModule;

                        if (pack != null)
                        {
                            // The shared static handler is attached to every started package and
                            // redraws the whole list on each progress event from any of them.
                            pack.ProgressUpdated += pack_ProgressUpdated;
                        }

                        portal.RefreshProduct(prod);

                    }
                }
            }

            // The selection list is cleared here; the next package progress event refills it with
            // download percentages.
            ModuleList.Items.Clear();
        }

        private static void pack_ProgressUpdated(object sender, EventArgs e)
        {
            UpdateManagerPanel panel = instance;
            if (panel == null)
            {
                return;
            }

            panel.Invoke(new EventHandler((object s, EventArgs ev) =>
            {

                var products = ImgPersistance.Instance.AllProducts;
                panel.ModuleList.BeginUpdate();
                panel.UpdateModules.Enabled = false;

                // The list is rebuilt from scratch on every event, showing only owned outdated
                // products whose package has not completed; SelectionMode.None keeps these
                // progress rows from being selected.
                panel.ModuleList.Items.Clear();
                panel.ModuleList.Enabled = true;
                panel.ModuleList.SelectionMode = SelectionMode.None;
                panel.ModulesUpdate.Text = Trans("Updating modules");

                int processes = 0;

                foreach (Product prod in products)
                {
                    if (prod.ModuleVersion.Equals(prod.InstalledVersion) == false && prod.Owned == true)
                    {
                        ModulePackage pack = prod.InstallModule;
                        if (pack != null)
                        {
                            if (pack.Completed == false)
                            {
                                string padding = "";

                                // Names are padded to 60 characters here, wider than in the
                                // selection list, before the percentage is added in the same P
                                // format.
                                for (int i = prod.Name.Length; i < 60; i++)
                                {
                                    padding += " ";
                                }

                                panel.ModuleList.Items.Add(prod.Name + padding + string.Format("{0:P00}", ((float)pack.DownloadPercent) * 0.01F));

                                processes++;
                            }
                        }
                    }
                }

                panel.ModuleList.EndUpdate();

                // When no package is still running, the handler is detached from every product's
                // package and the module list is rebuilt to show what still needs updating.
                if (processes == 0)
                {
                    foreach (Product prod in products)
                    {
                        ModulePackage pack = prod.InstallModule;
                        if (pack != null)
                        {
                            pack.ProgressUpdated -= pack_ProgressUpdated;
                        }
                    }

                    panel.InitaliseModules();
                }
            }));
        }

        #region Member variables

        /// <summary>
        /// Shared by all panels and the static handlers; it stays null when the application is not
        /// network-deployed.
        /// </summary>
        static ApplicationDeployment deploy;

        static UpdateManagerPanel instance = null;
        Frontend2 portal;
        bool updating = false;
        static bool modem = false;
        /// <summary>
        /// Read by FrontEndClosing to block closing; set when a download starts and cleared on
        /// cancel or completion.
        /// </summary>
        static bool updateInProgress = false;
        static bool frontEndClosing = false;

        #endregion
        
    }
}
