/*
 * Uploader for the cluster monitor; it adds nothing to HRUploader and only forwards the
 * credentials provider, factory and status updater to the base constructor.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine
{
    public class ClusterHRUploader : HRUploader
    {

        public ClusterHRUploader(IAmazonS3CredsProvider creds, IHistoricalReportingFactory factory, IUploaderStatusUpdater uploaderStatusUpdater) : base(creds, factory, uploaderStatusUpdater)
        {

        }
    }
}
