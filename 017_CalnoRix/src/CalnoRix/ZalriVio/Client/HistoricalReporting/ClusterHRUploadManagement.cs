/*
 * Specialises historical-reporting upload management for a monitor cluster. It creates a
 * ClusterHRUploader that uses this object as both its S3 credentials provider and its status
 * updater. It also marks the upload identifier as a monitor's, using the cluster's local node id.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader.UploadRoutine;
using CalnoRix.FSData.API.File;
using System;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public class ClusterHRUploadManagement : HRUploadManagement
    {
        MonitorCluster _cluster;

        public ClusterHRUploadManagement(IHistoricalReportingFactory factory, MonitorCluster cluster) : base(factory)
        {
            _cluster = cluster;
        }

        protected override void GenerateHRUploader()
        {
            this._uploader = new ClusterHRUploader(this, this._factory, this);
        }

        protected override void SetIdentifier()
        {
            this._identifier.IsMonitor = true;
            // Throws if the local node's ID string is null or not in a Guid format.
            this._identifier.MonitorId = new Guid(_cluster.LocalNode.ID);
        }
    }
}
