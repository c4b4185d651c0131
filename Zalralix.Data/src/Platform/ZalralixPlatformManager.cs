using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace Zalralix.Platform
{
    public class ZalralixPlatformManager
    {
        static readonly ZalralixPlatformManager instance = new ZalralixPlatformManager();
        public static ZalralixPlatformManager Instance { get { return instance; } }

        static readonly IApplicationDeployment installer = new LocalDeployment();
        public static IApplicationDeployment Installer { get { return installer; } }

        /// <summary>
        /// Closes the module engine's windows, found by the window titles of every distributor.
        /// </summary>
        public void CloseAllAxiomWindows()
        {
            List<string> titles = new List<string>(Zalralix.Resources.ResourceManager.GetAllAxiomWindowTitles());
            List<Form> open = new List<Form>();
            foreach (Form f in Application.OpenForms)
                if (titles.Contains(f.Text))
                    open.Add(f);
            foreach (Form f in open)
                f.Close();
        }

        /// <summary>
        /// The application as run from a build: not network-deployed, so it has no update source.
        /// </summary>
        class LocalDeployment : IApplicationDeployment
        {
            public bool IsNull { get { return true; } }
            public bool IsNetworkDeployed { get { return false; } }
            public Version CurrentVersion
            {
                get { return (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version; }
            }
            public bool CheckForUpdatePlay(out string error)
            {
                error = "Application is not network deployed";
                return false;
            }
            public void BeginUpdatePlay() { }
            // With no update source no update runs, so there is nothing to cancel or report.
            public void UpdateAsyncCancel() { }
            public event EventHandler<DeploymentProgressChangedEventArgs> UpdateProgressChanged { add { } remove { } }
            public event System.ComponentModel.AsyncCompletedEventHandler UpdateCompleted { add { } remove { } }
        }
    }
}
