/*
 * Handles the aggregateFolders web-socket query. It parses the JSON query into a request and
 * checks, in a fixed order, that the headers carry a GUID request id, that a dataset id is
 * present, that independent site mode is on, that the current site is global and that a global
 * aggregator node exists. The first failed check throws. Once all checks pass, it starts folder
 * aggregation on the aggregator's service in a background task and returns "Ok" at once, so the
 * caller learns only that the request was accepted, not how it ended.
 */
using System;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.IndependentSites;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.Presets;
using log4net;
using System.Threading.Tasks;
using FolderAggregationRequest = CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites.FolderAggregation.AggregateFoldersRequest;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Websocket
{
    /// <summary>
    /// request that requires site aggregation for site datasets
    /// </summary>
    public class WebSocketAggregateFoldersProvider : WebSocketProvider
    {
        private const string API_NAME = "aggregateFolders";

        private readonly IIndependentSitesHelper m_independentSitesHelper;

        public WebSocketAggregateFoldersProvider(IPresetResolver presetResolver, IIndependentSitesHelper independentSitesHelper) : base(presetResolver, Log)
        {
            APIName = API_NAME;

            // Null is rejected here so the checks in Execute can use the helper without guarding
            // it.
            m_independentSitesHelper = independentSitesHelper ?? throw new ArgumentNullException(nameof(independentSitesHelper));
        }

        /// <summary>
        /// Static, so it is initialized before any instance exists and can be handed to the base
        /// constructor above even though it is declared after it.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger("WebSocketAggregateFoldersProvider");
        
        protected override object Execute(object query)
        {
            Log.Debug("event_name=AggregateFoldersRequested");
            var queryAsJson = JObject.Parse(query?.ToString() ?? string.Empty);

            var request = queryAsJson.ToObject<AggregateFoldersRequest>();

            // A request id that is present but not a GUID, such as "abc", fails TryParse and is
            // treated the same as missing headers; the parsed GUID becomes the correlation id in
            // every later log line and in the aggregation call.
            if (request.headers?.requestId == null || !Guid.TryParse(request.headers.requestId, out Guid correlationId))
            {
                Log.Warn("event_name=AggregateFoldersRequestFailedDueMissingHeaders");
                throw new MissingQueryHeadersException("Can not process 'aggregateFolders' request, headers are missing");
            }

            if (!request.DatasetId.HasValue)
            {
                Log.Warn("event_name=AggregateFoldersRequestFailedDueMissingDatasetId");
                throw new InvalidOperationException("Can not process 'aggregateFolders' request, DatasetId is missing");
            }

            Log.Debug($"event_name=AggregateFoldersRequestParsed correlationId={correlationId} datasetId={request.DatasetId}");

            // Each of the three site checks throws MonitorSolveException with its own
            // SolveMonitorErrorCode, so the caller can tell which precondition failed.
            if (!m_independentSitesHelper.IsIndependentSiteMode)
            {
                Log.Warn($"event_name=AggregateFoldersRequestFailedDueIndependentSiteMode correlationId={correlationId}");
                throw new MonitorSolveException("Can not process 'aggregateFolders' request, independent site mode is disabled", Convert.ToInt32(SolveMonitorErrorCode.IndependentSiteModeIsDisabled));
            }

            if (!m_independentSitesHelper.CurrentSiteIsGlobal)
            {
                Log.Warn($"event_name=AggregateFoldersRequestFailedDueSiteIsNotGlobal correlationId={correlationId}");
                throw new MonitorSolveException($"Can not process 'aggregateFolders' request, site {m_independentSitesHelper.CurrentSiteId} is not global", Convert.ToInt32(SolveMonitorErrorCode.SiteIsNotGlobal));
            }

            var globalAggregatorNode = m_independentSitesHelper.GetCurrentSiteGlobalAggregatorNode();
            if (globalAggregatorNode == null)
            {
                Log.Warn($"event_name=AggregateFoldersRequestFailedDueGlobalAggregatorNotFound correlationId={correlationId}");
                throw new MonitorSolveException("Can not process 'aggregateFolders' request, GlobalAggregation role was not found", Convert.ToInt32(SolveMonitorErrorCode.GlobalAggregatorWasNotFound));
            }

            // Resolved on the calling thread, so a failure while getting the service reaches the
            // caller instead of staying inside the background task.
            var globalAggregationService = globalAggregatorNode.GetGlobalAggregationService();

            // execute asynchronously
            
            var task = Task.Run(() =>
            {
                Log.Debug($"event_name=RequestGlobalAggregator correlationId={correlationId}");

                // Exceptions from the aggregation call are caught and logged here and never leave
                // the task; the GlobalSitesDataIsAggregated line below is written even after a
                // failure.
                try
                {
                    // Builds the aggregation-contract request type (the FolderAggregationRequest
                    // alias), not the incoming query contract, and passes only the dataset id; the
                    // correlation id ties this call to the request's log lines.
                    globalAggregationService.Proxy.AggregateFolders(new FolderAggregationRequest { DatasetId = request.DatasetId.Value }, correlationId);
                }
                catch (Exception ex)
                {
                    Log.Error($"event_name=GlobalFolderAggregationFailed correlationId={correlationId}", ex);
                }

                Log.Debug($"event_name=GlobalSitesDataIsAggregated correlationId={correlationId}");
            });

            // Returned before the background aggregation finishes, so it signals acceptance only.
            return "Ok";
        }

    }
}
