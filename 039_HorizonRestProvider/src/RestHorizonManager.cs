/*
 * Logs in to a Horizon connection server over HTTPS, pulls its REST data and turns it into a
 * RestViewData snapshot made of dictionaries keyed by Id. GetHorizonData runs GetRestData and then
 * lets HorizonRestLogic add derived data to that same object. GetRestData logs in, refreshes the
 * client's cached RestHorizonData, then asks each manager for its objects in a fixed order,
 * because later steps read earlier results: farms take the pools dictionary and sessions take the
 * applications dictionary. Only a pass with no exception is kept as LastHorizonViewData; errors
 * inside that pass are logged and a partly filled or empty result is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Reflection;
using System.Threading.Tasks;
using ZalriVio.Horizon.API;
using HorizonRestProvider.HorizonObjectsData;
using HorizonRestProvider.RestApi;

namespace HorizonRestProvider
{
    /// <summary>
    /// Per-type lists cached on the client, each paired with its refresh time; GetRestData reads
    /// the Farms and ApplicationPools lists from it and writes LocalPodId.
    /// </summary>
    public class RestHorizonData
    {
        public Data<FederationPod> FederationPods { get; set; }
        public Data<PodMonitorInfoV2> MonitorPods { get; set; }
        public Data<DesktopPool> Pools { get; set; }
        public Data<Machine> Machines { get; set; }
        public Data<AccessGroup> LocalAccessGroups { get; set; }
        public Data<Site> Sites { get; set; }
        public Data<VirtualCenterMonitorInfoV3> VirtualCenters { get; set; }
        public Data<RDSServer> RDSServers { get; set; }
        public Data<ApplicationPool> ApplicationPools { get; set; }
        public Data<ConnectionServerInfo> ConnectionServers { get; set; }
        public Data<Certificate> Certificates { get; set; }
        public Data<ConnectionServerMonitorInfo> ConnectionServersMonitorInfo { get; set; }
        public Data<LicenseInfo> LicenseInfo { get; set; }
        public Data<FarmInfo> Farms { get; set; }
        public Data<SessionInfo> Sessions { get; set; }
        public Data<UserOrGroupLocalSummaryInfo> UserOrGroupLocalSummary { get; set; }

        /// <summary>
        /// Written by GetRestData from the pods manager only when the pod query succeeds; a failed
        /// query leaves the earlier value in place.
        /// </summary>
        public string LocalPodId { get; set; }
    }

    public class Data<T>
    {
        public List<T> ObjectsList { get; set; }
        public DateTime LastUpdateTime { get; set; }

        /// <summary>
        /// Stores the given list reference itself, so later changes to that list are seen through
        /// ObjectsList.
        /// </summary>
        public Data(List<T> data, DateTime lastUpdateTime)
        {
            ObjectsList = data;
            LastUpdateTime = lastUpdateTime;
        }
    }

    public class RestHorizonManager
    {
        /// <summary>
        /// One shared log4net logger, named after the declaring type, for every instance.
        /// </summary>
        private static readonly log4net.ILog logger =
            log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private string _baseUrl;
        private RestHorizonClient _client;
        private IConnectionServerSelector _connectionSelector;

        private PodsManager _poods;
        private PoolsManager _pools;
        private VDIComputersManager _vdiComputers;
        private ConnectionServersManager _connectionServers;
        private RDSServersManager _rdsServers;
        private FarmsManager _farms;
        private ApplicationsManager _applications;
        private SessionsManager _sessions;
        private HorizonRestLogic _horizonRestLogic;

        private readonly UagManager _uag;

        private string _domain;
        private string _username;
        private string _password;
        private RestViewData _lastHorizonViewData;

        public RestHorizonManager(string apiUrl, string domain, string username, string password, string uagUsername, string uagPassword)
        {
            // The scheme is added here, so apiUrl is expected as a host name, optionally with a
            // port, and not as a full URL.
            _baseUrl = $"https://{apiUrl}";
            _domain = domain;
            _username = username;
            _password = password;
            // A server certificate is accepted only when the platform reports no SSL policy
            // errors, so a self-signed or name-mismatched certificate makes the requests fail.
            var httpHandler = new HttpClientHandler
            {
                ServerCertificateCustomValidationCallback = (httpReq, cert, chain, err) => err == SslPolicyErrors.None
            };

            // Every request sent through this client is cancelled once it runs past 30 seconds.
            var httpClient = new HttpClient(httpHandler)
            {
                BaseAddress = new Uri(_baseUrl),
                Timeout = TimeSpan.FromSeconds(30)
            };
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            _client = new RestHorizonClient(httpClient);
            _connectionSelector = new DefaultConnectionServerSelector();

            _poods = new PodsManager();
            _pools = new PoolsManager();
            _vdiComputers = new VDIComputersManager();
            _connectionServers = new ConnectionServersManager();
            _rdsServers = new RDSServersManager();
            _farms = new FarmsManager();
            _applications = new ApplicationsManager();
            _sessions = new SessionsManager();
            _horizonRestLogic = new HorizonRestLogic();

            // The UAG manager exists only when a UAG user name is given; the password is not
            // checked, and UagIsEnabled reports the result.
            if (!string.IsNullOrEmpty(uagUsername))
            {
                _uag = new UagManager(uagUsername, uagPassword);
            }
        }

        public bool UagIsEnabled => _uag != null;

        public async Task<RestViewData> GetHorizonData()
        {
            RestViewData horizonData = await GetRestData();
            SetAdditionalData(horizonData);

            return horizonData;
        }

        public async Task<RestViewData> GetRestData()
        {
            var retVal = new RestViewData();

            // When login or the refresh fails, the new, empty RestViewData is returned and
            // LastHorizonViewData keeps its previous snapshot.
            bool success = await _client.Login(_domain, _username, _password);
            if (!success)
            {
                logger.Error($"Failed to login to {_domain}");
                return retVal;
            }

            // Refreshes _client.RestHorizonData; the farm and application steps below read its
            // lists directly, so this has to succeed first.
            success = await _client.UpdateHorizonData();
            if (!success)
            {
                logger.Error($"Failed to UpdateHorizonData ");
                return retVal;
            }

            try
            {
                // Pods come first; on success the local pod id the manager found is copied into
                // the client's shared data.
                var podsResult = await _poods.GetPods(_client, _connectionSelector);
                if (podsResult.IsSuccess)
                {
                    // ToDictionary throws on a duplicate or null Id; the exception reaches the
                    // catch below, later fields stay unset and the snapshot is not stored.
                    retVal.Pods = podsResult.Data.ToDictionary(p => p.Id);
                    _client.RestHorizonData.LocalPodId = _poods.LocalPodID;
                }

                var poolsResult = await _pools.GetPools(_client);
                if (poolsResult.IsSuccess)
                {
                    retVal.Pools = poolsResult.Data.ToDictionary(p => p.Id);
                }

                var computersResult = await _vdiComputers.GetVDIComputers(_client);
                if (computersResult.IsSuccess)
                {
                    retVal.Computers = computersResult.Data.ToDictionary(p => p.Id);
                }

                // These two calls are synchronous and their Data goes straight into dictionaries,
                // so a null list throws into the catch below.
                var connectionServersResult = _connectionServers.GetConnectionServers(_client);
                retVal.ConnectionServers = connectionServersResult.Data.ToDictionary(p => p.Id);

                var rdsServersResult = _rdsServers.GetRDSServers(_client);
                retVal.RDSComputers = rdsServersResult.Data.ToDictionary(p => p.Id);

                // Has to run after the pools step because it receives retVal.Pools along with the
                // cached farm list.
                var farmsResult = _farms.GetFarms(_client.RestHorizonData.Farms.ObjectsList, _client.RestHorizonData, retVal.Pools);
                retVal.Farms = farmsResult.Data.ToDictionary(p => p.Id);

                var applicationsResult = _applications.GetApplications(_client.RestHorizonData.ApplicationPools.ObjectsList);
                retVal.Applications = applicationsResult.Data.ToDictionary(p => p.Id);

                // Has to run after the applications step, since the sessions manager is given
                // retVal.Applications.
                var sessionsResult = await _sessions.GetSessions(_client, retVal.Applications);
                if (sessionsResult.IsSuccess)
                {
                    retVal.Sessions = sessionsResult.Data.ToDictionary(p => p.Id);
                }

                // UAG data is fetched only when a UAG account was configured; otherwise retVal.Uag
                // stays unset.
                if (UagIsEnabled)
                {
                    var gagResult = await _uag.GetUag(_client);
                    if (gagResult.IsSuccess)
                    {
                        retVal.Uag = gagResult.Data.ToDictionary(p => p.Id);
                    }

                }

                // Reached only when every step above finished without throwing, so a partly built
                // result never replaces the last full snapshot.
                _lastHorizonViewData = retVal;
            }
            catch (Exception E)
            {
                logger.Error($"Failed to GetHorizonData-{E} ");
            }

            return retVal;
        }

        /// <summary>
        /// An exception from HorizonRestLogic is logged and swallowed, so GetHorizonData still
        /// returns the REST data, possibly without some derived values.
        /// </summary>
        private void SetAdditionalData(RestViewData horizonData)
        {
            try
            {
                _horizonRestLogic.SetAdditionalDataRest(horizonData);
            }
            catch (Exception E)
            {
                logger.Error("Failed to SetAdditionalData",E);
            }
        }

        /// <summary>
        /// Null until the first GetRestData call completes its whole try block.
        /// </summary>
        public RestViewData LastHorizonViewData
        {
            get { return _lastHorizonViewData; }
            private set { _lastHorizonViewData = value; }
        }
    }
}
