/*
 * Handles the "topologyDrilldown" websocket API: the constructor wires a topology JSON converter
 * and a cluster topology provider for the given cluster and visible site nodes into one drilldown
 * provider. Execute parses the query into a TopologyJsonRequest, asks that provider for the
 * topology JSON and returns it unchanged, reporting receipt, engine start, completion with item
 * counts, and return as performance events. Every failure, missing headers included, is logged and
 * rethrown as MonitorSolveException code 413.
 */
using System;
using System.Diagnostics;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonConvertors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.Presets;


namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public class WebsocketTopologyProvider : WebSocketProvider
    {
        private const string APINAME = "topologyDrilldown";
        private IJsonTopologyProvider _drilldownDataProvider;
        /// <summary>
        /// Protected and not readonly, so a derived class can read or replace it; replacing it does
        /// not affect the drilldown provider already built with it.
        /// </summary>
        protected ITopologyJsonConverter _jsonConverter;
        public WebsocketTopologyProvider(global::ZalriVio.ClusterMonitor.Shared.DataStructure.MonitorCluster cluster, IPresetResolver presetResolver, IVisibleSiteNodesProvider visibleSiteNodesProvider) : 
            base(presetResolver, 
                LogManager.GetLogger(typeof(WebsocketTopologyProvider)))
        {
            APIName = APINAME;
            _jsonConverter = new TopologyJsonConverter(presetResolver);

            _drilldownDataProvider = new ClusterJsonTopologyProvider(
                new ClusterTopologyProvider(cluster,visibleSiteNodesProvider),
                _jsonConverter);
        }

        protected override object Execute(object query)
        {
            TopologyJsonRequest request = null;
            try
            {
                var sw = System.Diagnostics.Stopwatch.StartNew(); 
                var queryJson = query?.ToString() ?? "";

                // The stopwatch is already running from StartNew, so this Start has no effect and
                // elapsed time counts from before parsing.
                sw.Start();        

                var jsonRequest = JObject.Parse(queryJson);
                request = jsonRequest.ToObject<TopologyJsonRequest>();
                // Unlike the query and credentials providers, there is no dedicated catch here, so
                // a request without headers ends as code 413 like any other error.
                if (request.headers == null)
                {
                    throw new MissingQueryHeadersException("Request is missing headers.");
                }
                

                QueryAPIPerformanceLogger.ReportEventExplicitly(
                    "RecievedQuery",
                    moduleName,
                    default(String),
                    new Tuple<string, Object>("API", APINAME),
                    new Tuple<string, Object>("objectType", request.body.objectType),   
                    new Tuple<string, Object>("requestId", request.headers.requestId));

                QueryAPIPerformanceLogger.ReportEvent(
                    "QueryEngineStarted",
                    default(String),
                    default(String),               
                    new Tuple<string, Object>("requestId", request.headers.requestId),
                    new Tuple<string, Object>("API", APINAME));

                var returnModel = _drilldownDataProvider.TopologyJson(request);

                // total and returned must be present or ToString on the null token throws and the
                // call fails with 413; stats is optional because of the null-conditional call.
                QueryAPIPerformanceLogger.ReportEventExplicitly(
                        "QueryFinished",
                        moduleName,
                        default(String),
                        new Tuple<string, Object>("objectType", request.body.objectType),
                        new Tuple<string, Object>("API", APINAME),
                        new Tuple<string, Object>("requestId", request.headers.requestId),
                        new Tuple<string, Object>("totalItems", returnModel["total"].ToString()),
                        new Tuple<string, Object>("returnedItems", returnModel["returned"].ToString()),
                        new Tuple<string, Object>("driverTimeElapsed", sw.ElapsedMilliseconds.ToString()),
                        new Tuple<string, Object>("stats", returnModel["stats"]?.ToString()));

                return returnModel;
            }
            catch (Exception ex)
            {
                // Only the message is logged here, without requestId or stack trace.
                _logManager.LogError(executeAPIEventName, 
                                    "failed to process topology query: " + ex.Message);
                throw new MonitorSolveException(ex.Message, 413);
            }
            finally
            {
                // Runs on every exit; requestId is null when parsing failed before request was
                // assigned.
                QueryAPIPerformanceLogger.ReportEventExplicitly(
                    "ReturnFromQuery",
                    default(String),
                    default(String),
                    new Tuple<string, Object>("API", APINAME),
                    new Tuple<string, Object>("requestId", request?.headers?.requestId));
            }
        }
    }
}
