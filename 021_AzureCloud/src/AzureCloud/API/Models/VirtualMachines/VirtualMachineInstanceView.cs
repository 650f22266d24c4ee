/*
 * Collects a VM's runtime view: boot diagnostics, computer and OS names, disk and extension views,
 * agent view, statuses and power state. Reference members and lists stay null until set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AzureCloud.API.Models.VirtualMachines
{
    public class VirtualMachineInstanceView
    {
        public VirtualMachineInstanceView()
        {

        }

        public BootDiagnosticsInstanceView BootDiagnostics { get; set; }
        public string ComputerName { get; set; }
        public List<DiskInstanceView> Disks { get; set; }
        public List<VirtualMachineExtensionInstanceView> Extensions { get; set; }
        public string HyperVGeneration { get; set; }
        public MaintenanceRedeployStatus MaintenanceRedeployStatus { get; set; }
        public string OsName { get; set; }
        public string OsVersion { get; set; }
        /// <summary>
        /// These are plain ints that default to 0, so an unset fault or update domain reads the
        /// same as domain 0.
        /// </summary>
        public int PlatformFaultDomain { get; set; }
        public int PlatformUpdateDomain { get; set; }
        public string RdpThumbPrint { get; set; }
        public List<InstanceViewStatus> Statuses { get; set; }
        public VirtualMachineAgentInstanceView VmAgent { get; set; }
        public VirtualMachinePowerState PowerState { get; set; }
    }
}
