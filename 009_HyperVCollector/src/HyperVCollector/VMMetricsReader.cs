/*
 * Reads per-VM metrics for the Hyper-V host it runs on and returns them as dictionaries. Most are
 * keyed by VM ID and restricted to the VMs in latestVMs. Data comes from WMI queries in the
 * virtualization namespace and from the shared PerfCounterCache. Three private helpers
 * (ManagementObjectSearcher, GetPerfCounterValues and GetLogicalDrivePerfCounterValues) filter
 * rows to known VMs and fill absent VMs with MissingValue markers. The VM summary, the disk path
 * map and the disk file-name map are Lazy values, so each is queried once per instance on first
 * use and reused by every later call. Results therefore reflect the host as it was at that first
 * use.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using Embedded;

namespace HyperVCollector
{
    /// <summary>
    /// Reads various metrics from VMs on some single Hyper-V host: does not collect metrics from any remote hosts.
    /// </summary>
    public class VMMetricsReader
    {
        /// <summary>
        /// latestVMs maps VM ID to VM name. No WMI query runs here; the three Lazy values defer
        /// that work until a metric method first reads them.
        /// </summary>
        public VMMetricsReader(
            PerfCounterCache perfCounters,
            Dictionary<string, string> latestVMs,
            bool collectIPsFromExchangeComponent = false)
        {
            this.perfCounters = perfCounters;
            this.latestVMs = latestVMs;
            // Collects every ID whose name is shared case-insensitively with another VM, so both
            // IDs are excluded. For example, {A:"web", B:"WEB", C:"db"} gives {A, B}.
            this.duplicateVMIDs = new HashSet<string>(
                from g in latestVMs.GroupBy(vm => vm.Value, StringComparer.OrdinalIgnoreCase)
                where g.Count() > 1
                from vm in g
                select vm.Key,
                StringComparer.OrdinalIgnoreCase);
            // Despite its name, this maps VM name to VM ID, and only for VMs with unique names.
            // The example above yields {"db": C}. GetPerfCounterValues uses it to turn counter
            // instance names back into IDs, so VMs with duplicate names never get counter values
            // and are filled with a MissingValue marker instead.
            this.vmIDToVMName = DictionaryExtensions.ToDictionaryWithComparer(
                from vm in latestVMs
                where !this.duplicateVMIDs.Contains(vm.Key)
                select new KeyValuePair<string, string>(vm.Value, vm.Key),
                StringComparer.OrdinalIgnoreCase);
            // Summary objects for known VMs, keyed by VM ID (the summary's Name). Single() throws
            // unless exactly one management service reports this machine's name.
            this.virtualizationManagementService = new Lazy<Dictionary<string, ManagementBaseObject>>(() =>
            {
                var vmms = WmiHelpers.QueryWmi(
                        "select * from Msvm_VirtualSystemManagementService where SystemName = '" + Environment.MachineName + "'",
                        rootnamespace)
                    .Single();
                var getSummaryInformationInParams = vmms.GetMethodParameters("GetSummaryInformation");
                // Only the codes listed here are returned in each summary. Code 0 supplies the
                // Name that the result is keyed and filtered by.
                getSummaryInformationInParams["RequestedInformation"] = new uint[]
                {
                    // Props: https://learn.microsoft.com/en-us/windows/win32/hyperv_v2/msvm-summaryinformation
                    0, // Name
                    0x67,
                    0x6A,
                    0x70,
                    0x71,
                    0x78,
                    0x79,
                    0x7B,
                };

                // A missing or non-array SummaryInformation output becomes an empty array, so the
                // dictionary is simply empty.
                var summaries =
                    vmms
                    .InvokeMethod(
                        "GetSummaryInformation",
                        getSummaryInformationInParams,
                        new InvokeMethodOptions())
                    ["SummaryInformation"] as ManagementBaseObject[]
                    ?? new ManagementBaseObject[0];

                // Summaries whose Name is not in latestVMs are dropped. ToDictionary throws an
                // ArgumentException if two summaries share a Name.
                return
                    summaries
                    .Where(o => this.latestVMs.ContainsKey(WmiHelpers.GetPropertyValue<string>(o, "Name")))
                    .ToDictionary(o => WmiHelpers.GetPropertyValue<string>(o, "Name"));
            });
            // For each known VM ID, this holds the HostResource paths of all its virtual hard disk
            // settings. The trans function flattens the per-setting arrays into one array per VM.
            this.srcIDToSrcPath = new Lazy<Dictionary<string, string[]>>(() =>
            {
                return ManagementObjectSearcher(
                    "select * from Msvm_StorageAllocationSettingData where ResourceType = 31 and ResourceSubType = 'Microsoft:Hyper-V:Virtual Hard Disk'",
                    GetBackendId,
                    o => WmiHelpers.GetPropertyValue<string[]>(o, "HostResource"),
                    rootnamespace,
                    e => e.SelectMany(x => x).ToArray());
            });
            // Maps a drive ID to the file name of its disk. For example, path "C:\VMs\a.vhdx"
            // gives key "C:-VMs-a.vhdx" and value "a.vhdx". Disks owned by a VM in duplicateVMIDs
            // are left out.
            this.driveIDToVMID = new Lazy<Dictionary<string, string>>(() =>
            {
                var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (var srcIDToSrcPath in this.srcIDToSrcPath.Value)
                {
                    foreach (var driveFromSource in srcIDToSrcPath.Value)
                    {
                        // Builds the same dash form that performance counter instance names use,
                        // so DriveIDToVMID and the vDisk methods can look it up.
                        string path = driveFromSource.Replace('\\', '-');
                        // Finds the owner by scanning srcIDToSrcPath again, which also fills
                        // driveIdCache. A disk with no owner gets an empty ID for the duplicate
                        // check.
                        string vmID = this.DriveIDToVMID(path) ?? "";
                        if (!this.duplicateVMIDs.Contains(vmID))
                        {
                            int lastSeparator = driveFromSource.LastIndexOf('\\');
                            // A path with no backslash is used whole as the file name.
                            result[path] = lastSeparator >= 0
                                ? driveFromSource.Substring(lastSeparator + 1)
                                : driveFromSource;
                        }
                    }
                }
                return result;
            });
            this.collectIPsFromExchangeComponent = collectIPsFromExchangeComponent;
        }

        // Default value for ROOT:
        private static readonly string rootnamespace = @"root\virtualization\v2";

        // Length of a GUID in its string form.
        private static readonly int guidLengthContainerId = 36;

        /// <summary>
        /// The number of bytes in a kilobyte.
        /// </summary>
        public static readonly long KILO = 1024;

        /// <summary>
        /// Summary information of each known VM, by VM ID.
        /// </summary>
        private readonly Lazy<Dictionary<string, ManagementBaseObject>> virtualizationManagementService;

        /// <summary>
        /// Maps a VM ID to the host paths of its virtual hard disks.
        /// </summary>
        private readonly Lazy<Dictionary<string, string[]>> srcIDToSrcPath;

        /// <summary>
        /// Maps a drive ID (the host path with '\' replaced by '-') to the file name of the virtual hard disk.
        /// </summary>
        private readonly Lazy<Dictionary<string, string>> driveIDToVMID;

        /// <summary>
        /// Source of every performance counter read in this class; all counter methods query it
        /// afresh on each call.
        /// </summary>
        private readonly PerfCounterCache perfCounters;

        /// Maps a VM ID to its name
        private readonly Dictionary<string, string> latestVMs;

        /// A set of VM IDs that have duplicate names
        private readonly HashSet<string> duplicateVMIDs;

        /// Maps a VM name to its (non-duplicate) ID.
        private readonly Dictionary<string, string> vmIDToVMName;

        /// <summary>
        /// When true, GetsIPAddresses reads guest KVP exchange items instead of
        /// Msvm_GuestNetworkAdapterConfiguration.
        /// </summary>
        private readonly bool collectIPsFromExchangeComponent;

        /// Caches the VM ID found for each drive ID.
        private readonly ConcurrentDictionary<string, string> driveIdCache = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// Returns the ID of the VM that owns the disk whose dash-form ID is driveId, or null when
        /// no known VM's disk matches. It compares against every path in srcIDToSrcPath, so its
        /// first call forces that Lazy query.
        /// </summary>
        private string DriveIDToVMID(string driveId)
        {
            string vmID;
            // A cached null also counts as a hit, so unmatched IDs are not rescanned on later
            // calls.
            if (!this.driveIdCache.TryGetValue(driveId, out vmID))
            {
                foreach (var vmDrive in this.srcIDToSrcPath.Value)
                {
                    // A VM whose HostResource list is null has no paths to match.
                    if (vmDrive.Value == null)
                    {
                        continue;
                    }
                    foreach (string driveFromSource in vmDrive.Value)
                    {
                        // The drive ID holds '-' where the host path holds '\'.
                        if (StringHelpers.EqualsByComparer(driveId, driveFromSource,
                            (fromId, fromPath) => fromId == fromPath || (fromId == '-' && fromPath == '\\')))
                        {
                            // The first matching VM wins; VMs are visited in dictionary order.
                            vmID = vmDrive.Key;
                            break;
                        }
                    }
                    // This ends the outer loop as soon as the inner loop has found an owner.
                    if (vmID != null)
                    {
                        break;
                    }
                }
                // Stores misses as null as well as hits, so each drive ID is resolved at most once
                // per reader.
                this.driveIdCache[driveId] = vmID;
            }
            return vmID;
        }


        /// <summary>
        /// Returns the number of CPU Cores associated to the VM
        /// </summary>
        [Marker]
        public object GetCPUCountVM()
        {
            // Reports one Virtual Processors value per VM. The partition instance name is cut at
            // its first ':', so "vm1:HvPt" becomes "vm1". That name is matched against unique VM
            // names and the result is keyed by ID. With no aggregator, each VM is expected to have
            // one instance.
            return GetPerfCounterValues(
                "Hyper-V Hypervisor Partition",
                "Virtual Processors",
                vmProccessPath => vmProccessPath.Substring(0, vmProccessPath.IndexOf(':')),
                aggregator: null,
                mode: MissingValueMode.Error);
        }

        /// <summary>
        /// Keeps the text before the first ':' of a counter instance name. For example, "vm1:Hv VP
        /// 0" gives "vm1", which groups all virtual processors of a VM under its name.
        /// </summary>
        private static string TrimHostPath(string vmProccessPath)
        {
            return vmProccessPath.Substring(0, vmProccessPath.IndexOf(':'));
        }

        /// <summary>
        /// Gets the system and usage time for a VM Process.
        /// </summary>
        [Marker]
        public void GetCPUInfo(out object CPUSystemTime, out object CPUUsage)
        {
            // Averages the counter over each VM's virtual processors. For example, two vCPUs at 40
            // and 20 give 30. Missing VMs get MissingValue.Error.
            var vmRunTime = GetPerfCounterValues(
                "Hyper-V Hypervisor Virtual Processor",
                "% Total Run Time",
                TrimHostPath,
                aggregator: Enumerable.Average,
                mode: MissingValueMode.Error);
            var vmGuestRunTime = GetPerfCounterValues(
                "Hyper-V Hypervisor Virtual Processor",
                "% Guest Run Time",
                TrimHostPath,
                aggregator: Enumerable.Average,
                mode: MissingValueMode.Error);
            // Host-side time is total run time minus guest run time, floored at zero. For example,
            // 30 − 25 gives 5, while 20 − 22 gives 0. Any entry that is not a float, such as a
            // MissingValue, yields MissingValue.Error.
            CPUSystemTime = MinusValues(vmRunTime, vmGuestRunTime, (running, guestRunning) =>
                running is float rFloat && guestRunning is float gFloat
                    ? (object)Math.Max(rFloat - gFloat, 0)
                    : MissingValue.Error);
            // The guest run average dictionary is returned as is, including its MissingValue.Error
            // entries.
            CPUUsage = vmGuestRunTime;
        }


        /// <summary>
        /// Returns a map containing the incoming dropped packets per second over each VM's virtual network adapters.
        /// </summary>
        [Marker]
        public object GetDroppedRx()
        {
            // Sums the counter over all adapters of a VM; adapters map to VMs through
            // AdapterToVMName.
            return GetPerfCounterValues("Hyper-V Virtual Network Adapter", "Dropped Packets Incoming/sec",
                AdapterToVMName, Enumerable.Sum, MissingValueMode.Error);
        }

        /// <summary>
        /// Same as GetDroppedRx but for outgoing packets.
        /// </summary>
        [Marker]
        public object GetDroppedTx()
        {
            return GetPerfCounterValues("Hyper-V Virtual Network Adapter", "Dropped Packets Outgoing/sec",
                AdapterToVMName, Enumerable.Sum, MissingValueMode.Error);
        }

        // Maps a network adapter counter instance to the name of its VM.
        private string AdapterToVMName(string adapterInstance)
        {
            // The VM ID is the 36 characters immediately before the first "--". For example,
            // "x_<36-char GUID>--y" yields that GUID.
            int separator = adapterInstance.IndexOf("--");
            if (separator < 0)
            {
                // An instance without "--" gets a fixed placeholder; GetPerfCounterValues keeps it
                // only if vmIDToVMName has that key.
                return "🐵not a VM🐵";
            }
            string vmID = adapterInstance.Substring(separator - guidLengthContainerId, guidLengthContainerId);
            string vmName;
            // Returns the VM name, not the ID, because GetPerfCounterValues looks keys up in the
            // name-to-ID map.
            if (!this.latestVMs.TryGetValue(vmID, out vmName))
            {
                return "unknown VM🐵";
            }
            return vmName;
        }

        // Retrieve memory settings from WMI for each known VM by GUID
        private void GetMemoryFromWMI(
            out Dictionary<string, bool> dynamicEnabled,
            out Dictionary<string, bool> swapInUse,
            out Dictionary<string, object> minMemory,
            out Dictionary<string, ulong> startMem,
            out Dictionary<string, object> maxMemory)
        {
            // All five dictionaries are keyed by VM ID and contain only VMs present in latestVMs.
            dynamicEnabled = new Dictionary<string, bool>();
            swapInUse = new Dictionary<string, bool>();
            minMemory = new Dictionary<string, object>();
            startMem = new Dictionary<string, ulong>();
            maxMemory = new Dictionary<string, object>();
            foreach (var setting in WmiHelpers.QueryWmi(
                "select InstanceID, DynamicMemoryEnabled, SwapFilesInUse, Reservation, VirtualQuantity, Limit from Msvm_MemorySettingData",
                rootnamespace))
            {
                // GetBackendId returns a placeholder for definition rows, which the following
                // check drops unless latestVMs holds that key.
                string maybeGuid = GetBackendId(setting);
                if (!this.latestVMs.ContainsKey(maybeGuid))
                {
                    continue;
                }
                // DynamicMemoryEnabled: boolean value indicating dynamic memory is enabled for this VM.
                var bDynamicMemoryIsEnabled = WmiHelpers.GetPropertyValue<bool>(setting, "DynamicMemoryEnabled");
                dynamicEnabled[maybeGuid] = bDynamicMemoryIsEnabled;

                // SwapFilesInUse: boolean value indicating if swapping is in use.
                swapInUse[maybeGuid] = WmiHelpers.GetPropertyValue<bool>(setting, "SwapFilesInUse");

                // Reservation, Limit and VirtualQuantity are in megabytes; convert them to bytes.
                minMemory[maybeGuid] = bDynamicMemoryIsEnabled ? (object)(WmiHelpers.GetPropertyValue<ulong>(setting, "Reservation") << 20) : MissingValue.NotAvailable;
                // Shifting left by 20 multiplies by 1,048,576. For example, 512 << 20 =
                // 536,870,912 bytes. Minimum and maximum are only meaningful with dynamic memory,
                // so they become NotAvailable otherwise.
                maxMemory[maybeGuid] = bDynamicMemoryIsEnabled ? (object)(WmiHelpers.GetPropertyValue<ulong>(setting, "Limit") << 20) : MissingValue.NotAvailable;

                // Startup memory is reported whether or not dynamic memory is on. If one VM has
                // several settings rows, the last one overwrites earlier entries in every
                // dictionary.
                startMem[maybeGuid] = WmiHelpers.GetPropertyValue<ulong>(setting, "VirtualQuantity") << 20;
            }
        }

        /// <summary>
        /// Gets a description of the VM, and version numbers for the guest tools version.
        /// </summary>
        [Marker]
        public void GetGuestInfo(out object GuestHostName, out object ToolsVersion)
        {
            // result[0] and result[1] follow the order of the keys passed to GetEntries.
            var result = GetEntries("FullyQualifiedDomainName", "IntegrationServicesVersion");
            GuestHostName = result[0];
            ToolsVersion = result[1];
        }

        /// <summary>
        /// Returns one dictionary per key, in key order, each mapping SystemName to that item's
        /// Data value. Rows are not filtered by latestVMs.
        /// </summary>
        private Dictionary<string, string>[] GetEntries(params string[] keys)
        {
            // Each key gets its own dictionary so a VM may appear in some and not others.
            var result = keys.Select(key => new Dictionary<string, string>()).ToArray();
            foreach (var exchangeComp in WmiHelpers.QueryWmi(
                "select SystemName, GuestIntrinsicExchangeItems from Msvm_KvpExchangeComponent", rootnamespace))
            {
                string vmId = WmiHelpers.GetPropertyValue<string>(exchangeComp, "SystemName");
                // A component with no exchange items contributes nothing.
                string[] exchangesItems = WmiHelpers.GetPropertyValue<string[]>(exchangeComp, "GuestIntrinsicExchangeItems") ?? new string[0];
                int foundKeys = 0;
                foreach (string item in exchangesItems)
                {
                    // resultIndex is the position in keys and in result where a match is stored;
                    // an item matching no key leaves keyIndex null.
                    StringHelpers.FindFirstMatch(item, keys, out int? keyIndex, out int? resultIndex);
                    if (keyIndex.HasValue)
                    {
                        // Indexing keys here throws for an out-of-range index before the item is
                        // parsed.
                        _ = keys[resultIndex.Value];
                        var xml = System.Xml.Linq.XElement.Parse(item);
                        // Takes the VALUE text of the child element whose NAME attribute is
                        // "Data". First() throws if the item has no such element.
                        string data = xml.Elements().First(element => element.Attribute("NAME").Value == "Data").Element("VALUE").Value;
                        result[resultIndex.Value][vmId] = data;
                        foundKeys++;
                    }
                    // Stops scanning this VM's items once as many matches as keys have been
                    // counted.
                    if (foundKeys == keys.Length)
                    {
                        // This may be a premature optimization.
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Provides the IP addresses.
        /// </summary>
        [Marker]
        public object GetsIPAddresses()
        {
            // With the default setting, the VM key is taken from the second backslash-separated
            // segment of InstanceID, and each adapter's addresses are joined with CRLF.
            if (!this.collectIPsFromExchangeComponent)
            {
                return ManagementObjectSearcher(
                    "select InstanceID, IPAddresses from Msvm_GuestNetworkAdapterConfiguration",
                    ExtractHostName,
                    o =>
                    {
                        var addresses = WmiHelpers.GetPropertyValue<string[]>(o, "IPAddresses");
                        // A null address array becomes an empty string, so every adapter yields a
                        // value.
                        return (addresses == null ? null : StringHelpers.JoinWith(addresses, "\r\n")) ?? "";
                    },
                    rootnamespace,
                    addressLists => StringHelpers.JoinWith(addressLists, "\r\n"));
            }

            // Otherwise read the guest's addresses from its KVP exchange items.
            var kvps = GetEntries("NetworkAddressIPv4", "NetworkAddressIPv6");
            // IPv4 and IPv6 values of the same VM are concatenated with a newline. Semicolons
            // inside the KVP values are also turned into newlines, so each address ends up on its
            // own line.
            return DictionaryExtensions.Merge<string, string, string, string>(kvps[0], kvps[1],
                (ipv4, ipv6) => StringHelpers.ConcatWithSeparator(ipv4, Environment.NewLine, ipv6).Replace(";", Environment.NewLine));
        }

        /// <summary>
        /// Provides the host's CPU model for each VM.
        /// </summary>
        [Marker]
        public object GetCPUModel()
        {
            // Every VM in the summary gets the same host value: the Name of the first
            // Win32_Processor, queried once per VM.
            return this.virtualizationManagementService.Value.ToDictionary(
                kv => kv.Key,
                kv => WmiHelpers.GetPropertyValue<string>(
                    WmiHelpers.QueryWmi("select Name from Win32_Processor", "root\\cimv2").First(), "Name"));
        }

        /// <summary>
        /// Returns the number of virtual processors configured for each VM.
        /// </summary>
        [Marker]
        public object GetCPUCoresVM()
        {
            // Reports configured virtual processor count per VM. With no trans function, a VM with
            // several matching rows is left to ToDictionaryWithComparer.
            return ManagementObjectSearcher("select InstanceID, VirtualQuantity from Msvm_ProcessorSettingData where ElementName ='Processor'",
                o => GetBackendId(o),
                o => WmiHelpers.GetPropertyValue<ulong>(o, "VirtualQuantity"),
                rootnamespace);
        }

        [Marker]
        public object GetCPUSocketsVM()
        {
            // Socket count is not available, so every VM with a processor setting gets
            // MissingValue.NotAvailable.
            return ManagementObjectSearcher("select InstanceID, VirtualQuantity from Msvm_ProcessorSettingData where ElementName ='Processor'",
                o => GetBackendId(o),
                o => (object)MissingValue.NotAvailable,
                rootnamespace);
        }

        [Marker]
        public object GetCPUSpeed()
        {
            // Like GetCPUModel, each VM receives the first host processor's MaxClockSpeed.
            return this.virtualizationManagementService.Value.ToDictionary(
                kv => kv.Key,
                kv => WmiHelpers.GetPropertyValue<uint>(
                    WmiHelpers.QueryWmi("select MaxClockSpeed from Win32_Processor", "root\\cimv2").First(), "MaxClockSpeed"));
        }

        [Marker]
        public object GetiTotalRAM()
        {
            // MemoryUsage is in megabytes; multiplying by 1,048,576 gives bytes. For example, 2048
            // gives 2,147,483,648. A missing value stays null through the lifted multiply.
            return this.virtualizationManagementService.Value.ToDictionary(
                kv => kv.Key,
                kv => (object)(WmiHelpers.GetPropertyValue<ulong?>(kv.Value, "MemoryUsage") * 1048576ul));
        }

        [Marker]
        public object GetMemUsage()
        {
            // Same conversion as GetiTotalRAM, but as a nullable float.
            return this.virtualizationManagementService.Value.ToDictionary(
                kv => kv.Key,
                kv => (object)((float?)WmiHelpers.GetPropertyValue<ulong?>(kv.Value, "MemoryUsage") * 1048576f));
        }

        [Marker]
        public object GetMemoryDemand()
        {
            // Each VM in the summary gets the result of ComputeGuestMemDemand.
            return this.virtualizationManagementService.Value.ToDictionary(
                kv => kv.Key,
                kv => ComputeGuestMemDemand(kv.Value)
                );
        }

        // The part of the used memory that the guest does not report as available, in bytes.
        private static object ComputeGuestMemDemand(ManagementBaseObject summary)
        {
            // MemoryAvailable is a percentage; int.MaxValue signals that it is unknown.
            int memoryAvailable = WmiHelpers.GetPropertyValue<int>(summary, "MemoryAvailable");
            if (memoryAvailable == int.MaxValue)
            {
                return MissingValue.NotAvailable;
            }
            // A negative percentage is treated by its magnitude.
            if (memoryAvailable < 0)
            {
                memoryAvailable = -memoryAvailable;
            }
            // Demand share is the unavailable fraction. For example, 25% available gives 0.75.
            float demandShare = 1f - memoryAvailable / 100f;
            // Usage in MB times the share is truncated to long and then shifted to bytes. For
            // example, 4096 MB × 0.75 = 3072, and 3072 << 20 = 3,221,225,472.
            return (long)((float)WmiHelpers.GetPropertyValue<ulong>(summary, "MemoryUsage") * demandShare) << 20;
        }

        [Marker]
        public void GetMemoryInfo(out object DynamicMemoryEnabled, out object MemoryStatus, out object MemoryMinimum,
            out object StartupMemory, out object MemoryMaximum, out object DynamicMemoryAvgPressure)
        {
            // The settings dictionaries are keyed by VM ID and feed both the outputs and the
            // status logic below.
            GetMemoryFromWMI(
                out Dictionary<string, bool> dynamicEnabled,
                out Dictionary<string, bool> swapInUse,
                out Dictionary<string, object> minMemory,
                out Dictionary<string, ulong> startMem,
                out Dictionary<string, object> maxMemory);
            DynamicMemoryEnabled = dynamicEnabled;
            MemoryMinimum = minMemory;
            StartupMemory = startMem;
            MemoryMaximum = maxMemory;

            // Status is computed only for VMs in the summary, which the lazy has already limited
            // to latestVMs.
            var realMemoryStatus = virtualizationManagementService.Value;
            var memoryStatus = new Dictionary<string, object>();

            foreach (var item in realMemoryStatus)
            {
                string backendId = item.Key;
                var summary = item.Value;
                if (!this.latestVMs.ContainsKey(backendId))
                {
                    continue;
                }

                // A VM with no memory settings row gets no status at all.
                if (dynamicEnabled.TryGetValue(backendId, out bool memEnabled))
                {
                    if (memEnabled)
                    {
                        if (swapInUse.TryGetValue(backendId, out bool swapStatus))
                        {
                            if (swapStatus)
                            {
                                // indicates paging or swapping to disk is in use
                                memoryStatus[backendId] = "Paging";
                            }
                            else
                            {
                                // A negative buffer gives Warning, 0 to 80 gives Low, and above 80
                                // gives OK. int.MaxValue means unknown and leaves the VM without a
                                // status.
                                int memoryBuffer = WmiHelpers.GetPropertyValue<int>(summary, "AvailableMemoryBuffer");
                                if (memoryBuffer != int.MaxValue) // int.MaxValue means the value is unknown
                                {
                                    if (memoryBuffer < 0)
                                    {
                                        memoryStatus[backendId] = "Warning";
                                    }
                                    else if (memoryBuffer <= 80)
                                    {
                                        memoryStatus[backendId] = "Low";
                                    }
                                    else
                                    {
                                        memoryStatus[backendId] = "OK";
                                    }
                                }
                            }
                        }
                    }
                    else if (WmiHelpers.GetPropertyValue<bool?>(summary, "MemorySpansPhysicalNumaNodes").GetValueOrDefault())
                    {
                        // Only for VMs without dynamic memory. A null NUMA flag counts as false,
                        // leaving no entry.
                        memoryStatus[backendId] = "Spanning";
                    }
                }
            }

            MemoryStatus = memoryStatus;
            // VMPerfCounts gets the same dynamicEnabled map so that static-memory VMs can be
            // marked NotAvailable.
            DynamicMemoryAvgPressure = VMPerfCounts(dynamicEnabled);
        }

        /// <summary>
        /// Returns Average pressure per VM ID. VMs with dynamic memory off get NotAvailable, while
        /// dynamic VMs without a counter instance stay absent.
        /// </summary>
        private Dictionary<string, object> VMPerfCounts(Dictionary<string, bool> dynamicEnabled)
        {
            // The counter instance name is used directly as the VM name, and MissingValueMode.None
            // skips the fill step so the loop below decides which VMs get markers.
            var dynamicPerfCounts = GetPerfCounterValues(
                "Hyper-V Dynamic Memory VM",
                "Average pressure",
                vm => vm,
                null,
                MissingValueMode.None);
            foreach (var vm in dynamicEnabled)
            {
                if (!vm.Value)
                {
                    // Overrides any counter value as well, since pressure has no meaning without
                    // dynamic memory.
                    dynamicPerfCounts[vm.Key] = MissingValue.NotAvailable;
                }
            }
            return dynamicPerfCounts;
        }

        [Marker]
        public object GetsOSCaption()
        {
            // Guest OS name from the summary, null when the summary lacks it.
            return this.virtualizationManagementService.Value.ToDictionary(
                kv => kv.Key,
                kv => WmiHelpers.GetPropertyValue<string>(kv.Value, "GuestOperatingSystem"));
        }

        // Maps the virtual machine ID to its MAC addresses.
        [Marker]
        public object GetsPhysicalAddresses()
        {
            // Empty and null addresses are dropped before the rest are joined with newlines.
            Func<IEnumerable<string>, string> joinAddresses =
                addresses => StringHelpers.JoinWith(addresses.Where(address => !string.IsNullOrEmpty(address)), Environment.NewLine);

            // Synthetic and emulated adapters are read separately, each keyed by VM ID and
            // collapsed to one string per VM.
            var synthAddr = ManagementObjectSearcher("select InstanceID, Address from Msvm_SyntheticEthernetPortSettingData",
                o => GetBackendId(o),
                o => FormatPhysicalAddress(WmiHelpers.GetPropertyValue<string>(o, "Address")),
                rootnamespace,
                joinAddresses);

            var emulatedAddr = ManagementObjectSearcher("select InstanceID, Address from Msvm_EmulatedEthernetPortSettingData",
                o => GetBackendId(o),
                o => FormatPhysicalAddress(WmiHelpers.GetPropertyValue<string>(o, "Address")),
                rootnamespace,
                joinAddresses);
            // Both adapter kinds of a VM are combined with a newline between them.
            return DictionaryExtensions.Merge<string, string, string, string>(synthAddr, emulatedAddr,
                (a, c) => StringHelpers.ConcatWithSeparator(a, Environment.NewLine, c));
        }
        /// <summary>
        /// Lowercases the address and inserts ':' after every pair of characters. For example,
        /// "00155D010203" becomes "00:15:5d:01:02:03". Null or empty input is returned unchanged.
        /// </summary>
        private string FormatPhysicalAddress(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return address;
            }

            // Length is n plus one colon per full pair, without a trailing colon. For 12
            // characters that is 12 + 6 − 1 = 17; for 5 characters it is 5 + 3 − 1 = 7, giving
            // "ab:cd:e".
            var newAddress = new char[address.Length + (address.Length + 1) / 2 - 1];
            int newIdx = 0;
            for (int idx = 0; idx < address.Length; idx++)
            {
                newAddress[newIdx++] = char.ToLower(address[idx]);
                // Insert a : after each pair of characters.
                if (idx % 2 == 1)
                {
                    if (idx < address.Length - 1)
                    {
                        newAddress[newIdx] = ':';
                        newIdx++;
                    }
                }

            }
            return new string(newAddress);
        }

        [Marker]
        public object GetvDiskReadOpsPerSec()
        {
            // Groups disk counter instances by owning VM ID. The drive's file name is passed as
            // its tag; values are summed per VM, and the comparison prefers the larger value when
            // picking the reported drive.
            return GetLogicalDrivePerfCounterValues("Hyper-V Virtual Storage Device", "Read Operations/Sec",
                driveName => this.DriveIDToVMID(driveName),
                driveName => DictionaryExtensions.GetValueOrDefault(this.driveIDToVMID.Value, driveName),
                (accum, next) => accum + next, (accum, next) => next > accum);
        }

        [Marker]
        public object GetvDiskReadPerSec()
        {
            // The scaler divides by 1024, turning bytes into kilobytes. For example, 2048 gives 2.
            return GetLogicalDrivePerfCounterValues("Hyper-V Virtual Storage Device", "Read Bytes/sec",
                driveName => this.DriveIDToVMID(driveName),
                driveName => DictionaryExtensions.GetValueOrDefault(this.driveIDToVMID.Value, driveName),
                (accum, next) => accum + next, (accum, next) => next > accum,
                v => v / 1024);
        }

        [Marker]
        public object GetvDiskWriteOpsPerSec()
        {
            // Same grouping as GetvDiskReadOpsPerSec, for write operations.
            return GetLogicalDrivePerfCounterValues("Hyper-V Virtual Storage Device", "Write Operations/Sec",
                driveName => this.DriveIDToVMID(driveName),
                driveName => DictionaryExtensions.GetValueOrDefault(this.driveIDToVMID.Value, driveName),
                (accum, next) => accum + next, (accum, next) => next > accum);
        }

        [Marker]
        public object GetvDiskWritePerSec()
        {
            // Same as GetvDiskReadPerSec, for written bytes.
            return GetLogicalDrivePerfCounterValues("Hyper-V Virtual Storage Device", "Write Bytes/sec",
                driveName => this.DriveIDToVMID(driveName),
                driveName => DictionaryExtensions.GetValueOrDefault(this.driveIDToVMID.Value, driveName),
                (accum, next) => accum + next, (accum, next) => next > accum,
                v => v / 1024);
        }

        [Marker]
        public object GetVirtualDiskAverageLatency()
        {
            // Each metric row is keyed by the VM ID cut from its InstanceID. MetricValue strings
            // are parsed to float or null, and the non-null values of a VM are averaged; an
            // all-null group averages to null.
            return this.ManagementObjectSearcher(
                @"select InstanceID, MetricValue from Msvm_AggregationMetricValue where MetricDefinitionId = 'Microsoft:72544D55-3035-41DA-B9D7-6C5A39BF8F35'",
                GetVmIdFromInstance,
                o => StringHelpers.ConvertOrNull<float>(WmiHelpers.GetPropertyValue<string>(o, "MetricValue"), float.Parse),
                rootnamespace,
                values => values.Where(v => v.HasValue).Average());
        }

        /// <summary>
        /// The 36-character ID starts three characters after the first ':' of InstanceID.
        /// </summary>
        private static string GetVmIdFromInstance(ManagementObject o)
        {
            string instanceId = WmiHelpers.GetPropertyValue<string>(o, "InstanceID");
            return instanceId.Substring(instanceId.IndexOf(':') + 3, guidLengthContainerId);
        }


        [Marker]
        public object GetvmPowerState()
        {
            // Keyed by computer system Name, the VM ID, and filtered by the caption filter from
            // WmiHelpers. EnabledState is cast directly to VMState.
            return ManagementObjectSearcher("select Name, EnabledState from Msvm_ComputerSystem where " + WmiHelpers.BuildCaptionFilter(),
                o => WmiHelpers.GetPropertyValue<string>(o, "Name"),
                o => (VMState)WmiHelpers.GetPropertyValue<ushort>(o, "EnabledState"),
                rootnamespace);
        }

        [Marker]
        public object GetUpTime()
        {
            // Returns the same values as GetdtLastBootTime: the time each VM was started, not a
            // duration.
            return GetMilisecondToValues();
        }


        [Marker]
        public object GetdtLastBootTime()
        {
            return GetMilisecondToValues();
        }

        // The local time at which each VM was last started.
        private Dictionary<string, object> GetMilisecondToValues()
        {
            // Start time is now minus OnTimeInMilliseconds, converted to local time. For example,
            // 3,600,000 ms gives one hour ago. A VM with a zero value gets DateTime.MinValue.
            return ManagementObjectSearcher("select Name, OnTimeInMilliseconds from Msvm_ComputerSystem where " + WmiHelpers.BuildCaptionFilter(),
                o => WmiHelpers.GetPropertyValue<string>(o, "Name"),
                o => WmiHelpers.GetPropertyValue<ulong>(o, "OnTimeInMilliseconds"),
                rootnamespace)
                .ToDictionary(
                    kv => kv.Key,
                    kv => kv.Value <= 0
                        ? (object)DateTime.MinValue
                        : DateTime.UtcNow.AddMilliseconds(-1d * kv.Value).ToLocalTime()
                );
        }

        [Marker]
        public object GetvmToolsState()
        {
            // EnabledState 2 maps to "Running"; any other value maps to "Not Running".
            return ManagementObjectSearcher(
                @"select InstanceID, EnabledState from Msvm_GuestServiceInterfaceComponentSettingData where ElementName ='Guest Service Interface'",
                o => GetBackendId(o),
                o => WmiHelpers.GetPropertyValue<ushort>(o, "EnabledState") == 2 ? "Running" : "Not Running",
                rootnamespace);
        }

        [Marker]
        public object GetToolsVersionState()
        {
            return virtualizationManagementService.Value.ToDictionary(
                kv => kv.Key,
                kv =>
                {
                    ushort? versionState = WmiHelpers.GetPropertyValue<ushort?>(kv.Value, "IntegrationServicesVersionState");
                    // A summary without this property yields null rather than an enum value.
                    if (!versionState.HasValue)
                    {
                        return null;
                    }
                    return (object)(IntegrationServicesVersionState)versionState.Value;
                });

        }

        [Marker]
        public object GetTotalWriteRate()
        {
            // Sums Write Bytes/sec over all disks of each VM and divides by KILO. For example,
            // 3072 + 1024 bytes gives 4. Unlike the vDisk methods, this returns plain floats, and
            // VMs without disks are absent rather than filled.
            var vmWriteRates =
                from perfResult in this.perfCounters.GetPerfCounterValues("Hyper-V Virtual Storage Device", "Write Bytes/sec", true, null)
                let drive = Tuple.Create(this.DriveIDToVMID(perfResult.Key), perfResult.Value)
                where this.latestVMs.ContainsKey(drive.Item1 ?? "🐵🐵")
                group drive by drive.Item1 into grouping
                select new KeyValuePair<string, float>(grouping.Key, (float)grouping.Sum(d => d.Item2) / KILO);
            return DictionaryExtensions.ToDictionaryWithComparer(vmWriteRates, null);
        }
        [Marker]
        public object GetTotalReadRate()
        {
            // Same as GetTotalWriteRate, for read bytes.
            var vmReadRates =
                from perfResult in this.perfCounters.GetPerfCounterValues("Hyper-V Virtual Storage Device", "Read Bytes/sec", true, null)
                let drive = Tuple.Create(this.DriveIDToVMID(perfResult.Key), perfResult.Value)
                where this.latestVMs.ContainsKey(drive.Item1 ?? "🐵🐵")
                group drive by drive.Item1 into grouping
                select new KeyValuePair<string, float>(grouping.Key, (float)grouping.Sum(d => d.Item2) / KILO);
            return DictionaryExtensions.ToDictionaryWithComparer(vmReadRates, null);
        }

        // Gets the globally unique VM ID, used to look up a VM's name.
        [Marker]
        public object GetVMUUID()
        {
            // A Notes line starting with this prefix carries the 36-character ID right after it.
            string prefix = "#CLUSTER-INVARIANT#:{";
            int vmIdLength = 36;
            return ManagementObjectSearcher("select InstanceID, Notes from Msvm_VirtualSystemSettingData",
                o => GetBackendId(o),
                o =>
                {
                    string[] notes = WmiHelpers.GetPropertyValue<string[]>(o, "Notes");
                    // Lines without the prefix map to null, and the first non-null match is used.
                    string fromNotes = notes?.Select(x =>
                        {
                            if (x.StartsWith(prefix))
                            {
                                return x.Substring(prefix.Length, vmIdLength);
                            }

                            return null;
                        })
                        .FirstOrDefault(x => x != null);
                    // If no note carries the ID, the local backend ID is returned instead.
                    if (!string.IsNullOrEmpty(fromNotes))
                    {
                        return fromNotes;
                    }

                    // Fall back to the backend ID in the worst case.
                    return GetBackendId(o);
                },
                rootnamespace);
        }

        // Gets the local VM ID.
        [Marker]
        public object GetVMID()
        {
            // Name is both the key and the value, so each known VM maps to its own ID.
            Func<ManagementObject, string> getName = o => WmiHelpers.GetPropertyValue<string>(o, "Name");
            return ManagementObjectSearcher("select Name from Msvm_ComputerSystem",
                getName,
                getName,
                rootnamespace);
        }

        /// <summary>
        /// Returns the 36 characters after the first ':' of InstanceID. If there is no ':', IndexOf
        /// gives −1 and the text is taken from the start.
        /// </summary>
        private string GetBackendId(ManagementObject o)
        {
            string backendId = WmiHelpers.GetPropertyValue<string>(o, "InstanceID");
            int startIdx = backendId.IndexOf(':');
            // Rows describing a definition get a placeholder instead of a GUID, so the latestVMs
            // filters normally drop them.
            if (StringHelpers.MatchesAt(backendId, startIdx + 1, "Definition\\"))
            {
                // This is a definition rather than a VM.
                return "🐵not a VM🐵";
            }
            return backendId.Substring(startIdx + 1, guidLengthContainerId);
        }

        /// <summary>
        /// Returns the text between the first two backslashes of InstanceID. For example, "a\b\c"
        /// gives "b"; fewer than two backslashes give a placeholder key.
        /// </summary>
        private string ExtractHostName(ManagementObject o)
        {
            string origin = WmiHelpers.GetPropertyValue<string>(o, "InstanceID");
            int firstSlash = origin.IndexOf('\\');
            int secondSlash = origin.IndexOf('\\', firstSlash + 1);
            if (firstSlash < 0 || secondSlash < 0)
            {
                return "🐵not a VM🐵";
            }
            return origin.Substring(firstSlash + 1, secondSlash-firstSlash-1);
        }

        /// <summary>
        /// Applies func only to keys present in both dictionaries; keys found on one side only are
        /// dropped.
        /// </summary>
        private Dictionary<string, T> MinusValues<T>(Dictionary<string, T> left, Dictionary<string, T> right, Func<T, T, T> func)
        {
            Dictionary<string, T> result = new Dictionary<string, T>();
            foreach (var leftKV in left)
            {
                if (right.TryGetValue(leftKV.Key, out T rightVal))
                {
                    result[leftKV.Key] = func(leftKV.Value, rightVal);
                }
            }
            return result;
        }

        /// <summary>
        /// Runs a WQL query and keeps rows whose getKey result is in latestVMs. Without trans, each
        /// row becomes one entry. With trans, values are grouped by key and trans reduces each
        /// group to one value. The query runs lazily when ToDictionaryWithComparer enumerates the
        /// entries.
        /// </summary>
        private Dictionary<string, T> ManagementObjectSearcher<T>(string wql, Func<ManagementObject, string> getKey,
            Func<ManagementObject, T> get,
            string path = "root\\cimv2", Func<IEnumerable<T>, T> trans = null)
        {
            var entries =
                from obj in WmiHelpers.QueryWmi(wql, path)
                let vmid = getKey(obj)
                where this.latestVMs.ContainsKey(vmid)
                select new KeyValuePair<string, T>(vmid, get(obj));
            // The grouping replaces the flat sequence, so duplicate keys are resolved here rather
            // than in the dictionary builder.
            if (trans != null)
            {
                entries =
                    from entry in entries
                    group entry.Value by entry.Key into grouping
                    select new KeyValuePair<string, T>(grouping.Key, trans(grouping));
            }
            return DictionaryExtensions.ToDictionaryWithComparer(entries, null);
        }

        /// <summary>
        /// Reads one counter for all instances and maps each instance to a VM name with
        /// keyFunction. Instances are kept only for unique names, optionally aggregated per name,
        /// and the result is keyed by VM ID. In Error or NotAvailable mode, every ID in latestVMs
        /// without a value gets the matching MissingValue marker.
        /// </summary>
        private Dictionary<string, object> GetPerfCounterValues(
            string entity,
            string counterToFind,
            Func<string, string> keyFunction,
            Func<IEnumerable<float>, float> aggregator = null,
            MissingValueMode mode = MissingValueMode.Error)
        {
            // Filtering on the name-to-ID map drops duplicate-name VMs and any placeholder
            // returned by keyFunction.
            var partialResult =
                from perfResult in this.perfCounters.GetPerfCounterValues(entity, counterToFind, true, null)
                let vmName = keyFunction(perfResult.Key)
                where this.vmIDToVMName.ContainsKey(vmName)
                select new KeyValuePair<string, float>(vmName, (float)perfResult.Value);
            if(aggregator != null)
            {
                partialResult =
                    from dataPoint in partialResult
                    group dataPoint.Value by dataPoint.Key into grouping
                    select new KeyValuePair<string, float>(grouping.Key, aggregator(grouping));
            }
            // Without an aggregator, two instances that map to the same name make ToDictionary
            // throw.
            var result = partialResult.ToDictionary(dataPoint => this.vmIDToVMName[dataPoint.Key], dataPoint => (object)dataPoint.Value);
            // The fill step gives every known VM a key, including those excluded for duplicate
            // names.
            if (mode != MissingValueMode.None)
            {
                foreach (string id in this.latestVMs.Keys)
                {
                    if (!result.ContainsKey(id))
                    {
                        result[id] = mode == MissingValueMode.Error ? MissingValue.Error : MissingValue.NotAvailable;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Groups counter instances by the VM ID from tagSelector. For each VM, the drive names
        /// from nameSelector and their values are reduced with aggregator, comparison and scaler
        /// into one TaggedValue. Missing VMs are then filled according to mode.
        /// </summary>
        private Dictionary<string, object> GetLogicalDrivePerfCounterValues(
            string entity,
            string counterToFind,
            Func<string, string> tagSelector,
            Func<string, string> nameSelector,
            Func<float, float, float> aggregator,
            Func<float, float, bool> comparison,
            Func<float, float> scaler = null,
            MissingValueMode mode = MissingValueMode.Error)
        {
            // Pairs each drive's file name with its value before reduction; Item1, the VM ID, is
            // only used for grouping.
            Func<IEnumerable<Tuple<string, string, float>>, TaggedValue> toTaggedValue = drives =>
                TaggedValueExtensions.ToTaggedValue<float>(
                    DictionaryExtensions.AggregateWithArgExtreme<string, float>(
                        drives.Select(drive => new KeyValuePair<string, float>(drive.Item2, drive.Item3)),
                        aggregator,
                        comparison,
                        scaler));
            // A null owner is replaced by a placeholder before the lookup, because
            // Dictionary.ContainsKey throws on a null key.
            var result = DictionaryExtensions.ToDictionaryWithComparer(
                from perfResult in this.perfCounters.GetPerfCounterValues(entity, counterToFind, true, null)
                let drive = Tuple.Create(tagSelector(perfResult.Key), nameSelector(perfResult.Key), (float)perfResult.Value)
                where this.latestVMs.ContainsKey(drive.Item1 ?? "🐵🐵")
                group drive by drive.Item1 into grouping
                select new KeyValuePair<string, object>(grouping.Key, toTaggedValue(grouping)),
                null);
            if (mode != MissingValueMode.None)
            {
                foreach (string id in this.latestVMs.Keys)
                {
                    if (!result.ContainsKey(id))
                    {
                        result[id] = mode == MissingValueMode.Error ? MissingValue.Error : MissingValue.NotAvailable;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Chooses how VMs with no value are filled: None leaves them out, NotAvailable and Error
        /// insert the matching MissingValue.
        /// </summary>
        private enum MissingValueMode
        {
            None,
            NotAvailable,
            Error,
        }
    }
}
