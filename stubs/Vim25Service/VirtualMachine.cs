// Stands in for the vim25 web-service assembly: the virtual machine's data objects (devices,
// guest, files, snapshots, power state) with the members vCenterAccessor reads.
using System.Xml.Serialization;

namespace Vim25Api
{
    [XmlType(Namespace = "urn:vim25")]
    [XmlInclude(typeof(VirtualDisk))]
    [XmlInclude(typeof(VirtualController))]
    [XmlInclude(typeof(VirtualEthernetCard))]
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

    [XmlType(Namespace = "urn:vim25")]
    [XmlInclude(typeof(VirtualDeviceFileBackingInfo))]
    public class VirtualDeviceBackingInfo : DynamicData
    {
    }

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
