/*
 * Wraps a REST API whose paths sit under /rest: Login posts credentials as JSON and keeps the
 * returned token, and every getter then sends that token through the base class's GetData or
 * GetDataList. UpdateHorizonData starts sixteen list requests at once, waits for them all, and
 * copies each successful list into the shared RestHorizonData snapshot with the local time it was
 * stored. The other getters, which take ids, are called on demand and leave the snapshot
 * untouched. Login has to succeed before the getters run, because until then the token they pass
 * is null.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using HorizonRestProvider.HorizonObjectsData;

namespace HorizonRestProvider
{
    public class RestHorizonClient : BaseClient
    {
        /// <summary>
        /// Set only by a successful Login and read by every getter; a failed Login leaves whatever
        /// value it held before.
        /// </summary>
        private string Token;
        /// <summary>
        /// Created once in the constructor and then changed property by property, so anyone holding
        /// this reference sees each refresh without reading the property again.
        /// </summary>
        private RestHorizonData _horizonData;

        /// <summary>
        /// The setter is private, so outside code can read the snapshot but cannot swap it for
        /// another instance.
        /// </summary>
        public RestHorizonData RestHorizonData
        {
            get => _horizonData;
            private set => _horizonData = value;
        }

        /// <summary>
        /// The same HttpClient goes to the base constructor and is also stored in _httpClient, and
        /// a fresh, empty snapshot is created for UpdateHorizonData to fill.
        /// </summary>
        public RestHorizonClient(HttpClient httpClient) : base(httpClient)
        {
            this._httpClient = httpClient;
            RestHorizonData = new RestHorizonData();
        }

        /// <summary>
        /// Refreshes the snapshot one collection at a time; a collection whose request fails keeps
        /// its previous data and timestamp, so entries can differ in age after a partial failure.
        /// </summary>
        public async Task<bool> UpdateHorizonData()
        {
            // All sixteen requests start here before any await, so they run concurrently and all
            // use the Token value current at this moment.
            var localAccessGroupsTask = GetLocalAccessGroup();
            var federationPodsTask = GetFederationPods();
            var monitorPodsTask = GetMonitorPods();
            var poolsTask = GetDesktopPools();
            var machinesTask = GetMachines();
            var virtualCenterTask = GetVirtualCenters();
            var sitesTask = GetSites();
            var rdsServerTask = GetRDSServer();
            var applicationPoolsTask = GetApplicationPools();
            var connectionServersTask = GetConnectionServers();
            var certificatesTask = GetCertificates();
            var getConnectionServersMonitoringInfo = GetConnectionServersMonitoringInfo();
            var getLicensesInfo = GetLicensesInfo();
            var getFarmsTask = GetFarmsInfo();
            var getSessionsInfo = GetSessionsInfo();
            var getUsersGroupsLocalSummary = GetUsersGroupsLocalSummary();
            

            // If any request throws, Task.WhenAll rethrows and none of the assignments below run,
            // so the snapshot stays unchanged; otherwise every task has finished and each later
            // await only unwraps its result.
            await Task.WhenAll(localAccessGroupsTask, federationPodsTask, monitorPodsTask, poolsTask, machinesTask, virtualCenterTask,
                sitesTask, rdsServerTask, applicationPoolsTask, connectionServersTask, certificatesTask, getConnectionServersMonitoringInfo,
                getLicensesInfo, getFarmsTask, getSessionsInfo, getUsersGroupsLocalSummary);

            var localAccessGroups = await localAccessGroupsTask;
            // The property pattern fails both for a null result and for IsSuccess false. For
            // example, if only the pools request fails, Pools keeps its old Data while Machines
            // and the rest are replaced.
            if (localAccessGroups is { IsSuccess: true })
            {
                // DateTime.Now is read separately for each collection at the moment it is stored,
                // so timestamps inside one refresh can differ slightly and are in local time, not
                // UTC.
                RestHorizonData.LocalAccessGroups = new Data<AccessGroup>(localAccessGroups.Data, DateTime.Now);
            }

            var federationPodsResp = await federationPodsTask;
            if (federationPodsResp is { IsSuccess: true })
            {
                RestHorizonData.FederationPods = new Data<FederationPod>(federationPodsResp.Data, DateTime.Now);
            }


            var monitorPodsResp = await monitorPodsTask;
            if (monitorPodsResp is { IsSuccess: true })
            {
                RestHorizonData.MonitorPods = new Data<PodMonitorInfoV2>(monitorPodsResp.Data, DateTime.Now);
            }

            var desktopPoolsResp = await poolsTask;
            if (desktopPoolsResp is { IsSuccess: true })
            {
                RestHorizonData.Pools = new Data<DesktopPool>(desktopPoolsResp.Data, DateTime.Now);
            }

            var machinesResult = await machinesTask;
            if (machinesResult is { IsSuccess: true })
            {
                RestHorizonData.Machines = new Data<Machine>(machinesResult.Data, DateTime.Now);
            }

            var virtualCenterResult = await virtualCenterTask;
            if (virtualCenterResult is { IsSuccess: true })
            {
                RestHorizonData.VirtualCenters = new Data<VirtualCenterMonitorInfoV3>(virtualCenterResult.Data, DateTime.Now);
            }
            
            var sitesResult = await sitesTask;
            if (sitesResult is { IsSuccess: true })
            {
                RestHorizonData.Sites = new Data<Site>(sitesResult.Data, DateTime.Now);
            }

            var rdsServerResult = await rdsServerTask;
            if (rdsServerResult is { IsSuccess: true })
            {
                RestHorizonData.RDSServers = new Data<RDSServer>(rdsServerResult.Data, DateTime.Now);
            }

            var appPoolsResult = await applicationPoolsTask;
            var appPoolsResponse = appPoolsResult;
            if (appPoolsResponse is { IsSuccess: true })
            {
                RestHorizonData.ApplicationPools = new Data<ApplicationPool>(appPoolsResponse.Data, DateTime.Now);
            }

            var connectionServerResult = await connectionServersTask;
            if (connectionServerResult is { IsSuccess: true })
            {
                RestHorizonData.ConnectionServers = new Data<ConnectionServerInfo>(connectionServerResult.Data, DateTime.Now);
            }

            var certificatesResult = await certificatesTask;
            if (certificatesResult is { IsSuccess: true })
            {
                RestHorizonData.Certificates = new Data<Certificate>(certificatesResult.Data, DateTime.Now);
            }

            var connectionServersMonitoringInfoResult = await getConnectionServersMonitoringInfo;
            if (connectionServersMonitoringInfoResult is { IsSuccess: true })
            {
                RestHorizonData.ConnectionServersMonitorInfo = new Data<ConnectionServerMonitorInfo>(connectionServersMonitoringInfoResult.Data, DateTime.Now);
            }

            var licensesInfoResult = await getLicensesInfo;
            if (licensesInfoResult is { IsSuccess: true })
            {
                RestHorizonData.LicenseInfo = new Data<LicenseInfo>(licensesInfoResult.Data, DateTime.Now);
            }

            var farmsInfoResult = await getFarmsTask;
            if (farmsInfoResult is { IsSuccess: true })
            {
                RestHorizonData.Farms = new Data<FarmInfo>(farmsInfoResult.Data, DateTime.Now);
            }

            var sessionsInfoResult = await getSessionsInfo;
            if (sessionsInfoResult is { IsSuccess: true })
            {
                RestHorizonData.Sessions = new Data<SessionInfo>(sessionsInfoResult.Data, DateTime.Now);
            }

            var userOrGroupLocalSummaryResult = await getUsersGroupsLocalSummary;

            if (userOrGroupLocalSummaryResult is { IsSuccess: true })
            {
                RestHorizonData.UserOrGroupLocalSummary = new Data<UserOrGroupLocalSummaryInfo>(userOrGroupLocalSummaryResult.Data, DateTime.Now);
            }

            // Returns true whenever the method gets this far, even if every request failed; only
            // an exception signals failure, so callers must check each collection's timestamp to
            // see what was refreshed.
            return true;
        }

        /// <summary>
        /// Serializes an AuthRequest to a JSON string with JToken.FromObject, sends it as UTF-8
        /// application/json to /rest/login, and on success keeps the token from the response for
        /// later calls.
        /// </summary>
        public async Task<bool> Login(string domain, string username, string password)
        {
            var url = $"/rest/login";

            var payload = JToken.FromObject(new AuthRequest
            {
                Domain = domain,
                Username = username,
                Password = password
            }).ToString();

            var content = new StringContent(payload, Encoding.UTF8, "application/json");

            var response = await PostAsync<AuthResponse>(url, content);
            // The null check covers PostAsync returning no result at all; either case returns
            // false without touching Token.
            if (response != null && response.IsSuccess)
            {
                Token = response.Data.Token;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each list getter pairs a fixed path with the current Token; the version segment, such as
        /// v2 here or v3 for virtual centers, is part of the path, so moving to another API version
        /// means editing that string.
        /// </summary>
        public async Task<Result<List<PodMonitorInfoV2>>> GetMonitorPods()
        {
            return await GetDataList<PodMonitorInfoV2>($"/rest/monitor/v2/pods", Token);
        }

        public async Task<Result<List<FederationPod>>> GetFederationPods()
        {
            return await GetDataList<FederationPod>($"/rest/federation/v1/pods", Token);
        }
        /// <summary>
        /// Not part of UpdateHorizonData, so health metrics are fetched only when this is called
        /// directly.
        /// </summary>
        public async Task<Result<List<HealthMetrics>>> GetHealthMetics()
        {
            return await GetDataList<HealthMetrics>($"/rest/monitor/v1/health-metrics", Token);
        }

        public async Task<Result<List<AccessGroup>>> GetLocalAccessGroup()
        {
            return await GetDataList<AccessGroup>("/rest/config/v1/local-access-groups", Token);
        }

        public async Task<Result<List<DesktopPool>>> GetDesktopPools()
        {
            return await GetDataList<DesktopPool>("/rest/inventory/v7/desktop-pools", Token);
        }

        /// <summary>
        /// The pool id is appended to the path unchanged, so an empty id yields a request to the
        /// bare /rest/monitor/v1/desktops/ path.
        /// </summary>
        public async Task<Result<MonitorDesktopInfo>> GetMonitorInfo(string desktopPoolId)
        {
            return await GetData<MonitorDesktopInfo>($"/rest/monitor/v1/desktops/" + desktopPoolId, Token);
        }

        public async Task<Result<List<Machine>>> GetMachines()
        {
            return await GetDataList<Machine>("/rest/inventory/v5/machines", Token);
        }

        public async Task<Result<List<Site>>> GetSites()
        {
            return await GetDataList<Site>("/rest/federation/v1/sites", Token);
        }

        public async Task<Result<List<VirtualCenterMonitorInfoV3>>> GetVirtualCenters()
        {
            return await GetDataList<VirtualCenterMonitorInfoV3>($"/rest/monitor/v3/virtual-centers", Token);
        }

        /// <summary>
        /// The base VM id goes into the path and the vcenter id into the query string exactly as
        /// passed, with no URL encoding applied.
        /// </summary>
        public async Task<Result<BaseVMInfoV2>> GetSpecifiedBaseVm(string baseVmId, string vcenterId)
        {
            var url = $"/rest/external/v2/base-vms/" + baseVmId + "?vcenter_id=" + vcenterId;
            return await GetData<BaseVMInfoV2>(url, Token);
        }

        /// <summary>
        /// The base VM id and vcenter id are concatenated into the query string exactly as passed.
        /// </summary>
        public async Task<Result<List<BaseSnapshotInfoV2>>> GetBaseSnapshots(string basVmId, string vcenterId)
        {
            // With baseVmId "a" and vcenterId "b" the request is
            // /rest/external/v2/base-snapshots?base_vm_id=a&vcenter_id=b, returned as a list,
            // unlike the single-object GetSpecifiedBaseVm.
            var url = $"/rest/external/v2/base-snapshots?base_vm_id=" + basVmId + "&vcenter_id=" + vcenterId;
            return await GetDataList<BaseSnapshotInfoV2>(url, Token);
        }

        /// <summary>
        /// The pod id is placed into the path by string interpolation, so a null podId leaves an
        /// empty segment, giving /rest/federation/v1/pods//endpoints.
        /// </summary>
        public async Task<Result<List<Endpoint>>> GetEndpoints(string podId)
        {
            return await GetDataList<Endpoint>($"/rest/federation/v1/pods/{podId}/endpoints", Token);
        }
        
        public async Task<Result<List<RDSServer>>> GetRDSServer()
        {
            return await GetDataList<RDSServer>($"/rest/inventory/v2/rds-servers", Token);
        }

        public async Task<Result<List<ApplicationPool>>> GetApplicationPools()
        {
            return await GetDataList<ApplicationPool>($"/rest/inventory/v6/application-pools", Token);
        }
        public async Task<Result<List<ConnectionServerInfo>>> GetConnectionServers()
        {
            return await GetDataList<ConnectionServerInfo>($"/rest/config/v2/connection-servers", Token);
        }
        public async Task<Result<List<Certificate>>> GetCertificates()
        {
            return await GetDataList<Certificate>($"/rest/config/v2/connection-servers/certificates", Token);
        }
        public async Task<Result<List<ConnectionServerMonitorInfo>>> GetConnectionServersMonitoringInfo()
        {
            return await GetDataList<ConnectionServerMonitorInfo>($"/rest/monitor/v3/connection-servers", Token);
        }
        public async Task<Result<List<LicenseInfo>>> GetLicensesInfo()
        {
            return await GetDataList<LicenseInfo>($"/rest/config/v1/licenses", Token);
        }

        public async Task<Result<List<FarmInfo>>> GetFarmsInfo()
        {
            return await GetDataList<FarmInfo>($"/rest/inventory/v7/farms", Token);
        }
        public async Task<Result<List<SessionInfo>>> GetSessionsInfo()
        {
            return await GetDataList<SessionInfo>($"/rest/inventory/v2/sessions", Token);
        }
        public async Task<Result<List<UserOrGroupLocalSummaryInfo>>> GetUsersGroupsLocalSummary()
        {
            return await GetDataList<UserOrGroupLocalSummaryInfo>($"/rest/config/v4/users-or-groups-local-summary", Token);
        }
        /// <summary>
        /// The session id is concatenated into the query string as given. This and the two session
        /// getters below return lists filtered by that id and are never run by UpdateHorizonData.
        /// </summary>
        public async Task<Result<List<DisplayProtocolPerformanceInfo>>> GetDisplayProtocolPerformanceInfo(string sessionId)
        {
            var url = $"/rest/helpdesk/v1/performance/display-protocol?session_id="+ sessionId;
            return await GetDataList<DisplayProtocolPerformanceInfo>(url, Token);
        }

        public async Task<Result<List<GlobalSessionData>>> GetGlobalSessionData(string sessionId)
        {
            // Same shape as the display-protocol query, but served from the inventory
            // global-sessions endpoint.
            var url = $"/rest/inventory/v1/global-sessions?session_id="+ sessionId;
            return await GetDataList<GlobalSessionData>(url, Token);
        }
        public async Task<Result<List<RemoteApplication>>> GetRemoteApplication(string sessionId)
        {
            var url = $"/rest/helpdesk/v1/performance/remote-application?session_id="+ sessionId;
            return await GetDataList<RemoteApplication>(url, Token);
        }
        /// <summary>
        /// Fetched only on demand; gateways are not among the collections UpdateHorizonData stores.
        /// </summary>
        public async Task<Result<List<GatewayInfoV1>>> GetGateways()
        {
            // The path string is passed to GetDataList exactly as written, together with the
            // current Token.
            return await GetDataList<GatewayInfoV1>("rest/config/v1/gateways", Token);
        }
    }
}
