/*
 * Collects connection server records from a data service and enriches each one with license,
 * health, pod and site details from other services resolved through the service director.
 * InitContext loads the pod list and connection limit settings into fields that the per-record
 * enrichment reads later, so those lookups see null until it has run. For each record,
 * GetAdditionalInfoTasks returns three tasks that each fill a separate set of properties on the
 * same object. UpdateState copies fault state, keyed by FQDN, onto the connection server records
 * held in view data.
 */
using ZalriVio.Horizon.API.Data.HorizonAdmin.Entities;
using ZalriVio.Horizon.API.Interfaces;
using HorizonDataServices;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ZalriVio.Horizon.API.CollectorServices
{
    public class ConnectionServerCollectorService : ObservableCollectorServiceBase<ConnectionServer>, IStateService
    {
        private readonly IConnectionServerDataService _connectionServerDataService;
        private readonly IKeyedRecordService _connectionServerClusterNodeDataService;
        private readonly IStatusProvider _licenseInfoService;
        private readonly ZalriVio.Horizon.API.Interfaces.IPodFederationDataService _podFederationDataService;
        private readonly IItemProvider _licenseClusterDataService;
        /// <summary>
        /// Set by InitContext; while null, GetPodForConnectionServer returns null and the pod and
        /// site names are left unset.
        /// </summary>
        private IEnumerable<Pod> _pods;
        /// <summary>
        /// Set by InitContext; while null, health enrichment records a maximum connection count of
        /// 0.
        /// </summary>
        private ConnectionLimitSettings _licenseServerClusterData;

        /// <summary>
        /// Resolves the five data services once here; the pod list and limit settings are loaded
        /// later by InitContext.
        /// </summary>
        public ConnectionServerCollectorService(IServiceDirector serviceDirector) : base(serviceDirector)
        {
            _connectionServerDataService = serviceDirector.GetService <IConnectionServerDataService>();
            _connectionServerClusterNodeDataService = serviceDirector.GetService<IKeyedRecordService>();
            _licenseInfoService = serviceDirector.GetService<IStatusProvider>();
            _podFederationDataService = serviceDirector.GetService<ZalriVio.Horizon.API.Interfaces.IPodFederationDataService>();
            _licenseClusterDataService = serviceDirector.GetService<IItemProvider>();
        }

        protected override Task<IEnumerable<ConnectionServer>> GetRecordsInternal()
        {
            return _connectionServerDataService.GetAllRecords();
        }

        protected override async Task InitContext()
        {
            _pods = await _podFederationDataService.GetAllRecords();
            _licenseServerClusterData = await _licenseClusterDataService.FetchItem();
        }

        /// <summary>
        /// Each async method starts as the list is built, so the three tasks run concurrently
        /// against the same record. Each writes different properties, so the order in which they
        /// finish does not change the result.
        /// </summary>
        protected override List<Task> GetAdditionalInfoTasks(ConnectionServer connectionServer)
        {
            return new List<Task>()
            {
                GetConnectionServerNodeClusterData(connectionServer),
                GetConnectionServerHealthData(connectionServer),
                GetConnectionServerSiteData(connectionServer)
            };
        }

        private async Task GetConnectionServerSiteData(ConnectionServer connectionServer)
        {
            var pod = GetPodForConnectionServer(connectionServer);
            if (pod != null)
            {
                // SiteName becomes null when GetSite returns null, but PodName is still set from
                // the matched pod.
                var site = await GetSite(pod.SiteId);
                connectionServer.PodName = pod.DisplayName ?? pod.Name;
                connectionServer.SiteName = site?.Name;
            }
        }

        private async Task GetConnectionServerHealthData(ConnectionServer connectionServer)
        {
            // Looks up monitor data by record Id first and falls back to Name. If both lookups
            // fail, it only logs a warning and leaves the health fields unset.
            var connectionServerData = await _connectionServerClusterNodeDataService.GetRecordById(connectionServer.Id);
            if (connectionServerData == null)
            {
                log.Warn($"Unable to find Connection Server monitor info by ID for {connectionServer.FQDN}, trying by name: {connectionServer.Name}");
                connectionServerData = await _connectionServerClusterNodeDataService.GetRecordByKey(connectionServer.Name);
            }

            if (connectionServerData != null)
            {
                connectionServer.Valid = connectionServerData.Valid;
                connectionServer.certificateValid = connectionServerData.CertificateValid;
                connectionServer.CertificateExpirationDate = connectionServerData.CertificateValidTo;
                connectionServer.TotalConnections = connectionServerData.ConnectionCount;
                connectionServer.ConnectionServerHealthStatus = connectionServerData.Status;
                // Taken from the shared limit settings rather than the node record, so every
                // server gets the same value.
                connectionServer.MaxConnectionCount = _licenseServerClusterData?.MaxConnections ?? 0;
            }
            else
            {
                log.Warn($"Unable to find Connection Server monitor info for {connectionServer.FQDN} by ID or name");
            }
        }

        private async Task GetConnectionServerNodeClusterData(ConnectionServer connectionServer)
        {
            // FetchStatus takes no per-server argument; the record is used only as the target of
            // the copy and in the warning.
            var connectionServerLicenseData = await _licenseInfoService.FetchStatus();
            if (connectionServerLicenseData != null)
            {
                connectionServer.licensed = connectionServerLicenseData.Licensed;
                // ExpirationTime is treated as milliseconds since the Unix epoch and converted to
                // UTC; a value outside the range DateTimeOffset supports throws
                // ArgumentOutOfRangeException.
                connectionServer.LicenseExpirationDate = System.DateTimeOffset.FromUnixTimeMilliseconds(connectionServerLicenseData.ExpirationTime).UtcDateTime;
                connectionServer.DesktopLaunchingEnabled = connectionServerLicenseData.DesktopPoolLaunchEnabled;
                connectionServer.ApplicationLaunchingEnabled = connectionServerLicenseData.ApplicationPoolLaunchEnabled;
                connectionServer.InstantCloneEnabled = connectionServerLicenseData.InstantCloneEnabled;
                connectionServer.HelpDeskEnabled = connectionServerLicenseData.HelpDeskEnabled;
                connectionServer.LicenseUsageModel = connectionServerLicenseData.UsageModel;
                connectionServer.LicenseMode = connectionServerLicenseData.LicenseMode;
                connectionServer.licenseHealth = connectionServerLicenseData.LicenseHealth;
            }
            else
            {
                log.Warn("Enable to find license info for connection server " + connectionServer.FQDN);
            }
        }

        private Pod GetPodForConnectionServer(ConnectionServer connectionServer)
        {
            if (_pods == null)
            {
                return null;
            }

            // Example: "Cluster-East" becomes "cluster-east" and then "east". Lowercasing first
            // means the prefix is removed whatever its case, and Replace removes every occurrence
            // of "cluster-", not only a leading one.
            var clusterName = connectionServer.ClusterName?.ToLowerInvariant().Replace("cluster-", string.Empty);
            // Returns the first pod whose Description contains either the server Name or the
            // trimmed cluster name, ignoring case. Pods without a description never match, and
            // when several pods match, their order in _pods decides which is used.
            var pod =
                _pods.FirstOrDefault(p =>
                    p.Description != null &&
                        (p.Description.IndexOf(connectionServer.Name, System.StringComparison.OrdinalIgnoreCase) >= 0 ||
                        (clusterName != null && p.Description.IndexOf(clusterName, System.StringComparison.OrdinalIgnoreCase) >= 0)));
            return pod;
        }

        public void UpdateState(ViewData data)
        {
            foreach (var record in data.GetRecords<ConnectionServer>().Values)
            {
                // Fault state is looked up by FQDN, so records that share an FQDN receive the same
                // state.
                record.DataCollectionHorizonFaultsState.Update(_stateManager.GetFaultState(record.FQDN));
            }
        }
    }
}
