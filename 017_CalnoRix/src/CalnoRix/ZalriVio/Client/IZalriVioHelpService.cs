/*
 * Help-service hooks: trial extension, unhandled-exception reporting, and new-version checks.
 */
using System.Threading;

namespace CalnoRix.ZalriVio.Client
{
    public interface IZalriVioHelpService
    {
        #region Methods

        void TrialExtensionByInviteColleagues();
        void OnUnhandledException(ThreadExceptionEventArgs e);
        void OnUnHandleExpInThread(string errDescription);
        bool CheckForNewVersion();
        #endregion
    }
}
