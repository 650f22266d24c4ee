/*
 * Turns Horizon View API session summaries into HorizonSession records and builds pod and site
 * lookup data for the collector. BuildHVSessionObj maps the local summary and lets global session
 * data replace the application fields. It then resolves machine, pool and farm entries from shared
 * dictionaries and increments their session counters. Last, it can query display-protocol
 * performance, which writes onto the same session object. The pod helpers resolve each pod's
 * endpoints to bare server host names. The performance and site queries are timed, and each
 * attempt is passed to ElasticPerfomanceRecord in a finally block.
 */
using HorizonViewAccessor.ViewApiService;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using HorizonCommon.ZalriVioEvents;
using HorizonCommon.HorizonObjects;

using HorizonCommon;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Net.Http;
using HorizonViewAccessor.Extensions;
using HorizonViewAccessor.Constants;
using Enums = HorizonCommon.HorizonEnums;
using CalnoRix.General;



namespace HorizonViewAccessor
{
    public partial class HorizonViewCollectorProvider
    {
        /// <summary>
        /// Returns null after logging and reporting NonQueryError through
        /// InvokeUpdateCollectorStatus whenever any step throws. Each successful call increments
        /// the computer, pool and farm counters, so building the same session twice counts it
        /// twice.
        /// </summary>
        private HorizonSession BuildHVSessionObj(SessionLocalSummaryView session, SessionGlobalSummaryView globalSessionData)
        {
            const string NonQueryError = "Non Query Error";
            try
            {
                // The id is empty when the session has no reference data. isRDs stays true unless
                // a machine reference is present.
                var machineId = GetMachineOrRdsServerId(session, out bool isRDs);

                var sessionObj = new HorizonSession
                {
                    Id = session.id?.id,
                    WindowsSessionId = GetWindowsSessionIdFromDecryptedId(session.id?.id),
                    MachineId = machineId,
                    MachineGuid = GetHorizonMachineGuid(machineId),
                    IsRDS = isRDs,
                    UserAndDomainName = session.namesData?.userName,
                    MachineOrRDSServerDNS = session.namesData?.machineOrRDSServerDNS,
                    AgentVersion = session.namesData?.agentVersion,
                    DesktopSource = session.namesData?.desktopSource,
                    ClientIP = session.namesData?.clientAddress,
                    ClientName = session.namesData?.clientName,
                    ClientVersion = session.namesData?.clientVersion,
                    Type = session.sessionData?.sessionType,
                    Protocol = session.sessionData?.sessionProtocol,
                    State = session.sessionData?.sessionState,
                    StartTime = session.sessionData?.startTime,
                    DisconnectTime = session.sessionData?.disconnectTime,
                    LastSessionDurationMilliseconds = session.sessionData?.lastSessionDurationMS,
                    IdleDurationTime = session.sessionData?.idleDuration,
                    UnauthenticatedAccessUser = session.sessionData?.unauthenticated,
                    SecurityGatewayName = session.namesData?.securityGatewayDNS,
                    SecurityGatewayIPAddress = session.namesData?.securityGatewayAddress,
                    FarmName = session.namesData?.farmName,
                    FarmId = session.referenceData?.farm?.id,
                    PoolId = session.referenceData?.desktop?.id,
                    RdsServerId = session.referenceData?.rdsServer?.id,
                };
                _logger.DebugFormat(@"***HZ session UserAndDomainName {0} Id {1} WindowsSessionId {2} MachineGuid {3}",
                   sessionObj.UserAndDomainName, sessionObj.Id,
                   sessionObj.WindowsSessionId, sessionObj.MachineGuid);
                // Application fields are first filled from the local summary and are overwritten
                // below when global data exists.
                string[] applicationNames =
                  session.namesData?.applicationNames;
                sessionObj.ApplicationNames = GetApplicationNames(applicationNames);
                sessionObj.ApplicationsInUseGuids = GetApplicationGuids(applicationNames);
                // The count is the array length as text, for example two names give "2". A null
                // array gives "0".
                sessionObj.ApplicationsInUseCount = applicationNames?.Length.ToString() ?? "0";
                // With global data, the application fields come only from the global base names. A
                // null global list therefore clears them to empty text and "0", even if the local
                // summary had names.
                if (globalSessionData != null)
                {
                    sessionObj.EntitlementName = globalSessionData?.namesData?.entitlementName;
                    sessionObj.SiteName = globalSessionData?.namesData?.siteName;
                    sessionObj.PodName = globalSessionData?.namesData?.podName;
                    sessionObj.HzGlobalSessionsList = globalSessionData?.id.id;

                    applicationNames = globalSessionData?.namesData?.baseNames?.applicationNames;
                    sessionObj.ApplicationNames = GetApplicationNames(applicationNames);
                    sessionObj.ApplicationsInUseGuids = GetApplicationGuids(applicationNames);
                    sessionObj.ApplicationsInUseCount = applicationNames?.Length.ToString() ?? "0";
                    _logger.DebugFormat("***Session {0} Applications {1} Guids {2}", sessionObj.Id,
                        JoinStringList(applicationNames), sessionObj.ApplicationsInUseGuids);
                }

                // The computer is looked up by MachineId, so its UserSessions count grows by one
                // for each session built against it.
                var computer = GetHorizonSessionComputer(sessionObj);
                if (computer != null)
                {
                    computer.UserSessions += 1;
                }
                var sessionPoolId = session.referenceData?.desktop?.id;
                AssignSessionPoolNameById(sessionObj, sessionPoolId);
                // The flag is true when the session has a pool id. The farm's disconnected count
                // is then skipped, so a pooled session counts toward its pool and an unpooled one
                // toward its farm.
                AssignFarmDisconnectedSessionCount(sessionObj, !sessionPoolId.IsNullOrEmpty());
                // Runs synchronously and fills performance fields on sessionObj before it is
                // returned.
                GetSessionPerformanceAsync(sessionObj, session.id); //just pass reference
                return sessionObj;
            }
            catch (Exception ex)
            {
                _logger.Error(@"Failed during BuildHVSessionObj.", ex);
                InvokeUpdateCollectorStatus(NonQueryError);
            }
            return null;
        }

        /// <summary>
        /// Null or empty input gives an empty string; otherwise the items are joined with
        /// semicolons.
        /// </summary>
        private string JoinStringList(String[] items)
        {
            if (items == null || items.Count() == 0)
                return "";
            return String.Join(";", items);
        }

        /// <summary>
        /// Tries the by-name dictionary first and then the by-id dictionary, both keyed by the
        /// session's MachineId. It returns null when neither holds it, and the caller then skips
        /// the UserSessions increment.
        /// </summary>
        private HorizonComputer GetHorizonSessionComputer(HorizonSession session)
        {
            if (_horizonComputersByNameDictionary.TryGetValue(session.MachineId, out HorizonComputer compById))
            {
                return compById;
            }

            if (_horizonComputersByIdDictionary.TryGetValue(session.MachineId, out HorizonComputer compByName))
            {
                return compByName;
            }

            return null;
        }

        /// <summary>
        /// Increments the farm's DisconnectedSessions only when all of these hold: the session has
        /// a farm id, that farm is in the dictionary, the flag is false, and the state equals
        /// DISCONNECTED ignoring case.
        /// </summary>
        private void AssignFarmDisconnectedSessionCount(HorizonSession session, bool isSessionPoolIdNotValid)
        {
            if (!session.FarmId.IsNullOrEmpty())
            {
                if (_horizonFarmsDictionary.TryGetValue(session.FarmId, out HorizonFarm farm))
                {
                    if (!isSessionPoolIdNotValid)
                    {
                        if (!session.State.IsNullOrEmpty())
                        {
                            if (session.State.Equals(DISCONNECTED, StringComparison.OrdinalIgnoreCase))
                            {
                                farm.DisconnectedSessions++;
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// An empty pool id or an unknown pool leaves both pool name fields unset. A known pool
        /// also gets its DisconnectedSessions raised for a disconnected state.
        /// </summary>
        private void AssignSessionPoolNameById(HorizonSession session, string sessionPoolId)
        {
            if (!sessionPoolId.IsNullOrEmpty())
            {
                if (_horizonPoolsRecDictionary.TryGetValue(sessionPoolId, out HorizonPool pool))
                {
                    session.SessionPoolName = pool.Name;
                    session.SessionPoolDisplayName = pool.DesktopPoolName;
                    if (!session.State.IsNullOrEmpty())
                    {
                        if (session.State.Equals(DISCONNECTED, StringComparison.OrdinalIgnoreCase))
                        {
                            pool.DisconnectedSessions++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when performance collection is off or the session is disconnected.
        /// Otherwise it times only the API call, copies whichever statistics blocks are present,
        /// and records the elapsed time and error text in the finally block. The error text stays
        /// empty on success.
        /// </summary>
        private void GetSessionPerformanceAsync(HorizonSession session, SessionId sessionId)
        {
            if (!GetSessionPerformance || String.Compare(session.State, DISCONNECTED, StringComparison.OrdinalIgnoreCase) == 0)              
                return;
            var sw = new Stopwatch();
            var error = "";
            try
            {
                _logger.Debug(String.Format("Before query session performance for Id: {0} time {1}", session.UserAndDomainName, session.StartTime));
                sw.Start();
                var sessionPerformance = InvokeHorizonApiFunction(sessionService =>
                  sessionService.Performance_GetDisplayProtocolPerformanceData(sessionId),
              "Performance_GetDisplayProtocolPerformanceData",
              _horizonViewConnectionCancelation.Token);
                sw.Stop();
                _logger.Debug(String.Format("After query session performance for Id: {0} time {1}", session.UserAndDomainName, session.StartTime));
                // Each blast sub-block is copied only when present. A missing block leaves the
                // matching session fields at their earlier values.
                if (sessionPerformance?.blastPerformanceData != null)
                {
                    session.estimatedThroughput = sessionPerformance.blastPerformanceData.estimatedThroughput;
                    session.estimatedFPS = sessionPerformance.blastPerformanceData.estimatedFPS;
                    session.estimatedRTT = sessionPerformance.blastPerformanceData.estimatedRTT;
                    if (sessionPerformance.blastPerformanceData.blastSessionStatistics != null)
                    {
                        session.roundTripTime = sessionPerformance.blastPerformanceData.blastSessionStatistics.roundTripTime;
                        session.packetLossUplink = sessionPerformance.blastPerformanceData.blastSessionStatistics.packetLossUplink;
                        session.sessionBytesTransmitted = sessionPerformance.blastPerformanceData.blastSessionStatistics.bytesTransmitted;
                    }
                    if (sessionPerformance.blastPerformanceData.blastImagingStatistics != null)
                    {
                        session.framesPerSecond = sessionPerformance.blastPerformanceData.blastImagingStatistics.framesPerSecond;
                        session.blastImagingBytesReceived = sessionPerformance.blastPerformanceData.blastImagingStatistics.bytesReceived;
                        session.blastImagingBytesTransmitted = sessionPerformance.blastPerformanceData.blastImagingStatistics.bytesTransmitted;
                    }
                    if (sessionPerformance.blastPerformanceData.blastAudioStatistics != null)
                    {
                        session.blastAudioBytesReceived = sessionPerformance.blastPerformanceData.blastAudioStatistics.bytesReceived;
                        session.blastAudioBytesTransmitted = sessionPerformance.blastPerformanceData.blastAudioStatistics.bytesTransmitted;
                    }
                    if (sessionPerformance.blastPerformanceData.blastCDRStatistics != null)
                    {
                        session.blastCDRBytesReceived = sessionPerformance.blastPerformanceData.blastCDRStatistics.bytesReceived;
                        session.blastCDRBytesTransmitted = sessionPerformance.blastPerformanceData.blastCDRStatistics.bytesTransmitted;
                    }
                }
                // From PCoIP data, only the general statistics block is read.
                if (sessionPerformance?.pcoipPerformanceData != null)
                {
                    if (sessionPerformance.pcoipPerformanceData.pcoipGeneralStatistics != null)
                    {
                        session.durationSeconds = sessionPerformance.pcoipPerformanceData.pcoipGeneralStatistics.durationSeconds;
                        session.pcoipBytesReceived = sessionPerformance.pcoipPerformanceData.pcoipGeneralStatistics.bytesReceived;
                        session.pcoipBytesSent = sessionPerformance.pcoipPerformanceData.pcoipGeneralStatistics.bytesSent;
                        session.pcoipPacketsReceived = sessionPerformance.pcoipPerformanceData.pcoipGeneralStatistics.packetsReceived;
                        session.pcoipPacketsSent = sessionPerformance.pcoipPerformanceData.pcoipGeneralStatistics.packetsSent;
                        session.pcoipRxPacketsLost = sessionPerformance.pcoipPerformanceData.pcoipGeneralStatistics.rxPacketsLost;
                        session.pcoipTxPacketsLost = sessionPerformance.pcoipPerformanceData.pcoipGeneralStatistics.txPacketsLost;
                    }
                }
            }
            catch (Exception ex)
            {

                sw.Stop();
                // The recursive exception text goes into the performance record.
                // DisableGetSessionPerformance receives the exception.
                error = CalnoRix.General.sxDebug.GetRecursiveException(ex);
                _logger.Error(String.Format("Failed query session performance for Id: {0} time {1}", session.UserAndDomainName, session.StartTime), ex);
                DisableGetSessionPerformance(ex, false);
            }
            finally
            {
                ElasticPerfomanceRecord(sessionId?.id, "api_invoke", "Performance_GetDisplayProtocolPerformanceData", "entityModel", "seek",
               sw.ElapsedMilliseconds, error, null);
            }
        }
        /// <summary>
        /// Names are joined one per line. Null input gives an empty string.
        /// </summary>
        private static string GetApplicationNames(string[] applicationNames)
        {
            if (applicationNames == null)
                return string.Empty; 
           return string.Join("\n", applicationNames);
        }
        /// <summary>
        /// For each name, finds the first dictionary entry whose value equals it with
        /// case-sensitive ordinal comparison. That entry's key is converted to a GUID. Unknown
        /// names are dropped, and repeated names give repeated GUIDs. For example, with names
        /// ["A","B"] where only "A" is known, the result is a single GUID with no comma.
        /// </summary>
        private string GetApplicationGuids(string[] applicationNames)
        {
            if (applicationNames == null)
                return string.Empty;
            var ids = new List<string>();
            foreach (var appName in applicationNames)
            {

                // ContainsValue and FirstOrDefault each scan the whole dictionary, so the work
                // grows with names times entries.
                if (_horizonAppsRecDictionary.ContainsValue(appName))
                {
                    var pair = _horizonAppsRecDictionary.FirstOrDefault(x => x.Value == appName);
                    if (pair.Key != null) //value found in HZ descriptions
                    {
                        var id = HorizonUtils.GetGuidFromId(pair.Key);
                        ids.Add(id.ToString());
                    }
                }

            }
            return String.Join(",", ids.ToArray());
        }
        /// <summary>
        /// Falls back to the input unchanged when it is null or empty, when decryption throws, or
        /// when the decrypted text has fewer than two slash-separated parts.
        /// </summary>
        private static string GetWindowsSessionIdFromDecryptedId(string encryptedId)
        {
            var winId = encryptedId;
            try
            {
                if (!String.IsNullOrEmpty(encryptedId))
                {
                    // Only the segment after the last '/' is decrypted. A string with no '/' is
                    // decrypted whole.
                    string decrypted = DecryptSessionId(encryptedId.Split('/').Last());
                    var parts = decrypted.Split('/');
                    if (parts.Length >= 2)
                    {
                        // Takes the second slash-separated part up to its first '@'. For example,
                        // decrypted text "a/5@b" yields "5".
                        winId = (parts[1]).Split('@')[0];
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Failed during decrypting session Id: " + encryptedId, ex);
            }
            return winId;
        }

        /// <summary>
        /// A machine reference wins over an RDS server reference. isRds is false only when a
        /// machine reference exists, and it stays true even when nothing is found and the id is
        /// empty.
        /// </summary>
        private static string GetMachineOrRdsServerId(SessionLocalSummaryView session, out bool isRds)
        {
            isRds = true;
            if (session.referenceData == null)
                return string.Empty;            
            var machineId = session.referenceData.machine;
            if (machineId != null)
            {
                isRds = false;
                return machineId.id;
            }
            var rDSServerId = session.referenceData.rdsServer;
            if (rDSServerId != null)
            {
                return rDSServerId.id;
            }
            return string.Empty;
        }
        /// <summary>
        /// Produces one entry per pod returned. When the pod list call fails, GetPodList returns an
        /// empty array and the result is empty.
        /// </summary>
        private List<HorizonPodData> BuildHVPodData(Services service)
        {
            List<HorizonPodData> result = new List<HorizonPodData>();

            foreach (var pod in GetPodList(service))
            {
                var servers = GetServers(service, pod.endpoints);
                // An endpoint whose server name cannot be resolved is left out of
                // ConnectionServers rather than stored as empty.
                var hPod = new HorizonPodData() { Id = pod.id.id, Name = pod.displayName, ConnectionServers = servers };
                result.Add(hPod);
            }
            return result;
        }

        /// <summary>
        /// Maps site id to site name. On any failure the result stays an empty dictionary, because
        /// the assignment happens only after ToDictionary succeeds.
        /// </summary>
        private Dictionary<string, string> BuildHVSitesDictionary()
        {
            var result = new Dictionary<string, string>();
            var sw = new Stopwatch();
            var error = "";
            try
            {
                sw.Start();
                var sites = InvokeHorizonApiFunction(sessionService =>
                     sessionService.Site_List(),
                 "Site_List",
                 _horizonViewConnectionCancelation.Token);
                sw.Stop();
                if (sites != null)
                    result = sites.ToDictionary(x => x.id.id, x => x.name);
            }
            catch (Exception ex)
            {
                sw.Stop();
                error = CalnoRix.General.sxDebug.GetRecursiveException(ex);
                _logger.Error("Failed during sites names", ex);
                // A site listing failure is also passed to DisableGetSessionPerformance, the same
                // as a performance query failure.
                DisableGetSessionPerformance(ex, false);
            }
            finally
            {
                // The record is keyed by the local pod id, because site listing is not tied to one
                // session.
                ElasticPerfomanceRecord(LocalPodId?.id, "api_invoke", "Site_List", "entityModel", "list",
                sw.ElapsedMilliseconds, error, null);
            }
            return result;
        }

        /// <summary>
        /// Returns an empty array instead of throwing, so callers can enumerate the result
        /// directly.
        /// </summary>
        private static ICollection<PodInfo> GetPodList(Services service)
        {
            PodInfo[] pods = new PodInfo[0];
            try
            {
                pods = service.Pod.Pod_List();
            }
            catch (Exception ex)
            {
                // A failure whose message says pod federation is not enabled is still swallowed
                // but not logged.
                if (!ex.Message.Contains("PodFederation is not in ENABLED state for the local Pod"))
                    _logger.Error("Failed during retrieve pod list due to:", ex);
            }
            return pods;
        }

        /// <summary>
        /// Collects non-empty server names in endpoint order. GetEndpointServer handles its own
        /// errors, so the catch here covers enumerating the endpoints. Names gathered before such a
        /// failure are kept.
        /// </summary>
        private static List<string> GetServers(Services service, IEnumerable<PodEndpointId> endpoints)
        {
            List<string> serverList = new List<string>();
            try
            {
                foreach (var endpoint in endpoints)
                {
                    var server = GetEndpointServer(service, endpoint);
                    if (!server.IsNullOrEmpty())
                    {
                        serverList.Add(server);
                    }
                }

            }
            catch (Exception ex)
            {
                _logger.Error("Failed to get all Horizon connection servers data due to:", ex);
            }
            return serverList;
        }

        /// <summary>
        /// Returns an empty string when the endpoint lookup throws. A null endpoint or address also
        /// passes through GetServerName unchanged and gives null or empty.
        /// </summary>
        private static string GetEndpointServer(Services service, PodEndpointId id)
        {
            string serverName = string.Empty;
            try
            {
                var endpoint = service.PodEndpoint.PodEndpoint_Get(id);
                serverName = GetServerName(endpoint?.serverAddress);
            }
            catch (Exception ex)
            {
                _logger.Error("Failed during retrieve endpoint server address due to:", ex);
            }
            return serverName;
        }

        private static string GetServerName(string serverName)
        {

            if (!string.IsNullOrEmpty(serverName))
            {
                var slashIndex = serverName.IndexOf("/", StringComparison.Ordinal);
                if (slashIndex > -1)
                {
                    // Removes two characters past the first '/', which assumes the slash begins a
                    // "//" separator.
                    serverName = serverName.Remove(0, slashIndex + 2);
                }
                // An address with a path but no port keeps its path, because only a colon triggers
                // the cut.
                var dotsIndex = serverName.IndexOf(":", StringComparison.Ordinal);
                if (dotsIndex > -1)
                {
                    serverName = serverName.Remove(dotsIndex);
                }
            }

            return serverName;
        }
    }

}
