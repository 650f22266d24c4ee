using System;

namespace CalnoRix.ZalriVio.Hypervisors
{
    /// <summary>
    /// The agent has no extension for the connection's type installed (or the files to install it
    /// are missing).
    /// </summary>
    [Serializable]
    public class ExtensionNotInstalledException : Exception
    {
        public ExtensionNotInstalledException(string message) : base(message)
        {
        }
    }
}
