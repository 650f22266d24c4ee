/*
 * Holds the uploader connection status, which can be set, and a read-only summary. It has
 * operations to update the last-upload status and the connectivity status.
 */
using CalnoRix.ZalriVio.Client.WcfMonitor.Contracts;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine
{
    public interface IUploaderStatusUpdater
    {
        HRUploaderServiceConnectionStatus Status { get; set; }
        UploaderStatus UploaderSummary { get; }

        void UpdateUploaderLastUploadStatus(UploaderStatus uploaderSummary);
        void UpdateUploaderConnectivityStatus();
    }
}
