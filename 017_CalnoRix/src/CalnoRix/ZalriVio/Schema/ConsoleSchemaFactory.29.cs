/*
 * Builds the ordered lists of column-name strings that ConsoleSchemaFactory uses for its console
 * schemas. There is one private static method per list, covering sessions, processes, virtual
 * hosts, clusters, logical and network disks, stress and session statistics, computers and
 * datastores. Every method allocates and returns a new List<string> on each call, so a caller can
 * add, remove or reorder entries without changing what any other call returns. Most lists are
 * fixed literals. The host, cluster and computer builders instead read
 * ConsoleEdition.IsConsoleInCuForVirtualServersMode each time they run, so their length and
 * positions follow that flag's value at the moment of the call. No state is kept between calls.
 */
namespace CalnoRix.ZalriVio.Schema
{
    using System.Collections.Generic;

    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// Returns 26 names in a fixed order. dtConnectTime, dtDisconnectTime, SessionCreateTime
        /// and UserLogonServer set it apart from the other session lists, while sUserAccount,
        /// sServerName and iSessionID are shared with them. The names are plain string literals and
        /// nothing checks their spelling at build time, so an edited name must still match exactly
        /// wherever that column name is looked up.
        /// </summary>
        private static List<System.String> GetConnectionTimingColumns()
        {
            return new List<System.String>() { "sUserAccount", "sBranchName", "citrixReceiverVersion", "oClientIP", "sClientName", "sServerName", "dtConnectTime", "ShellLoadTime", "dtDisconnectTime", "GroupPolicyProccesingTime", "iSessionID", "oIdleTime", "sApplication", "InitialApplication", "InitialDesktop", "LogonDuration", "LogonDurationOther", "dtLoginTime", "LegalNoticeDuration", "SessionBandwidthAvg", "SessionBandwidthLimit", "SessionLatencyAvg", "SessionCreateTime", "sSessionName", "eConnectState", "UserLogonServer" };
        }

        /// <summary>
        /// SessionBandwidthAvg and SessionBandwidthLimit each appear twice, at indexes 13 and 14
        /// and again at 18 and 19. List&lt;string&gt; keeps repeats, so Count is 26 while only 24
        /// names are distinct, and IndexOf finds the first copy. The five vm-prefixed names and
        /// clientProtocolType at the end appear in no other list here.
        /// </summary>
        private static List<System.String> GetSessionResourceColumns()
        {
            return new List<System.String>() { "sUserAccount", "oClientIP", "sClientName", "sServerName", "CPU_Usage", "IOReadOperationsPerSec", "IOWriteOperationsPerSec", "iSessionID", "oIdleTime", "sApplication", "LogonDuration", "dtLoginTime", "WorkingSet", "SessionBandwidthAvg", "SessionBandwidthLimit", "SessionLatencyAvg", "sSessionName", "eConnectState", "SessionBandwidthAvg", "SessionBandwidthLimit", "SeverityLevel", "vmBroker", "vmClientMachineDomain", "clientProtocolType", "vmIsTunneled", "vmClientType" };
        }

        /// <summary>
        /// Returns 22 names, each once. It resembles the session resource list but adds
        /// sBranchName, citrixReceiverVersion and PrivateUsage and has none of the vm-prefixed
        /// names. SeverityLevel comes last here, not in the middle.
        /// </summary>
        private static List<System.String> GetSessionPerformanceColumns()
        {
            return new List<System.String>() { "sUserAccount", "sBranchName", "citrixReceiverVersion", "oClientIP", "sClientName", "sServerName", "CPU_Usage", "IOReadOperationsPerSec", "IOWriteOperationsPerSec", "iSessionID", "oIdleTime", "sApplication", "LogonDuration", "dtLoginTime", "PrivateUsage", "WorkingSet", "SessionBandwidthAvg", "SessionBandwidthLimit", "SessionLatencyAvg", "sSessionName", "eConnectState", "SeverityLevel" };
        }

        /// <summary>
        /// Returns 20 names. It shares the logon timing names of the connection timing list, with
        /// GroupPolicyProccesingTime spelled the same way, but leaves out the client and branch
        /// names and adds UserProfileLoadTime and SeverityLevel.
        /// </summary>
        private static List<System.String> GetSessionLoadTimeColumns()
        {
            return new List<System.String>() { "sUserAccount", "sServerName", "dtConnectTime", "ShellLoadTime", "dtDisconnectTime", "GroupPolicyProccesingTime", "iSessionID", "oIdleTime", "sApplication", "InitialApplication", "InitialDesktop", "LogonDuration", "LogonDurationOther", "LegalNoticeDuration", "dtLoginTime", "UserProfileLoadTime", "SessionCreateTime", "sSessionName", "eConnectState", "SeverityLevel" };
        }

        /// <summary>
        /// Returns 15 names. Its first eight (sUserAccount through SeverityLevel) appear in the
        /// same order at the start of the UX detail and resource usage lists, and all three end
        /// with dtLoginTime, sClientName, oClientIP and sBranchName. Only the middle part differs:
        /// here it is the three score names. A change to the shared head or tail should be repeated
        /// in all three lists to keep them aligned.
        /// </summary>
        private static List<System.String> GetUserScoreColumns()
        {
            return new List<System.String>() { "sUserAccount", "UserFullName", "sServerName", "sSessionName", "iSessionID", "eConnectState", "oIdleTime", "SeverityLevel", "ResourceConsumptionScore", "UXScore", "ClientDeviceScore", "dtLoginTime", "sClientName", "oClientIP", "sBranchName" };
        }

        /// <summary>
        /// Returns 33 names: the shared eight-name head, twelve logon, latency and bandwidth names,
        /// nine xd-prefixed duration names, then the shared four-name tail. UXScore is the only
        /// score name kept here, unlike the user score list, which also has
        /// ResourceConsumptionScore and ClientDeviceScore.
        /// </summary>
        private static List<System.String> GetSessionUxDetailColumns()
        {
            return new List<System.String>() { "sUserAccount", "UserFullName", "sServerName", "sSessionName", "iSessionID", "eConnectState", "oIdleTime", "SeverityLevel", "UXScore", "LogonDuration", "AppLoadTime", "SessionLatency", "SessionBandwidth", "SessionBandwidthLimit", "UserInputDelay", "ProtocolRTT", "UserProfileLoadTime", "GroupPolicyProccesingTime", "ShellLoadTime", "LogonDurationOther", "xdLogonDuration", "xdBrokeringDuration", "xdVMStartDuration", "xdHDXConnectionLoadTime", "xdAuthenticationDuration", "xdProfileLoadTime", "xdGPOLoadTime", "xdLogonScriptsLoadTime", "xdInteractiveSessionLoadTime", "dtLoginTime", "sClientName", "oClientIP", "sBranchName" };
        }

        /// <summary>
        /// Returns 22 names: the shared head, ResourceConsumptionScore, then nine CPU, memory, I/O,
        /// disk and network rate names, then the shared tail. Session lists use WorkingSet, while
        /// the process lists use WorkingSetSize. These are distinct strings.
        /// </summary>
        private static List<System.String> GetSessionResourceUsageColumns()
        {
            return new List<System.String>() { "sUserAccount", "UserFullName", "sServerName", "sSessionName", "iSessionID", "eConnectState", "oIdleTime", "SeverityLevel", "ResourceConsumptionScore", "CPU_Usage", "WorkingSet", "PrivateUsage", "IOReadOperationsPerSec", "IOWriteOperationsPerSec", "DiskReadKBs", "DiskWriteKBs", "NetworkSendKBs", "NetworkReceiveKBs", "dtLoginTime", "sClientName", "oClientIP", "sBranchName" };
        }

        /// <summary>
        /// Returns 36 process names, each once. The first nine (sName through SeverityLevel)
        /// identify the process, its session, parent and tree depth. The GPU list repeats them in
        /// the same order, and the summary list has them without iSessionID. IntegrityLevel appears
        /// only in this list.
        /// </summary>
        private static List<System.String> GetProcessDetailColumns()
        {
            return new List<System.String>() { "sName", "sAccount", "iSessionID", "iPID", "ParentProcessID", "ParentProcessName", "ProcessTreeDepth", "sServerName", "SeverityLevel", "CPU_Usage", "WorkingSetSize", "PrivateUsage", "DiskReadKBs", "DiskWriteKBs", "ProcessIOKBs", "NetworkSendKBs", "NetworkReceiveKBs", "IOReadOperationsPerSec", "IOWriteOperationsPerSec", "AppLoadTime", "UserInputDelay", "PageFaultPerSec", "dtStartTime", "sCommandLine", "IntegrityLevel", "BrowserURLDomain", "BrowserURL", "BrowserTitle", "sDescription", "sEXECompany", "sEXEName", "sEXEVersion", "iExitCode", "ePriority", "ProcSystemType", "ProcessCrossedThreshold" };
        }

        /// <summary>
        /// Returns 19 names. Unlike the detail and GPU lists it has no iSessionID, and it ends with
        /// iEXESizeKB rather than the executable and browser names.
        /// </summary>
        private static List<System.String> GetProcessSummaryColumns()
        {
            return new List<System.String>() { "sName", "sAccount", "iPID", "ParentProcessID", "ParentProcessName", "ProcessTreeDepth", "sServerName", "SeverityLevel", "CPU_Usage", "WorkingSetSize", "PrivateUsage", "DiskReadKBs", "DiskWriteKBs", "ProcessIOKBs", "NetworkSendKBs", "NetworkReceiveKBs", "PageFaultPerSec", "ePriority", "iEXESizeKB" };
        }

        /// <summary>
        /// iEXESizeKB appears at indexes 11 and 13, and sEXEProductVersion at 12 and 24. The list
        /// keeps both copies, so Count is 29 with 27 distinct names, and IndexOf returns 11 and 12.
        /// sAffinity, dtCreated, dtModified, dtExitTime and sEXEProductName are found only here.
        /// </summary>
        private static List<System.String> GetProcessExecutableColumns()
        {
            return new List<System.String>() { "sName", "sAffinity", "sCommandLine", "BrowserURLDomain", "BrowserURL", "BrowserTitle", "sEXECompany", "dtCreated", "sDescription", "sServerName", "sEXEName", "iEXESizeKB", "sEXEProductVersion", "iEXESizeKB", "dtExitTime", "dtModified", "iPID", "ParentProcessID", "ParentProcessName", "ProcessTreeDepth", "ePriority", "ProcSystemType", "sEXEProductName", "SeverityLevel", "sEXEProductVersion", "iSessionID", "dtStartTime", "sAccount", "ProcessCrossedThreshold" };
        }

        /// <summary>
        /// Returns 33 names. After the nine identifying names come four GPU utilisation names, with
        /// GPUdecoderUtilization and GPUencoderUtilization in lower case after the prefix, and then
        /// CPU, memory and I/O names. The browser names come last here rather than right after
        /// sCommandLine as in the detail list.
        /// </summary>
        private static List<System.String> GetProcessGpuColumns()
        {
            return new List<System.String>() { "sName", "sAccount", "iSessionID", "iPID", "ParentProcessID", "ParentProcessName", "ProcessTreeDepth", "sServerName", "SeverityLevel", "GPUCPUUtilization", "GPUdecoderUtilization", "GPUencoderUtilization", "GPUFrameBufferMemoryUtilization", "CPU_Usage", "WorkingSetSize", "PrivateUsage", "IOReadOperationsPerSec", "IOWriteOperationsPerSec", "AppLoadTime", "PageFaultPerSec", "dtStartTime", "sCommandLine", "sDescription", "sEXECompany", "sEXEName", "sEXEVersion", "iExitCode", "ePriority", "ProcSystemType", "BrowserURL", "sEXEProductVersion", "BrowserURLDomain", "BrowserTitle" };
        }

        /// <summary>
        /// Builds its list in steps rather than from one literal so that names can be left out in
        /// the middle of the order when IsConsoleInCuForVirtualServersMode is true. The flag is
        /// read twice, at each optional block, so both reads see the same value unless it changes
        /// during the call.
        /// </summary>
        private static List<System.String> GetVirtualHostColumns()
        {
            List<System.String> result = new List<System.String>
            {
                "Name",
                "HypervisorType",
                "ServerModel",
                "Uptime",
                "CPUTotalCores",
                "PhysicalMem",
                "ManagementIP",
                "SeverityLevel",
                "vCPURatio",
                "CPUUsage",
                "MemUsage",
                "RunningVMCount",
                "DataStoreRWIOps",
                "DataStoreReadLatency",
                "DataStoreWriteLatency",
                "DataStoreReadRate",
                "DataStoreWriteRate",
                "MinFreeSpaceDS",
                "nicUsage",
                "DroppedRx",
                "DroppedTx"
            };

            // MaintenanceMode goes right after DroppedTx, so it shifts every later name. With the
            // flag false, ServerVendor is at index 22. With it true, ServerVendor is at index 21.
            if (!ConsoleEdition.IsConsoleInCuForVirtualServersMode)
            {
                result.Add("MaintenanceMode");
            }

            // These ten names are added whatever the flag, always after the 21 fixed names and the
            // optional MaintenanceMode.
            result.Add("ServerVendor");
            result.Add("CPUModel");
            result.Add("BIOSVersion");
            result.Add("BIOSReleaseDate");
            result.Add("HostVersion");
            result.Add("HypervisorBuild");
            result.Add("NTPServers");
            result.Add("PowerManagementPolicy");
            result.Add("CPUSpeed");
            result.Add("NTPStatus");

            // This block adds SSHenabled before Hyperthreading. The overall score builder adds the
            // same two names in the opposite order.
            if (!ConsoleEdition.IsConsoleInCuForVirtualServersMode)
            {
                result.Add("SSHenabled");
                result.Add("Hyperthreading");
            }

            // This six-name tail is appended after both optional blocks, so the totals are 37
            // names when the flag is true and 40 when it is false.
            result.Add("NumberOfNICs");
            result.Add("MaxFreeSpaceDS");
            result.Add("ConfiguredEVCBaseline");
            result.Add("MaximunSupportedEVCBaseline");
            result.Add("ServerServiceTag");
            result.Add("CPUTotalPachages");

            return result;
        }

        /// <summary>
        /// Returns a fixed list of 39 names that does not read the mode flag. It always includes
        /// MaintenanceMode and Hyperthreading, which the virtual host builder can leave out, and it
        /// never includes SSHenabled.
        /// </summary>
        private static List<System.String> GetHostSummaryColumns()
        {
            return new List<System.String>() { "Name", "HostVersion", "ServerModel", "Uptime", "CPUTotalCores", "PhysicalMem", "ManagementIP", "SeverityLevel", "vCPURatio", "CPUUsage", "MemUsage", "RunningVMCount", "DataStoreRWIOps", "nicUsage", "MaintenanceMode", "DataStoreReadLatency", "DataStoreWriteLatency", "DataStoreReadRate", "DataStoreWriteRate", "MinFreeSpaceDS", "NumberOfNICs", "DroppedRx", "DroppedTx", "ErrorRx", "ErrorTx", "VMCount", "NTPStatus", "MaxFreeSpaceDS", "CPUSpeed", "Hyperthreading", "CPUTotalPachages", "CPULogicalProcessors", "ServerVendor", "CPUModel", "BIOSReleaseDate", "BIOSVersion", "HypervisorBuild", "ServerServiceTag", "PowerManagementPolicy" };
        }

        /// <summary>
        /// Returns 25 names without consulting the mode flag. DatastoreTotalLatency appears only in
        /// this list; the disk builder uses DiskTotalLatency, which is a different string.
        /// </summary>
        private static List<System.String> GetHostBasicColumns()
        {
            return new List<System.String>() { "Name", "HostVersion", "Uptime", "CPUTotalCores", "PhysicalMem", "SeverityLevel", "vCPURatio", "CPUUsage", "MemUsage", "VMCount", "DataStoreRWIOps", "DatastoreTotalLatency", "MaintenanceMode", "MinFreeSpaceDS", "MaxFreeSpaceDS", "CPUTotalPachages", "CPULogicalProcessors", "CPUModel", "Hyperthreading", "CPUSpeed", "ManagementIP", "ServerVendor", "ServerModel", "BIOSVersion", "ServerServiceTag" };
        }

        /// <summary>
        /// Returns 30 names, including both VMCount and UnmanagedVMCount and DiskQueueLatency.
        /// MaintenanceMode is always present because this list ignores the mode flag.
        /// </summary>
        private static List<System.String> GetHostCapacityColumns()
        {
            return new List<System.String>() { "Name", "HostVersion", "ServerModel", "Uptime", "CPUTotalCores", "PhysicalMem", "ManagementIP", "SeverityLevel", "vCPURatio", "CPUUsage", "MemUsage", "RunningVMCount", "DataStoreRWIOps", "DataStoreReadRate", "DataStoreWriteRate", "DiskQueueLatency", "MinFreeSpaceDS", "MaxFreeSpaceDS", "NumberOfNICs", "nicUsage", "DroppedRx", "DroppedTx", "CPUSpeed", "ServerVendor", "CPUModel", "CPUTotalPachages", "BIOSVersion", "MaintenanceMode", "VMCount", "UnmanagedVMCount" };
        }

        /// <summary>
        /// Returns 26 names. The first 21 follow the virtual host builder's fixed head in the same
        /// order, except that index 1 holds HostVersion instead of HypervisorType.
        /// DiskQueueLatency, VMCount, UnmanagedVMCount, MaxFreeSpaceDS and CPUTotalPachages follow.
        /// </summary>
        private static List<System.String> GetHostStorageColumns()
        {
            return new List<System.String>() { "Name", "HostVersion", "ServerModel", "Uptime", "CPUTotalCores", "PhysicalMem", "ManagementIP", "SeverityLevel", "vCPURatio", "CPUUsage", "MemUsage", "RunningVMCount", "DataStoreRWIOps", "DataStoreReadLatency", "DataStoreWriteLatency", "DataStoreReadRate", "DataStoreWriteRate", "MinFreeSpaceDS", "nicUsage", "DroppedRx", "DroppedTx", "DiskQueueLatency", "VMCount", "UnmanagedVMCount", "MaxFreeSpaceDS", "CPUTotalPachages" };
        }

        /// <summary>
        /// Returns a fixed 26-name list that always holds Hyperthreading, SSHenabled and
        /// MaintenanceMode whatever the mode flag. The flag-aware builders can omit exactly these
        /// names.
        /// </summary>
        private static List<System.String> GetHostHardwareColumns()
        {
            return new List<System.String>() { "Name", "HypervisorType", "HostVersion", "HypervisorBuild", "ServerVendor", "ServerModel", "ServerServiceTag", "PhysicalMem", "CPUTotalPachages", "CPUTotalCores", "CPULogicalProcessors", "CPUModel", "CPUSpeed", "Hyperthreading", "BIOSVersion", "BIOSReleaseDate", "ConfiguredEVCBaseline", "MaximunSupportedEVCBaseline", "ManagementIP", "NTPServers", "NTPStatus", "NumberOfNICs", "SSHenabled", "MaintenanceMode", "PowerManagementPolicy", "Uptime" };
        }

        /// <summary>
        /// Starts with 13 fixed names ending in the four score names and RunningVMCount. It then
        /// follows the virtual host builder's pattern of optional and fixed blocks, giving 22 names
        /// when the flag is true and 25 when it is false.
        /// </summary>
        private static List<System.String> GetHostOverallScoreColumns()
        {
            List<System.String> result = new List<System.String>
            {
                "Name",
                "HypervisorType",
                "ServerModel",
                "Uptime",
                "CPUTotalCores",
                "PhysicalMem",
                "ManagementIP",
                "SeverityLevel",
                "CPUScore",
                "RAMScore",
                "DiskScore",
                "NetworkScore",
                "RunningVMCount"
            };

            // When added, MaintenanceMode sits at index 13, right after RunningVMCount. CPUSpeed
            // then moves from index 13 to 14.
            if (!ConsoleEdition.IsConsoleInCuForVirtualServersMode)
            {
                result.Add("MaintenanceMode");
            }

            result.Add("CPUSpeed");
            result.Add("HostVersion");
            result.Add("HypervisorBuild");
            result.Add("NTPServers");
            result.Add("BIOSVersion");
            result.Add("BIOSReleaseDate");
            result.Add("PowerManagementPolicy");
            result.Add("NTPStatus");

            // Hyperthreading is added before SSHenabled here, the reverse of the virtual host
            // builder.
            if (!ConsoleEdition.IsConsoleInCuForVirtualServersMode)
            {
                result.Add("Hyperthreading");
                result.Add("SSHenabled");
            }

            // NumberOfNICs is appended after the optional block, so it is always the last entry:
            // index 21 or 24 depending on the flag.
            result.Add("NumberOfNICs");

            return result;
        }

        /// <summary>
        /// The CPU, memory, disk and network builders share one shape: a fixed head, then
        /// Hyperthreading, MaintenanceMode and SSHenabled only when the flag is false, then
        /// NumberOfNICs last. Here the head holds 18 names, so the result has 19 names with the
        /// flag true and 22 with it false.
        /// </summary>
        private static List<System.String> GetHostCpuColumns()
        {
            List<System.String> result = new List<System.String>
            {
                "Name",
                "CPUTotalPachages",
                "CPUTotalCores",
                "CPULogicalProcessors",
                "CPUModel",
                "SeverityLevel",
                "CPUScore",
                "vCPURatio",
                "CPUUsage",
                "RunningVMCount",
                "CPUSpeed",
                "HostVersion",
                "HypervisorBuild",
                "BIOSVersion",
                "BIOSReleaseDate",
                "ManagementIP",
                "PowerManagementPolicy",
                "NTPStatus"
            };

            // Unlike the overall score and virtual host builders, MaintenanceMode is added after
            // Hyperthreading here rather than on its own before the fixed middle block.
            if (!ConsoleEdition.IsConsoleInCuForVirtualServersMode)
            {
                result.Add("Hyperthreading");
                result.Add("MaintenanceMode");
                result.Add("SSHenabled");
            }

            // Appended after the conditional block, so NumberOfNICs is at index 18 when the flag
            // is true and at 21 when it is false.
            result.Add("NumberOfNICs");

            return result;
        }

        /// <summary>
        /// Same shape as the CPU builder, with an 18-name head of memory names (ActiveMemory
        /// through MemorySwapping) in place of the CPU names. The result has 19 or 22 entries.
        /// </summary>
        private static List<System.String> GetHostMemoryColumns()
        {
            List<System.String> result = new List<System.String>
            {
                "Name",
                "PhysicalMem",
                "SeverityLevel",
                "RAMScore",
                "MemUsage",
                "ActiveMemory",
                "MemoryBallooning",
                "MemoryCompressed",
                "MemoryShared",
                "MemorySwapping",
                "RunningVMCount",
                "HostVersion",
                "HypervisorBuild",
                "BIOSVersion",
                "BIOSReleaseDate",
                "ManagementIP",
                "PowerManagementPolicy",
                "NTPStatus"
            };

            // Adds the same three names, in the same order, as the CPU builder when the flag is
            // false.
            if (!ConsoleEdition.IsConsoleInCuForVirtualServersMode)
            {
                result.Add("Hyperthreading");
                result.Add("MaintenanceMode");
                result.Add("SSHenabled");
            }

            result.Add("NumberOfNICs");
            return result;
        }

        /// <summary>
        /// The head here holds 21 names: datastore rates and latencies plus four disk latency
        /// names. The result has 22 entries with the flag true and 25 with it false.
        /// </summary>
        private static List<System.String> GetHostDiskColumns()
        {
            List<System.String> result = new List<System.String>
            {
                "Name",
                "SeverityLevel",
                "DiskScore",
                "DataStoreRWIOps",
                "DataStoreReadRate",
                "DataStoreWriteRate",
                "DataStoreReadLatency",
                "DataStoreWriteLatency",
                "MinFreeSpaceDS",
                "DiskDeviceLatency",
                "DiskKernelLatency",
                "DiskQueueLatency",
                "DiskTotalLatency",
                "RunningVMCount",
                "HostVersion",
                "HypervisorBuild",
                "BIOSVersion",
                "BIOSReleaseDate",
                "ManagementIP",
                "PowerManagementPolicy",
                "NTPStatus"
            };

            // Same three optional names and order as the CPU and memory builders, so they directly
            // follow NTPStatus.
            if (!ConsoleEdition.IsConsoleInCuForVirtualServersMode)
            {
                result.Add("Hyperthreading");
                result.Add("MaintenanceMode");
                result.Add("SSHenabled");
            }

            result.Add("NumberOfNICs");
            return result;
        }

        /// <summary>
        /// A 16-name head with NetworkScore, NIC usage and the dropped and error counters. The
        /// result has 17 or 20 entries.
        /// </summary>
        private static List<System.String> GetHostNetworkColumns()
        {
            List<System.String> result = new List<System.String>
            {
                "Name",
                "SeverityLevel",
                "NetworkScore",
                "nicUsage",
                "DroppedRx",
                "DroppedTx",
                "ErrorRx",
                "ErrorTx",
                "RunningVMCount",
                "HostVersion",
                "HypervisorBuild",
                "BIOSVersion",
                "BIOSReleaseDate",
                "ManagementIP",
                "PowerManagementPolicy",
                "NTPStatus"
            };

            // Same three optional names, added after NTPStatus only when the flag is false.
            if (!ConsoleEdition.IsConsoleInCuForVirtualServersMode)
            {
                result.Add("Hyperthreading");
                result.Add("MaintenanceMode");
                result.Add("SSHenabled");
            }

            result.Add("NumberOfNICs");
            return result;
        }

        /// <summary>
        /// Picks one of two complete name sequences instead of adding optional names into a shared
        /// list. Both begin with the same eight names and end with AwsRunningInstances,
        /// AwsStoppedInstances, Processes, MonitoredProcesses, Path, GPUs and vGPUs.
        /// NetScalerAppliances, however, sits between the Aws names and Processes only in the false
        /// branch.
        /// </summary>
        private static List<System.String> GetClusterSummaryColumns()
        {
            List<System.String> result = new List<System.String>();

            // With the flag true the result has 19 names. AvgHostCPU, AvgHostMem, HAStatus and
            // DRSStatus follow ManagedComputerCount and appear only in this branch.
            if (ConsoleEdition.IsConsoleInCuForVirtualServersMode)
            {
                result.Add("Name");
                result.Add("SeverityLevel");
                result.Add("Machines");
                result.Add("HostCount");
                result.Add("VMHostCount");
                result.Add("RunningVMCount");
                result.Add("DatastoreCount");
                result.Add("ManagedComputerCount");
                result.Add("AvgHostCPU");
                result.Add("AvgHostMem");
                result.Add("HAStatus");
                result.Add("DRSStatus");
                result.Add("AwsRunningInstances");
                result.Add("AwsStoppedInstances");
                result.Add("Processes");
                result.Add("MonitoredProcesses");
                result.Add("Path");
                result.Add("GPUs");
                result.Add("vGPUs");
            }
            else
            {
                // With the flag false the result has 23 names: the session, xd, hz and Azure names
                // replace the four host average and status names, and NetScalerAppliances is
                // added.
                result.Add("Name");
                result.Add("SeverityLevel");
                result.Add("Machines");
                result.Add("HostCount");
                result.Add("VMHostCount");
                result.Add("RunningVMCount");
                result.Add("DatastoreCount");
                result.Add("ManagedComputerCount");
                result.Add("UserSessions");
                result.Add("xdComputers");
                result.Add("hzMachineCount");
                result.Add("FolderxdUserSessions");
                result.Add("AzureRunningMachines");
                result.Add("AzureStoppedMachines");
                result.Add("HzTotalUserSessions");
                result.Add("AwsRunningInstances");
                result.Add("AwsStoppedInstances");
                result.Add("NetScalerAppliances");
                result.Add("Processes");
                result.Add("MonitoredProcesses");
                result.Add("Path");
                result.Add("GPUs");
                result.Add("vGPUs");
            }

            return result;
        }

        /// <summary>
        /// Returns 17 names mixing space and performance figures for one disk. DiskName, Computer
        /// and SeverityLevel lead, as in the performance and space lists.
        /// </summary>
        private static List<System.String> GetLogicalDiskColumns()
        {
            return new List<System.String>() { "DiskName", "Computer", "SeverityLevel", "FreeSpacePercentage", "AvgDiskQueueLength", "DiskTransferssec", "DiskReadssec", "DiskWritessec", "DiskKBps", "DiskReadKBps", "DiskWriteKBps", "AvgDiskBytesTransfer", "AvgDiskBytesRead", "AvgDiskBytesWrite", "FileSystem", "Capacity", "FreeSpace" };
        }

        /// <summary>
        /// Returns 17 names. Compared with the general disk list it drops the space names and adds
        /// the read, write and current queue lengths and SplitIOSec.
        /// </summary>
        private static List<System.String> GetLogicalDiskPerformanceColumns()
        {
            return new List<System.String>() { "DiskName", "Computer", "SeverityLevel", "DiskTransferssec", "DiskReadssec", "DiskWritessec", "DiskKBps", "DiskReadKBps", "DiskWriteKBps", "AvgDiskQueueLength", "AvgDiskReadQueueLength", "AvgDiskWriteQueueLength", "CurrentDiskQueueLength", "AvgDiskBytesTransfer", "AvgDiskBytesRead", "AvgDiskBytesWrite", "SplitIOSec" };
        }

        /// <summary>
        /// Returns the shortest disk list, 7 names, with only the three leading names and four
        /// space names.
        /// </summary>
        private static List<System.String> GetLogicalDiskSpaceColumns()
        {
            return new List<System.String>() { "DiskName", "Computer", "SeverityLevel", "FreeSpacePercentage", "FreeSpace", "Capacity", "FileSystem" };
        }

        /// <summary>
        /// Returns 8 names and has no SeverityLevel, unlike the other disk lists. The three
        /// NetworkDrive-prefixed names appear only here.
        /// </summary>
        private static List<System.String> GetNetworkDriveColumns()
        {
            return new List<System.String>() { "DiskName", "Computer", "NetworkDriveSessionId", "NetworkDriveUserName", "Capacity", "FreeSpace", "FreeSpacePercentage", "NetworkDriveFileSystemLocation" };
        }

        /// <summary>
        /// Returns 39 names, each once. Computer is at index 30 rather than index 1 as in the other
        /// disk lists, so code that relies on a name's position must not assume the same order. The
        /// trailing Os-suffixed names are distinct strings from CurrentSize, FreeSpace and
        /// FreeSpacePercentage.
        /// </summary>
        private static List<System.String> GetFsLogixDiskColumns()
        {
            return new List<System.String>() { "DiskName", "SeverityLevel", "FsLogixDiskType", "Health", "Capacity", "FreeSpacePercentage", "FreeSpace", "CurrentSize", "FsLogixDiskPerecentageEmptyBlocks", "FsLogixDiskCompactedSize", "CurrentSizeVariancePercentage", "FsLogixDiskMountTime", "AvgDiskQueueLength", "DiskTransferssec", "DiskReadssec", "DiskWritessec", "DiskKBps", "DiskReadKBps", "DiskWriteKBps", "AvgDiskBytesTransfer", "AvgDiskBytesRead", "AvgDiskBytesWrite", "FsLogixDiskMountStart", "FsLogixDiskMountEnd", "NTFSDirtyBitState", "VolumeGUIDPath", "DirtyBitLastChecked", "DirtyBitUnknownReason", "ThinProvisioned", "FsLogixDiskPath", "Computer", "FileSystem", "AvgDiskReadQueueLength", "AvgDiskWriteQueueLength", "CurrentDiskQueueLength", "SplitIOSec", "CurrentSizeOs", "FreeSpaceOs", "FreeSpacePercentageOs" };
        }

        /// <summary>
        /// Returns 32 names: six stress counters for each of four levels, plus machine counts and
        /// host averages. The six object kinds come in a different order within each level; for
        /// example, Critical lists Hosts first and High lists Computers first. Name and
        /// SeverityLevel come last before PageFaultPerSec, at indexes 29 and 30.
        /// </summary>
        private static List<System.String> GetStressSummaryColumns()
        {
            return new List<System.String>() { "Machines", "CPU", "OnlineMachines", "CriticalStressedHosts", "CriticalStressedComputers", "CriticalStressedVMs", "CriticalStressedSessions", "CriticalStressedProcesses", "CriticalStressedLogicalDisks", "HighStressedComputers", "HighStressedProcesses", "HighStressedSessions", "HighStressedHosts", "HighStressedVMs", "HighStressedLogicalDisks", "AvgHostCPU", "AvgHostMem", "LowStressedComputers", "LowStressedProcesses", "LowStressedSessions", "LowStressedHosts", "LowStressedVMs", "LowStressedLogicalDisks", "MidStressedComputers", "MidStressedProcesses", "MidStressedSessions", "MidStressedHosts", "MidStressedVMs", "MidStressedLogicalDisks", "Name", "SeverityLevel", "PageFaultPerSec" };
        }

        /// <summary>
        /// Returns 12 names of per-computer session counts and averages, with Name at index 8
        /// rather than first.
        /// </summary>
        private static List<System.String> GetSessionStatsColumns()
        {
            return new List<System.String>() { "LogonDurationAvg", "AvgSessionPerComputer", "Machines", "CPU", "SeverityLevel", "OnlineMachines", "MaxSessionPerComputer", "MinSessionPerComputer", "Name", "Processes", "Sessions", "UserSessions" };
        }

        /// <summary>
        /// Returns 22 names. Each stress level keeps only Computers, Hosts and VMs, without the
        /// session, process and disk counters of the stress summary list. DisconnectedComputers,
        /// HostCount and VMCount appear here and not there.
        /// </summary>
        private static List<System.String> GetComputerStressColumns()
        {
            return new List<System.String>() { "Machines", "CPU", "CriticalStressedHosts", "CriticalStressedComputers", "CriticalStressedVMs", "DisconnectedComputers", "HighStressedComputers", "HighStressedHosts", "HighStressedVMs", "HostCount", "AvgHostCPU", "AvgHostMem", "LowStressedComputers", "LowStressedHosts", "LowStressedVMs", "MidStressedComputers", "MidStressedHosts", "MidStressedVMs", "Name", "SeverityLevel", "PageFaultPerSec", "VMCount" };
        }

        /// <summary>
        /// Both branches add 33 names, but with different contents and order. Code that reads a
        /// column by index can therefore get a different name depending on the flag; UpTime, for
        /// example, is at index 25 in one branch and 6 in the other.
        /// </summary>
        private static List<System.String> GetComputerDetailColumns()
        {
            List<System.String> result = new List<System.String>();

            // This branch includes the virtual-machine names CPUReady, VirtualMachineSnapshotSize,
            // vDiskReadLatency, vDiskWriteLatency, vmToolsState and HostName, and has no session
            // or logon names.
            if (ConsoleEdition.IsConsoleInCuForVirtualServersMode)
            {
                result.Add("sName");
                result.Add("Status");
                result.Add("sOSCaption");
                result.Add("sOSVersion");
                result.Add("iCPUCount");
                result.Add("iTotalRAM");
                result.Add("SeverityLevel");
                result.Add("CPU");
                result.Add("MemoryInUse");
                result.Add("CPUReady");
                result.Add("AvgDiskQueue");
                result.Add("VirtualMachineSnapshotSize");
                result.Add("SystemDriveFreeSpace");
                result.Add("DiskTransfersPerSec");
                result.Add("vDiskReadLatency");
                result.Add("vDiskWriteLatency");
                result.Add("NetTotalData");
                result.Add("TotalProcesses");
                result.Add("MonitoredProcesses");
                result.Add("AvgProcessorLength");
                result.Add("PagingFile");
                result.Add("PageFaultsPerSec");
                result.Add("NonPagedPoolMemory");
                result.Add("oErrorRate");
                result.Add("sIPAddresses");
                result.Add("UpTime");
                result.Add("ServerLocalTime");
                result.Add("vmToolsState");
                result.Add("sManufacturer");
                result.Add("sModel");
                result.Add("CPUModel");
                result.Add("CPUSpeed");
                result.Add("HostName");
            }
            else
            {
                // This branch puts UpTime right after iTotalRAM and adds oUserSessions, logon,
                // app-load and input-delay names and MachineLogonServer in place of the
                // virtual-machine names.
                result.Add("sName");
                result.Add("Status");
                result.Add("sOSCaption");
                result.Add("sOSVersion");
                result.Add("iCPUCount");
                result.Add("iTotalRAM");
                result.Add("UpTime");
                result.Add("SeverityLevel");
                result.Add("CPU");
                result.Add("MemoryInUse");
                result.Add("AvgDiskQueue");
                result.Add("DiskTransfersPerSec");
                result.Add("NetTotalData");
                result.Add("oUserSessions");
                result.Add("LogonDurationAvg");
                result.Add("AppLoadTime");
                result.Add("AvgUserInputDelay");
                result.Add("MaxUserInputDelay");
                result.Add("SystemDriveFreeSpace");
                result.Add("AvgProcessorLength");
                result.Add("TotalProcesses");
                result.Add("MonitoredProcesses");
                result.Add("PagingFile");
                result.Add("PageFaultsPerSec");
                result.Add("NonPagedPoolMemory");
                result.Add("oErrorRate");
                result.Add("CPUSpeed");
                result.Add("sIPAddresses");
                result.Add("ServerLocalTime");
                result.Add("MachineLogonServer");
                result.Add("sManufacturer");
                result.Add("sModel");
                result.Add("CPUModel");
            }

            return result;
        }

        /// <summary>
        /// Returns 19 names. I/OLatency contains a slash, and the latency list uses the identical
        /// string, so any change to it must be made in both.
        /// </summary>
        private static List<System.String> GetDatastoreColumns()
        {
            return new List<System.String>() { "DatastoreName", "DatastoreType", "Capacity", "SeverityLevel", "FreeSpacePercentage", "IOPS", "ReadIOPS", "WriteIOPS", "I/OLatency", "ReadLatency", "WriteLatency", "ReadRate", "WriteRate", "DatastoreMaxQueueDepth", "FreeSpace", "MaintenanceMode", "Local", "StorageIOControlEnabled", "DatastorePath" };
        }

        /// <summary>
        /// Returns 11 names that mix datastore and SDRS read and write figures, ending with
        /// DatastoreType and DatastorePath as the latency list does.
        /// </summary>
        private static List<System.String> GetDatastoreIopsColumns()
        {
            return new List<System.String>() { "DatastoreName", "SeverityLevel", "IOPS", "ReadIOPS", "WriteIOPS", "ReadRate", "WriteRate", "SDRSReadRate", "SDRSWriteIOPS", "DatastoreType", "DatastorePath" };
        }

        /// <summary>
        /// Returns 11 names in the same layout as the IOPS list: two leading names, the rate or
        /// latency figures, then DatastoreType and DatastorePath.
        /// </summary>
        private static List<System.String> GetDatastoreLatencyColumns()
        {
            return new List<System.String>() { "DatastoreName", "SeverityLevel", "I/OLatency", "ReadLatency", "WriteLatency", "SDRSReadLatency", "SDRSWriteLatency", "ReadRate", "WriteRate", "DatastoreType", "DatastorePath" };
        }

        /// <summary>
        /// Returns 12 names. StorageStatsCollection, Compression and CapacityDeduplication appear
        /// only here.
        /// </summary>
        private static List<System.String> GetDatastoreCapacityColumns()
        {
            return new List<System.String>() { "DatastoreName", "SeverityLevel", "DatastoreType", "Capacity", "FreeSpace", "FreeSpacePercentage", "DatastorePath", "MaintenanceMode", "StorageIOControlEnabled", "StorageStatsCollection", "Compression", "CapacityDeduplication" };
        }

        /// <summary>
        /// Returns 11 names, all vSAN health names after DatastoreName. This is the only datastore
        /// list without SeverityLevel.
        /// </summary>
        private static List<System.String> GetVsanHealthColumns()
        {
            return new List<System.String>() { "DatastoreName", "vSANHealth", "vSANClusterHealth", "vSANNetworkHealth", "vSANPhysicalDiskHealth", "vSANDataHealth", "vSANLimitsHealth", "vSANHardwareCompatibilityHealth", "vSANPerformanceServiceHealth", "vSANBuildRecommendation", "vSANOnlineHealth" };
        }
    }
}
