/*
 * Uploader management contract tagged with an activity type. It handles session created, ended and
 * server updates, service descriptor init, setting and resetting abort, stop, info and package
 * closing.
 */
using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;
using CalnoRix.ZalriVio.Uploader.DataContracts;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader
{
    public interface IHRUploadManagementBase
    {
        ActivityTypes ActivityType { get; }
        bool IsIOPOnPrem { get; }
        UploaderStatus UploaderSummary { get; }
        void BeginInitServiceDescriptor(ZalriVioSession session);
        UploaderInfo GetUploaderInfo();
        void OnSessionCreated(ZalriVioSession session);
        void OnSessionEnded(ZalriVioSession session);
        /// <summary>
        /// Neither abort method takes a flag, unlike IFileUploader.SetAbort(bool).
        /// </summary>
        void ResetAbort();
        void SetAbort();
        void Stop();
        void UpdateAvailableServers(ZalriVioSession session);
        CloseTicketResponse ClosePackage(ZalriVioPackageDescriptor packageDescriptor, CloseTicketReason reason);
    }
}
