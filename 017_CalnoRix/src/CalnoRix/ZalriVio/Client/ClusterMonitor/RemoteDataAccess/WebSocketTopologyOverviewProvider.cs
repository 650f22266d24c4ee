using ZalriVio.DataAccessLayer.Contracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataContracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.DataCollection.DataAccessLayer.DTO;
using CalnoRix.ZalriVio.Client.Presets;
using CalnoRix.Services;
using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    /// <summary>
    /// Websocket API to handle Topology overview
    /// </summary>
    public class WebSocketTopologyOverviewProvider : WebSocketProvider
    {
        private const string TOPOLOGY_OVERVIEW_API_NAME = "topologyOverview";

        private readonly IJsonTopologyOverviewProvider _topologyOverviewProvider;

        public WebSocketTopologyOverviewProvider(IPresetResolver presetResolver, IJsonTopologyOverviewProvider topologyOverviewProvider)
            : base(presetResolver, log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.WebSocketTopologyOverviewProvider"))
        {
            APIName = TOPOLOGY_OVERVIEW_API_NAME;
            _topologyOverviewProvider = topologyOverviewProvider;
        }

        protected override object Execute(object query)
        {
            // Disable request logs as this API wil return massive json and generate huge file size on log.
            TopologyOverviewJsonRequest topReq = null;
            JToken topologyOverview = null;
            try
            {
                // A null query becomes an empty string, which fails to parse and is reported as
                // the general error 413.
                JObject jsonReq = JObject.Parse(query?.ToString() ?? "");
                topReq = jsonReq.ToObject<TopologyOverviewJsonRequest>();

                // If the JSON is the literal null, topReq is null and this line throws
                // NullReferenceException, reported as 413 rather than MissingHeaders.
                if (topReq.headers == null)
                {
                    throw new MissingQueryHeadersException("Request is missing headers.");
                }

                // The provider receives the re-serialized request JSON, not the raw incoming text.
                topReq.requestJson = jsonReq.ToString();

                topologyOverview = _topologyOverviewProvider.OverviewTopology(topReq);

                return JToken.FromObject(topologyOverview);

            }
            catch (MissingQueryHeadersException ex)
            {
                // MissingQueryHeadersException gets its own error code; it must stay before the
                // general catch, which would otherwise take it.
                throw new MonitorSolveException(ex.Message, (int)SolveMonitorErrorCode.MissingHeaders);
            }
            catch (Exception ex)
            {
                throw new MonitorSolveException(ex.Message, 413);
            }
        }
    }
}
