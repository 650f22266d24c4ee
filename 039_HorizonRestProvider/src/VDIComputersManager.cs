using ZalriVio.Horizon.API;
using HorizonRestProvider.HorizonObjectsData;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using Machine = HorizonRestProvider.HorizonObjectsData.Machine;

namespace HorizonRestProvider
{
    public class VDIComputersManager
    {
        static readonly ILog m_Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public async Task<Result<List<Computer>>> GetVDIComputers(RestHorizonClient restHorizonClient)
        {
            Result<List<Computer>> returnValue = new Result<List<Computer>>();
            List<Computer> computers = new List<Computer>();
            try
            {
                RestHorizonData temp = restHorizonClient.RestHorizonData;

                foreach (var machine in temp.Machines.ObjectsList)
                {
                    DesktopPool desktopPool = temp.Pools.ObjectsList.Find(p => p.Id == machine.DesktopPoolId);

                    // The local pod is the same for every machine, so this lookup gives the same
                    // result on each pass; a null pod leaves the site null too.
                    FederationPod federationPod = temp.FederationPods.ObjectsList.Find(
                        delegate (FederationPod pod)
                        {
                            return (pod.Id.Equals(temp.LocalPodId));
                        });

                    // The null check keeps this from throwing when no pod matches the local pod
                    // id.
                    Site site = temp.Sites.ObjectsList.Find(s => null != federationPod && s.Id.Equals(federationPod.SiteId));

                    //we need this check because some disabled no parent datas return with no information!!!
                    if ((null != desktopPool) && !String.IsNullOrEmpty(desktopPool.Id))
                    {

                        Computer computer = Convert(machine, desktopPool);

                        if (null != site)
                        {
                            computer.SiteName = site.Name;
                        }

                        if (null != federationPod)
                        {
                            computer.PodName = federationPod.Name;
                        }

                        VirtualCenterMonitorInfoV3 vc = temp.VirtualCenters.ObjectsList.Find(
                            vcenter =>
                            {
                                return (vcenter.Id.Equals(machine.ManagedMachineData.VirtualCenterId));
                            }
                        );
                        computer.VirtualCenter = vc?.Name;
                        // Awaited once per machine, so a large pool means that many sequential
                        // base snapshot requests.
                        var result = await this.GetVGPUName(restHorizonClient, desktopPool, machine);
                        // A failed lookup is not an error here: the machine is kept and vGPUType
                        // keeps its default.
                        if (result.IsSuccess)
                        {
                            computer.vGPUType = result.Data.VgpuType;
                        }
                        computers.Add(computer);
                    }
                }
            }
            catch (Exception ex)
            {
                m_Log.Error(String.Format("Failed to get VDI computers-{0}", ex));
                returnValue.IsSuccess = false;
                returnValue.ErrorMessage = ex.Message;
                return returnValue;
            }
            returnValue.IsSuccess = true;
            returnValue.Data = computers;
            return returnValue;
        }

        /// <summary>
        /// Succeeds only when the machine has both a base VM id and a center id, the snapshot
        /// request succeeds, and one snapshot matches the pool's pending instant clone image id.
        /// </summary>
        private async Task<Result<BaseSnapshotInfoV2>> GetVGPUName(RestHorizonClient client, DesktopPool desktopPool, Machine machine)
        {
            // With no provisioning status the id is empty, and a match then needs a snapshot whose
            // id equals the empty string.
            string instantClonePendingImageSnapshotId = desktopPool.ProvisioningStatusData != null ?
                desktopPool.ProvisioningStatusData.InstantClonePendingImageSnapshotId : string.Empty;
            string vmID = machine.ManagedMachineData.BaseVmId;
            string vcID = machine.ManagedMachineData.VirtualCenterId;
            // Find takes the first match, so with duplicate ids the earlier snapshot wins.
            Func<BaseSnapshotInfoV2, bool> findIcPendingBaseSnapshot = x => x.Id == instantClonePendingImageSnapshotId;
            if (!(string.IsNullOrEmpty(vmID) || string.IsNullOrEmpty(vcID)))
            {
                var baseSnapshotsResult = await client.GetBaseSnapshots(vmID, vcID);
                if (baseSnapshotsResult.IsSuccess)
                { 
                    BaseSnapshotInfoV2 snapshot = baseSnapshotsResult.Data.Find(new Predicate<BaseSnapshotInfoV2>(findIcPendingBaseSnapshot));
                    if(snapshot != null)
                    {
                        return new Result<BaseSnapshotInfoV2>() {  IsSuccess = true, Data = snapshot };
                    }
                }
            }
            return new Result<BaseSnapshotInfoV2>() { IsSuccess = false, Data = null};
        }

        /// <summary>
        /// Reads ManagedMachineData without a null check, so a machine without it throws here.
        /// </summary>
        public Computer Convert(Machine machine, DesktopPool desktopPool)
        {
            Computer computer = new Computer();
            computer.Id = machine.Id;
            computer.Name = machine.Name;
            computer.FQDN = machine.DnsName;
            computer.PoolName = desktopPool.Name;
            computer.PoolDisplayName = desktopPool.DisplayName;
            computer.SessionId = machine.SessionId;
            computer.BasicState = machine.State;
            computer.ManagedMachineType = machine.Type;
            computer.GuestOperatingSystem = machine.OperatingSystem;
            computer.RemoteExperienceAgentVersion = machine.RemoteExperienceAgentBuildNumber;

            // Times arrive as Unix epoch milliseconds, like the session and pool times.
            computer.CreateTime = DateTimeOffset.FromUnixTimeMilliseconds(machine.ManagedMachineData.CreateTime).UtcDateTime.ToLocalTime();
            computer.CloningErrorMessage = machine.ManagedMachineData.CloneErrorMessage;
            computer.CloningErrorTime = DateTimeOffset.FromUnixTimeMilliseconds(machine.ManagedMachineData.CloneErrorTime).UtcDateTime.ToLocalTime();
            computer.MaintenanceMode = machine.ManagedMachineData.InMaintenanceMode;
            computer.HostName = machine.ManagedMachineData.HostName;
            computer.Memory = machine.ManagedMachineData.MemoryMb;
            computer.PowerState = machine.ManagedMachineData.VirtualMachinePowerState;

            // Source is the machine source of the pool (INSTANT_CLONE, ...), as the REST collector gives it.
            computer.Source = desktopPool.Source;

            computer.AgentVersion = machine.AgentVersion;
            computer.OperatingSystem = machine.OperatingSystem;
            computer.PoolId = machine.DesktopPoolId;
            return computer;
        }
    }
}
