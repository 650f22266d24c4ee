// Stands in for the vim25 web-service assembly: the host system's data objects (hardware,
// configuration, summary and runtime) with the members vCenterAccessor reads.
using System;
using System.Xml.Serialization;

namespace Vim25Api
{
    [XmlType(Namespace = "urn:vim25")]
    public class HostHardwareSummary : DynamicData
    {
        public string uuid;

        public long memorySize;

        public string cpuModel;

        public int cpuMhz;

        public int numNics;

        public int numHBAs;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class HostHardwareInfo : DynamicData
    {
        public HostSystemInfo systemInfo;

        public HostCpuPowerManagementInfo cpuPowerManagementInfo;

        public HostCpuInfo cpuInfo;

        public HostBIOSInfo biosInfo;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class HostSystemInfo : DynamicData
    {
        public string vendor;

        public string model;

        [XmlElement("otherIdentifyingInfo")]
        public HostSystemIdentificationInfo[] otherIdentifyingInfo;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class HostSystemIdentificationInfo : DynamicData
    {
        public string identifierValue;

        public ElementDescription identifierType;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class ElementDescription : DynamicData
    {
        public string key;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class HostCpuPowerManagementInfo : DynamicData
    {
        public string currentPolicy;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class HostCpuInfo : DynamicData
    {
        public short numCpuPackages;

        public short numCpuCores;

        public short numCpuThreads;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class HostBIOSInfo : DynamicData
    {
        public string biosVersion;

        public DateTime releaseDate;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class HostConfigInfo : DynamicData
    {
        public HostHyperThreadScheduleInfo hyperThread;

        public HostServiceInfo service;

        public HostDateTimeInfo dateTimeInfo;

        public HostVirtualNicManagerInfo virtualNicManagerInfo;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class HostHyperThreadScheduleInfo : DynamicData
    {
        public bool active;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class HostServiceInfo : DynamicData
    {
        [XmlElement("service")]
        public HostService[] service;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class HostService : DynamicData
    {
        public string key;

        public bool running;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class HostDateTimeInfo : DynamicData
    {
        public HostNtpConfig ntpConfig;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class HostNtpConfig : DynamicData
    {
        [XmlElement("server")]
        public string[] server;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class HostVirtualNicManagerInfo : DynamicData
    {
        [XmlElement("netConfig")]
        public VirtualNicManagerNetConfig[] netConfig;
    }

    /// <summary>
    /// The virtual NICs that may carry one kind of traffic, and the keys of those selected.
    /// </summary>
    [XmlType(Namespace = "urn:vim25")]
    public class VirtualNicManagerNetConfig : DynamicData
    {
        public string nicType;

        [XmlElement("candidateVnic")]
        public HostVirtualNic[] candidateVnic;

        [XmlElement("selectedVnic")]
        public string[] selectedVnic;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class HostVirtualNic : DynamicData
    {
        public string key;

        public HostVirtualNicSpec spec;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class HostVirtualNicSpec : DynamicData
    {
        public HostIpConfig ip;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class HostIpConfig : DynamicData
    {
        public string ipAddress;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class HostListSummary : DynamicData
    {
        public string currentEVCModeKey;

        public string maxEVCModeKey;
    }

    [XmlType(Namespace = "urn:vim25")]
    public class HostRuntimeInfo : DynamicData
    {
        public HostSystemConnectionState connectionState;

        public bool inMaintenanceMode;

        public DateTime bootTime;
    }

    [XmlType(Namespace = "urn:vim25")]
    public enum HostSystemConnectionState
    {
        connected,
        notResponding,
        disconnected,
    }
}
