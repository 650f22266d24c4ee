/*
 * Turns Horizon View API results into HorizonComputer and HorizonPool objects and keeps the farm
 * and pool counters that summarise them. RDS server summaries become computers, which are also
 * counted into `_horizonPools` or `_horizonFarmsById` as they are built, so those dictionaries
 * need to be filled first. Desktop summaries are merged with optional settings and detail views
 * looked up by pool id. Access group names come from `_accessGroups`, which CollectAccessGroups
 * fills from the API. A builder that fails logs the error, bumps the shared error counters and
 * returns null, and the converters skip null results.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Diagnostics;


using System.Threading;
using System.Linq;
using sxDebug = CalnoRix.General.sxDebug;
using HorizonCommon.HorizonObjects;
using log4net;
using HorizonCommon;
using HorizonViewAccessor.ViewApiService;
// ReSharper disable RedundantAnonymousTypePropertyName

namespace HorizonViewAccessor
{
    public partial class HorizonViewCollectorProvider
    {

        /// <summary>
        /// Links an application to its farm only when the execution data names a farm already
        /// present in `_horizonFarmsById`. In that case it copies the farm's id and name and marks
        /// the application as RDS.
        /// </summary>
        private void AddPoolFarmId(ViewApiService.ApplicationInfo appInfo, HorizonCommon.HorizonObjects.HorizonApplication hzApp)
        {
            if (appInfo?.executionData?.farm != null)
            {
                if (_horizonFarmsById.TryGetValue(appInfo.executionData.farm.id, out var hzFarm))
                {
                    hzApp.FarmId = hzFarm.Id;
                    hzApp.FarmName = hzFarm.Name;
                    hzApp.IsRDS = true;

                    // A pool id the application already has wins; the farm's pool id only fills an
                    // empty one.
                    if (hzApp.PoolId.IsNullOrEmpty())
                    {
                        hzApp.PoolId = hzFarm.PoolId;
                    }
                }
            }
        }

        /// <summary>
        /// Elements are cast to RDSServerSummaryView, so the sequence must hold only that type. The
        /// result is keyed by computer Id, and Add throws on a repeated key.
        /// </summary>
        private Dictionary<string, HorizonComputer> ConvertRdsHostToHorizonComputer(System.Collections.IEnumerable reflectionObj, HorizonPod podInfo)
        {
            var retList = new Dictionary<string, HorizonComputer>();
            if (reflectionObj != null)
            {
                foreach (RDSServerSummaryView rdsHost in reflectionObj)
                {
                    // On cancellation the hosts gathered so far are returned, not an exception.
                    if (this.cancellationToken.IsCancellationRequested)
                        return retList;
                    // Hosts with no farm reference or an empty farm id are skipped entirely, so
                    // they are neither returned nor counted in any farm or pool total.
                    if (rdsHost.@base?.farm != null)
                    {
                        if (!rdsHost.@base.farm.id.IsNullOrEmpty())
                        {
                            HorizonComputer cmp = BuildHVRdsServerObj(rdsHost, podInfo);
                            // Null means the build threw and was already logged and counted.
                            if (cmp != null)
                                retList.Add(cmp.Id, cmp);
                        }
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Besides mapping fields, building has a side effect: the host is counted into pool or
        /// farm totals, so building the same host twice counts it twice. MachineGuid is derived
        /// from the same id used as Id.
        /// </summary>
        private HorizonComputer BuildHVRdsServerObj(RDSServerSummaryView hzRdsServer, HorizonPod podInfo)
        {
            try
            {
                var comp = new HorizonComputer()
                {
                    Id = hzRdsServer.id?.id,
                    MachineGuid = CreateGuid(hzRdsServer.id?.id),
                    Name = hzRdsServer.@base?.name,
                    FarmId = hzRdsServer.@base?.farm?.id,
                    PoolId = hzRdsServer.@base?.desktop?.id,
                    PrimaryConnectionServer = _primaryConnectionServer,
                    IsRdsServer = true
                };

                // Runtime, agent and settings blocks are each optional; a missing block leaves its
                // fields unset.
                if (hzRdsServer.runtimeData != null)
                {
                    comp.State = hzRdsServer.runtimeData.status;
                    comp.ServerLoadPreference = hzRdsServer.runtimeData.loadPreference;
                    comp.ServerLoadIndex = hzRdsServer.runtimeData.loadIndex;
                }
                if (hzRdsServer.agentData != null)
                {
                    comp.GuestName = hzRdsServer.agentData.dnsName;
                    comp.OperatingSystem = hzRdsServer.agentData.operatingSystem;
                    comp.AgentVersion = hzRdsServer.agentData.agentVersion;
                }

                if (hzRdsServer.settings != null)
                {
                    comp.RdsServerEnabled = hzRdsServer.settings.enabled;
                    // Stored as text, and null when the agent reports no max-session data.
                    comp.MaxSessionsConfigured = hzRdsServer.settings.agentMaxSessionsData?.maxSessionsSeenByAgent.ToString();
                }

                comp.FarmName = hzRdsServer.summaryData?.farmName;

                // Called after runtime, agent and settings data have been copied onto comp.
                SetRemoteConnectionsState(comp);

                comp.SiteName = podInfo?.SiteName;
                comp.PodName = podInfo?.DisplayName;

                // A host that belongs to a desktop pool is counted through the pool; only
                // pool-less hosts go to the farm counters.
                if (!comp.PoolId.IsNullOrEmpty())
                    AddMachineToPoolInfo(comp);
                else
                    AddRdsHostToFarmInfo(comp);

                return comp;
            }
            catch (Exception e)
            {
                _logger.Error("Failed during BuildHVRdsServerObj.", e);
                if (_dataErrorCollector != null)
                {
                    // Interlocked makes each increment atomic on counters held by the shared error
                    // collector.
                    Interlocked.Increment(ref _dataErrorCollector.MachineDataCollectionErrors);
                    Interlocked.Increment(ref _dataErrorCollector.TotalErrors);
                }
                else
                    _logger.Error("An error occured in BuildHVRdsServerObj - _dataErrorCollector == null");
                CreateErrorForSplunk(_ErrorCatAPIError);
            }
            return null;
        }

        /// <summary>
        /// Counts a host as available-in-use only when its session state is Available and it has at
        /// least one user session. Example: state Available, UserSessions 2, PoolId "p1" found in
        /// `_horizonPools` gives that pool's AvailableMachinesInUse +1. Without a pool id the
        /// host's farm is used. TotalMachines is not touched here.
        /// </summary>
        private void AddRdsHostToPoolInfo(HorizonCommon.HorizonObjects.HorizonComputer rdsServer)
        {
            if (!rdsServer.IsRdsServer) return;
            if (GetSessionState(rdsServer) == ComputerSessionState.Available && rdsServer.UserSessions > 0)
            {
                if (!(rdsServer.PoolId.IsNullOrEmpty()))
                {
                    if (this._horizonPools.TryGetValue(rdsServer.PoolId, out var horizonPool))
                        horizonPool.AvailableMachinesInUse += 1;
                }
                else if (_horizonFarmsById.TryGetValue(rdsServer.FarmId, out var farm))
                    farm.AvailableMachinesInUse += 1;
            }
        }

        private void AddRdsHostToFarmInfo(HorizonComputer rdsServer)
        {
            // Hosts with no farm id, or a farm not yet in the dictionary, are not counted at all.
            if (rdsServer.FarmId.IsNullOrEmpty() || !_horizonFarmsById.TryGetValue(rdsServer.FarmId, out var hFarm))
                return;

            //This should increase the AvailableMachines count or the machines in use, depends on the machine state.
            var stat = GetSessionState(rdsServer);
            // Example: a host in state Problem gives ProblematicMachines +1 and TotalMachines +1.
            // A state outside the four listed adds only to TotalMachines, so the per-state counts
            // can add up to less than the total.
            switch (stat)
            {
                case ComputerSessionState.Available:
                    hFarm.AvailableMachines += 1;
                    break;
                case ComputerSessionState.AvailableInUse:
                    hFarm.AvailableMachinesInUse += 1;
                    break;
                case ComputerSessionState.Problem:
                    hFarm.ProblematicMachines += 1;
                    break;
                case ComputerSessionState.HVRepPre:
                    hFarm.HZPreparingMachines += 1;
                    break;

                default:
                    break;
            }
            hFarm.TotalMachines++;
        }
        /// <summary>
        /// Settings and detail views are matched by pool id, and a missing entry passes null, which
        /// both helpers accept. Pool ids must be unique because Add throws on a repeat.
        /// </summary>
        private Dictionary<string, HorizonPool> ConvertDesktopToHorizonPool(System.Collections.IEnumerable views,
            Dictionary<string, ViewApiService.DesktopInfo> poolSettingsView,
            Dictionary<string, ViewApiService.DesktopDetailView> detailsView)
        {
            var retList = new Dictionary<string, HorizonPool>();

            if (views != null)
            {
                foreach (DesktopSummaryView pool in views)
                {
                    // Cancelling returns the pools built so far, before FixPoolsNames, so
                    // duplicate names stay unchanged in that case.
                    if (this.cancellationToken.IsCancellationRequested)
                        return retList;

                    ViewApiService.DesktopInfo hvCloudCapable = null;
                    if (poolSettingsView != null)
                        poolSettingsView.TryGetValue(pool.id.id, out hvCloudCapable);

                    ViewApiService.DesktopDetailView detailView = null;
                    if (detailsView != null)
                        detailsView.TryGetValue(pool.id.id, out detailView);

                    HorizonPool hp = BuildHVPoolObj(pool, hvCloudCapable, detailView);
                    if (hp != null)
                        retList.Add(hp.Id, hp);
                }

                // Runs only after every pool is built, because duplicates can only be found across
                // the whole set.
                FixPoolsNames(retList);
            }
            return retList;
        }

        /// <summary>
        /// Finds names shared by more than one pool and appends each pool's display name. Example:
        /// two pools named "Finance" with display names "Fin A" and "Fin B" become "Finance (Fin
        /// A)" and "Finance (Fin B)".
        /// </summary>
        private void FixPoolsNames(Dictionary<string, HorizonPool> pools)
        {
            // Holds the duplicated names, not a count. It is computed once before any renaming, so
            // changing names in the loop cannot affect which pools match.
            var count = pools.GroupBy(pair => pair.Value.Name).Where(pair => pair.Count() > 1).Select(pair => pair.Key).ToList();
            foreach (var item in pools.Values)
            {
                if (count.Contains(item.Name))
                {
                    item.Name = $"{item.Name} ({item.DesktopPoolName})";
                }
            }
        }

        /// <summary>
        /// Replaces `_accessGroups` only when the call returns a result; a null result keeps the
        /// previous dictionary. A repeated group id makes ToDictionary throw, which is handled like
        /// any other failure here.
        /// </summary>
        private void CollectAccessGroups()
        {
            var timer = new Stopwatch();
            // Stays empty on success, so the call log records no error text.
            var error = "";

            try
            {
                timer.Start();


                var accessGroups = Call<AccessGroupInfo[]>(AccessGroupList, "AccessGroup_List", cancellationToken.Token);
                if (accessGroups != null)
                    _accessGroups = accessGroups.ToDictionary(g => g.@base.id, g => g);

                timer.Stop();

            }
            catch (Exception e)
            {
                timer.Stop();
                error = sxDebug.GetRecursiveException(e);
                _logger.Error("Failed during retrieve GetAccessGroups", e);
                if (_dataErrorCollector != null)
                {
                    Interlocked.Increment(ref _dataErrorCollector.InfrastructureDataCollection);
                    Interlocked.Increment(ref _dataErrorCollector.TotalErrors);
                }
                else
                    _logger.Error("An error occured in GetAccessGroups - _dataErrorCollector == null");

                // Failures are counted as infrastructure errors rather than pool or machine
                // errors.
                CreateErrorForSplunk(e, false);

            }
            finally
            {

                // Runs in finally so the timing and any error text are logged whether the call
                // succeeded or failed. The timer was already stopped on both paths.
                LogAssestApiCall(LocalPodId?.id, "api_invoke", "AccessGroup_List", "entityModel", "list", timer.ElapsedMilliseconds, error, null);
            }


        }

        /// <summary>
        /// Maps a desktop summary to a pool; an absent enabled flag becomes false and an absent
        /// application count becomes 0.
        /// </summary>
        private HorizonPool BuildHVPoolObj(DesktopSummaryView desktop, ViewApiService.DesktopInfo desktopSettings, ViewApiService.DesktopDetailView detailView)
        {
            try
            {
                var hzPool = new HorizonPool()
                {
                    Id = desktop.id?.id,
                    Name = desktop.desktopSummaryData?.name,
                    DesktopPoolName = desktop.desktopSummaryData?.displayName,
                    Enabled = desktop.desktopSummaryData?.enabled == true,
                    Type = desktop.desktopSummaryData?.type,
                    MachineSource = desktop.desktopSummaryData?.source,
                    UserAssignment = desktop.desktopSummaryData?.userAssignment,
                    AccessGroupId = desktop.desktopSummaryData?.accessGroup?.id,
                    GlobalEntitlementId = desktop.desktopSummaryData?.globalEntitlement?.id,
                    ProvisioningEnabled = desktop.desktopSummaryData?.provisioningEnabled,
                    NumMachines = desktop.desktopSummaryData.numMachines,
                    FarmId = desktop.desktopSummaryData?.farm?.id,
                    PrimaryConnectionServer = _primaryConnectionServer,
                    SupportedSessionTypes = desktop.desktopSummaryData?.supportedSessionType,
                    AppsCount = desktop.desktopSummaryData?.applicationCount ?? 0
                }; // End of Pool Info

                // Case-insensitive, so "rds" also matches. A null Type compares as unequal, giving
                // false.
                hzPool.IsRDS = string.Compare(hzPool.Type, "RDS", StringComparison.InvariantCultureIgnoreCase) == 0;

                // Handling Access Group Name
                string accessGroupId = desktop.desktopSummaryData?.accessGroup?.id;
                // Depends on CollectAccessGroups having filled `_accessGroups`; an unknown id
                // leaves AccessGroupName unset.
                if (!accessGroupId.IsNullOrEmpty() && _accessGroups.TryGetValue(accessGroupId, out var group))
                {
                    hzPool.AccessGroupName = group.@base?.name;
                }

                // Both helpers return without changes when their view is null, so pools without
                // settings or details still get built.
                AddAdditionalPoolInfo(hzPool, desktopSettings);
                AddDetailedPoolInfo(hzPool, detailView);

                return hzPool;
            }
            catch (Exception e)
            {
                // Any exception counts as a pool collection error, and the null return makes the
                // caller drop this pool.
                _logger.Error("Failed during build HV Pool Object due to:", e);
                if (_dataErrorCollector != null)
                {
                    Interlocked.Increment(ref _dataErrorCollector.PoolDataCollectionErrors);
                    Interlocked.Increment(ref _dataErrorCollector.TotalErrors);
                }
                else
                    _logger.Error("An error occured in BuildHVPoolObj - _dataErrorCollector == null");

                CreateErrorForSplunk(_ErrorCatAPIError);
                return null;
            }
        }

        private void AddDetailedPoolInfo(HorizonPool hp, ViewApiService.DesktopDetailView viewObjs)
        {
            // Without detail data the operating system, domains, vCenter URL and modification time
            // stay unset.
            if (viewObjs?.desktopDetailData != null)
            {
                hp.OperatingSystem = viewObjs.desktopDetailData.operatingSystem;
                hp.SupportedDomains = viewObjs.desktopDetailData.supportedDomains;
                hp.VCenterUrl = viewObjs.desktopDetailData.vcenterUrl;
                hp.LastModifiedTime = viewObjs.desktopDetailData.lastModifiedTime;
            }
        }

        private void AddAdditionalPoolInfo(HorizonPool hp, ViewApiService.DesktopInfo viewObjs)
        {
            if (viewObjs == null)
                return;

            // Each settings group is optional and is copied only when present, so one missing
            // group does not block the others.
            if (viewObjs.desktopSettings != null)
            {
                hp.ImageQuality = viewObjs.desktopSettings.flashSettings?.quality;
                if (viewObjs.desktopSettings.logoffSettings != null)
                {
                    var lof = viewObjs.desktopSettings.logoffSettings;
                    hp.PowerLogoffPolicy = lof.powerPolicy;
                    hp.AutomaticLogoffPolicy = lof.automaticLogoffPolicy;
                    hp.AutomaticLogoffMinutes = lof.automaticLogoffMinutes;
                }

                if (viewObjs.desktopSettings.displayProtocolSettings != null)
                {
                    var dSett = viewObjs.desktopSettings.displayProtocolSettings;
                    hp.DefaultDisplayProtocol = dSett.defaultDisplayProtocol;
                    hp.AllowUsersToChooseProtocol = dSett.allowUsersToChooseProtocol;
                    hp.MaxNumberOfMonitors = dSett.pcoipDisplaySettings?.maxNumberOfMonitors;
                    // Reads the same PCoIP settings as the monitor count, so both are null when
                    // PCoIP settings are absent.
                    hp.VRamSizeMB = viewObjs.desktopSettings.displayProtocolSettings.pcoipDisplaySettings?.vRamSizeMB;
                }
            }

            // Automated desktop data is read even when desktopSettings is null, since the two
            // parts are independent.
            var automatedDesktopData = viewObjs.automatedDesktopData;
            if (automatedDesktopData != null)
            {
                // Null when there is no provisioning status. The instant-clone image fields below
                // are set only when instant-clone status exists.
                hp.LastProvisioningError = automatedDesktopData.provisioningStatusData?.lastProvisioningError;
                if (automatedDesktopData.provisioningStatusData?.instantCloneProvisioningStatusData != null)
                {
                    var instClone = automatedDesktopData.provisioningStatusData.instantCloneProvisioningStatusData;
                    hp.InstantClonePendingImageState = instClone.instantClonePendingImageState;
                    hp.InstantCloneCurrentImageState = instClone.instantCloneCurrentImageState;
                    hp.PendingImageParentVmId = instClone.pendingImageParentVm?.id;
                    hp.PendingImageParentVmPath = instClone.pendingImageParentVmPath;
                    hp.PendingImageSnapshotPath = instClone.pendingImageSnapshotPath;
                }
            }

        }
    }
}
