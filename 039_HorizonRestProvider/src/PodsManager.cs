/*
 * Builds a list of Pod objects from the REST client's federation data, picking one connection
 * server per pod through the given selector. GetPods drives the loop: it fetches each pod's
 * endpoints to find the chosen server's address, gets monitor status from GetMonitorEndpointData
 * for non-local pods, and hands both to Convert. LocalPodID is set as a side effect of GetPods, so
 * it means nothing before a call. Any exception ends the whole call with a failed Result and no
 * partial list.
 */
using ZalriVio.Horizon.API;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using HorizonRestProvider.HorizonObjectsData;
using log4net;

namespace HorizonRestProvider
{
    public class PodsManager
    {
        private string _localPodId;
        /// <summary>
        /// Holds the id of the last federation pod flagged local in the most recent GetPods call;
        /// it stays null before that and is not cleared if a later call finds no local pod.
        /// </summary>
        public string LocalPodID
        {
            get
            {
                return _localPodId;
            }
            private set
            {
                _localPodId = value;
            }
        }
        public PodsManager()
        {
        }
        private static readonly ILog log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Gets pods with their endpoints using REST API
        /// </summary>
        /// <param name="restHorizonClient">RESTClient from previous calls</param>
        /// <param name="connectionServerProvider"> a delegate to select endpoint among available endpoints.
        /// to select any connection server based on a logic.</param>
        /// <returns></returns>
        public async Task<Result<List<Pod>>> GetPods(RestHorizonClient restHorizonClient,
            IConnectionServerSelector connectionServerProvider)
        {
            try
            {
                var podList = new List<Pod>();
                var federationPods = restHorizonClient.RestHorizonData.FederationPods.ObjectsList;
                foreach (var federationPod in federationPods)
                {
                    var podId = federationPod.Id;

                    // The selected endpoint id drives both the monitor lookup and the server
                    // address lookup below, so both describe the same connection server.
                    var currEndpointId = connectionServerProvider.SelectConnectionServer(federationPod.Endpoints);

                    if (federationPod.LocalPod)
                    {
                        LocalPodID = federationPod.Id;
                    }

                    // Local pods get no monitor data, so Convert leaves their state, status flag
                    // and round-trip time at defaults.
                    var monitorEndpointData = federationPod.LocalPod
                        ? null
                        : GetMonitorEndpointData(restHorizonClient.RestHorizonData, podId, currEndpointId);
                    // If the endpoints call fails the address stays empty; if it succeeds but no
                    // endpoint matches the selected id, it becomes null.
                    var serverAddress = string.Empty;
                    var endpointsSession = await restHorizonClient.GetEndpoints(podId);
                    if (endpointsSession.IsSuccess)
                    {
                        var endPointInfo = endpointsSession.Data.FirstOrDefault(x => x.Id == currEndpointId);
                        serverAddress = endPointInfo?.ServerAddress;
                    }

                    var pod = Convert(federationPod, currEndpointId, serverAddress, monitorEndpointData);
                    // Stays null when no site has the pod's SiteId.
                    pod.SiteName = restHorizonClient.RestHorizonData.Sites.ObjectsList
                        .Find(site => site.Id == pod.SiteId)?.Name;
                    podList.Add(pod);
                }
                return new Result<List<Pod>>() { IsSuccess = true, Data = podList };
            }
            catch (Exception ex)
            {
                PodsManager.log.Error($"Failed to get pods-{ex}");
                return new Result<List<Pod>>() { IsSuccess = false, ErrorMessage = ex.Message };
            }
        }

        public PodEndPointDataV2 GetMonitorEndpointData(RestHorizonData restHorizonData, string podId, string endpointId)
        {
            // Returns null when the pod is missing from the monitor data or has no endpoint with
            // the given id.
            PodEndPointDataV2 retVal = null;

            var pod = restHorizonData.MonitorPods.ObjectsList.Find(podInfo => podInfo.Id == podId);
            if (pod != null)
            {
                retVal = pod.Endpoints.Find(endPoint => endPoint.Id == endpointId);
            }

            return retVal;
        }

        public Pod Convert(FederationPod federationPod, string endpointId, string serverAddress, PodEndPointDataV2 monitorEndpointData)
        {
            var pod = new Pod
            {
                Name = federationPod.Name,
                Id = federationPod.Id,
                SiteId = federationPod.SiteId,
                DisplayName = federationPod.Name,
                EndpointList = federationPod.Endpoints,
                EndpointId = endpointId,
                EndpointURL = serverAddress,
                IsLocalPod = federationPod.LocalPod
            };

            if (monitorEndpointData != null)
            {
                // True only for ONLINE; State keeps the status name as text for display.
                pod.EndpointInterCState = monitorEndpointData.Status == EndpointStatus.ONLINE;
                pod.State = monitorEndpointData.Status.ToString();
                pod.roundTripTime = monitorEndpointData.RoundtripTime;
            }

            return pod;
        }
    }
}
