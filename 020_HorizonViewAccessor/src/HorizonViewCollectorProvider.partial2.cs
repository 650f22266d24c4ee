/*
 * Converts Horizon View API data into HorizonComputer and HorizonSession objects and keeps running
 * per-pool machine-state counts. BuildHVComputerObj merges machine, pod, user and machine-info
 * data, then calls SetPoolDetailsForComputerAndPoolMachineStates, which copies pool fields from
 * hpDictionary and raises one counter on the shared pool object, chosen by
 * GetMachineStateGroupFromHorizonMachine. For sessions, GetSessionsQueryWithSpec queries the
 * global session service for one pod, GetSessionsGlobalSummaryView keys those results by session
 * id, and CreateSessionDictionaryWithSessionData joins them with local sessions before updating
 * every computer in machineDictionary. Failures are logged, counted in _dataErrorCollector with
 * Interlocked, and passed to UpdateDataCollectionError instead of being rethrown.
 */
using HorizonCommon.HorizonObjects;
using log4net;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using CalnoRix.General;
using ZalriVio.Horizon.API;
using CalnoRix;
using HorizonCommon;
using HorizonViewAccessor.ViewApiService;

namespace HorizonViewAccessor
{
    public partial class HorizonViewCollectorProvider
    {
        /// <summary>
        /// Handles a fault raised while requesting machine info for a batch. It takes the rejected
        /// machine id from the fault detail and requests info again for the remaining ids. Any
        /// exception on the way, such as a fault without a readable detail, is logged as a warning
        /// and swallowed.
        /// </summary>
        private void TryToGetMachineInfos(FaultException ex, MachineId[] machineIds)
        {
            try
            {
                // Detail is declared only on the generic FaultException<T>, so it is read by
                // reflection. If the property or its id is missing, a null dereference throws and
                // the catch below logs it.
                object exceptionDetail = ex.GetType().GetProperty("Detail").GetValue(ex, null);
                MachineId notFoundMachineId = exceptionDetail.GetType().GetProperty("id").GetValue(exceptionDetail, null) as MachineId;

                log.Debug("TryToGetMachineInfos - removed id " + notFoundMachineId.id);

                List<MachineId> updateMachinesIds = new List<MachineId>();

                foreach (var machineId in machineIds)
                {
                    // Every entry equal to the rejected id is dropped, duplicates included, so the
                    // list can be shorter by more than one.
                    if (machineId.id.CompareTo(notFoundMachineId.id) != 0)
                    {
                        updateMachinesIds.Add(machineId);
                    }
                }

                var machineInfos = GetMachineInfosFromViewApi(updateMachinesIds.ToArray());
            }
            catch (Exception ex1)
            {
                log.Warn("Failed to get the not found id", ex1);
            }
        }

        /// <summary>
        /// Null-conditional reads let partial machine data produce null fields rather than
        /// exceptions. The method returns null only when an exception escapes, after logging it and
        /// counting it as a machine data error.
        /// </summary>
        private HorizonComputer BuildHVComputerObj(MachineNamesView machine, HorizonPod pod, ADUserOrGroupInfo user, MachineInfo mi)
        {
            try
            {
                HorizonComputer horizonComputer = new HorizonComputer
                {
                    Id = machine.id?.id,
                    MachineGuid = DecryptMachineId(machine.id?.id),
                    FQDN = machine.@base?.dnsName,
                    PoolId = machine.@base?.desktop != null ? machine.@base?.desktop.id : null,
                    SessionId = machine.@base?.session != null ? machine.@base?.session.id : null,
                    BasicState = machine.@base?.basicState,
                    ManagedMachineType = machine.@base?.type,
                    GuestOperatingSystem = machine.@base?.operatingSystem,
                    AgentVersion = machine.@base?.agentVersion,
                    RemoteExperienceAgentVersion = machine.@base?.remoteExperienceAgentVersion,
                    PrimaryConnectionServer = primaryConnectionServerName,
                    Name = machine.@base?.name,
                    SiteName = pod?.SiteName,
                    PodName = pod?.DisplayName,
                    HostName = machine?.managedMachineNamesData?.hostName,
                    AssignedUser = user?.@base?.displayName
                };

                // mi may be null, in which case creation time, clone error, maintenance mode,
                // vCenter, memory and power state keep their defaults.
                MachineManagedMachineData managedMachineData = mi?.managedMachineData;
                if (managedMachineData != null)
                {
                    horizonComputer.CreateTime = managedMachineData.createTime;
                    horizonComputer.CloningErrorMessage = managedMachineData.cloneErrorMessage;
                    horizonComputer.CloningErrorTime = managedMachineData.cloneErrorTime;
                    horizonComputer.MaintenanceMode = managedMachineData.inMaintenanceMode;
                    horizonComputer.VirtualCenter = managedMachineData.virtualCenterData?.virtualCenter?.id;
                    horizonComputer.Memory = managedMachineData.virtualCenterData?.memoryMB;
                    horizonComputer.PowerState = managedMachineData.virtualCenterData?.virtualMachinePowerState;
                    // lastMaintenanceTime is copied only when its Specified flag is set. Otherwise
                    // the serializer's default value would be stored as a real time.
                    if (managedMachineData.viewComposerData?.lastMaintenanceTimeSpecified ?? false)
                        horizonComputer.LastMaintenanceTime = managedMachineData.viewComposerData?.lastMaintenanceTime;
                }

                // Pool counters change here as a side effect, so building the same machine twice
                // counts it twice in its pool.
                SetPoolDetailsForComputerAndPoolMachineStates(horizonComputer);
                return horizonComputer;
            }
            catch (Exception ex)
            {
                log.Error("Failed during BuildHVComputerObj.", ex);
                if (this._dataErrorCollector != null)
                {
                    Interlocked.Increment(ref this._dataErrorCollector.MachineDataCollectionErrors);
                    Interlocked.Increment(ref this._dataErrorCollector.TotalErrors);
                }
                else
                {
                    log.Error("An error occured in BuildHVComputerObj - _dataErrorCollector == null");
                }
                UpdateDataCollectionError(NON_QUERY_ERROR);
            }
            return null;
        }

        /// <summary>
        /// Returns without any change when PoolId is empty or not in hpDictionary, so such machines
        /// get no pool names and add to no pool counter. For example, a machine whose BasicState is
        /// "connected" maps to AvailableInUse and raises AvailableMachinesInUse by one.
        /// </summary>
        private void SetPoolDetailsForComputerAndPoolMachineStates(HorizonComputer hvMachine)
        {
            if (hvMachine.PoolId.IsNullOrEmpty() || !hpDictionary.TryGetValue(hvMachine.PoolId, out HorizonPool horizonPool)) return;

            hvMachine.PoolName = horizonPool.Name;
            hvMachine.PoolDisplayName = horizonPool.DesktopPoolName;
            hvMachine.PoolNameForFolderPath = horizonPool.Name;
            hvMachine.Source = horizonPool.MachineSource;

            MachineStateGroup machineStateGroup = GetMachineStateGroupFromHorizonMachine(hvMachine);
            switch (machineStateGroup)
            {
                case MachineStateGroup.Available:
                    // Available machines are split between RDS and desktop counters, while
                    // AvailableMachines counts both kinds. The Unknown group raises no counter.
                    if (hvMachine.IsRdsServer)
                    {
                        horizonPool.AvailableRdsDesktopPoolMachines++;
                    }
                    else
                    {
                        horizonPool.AvailableDesktopPoolMachines++;
                    }
                    horizonPool.AvailableMachines++;
                    break;

                case MachineStateGroup.AvailableInUse:
                    horizonPool.AvailableMachinesInUse++;
                    break;

                case MachineStateGroup.UnAvailable:
                    horizonPool.ProblematicMachines++;
                    break;

                case MachineStateGroup.InProgress:
                    horizonPool.HZPreparingMachines++;
                    break;
            }
        }

        /// <summary>
        /// Reads State for RDS servers and BasicState otherwise, and compares case-insensitively.
        /// For example, "agent_unreachable" gives UnAvailable and "Customizing" gives InProgress.
        /// Null, empty or unlisted values give Unknown.
        /// </summary>
        private MachineStateGroup GetMachineStateGroupFromHorizonMachine(HorizonComputer hv)
        {
            string basicState = hv.IsRdsServer ? hv.State : hv.BasicState;
            if (!basicState.IsNullOrEmpty())
            {
                if (basicState.Equals(AVAILABLE, StringComparison.OrdinalIgnoreCase))
                    return MachineStateGroup.Available;

                if (basicState.Equals(DISCONNECTED, StringComparison.OrdinalIgnoreCase)
                    || basicState.Equals("CONNECTED", StringComparison.OrdinalIgnoreCase))
                    return MachineStateGroup.AvailableInUse;

                if (basicState.Equals("PROVISIONING_ERROR", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("UNASSIGNED_USER_DISCONNECTED", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("UNASSIGNED_USER_CONNECTED", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("ERROR", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("AGENT_UNREACHABLE", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("AGENT_ERR_DISABLED", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("AGENT_ERR_INVALID_IP", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("AGENT_ERR_NEED_REBOOT", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("AGENT_ERR_PROTOCOL_FAILURE", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("AGENT_ERR_DOMAIN_FAILURE", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("AGENT_CONFIG_ERROR", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("UNKNOWN", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("ALREADY_USED", StringComparison.OrdinalIgnoreCase)
                )
                    return MachineStateGroup.UnAvailable;

                // Startup, drain, maintenance and disabling states count as in progress rather
                // than unavailable.
                if (basicState.Equals("PROVISIONING", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("WAIT_FOR_AGENT", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("CUSTOMIZING", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("DELETING", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("AGENT_ERR_STARTUP_IN_PROGRESS", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("VALIDATING", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("AGENT_DRAIN_MODE", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("AGENT_DRAIN_UNTIL_RESTART", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("MAINTENANCE", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("DISABLE_IN_PROGRESS", StringComparison.OrdinalIgnoreCase) ||
                basicState.Equals("DISABLED", StringComparison.OrdinalIgnoreCase)
                    )
                    return MachineStateGroup.InProgress;
            }

            return MachineStateGroup.Unknown;
        }

        /// <summary>
        /// Takes the text after the last '/' and passes only that segment to URLEncrypt; an id
        /// "a/b/c" becomes URLEncrypt("c"). A null or empty id, or any failure, returns the input
        /// unchanged.
        /// </summary>
        private static string DecryptMachineId(string id)
        {
            string machineGuid = id;
            try
            {
                if (!string.IsNullOrEmpty(id))
                {
                    machineGuid = URLEncrypt(id.Split(new char[] { '/' }).Last());
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed during decrypting machine Id: " + id, ex);
            }

            return machineGuid;
        }

        /// <summary>
        /// Looks up the farm by FarmId, then the server by computer Id, and copies its health.
        /// Missing applications become newline-terminated names and semicolon-terminated ids: apps
        /// X and Y with ids 1 and 2 give "X\nY\n" and "1;2;". If either lookup misses, health is
        /// left unchanged and both strings end up empty.
        /// </summary>
        private void SetAdditionalDataFromFarmHealth(HorizonComputer horizonComputer)
        {
            StringBuilder missingApplications = new StringBuilder();
            StringBuilder missingApplicationIds = new StringBuilder();
            try
            {
                if (farmHealthDictionary.TryGetValue(horizonComputer.FarmId, out Dictionary<string, FarmHealthRDSServerHealthInfo> farmHealthRdsServerHealthInfo))
                {
                    if (farmHealthRdsServerHealthInfo.TryGetValue(horizonComputer.Id, out FarmHealthRDSServerHealthInfo farmHealthRDS))
                    {
                        horizonComputer.RdsServerHealth = farmHealthRDS.health;
                        if (farmHealthRDS.missingApplications != null)
                        {
                            foreach (var app in farmHealthRDS.missingApplications)
                            {
                                missingApplications.Append(app.name + Environment.NewLine);
                                missingApplicationIds.Append(app.id.id + ";");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here is counted as an infrastructure data error, not as a machine
                // error.
                log.VerboseFormat("Failed during retrieve 'GetMissingApplications' for Farm Id '" + horizonComputer.FarmId + "' and computer id " + horizonComputer.Id, ex);
                if (this._dataErrorCollector != null)
                {
                    Interlocked.Increment(ref this._dataErrorCollector.InfrastructureDataCollection);
                    Interlocked.Increment(ref this._dataErrorCollector.TotalErrors);
                }
                else
                {
                    log.Error("An error occured in SetAdditionalDataFromFarmHealth - _dataErrorCollector == null");
                }
                UpdateDataCollectionError(NON_QUERY_ERROR);
            }

            // These assignments run even after an exception, so names and ids appended before the
            // failure are still stored.
            horizonComputer.MissingApplications = missingApplications.ToString();
            horizonComputer.MissingApplicationIds = missingApplicationIds.ToString();
        }

        /// <summary>
        /// Each item of the untyped sequence is cast to SessionLocalSummaryView, so any other item
        /// type throws here. Sessions missing from the global map are built with a null global
        /// view. A repeated session Id makes Add throw. A null sequence returns an empty dictionary
        /// and leaves the computers unchanged.
        /// </summary>
        private Dictionary<string, HorizonSession> CreateSessionDictionaryWithSessionData(IEnumerable sessions, Dictionary<string, SessionGlobalSummaryView> sessionsGlobalSummaryViewDictionary)
        {
            Dictionary<string, HorizonSession> hvSessions = new Dictionary<string, HorizonSession>();
            if (sessions != null)
            {
                foreach (SessionLocalSummaryView session in sessions)
                {
                    // On cancellation the sessions built so far are returned and the computer
                    // update below is skipped.
                    if (this.cancellationTokenSource.IsCancellationRequested)
                    {
                        return hvSessions;
                    }

                    sessionsGlobalSummaryViewDictionary.TryGetValue(session.id.id, out SessionGlobalSummaryView sessionGlobalSummaryView);
                    var hzSession = BuildHZSessionObj(session, sessionGlobalSummaryView);
                    if (hzSession != null)
                    {
                        hvSessions.Add(hzSession.Id, hzSession);
                    }
                }

                // Runs only after every session has been processed without cancellation, and
                // covers all computers in machineDictionary, not just those that have a session.
                foreach (HorizonComputer computer in this.machineDictionary.Values)
                {
                    SetComputerSessionData(computer);
                }
            }
            return hvSessions;
        }

        /// <summary>
        /// Returns an empty map when podId is null or the query fails. Results of other types are
        /// skipped, and a session id that appears twice makes Add throw.
        /// </summary>
        private Dictionary<string, SessionGlobalSummaryView> GetSessionsGlobalSummaryView(PodId podId)
        {
            Dictionary<string, SessionGlobalSummaryView> result = new Dictionary<string, SessionGlobalSummaryView>();
            QueryResults sessionGlobalSummaryViews = GetSessionsQueryWithSpec(podId);
            if (sessionGlobalSummaryViews?.results != null)
            {
                foreach (var item in sessionGlobalSummaryViews.results)
                {
                    SessionGlobalSummaryView session = item as SessionGlobalSummaryView;
                    if (session != null)
                    {
                        result.Add(session?.id.id, session);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null when podId is null or the query fails. A null podId sends no timing metric.
        /// Errors are logged, counted as session errors and reported, but not rethrown.
        /// </summary>
        private QueryResults GetSessionsQueryWithSpec(PodId podId)
        {
            QueryResults sessionGlobalSummaryView = null;
            Stopwatch timer = new Stopwatch();
            string exception = "";
            if (podId != null)
            {
                try
                {
                    GlobalSessionQueryServiceQuerySpec querySpec;
                    String queryServiceName;

                    timer.Start();

                    querySpec = new GlobalSessionQueryServiceQuerySpec();
                    querySpec.pod = podId;
                    queryServiceName = "GlobalSessionQueryService";

                    // The service call is passed as a lambda to TryGetHorizonResponseValue
                    // together with the cancellation token, so the call runs under that helper's
                    // handling.
                    sessionGlobalSummaryView = TryGetHorizonResponseValue<QueryResults>((Retries) => sessionQueryService.queryService_QueryWithSpec(querySpec, null), queryServiceName, this.cancellationTokenSource.Token);
                    timer.Stop();
                }
                catch (Exception ex)
                {
                    timer.Stop();
                    exception = sxDebug.GetRecursiveException(ex);
                    log.Error("Failed to retrieve additional information for session, due to: ", ex);
                    if (this._dataErrorCollector != null)
                    {
                        Interlocked.Increment(ref this._dataErrorCollector.SessionDataCollectionErrors);
                        Interlocked.Increment(ref this._dataErrorCollector.TotalErrors);
                    }
                    else
                    {
                        log.Error("An error occured in GetSessionsQueryWithSpec - _dataErrorCollector == null");
                    }
                    // Unlike the other handlers, this one passes the exception itself rather than
                    // NON_QUERY_ERROR.
                    UpdateDataCollectionError(ex, false);
                }
                finally
                {
                    // Sent from finally, so both success and failure report elapsed time; the
                    // exception text stays empty on success.
                    SendTimingMetricAsync(podId.id, "api_invoke", "GlobalSessionQueryService_QueryWithSpec", "QueryService", "list", timer.ElapsedMilliseconds, exception, $"{nameof(GlobalSessionQueryServiceQuerySpec)}={nameof(GlobalSessionQueryServiceQuerySpec.pod)}");
                }
            }
            return sessionGlobalSummaryView;
        }
    }
}
