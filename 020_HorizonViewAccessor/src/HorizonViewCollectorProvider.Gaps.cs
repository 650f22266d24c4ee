using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using HorizonCommon.HorizonObjects;
using HorizonViewAccessor.ViewApiService;

namespace HorizonViewAccessor
{
    public partial class HorizonViewCollectorProvider
    {
        private string cf42ec7ba56ed647826e5b42e99d9afe6 => _viewConnectionServer;

        /// <summary>
        /// The pods of the pod federation with the connection servers of their endpoints; none when
        /// the connection server is in no federation (the server refuses the pod list then).
        /// </summary>
        private List<HorizonPodData> GetAllHorizonPodsData(Services service)
        {
            var result = new List<HorizonPodData>();
            PodInfo[] pods;
            try
            {
                pods = service.Pod.Pod_List() ?? new PodInfo[0];
            }
            catch (Exception ex)
            {
                if (!ex.Message.Contains("PodFederation is not in ENABLED state for the local Pod"))
                    _dataLog.Error("Failed during retrieve pod list due to:", ex);
                return result;
            }
            foreach (var pod in pods)
            {
                var servers = new List<string>();
                foreach (var endpoint in pod.endpoints ?? new PodEndpointId[0])
                {
                    string server = null;
                    try
                    {
                        server = GetFQDN(service.PodEndpoint.PodEndpoint_Get(endpoint)?.serverAddress);
                    }
                    catch (Exception ex)
                    {
                        _dataLog.Error("Failed during retrieve endpoint server address due to:", ex);
                    }
                    if (!string.IsNullOrEmpty(server))
                        servers.Add(server);
                }
                result.Add(new HorizonPodData { Id = pod.id.id, Name = pod.displayName, ConnectionServers = servers });
            }
            return result;
        }

        /// <summary>
        /// The host of a server address such as "https://cs1.corp.local:443".
        /// </summary>
        private static string GetFQDN(string serverAddress)
        {
            if (string.IsNullOrEmpty(serverAddress))
                return serverAddress;
            return Uri.TryCreate(serverAddress, UriKind.Absolute, out var uri) ? uri.Host : serverAddress;
        }

        /// <summary>
        /// Writes one API call's timing and outcome to the data log.
        /// </summary>
        private void SendQueryTelemetry(string podId, string category, string apiName, string model, string operation, long elapsedMilliseconds, string error, string details = null)
        {
            _dataLog.Debug($"{category}: pod={podId} api={apiName} model={model} operation={operation} duration_ms={elapsedMilliseconds}" +
                (string.IsNullOrEmpty(error) ? "" : " error=" + error) + details);
        }

        private static bool ErrorContains(Exception ex, string text) => CalnoRix.General.sxDebug.GetRecursiveException(ex).Contains(text);

        /// <summary>
        /// The server no longer knows the session: the time of the last login is cleared.
        /// </summary>
        private void UnSetAuthenticated()
        {
            _dataLog.Warn("HORIZON - session to " + _viewConnectionServer + " is no longer authenticated");
            if (_dataErrorCollector != null)
                Interlocked.Exchange(ref _dataErrorCollector.LastConnectHorizonTimestamp, 0);
        }

        /// <summary>
        /// A call that failed on the channel (no endpoint, channel closed or faulted) marks the
        /// connection server reachable or not.
        /// </summary>
        private void CheckApiExceptionAndSetHVAvailabilityFlag(Exception ex, bool isAvailable)
        {
            if (EnumerateExceptionTypes(ex))
                IsEndpointReachable = isAvailable;
        }

        /// <summary>
        /// Farm, farm name and the RDS flag of an application published from a farm that was
        /// collected; a pool id already set is kept.
        /// </summary>
        private void SetProperties(ApplicationInfo appInfo, HorizonApplication hzApp)
        {
            if (appInfo?.executionData?.farm != null && c94f6148d2e9657f05ebf3a4d6c471428.TryGetValue(appInfo.executionData.farm.id, out var hzFarm))
            {
                hzApp.FarmId = hzFarm.Id;
                hzApp.FarmName = hzFarm.Name;
                hzApp.IsRDS = true;
                if (string.IsNullOrEmpty(hzApp.PoolId))
                    hzApp.PoolId = hzFarm.PoolId;
            }
        }

        /// <summary>
        /// A fault that names a machine the server does not know: the machine infos are asked
        /// again without that machine.
        /// </summary>
        private void GetMachineInfoRERlease(FaultException ex, MachineId[] ids)
        {
            try
            {
                var detail = ex.GetType().GetProperty("Detail").GetValue(ex, null);
                var missing = detail.GetType().GetProperty("id").GetValue(detail, null) as MachineId;
                cdd5e4fddc09f1d4348e2628cdcacd96f.Debug("GetMachineInfoRERlease - removed id " + missing.id);
                GetMachineInfos(ids.Where(id => id.id != missing.id).ToArray());
            }
            catch (Exception ex1)
            {
                cdd5e4fddc09f1d4348e2628cdcacd96f.Warn("Failed to get the not found id", ex1);
            }
        }

        /// <summary>
        /// One machine record from the name view, its pod, its assigned user and its machine info
        /// (either may be null). The machine guid is left unset: the other version of this
        /// builder derives it through an id decryptor that stands nowhere here.
        /// </summary>
        private HorizonComputer ExtractMachineStateFromMachineInfo(MachineNamesView machine, HorizonPod pod, ADUserOrGroupInfo user, MachineInfo machineInfo)
        {
            var computer = new HorizonComputer
            {
                Id = machine.id?.id,
                Name = machine.@base?.name,
                FQDN = machine.@base?.dnsName,
                PoolId = machine.@base?.desktop?.id,
                ParentId = machine.@base?.desktop?.id,
                SessionId = machine.@base?.session?.id,
                BasicState = machine.@base?.basicState,
                IsAvailable = string.Equals(machine.@base?.basicState, AVAILABLE, StringComparison.OrdinalIgnoreCase),
                ManagedMachineType = machine.@base?.type,
                GuestOperatingSystem = machine.@base?.operatingSystem,
                AgentVersion = machine.@base?.agentVersion,
                RemoteExperienceAgentVersion = machine.@base?.remoteExperienceAgentVersion,
                PrimaryConnectionServer = cf42ec7ba56ed647826e5b42e99d9afe6,
                SiteName = pod?.SiteName,
                PodName = pod?.DisplayName,
                HostName = machine.managedMachineNamesData?.hostName,
                AssignedUser = user?.@base?.displayName
            };
            var managed = machineInfo?.managedMachineData;
            if (managed != null)
            {
                computer.CreateTime = managed.createTime;
                computer.CloningErrorMessage = managed.cloneErrorMessage;
                computer.CloningErrorTime = managed.cloneErrorTime;
                computer.MaintenanceMode = managed.inMaintenanceMode;
                computer.VirtualCenter = managed.virtualCenterData?.virtualCenter?.id;
                computer.Memory = managed.virtualCenterData?.memoryMB;
                computer.PowerState = managed.virtualCenterData?.virtualMachinePowerState;
                if (managed.viewComposerData?.lastMaintenanceTimeSpecified ?? false)
                    computer.LastMaintenanceTime = managed.viewComposerData.lastMaintenanceTime;
            }
            return computer;
        }

        /// <summary>
        /// The id of the collected RDS server a session runs on; null when that server was not
        /// collected.
        /// </summary>
        private string GetAgentFromId(string rdsServerId)
        {
            if (string.IsNullOrEmpty(rdsServerId))
                return null;
            return c7c9f68fc9670e2b3cc0c1d37c719058d.TryGetValue(rdsServerId, out var server) ? server.Id : null;
        }
    }
}
