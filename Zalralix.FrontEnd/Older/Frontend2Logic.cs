/*
 * Frontend2Logic subscribes to the Frontend2 window's events in its constructor and drives what
 * the window shows in response. A single click shows a product's details. A double click does one
 * of three things: it launches an owned, installed module; it resets a finished or failed download
 * of an owned module; or it opens the server's custom, download or purchase page for a product the
 * user does not own. ModulesRefresh starts two background threads that share the portal's
 * Refreshing flag: one animates the refresh button until the flag clears, and the other reloads
 * products and marshals list updates back with BeginInvoke. Closing stops any download, then saves
 * or discards settings.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Zalralix.UI;
using Zalralix.Toolkit;
using Zalralix.Toolkit.Native;
using Zalralix.Data;
using Zalralix.Unleashed.Core.Logic;
using Zalralix.Systems.HelpSystem;
using System.ComponentModel;
using System.Reflection;
using System.Security.Permissions;
using System.IO;
using System.Threading;
using Zalralix.Unleashed.Core.Application;
using Zalralix.Video;
using Zalralix.Unleashed.Core.Video.Interfaces;
using Zalralix.Systems.CameraSelect;
using System.Security;
using System.Security.Cryptography;
using System.Security.Policy;
using Zalralix.FrontEnd.Properties;

namespace Zalralix.FrontEnd
{
    class Frontend2Logic
    {
        /// <summary>
        /// The window whose events are handled; it is assigned once in the constructor and read by
        /// every handler and both refresh threads.
        /// </summary>
        Frontend2 portal;

        /// <summary>
        /// Product whose web page was opened by a double click; selecting tab 0, 1 or 2 clears it.
        /// </summary>
        Product purchasing;

        /// <summary>
        /// Last value of portal.SelectedTab seen by the tab handler, where -1 means the modules web
        /// browser was showing; it starts at 0.
        /// </summary>
        int previousTab;

        public Frontend2Logic(Frontend2 portal)
        {
            this.portal = portal;

            portal.ProductClicked += new EventHandler(portal_ProductClicked);
            portal.ProductDoubleClicked += new EventHandler(portal_ProductDoubleClicked);
            portal.SelectedTabChanged += new EventHandler(portal_SelectedTabChanged);
            portal.BrowserNavigating += new EventHandler(portal_BrowserNavigating);
            portal.OnWindowClosed += new CancelEventHandler(portal_Closed);

            SetWelcomeText();
        }

        public void SetWelcomeText()
        {
            // When no user name is stored, WelcomeText keeps whatever value it already had.
            string username = ImgPersistance.Instance.UserName;
            if (username != null)
                portal.WelcomeText = Language.Translate("Welcome") + " " + username;
        }

        private void portal_Closed(object sender, CancelEventArgs e)
        {
            // The update panel may set e.Cancel to keep the window open, in which case no shutdown
            // work is done.
            UpdateManagerPanel.FrontEndClosing(e);
            if (e.Cancel)
                return;

            // Hiding the window and pumping messages first makes it vanish before the slower
            // shutdown steps run.
            portal.Visible = false;
            Application.DoEvents();

            if (ModulePackage.DownloadInProgress)
            {
                // After the stop request, this polls up to 100 times at 25 ms, about 2.5 seconds,
                // while the connection is still in use, and keeps processing UI messages; past
                // that limit, closing continues anyway.
                ModulePackage.TerminateDownload = true;

                // wait for downloader to finish
                int waits = 0;
                while (Connection.UsingInternetConnection && waits++ < 100)
                {
                    Thread.Sleep(25);
                    Application.DoEvents();
                }
            }

            ImgPersistance.Instance.Closing();
            Application.DoEvents();

            // The settings file is deleted and then rewritten from memory, unless the user logged
            // out, in which case it stays deleted.
            ImgPersistance.Instance.DeleteSettingsFile();
            if (!portal.UserLoggedOut)
                ImgPersistance.Instance.WriteChangesToFile();
            Application.DoEvents();
        }

        private void portal_BrowserNavigating(object sender, EventArgs e)
        {
            // A navigation to this blank dark page ends the browser view and returns the user to
            // the modules list.
            if (sender.ToString().Contains("about:<HTML><BODY bgcolor=#444444></BODY></HTML>"))
            {
                Application.DoEvents();
                
                // view the modules pannel
                portal.SetProducts(ImgPersistance.Instance.AllProducts);
                portal.SelectedTab = 0;

                portal.ModulesWebBrowserVisible = false;

                Application.DoEvents();

                ModulesRefresh(false);
            }
        }

        private void portal_SelectedTabChanged(object sender, EventArgs e)
        {
            // Tabs 0, 1 and 2 each enable exactly one of the modules, setup and help control
            // groups; any other value, such as -1, leaves the controls unchanged.
            switch (portal.SelectedTab)
            {
                case 0:
                    purchasing = null;

                    portal.ModulesWebBrowserVisible = false;
                    portal.HelpControlsEnabled = false;
                    portal.SetupControlsEnabled = false;
                    portal.ModulesControlsEnabled = true;
                    break;
                case 1:
                    purchasing = null;

                    portal.ModulesWebBrowserVisible = false;
                    portal.HelpControlsEnabled = false;
                    portal.ModulesControlsEnabled = false;
                    portal.SetupControlsEnabled = true;
                    break;
                case 2:
                    purchasing = null;

                    portal.ModulesWebBrowserVisible = false;
                    portal.SetupControlsEnabled = false;
                    portal.ModulesControlsEnabled = false;
                    portal.HelpControlsEnabled = true;
                    break;
            }

            // Leaving the browser view for a tab while the browser's last address is the bare
            // server address triggers a refresh, for example when previousTab is -1, SelectedTab
            // becomes 0 and LastModulesURL equals Server.
            if (previousTab == -1 && portal.SelectedTab != -1 && portal.LastModulesURL == ImgPersistance.Instance.Server)
                ModulesRefresh(false);
            previousTab = portal.SelectedTab; 
        }

        private void portal_ProductDoubleClicked(object sender, EventArgs e)
        {
            // The sender is the Product itself, not a control.
            Product product = (Product)sender;

            if (!ImgPersistance.UserLoggedIn)
            {
                // If the user cancels or fails the login, nothing happens; after a successful
                // login the product list is reloaded before Owned is checked.
                if (!ImgPersistance.Instance.UserLogin())
                    return;
                portal.AddProducts(ImgPersistance.Instance.AllProducts);
            }

            if (product.Owned)
            {
                // For an owned module that is not yet installed, only a completed or failed
                // download is reset and redrawn; a running download, or no download at all, is
                // left alone, and the module is never launched from this branch.
                if (!product.ModuleInstalled)
                {
                    if (product.InstallModule != null)
                    {
                        if (product.InstallModule.Completed || product.InstallModule.Failed)
                        {
                            product.ResetDownloadModule();
                            
                            ProductDownload dl = product.InstallModule;
                            portal.RefreshProduct(product);
                        }
                    }

                    return;
                }

                if (!((Product)sender).ValidLanguageFileInstalled())
                {
                    MessageBox.Show(Language.Translate("An error occured acquiring a module language file"), Language.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                Module1 module = null;

                try
                {
                    module = GetModuleObject((Product)sender);
                }
                catch (System.IO.FileLoadException fle)
                {
                    // Reports the short name of the assembly that could not be loaded and stops,
                    // without deleting the download directory.
                    MessageBox.Show(Language.Translate("The module could not be loaded, it references an incorrect version of:") + System.Environment.NewLine + (new System.Reflection.AssemblyName(fle.FileName)).Name, Language.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                catch (Exception)
                {
                    // A module whose constructor throws, or that has no parameterless one, is
                    // treated below as one that cannot be loaded.
                }

                // Null means the module is not installed, its assembly is missing, it does not
                // export exactly one Module1 type, or it could not be constructed. The download
                // directory is removed and the list refreshed.
                if (module == null)
                {
                    MessageBox.Show(Language.Translate("The module could not be loaded, it may be corrupt."), Language.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ((Product)sender).DeleteDownloadDirectory();
                    ProductDownload dl = ((Product)sender).InstallModule;

                    ModulesRefresh(false);
                    return;
                }

                Zalralix.Systems.HelpSystem.Help.SetLoadingDialogPosition(portal);

                // The main panel stays disabled until EntryPoint returns or throws.
                portal.MainPanelEnabled = false;

                try
                {
                    // Passes the module, the product's name, UID, language file and user-specific
                    // stream, the portal, and the saved video settings.
                    Unleashed.Entry.EntryPoint(module, ((Product)sender).Name, ((Product)sender).UID, ((Product)sender).ReadLanguageFile(), ((Product)sender).GetModuleStream(ImgPersistance.Instance.UserID), portal, Settings.Default.VideoModeWidth, Settings.Default.VideoModeHeight, Settings.Default.VideoModeBpp, Settings.Default.VideoDevice, Settings.Default.Fullscreen, Settings.Default.VideoMirrored, true, Settings.Default.CompatibilityMode);
                }
                catch (Exception ex)
                {
                    // Errors are only reported, so the cleanup below always runs after EntryPoint.
                    ImgPersistance.ReportError(ex);
                }
                
                ((Product)sender).DisposeModuleStream();

                // Once the module stream is disposed and this reference is dropped, the forced
                // collection can reclaim the module object.
                module = null;

                Zalralix.Systems.HelpSystem.Help.LoadingDialog = false;

                portal.MainPanelEnabled = true;

                GC.Collect();
            }
            else
            {
                // Setting the tab to -1 marks the browser view, which the tab handler checks when
                // the user leaves it.
                purchasing = (Product)sender;
                portal.ModulesWebBrowserVisible = true;
                portal.SelectedTab = -1;
                string url = ImgPersistance.Instance.Server;
                // Hardware is checked first, so a free hardware product still uses method custom;
                // otherwise a price of 0 selects download and any other price selects purchase,
                // and the remaining parameters are the same in all three.
                if (((Product)sender).ProductIsHardware)                    
                    portal.SetModulesWebBrowserAddress(url, "lang=" + Language.CurrentLanguage + "&method=custom&product=" + ((Product)sender).UID + "&user=" + ImgPersistance.Instance.UserID + "&ivpw=0" + "&version=" + Settings.Default.AppVersion);
                else if (((Product)sender).Price == 0)
                    portal.SetModulesWebBrowserAddress(url, "lang=" + Language.CurrentLanguage + "&method=download&product=" + ((Product)sender).UID + "&user=" + ImgPersistance.Instance.UserID + "&ivpw=0" + "&version=" + Settings.Default.AppVersion);
                else
                    portal.SetModulesWebBrowserAddress(url, "lang=" + Language.CurrentLanguage + "&method=purchase&product=" + ((Product)sender).UID + "&user=" + ImgPersistance.Instance.UserID + "&ivpw=0" + "&version=" + Settings.Default.AppVersion);
            }
        }
        
        /// <summary>
        /// Returns null unless the module is installed, its assembly loads for the current user ID,
        /// and that assembly exports exactly one type, which must be assignable to Module1;
        /// exceptions thrown by construction propagate to the caller.
        /// </summary>
        private Module1 GetModuleObject(Product product)
        {
            if (!product.ModuleInstalled)
                return null;

            Assembly asm = product.GetAssembly(ImgPersistance.Instance.UserID);

            if (asm == null)
                return null;

            Type[] exported = asm.GetExportedTypes();

            if (exported.Length == 1)
            {
                if (typeof(Module1).IsAssignableFrom(exported[0]))
                {
                    // During construction this frame permits only execution, so any other
                    // permission demanded by the module's constructor fails; RevertPermitOnly then
                    // removes the restriction.
                    new SecurityPermission(SecurityPermissionFlag.Execution).PermitOnly();

                    Module1 mod = exported[0].GetConstructor(new Type[] { }).Invoke(new object[] { }) as Module1;

                    SecurityPermission.RevertPermitOnly();

                    return mod;
                }
            }

            return null;
        }

        private void portal_ProductClicked(object sender, EventArgs e)
        {
            Product product = (Product)sender;
            // Fills the details panel with the clicked product and shows it.
            portal.SetModulesDetailProduct(product);
            portal.ModulesDetailsPanelVisible = true;
        }

        public Product[] GetInitialProducts()
        {
            return ImgPersistance.Instance.AllProducts;
        }

        /// <summary>
        /// Returns the DevWebsite setting.
        /// </summary>
        public string GetSupportPage()
        {
            return Settings.Default.DevWebsite;
        }

        public void ModulesRefresh(bool updateAll)
        {
            // Only one refresh runs at a time; the flag is set here on the calling thread and
            // cleared by the worker thread below.
            if (portal.Refreshing)
                return;

            portal.Refreshing = true;

            Thread refreshingThread = new Thread(new ThreadStart(delegate()
                {
                    try
                    {                        
                        // Six frames shown every 100 ms give one full cycle in 600 ms.
                        Bitmap[] images = new Bitmap[]
                        {
                            Frontend2_res.refresh_working0,
                            Frontend2_res.refresh_working1,
                            Frontend2_res.refresh_working2,
                            Frontend2_res.refresh_working3,
                            Frontend2_res.refresh_working4,
                            Frontend2_res.refresh_working5
                        };

                        Frontend2 this_portal = portal;
                        if (this_portal == null)
                            return;

                        int tick = 0;

                        while (portal.Refreshing)
                        {
                            // The animation also stops if the window is disposing or hidden, even
                            // while the refresh is still running.
                            if (this_portal.Disposing || this_portal.IsDisposed || !this_portal.Visible)
                                break;
                            // tick is incremented on the UI thread inside the queued delegate; for
                            // example, with tick at 7, 7 % 6 selects frame 1.
                            this_portal.BeginInvoke(new EventHandler(delegate(object s, EventArgs e)
                                {

                                    // A frame queued after the idle image is dropped once the refresh is over.
                                    if (this_portal.ModulesRefreshButton != null && this_portal.Refreshing)
                                        this_portal.ModulesRefreshButton.BackgroundImage = images[tick++ % images.Length];
                                }));

                            Thread.Sleep(100);
                        }
                    }
                    catch (Exception e)
                    {
                        ImgPersistance.ReportError(e);
                    }
                }));

            refreshingThread.Start();

            Thread thd = new Thread(new ThreadStart(delegate()
                {
                    try
                    {
                        ImgPersistance persistence = ImgPersistance.Instance;
                        if (persistence == null)
                            return;

                        Frontend2 this_portal = portal;

                        Product[] newProducts = null;
                        Product[] newlyOwned = null;

                        if (updateAll)
                        {
                            // With a full update, the catalogue is pushed to the list right away,
                            // before the account products are fetched.
                            newProducts = persistence.UpdateAllProducts();

                            if (this_portal == null)
                                return;

                            if (!this_portal.Disposing && !this_portal.IsDisposed)
                                this_portal.BeginInvoke(new EventHandler(delegate(object s, EventArgs e)
                                {
                                    this_portal.AddProducts(persistence.AllProducts);
                                }));
                        }

                        // Account products are fetched only for a user who logged in with a
                        // password.
                        if (ImgPersistance.UserLoggedIn && !ImgPersistance.UserLoggedInWithoutPassword)
                            newlyOwned = persistence.UpdateAccountProducts();

                        // Clearing the flag lets the animation loop end within 100 ms and marks
                        // this refresh as finished.
                        portal.Refreshing = false;

                        if (!this_portal.Disposing && !this_portal.IsDisposed)
                            this_portal.BeginInvoke(new EventHandler(delegate(object s, EventArgs e)
                                {
                                    this_portal.AddProducts(persistence.AllProducts);

                                    if (this_portal.ModulesRefreshButton != null)
                                        this_portal.ModulesRefreshButton.BackgroundImage = Frontend2_res.refresh;
                                }));


                        // The first new product is focused first and the first newly owned product
                        // after it, so the newly owned one ends up focused when both exist; these
                        // calls run on the worker thread.
                        if (newProducts != null && newProducts.Length > 0)
                            portal.FocusProduct(newProducts[0]);

                        if (newlyOwned != null && newlyOwned.Length > 0)
                            portal.FocusProduct(newlyOwned[0]);
                    }
                    catch (Exception e)
                    {
                        ImgPersistance.ReportError(e);
                        // A failed refresh ends too, so the animation stops and a later refresh runs.
                        portal.Refreshing = false;
                    }
                }));
            thd.Start();
        }
    }
}
