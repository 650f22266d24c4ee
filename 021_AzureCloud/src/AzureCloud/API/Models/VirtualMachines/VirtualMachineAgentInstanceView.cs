/*
 * Describes a VM agent's reported state: its version string, a status list and per-handler views;
 * both lists are null until assigned.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace AzureCloud.API.Models.VirtualMachines
{
    public class VirtualMachineAgentInstanceView
    {
        public VirtualMachineAgentInstanceView()
        {

        }

        public List<VirtualMachineExtensionHandlerInstanceView> ExtensionHandlers { get; set; }
        public List<InstanceViewStatus> Statuses { get; set; }
        public string VmAgentVersion { get; set; }
    }
}
