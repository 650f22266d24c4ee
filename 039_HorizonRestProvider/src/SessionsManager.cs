/*
 * Builds the list of Session records from the session data already cached on the client, joining
 * each raw session entry with the cached pools, users, RDS servers, machines and farms, and with
 * two further client calls per session for global-session and remote-application data. The
 * caller's applications dictionary is used only to turn the names of remote applications into
 * GUIDs. Any exception in the loop ends the whole run: it is logged, the sessions built so far are
 * discarded, and a failed Result carrying the exception message is returned. On success the Result
 * holds one Session per cached session entry, in cache order.
 */
namespace HorizonRestProvider
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Net.Security;
    using System.Reflection;
    using System.Threading.Tasks;
    using ZalriVio.Horizon.API;
    using HorizonCommon;
    using HorizonRestProvider.HorizonObjectsData;
    using log4net;

    public class SessionsManager
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType); // Logger instance for logging within the class

        /// <summary>
        /// The two client calls are awaited one after another inside the loop, so ten cached
        /// sessions mean twenty awaited calls made in sequence.
        /// </summary>
        public async Task<Result<List<Session>>> GetSessions(RestHorizonClient restHorizonClient, Dictionary<string, Application> applicationsDictionary)
        {
            var sessions = new List<Session>();
            try
            {
                var restHorizonData = restHorizonClient.RestHorizonData;
                // Site and pod are looked up once because every session is stamped with the local
                // pod and site; with no local pod both stay null and the sessions get neither.
                var localPod = restHorizonData.FederationPods.ObjectsList.Find(fp => fp.Id.Equals(restHorizonData.LocalPodId));
                // Easier access to site
                var localSite = restHorizonData.Sites.ObjectsList.Find(s => null != localPod && s.Id.Equals(localPod.SiteId));

                foreach (var sessionInfo in restHorizonData.Sessions.ObjectsList)
                {
                    // Get relevant desktop pool info
                    var poolInfo = restHorizonData.Pools.ObjectsList.Find(dp => dp.Id == sessionInfo.DesktopPoolId);
                    // Check session type
                    var isThisSessionRDS = !string.IsNullOrEmpty(sessionInfo.RdsServerId);
                    // For RDS sessions MachineId holds the RDS server id instead of the machine
                    // id, so downstream code must check IsRDS before treating it as a machine.
                    var session = new Session
                    {
                        IsRDS = isThisSessionRDS,
                        Id = sessionInfo.Id,
                        MachineId = !isThisSessionRDS ? sessionInfo.MachineId : sessionInfo.RdsServerId
                    };
                    // When no cached pool matches DesktopPoolId, the pool name, display name and
                    // source all stay unset rather than failing the session.
                    if (poolInfo != null)
                    {
                        session.SessionPoolName = poolInfo.Name;
                        session.SessionPoolDisplayName = poolInfo.DisplayName;
                        session.DesktopSource = poolInfo.Source;
                    }

                    var userLocalSummaryInfo = restHorizonData.UserOrGroupLocalSummary.ObjectsList.Find(user => user.Id.Equals(sessionInfo.UserId));
                    if (userLocalSummaryInfo != null)
                    {
                        session.UserAndDomainName = userLocalSummaryInfo.Name;
                    }
                    // The DNS field comes from the RDS server's Name for RDS sessions and from the
                    // machine's DnsName otherwise; a missing match leaves it unset.
                    if (isThisSessionRDS)
                    {
                        var relevantRDSServerInfo = restHorizonData.RDSServers.ObjectsList.Find(rdsServer =>
                                               rdsServer.Id.Equals(sessionInfo.RdsServerId));
                        if (relevantRDSServerInfo != null)
                        {
                            session.MachineOrRDSServerDNS = relevantRDSServerInfo.Name;
                        }
                    }
                    else
                    {
                        var relevantMachine = restHorizonData.Machines.ObjectsList.Find(machine => machine.Id.Equals(sessionInfo.MachineId));
                        if (relevantMachine != null)
                        {
                            session.MachineOrRDSServerDNS = relevantMachine.DnsName;
                        }
                    }

                    session.AgentVersion = sessionInfo.AgentVersion;
                    if (sessionInfo.ClientData != null)
                    {
                        session.ClientVersion = sessionInfo.ClientData.Version;
                        session.ClientIP = sessionInfo.ClientData.Address;
                        session.ClientName = sessionInfo.ClientData.Name;
                    }
                    session.Type = sessionInfo.SessionType;
                    session.Protocol = sessionInfo.SessionProtocol;
                    session.State = sessionInfo.SessionState;
                    // StartTime must have a value, because a null one makes .Value throw and the
                    // catch then fails the whole call; the epoch milliseconds are read as UTC and
                    // shifted to the local time zone.
                    session.StartTime = DateTimeOffset.FromUnixTimeMilliseconds(sessionInfo.StartTime.Value).UtcDateTime.ToLocalTime();
                    session.DisconnectTime = sessionInfo.DisconnectedTime.HasValue
                        ? DateTimeOffset.FromUnixTimeMilliseconds(sessionInfo.DisconnectedTime.Value).UtcDateTime.ToLocalTime()
                        : (DateTime?)null;
                    session.LastSessionDurationMilliseconds = sessionInfo.LastSessionDurationMs;
                    // A null IdleDuration stays null rather than becoming zero, so callers can
                    // tell an unknown idle time apart from a zero one.
                    session.IdleDurationTime = sessionInfo.IdleDuration == null ? (long?)null : sessionInfo.IdleDuration.GetValueOrDefault();
                    session.UnauthenticatedAccessUser = sessionInfo.Unauthenticated;
                    if (sessionInfo.SecurityGatewayData != null)
                    {
                        session.SecurityGatewayName = sessionInfo.SecurityGatewayData.DomainName;
                        session.SecurityGatewayIPAddress = sessionInfo.SecurityGatewayData.Address;
                    }
                    if (localSite != null)
                    {
                        session.SiteName = localSite.Name;
                    }
                    if (localPod != null)
                    {
                        session.PodName = localPod.Name;
                    }
                    // Only the Id of the first global session is kept; a null, failed or empty
                    // result leaves HzGlobalSessionsList unset without failing the session.
                    var globalSessionResult = await restHorizonClient.GetGlobalSessionData(sessionInfo.Id);
                    if (globalSessionResult != null && globalSessionResult.IsSuccess && globalSessionResult.Data.Count > 0)
                    {
                        session.HzGlobalSessionsList = globalSessionResult.Data[0].Id;
                    }
                    // WindowsSessionId repeats the session Id, and MachineGuid always takes
                    // MachineId, even for RDS sessions where MachineId above took the RDS server
                    // id.
                    session.WindowsSessionId = sessionInfo.Id;
                    session.MachineGuid = sessionInfo.MachineId;
                    session.FarmId = sessionInfo.FarmId;
                    session.PoolId = sessionInfo.DesktopPoolId;
                    session.RdsServerId = sessionInfo.RdsServerId;
                    if (sessionInfo.FarmId != null)
                    {
                        // Farm ids are compared case-insensitively under the current culture,
                        // whereas the other lookups in this loop use exact comparisons.
                        var farmInfo = restHorizonClient.RestHorizonData.Farms.ObjectsList.Find(farm => farm.Id.Equals(sessionInfo.FarmId, StringComparison.CurrentCultureIgnoreCase));
                        if (farmInfo != null)
                        {
                            session.FarmName = farmInfo.Name;
                        }
                    }
                    var remoteApplicationResult = await restHorizonClient.GetRemoteApplication(sessionInfo.Id);
                    if (remoteApplicationResult != null && remoteApplicationResult.IsSuccess && remoteApplicationResult.Data.Count > 0)
                    {
                        // With two remote applications named A and B, ApplicationNames becomes
                        // "A\nB", ApplicationsInUseCount becomes "2", and the GUID list holds only
                        // the names that match an entry in the dictionary.
                        var applicationsInUseGuidsArray = remoteApplicationResult.Data.Select(ra => ra.Name).ToArray();
                        session.ApplicationNames = string.Join("\n", remoteApplicationResult.Data.Select(ra => ra.Name));
                        session.ApplicationsInUseGuidsList = GetListOfApplicationGuids(applicationsInUseGuidsArray, applicationsDictionary);
                        session.ApplicationsInUseCount = remoteApplicationResult.Data.Count.ToString();
                    }
                    sessions.Add(session);
                }
            }
            catch (Exception ex)
            {
                // The log gets the whole exception text through string formatting, while the
                // caller gets only ex.Message.
                string properties = string.Format("Failed to get sessions-{0}", ex);
                log.Error(properties);
                return new Result<List<Session>>() { IsSuccess = false,
                    ErrorMessage = ex.Message
                };
            }
            return new Result<List<Session>>() { IsSuccess = true, Data = sessions };
        }

        /// <summary>
        /// Each name is matched against the dictionary values by exact, case-sensitive Name, and
        /// the first match wins; names with no match are skipped, so the result can be shorter than
        /// the input, and a repeated name yields its GUID twice.
        /// </summary>
        private List<string> GetListOfApplicationGuids(string[] listOfApplicationNames, Dictionary<string, Application> applicationsDictionary)
        {
            if (listOfApplicationNames == null)
            {
                return new List<string>();
            }

            var guidList = new List<string>();

            foreach (var appName in listOfApplicationNames)
            {
                // Each lookup scans all the values because the dictionary's keys are not the
                // application names.
                var app = applicationsDictionary.Values.FirstOrDefault(a => a.Name == appName);
                if (app != null)
                {
                    string guid = HorizonUtils.GetGuidFromId(app.Id);
                    guidList.Add(guid);
                }
            }

            return guidList;
        }
    }
}
