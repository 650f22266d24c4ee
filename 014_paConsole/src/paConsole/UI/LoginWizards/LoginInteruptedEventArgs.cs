/*
 * Event data describing why a login was interrupted, which login steps must be repeated, and how
 * the handler resolved or cancelled the interruption.
 */
using System;
using ZalriVio.WCFConnector.Engines;
using UserManagement.DataContracts;

namespace paConsole.UI.LoginWizards
{
    public class LoginInteruptedEventArgs : EventArgs
    {
        #region Properties

        public LogOffReason Reason { get; set; }
        public bool IsCachedLogin { get; set; }

        public object Tag { get; set; }
        public string Error { get; set; }
        public bool Resolved { get; set; }

        public bool CancelLogin { get; set; }

        public bool EnforceUserLogin { get; set; }
        public bool EnforceOrganizationSelection { get; set; }
        public bool EnforceEULA { get; set; }
        public bool EnforceApplicationExpired { get; set; }

        /// <summary>
        /// True only for a cached login that must redo user login or organization selection; for
        /// example, a cached login that needs only EULA acceptance gives false.
        /// </summary>
        public bool RequiredUnload
        {
            get
            {
                return IsCachedLogin && (EnforceOrganizationSelection || EnforceUserLogin);
            }
        }

        public bool AllowResumeSession { get; set; }
        public OperationRequest LoggOffOperation { get; set; }
        #endregion

    }
}
