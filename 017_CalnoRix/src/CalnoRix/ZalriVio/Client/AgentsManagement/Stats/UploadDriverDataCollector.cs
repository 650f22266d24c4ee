/*
 * Periodically sends the organization's monitored-node list to a WS upload service and keeps
 * calling it until the service reports that no more upload is needed. The constructor sets a
 * five-minute interval and looks up the WS uploader through the cloud services director; if none
 * is found, each run retries the lookup before doing anything else. A run builds the node list
 * once, from the monitor clients model joined with the cluster's monitoring-role nodes. It then
 * loops over PerformOrgTicketOperation calls, passing each response's last upload time to the
 * historical reporting factory.
 */
using System;
using System.Linq;
using System.Threading;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Converters;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.HistoricalReporting.Uploader;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Interfaces.Impl.Director;
using CalnoRix.ZalriVio.ClusterUploader;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.SessionProviders;
using CalnoRix.ZalriVio.Uploader.DataContracts;
using Calnorix.ZalriVio.Master.Client;
using NodeInfo = CalnoRix.ZalriVio.Uploader.DataContracts.NodeInfo;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public class UploadDriverDataCollector : RepetitiveJob
    {
        #region Static and Readonly fields
        private static readonly ILog _logger = LogManager.GetLogger(typeof(UploadDriverDataCollector));
        private const int c_initialInterval = 2;
        private const int c_defaultInterval = 5;
        #endregion

        #region Fields
        private IClusterController _cluster;
        private IZalriVioSessionProvider _sessionProvider;
        private IZalriVioCloudServicesDirector _cloudServicesDirector;
        private IClusterUploaderService _uploader;
        private IHistoricalReportingFactory _historicalReportingFactory;
        private IPublicConfiguration _publicConfig;
        private readonly IMonitorClientsComponent _monitorClientsComponent;
        private bool _isRunning;
        /// <summary>
        /// Backing value for UploadDriverInterval, which GetJobInterval returns to the job base
        /// class.
        /// </summary>
        private TimeSpan _uploadDriverInterval;
        #endregion

        #region Constructor(s)
        public UploadDriverDataCollector(IClusterController cluster, IZalriVioSessionProvider sessionProvider, IZalriVioCloudServicesDirector cloudServicesDirector, IHistoricalReportingFactory historicalReportingFactory,
         IPublicConfiguration publicConfig, IMonitorClientsComponent monitorClientsComponent)
        {
            _cluster = cluster;
            _sessionProvider = sessionProvider;
            _cloudServicesDirector = cloudServicesDirector;
            _historicalReportingFactory = historicalReportingFactory;
            _publicConfig = publicConfig;
            this._monitorClientsComponent = monitorClientsComponent;
            // The interval is set before the uploader lookup, so it holds even when no uploader is
            // found.
            UploadDriverInterval = TimeSpan.FromMinutes(c_defaultInterval);
            // A failed lookup leaves _uploader null; DoJob then retries the lookup instead of
            // uploading.
            bool hasUploader = SetupUploadDriverService();
        }
        #endregion

        #region Properties
        public TimeSpan UploadDriverInterval
        {
            get
            {
                return _uploadDriverInterval;
            }

            set
            {
                _uploadDriverInterval = value;
            }
        }
        #endregion

        #region Private Functions

        /// <summary>
        /// Picks the first uploader service whose type is WS and casts the service it creates; with
        /// no WS entry, _uploader keeps its current value and the result tells whether one is now
        /// set.
        /// </summary>
        private bool SetupUploadDriverService()
        {
            var uploaders = _cloudServicesDirector.GetHRUploaderServices(_sessionProvider.CurrentSession);
            var wsuploader = uploaders.FirstOrDefault(c => c.ServiceType == HRUploaderServiceType.WS);
            if (wsuploader != null)
                _uploader = (IClusterUploaderService)wsuploader.CreateService(null);

            return _uploader != null;
        }
        #endregion

        protected override TimeSpan GetJobInterval()
        {
            return UploadDriverInterval;
        }

        protected override void DoJob(CancellationToken token)
        {
            // This lookup sits outside the try block, so an exception from the director here is
            // not caught by this method.
            if (_uploader == null)
            {
                if (!SetupUploadDriverService())
                    return;
            }

            try
            {
                if (_isRunning)
                    return;

                _isRunning = true;

                bool continueUpload = true;

                // The node list, identifier and database name are computed once per run, and every
                // request in the loop below reuses them.
                var nodesInfo = CollectNodeInfo();

                var director = CloudDirector.Director;
                Identifier indentifier = director.CreateClientIdentifier(_sessionProvider.CurrentSession);
                string dbName = director.GetOrganizationDBConnection(_sessionProvider.CurrentSession);

                // Cancellation is checked only at the top of each pass, so an uploader call
                // already under way is not interrupted.
                while (continueUpload)
                {
                    if (token.IsCancellationRequested)
                    {
                        break;
                    }

                    PerformOrgTicketOperationRequest request = new PerformOrgTicketOperationRequest
                    {
                        DBFriendlyName = dbName,
                        Identifier = MasterWS2MasterBrokerConverter.Convert2MasterWSType(indentifier),
                        AppVersion = CalnoRix.ZalriVio.Utils.Version.ToString(),
                        Nodes = nodesInfo,
                        OrganizationHashTime = 0
                    };


                    // An exception here skips the rest of this pass and ends the loop through the
                    // catch below, so that pass records no upload time.
                    PerformOrgTicketOperationResponse res = _uploader.PerformOrgTicketOperation(request);

                    // The service decides how many requests a run sends: for example, true on the
                    // first response and false on the second gives two calls.
                    continueUpload = res.UploadSummary.ContinueUpload;

                    // Updated after each response, so a later failure in the same run keeps the
                    // times already reported.
                    _historicalReportingFactory.UpdateLatestOrgUploadTime(res.UploadSummary.LastUploadTime);

                    _logger.Debug($"DoJob():: res.UploadSummary.LastUploadTime={res.UploadSummary.LastUploadTime}");
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the run ends and the next scheduled run
                // starts over.
                _logger.Error("Failed to execute PerformOrgTicketOperation, ex.message = " + ex.Message);
            }
            finally
            {
                // Cleared on every exit from the try block, so an exception does not leave the
                // flag set for later runs.
                _isRunning = false;
            }
        }

        /// <summary>
        /// Builds one NodeInfo per machine in the monitor clients model, filling in usage and
        /// last-seen data when a monitoring-role cluster node with the same ID exists.
        /// </summary>
        private NodesInfoCollection CollectNodeInfo()
        {
            NodesInfoCollection nodesInfo = new NodesInfoCollection();
            // The node collection is copied to an array before filtering; ToDictionary throws on
            // duplicate IDs, and that ends the run through DoJob's catch.
            var agents = _cluster.Cluster.Nodes.ToArray().Where(c => _cluster.RoleManager.TemplateActivator.HasRole(c.Template, eRole.Monitoring))
                                .ToDictionary(c => c.ID, c => c);


            foreach (var machine in _monitorClientsComponent.Model)
            {
                // A ClientId that is not a GUID string makes this constructor throw, which also
                // aborts the whole run.
                var id = new Guid(machine.ClientId);
                var info = new NodeInfo
                {
                    Id = id,
                    Name = machine.ServrFQDN,
                    Template = machine.ClusterTemplate
                };

                ClusterNode info2 = null;
                bool found = agents.TryGetValue(machine.ClientId, out info2);
                // Machines with no matching monitoring node are still sent, with usage, last seen
                // and IsActive left at their defaults.
                if (info2 != null)
                {
                    NodeDataAccessor data = new NodeDataAccessor(info2.NodeRecord);
                    info.CurrentUsage = data.CurrentUsage;
                    info.LastSeen = data.LastSeen;
                    info.IsActive = true;
                }

                nodesInfo.Add(info);
            }

            return nodesInfo;
        }

        protected override void OnStopping()
        {
            _logger.Info("UploadDriverDataCollector stopping..call to detach.");
            base.OnStopping();
        }

        protected override void OnStarting()
        {
            _logger.Info("UploadDriverDataCollector starting..call to attach.");
            base.OnStarting();
        }
    }
}
