/*
 * Supplies the ordered lists of column keys that this schema factory uses for host network,
 * folder, disk, datastore, vSAN, virtual disk, cloud, Azure, AVD and AWS views. Each private
 * static method builds and returns a new List<string> on every call, so a caller may reorder or
 * trim its copy without affecting later calls. Three methods (host network, folder and machine)
 * read ConsoleEdition.IsConsoleInCuForVirtualServersMode at call time and return a different key
 * set depending on it. Every other method returns the same literal list in either mode. No state
 * is shared between the methods, so they can be called in any order.
 */
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Schema {
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory {
        /// <summary>
        /// Builds the list step by step so that three keys can be left out by mode. With the flag
        /// true it yields 17 keys; with it false it yields 20. Like the folder list, it names the
        /// row by Name rather than the sName used by the machine list.
        /// </summary>
        private static List<string> GetHostNetworkColumns() {
            var list = new List<string>();
            list.Add("Name");
            list.Add("SeverityLevel");
            list.Add("NetworkScore");
            list.Add("nicUsage");
            list.Add("DroppedRx");
            list.Add("DroppedTx");
            list.Add("ErrorRx");
            list.Add("ErrorTx");
            list.Add("RunningVMCount");
            list.Add("HostVersion");
            list.Add("HypervisorBuild");
            list.Add("BIOSVersion");
            list.Add("BIOSReleaseDate");
            list.Add("ManagementIP");
            list.Add("PowerManagementPolicy");
            list.Add("NTPStatus");
            // Hyperthreading, MaintenanceMode and SSHenabled are inserted only when the flag is
            // false. Because they come before NumberOfNICs, that key sits at index 19 in that mode
            // and at index 16 otherwise, so code that reads this list by position sees different
            // keys per mode.
            if (!ConsoleEdition.IsConsoleInCuForVirtualServersMode)
            {
                list.Add("Hyperthreading");
                list.Add("MaintenanceMode");
                list.Add("SSHenabled");
            }
            // Added after the conditional block, so NumberOfNICs is the last key in both modes.
            list.Add("NumberOfNICs");
            return list;
        }

        /// <summary>
        /// Returns one of two complete sequences chosen by the flag rather than appending optional
        /// extras. Each branch therefore fixes its own full order, and a key added to one branch
        /// does not appear in the other.
        /// </summary>
        private static List<string> GetFolderColumns() {
            var list = new List<string>();
            // With the flag true the list has 19 keys, including AvgHostCPU, AvgHostMem, HAStatus
            // and DRSStatus, which the other branch lacks.
            if (ConsoleEdition.IsConsoleInCuForVirtualServersMode)
            {
                list.Add("Name");
                list.Add("SeverityLevel");
                list.Add("Machines");
                list.Add("HostCount");
                list.Add("VMHostCount");
                list.Add("RunningVMCount");
                list.Add("DatastoreCount");
                list.Add("ManagedComputerCount");
                list.Add("AvgHostCPU");
                list.Add("AvgHostMem");
                list.Add("HAStatus");
                list.Add("DRSStatus");
                list.Add("AwsRunningInstances");
                list.Add("AwsStoppedInstances");
                list.Add("Processes");
                list.Add("MonitoredProcesses");
                list.Add("Path");
                list.Add("GPUs");
                list.Add("vGPUs");
            }
            else // Regular Product edition
            {
                // With the flag false the list has 23 keys. In place of the four host-average and
                // status keys it adds the session, Azure machine-count and NetScalerAppliances
                // keys. Both branches share the same first eight keys, AwsRunningInstances and
                // AwsStoppedInstances, and the closing five from Processes to vGPUs.
                list.Add("Name");
                list.Add("SeverityLevel");
                list.Add("Machines");
                list.Add("HostCount");
                list.Add("VMHostCount");
                list.Add("RunningVMCount");
                list.Add("DatastoreCount");
                list
                    .Add("ManagedComputerCount");
                list.Add("UserSessions");
                list.Add("xdComputers");
                list.Add("hzMachineCount");
                list.Add("FolderxdUserSessions");
                list.Add("AzureRunningMachines");
                list.Add("AzureStoppedMachines");
                list.Add("HzTotalUserSessions");
                list.Add("AwsRunningInstances");
                list.Add("AwsStoppedInstances");
                list.Add("NetScalerAppliances");
                list.Add("Processes");
                list.Add("MonitoredProcesses");
                list.Add("Path");
                list.Add("GPUs");
                list.Add("vGPUs");
            }

            // A single return serves both branches, and the list is never empty because each
            // branch adds at least 19 keys.
            return list;
        }

        /// <summary>
        /// Combined disk view of 17 keys that mixes I/O rate keys with space keys. Like the two
        /// narrower logical disk lists below, it opens with DiskName, Computer and SeverityLevel.
        /// </summary>
        private static List<string> GetLogicalDiskColumns() {
            return new List<string>() {
                "DiskName", "Computer", "SeverityLevel", "FreeSpacePercentage", "AvgDiskQueueLength", "DiskTransferssec",
                "DiskReadssec", "DiskWritessec", "DiskKBps", "DiskReadKBps", "DiskWriteKBps", "AvgDiskBytesTransfer",
                "AvgDiskBytesRead", "AvgDiskBytesWrite", "FileSystem", "Capacity", "FreeSpace"
            };
        }

        /// <summary>
        /// I/O-only variant, also of 17 keys. It drops the four space keys of the combined list
        /// (FreeSpacePercentage, FileSystem, Capacity and FreeSpace) and adds the read, write and
        /// current queue-length keys plus SplitIOSec.
        /// </summary>
        private static List<string> GetLogicalDiskIoColumns() {
            return new List<string>() {
                "DiskName", "Computer", "SeverityLevel", "DiskTransferssec", "DiskReadssec", "DiskWritessec", "DiskKBps",
                "DiskReadKBps", "DiskWriteKBps", "AvgDiskQueueLength", "AvgDiskReadQueueLength",
                "AvgDiskWriteQueueLength", "CurrentDiskQueueLength", "AvgDiskBytesTransfer", "AvgDiskBytesRead",
                "AvgDiskBytesWrite", "SplitIOSec"
            };
        }

        /// <summary>
        /// Space-only variant of 7 keys, every one of which also appears in the combined logical
        /// disk list.
        /// </summary>
        private static List<string> GetLogicalDiskSpaceColumns() {
            return new List<string>() {
                "DiskName", "Computer", "SeverityLevel", "FreeSpacePercentage", "FreeSpace", "Capacity", "FileSystem"
            };
        }

        /// <summary>
        /// Network drive list of 8 keys. Unlike the local disk lists it has no SeverityLevel key,
        /// and it adds the session id, user name and file system location keys for the drive.
        /// </summary>
        private static List<string> GetNetworkDriveColumns() {
            return new List<string>() {
                "DiskName", "Computer", "NetworkDriveSessionId", "NetworkDriveUserName", "Capacity", "FreeSpace",
                "FreeSpacePercentage", "NetworkDriveFileSystemLocation"
            };
        }

        /// <summary>
        /// FsLogix disk list of 39 keys, the widest of the disk lists here. It holds every key of
        /// the combined and I/O logical disk lists together with mount timing, dirty-bit,
        /// compaction and Os-suffixed size keys. Computer is placed near the end rather than
        /// second.
        /// </summary>
        private static List<string> GetFsLogixDiskColumns() {
            return new List<string>() {
                "DiskName", "SeverityLevel", "FsLogixDiskType", "Health", "Capacity", "FreeSpacePercentage", "FreeSpace",
                "CurrentSize", "FsLogixDiskPerecentageEmptyBlocks", "FsLogixDiskCompactedSize",
                "CurrentSizeVariancePercentage", "FsLogixDiskMountTime", "AvgDiskQueueLength", "DiskTransferssec",
                "DiskReadssec", "DiskWritessec", "DiskKBps", "DiskReadKBps", "DiskWriteKBps", "AvgDiskBytesTransfer",
                "AvgDiskBytesRead", "AvgDiskBytesWrite", "FsLogixDiskMountStart", "FsLogixDiskMountEnd",
                "NTFSDirtyBitState", "VolumeGUIDPath", "DirtyBitLastChecked", "DirtyBitUnknownReason",
                "ThinProvisioned", "FsLogixDiskPath", "Computer", "FileSystem", "AvgDiskReadQueueLength",
                "AvgDiskWriteQueueLength", "CurrentDiskQueueLength", "SplitIOSec", "CurrentSizeOs", "FreeSpaceOs",
                "FreeSpacePercentageOs"
            };
        }

        /// <summary>
        /// 32 keys. For each of the four stress tiers (Critical, High, Low and Mid) there is one
        /// count key per object kind: Computers, Processes, Sessions, Hosts, VMs and LogicalDisks.
        /// That makes 24 tier keys plus 8 others. The literal groups Critical and High before Low
        /// and Mid, and Name comes near the end, so the list is not sorted by tier or by name.
        /// PageFaultPerSec is a different string from the PageFaultsPerSec of the machine lists.
        /// </summary>
        private static List<string> GetStressSummaryColumns() {
            return new List<string>() {
                "Machines", "CPU", "OnlineMachines", "CriticalStressedHosts", "CriticalStressedComputers",
                "CriticalStressedVMs", "CriticalStressedSessions", "CriticalStressedProcesses",
                "CriticalStressedLogicalDisks", "HighStressedComputers", "HighStressedProcesses", "HighStressedSessions",
                "HighStressedHosts", "HighStressedVMs", "HighStressedLogicalDisks", "AvgHostCPU", "AvgHostMem",
                "LowStressedComputers", "LowStressedProcesses", "LowStressedSessions", "LowStressedHosts",
                "LowStressedVMs", "LowStressedLogicalDisks", "MidStressedComputers", "MidStressedProcesses",
                "MidStressedSessions", "MidStressedHosts", "MidStressedVMs", "MidStressedLogicalDisks", "Name",
                "SeverityLevel", "PageFaultPerSec"
            };
        }

        /// <summary>
        /// 12 keys pairing session aggregates (Sessions, UserSessions, and the average, maximum and
        /// minimum sessions per computer) with Machines, CPU, Processes and LogonDurationAvg.
        /// </summary>
        private static List<string> GetSessionSummaryColumns() {
            return new List<string>() {
            "LogonDurationAvg", "AvgSessionPerComputer",
            "Machines", "CPU", "SeverityLevel", "OnlineMachines",
            "MaxSessionPerComputer", "MinSessionPerComputer", "Name", "Processes",
            "Sessions", "UserSessions"};
        }


        /// <summary>
        /// Host stress summary of 22 keys. It narrows the stress tiers to Computers, Hosts and VMs,
        /// which gives 12 tier keys, and adds DisconnectedComputers, HostCount and VMCount, none of
        /// which the general stress summary has.
        /// </summary>
        private static List<string> GetHostStressSummaryColumns() {
            return new List<string>() {
                "Machines", "CPU", "CriticalStressedHosts", "CriticalStressedComputers", "CriticalStressedVMs",
                "DisconnectedComputers", "HighStressedComputers", "HighStressedHosts", "HighStressedVMs", "HostCount",
                "AvgHostCPU", "AvgHostMem", "LowStressedComputers", "LowStressedHosts", "LowStressedVMs",
                "MidStressedComputers", "MidStressedHosts", "MidStressedVMs", "Name", "SeverityLevel",
                "PageFaultPerSec", "VMCount"
            };
        }

        /// <summary>
        /// Both branches yield 33 keys and open with the same six identity keys, from sName through
        /// iTotalRAM. The keys that follow differ in both set and order.
        /// </summary>
        private static List<string> GetMachineColumns() {
            var list = new List<string>();
            if (ConsoleEdition.IsConsoleInCuForVirtualServersMode)
            {
                // With the flag true the list carries hypervisor-side keys: CPUReady,
                // VirtualMachineSnapshotSize, the vDisk read and write latencies, vmToolsState and
                // HostName. It has no session or logon keys.
                list = new List<string>() {
                    "sName", 
                    "Status", 
                    "sOSCaption",
                    "sOSVersion", 
                    "iCPUCount", 
                    "iTotalRAM", 
                    "SeverityLevel",
                    "CPU", 
                    "MemoryInUse", 
                    "CPUReady", 
                    "AvgDiskQueue",
                    "VirtualMachineSnapshotSize",
                    "SystemDriveFreeSpace",
                    "DiskTransfersPerSec",
                    "vDiskReadLatency",
                    "vDiskWriteLatency", 
                    "NetTotalData",
                    "TotalProcesses",
                    "MonitoredProcesses",
                    "AvgProcessorLength", 
                    "PagingFile",
                    "PageFaultsPerSec",
                    "NonPagedPoolMemory",
                    "oErrorRate",
                    "sIPAddresses",
                    "UpTime",
                    "ServerLocalTime",
                    "vmToolsState",
                    "sManufacturer",
                    "sModel",
                    "CPUModel",
                    "CPUSpeed",
                    "HostName"
                };
            }
            else
            {
                // With the flag false the list carries oUserSessions, LogonDurationAvg,
                // AppLoadTime, the two user input delay keys and MachineLogonServer in place of
                // the hypervisor keys. UpTime moves from index 25 to index 6, so a position-based
                // reader sees a different key at most indices.
                list = new List<string>() {
                    "sName", "Status", "sOSCaption",
                    "sOSVersion", "iCPUCount", "iTotalRAM", "UpTime", "SeverityLevel", "CPU",
                    "MemoryInUse", "AvgDiskQueue", "DiskTransfersPerSec", "NetTotalData",
                    "oUserSessions", "LogonDurationAvg", "AppLoadTime", "AvgUserInputDelay",
                    "MaxUserInputDelay", "SystemDriveFreeSpace", "AvgProcessorLength", "TotalProcesses",
                    "MonitoredProcesses", "PagingFile",
                    "PageFaultsPerSec", "NonPagedPoolMemory", "oErrorRate", "CPUSpeed",
                    "sIPAddresses",
                    "ServerLocalTime", "MachineLogonServer", "sManufacturer", "sModel", "CPUModel"
                };
            }

            // The flag is read once per call, so the list returned reflects the mode at the moment
            // of the call.
            return list;
        }

        /// <summary>
        /// General datastore view of 19 keys that mixes IOPS, latency, rates and capacity. The
        /// IOPS, latency and capacity lists below split these into focused subsets, each putting
        /// DatastoreName first and SeverityLevel second, whereas here SeverityLevel is fourth.
        /// </summary>
        private static List<string> GetDatastoreColumns() {
            return new List<string>() {
                "DatastoreName", "DatastoreType", "Capacity", "SeverityLevel", "FreeSpacePercentage",
                "IOPS", "ReadIOPS", "WriteIOPS", "I/OLatency", "ReadLatency", "WriteLatency", "ReadRate",
                "WriteRate", "DatastoreMaxQueueDepth", "FreeSpace", "MaintenanceMode", "Local",
                "StorageIOControlEnabled", "DatastorePath"
            };
        }

        /// <summary>
        /// 11 keys for the IOPS view. It adds SDRSReadRate and SDRSWriteIOPS, which the general
        /// list lacks, and ends with DatastoreType and DatastorePath.
        /// </summary>
        private static List<string> GetDatastoreIopsColumns() {
            return new List<string>() {
                "DatastoreName", "SeverityLevel",
                "IOPS", "ReadIOPS", "WriteIOPS", "ReadRate", "WriteRate",
                "SDRSReadRate", "SDRSWriteIOPS", "DatastoreType", "DatastorePath"
            };
        }

        /// <summary>
        /// 11 keys for the latency view. It keeps the read and write rates next to the latencies
        /// and adds the two SDRS latency keys. I/OLatency contains a slash and is returned exactly
        /// as written.
        /// </summary>
        private static List<string> GetDatastoreLatencyColumns() {
            return new List<string>() {
                "DatastoreName", "SeverityLevel",
                "I/OLatency", "ReadLatency", "WriteLatency",
                "SDRSReadLatency", "SDRSWriteLatency", "ReadRate", "WriteRate", "DatastoreType", "DatastorePath"
            };
        }

        /// <summary>
        /// 12 keys for the capacity view. It adds StorageStatsCollection, Compression and
        /// CapacityDeduplication, none of which the general datastore list has.
        /// </summary>
        private static List<string> GetDatastoreCapacityColumns() {
            return new List<string>() {
                "DatastoreName", "SeverityLevel", "DatastoreType", "Capacity", "FreeSpace", "FreeSpacePercentage",
                "DatastorePath", "MaintenanceMode", "StorageIOControlEnabled", "StorageStatsCollection", "Compression",
                "CapacityDeduplication"
            };
        }

        /// <summary>
        /// 11 keys: DatastoreName followed by ten vSAN keys. It has no SeverityLevel.
        /// </summary>
        private static List<string> GetVsanHealthColumns() {
            return new List<string>() {
                "DatastoreName", "vSANHealth", "vSANClusterHealth", "vSANNetworkHealth", "vSANPhysicalDiskHealth",
                "vSANDataHealth", "vSANLimitsHealth",
                "vSANHardwareCompatibilityHealth", "vSANPerformanceServiceHealth", "vSANBuildRecommendation",
                "vSANOnlineHealth"
            };
        }
        /// <summary>
        /// vSAN datastore view of 23 keys. It follows the general datastore shape with vSANHealth
        /// placed after SeverityLevel, omits I/OLatency, and appends free-capacity, congestion,
        /// outstanding I/O, used-capacity breakdown and disk configuration keys.
        /// </summary>
        private static List<string> GetVsanDatastoreColumns() {
            return new List<string>() {
                "DatastoreName", "DatastoreType", "Capacity", "SeverityLevel", "vSANHealth", "FreeSpacePercentage",
                "IOPS", "ReadIOPS", "WriteIOPS", "ReadLatency", "WriteLatency", "ReadRate", "WriteRate",
                "vSANFreeCapacity", "vSANCongestions", "vSANOutstandingIO", "Compression", "CapacityDeduplication",
                "vSANTotalUsedCapacity", "vSANTotalUsedPhysicallyWritten", "vSANTotalUsedVMOverreserved",
                "vSANTotalSystemOverhead", "vSANDiskConfiguration"
            };
        }

        /// <summary>
        /// Per-host datastore view of 12 keys. HostName is second, so each row is keyed by a
        /// datastore and host pair. It has no I/OLatency, DatastoreType or DatastorePath.
        /// </summary>
        private static List<string> GetDatastoreOnHostColumns() {
            return new List<string>() {
                "DatastoreName", "HostName", "Capacity", "SeverityLevel",
                "IOPS", "ReadIOPS", "WriteIOPS", "ReadLatency", "WriteLatency",
                "ReadRate", "WriteRate", "FreeSpacePercentage"
            };
        }

        /// <summary>
        /// 10 keys. Like the other per-host datastore lists except the general one above, it puts
        /// HostName second and SeverityLevel third.
        /// </summary>
        private static List<string> GetDatastoreOnHostIopsColumns() {
            return new List<string>() {
                "DatastoreName", "HostName", "SeverityLevel",
                "IOPS", "ReadIOPS", "WriteIOPS", "ReadRate", "WriteRate", "DatastoreType", "DatastorePath"
            };
        }

        /// <summary>
        /// 9 keys. Unlike the datastore latency list, it has no I/OLatency and no SDRS keys.
        /// </summary>
        private static List<string> GetDatastoreOnHostLatencyColumns() {
            return new List<string>() {
                "DatastoreName", "HostName", "SeverityLevel",
                "ReadLatency", "WriteLatency", "ReadRate", "WriteRate", "DatastoreType", "DatastorePath"
            };
        }

        /// <summary>
        /// 11 keys: the datastore capacity keys with HostName added, but without Compression and
        /// CapacityDeduplication.
        /// </summary>
        private static List<string> GetDatastoreOnHostCapacityColumns() {
            return new List<string>() {
                "DatastoreName", "HostName", "SeverityLevel",
                "FreeSpacePercentage", "Capacity", "FreeSpace", "DatastoreType", "MaintenanceMode", "DatastorePath",
                "StorageIOControlEnabled", "StorageStatsCollection"
            };
        }

        /// <summary>
        /// Per-host vSAN view of 24 keys. It adds cache-hit, write-buffer and read-cache latency
        /// keys to the per-host IOPS, latency and rate keys.
        /// </summary>
        private static List<string> GetVsanDatastoreOnHostColumns() {
            return new List<string>() {
                "DatastoreName", "HostName", "Capacity", "SeverityLevel",
                "IOPS", "ReadIOPS", "WriteIOPS", "ReadLatency", "WriteLatency", "ReadRate", "WriteRate",
                "vSANCongestions", "vSANOutstandingIO", "vSANCacheHitIOPS", "vSANCacheHitRate", "ReadCacheHitRate",
                "WriteBufferMinFreePercentage", "ReadCacheReadLatency", "WriteBufferWriteLatency",
                "ReadCacheWriteLatency", "WriteBufferReadLatency", "Compression", "CapacityDeduplication",
                "vSANDiskConfiguration"
            };
        }

        /// <summary>
        /// 9 keys: DatastoreName, HostName and SeverityLevel, followed by inbound and outbound
        /// pairs for throughput, packets per second and packet loss rate.
        /// </summary>
        private static List<string> GetVsanNetworkColumns() {
            return new List<string>() {
                "DatastoreName", "HostName", "SeverityLevel",
                "vSANInboundIOThroughput", "vSANOutboundIOThroughput", "vSANInboundPacketsPerSecond",
                "vSANOutboundPacketsPerSecond", "vSANInboundPacketLossRate", "vSANOutboundPacketLossRate"
            };
        }

        /// <summary>
        /// General virtual disk view of 19 keys. Every virtual disk list here opens with
        /// vDiskFileName and VMName. Disk Capacity contains a space and is returned unchanged, as
        /// it is in the other lists that use it.
        /// </summary>
        private static List<string> GetVirtualDiskColumns() {
            return new List<string>() {
                "vDiskFileName", "VMName", "HostName", "DatastoreName",
                "Disk Capacity", "SeverityLevel", "ReadIOPS", "WriteIOPS", "ReadLatency", "WriteLatency",
                "ReadRate", "WriteRate", "ReadRequestSize", "WriteRequestSize", "ReadLoadMetric", "WriteLoadMetric",
                "vDiskShareAllocation", "DiskType", "DiskMode"
            };
        }

        /// <summary>
        /// 19 keys for the performance view. It has no HostName, adds outstanding request and
        /// seek-size keys, and moves DatastoreName to the end.
        /// </summary>
        private static List<string> GetVirtualDiskPerformanceColumns() {
            return new List<string>() {
                "vDiskFileName", "VMName", "SeverityLevel", "ReadIOPS",
                "WriteIOPS", "ReadLatency", "WriteLatency", "ReadRate", "WriteRate", "ReadLoadMetric",
                "WriteLoadMetric", "OutstandingReadRequests", "OutstandingWriteRequests",
                "SmallSeeks", "MediumSeeks", "LargeSeeks", "ReadRequestSize", "WriteRequestSize", "DatastoreName"
            };
        }

        /// <summary>
        /// 13 keys for the configuration view. It has no rate or latency keys and adds the
        /// controller label and summary, AttachedTo, WriteThrough and ThinProvisioned.
        /// </summary>
        private static List<string> GetVirtualDiskConfigurationColumns() {
            return new List<string>() {
                "vDiskFileName", "VMName", "SeverityLevel", "Disk Capacity",
                "DatastoreName", "DiskMode", "Controller Label", "Controller Summary",
                "DiskType", "AttachedTo", "vDiskShareAllocation", "WriteThrough", "ThinProvisioned"
            };
        }

        /// <summary>
        /// 14 keys. The first 12 are identical to the general virtual disk list, followed by
        /// VMPowerState and OutstandingRequests.
        /// </summary>
        private static List<string> GetVirtualDiskLatencyColumns() {
            return new List<string>() {
                "vDiskFileName", "VMName", "HostName", "DatastoreName",
                "Disk Capacity", "SeverityLevel", "ReadIOPS", "WriteIOPS", "ReadLatency", "WriteLatency", "ReadRate",
                "WriteRate", "VMPowerState", "OutstandingRequests"
            };
        }

        /// <summary>
        /// 11 keys: the latency list's identity, IOPS and rate keys with the two latency keys and
        /// OutstandingRequests removed.
        /// </summary>
        private static List<string> GetVirtualDiskIopsColumns() {
            return new List<string>() {
                "vDiskFileName", "VMName", "HostName", "DatastoreName",
                "Disk Capacity", "SeverityLevel", "ReadIOPS", "WriteIOPS", "ReadRate", "WriteRate", "VMPowerState"
            };
        }

        /// <summary>
        /// 15 keys: the latency list's first 13 keys, then DiskType and IsFlashModeEnabled.
        /// </summary>
        private static List<string> GetVirtualDiskFlashColumns() {
            return new List<string>() {
                "vDiskFileName", "VMName", "HostName", "DatastoreName",
                "Disk Capacity", "SeverityLevel", "ReadIOPS", "WriteIOPS", "ReadLatency", "WriteLatency", "ReadRate",
                "WriteRate", "VMPowerState", "DiskType", "IsFlashModeEnabled"
            };
        }

        /// <summary>
        /// Cloud folder view of 21 keys that mixes Azure and AWS keys in one list. Its Azure cost
        /// keys are the AZ...CostLastMonth forms plus AzureTotalCost and AZForecastCost.
        /// </summary>
        private static List<string> GetCloudFolderColumns() {
            return new List<string>() {
                "Name", "SeverityLevel", "CloudMachines", "CloudRunningMachines", "AZCostLastMonth", "AzureTotalCost",
                "AZForecastCost", "AzureMachines", "AwsEc2Instances", "AwsFolderNumOfUnUtilized", "AWSAlarms",
                "AwsInstancesWithFailedStatus", "AZComputeCostLastMonth", "AZLastMonthStoppedMachinesCost",
                "AZStorageAccountsCostLastMonth",
                "AZDiskCostLastMonth", "AZScaleSetCostLastMonth", "AZMachineCostLastMonth", "AZSnapshotCostLastMonth",
                "AZNetworkCostLastMonth",
                "AzSubscriptionClientsStats"
            };
        }

        /// <summary>
        /// Subscription view. For many Azure services it carries both an Azure...Cost key and an
        /// AZ...CostLastMonth key, for example AzureBastionCost and AZBastionCostLastMonth. It also
        /// holds the subscription-level connection, rate-limit, currency and tenant keys, and ends
        /// with the four Avd stressed-session keys.
        /// </summary>
        private static List<string> GetAzureSubscriptionColumns() {
            var list = new List<string>() {
                "Name", "SeverityLevel", "AzureConnectionType", "AzureResourceGroups", "AzureMachines",
                "AzureRunningMachines", "AzureStoppedMachines", "AzRateLimitUsagePercentage", "AzRetriesPastHour",
                "AzureAipStats", "AzureAipVariancePercentage", "AzSubscriptionClientsStats", "AzureDisks",
                "AZCostLastMonth", "AzBudgetPercentRemaining", "AzureTotalCost", "AZForecastCost",
                "AZComputeCostLastMonth", "AzureTotalComputeCost", "AZMachineCostLastMonth", "AzureTotalMachineCost",
                "AZDiskCostLastMonth",
                "AzureTotalDiskCost", "AZStorageAccountsCostLastMonth", "AzureTotalStorageAccountCost",
                "AZNetworkCostLastMonth",
                "AzureTotalNetworkCost", "AZScaleSetCostLastMonth", "AzureTotalScaleSetCost", "AzStatus",
                "AzureCostQueryType", "AzureCurrency", "AzureQuotaID", "AzureID", "AzureTags", "AzureTotalSnapshotCost",
                "AzureLocation", "AzureProvState", "AzureStoppedMachinesCost", "AzureSubscriptionID", "AzureSubscriptions",
                "AzureTenantID", "AzureTotalDiskCapacity", "AzureType", "AZSnapshotCostLastMonth",
                "AZLastMonthStoppedMachinesCost", "AvdWorkspaceCount", "AvdApplicationGroupCount",
                "AvdRemoteAppCount", "AvdHostPoolCount", "AvdMachines", "AvdUserSessionCount", "AvdActiveSessionCount",
                "AvdAvailableMachinePercentage",
                "AzurePublicIpCost", "AzureNetworkSecurityGroupsCost", "AzureNetworkWatcherCost",
                "AzureApplicationInsightsCost", "AzureLogAnalyticsCost", "AzureEventHubCost", "AzureAutomationAccountCost",
                "AzureSqlServerCost", "AzureKeyVaultCost", "AzureAppServiceCost", "AzureAppServicePlanCost",
                "AzureComputeGalleryCost", "AzureDDoSProtectionPlanCost", "AzureComputeImagesCost",
                "AzureNetAppFilesCost", "AzureBastionCost", "AZPublicIpCostLastMonth",
                "AZNetworkSecurityGroupsCostLastMonth", "AZNetworkWatcherCostLastMonth",
                "AZApplicationInsightsCostLastMonth", "AZLogAnalyticsCostLastMonth", "AZEventHubCostLastMonth",
                "AZAutomationAccountCostLastMonth", "AZSqlServerCostLastMonth", "AZKeyVaultCostLastMonth",
                "AZAppServiceCostLastMonth", "AZAppServicePlanCostLastMonth", "AZComputeGalleryCostLastMonth",
                "AZDDoSProtectionPlanCostLastMonth", "AZComputeImagesCostLastMonth", "AZNetAppFilesCostLastMonth",
                "AZBastionCostLastMonth", "AvdLowStressedSessions", "AvdMedStressedSessions", "AvdHighStressedSessions",
                "AvdCriticalStressedSessions"
            };

            // The list is held in a local only to be returned, and each call still produces a new
            // instance.
            return list;

        }

        /// <summary>
        /// Resource group view. It carries the same paired cost keys and Avd keys as the
        /// subscription list but none of the subscription-level keys, such as AzureSubscriptionID,
        /// AzureTenantID, AzureCurrency, AZForecastCost or the rate-limit and retry keys.
        /// </summary>
        private static List<string> GetAzureResourceGroupColumns() {
            return new List<string>() {
                "Name", "SeverityLevel", "AzureLocation", "AzureMachines", "AzureRunningMachines", "AzureStoppedMachines",
                "AzureDisks",
                "AzureTotalDiskCapacity", "AZCostLastMonth", "AzureTotalCost", "AZComputeCostLastMonth",
                "AzureTotalComputeCost", "AZMachineCostLastMonth", "AzureTotalMachineCost", "AZDiskCostLastMonth",
                "AzureTotalDiskCost", "AZSnapshotCostLastMonth", "AzureTotalSnapshotCost",
                "AZStorageAccountsCostLastMonth", "AzureTotalStorageAccountCost", "AZNetworkCostLastMonth",
                "AzureTotalNetworkCost",
                "AZScaleSetCostLastMonth", "AzureTotalScaleSetCost", "AzureProvState", "AzureID", "AzureTags",
                "AvdWorkspaceCount", "AvdApplicationGroupCount", "AvdRemoteAppCount", "AvdHostPoolCount", "AvdMachines",
                "AvdUserSessionCount", "AvdActiveSessionCount", "AvdAvailableMachinePercentage",
                "AzurePublicIpCost", "AzureNetworkSecurityGroupsCost", "AzureNetworkWatcherCost",
                "AzureApplicationInsightsCost", "AzureLogAnalyticsCost", "AzureEventHubCost", "AzureAutomationAccountCost",
                "AzureSqlServerCost", "AzureKeyVaultCost", "AzureAppServiceCost", "AzureAppServicePlanCost",
                "AzureComputeGalleryCost", "AzureDDoSProtectionPlanCost", "AzureComputeImagesCost",
                "AzureNetAppFilesCost", "AzureBastionCost", "AZPublicIpCostLastMonth",
                "AZNetworkSecurityGroupsCostLastMonth", "AZNetworkWatcherCostLastMonth",
                "AZApplicationInsightsCostLastMonth", "AZLogAnalyticsCostLastMonth", "AZEventHubCostLastMonth",
                "AZAutomationAccountCostLastMonth", "AZSqlServerCostLastMonth", "AZKeyVaultCostLastMonth",
                "AZAppServiceCostLastMonth", "AZAppServicePlanCostLastMonth", "AZComputeGalleryCostLastMonth",
                "AZDDoSProtectionPlanCostLastMonth", "AZComputeImagesCostLastMonth", "AZNetAppFilesCostLastMonth",
                "AZBastionCostLastMonth", "AvdLowStressedSessions", "AvdMedStressedSessions", "AvdHighStressedSessions",
                "AvdCriticalStressedSessions"
            };
        }

        /// <summary>
        /// Host pool view of 28 keys. Cost keys come directly after SeverityLevel, then machine and
        /// session counts, then the pool settings for type, session limit, load balancer and
        /// start-on-connect. It uses AvdUserSessions where the workspace list uses
        /// AvdUserSessionCount.
        /// </summary>
        private static List<string> GetAvdHostPoolColumns() {
            return new List<string>() {
                "Name",
                "SeverityLevel",
                "AzureTotalComputeCost",
                "AvdMachineCost",
                "AvdTotalDiskCost",
                "AvdOsDiskCost",
                "AvdDataDiskCost",
                "AvdMachines",
                "AvdUserSessions",
                "AvdAvailableMachinePercentage",
                "AvdMachinesWithSuccessfulAgentUpgradePercentage",
                "AvdAvailableMachines",
                "AzureStoppedMachines",
                "AvdUnavailableMachines",
                "AvdDesktopMachines",
                "AvdServerMachines",
                "AvdActiveSessions",
                "AvdDisconnectedSessions",
                "AvdMachinesInUse",
                "LogonDurationAvg",
                "AzureLocation",
                "AvdHostPoolType",
                "AvdHostPoolMaxSessionLimit",
                "AvdHostPoolLoadBalancerType",
                "AvdHostPoolStartVMOnConnect",
                "AzureTags",
                "AvdUsedSessionsPercentage",
                "AvdAvailableSessions"
            };
        }

        /// <summary>
        /// Workspace view of 22 keys. Its disconnected-session, desktop and server OS machine,
        /// unavailable-machine and friendly-name keys carry a Workspace prefix, so they are
        /// distinct strings from the similar host pool keys.
        /// </summary>
        private static List<string> GetAvdWorkspaceColumns() {
            return new List<string>() {
                "Name",
                "SeverityLevel",
                "AvdApplicationGroupCount",
                "AvdHostPoolCount",
                "AvdMachines",
                "AvdUserSessionCount",
                "AvdWorkspaceServiceLimit",
                "AvdAvailableMachinePercentage",
                "AzureTotalComputeCost",
                "AvdMachineCost",
                "AvdTotalDiskCost",
                "AvdOsDiskCost",
                "AvdDataDiskCost",
                "AvdActiveSessionCount",
                "AvdWorkspaceDisconnectedSessions",
                "AvdRemoteAppCount",
                "AvdWorkspaceDesktopOsMachines",
                "AvdWorkspaceServerOsMachines",
                "AvdWorkspaceUnavailableMachines",
                "AzureLocation",
                "AvdWorkspaceFriendlyName",
                "AzureTags"
            };
        }

        /// <summary>
        /// Session view of 28 keys. Its first key is AvdUserEmail rather than Name, and the host
        /// appears as sServerName. It mixes resource usage, experience scores, timing and client
        /// keys.
        /// </summary>
        private static List<string> GetAvdSessionColumns() {
            return new List<string>() {
                "AvdUserEmail",
                "sUserAccount",
                "SeverityLevel",
                "AvdSessionState",
                "AVDRdpSessionConnectionType",
                "AVDRdpSessionConnectionTransport",
                "AvdUserSessionAccount",
                "sServerName",
                "CPU_Usage",
                "PrivateUsage",
                "WorkingSet",
                "IOReadOperationsPerSec",
                "IOWriteOperationsPerSec",
                "UXScore",
                "ClientDeviceScore",
                "oIdleTime",
                "LogonDuration",
                "AppLoadTime",
                "SessionLatency",
                "SessionBandwidth",
                "SessionBandwidthLimit",
                "dtLoginTime",
                "sClientName",
                "oClientIP",
                "sBranchName",
                "AvdUserSessionType",
                "AvdUserSessionHostPool",
                "sSessionName"
            };
        }

        /// <summary>
        /// Application group view of 17 keys. Beyond Name and SeverityLevel it holds the linked
        /// workspace, host pool, subscription and resource group keys, followed by creation and
        /// modification keys.
        /// </summary>
        private static List<string> GetAvdApplicationGroupColumns() {
            return new List<string>() {
                "Name",
                "SeverityLevel",
                "AvdApplicationGroupType",
                "AvdRemoteApps",
                "AvdApplicationGroupServiceLimitPercentage",
                "AvdMsixApps",
                "AvdWorkspace",
                "AvdHostPool",
                "AzSubscription",
                "AzResourceGroup",
                "AzureLocation",
                "AzureTags",
                "Description",
                "AzCreatedDate",
                "AzCreatedBy",
                "AzLastModifiedDate",
                "AzLastModifiedBy"
            };
        }

        /// <summary>
        /// Machine view keyed by sName. It begins with SeverityLevel, power state and state
        /// summary, followed by performance, size, disk, cost, OS disk, provisioning and image
        /// reference keys. It ends with the id, type and tag keys. The literal is returned in
        /// exactly the order written.
        /// </summary>
        private static List<string> GetAzureMachineColumns() {
            var list = new List<string>() {
                "sName", "SeverityLevel", "AzurePowerState", "AzureStateSummary",
                "sOSCaption", "CPU", "MemoryInUse", "DiskTransfersPerSec", "NetTotalData", "MemoryInUse",
                "DiskTransfersPerSec", "NetTotalData", "MemoryInUse", "DiskTransfersPerSec", "NetTotalData",
                "MemoryInUse",
                "DiskTransfersPerSec", "NetTotalData", "AzureVMSize", "AzureTotalDisks", "AzureTotalDisk",
                "AzureTotalMachineCost", "AzureTotalComputeCost", "AzureTotalDisksCost", "AzureTotalOsDiskCost",
                "AzureTotalDataDisksCost", "AzureCurrency", "AzureDiskSize", "AzureOSDiskName", "AzureOSDiskID",
                "AzureOSDskCaching", "AzureDiskStorageAccount", "AzureOSDiskWriteAccelarator", "AzureLocation",
                "AzureWinAutoUpdates", "AzureAgentProvEnabled", "AzureProvState", "AZVMStateExtendedSummary",
                "AZVMStateOccuredTime", "AZVMReasonType", "AzureBootDiagnosticState", "AzureBootDiagnosticStorageURI",
                "AzureVMID", "AzureVMAdminUsrName", "AZVMResourceGroupName", "AzureAvailableSetID",
                "AzureImageReferenceOffer", "AzureImageReferenceSKU", "AzureImageVersion", "AzureImagePublish", "AzureLicenseType", "AzureOSDskCreateOption",
                "AzureID", "AzureInstanceId", "AzureType", "AzureTags"
            };

            return list;
        }

        /// <summary>
        /// Disk view of 23 keys, keyed by vDiskFileName and reusing Disk Capacity like the virtual
        /// disk lists. Its tags key is AZTags, a different string from the AzureTags used by the
        /// other Azure lists.
        /// </summary>
        private static List<string> GetAzureDiskColumns() {
            var list = new List<string>() {
                "vDiskFileName", "AzureDiskState", "Disk Capacity", "AzureDiskTier", "AzureDiskSKU", "AzureDiskIopsLimit",
                "AzureDiskMbpsLimit", "AzureTotalDiskCost", "AzureCurrency", "AzureDiskOSType", "AzureDiskCreatedFrom",
                "AzureEncryptionState", "AzureDiskEncryprionType", "AzureManagedMachine", "AZVDResourceGroupName",
                "AzureRegion", "AzureProvisioningState", "AzureDiskCreateDate", "AzureDiskImageRefId", "AzSourceUniqueID",
                "AzureDiskUniqueId", "AzureID", "AZTags"
            };
            return list;
        }

        /// <summary>
        /// Instance view of 21 keys. It opens with sName and AwsState, and SeverityLevel sits at
        /// index 3 here but at index 2 in the details and network lists. It ends with
        /// VirtualNetwork, which the network list also carries.
        /// </summary>
        private static List<string> GetAwsInstanceColumns() {
            var list = new List<string>() {
                "sName", "AwsState", "AwsInstanceType", "SeverityLevel", "AwsMonthlyCost", "AwsTotalPrice",
                "AwsCPUUtilsization", "AwsDiskReadOps", "AwsDiskWriteOps", "AwsNetworkIn", "AwsNetworkOut",
                "AwsStatusChecks", "AwsDaysToExpire", "AwsRegion", "AwsAvailabilityZone", "AwsPrivateIP", "AwsAmiID",
                "AwsInstanceLifeCycle", "AwsTags", "AwsRootDeviceSize", "VirtualNetwork"
            };
            return list;
        }

        /// <summary>
        /// Details view of 24 keys covering identity, launch, placement, root device, security
        /// group and subnet keys. It has no utilization or network metric keys.
        /// </summary>
        private static List<string> GetAwsInstanceDetailsColumns() {
            var list = new List<string>() {
                "sName", "AwsState", "SeverityLevel", "AwsInstanceType", "AwsRegion", "AwsAvailabilityZone", "AwsAmiID",
                "AwsInstanceId", "AwsAmiLaunchIndex", "AwsEBSOptimized", "AwsElasticIP", "AwsInstanceLifeCycle",
                "AwsKeyName", "AwsLaunchTime", "AwsOwner", "AwsPlatform", "AwsReservation", "AwsRootDeviceName",
                "AwsRootDeviceSize", "AwsRootDeviceType", "AwsSecurityGroupsName", "AwsStateTransitionReason",
                "AwsSubnetId", "AwsTags"
            };
            return list;
        }

        /// <summary>
        /// Network view of 21 keys covering traffic in and out, DNS names, IP addresses,
        /// interfaces, security groups and subnet. AwsElasticIPPrice is the last key.
        /// </summary>
        private static List<string> GetAwsInstanceNetworkColumns() {
            var list = new List<string>() {
                "sName", "AwsState", "SeverityLevel", "AwsNetworkIn", "AwsNetworkOut", "AwsAvailabilityZone", "AwsElasticIP",
                "AwsInstanceType", "AwsNetworkInterfaceDescription", "AwsNetworkInterfaceStatus", "AwsNetworkInterfaces",
                "AwsPrivateDNS", "AwsPrivateIP", "AwsPublicDNS", "AwsPublicIp", "AwsMacSecGroupId",
                "AwsSecurityGroupsName", "AwsSourceDestCheck", "AwsSubnetId", "VirtualNetwork", "AwsElasticIPPrice"
            };
            return list;
        }
    }
}
