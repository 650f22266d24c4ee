using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ZalriVio.Horizon.API;
using HorizonRestProvider.HorizonObjectsData;
using log4net;

namespace HorizonRestProvider
{
    /// <summary>
    /// Builds Farm records from the farms the client fetched: settings from the farm itself, the
    /// local pod's name, the access group name, the application count, the counts of its RDS
    /// servers by state and the primary connection server of its desktop pool.
    /// </summary>
    public class FarmsManager
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public Result<List<Farm>> GetFarms(List<FarmInfo> farmInfos, RestHorizonData restHorizonData, Dictionary<string, Pool> pools)
        {
            var farms = new List<Farm>();
            try
            {
                var localPod = restHorizonData.FederationPods?.ObjectsList?.Find(p => p.Id == restHorizonData.LocalPodId);
                foreach (var farmInfo in farmInfos)
                {
                    var farm = Convert(farmInfo);
                    farm.PodName = localPod?.Name;
                    farm.AccessGroupName = restHorizonData.LocalAccessGroups?.ObjectsList?.Find(g => g.Id == farm.AccessGroupId)?.Name;
                    farm.AppsCount = restHorizonData.ApplicationPools?.ObjectsList?.Count(a => a.FarmId != null && a.FarmId == farm.FarmId) ?? 0;

                    var servers = restHorizonData.RDSServers?.ObjectsList?.Where(s => string.Equals(s.FarmId, farm.FarmId, StringComparison.CurrentCultureIgnoreCase)).ToArray() ?? new RDSServer[0];
                    farm.RDSServerCount = servers.Length;
                    farm.AvailableMachines = servers.Count(s => Computer.IsMachineAvailable(s.State));
                    farm.AvailableMachinesInUse = servers.Count(s => Computer.IsMachinesInUse(s.State));
                    farm.ProblematicMachines = servers.Count(s => Computer.IsMachineProblematic(s.State));
                    farm.HZPreparingMachines = servers.Count(s => Computer.IsMachinePreparing(s.State));
                    farm.TotalMachines = farm.AvailableMachines + farm.AvailableMachinesInUse + farm.ProblematicMachines + farm.HZPreparingMachines;

                    if (farm.PoolId != null && pools != null && pools.TryGetValue(farm.PoolId, out var pool))
                    {
                        farm.PrimaryConnectionServer = pool.PrimaryConnectionServer;
                    }
                    farms.Add(farm);
                }
            }
            catch (Exception ex)
            {
                Log.Error($"Failed to get farms-{ex}");
                return new Result<List<Farm>> { IsSuccess = false, ErrorMessage = ex.Message, Data = farms };
            }

            return new Result<List<Farm>> { IsSuccess = true, Data = farms };
        }

        public Farm Convert(FarmInfo farmInfo)
        {
            var farm = new Farm
            {
                Id = farmInfo.Id,
                Name = farmInfo.Name,
                Enabled = farmInfo.Enabled,
                Type = farmInfo.Type,
                IsRDS = string.Equals(farmInfo.Type, "RDS", StringComparison.InvariantCultureIgnoreCase),
                MachineSource = farmInfo.AutomatedFarmSettings != null ? "INSTANT_CLONE_ENGINE" : "",
                AccessGroupId = farmInfo.AccessGroupId,
                FarmId = farmInfo.Id,
                PoolId = farmInfo.DesktopPoolId,
                DefaultDisplayProtocol = farmInfo.DisplayProtocolSettings?.DefaultDisplayProtocol
            };

            if (farmInfo.SessionSettings != null)
            {
                farm.AutomaticLogoffPolicy = farmInfo.SessionSettings.DisconnectedSessionTimeoutPolicy;
                farm.AutomaticLogoffMinutes = farmInfo.SessionSettings.DisconnectedSessionTimeoutMinutes;
                farm.EmptySessionPolicy = farmInfo.SessionSettings.EmptySessionTimeoutPolicy;
                farm.EmptySessionTimeout = farmInfo.SessionSettings.EmptySessionTimeoutMinutes;
            }

            var status = farmInfo.AutomatedFarmSettings?.ProvisioningStatusData;
            if (status != null)
            {
                farm.ProvisioningEnabled = farmInfo.AutomatedFarmSettings.EnableProvisioning;
                farm.LastProvisioningError = status.LastProvisioningError;
                farm.InstantClonePendingImageState = status.InstantClonePendingImageState;
                farm.InstantCloneCurrentImageState = status.InstantCloneCurrentImageState;
                farm.PendingImageParentVmId = status.InstantClonePendingImageParentVmId;
            }

            return farm;
        }
    }
}
