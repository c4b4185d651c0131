using System;
using System.ComponentModel;

namespace Zalralix.Platform
{
    /// <summary>
    /// How the application was installed and how it updates itself.
    /// </summary>
    public interface IApplicationDeployment
    {
        /// <summary>True when there is no deployment behind the application.</summary>
        bool IsNull { get; }
        bool IsNetworkDeployed { get; }
        Version CurrentVersion { get; }
        bool CheckForUpdatePlay(out string error);
        void BeginUpdatePlay();
        void UpdateAsyncCancel();
        event EventHandler<DeploymentProgressChangedEventArgs> UpdateProgressChanged;
        event AsyncCompletedEventHandler UpdateCompleted;
    }

    /// <summary>How far the download of an application update has come.</summary>
    public class DeploymentProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public DeploymentProgressChangedEventArgs(int progressPercentage, long bytesTotal)
            : base(progressPercentage, null)
        {
            BytesTotal = bytesTotal;
        }

        public long BytesTotal { get; private set; }
    }
}
