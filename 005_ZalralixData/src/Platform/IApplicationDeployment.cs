using System;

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
    }
}
