using CalnoRix.ZalriVio.DataContracts;

namespace CalnoRix.ZalriVio.ChangeLogLevelRemediation
{
    internal partial class RemediationUploaderClient
    {
        /// <summary>
        /// The log level request this upload belongs to.
        /// </summary>
        private LogLevelRequest _request;

        /// <summary>
        /// Sends the upload reports with the node fields; set by Init from the upload parameters.
        /// </summary>
        private IRemediationSendReport ReportsManager { get; set; }
    }
}
