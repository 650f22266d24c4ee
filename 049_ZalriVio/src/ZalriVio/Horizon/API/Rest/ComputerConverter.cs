/*
 * Builds a Computer from a Machine record. Identity, DNS name, state, OS and agent fields are
 * copied directly, and the assigned user names are joined into one string. Managed-machine details
 * such as creation time, clone errors, maintenance mode, host, memory and power state are filled
 * only when that nested block exists. A null machine is logged and returns null.
 */
using System;
using log4net;
using ZalriVio.Horizon.API;
using HorizonRestProvider.HorizonObjectsData;

namespace ZalriVio.Horizon.API.Rest
{
    /// <summary>
    /// Converts a Machine to a Computer object
    /// </summary>
    public class ComputerConverter : IConverter<Computer, Machine>
    {
        private static readonly ILog m_log = LogManager.GetLogger("ZalriVio.Horizon.API.ComputerConverter");

        public Computer Convert (Machine machine)
        {
            if (machine == null)
            {
                m_log.Warn("Machine is null, cannot convert to Computer object.");
                return null;
            }

            // State fills both BasicState and State, and OperatingSystem fills both
            // GuestOperatingSystem and OperatingSystem. Users ["a","b"] give "a, b", while a null
            // or empty list leaves AssignedUser null.
            Computer computer = new Computer {
                Id = machine.Id,
                Name = machine.Name,
                FQDN = machine.DnsName,
                AssignedUser = machine.UserNames?.Count > 0 ? String.Join(", ", machine.UserNames) : null,
                SessionId = machine.SessionId,
                BasicState = machine.State,
                ManagedMachineType = machine.Type,
                GuestOperatingSystem = machine.OperatingSystem,
                RemoteExperienceAgentVersion = machine.RemoteExperienceAgentBuildNumber,
                AgentVersion = machine.AgentVersion,
                OperatingSystem = machine.OperatingSystem,
                PoolId = machine.DesktopPoolId,
                State = machine.State
            };

            if (machine.ManagedMachineData != null)
            {
                // CreateTime and CloneErrorTime are epoch milliseconds converted to UTC. A zero
                // value converts to the Unix epoch, not to an absent time.
                computer.CreateTime = DateTimeOffset.FromUnixTimeMilliseconds(machine.ManagedMachineData.CreateTime).UtcDateTime;
                computer.CloningErrorMessage = machine.ManagedMachineData.CloneErrorMessage;
                computer.CloningErrorTime = DateTimeOffset.FromUnixTimeMilliseconds(machine.ManagedMachineData.CloneErrorTime).UtcDateTime;
                computer.MaintenanceMode = machine.ManagedMachineData.InMaintenanceMode;
                computer.BaseVmId = machine.ManagedMachineData.BaseVmId;
                computer.VirtualCenterId = machine.ManagedMachineData.VirtualCenterId;
                computer.HostName = machine.ManagedMachineData.HostName;
                computer.Memory = machine.ManagedMachineData.MemoryMb;
                computer.PowerState = machine.ManagedMachineData.VirtualMachinePowerState;
            }

            return computer;
        }

    }
}
