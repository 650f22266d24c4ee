// Stands in for the vim25 web-service assembly: the virtual machine's data objects (devices,
// guest, files, snapshots, power state) with the members vCenterAccessor reads.
using System.Xml.Serialization;

namespace Vim25Api
{
    [XmlType(Namespace = "urn:vim25")]
    [XmlInclude(typeof(VirtualDisk))]
    [XmlInclude(typeof(VirtualController))]
    [XmlInclude(typeof(VirtualEthernetCard))]
    // The other devices of vim25 5.5, the API version VimService asks for: a vCenter names each
    // device and backing by its own type, and a type not known here fails the whole answer.
    [XmlInclude(typeof(VirtualCdrom)), XmlInclude(typeof(VirtualFloppy)), XmlInclude(typeof(VirtualKeyboard)), XmlInclude(typeof(VirtualMachineVideoCard))]
    [XmlInclude(typeof(VirtualMachineVMCIDevice)), XmlInclude(typeof(VirtualMachineVMIROM)), XmlInclude(typeof(VirtualParallelPort)), XmlInclude(typeof(VirtualPCIPassthrough))]
    [XmlInclude(typeof(VirtualPointingDevice)), XmlInclude(typeof(VirtualSCSIPassthrough)), XmlInclude(typeof(VirtualSerialPort)), XmlInclude(typeof(VirtualSoundCard))]
    [XmlInclude(typeof(VirtualEnsoniq1371)), XmlInclude(typeof(VirtualHdAudioCard)), XmlInclude(typeof(VirtualSoundBlaster16)), XmlInclude(typeof(VirtualUSB))]
    [XmlInclude(typeof(VirtualPCIController)), XmlInclude(typeof(VirtualPS2Controller)), XmlInclude(typeof(VirtualSIOController)), XmlInclude(typeof(VirtualUSBController))]
    [XmlInclude(typeof(VirtualUSBXHCIController)), XmlInclude(typeof(VirtualAHCIController)), XmlInclude(typeof(ParaVirtualSCSIController)), XmlInclude(typeof(VirtualBusLogicController))]
    [XmlInclude(typeof(VirtualLsiLogicController)), XmlInclude(typeof(VirtualLsiLogicSASController)), XmlInclude(typeof(VirtualE1000)), XmlInclude(typeof(VirtualE1000e))]
    [XmlInclude(typeof(VirtualPCNet32)), XmlInclude(typeof(VirtualSriovEthernetCard)), XmlInclude(typeof(VirtualVmxnet)), XmlInclude(typeof(VirtualVmxnet2)), XmlInclude(typeof(VirtualVmxnet3))]
    public class VirtualDevice : DynamicData
    {
        public int key;

        public VirtualDeviceBackingInfo backing;

        public int controllerKey;

        [XmlIgnore]
        public bool controllerKeySpecified;

        public int unitNumber;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class VirtualDisk : VirtualDevice
    {
    }

    [XmlType(Namespace = "urn:vim25")]
    public class VirtualEthernetCard : VirtualDevice
    {
        public string macAddress;
    }

    [XmlType(Namespace = "urn:vim25")]
    [XmlInclude(typeof(VirtualSCSIController))]
    [XmlInclude(typeof(VirtualIDEController))]
    [XmlInclude(typeof(VirtualSATAController))]
    public class VirtualController : VirtualDevice
    {
        public int busNumber;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class VirtualSCSIController : VirtualController
    {
    }

    [XmlType(Namespace = "urn:vim25")]
    public class VirtualIDEController : VirtualController
    {
    }

    [XmlType(Namespace = "urn:vim25")]
    public class VirtualSATAController : VirtualController
    {
    }

    [XmlType(Namespace = "urn:vim25")] public class VirtualCdrom : VirtualDevice { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualFloppy : VirtualDevice { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualKeyboard : VirtualDevice { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualMachineVideoCard : VirtualDevice { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualMachineVMCIDevice : VirtualDevice { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualMachineVMIROM : VirtualDevice { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualParallelPort : VirtualDevice { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualPCIPassthrough : VirtualDevice { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualPointingDevice : VirtualDevice { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualSCSIPassthrough : VirtualDevice { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualSerialPort : VirtualDevice { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualSoundCard : VirtualDevice { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualEnsoniq1371 : VirtualSoundCard { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualHdAudioCard : VirtualSoundCard { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualSoundBlaster16 : VirtualSoundCard { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualUSB : VirtualDevice { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualPCIController : VirtualController { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualPS2Controller : VirtualController { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualSIOController : VirtualController { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualUSBController : VirtualController { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualUSBXHCIController : VirtualController { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualAHCIController : VirtualSATAController { }
    [XmlType(Namespace = "urn:vim25")] public class ParaVirtualSCSIController : VirtualSCSIController { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualBusLogicController : VirtualSCSIController { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualLsiLogicController : VirtualSCSIController { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualLsiLogicSASController : VirtualSCSIController { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualE1000 : VirtualEthernetCard { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualE1000e : VirtualEthernetCard { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualPCNet32 : VirtualEthernetCard { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualSriovEthernetCard : VirtualEthernetCard { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualVmxnet : VirtualEthernetCard { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualVmxnet2 : VirtualVmxnet { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualVmxnet3 : VirtualVmxnet { }

    [XmlType(Namespace = "urn:vim25")]
    [XmlInclude(typeof(VirtualDeviceFileBackingInfo))]
    [XmlInclude(typeof(VirtualDeviceDeviceBackingInfo)), XmlInclude(typeof(VirtualDevicePipeBackingInfo)), XmlInclude(typeof(VirtualDeviceRemoteDeviceBackingInfo)), XmlInclude(typeof(VirtualDeviceURIBackingInfo))]
    [XmlInclude(typeof(VirtualEthernetCardDistributedVirtualPortBackingInfo)), XmlInclude(typeof(VirtualEthernetCardOpaqueNetworkBackingInfo)), XmlInclude(typeof(VirtualSerialPortThinPrintBackingInfo)), XmlInclude(typeof(VirtualSriovEthernetCardSriovBackingInfo))]
    [XmlInclude(typeof(VirtualCdromAtapiBackingInfo)), XmlInclude(typeof(VirtualCdromPassthroughBackingInfo)), XmlInclude(typeof(VirtualDiskRawDiskVer2BackingInfo)), XmlInclude(typeof(VirtualDiskPartitionedRawDiskVer2BackingInfo))]
    [XmlInclude(typeof(VirtualEthernetCardNetworkBackingInfo)), XmlInclude(typeof(VirtualEthernetCardLegacyNetworkBackingInfo)), XmlInclude(typeof(VirtualFloppyDeviceBackingInfo)), XmlInclude(typeof(VirtualParallelPortDeviceBackingInfo))]
    [XmlInclude(typeof(VirtualPCIPassthroughDeviceBackingInfo)), XmlInclude(typeof(VirtualPointingDeviceDeviceBackingInfo)), XmlInclude(typeof(VirtualSCSIPassthroughDeviceBackingInfo)), XmlInclude(typeof(VirtualSerialPortDeviceBackingInfo))]
    [XmlInclude(typeof(VirtualSoundCardDeviceBackingInfo)), XmlInclude(typeof(VirtualUSBUSBBackingInfo)), XmlInclude(typeof(VirtualUSBRemoteHostBackingInfo)), XmlInclude(typeof(VirtualCdromIsoBackingInfo))]
    [XmlInclude(typeof(VirtualDiskFlatVer1BackingInfo)), XmlInclude(typeof(VirtualDiskFlatVer2BackingInfo)), XmlInclude(typeof(VirtualDiskRawDiskMappingVer1BackingInfo)), XmlInclude(typeof(VirtualDiskSeSparseBackingInfo))]
    [XmlInclude(typeof(VirtualDiskSparseVer1BackingInfo)), XmlInclude(typeof(VirtualDiskSparseVer2BackingInfo)), XmlInclude(typeof(VirtualFloppyImageBackingInfo)), XmlInclude(typeof(VirtualParallelPortFileBackingInfo))]
    [XmlInclude(typeof(VirtualSerialPortFileBackingInfo)), XmlInclude(typeof(VirtualSerialPortPipeBackingInfo)), XmlInclude(typeof(VirtualCdromRemoteAtapiBackingInfo)), XmlInclude(typeof(VirtualCdromRemotePassthroughBackingInfo))]
    [XmlInclude(typeof(VirtualFloppyRemoteDeviceBackingInfo)), XmlInclude(typeof(VirtualUSBRemoteClientBackingInfo)), XmlInclude(typeof(VirtualSerialPortURIBackingInfo))]
    public class VirtualDeviceBackingInfo : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vim25")] public class VirtualDeviceDeviceBackingInfo : VirtualDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualDevicePipeBackingInfo : VirtualDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualDeviceRemoteDeviceBackingInfo : VirtualDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualDeviceURIBackingInfo : VirtualDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualEthernetCardDistributedVirtualPortBackingInfo : VirtualDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualEthernetCardOpaqueNetworkBackingInfo : VirtualDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualSerialPortThinPrintBackingInfo : VirtualDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualSriovEthernetCardSriovBackingInfo : VirtualDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualCdromAtapiBackingInfo : VirtualDeviceDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualCdromPassthroughBackingInfo : VirtualDeviceDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualDiskRawDiskVer2BackingInfo : VirtualDeviceDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualDiskPartitionedRawDiskVer2BackingInfo : VirtualDiskRawDiskVer2BackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualEthernetCardNetworkBackingInfo : VirtualDeviceDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualEthernetCardLegacyNetworkBackingInfo : VirtualDeviceDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualFloppyDeviceBackingInfo : VirtualDeviceDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualParallelPortDeviceBackingInfo : VirtualDeviceDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualPCIPassthroughDeviceBackingInfo : VirtualDeviceDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualPointingDeviceDeviceBackingInfo : VirtualDeviceDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualSCSIPassthroughDeviceBackingInfo : VirtualDeviceDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualSerialPortDeviceBackingInfo : VirtualDeviceDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualSoundCardDeviceBackingInfo : VirtualDeviceDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualUSBUSBBackingInfo : VirtualDeviceDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualUSBRemoteHostBackingInfo : VirtualDeviceDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualCdromIsoBackingInfo : VirtualDeviceFileBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualDiskFlatVer1BackingInfo : VirtualDeviceFileBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualDiskFlatVer2BackingInfo : VirtualDeviceFileBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualDiskRawDiskMappingVer1BackingInfo : VirtualDeviceFileBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualDiskSeSparseBackingInfo : VirtualDeviceFileBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualDiskSparseVer1BackingInfo : VirtualDeviceFileBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualDiskSparseVer2BackingInfo : VirtualDeviceFileBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualFloppyImageBackingInfo : VirtualDeviceFileBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualParallelPortFileBackingInfo : VirtualDeviceFileBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualSerialPortFileBackingInfo : VirtualDeviceFileBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualSerialPortPipeBackingInfo : VirtualDevicePipeBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualCdromRemoteAtapiBackingInfo : VirtualDeviceRemoteDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualCdromRemotePassthroughBackingInfo : VirtualDeviceRemoteDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualFloppyRemoteDeviceBackingInfo : VirtualDeviceRemoteDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualUSBRemoteClientBackingInfo : VirtualDeviceRemoteDeviceBackingInfo { }
    [XmlType(Namespace = "urn:vim25")] public class VirtualSerialPortURIBackingInfo : VirtualDeviceURIBackingInfo { }

    /// <summary>
    /// A device backed by a file, named "[datastore] path".
    /// </summary>
    [XmlType(Namespace = "urn:vim25")]
    public class VirtualDeviceFileBackingInfo : VirtualDeviceBackingInfo
    {
        public string fileName;

        public ManagedObjectReference datastore;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class GuestInfo : DynamicData
    {
        public string toolsVersion;

        public string hostName;

        [XmlElement("net")]
        public GuestNicInfo[] net;

        public string guestState;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class GuestNicInfo : DynamicData
    {
        [XmlElement("ipAddress")]
        public string[] ipAddress;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class VirtualMachineFileLayoutExFileInfo : DynamicData
    {
        public string name;

        public string type;

        public long size;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class VirtualMachineSnapshotInfo : DynamicData
    {
        [XmlElement("rootSnapshotList")]
        public VirtualMachineSnapshotTree[] rootSnapshotList;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class VirtualMachineSnapshotTree : DynamicData
    {
    }

    [XmlType(Namespace = "urn:vim25")]
    public enum VirtualMachinePowerState
    {
        poweredOff,
        poweredOn,
        suspended,
    }
}
