/*
 * Drives the front-end window. The constructor hooks the window's product, tab, browser and close
 * events, and each handler reads or changes state in the ImgPersistance singleton, then pushes the
 * result back to the window. A double-click either launches an owned module, after version, login,
 * language-file and assembly checks, or points the embedded browser at the server with a custom,
 * download or purchase query. ModulesRefresh resyncs the product list on two background threads:
 * one animates the refresh button and one fetches updates. Both threads share portal.Refreshing,
 * which also blocks a second refresh while one is running. Closing stops any download, deletes the
 * settings file and writes changes again unless the user logged out.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Zalralix.Data;
using Zalralix.UI;
using Zalralix.Unleashed.Core.Logic;
using Zalralix.Languages;
using System.Threading;
using Zalralix.Systems.Config;
using Zalralix.Systems.HelpSystem;
using System.IO;

namespace Zalralix.FrontEnd
{
    class Frontend2Logic
    {
        #region Members
        /// <summary>
        /// The window this class drives; every handler reads from it and writes its results back to
        /// it.
        /// </summary>
        Frontend2 portal;
        /// <summary>
        /// Product whose purchase page is open in the browser. It is set on a double-click of a
        /// product that is not owned and cleared on each known tab switch.
        /// </summary>
        Product purchasing;

        /// <summary>
        /// Display settings read fresh for each module run, so changes made in the options take
        /// effect on the next launch.
        /// </summary>
        ConfigurationManager m_Config;
        #endregion
        
        #region Construct
        /// <summary>
        /// Attaches one set of handlers per instance. A second instance built for the same window
        /// would attach a second set, and each event would then run twice.
        /// </summary>
        public Frontend2Logic(Frontend2 portal)
        {
            this.portal = portal;

            portal.ProductClicked += new EventHandler(portal_ProductClicked);
            portal.ProductDoubleClicked += new EventHandler(portal_ProductDoubleClicked);
            portal.SelectedTabChanged += new EventHandler(portal_SelectedTabChanged);
            portal.BrowserNavigating += new EventHandler(portal_BrowserNavigating);
            portal.OnWindowClosed += new System.ComponentModel.CancelEventHandler(portal_Closed);

            SetWelcomeText();

        }


        public void SetWelcomeText()
        {
            string userName = ImgPersistance.Instance.UserName;
            ZalralixLog.getInstance().Config.SchoolName = userName;
            // With no user name, the welcome text keeps whatever the window already shows.
            if(userName != null)
            portal.WelcomeText = ResourceLanguage.Translate("Welcome") + " " + userName;
        }
        
        /// <summary>
        /// Runs before the window closes. The update panel gets the first say and can veto the
        /// close through e.Cancel; in that case none of the shutdown steps below run.
        /// </summary>
        private void portal_Closed(object sender, System.ComponentModel.CancelEventArgs e)
        {
            UpdateManagerPanel.FrontEndClosing(e);
            
            if(e.Cancel)
                return;

            // The window is hidden first and repainted at once by DoEvents, so it disappears while
            // the slower shutdown steps run.
            portal.Visible = false;
            Application.DoEvents();

            if(ModulePackage.DownloadInProgress)
            {
                // Asks the running download to stop, then waits for the internet connection to be
                // released. The wait is at most 100 rounds of 25 ms, about 2.5 s plus message
                // pumping, after which closing goes on regardless.
                ModulePackage.TerminateDownload = true;
                int timeout = 0;
                while(Connection.UsingInternetConnection && timeout++ < 100)
                {
                    Thread.Sleep(25);
                    Application.DoEvents();
                }
            }

            ImgPersistance.Instance.Closing();
            Application.DoEvents();

            // The settings file is deleted first and rewritten only when the user did not log out,
            // so after a logout only the deletion happens.
            ImgPersistance.Instance.DeleteSettingsFile();

            if(!portal.UserLoggedOut)
                ImgPersistance.Instance.WriteChangesToFile();
            Application.DoEvents();
        }

        #endregion

        #region modules web browser method

        private void portal_BrowserNavigating(object sender, EventArgs e)
        {
            // The goal for this event is to refresh the modules on close of the development site.
            // What we get is the string: about<html><body bgcolor=#444444></body></html> (And actually has one trailing space)

            if (sender.ToString().Contains(@"about:<HTML><BODY bgcolor=#444444></BODY></HTML>"))
            {
                Application.DoEvents();
                
                // Reloads the full list, returns to tab 0 and hides the browser before refreshing
                // owned entries, so the refresh works on the list the user now sees.
                portal.SetProducts(ImgPersistance.Instance.AllProducts);
                portal.SelectedTab = 0;
                portal.ModulesWebBrowserVisible = false;
                Application.DoEvents();

                ModulesRefresh(false);
            }


        }

        /// <summary>
        /// Tab index seen at the last change. It starts at 0 as a field default, and only a move
        /// away from -1 triggers the refresh in the tab handler.
        /// </summary>
        private int previousTab;
        
        /// <summary>
        /// Each known tab clears any pending purchase, hides the browser and enables exactly one
        /// control group. Any other index, such as -1, leaves those settings as they were.
        /// </summary>
        private void portal_SelectedTabChanged(object sender, EventArgs e)
        {
            switch (portal.SelectedTab)
            {
                case 0: // Modules
                    {
                        purchasing = null;
                        portal.ModulesWebBrowserVisible = false;
                        portal.HelpControlsEnabled = false;
                        portal.SetupControlsEnabled = false;
                        portal.ModulesControlsEnabled = true;
                        break;
                    }
                case 1: // Setup tab
                    {
                        purchasing = null;
                        portal.ModulesWebBrowserVisible = false;
                        portal.HelpControlsEnabled = false;
                        portal.ModulesControlsEnabled = false;
                        portal.SetupControlsEnabled = true;
                        break;
                    }
                case 2:
                    {
                        purchasing = null;
                        portal.ModulesWebBrowserVisible = false;
                        portal.SetupControlsEnabled = false;
                        portal.ModulesControlsEnabled = false;
                        portal.HelpControlsEnabled = true;
                        break;
                    }

            }

            // Refreshes owned entries when the selection goes from no tab (-1) to a real tab while
            // the browser's last modules address equals the server address.
            if (previousTab == -1 && portal.SelectedTab != -1 && portal.LastModulesURL == ImgPersistance.Instance.Server)
            {
                ModulesRefresh(false);
            }
            previousTab = portal.SelectedTab;
        }
        #endregion

        #region Frontend String Resources
        const string FRONTEND_MESSAGEBOX_ERROR_RUNMODULE =
        "The module could not be loaded, it may be corrupt.";

        const string FRONTEND_MESSAGEBOX_ERROR_LANGFILE =
            "An error occured acquiring a module language file";
        #endregion
        
        #region Run module method

        /// <summary>
        /// Each check below tells the user and returns early. The order is version gate, login, the
        /// special hardware launch, then run-if-owned or browse-to-buy. Any exception not handled
        /// inside ends up in the message box at the bottom.
        /// </summary>
        private void portal_ProductDoubleClicked(object sender, EventArgs e)
        {
            try
            {
                // Registry values are updated on every double-click, before any check, so they
                // follow the current user even when the launch stops early.
                setRegistryValues();

                Product product = (Product)sender;

                if(product.Owned && !product.ProductIsHardware)
                {
                    // A zero minimum version is replaced by the engine's own version, which then
                    // passes the check below. For example, with engine 2.0, a minimum of 2.5 is
                    // stopped, while 0 becomes 2.0 and goes on.
                    if(product.InstalledMinVersion == 0.0f)
                        product.InstalledMinVersion = ImgPersistance.Instance.EngineVersion;
                    
                    // A minimum of exactly 1.0 is stopped as well, whatever the engine version.
                    if(product.InstalledMinVersion == 1.0f)
                    {
                        MessageBox.Show(ResourceLanguage.Translate("The Player has had a major update to enable new features.") + Environment.NewLine +
                                        ResourceLanguage.Translate("You need to update your modules to take advantage of these new features.") + Environment.NewLine +
                                        ResourceLanguage.Translate("To update your modules go to 'Settings' tab, 'Administrator Login' and then click 'Online Update'."), 
                                        ResourceLanguage.Translate("Update modules"), 
                                        MessageBoxButtons.OK, 
                                        MessageBoxIcon.Exclamation);
                        return;
                    }
                    else if(product.InstalledMinVersion > ImgPersistance.Instance.EngineVersion)
                    {
                        MessageBox.Show(ResourceLanguage.Translate("The Player has had a major update to enable new features.") + Environment.NewLine +
                                        ResourceLanguage.Translate("You need to update your modules to take advantage of these new features.") + Environment.NewLine +
                                        ResourceLanguage.Translate("To update your modules go to 'Settings' tab, 'Administrator Login' and then click 'Online Update'."),
                                        ResourceLanguage.Translate("Update modules"), 
                                        MessageBoxButtons.OK, 
                                        MessageBoxIcon.Exclamation);
                        return;
                    }
                }

                // If logged in anonymously then allow login now.
                if (ImgPersistance.UserLoggedInWithoutPassword)
                {
                    // Log in user - connect to server etc.
                    ImgPersistance.Instance.UserLogin();

                    // If login unsuccessful then quit method.
                    if (ImgPersistance.UserLoggedIn == false)
                    {
                        return;
                    }
                    else
                    {
                        // Login succeeded, so the welcome text, log-off button and product list
                        // are updated. The not-logged-in block below is then skipped because
                        // UserLoggedIn is now true.
                        SetWelcomeText();
                        portal.HideLogOffButton();

                        portal.AddProducts(ImgPersistance.Instance.AllProducts);
                    }
                }

                // If not logged in then log in now.
                if (ImgPersistance.UserLoggedIn == false)
                {
                    // Log in user - connect to server etc.
                    bool successfulLogin = ImgPersistance.Instance.UserLogin();

                    // If login unsuccessful then quit method.
                    if (successfulLogin == false)
                    {
                        return;
                    }
                    // Reloads the window's list from AllProducts once this login has succeeded.
                    portal.AddProducts(ImgPersistance.Instance.AllProducts);
                }

                // Only this one hardware product is launched externally; other hardware products
                // fall through to the owned and not-owned paths below.
                if(product.ProductIsHardware && product.UID == "918b9bff-8bfb-4e88-a323-61c41b00e0a9") // BUILD data
                {
                    // If this product is data for Build
                    // open data in Build Simulator
                    Zalralix.Platform.IApplicationDeployment installer = null;
                    try
                    {
                        // Reading the installer can throw. Any failure counts as not network
                        // deployed and leads to the message below.
                        if (Platform.ZalralixPlatformManager.Installer.IsNetworkDeployed)
                        {
                            installer = Platform.ZalralixPlatformManager.Installer;
                        }
                    }
                    catch (Exception)
                    {
                        installer = null;
                    }

                    if (installer != null)
                    {
                        // A minor revision of 0 picks the private application-reference file; any
                        // other value picks the regular one.
                        if (installer.CurrentVersion.MinorRevision == 0)
                            System.Diagnostics.Process.Start(Resources.ResourceManager.GetApprefFile_Private());
                        else
                            System.Diagnostics.Process.Start(Resources.ResourceManager.GetApprefFile());
                    }
                    else
                    {
                        MessageBox.Show("Cannot load as play is not deployed version");
                    }
                    

                    return;
                }

                // CLICK IF OWNED
                if (product.Owned)
                {
                    // Owned software that is not installed is never run. If its download has
                    // completed or failed, it is reset and its row redrawn; while the download is
                    // still going, nothing happens.
                    if (!product.ProductIsHardware && !product.ModuleInstalled)
                    {
                        if (product.InstallModule != null)
                        {
                            if (product.InstallModule.Completed || product.InstallModule.Failed)
                            {
                                product.ResetDownloadModule();
                                ModulePackage mp = product.InstallModule;
                                portal.RefreshProduct(product);
                            }
                        }

                        return;
                    }
                    // RUN IF OWNED
                    if(!((Product)sender).ValidLanguageFileInstalled())
                    {
                        MessageBox.Show(
                            ResourceLanguage.Translate(FRONTEND_MESSAGEBOX_ERROR_LANGFILE),
                            ResourceLanguage.Translate("Error"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        return;
                    }

                    Module1  module;
                    // Loading the assembly can throw. These two load failures get their own
                    // messages, and anything else goes to the outer catch.
                    try
                    {
                        module = GetModuleObject((Product)sender);
                    }
                    catch (ModuleDllLoadException )
                    {
                        MessageBox.Show(ResourceLanguage.Translate("This Module has been updated. To run the module you need to restart Play."), ResourceLanguage.Translate("Restart Play."), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                    catch (FileLoadException ex)
                    {
                        // Shows only the simple name of the assembly that failed to bind, taken
                        // from the exception's FileName.
                        MessageBox.Show(ResourceLanguage.Translate("The module could not be loaded, it references an incorrect version of:") + Environment.NewLine + new System.Reflection.AssemblyName(ex.FileName).Name, ResourceLanguage.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return;
                    }
                    
                    // A null module means the product is not installed, has no assembly, or does
                    // not export exactly one Module1 type. The download directory is removed and
                    // the list is refreshed.
                    if(module == null)
                    {
                        MessageBox.Show(
                            ResourceLanguage.Translate(FRONTEND_MESSAGEBOX_ERROR_RUNMODULE),
                            ResourceLanguage.Translate("Error"),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Warning);
                        ((Product)sender).DeleteDownloadDirectory();
                        ModulePackage mp = ((Product)sender).InstallModule;
                        ModulesRefresh(false);
                        return;
                    }

                    Zalralix.Systems.HelpSystem.Help.SetLoadingDialogPosition(portal);
                    
                    // The main panel stays disabled for the whole run and is re-enabled only after
                    // EntryPoint returns or throws.
                    portal.MainPanelEnabled = false;
                    try
                    {
                        Platform.ZalralixPlatformManager.Instance.CloseAllAxiomWindows();
                        // Debugging, log when it starts a module running
                        Data.ZalralixLog.getInstance().writeToLogFile("start", "module", ((Product)sender).Name, "");

                        // Get the modules configuration settings (set from options menu)
                        m_Config = new ConfigurationManager();

                        // Everything after this call treats its return as the module having
                        // stopped: the stop log entry, stream disposal and re-enabling the panel.
                        Unleashed.Entry.EntryPoint(
                            module,
                            ((Product)sender).Name,
                            ((Product)sender).UID,
                            ((Product)sender).ReadLanguageFile(),
                            ((Product)sender).GetModuleStream(ImgPersistance.Instance.UserID),
                            portal, //Form Owner, null for stand alone
                            m_Config.VideoWidth,
                            m_Config.VideoHeight,
                            m_Config.BPP,
                            m_Config.DisplayDevice,
                            m_Config.FullScreen,
                            m_Config.Mirrored,
                            true,
                            m_Config.CompatibilityMode
                            );
                    }
                    catch (Exception ex)
                    {
                        // A failing module is reported, not rethrown, so the cleanup below still
                        // runs.
                        Data.ImgPersistance.ReportError(ex);
                    }
                    // Debugging, log when a module stops running
                    Data.ZalralixLog.getInstance().writeToLogFile("stop", "module", ((Product)sender).Name, "");

                    ((Product)sender).DisposeModuleStream();

                    module = null;
                    Zalralix.Systems.HelpSystem.Help.LoadingDialog = false;
                    portal.MainPanelEnabled = true;
                    
                    // Forces a collection after dropping the module reference, so memory held by
                    // the finished module can be reclaimed now rather than later.
                    System.GC.Collect();
                }
                else // CLICK IF *NOT OWNED*
                {
                    // Remembers the product being bought and shows the browser. The query method
                    // depends on the product: hardware gives custom, a price of 0 gives download,
                    // and any other price gives purchase. For example, a priced product yields
                    // lang=...&method=purchase&product=<UID>&user=<UserID>&ivpw=0&version=<AppVersion>.
                    purchasing = (Product)sender;
                     portal.ModulesWebBrowserVisible = true;
                    String host = ImgPersistance.Instance.Server;
                    if(product.ProductIsHardware)
                    {
                        portal.SetModulesWebBrowserAddress(host, "lang=" + ResourceLanguage.CurrentLanguage + "&method=custom&product=" + ((Product)sender).UID + "&user=" +ImgPersistance.Instance.UserID+"&ivpw=0&version=" + Properties.Settings.Default.AppVersion);    
                    }
                    else if(((Product)sender).Price == 0.0M)
                    {
                        portal.SetModulesWebBrowserAddress(host, "lang=" + ResourceLanguage.CurrentLanguage + "&method=download&product=" + ((Product)sender).UID + "&user=" +ImgPersistance.Instance.UserID+"&ivpw=0&version=" + Properties.Settings.Default.AppVersion);
                    }
                    else
                    {
                        portal.SetModulesWebBrowserAddress(host, "lang=" + ResourceLanguage.CurrentLanguage + "&method=purchase&product=" + ((Product)sender).UID + "&user=" + ImgPersistance.Instance.UserID + "&ivpw=0&version=" + Properties.Settings.Default.AppVersion);
                    }
                }
            }
            catch(Exception ex)
            {
                // Catch-all for the whole double-click path; only the exception message is shown.
                MessageBox.Show(ex.Message);
            }            
        }

        /// <summary>
        /// Opens HKCU\Software\Zalralix for writing, creating the key when absent. It writes
        /// Builder and ComputerName only when they are missing or differ, so unchanged values are
        /// not rewritten. Both writes are skipped while UserName is null, and ComputerName takes
        /// the UserID value.
        /// </summary>
        private static void setRegistryValues()
        {
            // Get/Set zalralix registry key 
            RegistryKey imgRegKey = Registry.CurrentUser.OpenSubKey("Software\\Zalralix", true);
            if (imgRegKey == null)
                imgRegKey = Registry.CurrentUser.CreateSubKey("Software\\Zalralix", RegistryKeyPermissionCheck.ReadWriteSubTree);

            if((imgRegKey.GetValue("Builder") == null || imgRegKey.GetValue("Builder").ToString() != ImgPersistance.Instance.UserName)
                && ImgPersistance.Instance.UserName != null)
                imgRegKey.SetValue("Builder", ImgPersistance.Instance.UserName, RegistryValueKind.String);//Change Builder
            if ((imgRegKey.GetValue("ComputerName") == null
                || imgRegKey.GetValue("ComputerName").ToString() != ImgPersistance.Instance.UserID) && ImgPersistance.Instance.UserName != null)
                imgRegKey.SetValue("ComputerName", ImgPersistance.Instance.UserID, RegistryValueKind.String);//Change ComputerName
        }


        /// <summary>
        /// Returns null rather than throwing when the module is not installed, the assembly is
        /// missing, or the assembly does not export exactly one public type deriving from Module1.
        /// For example, an assembly that exports a Module1 subclass plus a helper class gives null.
        /// </summary>
        private Module1 GetModuleObject(Product product)
        {
            if(!product.ModuleInstalled)
                return null;
            
            // PULLS EXECUTABLE ASSEMBLY FROM PRODUCT OBJECT
            System.Reflection.Assembly roAsm = product.GetAssembly(ImgPersistance.Instance.UserID);
            if (roAsm == null)
                return null;
            // DETERMINES WHETHER ASSEMBLY CONTAINS EXACTLY ONE CLASS, AND WHETHER IT IS A MODULE
            Type[] exportedTypes = roAsm.GetExportedTypes();
            // The single exported type needs a public parameterless constructor, since it is
            // invoked with no arguments.
            if(exportedTypes.Length == 1
                && typeof(Module1).IsAssignableFrom(exportedTypes[0]))
            {
                // USE THIS WHERE SECURITY DEMANDS IT

                new System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityPermissionFlag.Execution).PermitOnly();

                // RECREATES MODULE OBJECT
                Module1 producedModule
                    = exportedTypes[0].GetConstructor(new Type[0]).Invoke(new object[0]) as Module1;

                // Undoes the PermitOnly set just before, so only the module's constructor ran
                // under the execution-only permission.
                System.Security.CodeAccessPermission.RevertPermitOnly();

                return producedModule;
            }
            
            return null;
        }

        #endregion

        #region Show product detail
        /// <summary>
        /// A single click only shows the detail panel for the product; running or buying needs a
        /// double-click.
        /// </summary>
        private void portal_ProductClicked(object sender, EventArgs e)
        {
            try
            {
                portal.SetModulesDetailProduct((Product)sender);
                portal.ModulesDetailsPanelVisible = true;
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        #endregion
        #region Get Modules & Update portal's list method

        /// <summary>
        /// Returns the persisted list as it stands, without any refresh.
        /// </summary>
        public Product[] GetInitialProducts()
        {
            return ImgPersistance.Instance.AllProducts;
        }

        public string GetSupportPage()
        {
            return Properties.Settings.Default.DevWebsite;
        }

        

        /// <summary>
        /// Synchronize the local module availability, ownership and versions to match the master Listing.
        /// </summary>
        /// <param name="updateAll">True if all entries, false if only owned entries.</param>
        public void ModulesRefresh(bool updateAll)
        {
            // Refreshing guards against re-entry: a call while a refresh is running returns at
            // once, and both threads below stop on this flag.
            if (portal.Refreshing == true)
                return;

            portal.Refreshing = true;
            // Animation thread: every 100 ms it queues the next of six frames onto the UI thread.
            // It stops when Refreshing clears or the window is disposing, disposed or hidden.
            Thread Animation = new Thread(delegate()
            {
                try
                {
                    Image[] images = { Frontend2_res.refresh_working0, Frontend2_res.refresh_working1, Frontend2_res.refresh_working2, Frontend2_res.refresh_working3, Frontend2_res.refresh_working4, Frontend2_res.refresh_working5 };
                    Frontend2 this_portal = portal;
                    // Exit early if the referenced member has disappeared.
                    if (this_portal == null)
                        return;
                    int tick = 0;
                    while (this_portal.Refreshing)
                    {
                        if (this_portal.Disposing || this_portal.IsDisposed || !this_portal.Visible)
                            break;

                        this_portal.BeginInvoke(new EventHandler(delegate(object s, EventArgs e)
                        {
                            // A frame queued after the idle image is dropped once the refresh is over.
                            if (this_portal.ModulesRefreshButton != null && this_portal.Refreshing)
                            {
                                // tick is shared by the queued delegates and only advances on the
                                // UI thread. It cycles through 0 to 5, so the seventh frame shows
                                // image 0 again.
                                this_portal.ModulesRefreshButton.BackgroundImage = images[tick++ % images.Length];
                            }
                        }));
                        Thread.Sleep(100);
                    }
                }
                catch (Exception ex)
                {
                    Data.ImgPersistance.ReportError(ex);
                }
            });
            Animation.Start();

            // Worker thread. It runs an optional full catalogue update, then an account update for
            // users with a password. It then clears Refreshing, posts the final list and idle
            // icon, focuses a new product and saves.
            Thread t = new Thread(delegate()
                {
                    try
                    {
                        ImgPersistance persistence = ImgPersistance.Instance;
                        if (persistence == null)
                            return;
                        Frontend2 this_portal = portal;


                        Product[] newProducts = null;
                        Product[] newlyOwned = null;
                        // With updateAll, the whole catalogue is fetched and the list redrawn
                        // before the account step, so new entries appear before ownership is
                        // synced.
                        if (updateAll)
                        {
                            newProducts = persistence.UpdateAllProducts();
                            // Exit early if the referenced member has disappeared.
                            if (this_portal == null)
                                return;
                            if (this_portal.Disposing == false && this_portal.IsDisposed == false)
                                this_portal.BeginInvoke(new EventHandler(delegate(object s, EventArgs e)
                                    {
                                        this_portal.AddProducts(persistence.AllProducts);
                                    }));
                        }

                        // Ownership is only synced for users logged in with a password.
                        if (ImgPersistance.UserLoggedIn && !ImgPersistance.UserLoggedInWithoutPassword)
                            newlyOwned = persistence.UpdateAccountProducts();

                        // Cleared before the final redraw is posted, so any animation frame still
                        // queued is dropped by its own Refreshing check and cannot overwrite the
                        // idle icon.
                        this_portal.Refreshing = false;

                        if (this_portal.Disposing == false && this_portal.IsDisposed == false)
                            this_portal.BeginInvoke(new EventHandler(delegate(object s, EventArgs e)
                                {
                                    this_portal.AddProducts(persistence.AllProducts);
                                    if (this_portal.ModulesRefreshButton != null)
                                        this_portal.ModulesRefreshButton.BackgroundImage = Frontend2_res.refresh;
                                }));

                        // When both lists have entries, the newly owned product is focused last.
                        if(newProducts != null && newProducts.Length > 0)
                            portal.FocusProduct(newProducts[0]);
                        if(newlyOwned != null && newlyOwned.Length > 0)
                            portal.FocusProduct(newlyOwned[0]);

                        // Saves after each successful refresh.
                        ImgPersistance.Instance.WriteChangesToFile();
                    }
                    catch (Exception ex)
                    {
                        Data.ImgPersistance.ReportError(ex);
                        // A failed refresh ends too, so the animation stops and a later refresh runs.
                        portal.Refreshing = false;
                    }
                });
            t.Start();
        }
        #endregion
    }
}
