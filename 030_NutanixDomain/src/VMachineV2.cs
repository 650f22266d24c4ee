/*
 * Holds a VM record read from JSON through Newtonsoft property names, and copies it onto a
 * VMachine in Update. Update always overwrites the name, power state, identifiers and NICs. It
 * sets CPU and memory sizing only when the destination is not flagged IsNutanixCVM. It fills flash
 * mode only when the destination has none, using GetFlashModeEnabled.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace NutanixDomain
{
    public class VMachineV2 : VMachineBase
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("guest_os")]
        public string GuestOs { get; set; }

        [JsonProperty("num_cores_per_vcpu")]
        public long NumCoresPerVcpu { get; set; }

        [JsonProperty("num_vcpus")]
        public long NumVcpus { get; set; }

        [JsonProperty("power_state")]
        public string PowerState { get; set; }

        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("host_uuid")]
        public string HostUuid { get; set; }

        [JsonProperty("vm_disk_info")]
        public VmDiskInfo[] VmDiskInfo { get; set; }

        [JsonProperty("vm_features")]
        public VmFeature VmFeatures { get; set; }

        [JsonProperty("memory_mb")]
        public long MemoryCapacity { get; set; }

        [JsonProperty("vm_nics")]
        public VmsNics[] VmNics { get; set; }

        public override void Update(VMachine dest)
        {
           dest.VMName = Name;
           dest.VMpowerState  = GetVMPowerState(PowerState);


            if(!dest.IsNutanixCVM)
            {
                // With 2 vcpus and 4 cores per vcpu, cores and logical processors both become 8,
                // while sockets become 2.
                dest.CPUCores = NumVcpus * NumCoresPerVcpu;
                dest.CPULogicalProcessors = NumVcpus * NumCoresPerVcpu;
                dest.CPUSockets = NumVcpus;
                dest.MemoryCapacity = MemoryCapacity;
            }

            // A flash mode already set on dest is kept; a null one stays null when
            // GetFlashModeEnabled finds no disks or no features.
            if (!dest.FlashModeEnabled.HasValue)
            {
                dest.FlashModeEnabled = GetFlashModeEnabled();
            }


            dest.Uuid = this.Uuid;
            dest.HostUuid = HostUuid;

            // The array reference is shared, so changes to its elements are seen through both
            // objects.
            dest.VmNics = VmNics;
        }

        private bool? GetFlashModeEnabled()
        {
            // A null disk list, an empty disk list or missing features all yield null rather than
            // false.
            if (VmDiskInfo == null || VmDiskInfo.Length == 0 || VmFeatures == null)
            {
                return null;
            }

            // A disk whose flag is null counts as false, so disks [null, false] with FLASH_MODE
            // null give false.
            bool diskFlashMode = VmDiskInfo.Any(x => x.FlashModeEnabled.GetValueOrDefault());
            bool featureFlashMode = VmFeatures.FLASH_MODE.HasValue ? VmFeatures.FLASH_MODE.Value : false;

            return diskFlashMode | featureFlashMode;
        }
    }

    public class VmDiskInfo
    {
        [JsonProperty("flash_mode_enabled")]
        public bool? FlashModeEnabled { get; set; }
    }

    public class VmFeature
    {
        [JsonProperty("FLASH_MODE")]
        public bool? FLASH_MODE { get; set; }
    }

   
    public class VmsNics
    {
        [JsonProperty("mac_address")]
        public string MACAddress { get; set; }

        [JsonProperty("network_uuid")]
        public string NetworkUuid { get; set; }

        [JsonProperty("model")]
        public string Model { get; set; }
        [JsonProperty("ip_address")]
        public string IPAddress { get; set; }
    }


}
