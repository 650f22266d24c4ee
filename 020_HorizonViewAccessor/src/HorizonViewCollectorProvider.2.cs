/*
 * Computes derived figures on a collected Horizon data snapshot and builds connection server
 * records from API queries. SetAggregatedData folds per-session application usage into
 * per-application counters. It then copies those counters onto each application, together with
 * published and available machine counts from the application's farm or pool. SetPodStatus adds
 * available pools and farms to the first pod. The query helpers fetch connection servers, security
 * servers, license and health data, log and count failures, and send timing telemetry, and
 * BuildHVConnectionServers merges their results into one HorizonConnectionServer per server id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using HorizonCommon;
using HorizonCommon.HorizonObjects;
using HorizonViewAccessor.ViewApiService;
using log4net;
using CalnoRix.General;
using HorizonComputer = HorizonCommon.HorizonObjects.HorizonComputer;
using HorizonPod = HorizonCommon.HorizonObjects.HorizonPod;

namespace HorizonViewAccessor
{
    public partial class HorizonViewCollectorProvider
    {
        /// <summary>
        /// Runs in two passes over the same snapshot. The first builds a map from application guid
        /// to aggregated counters out of the sessions, and the second writes those counters, plus
        /// machine counts, onto each application in data.Applications. The map is local and cleared
        /// at the end, so nothing carries over between calls.
        /// </summary>
        private void SetAggregatedData(HorizonViewData data)
        {
            var aggregatedDataPerApplication = new Dictionary<string, HorizonApplicationAggregatedData>();

            // Aggregates data for all applications
            foreach (var session in data.Sessions.Values)
            {
                // Sessions with a null or empty guid list contribute nothing. The list is comma
                // separated, so a session running two applications is counted once for each of
                // them.
                var appInUseGuids = session.ApplicationsInUseGuids;
                if (!string.IsNullOrEmpty(appInUseGuids))
                {
                    var sessionStateLower = session.State;
                    // The agent is looked up once per session and shared by every application guid
                    // of that session.
                    var agent = GetAgentFromId(session.RdsServerId);
                    var applicationGuids = appInUseGuids.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var appGuid in applicationGuids)
                    {
                        if (string.IsNullOrEmpty(appGuid))
                            continue;

                        // A state matches at most one of the two strings, so each session adds at
                        // most one to either counter. Other states count toward neither, but still
                        // add to UsersTotal below.
                        var connected    = (string.Equals(sessionStateLower, "Connected", StringComparison.InvariantCultureIgnoreCase))    ? 1 : 0;
                        var disconnected = (string.Equals(sessionStateLower, "Disconnected", StringComparison.InvariantCultureIgnoreCase)) ? 1 : 0;
                        
                        // Build the application aggregated data class with standard (non ACP) data
                        if (aggregatedDataPerApplication.ContainsKey(appGuid))
                        {
                            // This is an active session, update the counters
                            var appAggregatedData = aggregatedDataPerApplication[appGuid];
                            appAggregatedData.SessionActive += connected;
                            appAggregatedData.SessionDisconnected += disconnected;
                            // UsersTotal counts session-application pairs, not distinct users: two
                            // sessions running the same application add 2. A guid listed twice in
                            // one session's string is also counted twice.
                            appAggregatedData.UsersTotal += 1;
                            
                            // We were asked to calculate MachinesRunning also for standard application
                            appAggregatedData.CountOnRunningMachines(agent);

                            appAggregatedData.SessionKeys.Add(session.Id);
                        }
                        else
                        {
                            // The constructor seeds the counters with this first session's values,
                            // so a first connected session starts the entry at active 1,
                            // disconnected 0, users 1.
                            var appAggregatedData = new HorizonApplicationAggregatedData(connected, disconnected, 1);
                            appAggregatedData.CountOnRunningMachines(agent);
                            aggregatedDataPerApplication.Add(appGuid, appAggregatedData);
                            appAggregatedData.SessionKeys.Add(session.Id);
                        }
                    }
                }
            }
            
            // Aggregates session data for all applications
            foreach (var app in data.Applications.Values)
            {
                var interId = app.InterId;
                // Applications are keyed by InterId while sessions report guids, so the guid
                // derived from InterId joins the two. When that guid is null, or no session used
                // the application, the session fields on the application keep their earlier
                // values.
                var cuGuid = HorizonUtils.GetGuidFromId(interId);
                HorizonApplicationAggregatedData v;

                
                // We need the cuGuid to calculate the session count
                if (cuGuid != null)
                {
                    if (aggregatedDataPerApplication.TryGetValue(cuGuid, out v))
                    {
                        app.SessionActive = v.SessionActive;
                        app.SessionDisconnected = v.SessionDisconnected;
                        app.SessionTotal = v.SessionTotal;
                        app.UsersTotal = v.UsersTotal;
                        app.AmountOfMachinesApplicationRunningOn = v.AmountOfMachinesApplicationRunningOn;
                        // Machine ids and session keys are flattened into comma separated strings,
                        // so an application seen in sessions "s1" and "s2" ends with SessionKeys
                        // "s1,s2".
                        app.MachineIdsApplicationRunningOn = string.Join(",",v.RunningOnMachinesIds.ToArray());
                        app.SessionKeys = string.Join(",",v.SessionKeys.ToArray());
                    }
                    else
                    {
                        cdd5e4fddc09f1d4348e2628cdcacd96f.DebugFormat("In SetAggregatedData appId {0} cuGuid {1} was NOT found", interId, cuGuid);
                    }
                }
                else
                {
                    cdd5e4fddc09f1d4348e2628cdcacd96f.Debug("In SetAggregatedData cuGuid is null");
                }

                // We need a FarmId or PoolId to find out the machines it is sourced from
                var farmId = app.FarmId;
                // An application with a non-empty FarmId is treated as farm-sourced and every
                // other application as pool-sourced, even when its PoolId is empty.
                if (!string.IsNullOrEmpty(farmId))
                {
                    HorizonFarm farm;
                    if (c94f6148d2e9657f05ebf3a4d6c471428.TryGetValue(farmId, out farm))
                    {
                        cdd5e4fddc09f1d4348e2628cdcacd96f.DebugFormat("In SetAggregatedData appId {0} farmId {1} found farm, farm.RDSServerCount {2}", interId, farmId, farm.RDSServerCount);
                        
                        // If the farm id is not in the farm map, PublishedOnCount keeps its
                        // earlier value, while AvailableOnCount below is still recomputed.
                        app.PublishedOnCount = farm.RDSServerCount; // This marks the number of machines that the application is published on
                    }
                        
                    // Passing false selects the farm rule in CountEnabledAndAvailableMachinesOn,
                    // which counts enabled, unassigned machines rather than available ones.
                    app.AvailableOnCount = CountEnabledAndAvailableMachinesOn(c7c9f68fc9670e2b3cc0c1d37c719058d, farmId, interId, false);
                }
                 else
                {
                    var poolId = app.PoolId;
                    HorizonPool pool;
                    if (c53951699dab336c02d390148abcc6789.TryGetValue(poolId, out pool))
                    {
                        app.PublishedOnCount = pool.NumMachines;
                    }

                    // Passing true selects the pool rule, which counts machines flagged
                    // IsAvailable and ignores Enabled and AssignedApp.
                    app.AvailableOnCount = CountEnabledAndAvailableMachinesOn(c43ebad8d259741cf83171638a1273225, poolId, interId, true);
                }

                // The zero check prevents a division by zero, and with no published machines
                // Availability keeps its earlier value. For example, 3 available out of 4
                // published gives 3*100.0/4 = 75.
                if (app.PublishedOnCount != 0)
                {
                    app.Availability = (float) ((app.AvailableOnCount*100.0)/app.PublishedOnCount);
                }
            }

            aggregatedDataPerApplication.Clear();
        }

        /// <summary>
        /// Keeps the machine pairs whose ParentId equals sourceId, applies the pool or farm rule
        /// chosen by desktopPool, and counts only machines whose EnabledForApps list names
        /// applicationNameId. Only the HorizonComputer values are inspected, never the keys.
        /// </summary>
        private int CountEnabledAndAvailableMachinesOn(IEnumerable<KeyValuePair<string, HorizonComputer>> runningMachines, string sourceId, string applicationNameId, bool desktopPool)
        {
            int availableCounter;
            if (desktopPool)
            {
                // This is a desktop. We count available machines that belong to that desktop
                // and are enabled for the application
                availableCounter = runningMachines.Where(machine => machine.Value.ParentId == sourceId)
                    .Where(machine => machine.Value.IsAvailable).Count(machine => CheckIfServerEnabled(applicationNameId, machine.Value.EnabledForApps));
            }
            else
            {
                // We count machines of the farm which are enabled, unassigned and enabled for the application
                availableCounter = runningMachines.Where(machine => machine.Value.ParentId == sourceId && machine.Value.AssignedApp == null)
                    .Where(machine => machine.Value.Enabled)
                    .Count(machine => CheckIfServerEnabled(applicationNameId, machine.Value.EnabledForApps));
            }

            return availableCounter;
        }

        /// <summary>
        /// EnabledForApps is a semicolon separated list matched entry by entry with case-sensitive
        /// equality. For example, "app1;app2" gives true for "app2" but false for "app" or "APP2",
        /// and a null or empty list gives false.
        /// </summary>
        private bool CheckIfServerEnabled(string applicationNameId, string enabledForApps)
        {
            var isEnabled = false;
            if (!string.IsNullOrEmpty(enabledForApps))
            {
                isEnabled = enabledForApps.Split(new[] {';'}, StringSplitOptions.RemoveEmptyEntries).Contains(applicationNameId);
            }
            return isEnabled;
        }

        /// <summary>
        /// Only the first pod in data.Pods is updated, and nothing happens when Pods or its values
        /// are null or there are no pods. The counters are incremented from the pod's existing
        /// values rather than reset first.
        /// </summary>
        private void SetPodStatus(HorizonViewData data)
        {
            // ReSharper disable once StyleCop.SA1008
            var podToCalc = data.Pods?.Values?.FirstOrDefault();
            if (podToCalc == null)
            {
                return;
            }

            // Pools are counted without any pod filter, whereas farms below must match the pod's
            // DisplayName. A pool counts only when it is enabled and has at least one available
            // machine.
            foreach (var pool in data.Pools.Values)
            {
                if(pool.Enabled)
                {
                    if (pool.AvailableMachines > 0)
                    {
                        podToCalc.AvailableDesktopPools++;
                    }
                }
            }

            foreach (var farm in data.Farms.Values)
            {
                // The comparison is exact string equality, so a farm whose PodName differs only in
                // case is skipped.
                if (farm.PodName != podToCalc.DisplayName)
                {
                    continue;
                }

                if (!farm.Enabled)
                {
                    continue;
                }

                if (farm.AvailableMachines > 0)
                {
                    podToCalc.AvailableFarms++;
                }
            }
        }

        /// <summary>
        /// Produces one entry per connection server, keyed by its id, and a later entry with the
        /// same id replaces an earlier one. healthyServers may be empty and licenseInfo may be
        /// null, and BuildHVConnectionServer handles both.
        /// </summary>
        private Dictionary<string, HorizonConnectionServer> BuildHVConnectionServers(HorizonPod currentPod, Dictionary<string, ConnectionServerHealthInfo> healthyServers, LicenseInfo licenseInfo, IEnumerable<ConnectionServerInfo> connectionServersInfo)
        {
            cdd5e4fddc09f1d4348e2628cdcacd96f.Debug("Start BuildHVConnectionServers");

            var connectionServerInstances = new Dictionary<string, HorizonConnectionServer>();
            
            foreach (var connectionServerInfo in connectionServersInfo)
            {
                connectionServerInstances[connectionServerInfo.id.id] = BuildHVConnectionServer(healthyServers, connectionServerInfo, licenseInfo, currentPod);
            }
            cdd5e4fddc09f1d4348e2628cdcacd96f.Debug("End BuildHVConnectionServers");

            return connectionServerInstances;
        }

        /// <summary>
        /// Returns null when podId is null or its id is not a key of pods. BuildHVConnectionServer
        /// accepts a null pod and then leaves SiteName and PodName null.
        /// </summary>
        private HorizonPod GetRelevantPod(EntityId podId, IDictionary<string, HorizonPod> pods)
        {
            HorizonPod thisPod = null;
            if (podId != null)
            {
                if (pods.ContainsKey(podId.id))
                {
                    thisPod = pods[podId.id];
                }
            }
            return thisPod;
        }

        /// <summary>
        /// Returns an empty list when the query returns nothing, so callers get no connection
        /// servers rather than a null.
        /// </summary>
        private IEnumerable<ConnectionServerInfo> GetConnectionServers(Services connectionServer)
        {
            var cs = new List<ConnectionServerInfo>();
            Stopwatch sw = new Stopwatch();
            string exceptionMessage = "";
            try
            {
                sw.Start();
                var allConnectionServers = TryCachedQuery(i => connectionServer.ConnectionServer.ConnectionServer_List(), "ConnectionServer_List", CancellationToken.None);
                if (allConnectionServers != null && allConnectionServers.Length > 0)
                {
                    cs = allConnectionServers.ToList();
                    // When this flag is set, connection servers whose serverAddress equals a
                    // security server address are dropped from the result. The address must match
                    // exactly.
                    if (ce6c6978b132e35b5308684765c9bd528)
                    {
                        var securityServersAddresses = GetSecurityServers(connectionServer);
                        if (securityServersAddresses.Count > 0)
                        {
                            // Matches are gathered first and removed in a second loop, because
                            // removing from cs while enumerating it would throw.
                            var relevantServers = new List<ConnectionServerInfo>();
                            foreach (var server in cs)
                            {
                                if (server.general?.serverAddress != null)
                                {
                                    if (securityServersAddresses.Contains(server.general.serverAddress))
                                    {
                                        relevantServers.Add(server);
                                    }
                                }
                            }
                            foreach (var removedServer in relevantServers)
                            {
                                var removedFromList = cs.Remove(removedServer);
                            }
                        }
                    }
                }
                sw.Stop();
            }
            catch (Exception ex)
            {
                sw.Stop();
                // Failures are counted against connectivity collection and the total with
                // Interlocked, so concurrent updates to the shared counters are not lost. cs keeps
                // whatever it held when the exception was raised.
                exceptionMessage = sxDebug.GetRecursiveException(ex);
                cdd5e4fddc09f1d4348e2628cdcacd96f.Error("Failed during GetConnectionServers() due to: ", ex);
                if (_dataErrorCollector != null)
                {
                    Interlocked.Increment(ref _dataErrorCollector.ConnectivityDataCollection);
                    Interlocked.Increment(ref _dataErrorCollector.TotalErrors);
                }
                else
                    cdd5e4fddc09f1d4348e2628cdcacd96f.Error("An error occured in GetConnectionServers - _dataErrorCollector == null");
                CheckApiExceptionAndSetHVAvailabilityFlag(ex, false);
            }
            finally
            {
                // The finally block sends telemetry on both paths. It carries the elapsed time,
                // plus an empty message on success or the recursive exception text on failure.
                SendQueryTelemetry(LocalPodId?.id, "api_invoke", "ConnectionServer_List", "entityModel", "list", sw.ElapsedMilliseconds, exceptionMessage);
            }
            return cs;
        }

        /// <summary>
        /// Queries the API directly rather than through TryCachedQuery. A failure is logged and
        /// yields an empty set, which leaves the connection server list unfiltered.
        /// </summary>
        private HashSet<string> GetSecurityServers(Services connectionServer)
        {
            var securityServersAddresses = new HashSet<string>();
            try
            {
                var allSecurityServers = connectionServer.SecurityServer.SecurityServer_List();
                if (allSecurityServers != null)
                {
                    foreach (var securityServer in allSecurityServers)
                    {
                        if (securityServer?.general?.serverAddress != null)
                        {
                            // The set ignores duplicate addresses, so several security servers
                            // sharing one address add a single entry.
                            var securityServerIsAdded = securityServersAddresses.Add(securityServer.general.serverAddress);
                            cdd5e4fddc09f1d4348e2628cdcacd96f.VerboseFormat("GetSecurityServers - address: " + securityServer.general.serverAddress + " name: " + securityServer.general.name);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                cdd5e4fddc09f1d4348e2628cdcacd96f.Error("Failed during GetSecurityServers() due to: ", ex);
            }
            return securityServersAddresses;
        }
        
        /// <summary>
        /// Returns null on failure, after counting the error against infrastructure collection, and
        /// BuildHVConnectionServer then skips all license fields.
        /// </summary>
        private LicenseInfo GetLicenseInfo()
        {
            LicenseInfo licenseInfo = null;
            Stopwatch sw = new Stopwatch();
            string exceptionMessage = "";
            string methodName = "License_Get";
            try
            {
                sw.Start();
                // Unlike ConnectionServer_List, this query passes the token of
                // c6afac41f46a5bd49de28aa74bf85c6bb instead of CancellationToken.None.
                licenseInfo = TryCachedQuery(i => c80bcf0092d75fd2b688421da789e2497.License.License_Get(), methodName, c6afac41f46a5bd49de28aa74bf85c6bb.Token);
                sw.Stop();
            }
            catch (Exception ex)
            {
                sw.Stop();
                exceptionMessage = sxDebug.GetRecursiveException(ex);
                IncrementError(ex, methodName, "Failed during GetLicenseInfo() due to: ", ref _dataErrorCollector.InfrastructureDataCollection, "GetLicenseInfo");
                CheckApiExceptionAndSetHVAvailabilityFlag(ex, false);
            }
            finally
            {
                SendQueryTelemetry(LocalPodId?.id, "api_invoke", "License_Get", "entityModel", "list", sw.ElapsedMilliseconds, exceptionMessage);

            }
            return licenseInfo;
        }

        private Dictionary<string, ConnectionServerHealthInfo> GetHealthyServers()
        {
            // Keyed by server id so BuildHVConnectionServer can look up health by the
            // ConnectionServerInfo id, and a later entry with the same id replaces an earlier one.
            Dictionary<string, ConnectionServerHealthInfo> healthyServers = new Dictionary<string, ConnectionServerHealthInfo>();
            Stopwatch sw = new Stopwatch();
            string exceptionMessage = "";
            string methodName = "ConnectionServerHealth_List";
            try
            {
                sw.Start();
                var allHealth = TryCachedQuery(i => c80bcf0092d75fd2b688421da789e2497.ConnectionServerHealth.ConnectionServerHealth_List(), methodName, c6afac41f46a5bd49de28aa74bf85c6bb.Token);
                {
                    foreach (var health in allHealth)
                    {
                        healthyServers[health.id.id] = health;
                    }
                }
                sw.Stop();
            }
            catch (Exception ex)
            {
                sw.Stop();
                exceptionMessage = sxDebug.GetRecursiveException(ex);
                IncrementError(ex, methodName, "Failed during GetHealthyServers() due to: ", ref _dataErrorCollector.ConnectivityDataCollection, "GetHealthyServers");
                // On failure the returned dictionary holds only what was filled before the
                // exception. Servers missing from it get the fallback health status in
                // BuildHVConnectionServer.
                CheckApiExceptionAndSetHVAvailabilityFlag(ex, false);
            }
            finally
            {
                SendQueryTelemetry(LocalPodId?.id, "api_invoke", "ConnectionServerHealth_List", "entityModel", "list", sw.ElapsedMilliseconds, exceptionMessage);
            }
            return healthyServers;
        }

        /// <summary>
        /// Fills identity fields from the server info, then adds health data when the id has an
        /// entry in healthyServers and license data when license is non-null. Site and pod names
        /// come from currentPod.
        /// </summary>
        private HorizonConnectionServer BuildHVConnectionServer(IDictionary<string, ConnectionServerHealthInfo> healthyServers, ConnectionServerInfo connectionServerInfo, LicenseInfo license, HorizonPod currentPod)
        {
            HorizonConnectionServer ret = new HorizonConnectionServer
            {
                Id = connectionServerInfo.id?.id,
                ClusterGuid = GetConnectionServerClusterIdFromConnectionServerInfoId(connectionServerInfo.id?.id),
                Name = connectionServerInfo.general.name,
                Version = connectionServerInfo.general.version,
                serverAddress = connectionServerInfo.general?.serverAddress,
                FQDN = GetCSFQDN(connectionServerInfo.general),
                Enabled = connectionServerInfo.general.enabled,
                ExternalURL = connectionServerInfo.general?.externalURL
            };

            // A server with no id or no health entry gets the status held in
            // c71a4329dcf13d86176b9a3c6be239ce4 instead of health, certificate and connection
            // figures.
            if (connectionServerInfo.id != null && healthyServers.ContainsKey(connectionServerInfo.id.id))
            {
                var currentHealthyServer = healthyServers[connectionServerInfo.id?.id];
                ret.Valid = currentHealthyServer.certificateHealth?.valid;
                ret.CertificateExpirationDate = currentHealthyServer.certificateHealth?.expirationTime;
                ret.certificateValid = currentHealthyServer.certificateHealth?.valid;
                // Connection counts are set only when connection data is present, and otherwise
                // TotalConnections and MaxConnectionCount keep their defaults.
                if (currentHealthyServer.connectionData != null)
                {
                    ret.TotalConnections = currentHealthyServer.connectionData.numConnections;
                    ret.MaxConnectionCount = currentHealthyServer.connectionData.numConnectionsHigh;
                }
                ret.ConnectionServerHealthStatus = currentHealthyServer.status;
            }
            else
            {
                ret.ConnectionServerHealthStatus = c71a4329dcf13d86176b9a3c6be239ce4;
            }

            if (license != null)
            {
                ret.licensed = license.licensed;
                ret.LicenseExpirationDate = license.expirationTime;
                ret.DesktopLaunchingEnabled = license.desktopLaunchingEnabled;
                ret.ApplicationLaunchingEnabled = license.applicationLaunchingEnabled;
                ret.InstantCloneEnabled = license.instantCloneEnabled;
                ret.HelpDeskEnabled = license.helpDeskEnabled;
                ret.LicenseUsageModel = license.usageModel;
                ret.LicenseMode = license.licenseMode;
                ret.licenseHealth = license.licenseHealth;
            }

            ret.SiteName = currentPod?.SiteName;
            ret.PodName = currentPod?.DisplayName;

            return ret;
        }

        /// <summary>
        /// Turns a slash separated id into a "second\third" string by base64 decoding its second
        /// and third segments. For example, an id that splits into ["x", "p", "q"] yields
        /// Decrypt("p") + "\" + Decrypt("q"). Ids that are null, empty or have fewer than three
        /// segments come back unchanged.
        /// </summary>
        private static string GetConnectionServerClusterIdFromConnectionServerInfoId(string connectionServerId)
        {
            var returnValue = connectionServerId;

            try
            {
                if (string.IsNullOrEmpty(connectionServerId))
                {
                    return returnValue;
                }

                var parts = connectionServerId.Split('/');

                if (parts.Length >= 3)
                {
                    var p1 = Decrypt(parts[1]);
                    var p2 = Decrypt(parts[2]);
                    returnValue = p1 + "\\" + p2;
                }
            }
            catch (Exception ex)
            {
                // A segment that is not valid base64 makes Convert throw, and the error is logged.
                // The id is returned unchanged, because returnValue is only replaced after both
                // segments decode.
                cdd5e4fddc09f1d4348e2628cdcacd96f.Error("Failed during decrypting connection server Id: " + connectionServerId,ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Base64 decodes the string and reads the bytes with Encoding.Default. Each space is first
        /// turned into '+', then '=' padding is added to reach a multiple of four, so a
        /// 10-character input has remainder 2 and gets "==". A remainder of 1 gets "===", and such
        /// input throws in Convert.FromBase64String, which the caller catches.
        /// </summary>
        private static string Decrypt(string encrypted)
        {
            encrypted = encrypted.Replace(" ", "+");
            var mod4 = encrypted.Length % 4;
            if (mod4 > 0)
            {
                encrypted += new string('=', 4 - mod4);
            }

            var decrypted = Encoding.Default.GetString(Convert.FromBase64String(encrypted));
            return decrypted;
        }

        /// <summary>
        /// Formats a query's page size for log lines as " maxPageSize=N". The leading space lets it
        /// be appended to another message, and a null query gives an empty string.
        /// </summary>
        private string DumpQueryToLogs(QueryDefinition pagedQuery)
        {
            if (pagedQuery == null)
            {
                return "";
            }

            string messageFormat = " maxPageSize={0}";
            return String.Format(messageFormat, pagedQuery?.maxPageSize);
        }
    }
}
