using System;
using UserManagement.OfflineFile;

namespace paConsole.UI.WebService.GUI.LogInWizardEx
{
    /// <summary>
    /// Raised when the offline sign-in page has loaded a registration file; the wizard signs in
    /// with the account, organization and licence that the file holds.
    /// </summary>
    public class OfflineFileLoadedEventArgs : EventArgs
    {
        public OfflineRegistrationFile OfflineFile { get; set; }
    }
}
