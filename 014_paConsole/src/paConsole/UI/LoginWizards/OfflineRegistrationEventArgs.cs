using UserManagement.OfflineFile;
using System;

namespace paConsole.UI.LoginWizards
{
    /// <summary>
    /// Encapsulates data for a registration step
    /// </summary>
    public class OfflineRegistrationEventArgs : EventArgs
    {
        /// <summary>
        /// The request is stored as given; null is not checked, so handlers must allow for a
        /// missing request.
        /// </summary>
        public OfflineRegistrationEventArgs(OfflineRegistrationFileRequest request)
        {
            // The property is settable, so a handler can replace the request for later steps.
            OfflineRegistrationFile = request;
        }

        /// <summary>
        /// Offline registration file request
        /// </summary>
        public OfflineRegistrationFileRequest OfflineRegistrationFile { get; set; }
    }
}
