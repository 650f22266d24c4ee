using System;
using UserManagement.OfflineFile;

namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    /// <summary>
    /// Raised when a loaded registration file is close to its expiration date; a handler sets
    /// CreateNewFile when the user chooses to renew the file instead of signing in with it.
    /// </summary>
    public class OfflineFileNearlyExpiredEventArgs : EventArgs
    {
        public OfflineRegistrationFile OfflineFile { get; set; }

        public bool CreateNewFile { get; set; }
    }
}
