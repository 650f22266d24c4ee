using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ZalriVio.Horizon.API;
using HorizonRestProvider.HorizonObjectsData;
using log4net;

namespace HorizonRestProvider
{
    public class PoolsManager
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public async Task<Result<List<Pool>>> GetPools(RestHorizonClient restHorizonClient)
        {
            var pools = new List<Pool>();
            try
            {
                RestHorizonData restHorizonData = restHorizonClient.RestHorizonData;
                var desktopPools = restHorizonData.Pools.ObjectsList;
                foreach (var desktopPool in desktopPools)
                {
                    Result<BaseVMInfoV2> vmResult = await GetBaseVM(restHorizonClient, desktopPool);
                    Result<BaseSnapshotInfoV2> snapshotResult = await GetBaseSnapshot(restHorizonClient, desktopPool);

                    BaseVMInfoV2 baseVmInfo = vmResult.IsSuccess ? vmResult.Data : null;
                    BaseSnapshotInfoV2 baseSnapshotInfo = snapshotResult.IsSuccess ? snapshotResult.Data : null;

                    var convertedPool = ConvertToPool(desktopPool, restHorizonClient.RestHorizonData, baseVmInfo, baseSnapshotInfo);
                    pools.Add(convertedPool);
                }
            }
            catch (Exception ex)
            {
                Log.Error(string.Format($"Failed to get pools-{ex}"));
                return new Result<List<Pool>> { IsSuccess = false, ErrorMessage = ex.Message };
            }

            return new Result<List<Pool>> { IsSuccess = true, Data = pools };
        }

        private async Task<Result<BaseVMInfoV2>> GetBaseVM(RestHorizonClient restHorizonClient, DesktopPool pool)
        {
            string snapshotId = pool.ProvisioningStatusData != null
                ? pool.ProvisioningStatusData.InstantClonePendingImageSnapshotId
                : string.Empty;
            string parentVmId = pool.ProvisioningStatusData != null
                ? pool.ProvisioningStatusData.InstantClonePendingImageParentVmId
                : string.Empty;
            string vcenterId = pool.VcenterId;

            if (!string.IsNullOrEmpty(parentVmId) && !string.IsNullOrEmpty(vcenterId))
            {
                Result<BaseVMInfoV2> getBaseVmResult = await restHorizonClient.GetSpecifiedBaseVm(parentVmId, vcenterId);
                return getBaseVmResult;
            }

            return new Result<BaseVMInfoV2> { IsSuccess = false };
        }

        private async Task<Result<BaseSnapshotInfoV2>> GetBaseSnapshot(RestHorizonClient restHorizonClient,
            DesktopPool pool)
        {
            string snapshotId = pool.ProvisioningStatusData != null
                ? pool.ProvisioningStatusData.InstantClonePendingImageSnapshotId
                : string.Empty;
            string parentVmId = pool.ProvisioningStatusData != null
                ? pool.ProvisioningStatusData.InstantClonePendingImageParentVmId
                : string.Empty;
            string vcenterId = pool.VcenterId;

            if (!string.IsNullOrEmpty(snapshotId) && !string.IsNullOrEmpty(parentVmId) &&
                !string.IsNullOrEmpty(vcenterId))
            {
                var baseSnapshots = await restHorizonClient.GetBaseSnapshots(parentVmId, vcenterId);
                if (baseSnapshots.IsSuccess)
                {
                    BaseSnapshotInfoV2 baseSnapshot = baseSnapshots.Data.Find(x => x.Id == snapshotId);
                    if (baseSnapshot != null)
                    {
                        return new Result<BaseSnapshotInfoV2> { IsSuccess = true, Data = baseSnapshot };
                    }
                }
            }

            return new Result<BaseSnapshotInfoV2> { IsSuccess = false, Data = null };
        }

        private Pool ConvertToPool(DesktopPool desktopPool, RestHorizonData restHorizonData, BaseVMInfoV2 baseVmInfo,
            BaseSnapshotInfoV2 baseSnapshot)
        {
            var machines = restHorizonData.Machines.ObjectsList;
            var vCenters = restHorizonData.VirtualCenters.ObjectsList;
            var rdsServers = restHorizonData.RDSServers.ObjectsList;
            var appPools = restHorizonData.ApplicationPools.ObjectsList;
            Pool pool = new Pool();
            try
            {
                if (desktopPool == null)
                {
                    return null;
                }

                pool.Id = desktopPool.Id;
                pool.Name = desktopPool.Name;
                pool.IsRDS = desktopPool.Type == DesktopPoolType.RDS;
                pool.Enabled = desktopPool.Enabled;
                pool.Type = desktopPool.Type.ToString();
                pool.MachineSource = desktopPool.Source;
                pool.UserAssignment = desktopPool.UserAssignment;
                pool.AccessGroupId = desktopPool.AccessGroupId;
                pool.GlobalEntitlementId = desktopPool.GlobalDesktopEntitlementId;
                pool.ProvisioningEnabled = desktopPool.EnableProvisioning;
                pool.NumMachines = machines.Where(machine => machine.DesktopPoolId.Equals(desktopPool.Id)).Count();
                pool.AvailableMachines = machines.Where(machine =>
                    machine.DesktopPoolId.Equals(desktopPool.Id) && machine.State.Equals("AVAILABLE")).Count();
                pool.AvailableDesktopPoolMachines = pool.AvailableMachines;
                pool.AvailableRdsDesktopPoolMachines = rdsServers
                    .Where(server => server.FarmId.Equals(desktopPool.FarmId) && server.State.Equals("AVAILABLE"))
                    .Count();
                pool.AvailableMachinesInUse = machines.Where(machine =>
                        machine.DesktopPoolId.Equals(desktopPool.Id) && IsUsedOrNotAvailable(machine.State))
                    .Count();
                pool.ProblematicMachines = machines.Where(machine =>
                        machine.DesktopPoolId.Equals(desktopPool.Id) && IsProblematicState(machine.State))
                    .Count();
                pool.HZPreparingMachines = machines.Where(machine =>
                        machine.DesktopPoolId.Equals(desktopPool.Id) && IsPreparingHorizon(machine.State))
                    .Count();
                pool.DisconnectedSessions = machines.Where(machine =>
                    machine.DesktopPoolId.Equals(desktopPool.Id) && machine.State.Equals("DISCONNECTED")).Count();
                pool.FarmId = desktopPool.FarmId;
                pool.PowerLogoffPolicy = desktopPool.SessionSettings?.PowerPolicy;
                pool.AutomaticLogoffPolicy = desktopPool.SessionSettings?.DisconnectedSessionTimeoutPolicy;
                pool.AutomaticLogoffMinutes = desktopPool.SessionSettings?.DisconnectedSessionTimeoutMinutes;
                pool.DefaultDisplayProtocol = desktopPool.DisplayProtocolSettings?.DefaultDisplayProtocol;
                pool.AllowUsersToChooseProtocol = desktopPool.DisplayProtocolSettings?.AllowUsersToChooseProtocol ??
                                                  false;
                pool.MaxNumberOfMonitors = desktopPool.DisplayProtocolSettings?.MaxNumberOfMonitors;
                pool.VRamSizeMB = desktopPool.DisplayProtocolSettings?.VramSizeMb;
                pool.LastProvisioningError = desktopPool.ProvisioningStatusData?.LastProvisioningError;
                pool.InstantCloneCurrentImageState =
                    desktopPool.ProvisioningStatusData?.InstantCloneCurrentImageState;
                pool.InstantClonePendingImageState =
                    desktopPool.ProvisioningStatusData?.InstantClonePendingImageState;
                pool.PendingImageParentVmId =
                    desktopPool.ProvisioningStatusData?.InstantClonePendingImageParentVmId;
                if (baseVmInfo != null)
                {
                    pool.PendingImageParentVmPath = baseVmInfo.Path;
                    pool.OperatingSystem = baseVmInfo.OperatingSystemDisplayName;
                }

                if (baseSnapshot != null)
                {
                    pool.PendingImageSnapshotPath = baseSnapshot.Path;
                }

                VirtualCenterMonitorInfoV3 vCenterV3 = vCenters.FirstOrDefault(row => row.Id == desktopPool.VcenterId);
                if (vCenterV3 != null && !string.IsNullOrEmpty(vCenterV3.Name))
                {
                    pool.VCenterUrl = vCenterV3.Name;
                }

                pool.LastModifiedTime =
                    DateTimeOffset.FromUnixTimeMilliseconds(desktopPool.UpdatedAt).UtcDateTime
                        .ToLocalTime();
                pool.SupportedSessionTypes = desktopPool.SessionType;
                pool.DesktopPoolName = desktopPool.Name;
                pool.AppsCount = appPools
                    .Where(appPool => appPool.DesktopPoolId != null && appPool.DesktopPoolId.Equals(desktopPool.Id))
                    .Count();
            }
            catch (Exception ex)
            {
                Log.Error("Failed to convert DesktopPool", ex);
            }

            return pool;
        }

        private bool IsUsedOrNotAvailable(string state)
        {
            if (state.Equals("DISCONNECTED") ||
                state.Equals("CONNECTED") ||
                state.Equals("UNASSIGNED_USER_CONNECTED") ||
                state.Equals("UNASSIGNED_USER_DISCONNECTED") ||
                state.Equals("DISCONNECTED"))
            {
                return true;
            }

            return false;
        }

        private bool IsProblematicState(string state)
        {
            if (state.Equals("AGENT_CONFIG_ERROR") ||
                state.Equals("AGENT_ERROR_INVALID_IP") ||
                state.Equals("AGENT_ERROR_PROTOCOL_FAILURE") ||
                state.Equals("AGENT_ERROR_DOMAIN_FAILURE") ||
                state.Equals("AGENT_UNREACHABLE") ||
                state.Equals("ALREADY_USED") ||
                state.Equals("BLOCKED_AGENT_VERSION") ||
                state.Equals("ERROR") ||
                state.Equals("PROVISIONING_ERROR") ||
                state.Equals("UNKNOWN"))
            {
                return true;
            }

            return false;
        }

        private bool IsPreparingHorizon(string state)
        {
            if (state.Equals("WAITING_FOR_AGENT") ||
                state.Equals("VALIDATING") ||
                state.Equals("PROVISIONING") ||
                state.Equals("PROVISIONED") ||
                state.Equals("MAINTENANCE") ||
                state.Equals("IN_PROGRESS") ||
                state.Equals("CUSTOMIZING"))
            {
                return true;
            }

            return false;
        }
    }
}
