/*
 * Builds fixed, ordered lists of string keys, one private static method per kind of row, inside a
 * partial class that derives from ZalriVioSchemaFactory. No method takes arguments, reads or
 * writes shared state, or calls another, so they can be called in any order and as often as
 * needed. Each call allocates a fresh List<string> from a collection initializer, so a caller that
 * adds, removes or reorders entries changes only its own copy. The // lines inside the
 * initializers are labels only; entries keep exactly the written order and spelling, case
 * included.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Returns 15 keys that open with sName, Status, sOSCaption, iTotalRAM, HostName and
        /// SeverityLevel, followed by memory and paging names such as MemUsage, SwapInRateMem,
        /// SwapOutRateMem and PagingFile. SeverityLevel sits at index 5. HostCpuColumns uses the
        /// same first six entries except that iCPUCount takes the place of iTotalRAM at index 3.
        /// The two lists are built separately, so a change to the shared head has to be made in
        /// both.
        /// </summary>
        private static List<string> ServerHostColumns()
        {
            return new List<string>
            {
                "sName",
                "Status",
                "sOSCaption",
                "iTotalRAM",
                "HostName",
                "SeverityLevel",
                "MemoryInUse",
                "MemUsage",
                "ActiveMemory",
                "SwapInRateMem",
                "SwapOutRateMem",
                "PageFaultsPerSec",
                "PagingFile",
                "TotalProcesses",
                "MemoryShares"
            };
        }

        /// <summary>
        /// Returns 34 keys for a virtual machine row, starting with sName and placing SeverityLevel
        /// fifth, at index 4. The // labels, including //Network written twice, do not group or
        /// nest anything because the compiler ignores them, so moving a key past a label only
        /// shifts its index. HostName sits at index 21 and vmName at index 22.
        /// </summary>
        private static List<string> VirtualMachineColumns()
        {
            // The vDisk read names come before their write counterparts here (read ops, write ops,
            // read rate, write rate, read latency, write latency), while
            // VirtualMachineDiskIoColumns puts write ops before read ops; each list keeps its own
            // written order.
            return new List<string>
            {
                "sName",

                //Computer Details
                "sOSCaption",

                "CPUCountVM",

                "iTotalRAM",

                "SeverityLevel",

                //Computer Usage
                "CPUUsage",

                "CPUReady",

                "MemUsage",

                "ActiveMemory",

                "VirtualMachineMemoryBallooning",

                "vDiskReadOpsPerSec",

                "vDiskWriteOpsPerSec",

                "vDiskReadPerSec",

                "vDiskWritePerSec",

                "vDiskReadLatency",

                "vDiskWriteLatency",

                //Disk Metrics
                "VirtualMachineSnapshotExists",

                "VirtualMachineSnapshotSize",

                //Network
                "DroppedRx",

                "DroppedTx",

                //Operations
                "VMDaysSuspended",

                "HostName",

                //VMware
                "vmName",

                "CPUShares",

                "MemoryShares",

                //Network
                "sIPAddresses",

                "sPhysicalAddresses",

                "HypervisorType",

                "ToolsVersion",

                "ToolsVersionState",

                "vmPowerState",

                "CPUSocketsVM",

                "CPUCoresVM",

                "vmToolsState"
            };
        }

        /// <summary>
        /// Returns 13 keys whose first entry is Name rather than sName, followed by hzPod and
        /// SeverityLevel at indexes 1 and 2. The rest mix connection server counts
        /// (HzConnectionServers, HzHealthyConnectionServers, its percent form, HzTotalConnections,
        /// HzMaxConnectionCount) with load names such as CPU and ComputerNetTotal. Prefixes appear
        /// as both hz and Hz; nothing here changes their case, so each string stays exactly as
        /// written.
        /// </summary>
        private static List<string> HorizonPodColumns()
        {
            return new List<string>
            {
                "Name",

                "hzPod",

                "SeverityLevel",

                "HzConnectionServers",

                "HzHealthyConnectionServers",

                "HzHealthyConnectionServersPercent",

                "HzTotalConnections",

                "HzMaxConnectionCount",

                "CPU",

                "AverageComputerMemoryUtilization",

                "ComputerDiskIOAvgLatency",

                "ComputerDiskTransfersSec",

                "ComputerNetTotal"
            };
        }

        /// <summary>
        /// Returns 18 keys for a site row: Name and hzSite first, then HzDesktopPools and HzFarms
        /// before SeverityLevel at index 4. Availability comes as a count followed by a percent for
        /// machines, desktop pools and farms, for example HzAvailableFarms followed by
        /// HzAvailableFarmsPercent. HorizonPodSummaryColumns holds most of the same Hz names in a
        /// different order, with hzPod in place of hzSite.
        /// </summary>
        private static List<string> HorizonSiteColumns()
        {
            return new List<string>
            {
                "Name",

                "hzSite",

                "HzDesktopPools",

                "HzFarms",

                "SeverityLevel",

                "Machines",

                "HzAvailableMachines",

                "HzAvailableMachinesPercent",

                "HzProblematicMachines",

                "HzMachinesInUse",

                "HzTotalUserSessions",

                "HzDisconnectedSessions",

                "HzHealthyConnectionServers",

                "HzAvailableDesktopPools",

                "HzAvailableDesktopPoolsPercent",

                "HzAvailableFarms",

                "HzAvailableFarmsPercent",

                "HzConnectionServers"
            };
        }

        /// <summary>
        /// Returns 15 keys for a computer group row, led by Name and SeverityLevel. Counts under
        /// several prefixes sit side by side, such as Machines, ManagedComputerCount, xdComputers
        /// and hzMachineCount, along with both FolderxdUserSessions and HzTotalUserSessions. Path
        /// is the last entry, at index 14.
        /// </summary>
        private static List<string> CitrixComputerGroupColumns()
        {
            return new List<string>
            {
                "Name",

                "SeverityLevel",

                "CPU",

                "AverageComputerMemoryUtilization",

                "Machines",

                "ManagedComputerCount",

                "UserSessions",

                "AppLoadTime",

                "LogonDurationAvg",

                "xdComputers",

                "FolderxdUserSessions",

                "hzMachineCount",

                "HzTotalUserSessions",

                "Processes",

                "Path"
            };
        }

        /// <summary>
        /// Returns only six keys: Name, xdSiteName, SeverityLevel and three counts.
        /// ConnectedCloudConnectors is also the last key of CloudConnectorColumns, and
        /// ManagedComputerCount also appears in CitrixComputerGroupColumns; each list holds its own
        /// copy of the string, so a rename has to be repeated in every list that uses it.
        /// </summary>
        private static List<string> CloudConnectorSiteColumns()
        {
            return new List<string>
            {
                "Name",

                "xdSiteName",

                "SeverityLevel",

                "ConnectorCount",

                "ConnectedCloudConnectors",

                "ManagedComputerCount"
            };
        }

        /// <summary>
        /// Returns 67 keys, all starting with CVAD, with no display name key and no SeverityLevel;
        /// CVADDataCollectionMachine is the first entry. The first 30 hold state, retry and
        /// throttling counts and a Time and a Requests name for each of ten data areas; the rest
        /// add last full, incremental and error markers and reload times, then split the areas into
        /// Full and Incremental forms. Catalogs, CloudConnectors, DeliveryGroups and
        /// ResourceLocations get only Full variants, while Applications, ApplicationInstances,
        /// Machines, Sessions, ConnectionFailureLogs and Connections get both.
        /// </summary>
        private static List<string> CvadDataCollectionColumns()
        {
            // No blank lines or labels separate these entries, so each index equals its line
            // offset from the first: CVADLastFullDataCollection, the 31st entry, is at index 30.
            return new List<string>
            {
                "CVADDataCollectionMachine",
                "CVADDataCollectionState",
                "CVADLastSuccessfulDataCollection",
                "CVADDataCollectionTotalTime",
                "CVADDataCollectionRetryCount",
                "CVADDataCollectionRetryCountLastHour",
                "CVADDataCollectionApplicationsTime",
                "CVADDataCollectionApplicationsRequests",
                "CVADDataCollectionApplicationInstancesTime",
                "CVADDataCollectionApplicationInstancesRequests",
                "CVADDataCollectionCatalogsTime",
                "CVADDataCollectionCatalogsRequests",
                "CVADDataCollectionCloudConnectorsTime",
                "CVADDataCollectionCloudConnectorsRequests",
                "CVADDataCollectionDeliveryGroupsTime",
                "CVADDataCollectionDeliveryGroupsRequests",
                "CVADDataCollectionMachinesTime",
                "CVADDataCollectionMachinesRequests",
                "CVADDataCollectionResourceLocationsTime",
                "CVADDataCollectionResourceLocationsRequests",
                "CVADDataCollectionSessionsTime",
                "CVADDataCollectionSessionsRequests",
                "CVADDataCollectionConnectionFailureLogsTime",
                "CVADDataCollectionConnectionFailureLogsRequests",
                "CVADDataCollectionConnectionsTime",
                "CVADDataCollectionConnectionsRequests",
                "CVADDataCollectionMachinesThrottlingErrors",
                "CVADDataCollectionSessionsThrottlingErrors",
                "CVADDataCollectionApplicationsThrottlingErrors",
                "CVADDataCollectionApplicationInstancesThrottlingErrors",
                "CVADLastFullDataCollection",
                "CVADLastIncrementalDataCollection",
                "CVADLastErrorDataCollection",
                "CVADDataCollectionFullReloadTime",
                "CVADDataCollectionIncrementalReloadTime",
                "CVADDataCollectionApplicationsFullRequests",
                "CVADDataCollectionApplicationsIncrementalRequests",
                "CVADDataCollectionApplicationsFullTime",
                "CVADDataCollectionApplicationsIncrementalTime",
                "CVADDataCollectionApplicationInstancesFullRequests",
                "CVADDataCollectionApplicationInstancesIncrementalRequests",
                "CVADDataCollectionApplicationInstancesFullTime",
                "CVADDataCollectionApplicationInstancesIncrementalTime",
                "CVADDataCollectionCatalogsFullRequests",
                "CVADDataCollectionCatalogsFullTime",
                "CVADDataCollectionCloudConnectorsFullRequests",
                "CVADDataCollectionCloudConnectorsFullTime",
                "CVADDataCollectionDeliveryGroupsFullRequests",
                "CVADDataCollectionDeliveryGroupsFullTime",
                "CVADDataCollectionMachinesFullRequests",
                "CVADDataCollectionMachinesIncrementalRequests",
                "CVADDataCollectionMachinesFullTime",
                "CVADDataCollectionMachinesIncrementalTime",
                "CVADDataCollectionResourceLocationsFullRequests",
                "CVADDataCollectionResourceLocationsFullTime",
                "CVADDataCollectionSessionsFullRequests",
                "CVADDataCollectionSessionsIncrementalRequests",
                "CVADDataCollectionSessionsFullTime",
                "CVADDataCollectionSessionsIncrementalTime",
                "CVADDataCollectionConnectionFailureLogsFullRequests",
                "CVADDataCollectionConnectionFailureLogsIncrementalRequests",
                "CVADDataCollectionConnectionFailureLogsFullTime",
                "CVADDataCollectionConnectionFailureLogsIncrementalTime",
                "CVADDataCollectionConnectionsFullRequests",
                "CVADDataCollectionConnectionsIncrementalRequests",
                "CVADDataCollectionConnectionsFullTime",
                "CVADDataCollectionConnectionsIncrementalTime"
            };
        }

        /// <summary>
        /// Returns 17 keys with the same first three entries as HorizonPodColumns (Name, hzPod,
        /// SeverityLevel), then pool, farm, machine and session counts instead of connection and
        /// load figures. The two pod lists are built separately, so only the names written here
        /// appear in this one; HzTotalConnections and CPU, for example, are absent.
        /// </summary>
        private static List<string> HorizonPodSummaryColumns()
        {
            return new List<string>
            {
                "Name",

                "hzPod",

//Severity
                "SeverityLevel",

//HZ Components
                "HzDesktopPools",

                "HzFarms",

                "Machines",

                "HzTotalUserSessions",

                "HzDisconnectedSessions",

                "HzHealthyConnectionServersPercent",

                "HzAvailableDesktopPools",

                "HzAvailableDesktopPoolsPercent",

                "HzAvailableFarms",

                "HzAvailableFarmsPercent",

                "HzAvailableMachinesPercent",

                "HzAvailableMachines",

                "HzProblematicMachines",

                "HzHealthyConnectionServers"
            };
        }

        /// <summary>
        /// Returns 29 keys for a desktop pool row: Name, hzMachinesSource and hzPoolType precede
        /// SeverityLevel at index 3. The //Health label covers the next eleven entries up to
        /// hzlastProvisioningError, and //Details the remaining fourteen, ending with
        /// hzLastModified at index 28. Apart from Name and SeverityLevel, sOSCaption is the only
        /// key here without an hz or Hz prefix.
        /// </summary>
        private static List<string> HorizonDesktopPoolColumns()
        {
            return new List<string>
            {
                "Name",

                "hzMachinesSource",

                "hzPoolType",

                "SeverityLevel",

//Health
                "HzDesktopPoolAvailbility",

                "HzFarmAvailbility",

                "hzPoolEnabled",

                "hzProvisioningEnabled",

                "hzMachineCount",

                "HzAvailableMachinesPercent",

                "HzTotalUserSessions",

                "HzProblematicMachines",

                "HzDisconnectedSessions",

                "HzMachinesInUse",

                "hzlastProvisioningError",

//Details
                "hzUserAssigment",

                "hzDefaultDisplayProtocol",

                "hzAllowUsersToChooseProtocol",

                "hzAutomaticLogoffPolicy",

                "hzAssociatedvCenterUrl",

                "sOSCaption",

                "hzSupportedDomains",

                "hzPowerPolicy",

                "hzImageQuality",

                "hzAutomaticLogoffTimeout",

                "hzvRamSize",

                "hzInstantCloneCurrentImageState",

                "hzInstantClonePendingImageState",

                "hzLastModified"
            };
        }

        /// <summary>
        /// Returns 27 keys for a connection server row, keyed by sName with SeverityLevel at index
        /// 1. Machine load names (CPU, MemoryInUse, SystemDriveFreeSpace, AvgDiskQueue, DroppedRx,
        /// DroppedTx) sit between the status and connection names and the certificate, license and
        /// feature names. hzPod and hzSite close the list at indexes 25 and 26; the same two keys
        /// also sit just before the last entry of HorizonSessionColumns.
        /// </summary>
        private static List<string> HorizonConnectionServerColumns()
        {
            return new List<string>
            {
                "sName",

                "SeverityLevel",

                "HzServerHealthStatus",

                "hzConnectionServerEnabled",

                "HzSubscriptionLicenseHealth",

                "HzTotalConnections",

                "CPU",

                "MemoryInUse",

                "SystemDriveFreeSpace",

                "AvgDiskQueue",

                "DroppedRx",

                "DroppedTx",

                "sIPAddresses",

                "hzExternalUrl",

                "hzConnectionServerCertificateValid",

                "hzCertificateExpirationDate",

                "hzConnectionServerLicenseHealth",

                "hzLicenseExpirationDate",

                "hzLicenseMode",

                "hzLicenseUsageModel",

                "hzDesktopLaunchingEnabled",

                "hzHelpDeskEnabled",

                "hzInstantCloneEnabled",

                "hzApplicationLaunchingEnabled",

                "hzVersion",

                "hzPod",

                "hzSite"
            };
        }

        /// <summary>
        /// Returns 22 keys for one desktop machine, opening with sName, hzPoolName, hzState and
        /// Status before SeverityLevel at index 4. It holds hzPowerState alongside general machine
        /// figures such as CPU, MemoryInUse and CPUReady, plus AvgUserInputDelay, MaxUserInputDelay
        /// and IsVM. VMHorizonVersion here is the same string that closes
        /// VirtualDesktopMachineColumns.
        /// </summary>
        private static List<string> HorizonDesktopVmColumns()
        {
            return new List<string>
            {
                "sName",

                "hzPoolName",

                "hzState",

                "Status",

                "SeverityLevel",

                "hzPowerState",

                "oUserSessions",

                "sOSCaption",

                "hzMaintenanceMode",

                "CPU",

                "MemoryInUse",

                "AvgDiskQueue",

                "NetTotalData",

                "CPUReady",

                "hzManaged",

                "hzAssignedUsers",

                "AvgUserInputDelay",

                "MaxUserInputDelay",

                "IsVM",

                "sIPAddresses",

                "VMHorizonVersion",

                "hzCreateTime"
            };
        }

        /// <summary>
        /// Returns 43 keys for a session row, keyed by sUserAccount rather than a machine name,
        /// with sServerName at index 3. The labels //Horizon User Session, //Host Metrics,
        /// //Computer Metrics and //Client Details mark loose bands only. The logon step names
        /// UserProfileLoadTime, GroupPolicyProccesingTime, ShellLoadTime and LogonDurationOther run
        /// at indexes 23 to 26, in the same order as in UserSessionDetailColumns and
        /// SessionLogonColumns.
        /// </summary>
        private static List<string> HorizonSessionColumns()
        {
            // hzPod, hzSite and hzUnauthenticated are the last three entries, at indexes 40 to 42.
            return new List<string>
            {
                //Horizon User Session
                "sUserAccount",

                "hzPoolName",

                "hzSessionType",

                //Host Metrics
                "sServerName",

                "eConnectState",

                "SeverityLevel",

                "CPU_Usage",

                //Computer Metrics
                "WorkingSet",

                "NetworkReceiveKBs",

                "NetworkSendKBs",

                "UXScore",

                "ClientDeviceScore",

                "LogonDuration",

                "SessionLatency",

                "hzSessionStartTime",

                "hzLastSessionDuration",

                "oIdleTime",

                "DiskReadKBs",

                "DiskWriteKBs",

                "SessionBandwidthAvg",

                "ProtocolRTT",

                "FramesPerSecond",

                "PacketLoss",

                "UserProfileLoadTime",

                "GroupPolicyProccesingTime",

                "ShellLoadTime",

                "LogonDurationOther",

                "TotalProcesses",

                "hzDesktopSource",

                "xdProtocol",

                "UserFullName",

                //Client Details
                "sClientName",

                "EucGatewayLatency",

                "EucGatewayAddress",

                "oClientIP",

                "hzClientVersion",

                "vmClientMachineDomain",

                "vmBroker",

                "hzSecurityGatewayIPAddress",

                "hzSecurityGatewayName",

                "hzPod",

                "hzSite",

                "hzUnauthenticated"
            };
        }

        /// <summary>
        /// Returns 37 keys for a client network view, keyed by sUserAccount and eConnectState. It
        /// is one of four lists here with no SeverityLevel, along with CvadDataCollectionColumns,
        /// LicenseUsageColumns and EventLogEntryColumns. Client side names such as WiFiSignal,
        /// IspLatency and ClientNICSpeed take indexes 2 to 27; the session names under //Session
        /// Details run from sServerName at index 28 to UserFullName at index 36.
        /// </summary>
        private static List<string> ClientNetworkColumns()
        {
            return new List<string>
            {
                "sUserAccount",

                "eConnectState",
                //Client Details
                "sClientName",

                "oClientIP",

                "ClientDeviceScore",

                "ClientCPU",

                "WiFiSignal",

                "LANLatency",

                "IspName",

                "IspLatency",

                "TotalSessionLatency",

                "InternetLatency",

                "ClientPacketLoss",

                "ClientNICName",

                "ClientNICSpeed",

                "ClientNICType",

                "ClientLocation",

                "ClientPublicIP",

                "LocalRouterIP",

                "WiFiSSID",

                "WiFiBSSID",

                "WiFiAuthentication",

                "WiFiRadioType",

                "WiFiChannel",

                "ClientInactiveTime",

                "ClientOSName",

                "ClientOSVersion",

                "RemoteDxVersion",

                //Session Details
                "sServerName",

                "ActiveApplication",

                "ActiveApplicationPID",

                "ActiveWindowTitle",

                "ActiveURL",

                "xdApplicationsInUse",

                "UXScore",

                "ProtocolRTT",

                "UserFullName"
            };
        }

        /// <summary>
        /// Returns 24 keys made up mostly of disk and rate names for a virtual machine, with
        /// CPUCoresVM and iTotalRAM ahead of SeverityLevel at index 3. Write ops precede read ops
        /// here, followed by TotalReadRate, TotalWriteRate, the per-second rates and three latency
        /// names. From HostName on, it repeats some of the VMware-labelled names of
        /// VirtualMachineColumns (vmName, sIPAddresses, vmPowerState, vmToolsState) and ends with
        /// IsFlashModeEnabled.
        /// </summary>
        private static List<string> VirtualMachineDiskIoColumns()
        {
            return new List<string>
            {
                "sName",

                //Computer Details
                "CPUCoresVM",

                "iTotalRAM",

                //Severity
                "SeverityLevel",

                //Computer Usage
                "MemUsage",

                "CPUUsage",

                "CPUReady",

                "vDiskWriteOpsPerSec",

                "vDiskReadOpsPerSec",

                "TotalReadRate",

                "TotalWriteRate",

                "vDiskReadPerSec",

                "vDiskWritePerSec",

                "VirtualDiskAverageLatency",

                "vDiskReadLatency",

                "vDiskWriteLatency",

                "NetReceivedData",

                "NetSentData",

                "HostName",

                //VMware
                "vmName",

                "sIPAddresses",

                "vmPowerState",

                "vmToolsState",

                "IsFlashModeEnabled"
            };
        }

        /// <summary>
        /// Returns 15 keys of CPU names for a host row. CPUUsage and CPU are separate entries at
        /// indexes 6 and 7, followed by CPUReady, AvgProcessorLength and counters such as
        /// CPUExSMPUse, CPUSwapWait and CPUSystemTime; TotalProcesses closes the list at index 14.
        /// </summary>
        private static List<string> HostCpuColumns()
        {
            return new List<string>
            {
                "sName",

                "Status",

                "sOSCaption",

                "iCPUCount",

                "HostName",

                "SeverityLevel",

                //Computer Usage
                "CPUUsage",

                "CPU",

                "CPUReady",

                "AvgProcessorLength",

                "CPUExSMPUse",

                "CPUSwapWait",

                "CPUSystemTime",

                "CPUShares",

                "TotalProcesses"
            };
        }

        /// <summary>
        /// Returns 45 keys for an application server row: sName, Status and UpTime, then
        /// SeverityLevel at index 3. XenApp-prefixed names (load evaluator, worker group, zone,
        /// edition, farm, version) are spread through the list rather than kept together. From
        /// DiskTransfersPerSec at index 31 to XenAppVersion at index 44 the keys run in
        /// alphabetical order ignoring case, with the //Operations, //Host Metrics, //Computer
        /// Usage and //Network labels interleaved, so a new key placed next to a label breaks that
        /// order.
        /// </summary>
        private static List<string> XenAppServerColumns()
        {
            return new List<string>
            {
                //Row Identification
                "sName",

                "Status",

                "UpTime",

                //Severity
                "SeverityLevel",

                //Computer Health
                "xduserSessions",

                //Computer Usage
                "CPU",

                "MemoryInUse",

                "AvgDiskQueue",

                //Login Details
                "LogonDurationAvg",

                "AppLoadTime",

                "ServerLoad",

                "XenAppLoadEvaluator",

                "XenAppWorkerGroup",

                "LogOnStatus",

                "XenAppZoneDC",

                "XenAppZone",

                //Computer Diagnostics
                "PVSRamCacheUsgae",

                "NonPagedPoolMemory",

                "vDiskReadOpsPerSec",

                "vDiskWriteOpsPerSec",

                "oActiveSessions",

                "oIdleSessions",

                "oDisconnectedSessions",

                "oOtherSessions",

                "PVSvDiskFileName",

                "XenAppEdition",

                "XenAppFarm",

                "TopCitrixlicenseutilization",

                "AppResolusionTime",

                "BusyXMLThreadsCount",

                "DataStoreConnectionFailure",

                //Operations
                "DiskTransfersPerSec",

                //Host Metrics
                "GuestHostName",

                "HostName",

                "LicenseConnectionFailure",

                "LicenseLastCheckoutTime",

                "MinSpaceDrive",

                //Computer Usage
                "NetTotalData",

                "ResolutionQueueReadyCount",

                "ServerLocalTime",

                //Network
                "sIPAddresses",

                "sOSCaption",

                "TotalProcesses",

                "TotalSessions",

                "XenAppVersion"
            };
        }

        /// <summary>
        /// Returns 28 keys for a desktop machine row. The XDesk-prefixed state, group, catalog,
        /// kind and image status names sit together at indexes 12 to 16, followed by
        /// PVSvDiskFileName and XDeskVDAversion. The four session counts oActiveSessions,
        /// oIdleSessions, oDisconnectedSessions and oOtherSessions appear in the same order here as
        /// in XenAppServerColumns, VirtualDesktopMachineColumns and MachineStatusColumns.
        /// </summary>
        private static List<string> XenDesktopMachineColumns()
        {
            return new List<string>
            {
                //Row Identification
                "sName",

                "Status",

                //Severity
                "SeverityLevel",

                //Computer Health
                "xduserSessions",

                "ICASessions",

                //Computer Usage
                "CPU",

                "MemoryInUse",

                "AvgDiskQueue",

                "SystemDriveFreeSpace",

                "vDiskReadPerSec",

                "vDiskWritePerSec",

                //Login Details
                "LogonDurationAvg",

                "XDeskDeskState",

                "XDeskGroup",

                "XDeskCatalogName",

                "XDeskKind",

                "XDeskMCSImageStatus",

                "PVSvDiskFileName",

                //vdaVersion
                "XDeskVDAversion",

                //Computer Diagnostics
                "oActiveSessions",

                "oIdleSessions",

                "oDisconnectedSessions",

                "oOtherSessions",

                "NonPagedPoolMemory",

                "PVSRamCacheUsgae",

                "oErrorRate",

                "PageFaultsPerSec",

                "TopCitrixlicenseutilization"
            };
        }

        /// <summary>
        /// Returns 36 keys for a machine row led by sName, Status, sOSCaption and UpTime, with
        /// SeverityLevel at index 4. //Computer Health labels two separate stretches, one before
        /// oUserSessions and one before the vDisk names, which shows that labels do not define
        /// groups. The last six keys, DynamicMemoryAvgPressure to StartupMemory at indexes 30 to
        /// 35, appear in no other list here.
        /// </summary>
        private static List<string> HyperVMachineColumns()
        {
            return new List<string>
            {
                //Row Identification
                "sName",

                "Status",

                "sOSCaption",

                "UpTime",

                //Severity
                "SeverityLevel",

                //Computer Health
                "oUserSessions",

                //Computer Usage
                "CPU",

                "MemoryInUse",

                "AvgDiskQueue",

                "SystemDriveFreeSpace",

                "NetTotalData",

                "AvgProcessorLength",

                //Operations
                "DiskTime",

                //Network
                "DNSRegisteredIPs",

                "MaxSpaceDrive",

                "sIPAddresses",

                "MinSpaceDrive",

                //Diagnostic
                "oErrorRate",

                "PageFaultsPerSec",

                "iCPUCount",

                "iTotalRAM",

                "MachineLogonServer",

                "ParentFolderPath",

                //Computer Health
                "vDiskReadLatency",

                "vDiskReadOpsPerSec",

                "vDiskWriteLatency",

                "vDiskWriteOpsPerSec",

                "vDiskWritePerSec",

                "VirtualDiskAverageLatency",

                "vmPowerState",

                "DynamicMemoryAvgPressure",

                "MemoryMaximum",

                "MemoryMinimum",

                "MemoryDemand",

                "MemoryStatus",

                "StartupMemory"
            };
        }

        /// <summary>
        /// Returns 18 keys for a physical host row, with sOSVersion beside sOSCaption and the
        /// hardware names sManufacturer and sModel, the latter closing the list at index 17.
        /// SeverityLevel is at index 5. oWarningRate appears only in this list, next to oErrorRate,
        /// which XenDesktopMachineColumns and HyperVMachineColumns also carry.
        /// </summary>
        private static List<string> PhysicalHostColumns()
        {
            return new List<string>
            {
                //Row Identification
                "sName",

                "Status",

                "sOSCaption",

                "sOSVersion",

                "UpTime",

                "SeverityLevel",

                //Computer Usage
                "CPU",

                "MemoryInUse",

                "AvgDiskQueue",

                "SystemDriveFreeSpace",

                //Operations
                "DiskTime",

                //Login Details
                "LogonDurationAvg",

                //Network
                "sIPAddresses",

                "sManufacturer",

                //Diagnostics
                "oErrorRate",

                "oWarningRate",

                "PageFaultsPerSec",

                "sModel"
            };
        }

        /// <summary>
        /// Returns 32 keys for a virtual desktop machine row. CPU at index 5 and CPUUsage at index
        /// 13 are distinct entries, and the disk rates here are AvgDiskReadPerSec and
        /// AvgDiskWritePerSec, strings that differ from the vDiskReadPerSec and vDiskWritePerSec
        /// used in other machine lists. VMHorizonVersion closes the list at index 31.
        /// </summary>
        private static List<string> VirtualDesktopMachineColumns()
        {
            return new List<string>
            {
                //Row Identification
                "sName",

                "Status",

                //Computer Health
                "UpTime",

                //Severity
                "SeverityLevel",

                "oUserSessions",

                //Computer Usage
                "CPU",

                "MemoryInUse",

                "AvgDiskQueue",

                "LogonDurationAvg",

                "AvgDiskReadPerSec",

                "AvgDiskWritePerSec",

                "SystemDriveFreeSpace",

                //Network Metrics
                "NetTotalData",

                "CPUUsage",

                //Diagnostic
                "CPUReady",

                "ActiveMemory",

                "DroppedRx",

                "DroppedTx",

                //Sessions Information
                "oActiveSessions",

                "oIdleSessions",

                "oDisconnectedSessions",

                "oOtherSessions",

                //XendDesktop Core
                "MachineLogonServer",

//Environment Health
                "sIPAddresses",

                "HostName",

                "ToolsVersion",

                "vmPowerState",

                //I/O/diagnostic Metrics
                "DiskTransfersPerSec",

                "MinSpaceDrive",

                //vDisk Metrics
                "vDiskReadOpsPerSec",

                "vDiskWriteOpsPerSec",

                //vdaInfo
                "VMHorizonVersion"
            };
        }

        /// <summary>
        /// Returns 44 keys for a detailed single session row, keyed by sUserAccount and
        /// sServerName. The Active* names for the application, its PID, window title and URL come
        /// before SeverityLevel, which lands at index 8; in the shorter session lists it sits at
        /// index 5 or 6. sSessionName and iSessionID come late, at indexes 23 and 24, whereas
        /// SessionSummaryColumns puts them at 1 and 2.
        /// </summary>
        private static List<string> UserSessionDetailColumns()
        {
            return new List<string>
            {
                //---General Settings---//
                //ID
                "sUserAccount",

                "sServerName",

                //Machine state
                "eConnectState",

                "oIdleTime",

                //Current activity
                "ActiveApplication",

                "ActiveApplicationPID",

                "ActiveWindowTitle",

                "ActiveURL",

//Dashboard metrics section
//Severity
                "SeverityLevel",

//Computer Usage
                "CPU_Usage",

                "PrivateUsage",

                "WorkingSet",

                "IOReadOperationsPerSec",

                "IOWriteOperationsPerSec",

//USER EXPERIENCE section

//User Experience Score
                "UXScore",

                "ClientDeviceScore",

//Login Details
                "LogonDuration",

                "AppLoadTime",

                "SessionLatency",

                "SessionBandwidth",

                "SessionBandwidthLimit",

                "UserInputDelay",

                "UserFullName",

//Session name
                "sSessionName",

                "iSessionID",

                "dtLoginTime",

                //Client Details
                "sClientName",

                "oClientIP",

                "sBranchName",

                //Session Details
                "xdProtocol",

                //I/O/diagnostic Metrics
                "DiskReadKBs",

                "DiskWriteKBs",

                "NetworkSendKBs",

                "NetworkReceiveKBs",

                "CitrixIsSharedSession",

                "CitrixLaunchType",

                "xdApplicationsInUse",

                //Login Details
                "UserProfileLoadTime",

                "GroupPolicyProccesingTime",

                "ShellLoadTime",

                "LogonDurationOther",

                //Computer Health
                "TotalProcesses",

                //Network Metrics
                "ProtocolRTT",

                "CvadEdtRendezvousVersion"
            };
        }

        /// <summary>
        /// Returns 12 keys, each prefixed ctx, for a license usage row, with no name key and no
        /// SeverityLevel. ctxCount and ctxLicenseInUse come before ctxLicensesUsedPrecent and
        /// ctxOverdraft, and three date and countdown names close the list, ending with
        /// ctxDaysUntilCertificateExpiration at index 11.
        /// </summary>
        private static List<string> LicenseUsageColumns()
        {
            return new List<string>
            {
                "ctxProduct",

                "ctxLocalizedProductName",

                "ctxLicenseType",

                "ctxLicenseEdition",

                "ctxLicenseModel",

                "ctxCount",

                "ctxLicenseInUse",

                "ctxLicensesUsedPrecent",

                "ctxOverdraft",

                "ctxLicenseExpirationDate",

                "ctxLicenseSADate",

                "ctxDaysUntilCertificateExpiration"
            };
        }

        /// <summary>
        /// Returns 12 keys for an application usage row per account, keyed by Account and
        /// ADContainer with SeverityLevel at index 2. It uses PageFaultPerSec, the same spelling as
        /// ApplicationInstanceColumns, while the machine lists use PageFaultsPerSec; the two are
        /// different strings. The list ends with xdApplicationsInUseCount and xdApplicationsInUse.
        /// </summary>
        private static List<string> AccountAppUsageColumns()
        {
            return new List<string>
            {
                //---General Settings---//
                //ID
                "Account",

                "ADContainer",

                //Severity
                "SeverityLevel",

                //Computer Usage
                "CPU",

                "PrivateBytes",

                "PageFaultPerSec",

                //Login Details
                "AppLoadTime",

                //Operations
                "Machines",

                "Processes",

                //XD Sessions
                "Sessions",

                //Admin Activities
                "xdApplicationsInUseCount",

                "xdApplicationsInUse"
            };
        }

        /// <summary>
        /// Returns 16 keys for an application instance row: Name, appType and Version, then
        /// SeverityLevel at index 3. Process resource names follow (CPU, PrivateBytes, WorkingSet
        /// and the I/O operation rates), and the list ends with cMaxInstance, cAvgInstance and
        /// cMinInstance at indexes 13 to 15, max first and min last.
        /// </summary>
        private static List<string> ApplicationInstanceColumns()
        {
            return new List<string>
            {
                //---General Settings---//
                //ID
                "Name",

                "appType",

                "Version",

                //Severity
                "SeverityLevel",

                //Computer Usage
                "CPU",

                "PrivateBytes",

                "WorkingSet",

                "IOReadOperationsPerSec",

                "IOWriteOperationsPerSec",

                //Session Details
                "AppLoadTime",

                "PageFaultPerSec",

                //Operations
                "Machines",

                "Processes",

                //XD Sessions
                "cMaxInstance",

                "cAvgInstance",

                "cMinInstance"
            };
        }

        /// <summary>
        /// Returns 25 keys for a published application row. Apart from Name, SeverityLevel and
        /// Machines, every key carries the XD prefix in upper case, unlike the lower case xd prefix
        /// in the delivery group lists. Four ratio names sit together at indexes 17 to 20, from
        /// XDAvailablePublishedRatio to XDRunningPublishedRatio, and XDSiteFolderPath closes the
        /// list at index 24.
        /// </summary>
        private static List<string> PublishedApplicationColumns()
        {
            return new List<string>
            {
                //ID
                "Name",

                "XDPublishedApplicationPublishedName",

                "XDApplicationEnabled",

                //Severity
                "SeverityLevel",

                "XDApplicationInstancesCount",

                "XDTotalSession",

                "XDActiveSessions",

                "XDDisconnectSessions",

                "XDApplicationsLogonDuration",

                "XDPubAppsAvgLatency",

                "XDPubAppsAvgBandwidth",

                "XDApplicationAvgCpu",

                "XDApplicationAvgMemory",

                "XDApplicationAvgDiskOperations",

                "XDApplicationAvgNetwork",

                "XDPublishedApplicationPublishedOnCount",

                "XDAvailableOnCount",

                "XDAvailablePublishedRatio",

                "XDRunningOnManagedComputersRatio",

                "XDRunningAvailableRatio",

                "XDRunningPublishedRatio",

                "XDTotalUsers",

                "Machines",

                "XDPublishedApplicationCreated",

                "XDSiteFolderPath"
            };
        }

        /// <summary>
        /// Returns eight keys for an event log record, from Source at index 0 to Log at index 7. It
        /// has neither a name-style key nor SeverityLevel, and no section labels beyond the General
        /// Settings banner.
        /// </summary>
        private static List<string> EventLogEntryColumns()
        {
            return new List<string>
            {
                //---General Settings---//
                "Source",

                "EventID",

                "EntryType",

                "UserName",

                "TimeWritten",

                "Message",

                "MachineName",

                "Log"
            };
        }

        /// <summary>
        /// Returns 34 keys for the logon timing of one session. The nine xd duration and load time
        /// names from xdLogonDuration to xdInteractiveSessionLoadTime sit together at indexes 9 to
        /// 17, right after ApplicationsInUseCount at index 8; several other session lists use the
        /// UserProfileLoadTime family of names for logon steps instead. Client connection and
        /// disconnect names follow, and XDeskMCSImageStatus closes the list at index 33.
        /// </summary>
        private static List<string> SessionLogonTimingColumns()
        {
            return new List<string>
            {
                //---General Settings---//
                //ID
                "sUserAccount",

                "xdSessionType",

                "xdApplicationsInUse",

                //Machine state
                "eConnectState",

                "sServerName",

//Severity
                "SeverityLevel",

//User Experience Score
                "UXScore",

                "ClientDeviceScore",

//xd app Usage
                "ApplicationsInUseCount",

//Login Duration break by component
                "xdLogonDuration",

                "xdBrokeringDuration",

                "xdVMStartDuration",

                "xdHDXConnectionLoadTime",

                "xdAuthenticationDuration",

                "xdProfileLoadTime",

                "xdGPOLoadTime",

                "xdLogonScriptsLoadTime",

                "xdInteractiveSessionLoadTime",

                //XenDektop Details
                "xdSiteName",

                "Location",

                "xdProtocol",

                "xdDeliveryGroup",

                //Client Details
                "sClientName",

                "oClientIP",

                "citrixReceiverVersion",

                "xdLaunchedViaHostName",

                "xdConnectedViaIPAddress",

                "xdConnectedViaHostName",

                "xdSessionCreateTime",

                "xdEstablishmentDate",

                "xdDisconnectCode",

                "xdDisconnectDate",

                "xdSessionReconnected",

                "XDeskMCSImageStatus"
            };
        }

        /// <summary>
        /// Returns 19 keys; its first 12, from sUserAccount to LogonDuration, make up the whole of
        /// SessionIdentityColumns and also the first 12 of BasicSessionColumns. After that it adds
        /// SessionLatencyAvg, dtLoginTime, sClientName, sBranchName, xdApplicationsInUse,
        /// xdLaunchedViaHostName and xdProtocol. The three lists are built independently, so a
        /// change to the shared head has to be repeated in each to keep them matching.
        /// </summary>
        private static List<string> SessionSummaryColumns()
        {
            return new List<string>
            {
                //---General Settings---//
                //ID
                "sUserAccount",

                "sSessionName",

                "iSessionID",

                "sServerName",

//Machine state
                "eConnectState",

                "oIdleTime",

//Dashboard metrics section
//Severity
                "SeverityLevel",

//Computer Usage
                "CPU_Usage",

                "WorkingSet",

                "IOReadOperationsPerSec",

                "IOWriteOperationsPerSec",

//USER EXPERIENCE section
//Login Details
                "LogonDuration",

                "SessionLatencyAvg",

                "dtLoginTime",

                //Client Details
                "sClientName",

                "sBranchName",

                //Session Details
                "xdApplicationsInUse",

                "xdLaunchedViaHostName",

                "xdProtocol"
            };
        }

        /// <summary>
        /// Returns 16 keys: the same 12-entry head as SessionIdentityColumns, then sClientName,
        /// xdApplicationsInUse, oClientIP and xdProtocol at indexes 12 to 15. Compared with
        /// SessionSummaryColumns it has oClientIP but not SessionLatencyAvg, dtLoginTime,
        /// sBranchName or xdLaunchedViaHostName.
        /// </summary>
        private static List<string> BasicSessionColumns()
        {
            return new List<string>
            {
                //---General Settings---//
                //ID
                "sUserAccount",

                "sSessionName",

                "iSessionID",

                "sServerName",

//Machine state
                "eConnectState",

                "oIdleTime",

//Dashboard metrics section
//Severity
                "SeverityLevel",

//Computer Usage
                "CPU_Usage",

                "WorkingSet",

                "IOReadOperationsPerSec",

                "IOWriteOperationsPerSec",

//USER EXPERIENCE section
//Login Details
                "LogonDuration",

                //Client Details
                "sClientName",

                //Session Details
                "xdApplicationsInUse",

                "oClientIP",

                "xdProtocol"
            };
        }

        /// <summary>
        /// Returns a session list built around logon timing. It starts with the same five keys as
        /// the other short session lists but goes straight to SeverityLevel at index 5, without
        /// oIdleTime or usage names. It combines UserProfileLoadTime, GroupPolicyProccesingTime,
        /// ShellLoadTime and LogonDurationOther with the xd brokering, VM start, HDX connection and
        /// authentication durations, plus UserLogonServer and DomainDNSName, and ends with
        /// xdEstablishmentDate.
        /// </summary>
        private static List<string> SessionLogonColumns()
        {
            return new List<string>
            {
                //---General Settings---//
                //ID
                "sUserAccount",

                "sSessionName",

                "iSessionID",

                "sServerName",

//Machine state
                "eConnectState",

//Dashboard metrics section
//Severity
                "SeverityLevel",

//Login Details
                "LogonDuration",

                "dtLoginTime",

//Client Details
                "xdLaunchedViaHostName",

//Session Details
                "DomainDNSName",

                "dtLoginTime",

//Login Details
                "UserProfileLoadTime",

                "GroupPolicyProccesingTime",

                "ShellLoadTime",

                "LogonDurationOther",

                "UserLogonServer",

//Session Details
                "xdBrokeringDuration",

                "xdVMStartDuration",

                "xdHDXConnectionLoadTime",

                "xdAuthenticationDuration",

                "xdBrokeringDuration",

                "xdEstablishmentDate"
            };
        }

        /// <summary>
        /// Returns the 12-key head shared by SessionSummaryColumns and BasicSessionColumns:
        /// sUserAccount, sSessionName, iSessionID and sServerName, then eConnectState and
        /// oIdleTime, SeverityLevel at index 6, four usage names and LogonDuration at index 11. It
        /// holds no client or protocol keys.
        /// </summary>
        private static List<string> SessionIdentityColumns()
        {
            return new List<string>
            {
                //---General Settings---//
                //ID
                "sUserAccount",

                "sSessionName",

                "iSessionID",

                "sServerName",

//Machine state
                "eConnectState",

                "oIdleTime",

//Dashboard metrics section
//Severity
                "SeverityLevel",

//Computer Usage
                "CPU_Usage",

                "WorkingSet",

                "IOReadOperationsPerSec",

                "IOWriteOperationsPerSec",

//USER EXPERIENCE section
//Login Details
                "LogonDuration"
            };
        }

        /// <summary>
        /// Returns 35 keys for a delivery group row. Name comes first, then availability, enabled
        /// and maintenance flags before SeverityLevel at index 4, and desktop counts such as
        /// xdTotalDesktops, xdDesktopsInUse and xdDesktopsUnregistered fill the middle. The last
        /// eight keys, CVADSuccessfulLaunchAttempts5min to CVADLaunchAttemptsFailureRate15min,
        /// match the last eight of DeliveryGroupFolderColumns in the same order, each as a 5min and
        /// 15min pair.
        /// </summary>
        private static List<string> DeliveryGroupColumns()
        {
            return new List<string>
            {
                "Name",

                "xdDeliveryGroupAvailability",

                "xdEnabled",

                //Maintenance Mode
                "xdMaintenanceMode",

                //Severity
                "SeverityLevel",

                "Machines",

                "xdDeliveryGroupsAvailable",

                "FolderxdUserSessions",

                "xdUserConnectionFailuresPerHour",

                "xdMinimumFunctionalLevel",

                "xdAverageLogonDuration",

                //Operations
                "xdTotalDesktops",

                "xdMachinesAvailable",

                "xdDesktopsAvailable",

                "xdDesktopsDisconnected",

                "xdDesktopsInUse",

                "xdFailedMachines",

                "xdDesktopsUnregistered",

                "xdDesktopsNeverRegistered",

                "xdDesktopsPreparing",

                "xdPublishedApplications",

                "xdSiteName",

                "xdDeliveryType",

//Sessions
                "xdSessionSupport",

                "xdDesktopKind",

                "xdIsRemotePC",

                "CVADConnectionFailures15min",

                "CVADSuccessfulLaunchAttempts5min",

                "CVADSuccessfulLaunchAttempts15min",

                "CVADFailedLaunchAttempts5min",

                "CVADFailedLaunchAttempts15min",

                "CVADLaunchAttempts5min",

                "CVADLaunchAttempts15min",

                "CVADLaunchAttemptsFailureRate5min",

                "CVADLaunchAttemptsFailureRate15min"
            };
        }

        /// <summary>
        /// Returns 37 keys for a folder of delivery groups, with xdSiteName at index 1 and
        /// xdDeliveryGroups at index 4 around SeverityLevel at index 3. Four XDFolder-prefixed
        /// names at indexes 12 to 16, with xdPublishedApplications at 15 among them, appear only in
        /// this list. So do the registration names such as CVADActiveRegistrationIncidentsCount and
        /// CVADImpactedVdaPercent15min, which come before the launch attempt block shared with
        /// DeliveryGroupColumns.
        /// </summary>
        private static List<string> DeliveryGroupFolderColumns()
        {
            return new List<string>
            {
                "Name",

                //XenDesktop Site
                "xdSiteName",

                "xdDeliveryGroupAvailability",

                //Severity
                "SeverityLevel",

                "xdDeliveryGroups",

                "Machines",

                "FolderxdUserSessions",

                //Operations
                "xdHealthyBrokers",

                "xdDeliveryGroupsAvailable",

                "xdUserConnectionFailuresPerHour",

                "xdAverageLogonDuration",

                //Computer Health
                "xdTotalDesktops",

                "XDFolderDesktopInstancesInUse",

                "XDFolderPublishedInstancesInUse",

                "XDFolderPublishedAppsInUse",

                "xdPublishedApplications",

                "XDFolderInUsePublishedRatio",

                "xdDesktopsAvailable",

                "xdMachinesAvailable",

                "xdDesktopsInUse",

                "xdDesktopsDisconnected",

                "xdDesktopsUnregistered",

                "xdFailedMachines",

                //Sessions
                "AvgSessionPerComputer",

                "CVADConnectionFailures15min",

                "CVADActiveRegistrationIncidentsCount",

                "CVADRegistrationFailures15min",

                "CVADImpactedVdaCount15min",

                "CVADImpactedVdaPercent15min",

                "CVADSuccessfulLaunchAttempts5min",

                "CVADSuccessfulLaunchAttempts15min",

                "CVADFailedLaunchAttempts5min",

                "CVADFailedLaunchAttempts15min",

                "CVADLaunchAttempts5min",

                "CVADLaunchAttempts15min",

                "CVADLaunchAttemptsFailureRate5min",

                "CVADLaunchAttemptsFailureRate15min"
            };
        }

        /// <summary>
        /// Returns five keys: Name, xdSiteName, SeverityLevel, xdHealthyBrokers and Machines. It
        /// starts with Name, while SiteServiceHealthColumns, which also carries xdSiteName, starts
        /// with sName; each list keeps its own first key.
        /// </summary>
        private static List<string> BrokerSiteColumns()
        {
            return new List<string>
            {
                "Name",

                "xdSiteName",

                //Severity
                "SeverityLevel",

                //Operations
                "xdHealthyBrokers",

                "Machines"
            };
        }

        /// <summary>
        /// Returns 18 keys for a site service row. After sName, xdSiteName, SeverityLevel,
        /// xdRegisteredDesktops and xdBrokerHealth, eight service status names run from
        /// xdBrokerServiceStatus at index 5 to xdHostingUnitServiceStatus at index 12. Three
        /// database state names follow, and the list ends with license server and hypervisor
        /// connection availability at indexes 16 and 17.
        /// </summary>
        private static List<string> SiteServiceHealthColumns()
        {
            return new List<string>
            {
                //Row Identification
                "sName",

                "xdSiteName",

                "SeverityLevel",

                //Computer Health
                "xdRegisteredDesktops",

                //Broker Health
                "xdBrokerHealth",

                //xdComponents
                "xdBrokerServiceStatus",

                "xdCentralConfigurationServiceStatus",

                "xdDelegatedAdminServiceStatus",

                "xdConfigurationLoggingServiceStatus",

                "xdMonitorServiceStatus",

                "xdADIdentityServiceStatus",

                "xdMachineCreationServicesServiceStatus",

                "xdHostingUnitServiceStatus",

                "xdSiteDatabaseState",

                "xdMonitorDatabseState",

                "xdConfigurationLoggingDatabaseState",

                "xdLicenseServerAvailability",

                "xdHypervisorConnectionsAvailable"
            };
        }

        /// <summary>
        /// Returns 22 keys for a connector machine row. Connector state and service names
        /// (ConnectorStatus, VersionState and four CtxConnector names) come before SeverityLevel at
        /// index 9, later than in any other list here. Version and ExpectedVersion sit together at
        /// indexes 19 and 20, and ConnectedCloudConnectors at index 21 is also a key of
        /// CloudConnectorSiteColumns.
        /// </summary>
        private static List<string> CloudConnectorColumns()
        {
            return new List<string>
            {
                "sName",

                "Location",

                "Status",

                "ConnectorStatus",

                "VersionState",

                "CtxConnectorServiceStatus",

                "CtxConnectorRunningServices",

                "CtxConnectorStoppedServices",

                "CtxConnectorStoppedServiceNames",

                "SeverityLevel",

                "CPU",

                "MemoryInUse",

                "NetSentData",

                "NetReceivedData",

                "HostCPUUsage",

                "PagingFile",

                "PageFaultsPerSec",

                "InMaintenance",

                "ConnectorType",

                "Version",

                "ExpectedVersion",

                "ConnectedCloudConnectors"
            };
        }

        /// <summary>
        /// Returns 27 keys for a machine allocation row. Its first eight keys, sName through
        /// DiskTransfersPerSec, match the first eight of MachineStatusColumns, and this list then
        /// adds PageFaultsPerSec at index 8. Registration and fault names (xdTimeInRegState,
        /// xdFaultReason, xdLastRegFail and their times) are followed by allocation and
        /// provisioning names such as xdAllocType, xdIsAssigned and xdProvType. Both lists end with
        /// XDeskMCSImageStatus and PVSRamCacheUsgae.
        /// </summary>
        private static List<string> MachineAllocationColumns()
        {
            return new List<string>
            {
                //Row Identification
                "sName",

                "xdSiteName",

                "Status",

                "xdMachineAvailable",

                //Severity
                "SeverityLevel",

                //Computer Usage
                "CPU",

                "MemoryInUse",

                "DiskTransfersPerSec",

                "PageFaultsPerSec",

                //Login Details
                "LogonDurationAvg",

                //Computer Health
                "xduserSessions",

                //XenDektop Status
                "xdMaintenceMode",

                "XDeskDeskState",

                "xdTimeInRegState",

                "xdFaultReason",

                "xdFaultTime",

                "xdLastRegFail",

                "xdLastRegFailTime",

                //XenDektop Details
                "xdAllocType",

                "XDeskKind",

                "xdIsAssigned",

                "xdAssociatedUsers",

                "xdDeliveryType",

                "xdProvType",

                "xdPersisUserChange",

                "XDeskMCSImageStatus",

                "PVSRamCacheUsgae"
            };
        }

        /// <summary>
        /// Returns 25 keys for a machine status row. After the eight-key head it shares with
        /// MachineAllocationColumns it moves to session figures: xduserSessions, ServerLoad, the
        /// four o-prefixed session counts and ICASessions at indexes 9 to 15. It has no allocation,
        /// assignment or provisioning names, and sOSCaption at index 22 appears here but not in
        /// MachineAllocationColumns.
        /// </summary>
        private static List<string> MachineStatusColumns()
        {
            return new List<string>
            {
                //Row Identification
                "sName",

                "xdSiteName",

                "Status",

                "xdMachineAvailable",

                //Severity
                "SeverityLevel",

                //Computer Usage
                "CPU",

                "MemoryInUse",

                "DiskTransfersPerSec",

                //Login Details
                "LogonDurationAvg",

                //Computer Health
                "xduserSessions",

                "ServerLoad",

                "oActiveSessions",

                "oIdleSessions",

                "oDisconnectedSessions",

                "oOtherSessions",

                "ICASessions",

                //XenDektop Status
                "xdMaintenceMode",

                "LogOnStatus",

                //XenDektop Details
                "XDeskDeskState",

                "xdTimeInRegState",

                "xdFaultReason",

                "xdFaultTime",

                "sOSCaption",

                "XDeskMCSImageStatus",

                "PVSRamCacheUsgae"
            };
        }

        /// <summary>
        /// Returns 35 keys for a machine row built from status, registration and placement names.
        /// Unlike MachineAllocationColumns and MachineStatusColumns it has no CPU, MemoryInUse or
        /// other usage names, and PVSTargetDeviceHealth appears only here. xdSiteName moves down to
        /// index 12, behind the fault and power names, and the three CVAD blackhole keys close the
        /// list at indexes 32 to 34.
        /// </summary>
        private static List<string> MachineBlackholeColumns()
        {
            return new List<string>
            {
                //Row Identification
                "sName",

                "Status",

//Severity
                "SeverityLevel",

//Computer Health
                "xduserSessions",

                "xdMachineAvailable",

                //XenDektop Status
                "xdMaintenceMode",

                "XDeskDeskState",

                "xdTimeInRegState",

                "vmPowerState",

                "xdFaultReason",

                "xdFaultTime",

                "PVSTargetDeviceHealth",

                //XenDektop Details
                "xdSiteName",

                "Location",

                "XDeskCatalogName",

                "XDeskGroup",

                "xdDeliveryControll",

                "sOSCaption",

                //vdaVersion
                "XDeskVDAversion",

                //Network
                "sIPAddresses",

                "xdAllocType",

                "xdAssociatedUsers",

                "xdIsAssigned",

                "xdIsPhysical",

                "xdIsPrep",

                "xdDeliveryType",

                //Desktop Kind
                "XDeskKind",

                "xdLastRegFail",

                "xdLastRegFailTime",

                //Host Metrics
                "vmName",

                "ServerLoad",

//XenDesktop Sessions
                "xdIsRemotePC",

                "CVADIsBlackholeDetected",

                "CVADBlackholeStatusChangeTime",

                "CVADBlackHoleConsecutiveFailedAttemptsCount"
            };
        }
    }
}
