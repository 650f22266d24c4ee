/*
 * Pairs a power state's display text with its PowerState code;
 * VirtualMachineInstanceView.PowerState holds one.
 */
using Newtonsoft.Json;

namespace AzureCloud.API.Models.VirtualMachines
{
    public class VirtualMachinePowerState
    {
        public VirtualMachinePowerState()
        {

        }

        public string DisplayStatus { get; set; }
        public PowerState Code { get; set; }
    }
}
