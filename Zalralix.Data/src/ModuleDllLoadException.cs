using System;

namespace Zalralix.Data
{
    /// <summary>
    /// Thrown when a module's dll is already loaded in this process, so the user has to restart to
    /// run the new version.
    /// </summary>
    public class ModuleDllLoadException : Exception
    {
        public ModuleDllLoadException(string message) : base(message) { }
    }
}
