/*
 * Holds only an instance view, null until assigned; callers reach disks, extensions and power
 * state through it.
 */
using Newtonsoft.Json;

namespace AzureCloud.API.Models.VirtualMachines
{
    public class VirtualMachineExtendedData
    {
        public VirtualMachineExtendedData()
        {

        }

        public VirtualMachineInstanceView InstanceView { get; set; }
    }
}
