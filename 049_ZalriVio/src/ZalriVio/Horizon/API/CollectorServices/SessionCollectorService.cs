/*
 * Gathers session records and fills each one with details from other data services: pool, user,
 * machine or RDS server, farm, pod, site, global session and in-use applications. InitContext
 * builds a shared application lookup, GetRecordsInternal supplies the sessions, and
 * GetAdditionalInfoTasks returns the enrichment tasks for one session. GetApplicationGlobalList
 * reads that lookup, so InitContext must have run before those tasks.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.Horizon.API.Interfaces;
using ZalriVio.Horizon.API.Rest;
using HorizonDataServices;

namespace ZalriVio.Horizon.API.CollectorServices
{
    public class SessionCollectorService : CollectorServiceBase<Session>
    {
        private readonly ISessionDataService _sessionService;
        private readonly IPoolDataService _poolService;
        private readonly IUsersOrGroupsDataService _usersService;
        private readonly IKeyedQuery _globalSessionQuery;
        private readonly IFarmDataService _farmService;
        private readonly IApplicationPoolDataService _applicationPoolService;
        /// <summary>
        /// Application lookup keyed by application name. It stays null until InitContext assigns
        /// it.
        /// </summary>
        private Dictionary<string, Application> _applications;
        public SessionCollectorService(IServiceDirector serviceDirector) : base(serviceDirector)
        {
            _sessionService = serviceDirector.GetService<ISessionDataService>();
            _poolService = serviceDirector.GetService<IPoolDataService>();
            _usersService = serviceDirector.GetService<IUsersOrGroupsDataService>();
            _globalSessionQuery = serviceDirector.GetService<IKeyedQuery>();
            _farmService = serviceDirector.GetService<IFarmDataService>();
            _applicationPoolService = serviceDirector.GetService<IApplicationPoolDataService>();
        }
        protected override Task<IEnumerable<Session>> GetRecordsInternal()
        {
            return _sessionService.GetAllRecords();
        }

        protected override async Task InitContext()
        {
            try
            {
                // A null result from the service yields an empty dictionary. Duplicate names make
                // ToDictionary throw, and the catch below then leaves an empty dictionary, so no
                // application names get resolved.
                _applications = (await _applicationPoolService.GetAllRecords())?.ToDictionary(p => p.Name, p => p) ?? new Dictionary<string, Application>();
            }
            catch (System.Exception ex)
            {
                log.Error("Unable to prepare applications info data", ex);
                _applications = new Dictionary<string, Application>();
            }
        }

        /// <summary>
        /// Each helper is called while the list is built, so all seven tasks start together on the
        /// same record. Every helper writes a different set of Session fields.
        /// </summary>
        protected override List<Task> GetAdditionalInfoTasks(Session record)
        {
            return new List<Task>(new[]
            {
                GetPodAndSiteInfo(record),
                GetUserAdditionalInfo(record),
                GetPoolAdditionalInfo(record),
                GetSessionsGlobalList(record),
                GetFarmInfo(record),
                GetApplicationGlobalList(record),
                GetMachineActualName(record)
            });
        }

        private async Task GetPoolAdditionalInfo(Session record)
        {
            // When the pool is not found, the three pool fields keep their earlier values.
            var pool = await _poolService.GetRecordById(record.PoolId);
            if (pool != null)
            {
                record.SessionPoolName = pool.Name;
                record.SessionPoolDisplayName = pool.DisplayName; 
                record.DesktopSource = pool.MachineSource;
            }
        }

        private async Task GetUserAdditionalInfo(Session record)
        {
            var user = await _usersService.GetRecordById(record.UserId);
            if (user != null)
            {
                record.UserAndDomainName = user.DisplayName;
            }
        }

        private async Task GetMachineActualName(Session record)
        {
            record.MachineOrRDSServerDNS = await GetPoolMachineName(record);
        }
        
        /// <summary>
        /// RDS sessions look up the server by RdsServerId and use its Name. Other sessions look up
        /// the machine by MachineId and use its FQDN. The result is null when no record is found.
        /// </summary>
        private async Task<string> GetPoolMachineName(Session record)
        {
            if (record.IsRDS)
            {
                return (await IrdsDataService.GetRecordById(record.RdsServerId))?.Name;
            }
            return (await _machinesService.GetRecordById(record.MachineId))?.FQDN;
        }

        private async Task GetSessionsGlobalList(Session record)
        {
            var pod = await GetLocalPod();
            if (pod != null)
            {
                // Queries by the local pod id together with the session id. With no local pod,
                // HzGlobalSessionsList is left as it was.
                var session = await _globalSessionQuery.QueryByKeys(pod.Id, record.Id);
                record.HzGlobalSessionsList = session?.Id;
            }
        }

        /// <summary>
        /// Runs synchronously and returns a completed task. Each id is looked up in the name-keyed
        /// dictionary, and ids with no match are skipped. For example, ids [x, y] where only x
        /// matches give one display name and one GUID.
        /// </summary>
        private Task GetApplicationGlobalList(Session record)
        {
            if (record.ApplicationsInUseIds != null)
            {
                var apps = new List<string>();
                record.ApplicationsInUseGuidsList = new List<string>();
                foreach (var appId  in record.ApplicationsInUseIds)
                {
                    if (_applications.TryGetValue(appId, out Application app))
                    {
                       apps.Add(app.DisplayName);
                       record.ApplicationsInUseGuidsList.Add(app.Id);
                    }
                }
                // Joins the names with newlines. An empty list gives an empty string.
                record.ApplicationNames = string.Join("\n", apps);
            }

            return Task.CompletedTask;
        }

        private async Task GetFarmInfo(Session record)
        {
            var farm = await _farmService.GetRecordById(record.FarmId);
            // FarmName becomes null when the farm is not found, replacing any earlier value.
            record.FarmName = farm?.Name;
        }

        private async Task GetPodAndSiteInfo(Session record)
        {
            var pod = await GetLocalPod();
            if (pod != null)
            {
                // Uses the pod's Name when DisplayName is null.
                record.PodName = pod.DisplayName ?? pod.Name;
                var site = await GetSite(pod.SiteId);
                record.SiteName = site?.Name;
            }
        }
    }
}
