using ZalriVio.Horizon.API.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.CollectorServices
{
    /// <summary>
    /// Collects the pods of the federation, then in its aggregation step counts the farms and
    /// desktop pools with free machines for the local pod. Its aggregation step sits one past the
    /// larger of the pool and farm steps, so it runs after both.
    /// </summary>
    public class PodCollectorService : CollectorServiceBase<Pod>, IAggregatorService, IStateService
    {
        private readonly IPodFederationDataService _podFederationDataService;
        private readonly IEndPointService _endPointService;
        private readonly IRecordService<Pool> _poolService;
        private readonly IRecordService<Farm> _farmService;

        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="serviceDirector">a service director instance.</param>
        public PodCollectorService(IServiceDirector serviceDirector) : base(serviceDirector)
        {
            _podFederationDataService = serviceDirector.GetService<IPodFederationDataService>();
            _endPointService = serviceDirector.GetService<IEndPointService>();
            _poolService = serviceDirector.GetService<IRecordService<Pool>>();
            _farmService = serviceDirector.GetService<IRecordService<Farm>>();
            // since we depend on the collector and aggregator services of the pool and the farm, which may change 
            // in the future, we must make sure this service's aggregation step is the last since we depend on others.
            AggregationStep = Math.Max(_poolService.AggregationStep, _farmService.AggregationStep) + 1;
        }

        /// <summary>
        /// gets all the records of type T.
        /// </summary>
        /// <returns></returns>
        protected override async Task<IEnumerable<Pod>> GetRecordsInternal()
        {
            // if this is a non-Cloud configuration, return nothing. We do not actually have a pod
            if (await _podFederationDataService.IsHorizonStandard())
            {
                log.Debug("Non cloud configuration detected");
                // Returns null rather than an empty list when the configuration is Horizon
                // standard.
                return null;
            }

            IEnumerable<Pod> pods = await _podFederationDataService.GetAllRecords();

            return pods;
        }

        /// <summary>
        /// Note that our resource won't have much information. But we can ask for afer associated resources if they can
        /// add something to this resource. It's not mandatory, but available to do for any resource.
        /// </summary>
        /// <param name="record">record to find info for.</param>
        /// <returns>a list of tasks to get further information.</returns>
        protected override List<Task> GetAdditionalInfoTasks(Pod record)
        {
            // The first endpoint id, or null when the pod has no endpoint list, is passed to both
            // the endpoint id lookup and the monitor lookup.
            var firstConnServer = record.EndpointList?.FirstOrDefault();
            return new List<Task>
            {
                GetSiteInfo(record),
                GetEndpointIdInfo(record, firstConnServer),
                GetPodEndpointInfo(record, firstConnServer),
                GetConnectionServers(record)
            };
        }

        /// <summary>
        /// add to the 'ConnectionServers' list of the given pod.
        /// </summary>
        /// <param name="p">the pod instance.</param>
        /// <returns>nothing much useful.</returns>
        private async Task GetConnectionServers(Pod p)
        {
            // EndpointList is dereferenced here without the null check used in
            // GetAdditionalInfoTasks. Each lookup is awaited in turn, and addresses that are null
            // or empty are not added.
            foreach (var connSrvId in p.EndpointList)
            {
                var endpInfo = await _endPointService.GetEndpoint(p.Id, connSrvId);
                if (!string.IsNullOrEmpty(endpInfo?.ServerAddress))
                    p.ConnectionServers.Add(endpInfo.ServerAddress);
            }
        }

        /// <summary>
        /// gets the endpoint Id.
        /// </summary>
        /// <param name="p">the pod instance.</param>
        /// <param name="endpointId">the endpint Id.</param>
        /// <returns>nothing much useful.</returns>
        private async Task GetEndpointIdInfo(Pod p, string endpointId)
        {
            EndPointInfo endpointInfo = await _endPointService.GetEndpoint(p.Id, endpointId);

            // A missing endpoint sets both fields to null rather than leaving earlier values in
            // place.
            p.EndpointId = endpointInfo?.Id;
            p.EndpointURL = endpointInfo?.ServerAddress;
        }

        /// <summary>
        /// get endpoint data
        /// </summary>
        /// <param name="p">the pod instance.</param>
        /// <param name="endpointId">the endpint Id.</param>
        /// <returns>nothing much useful.</returns>
        private async Task GetPodEndpointInfo(Pod p, string endpointId)
        {
            // Monitor data is fetched only for the local pod; other pods keep their state and
            // round trip fields untouched.
            if (p.IsLocalPod)
            {
                PodEndPointInfo endpointInfo = await _endPointService.GetMonitorEndpointData(p.Id, endpointId);
                // When no monitor data comes back, the state fields keep their previous values.
                if (endpointInfo != null)
                {
                    p.EndpointInterCState = endpointInfo.IsOnline;
                    p.State = endpointInfo.Status;
                    p.roundTripTime = endpointInfo.RoundtripTime;
                }
            }
        }

        /// <summary>
        /// get site details.
        /// </summary>
        /// <param name="p">the pod instance.</param>
        /// <returns>nothing much useful.</returns>
        private async Task GetSiteInfo(Pod p)
        {
            SiteInfo siteInfo = await GetSite(p.SiteId);

            p.SiteName = siteInfo?.Name;
        }

        /// <summary>
        /// Aggregates data.
        /// </summary>
        /// <param name="data">data to aggregate</param>
        /// <returns>a Task</returns>
        public Task AggregateData(ViewData data)
        {
            var stopwatch = Stopwatch.StartNew();
            try
            {

                // find the local pod and update the available desktop pool and farm additions
                Pod localPod =
                    data.GetRecords<Pod>().Values.FirstOrDefault(p => p.IsLocalPod);

                // When no pod is marked local, AvailableFarms and AvailableDesktopPools are left
                // unset.
                if (localPod != null)
                {
                    localPod.AvailableFarms = GetAvailableFarms(data.GetRecords<Farm>(), localPod.DisplayName);
                    localPod.AvailableDesktopPools = GetAvailableDesktopPools(data.GetRecords<Pool>());
                }
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so the returned task always completes
                // successfully and any counts not yet assigned stay as they were.
                log.Error($"PodCollectorService: Failed to aggregate Pod objects. Exception: {e.Message}", e);
            }
            finally
            {
                // Timing is logged on both the success and the failure path.
                stopwatch.Stop();
                log.Debug($"PodCollectorService aggregation took {stopwatch.ElapsedMilliseconds} ms to complete");
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// gets aggregated records.
        /// </summary>
        /// <returns>a task with collected data object.</returns>
        public async Task<ViewData> GetAggregatedRecords()
        {
            ViewData data = new ViewData();
            // step 1 - collect
            await Collect(data);
            // With no pods, as in a standard configuration, pool and farm collection and
            // aggregation are skipped and the empty data is returned.
            if (!data.GetRecords<Pod>().Any())
                return data;

            // step 2 - collect additional records
            // desktop pools
            Task poolAggregationTask = _poolService.Collect(data);

            // farms
            Task farmsAggregationTask = _farmService.Collect(data);

            // Both collections must finish before aggregation reads their records from the shared
            // ViewData. Task.WaitAll blocks the calling thread and wraps any failure in an
            // AggregateException.
            Task.WaitAll(poolAggregationTask, farmsAggregationTask);

            // step 4 - data aggregation
            await AggregateData(data);
            return data;
        }

        #region IStateService implementation

        /// <summary>
        /// Updates 'State' columns of the local Pod record contained within ViewData passed as a parameter.
        /// </summary>
        /// <param name="data">ViewData instance that holds collected metric data.</param>
        public void UpdateState(ViewData data)
        {
            // Only the local pod gets diagnostics and fault state; remote pods keep whatever these
            // columns already held.
            IEnumerable<Pod> desktopPools = data.GetRecords<Pod>().Values.Where(p => p.IsLocalPod);
            foreach (Pod pod in desktopPools)
            {
                pod.HZCollectDiagnostics.UpdateRecord(_stateManager.CreateDiagnosticData());
                pod.DataCollectionHorizonFaultsState.Update(_stateManager.GetFaultState(null));
            }
        }

        #endregion

        #region private methods

        #region localPodMetricsGetter

        /// <summary>
        /// gets local pod available desktop pools. The 'AvailableDesktopPools' column holds only 1 value - that of the 
        /// local pod instance.
        /// </summary>
        /// <param name="poolsDictionary">a dictionary of all desktoppools</param>
        /// <returns></returns>
        private int GetAvailableDesktopPools(Dictionary<string, Pool> poolsDictionary)
        {
            var dpools = poolsDictionary.Values;
            // Pools are not filtered by pod here, unlike farms. A pool counts only when it is
            // enabled and has at least one free machine, so an enabled pool with 0 free machines
            // is not counted.
            return dpools.Count(p => p.Enabled && p.AvailableMachines > 0);
        }

        /// <summary>
        /// gets local pod available farms. The 'AvailableFarms' column holds only 1 value - that of the 
        /// local pod instance.
        /// </summary>
        /// <param name="farmsDictionary">a dictionary of all farms</param>
        /// <param name="podName">the name of the given pod instance.</param>
        /// <returns>the number of available farms.</returns>
        private int GetAvailableFarms(Dictionary<string, Farm> farmsDictionary, string podName)
        {
            // Only farms whose PodName equals the local pod's DisplayName count, so a farm under
            // another pod name is not counted. Example: three enabled farms on this pod with 2, 0
            // and 5 free machines give 2.
            return
                farmsDictionary.
                    Values.
                    Count(x => (x.PodName == podName) && 
                               x.Enabled && 
                               x.AvailableMachines > 0);
        }

        #endregion

        #endregion
    }
}
