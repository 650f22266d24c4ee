/*
 * Collects host-level metrics for a Hyper-V server from WMI queries, performance counters and the
 * process environment. Each public method produces one metric, either as a boxed return value or
 * through out parameters. Results are often a TaggedValue that pairs a number with a tag naming
 * the winning instance or a state label, or a MissingValue marker. The isClustered flag picks the
 * source: Cluster Shared Volume counters and the MSCluster WMI namespace, or local LogicalDisk
 * counters and adapter settings. The network error and drop counters are summed and passed through
 * the shared RateCalculator under fixed string keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text;
using Embedded;
using CalnoRix.ZalriVio;

namespace HyperVCollector
{
    /// <summary>
    /// Stateless apart from its three constructor-supplied collaborators, so each call re-queries
    /// its source; the isClustered value is fixed for the lifetime of the instance.
    /// </summary>
    public class HostMetricsReader
    {
        /// <summary>
        /// Tag strings paired with 1 and 0 in the boolean-style TaggedValue results of
        /// GetHyperthreading and GetMaintenanceMode.
        /// </summary>
        private const string _booleanPositiveValue = "Enabled";
        private const string _booleanNegativeValue = "Disabled";

        /// <summary>
        /// GetNTPStatus compares the service State text against this value with an exact,
        /// case-sensitive match, so it must match the text WMI returns for a running service.
        /// </summary>
        private const string _serviceRunningValue = "Running";
        private const string _serviceNotRunningValue = "Not running";

        /// <summary>
        /// Source of every counter read here; GetPerfCounterValues returns per-instance values
        /// keyed by instance name, which the aggregations below iterate.
        /// </summary>
        private PerfCounterCache perfCounters;
        /// <summary>
        /// Shared by the four network error and drop methods, each of which uses its own key so
        /// their rates never mix.
        /// </summary>
        private RateCalculator rateCalculator;
        /// <summary>
        /// When true, storage methods try CSV counters first and cluster-only methods query
        /// root\MSCluster; when false, those methods go straight to local sources or return
        /// NotAvailable.
        /// </summary>
        private bool isClustered;

        /// <summary>
        /// Stores the collaborators as given, with no null checks.
        /// </summary>
        public HostMetricsReader(PerfCounterCache perfCounters, RateCalculator rateCalculator, bool isClustered)
        {
            this.perfCounters = perfCounters;
            this.rateCalculator = rateCalculator;
            this.isClustered = isClustered;
        }

        /// <summary>
        /// WMI namespaces for the Hyper-V v2 Msvm_* classes and the failover cluster MSCluster_*
        /// classes.
        /// </summary>
        private const string _v2Namespace = "root\\virtualization\\v2";
        private const string _clusterNamespace = "root\\MSCluster";

        /// <summary>
        /// Memory in use as a percentage of visible memory; both WMI properties are in kilobytes,
        /// so the units cancel. Example: total 16,000,000 and free 4,000,000 give 12,000,000 /
        /// 16,000,000 * 100 = 75.
        /// </summary>
        [Marker]
        public object GetMemUsage()
        {
            // https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-operatingsystem

            var os = WmiHelpers.QueryWmi("select TotalVisibleMemorySize, FreePhysicalMemory from CIM_OperatingSystem", "root\\cimv2").First();
            var totalKb = WmiHelpers.GetPropertyValue<ulong>(os, "TotalVisibleMemorySize");
            var freeKb = WmiHelpers.GetPropertyValue<ulong>(os, "FreePhysicalMemory");
            return (double)(totalKb - freeKb) / totalKb * 100d;
        }

        /// <summary>
        /// Counts one Win32_Processor instance per processor package, so a two-socket host returns
        /// 2.
        /// </summary>
        [Marker]
        public object GetCPUTotalPachages()
        {
            // https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-processor
            return WmiHelpers.QueryWmi("Select Name from Win32_Processor", "root\\cimv2").Count();
        }

        /// <summary>
        /// Adds up NumberOfCores across all packages, e.g. two packages of 8 cores give 16; each
        /// uint is cast to int before summing.
        /// </summary>
        [Marker]
        public object GetCPUTotalCores()
        {
            // https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-processor
            return WmiHelpers.QueryWmi("Select NumberOfCores from Win32_Processor", "root\\cimv2")
                .Select(p => (int)WmiHelpers.GetPropertyValue<uint>(p, "NumberOfCores")).Sum();
        }

        /// <summary>
        /// Same summing pattern as the core count, but over logical processors, so hyper-threaded
        /// cores count twice.
        /// </summary>
        [Marker]
        public object GetCPULogicalProcessors()
        {
            // https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-processor
            return WmiHelpers.QueryWmi("Select NumberOfLogicalProcessors from Win32_Processor", "root\\cimv2")
                .Select(p => (int)WmiHelpers.GetPropertyValue<uint>(p, "NumberOfLogicalProcessors")).Sum();
        }

        /// <summary>
        /// Uses the processor count the runtime sees for this process rather than WMI, so it can
        /// differ from GetCPULogicalProcessors.
        /// </summary>
        [Marker]
        public object GetNumberOfLogicalProcessors()
        {
            return Environment.ProcessorCount;
        }

        /// <summary>
        /// Reads the _Total instance of the hypervisor logical processor run-time counter; each of
        /// the three names is passed through PerfmonMapper.Map before the lookup.
        /// </summary>
        [Marker]
        public object GetCPUUsage()
        {
            var category = PerfmonMapper.Map("Hyper-V Hypervisor Logical Processor");
            var name = PerfmonMapper.Map("% Total Run Time");
            var instance = PerfmonMapper.Map("_Total");
            return perfCounters.GetPerfCounterValue(category, name, instance);
        }

        /// <summary>
        /// Divides the hypervisor's virtual processor count by its logical processor count, e.g. 48
        /// / 16 = 3 virtual processors per logical processor. Both are single-instance counters,
        /// hence the null instance.
        /// </summary>
        [Marker]
        public object GetvCPURatio()
        {
            var category = PerfmonMapper.Map("Hyper-V Hypervisor");
            return perfCounters.GetPerfCounterValue(category,
                PerfmonMapper.Map("Virtual Processors"), null) / perfCounters.GetPerfCounterValue(category,
                PerfmonMapper.Map("Logical Processors"), null);
        }

        /// <summary>
        /// Instance filter for the LogicalDisk fallbacks: it keeps only names starting with
        /// "HarddiskVolume", ignoring case, and drops every other instance.
        /// </summary>
        private bool IsVolumeInstance(string instanceName)
        {
            return instanceName.StartsWith("HarddiskVolume", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// On a cluster with CSV read instances, the busiest read instance and the busiest write
        /// instance are each found separately. Their values are then added, and the tag of the
        /// larger one is kept. Example: reads 120 on "VolA" and writes 300 on "VolB" give 420
        /// tagged "VolB". Otherwise it returns the largest per-volume Disk Transfers/sec, which
        /// already counts reads and writes together.
        /// </summary>
        [Marker]
        public object GetDataStoreRWIOps()
        {
            // Evaluated only when clustered; the isClustered check in the next condition keeps the
            // null from being dereferenced on a standalone host.
            var cfsReadOps = isClustered ? perfCounters.GetPerfCounterValues("Cluster CSV File System", "Reads/sec", true, null) : null;
            if (isClustered && cfsReadOps.Count > 0)
            {
                var readOps = TaggedValueExtensions.ToTaggedValue<double>(DictionaryExtensions.AggregateWithArgExtreme<string, double>(
                    cfsReadOps, (a, b) => a > b ? a : b, (a, b) => b > a, null));
                var writeOps = TaggedValueExtensions.ToTaggedValue<double>(DictionaryExtensions.AggregateWithArgExtreme<string, double>(
                    perfCounters.GetPerfCounterValues("Cluster CSV File System", "Writes/sec", true, null), (a, b) => a > b ? a : b, (a, b) => b > a, null));
                return GetHighestValueWithTag<double>((a, b) => a + b, (a, b) => b > a, readOps, writeOps);
            }
            return TaggedValueExtensions.ToTaggedValue<double>(DictionaryExtensions.AggregateWithArgExtreme<string, double>(
                perfCounters.GetPerfCounterValues("LogicalDisk", "Disk Transfers/sec", true, IsVolumeInstance), (a, b) => a > b ? a : b, (a, b) => b > a, null));
        }

        /// <summary>
        /// Folds several TaggedValues into one. defaultValueReducer combines the values into the
        /// returned value, and maxReducer decides which element's tag is kept. Each Value must
        /// unbox to T, and values must hold at least one element, because element 0 seeds both the
        /// value and the tag. Because of the strict "b &gt; a" comparison, an equal later value
        /// does not steal the tag. Example with max: (5,"A"), (8,"B"), (8,"C") gives 8 tagged "B".
        /// </summary>
        private TaggedValue GetHighestValueWithTag<T>(Func<T, T, T> defaultValueReducer, Func<T, T, bool> maxReducer, params TaggedValue[] values)
        {
            var first = values[0];
            var value = (T)first.Value;
            var maxValue = (T)first.Value;
            var tag = first.Tag;
            for (int i = 1; i < values.Length; i++)
            {
                var ti = values[i];
                var v = (T)ti.Value;
                value = defaultValueReducer(value, v);
                if (maxReducer(maxValue, v))
                {
                    maxValue = v;
                    tag = ti.Tag;
                }
            }
            return new TaggedValue((object)value, tag);
        }

        /// <summary>
        /// Returns the smallest and largest free space in bytes, each tagged with its data store
        /// name. Both out values stay null when no data store or volume is found.
        /// </summary>
        [Marker]
        public void GetDataStoreFreeSpaceBounds(out object MinFreeSpaceDS, out object MaxFreeSpaceDS)
        {
            MinFreeSpaceDS = MaxFreeSpaceDS = null;
            // Materialized with ToList so the Count check and the lookup below use the same
            // snapshot of CSVs.
            var dataStores = isClustered ? WmiHelpers.QueryWmi(
                    "SELECT Name, VolumeName from MSCluster_ClusterSharedVolume", _clusterNamespace).ToList()
                : null;
            if (isClustered && dataStores.Count > 0)
            {
                // Each CSV is used as a lookup key mapped to the result of a second query for its
                // partition. The VolumeName is escaped for backslashes and single quotes before
                // being placed inside the WQL quoted literal. The groups are then flattened into
                // (CSV Name, FreeSpace) pairs and sorted ascending by FreeSpace, so the first pair
                // holds the minimum and the last holds the maximum.
                var result = dataStores.ToLookup(i => i, i =>
                                WmiHelpers.QueryWmi(
                                    "select FreeSpace from MSCluster_DiskPartition where Path = '" + ((string)i["VolumeName"]).Replace("\\", "\\\\").Replace("'", "\\'") + "'", _clusterNamespace))
                              .SelectMany(d => d.SelectMany(p => p).Select(j => Tuple.Create((string)d.Key["Name"], (uint)j["FreeSpace"])))
                              .OrderBy(d => d.Item2)
                              .ToList();
                // A CSV whose partition query returns nothing contributes no pair, so the list can
                // be empty even when CSVs exist.
                if (result.Count == 0) return;
                var first = result.First();
                var last = result.Last();
                // Keeps only the text after the last backslash, e.g. "x\y\Volume1" becomes
                // "Volume1". A name without a backslash is returned unchanged.
                Func<string, string> toDSName = v =>
                {
                    var p = v.LastIndexOf('\\');
                    if (p < 0) return v;
                    return v.Substring(p + 1);
                };
                // The value is cast to long before the shift, so the shift by 20 multiplies
                // megabytes by 1,048,576 in 64 bits without overflowing 32 bits. Example: 5,000 MB
                // becomes 5,242,880,000 bytes.
                MinFreeSpaceDS = new TaggedValue((object)((long)first.Item2 << 20), toDSName(first.Item1));
                MaxFreeSpaceDS = new TaggedValue((object)((long)last.Item2 << 20), toDSName(last.Item1));
                return;
            }
            // Fallback for standalone hosts, or clusters with no CSVs: per-volume Free Megabytes,
            // sorted ascending so the first entry is the minimum and the last the maximum, tagged
            // with the counter instance name.
            var logicalDisks = (from kvp in perfCounters.GetPerfCounterValues("LogicalDisk", "Free Megabytes", true, IsVolumeInstance) orderby kvp.Value select kvp).ToList();
            if (logicalDisks.Count == 0) return;
            var firstDisk = logicalDisks.First();
            var lastDisk = logicalDisks.Last();
            MinFreeSpaceDS = new TaggedValue((object)((long)firstDisk.Value << 20), firstDisk.Key);
            MaxFreeSpaceDS = new TaggedValue((object)((long)lastDisk.Value << 20), lastDisk.Key);
        }

        /// <summary>
        /// Reports the worst latency across instances, converted by multiplying by 1000. The
        /// LogicalDisk "Avg. Disk sec/Read" counter is in seconds, so 0.012 becomes 12
        /// milliseconds. The same transform is applied to the CSV Read Latency values.
        /// </summary>
        [Marker]
        public object GetDataStoreReadLatency()
        {
            var cfsReadLats = isClustered ? perfCounters.GetPerfCounterValues("Cluster CSV File System", "Read Latency", true, null) : null;
            if (isClustered && cfsReadLats.Count > 0)
            {
                return TaggedValueExtensions.ToTaggedValue<double>(DictionaryExtensions.AggregateWithArgExtreme<string, double>(
                    cfsReadLats, (a, b) => a > b ? a : b, (a, b) => b > a, v => v * 1000.0));
            }
            return TaggedValueExtensions.ToTaggedValue<double>(DictionaryExtensions.AggregateWithArgExtreme<string, double>(
                perfCounters.GetPerfCounterValues("LogicalDisk", "Avg. Disk sec/Read", true, IsVolumeInstance), (a, b) => a > b ? a : b, (a, b) => b > a, v => v * 1000.0));
        }

        /// <summary>
        /// On a cluster, the largest redirected read rate and the largest direct I/O read rate are
        /// found separately, and the higher of the two is reported with its tag. Unlike
        /// GetDataStoreRWIOps, this takes the maximum rather than the sum. Bytes are divided by
        /// 1024, so 2,048,000 bytes/sec becomes 2,000.
        /// </summary>
        [Marker]
        public object GetDataStoreReadRate()
        {
            var cfsReadRates = isClustered ? perfCounters.GetPerfCounterValues("Cluster CSV File System", "Redirected Read Bytes/sec", true, null) : null;
            if (isClustered && cfsReadRates.Count > 0)
            {
                var redirectedRate = TaggedValueExtensions.ToTaggedValue<double>(DictionaryExtensions.AggregateWithArgExtreme<string, double>(
                    cfsReadRates, (a, b) => a > b ? a : b, (a, b) => b > a, v => v / 1024.0));
                var ioRate = TaggedValueExtensions.ToTaggedValue<double>(DictionaryExtensions.AggregateWithArgExtreme<string, double>(
                    perfCounters.GetPerfCounterValues("Cluster CSV File System", "IO Read Bytes/sec", true, null), (a, b) => a > b ? a : b, (a, b) => b > a, v => v / 1024.0));
                return GetHighestValueWithTag<double>((a, b) => a > b ? a : b, (a, b) => b > a, redirectedRate, ioRate);
            }
            return TaggedValueExtensions.ToTaggedValue<double>(DictionaryExtensions.AggregateWithArgExtreme<string, double>(
                perfCounters.GetPerfCounterValues("LogicalDisk", "Disk Read Bytes/sec", true, IsVolumeInstance), (a, b) => a > b ? a : b, (a, b) => b > a, v => v / 1024.0));
        }

        /// <summary>
        /// Write counterpart of GetDataStoreReadLatency, using the same worst-instance selection
        /// and the same 1000x conversion from seconds.
        /// </summary>
        [Marker]
        public object GetDataStoreWriteLatency()
        {
            var cfsWriteLats = isClustered ? perfCounters.GetPerfCounterValues("Cluster CSV File System", "Write Latency", true, null) : null;
            if (isClustered && cfsWriteLats.Count > 0)
            {
                return TaggedValueExtensions.ToTaggedValue<double>(DictionaryExtensions.AggregateWithArgExtreme<string, double>(
                    cfsWriteLats, (a, b) => a > b ? a : b, (a, b) => b > a, v => v * 1000.0));
            }
            return TaggedValueExtensions.ToTaggedValue<double>(DictionaryExtensions.AggregateWithArgExtreme<string, double>(
                perfCounters.GetPerfCounterValues("LogicalDisk", "Avg. Disk sec/Write", true, IsVolumeInstance), (a, b) => a > b ? a : b, (a, b) => b > a, v => v * 1000.0));
        }

        /// <summary>
        /// Write counterpart of GetDataStoreReadRate: the higher of the redirected and direct CSV
        /// write rates in bytes/1024, or the busiest LogicalDisk volume on the fallback path.
        /// </summary>
        [Marker]
        public object GetDataStoreWriteRate()
        {
            var cfsWriteRates = isClustered ? perfCounters.GetPerfCounterValues("Cluster CSV File System", "Redirected Write Bytes/sec", true, null) : null;
            if (isClustered && cfsWriteRates.Count > 0)
            {
                var redirectedRate = TaggedValueExtensions.ToTaggedValue<double>(DictionaryExtensions.AggregateWithArgExtreme<string, double>(
                    cfsWriteRates, (a, b) => a > b ? a : b, (a, b) => b > a, v => v / 1024.0));
                var ioRate = TaggedValueExtensions.ToTaggedValue<double>(DictionaryExtensions.AggregateWithArgExtreme<string, double>(
                    perfCounters.GetPerfCounterValues("Cluster CSV File System", "IO Write Bytes/sec", true, null), (a, b) => a > b ? a : b, (a, b) => b > a, v => v / 1024.0));
                return GetHighestValueWithTag<double>((a, b) => a > b ? a : b, (a, b) => b > a, redirectedRate, ioRate);
            }
            return TaggedValueExtensions.ToTaggedValue<double>(DictionaryExtensions.AggregateWithArgExtreme<string, double>(
                perfCounters.GetPerfCounterValues("LogicalDisk", "Disk Write Bytes/sec", true, IsVolumeInstance), (a, b) => a > b ? a : b, (a, b) => b > a, v => v / 1024.0));
        }

        /// <summary>
        /// On a cluster, the longest read queue and the longest write queue are compared, and the
        /// larger one is reported with its tag. Otherwise it reports the largest per-volume average
        /// queue length. No unit conversion is applied.
        /// </summary>
        [Marker]
        public object GetDiskQueueLatency()
        {
            var cfsReadQueueLength = isClustered ? perfCounters.GetPerfCounterValues("Cluster CSV File System", "Read Queue Length", true, null) : null;
            if (isClustered && cfsReadQueueLength.Count > 0)
            {
                var readQueue = TaggedValueExtensions.ToTaggedValue<double>(DictionaryExtensions.AggregateWithArgExtreme<string, double>(
                    cfsReadQueueLength, (a, b) => a > b ? a : b, (a, b) => b > a, null));
                var writeQueue = TaggedValueExtensions.ToTaggedValue<double>(DictionaryExtensions.AggregateWithArgExtreme<string, double>(
                    perfCounters.GetPerfCounterValues("Cluster CSV File System", "Write Queue Length", true, null), (a, b) => a > b ? a : b, (a, b) => b > a, null));
                return GetHighestValueWithTag<double>((a, b) => a > b ? a : b, (a, b) => b > a, readQueue, writeQueue);
            }
            return TaggedValueExtensions.ToTaggedValue<double>(DictionaryExtensions.AggregateWithArgExtreme<string, double>(
                perfCounters.GetPerfCounterValues("LogicalDisk", "Avg. Disk Queue Length", true, IsVolumeInstance), (a, b) => a > b ? a : b, (a, b) => b > a, null));
        }

        /// <summary>
        /// Returns the raw byte count as a boxed ulong. Single() requires exactly one
        /// Win32_ComputerSystem instance.
        /// </summary>
        [Marker]
        public object GetPhysicalMem()
        {
            // https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-computersystem
            var mem = WmiHelpers.QueryWmi("select TotalPhysicalMemory from Win32_ComputerSystem", "root\\cimv2").Single();
            return WmiHelpers.GetPropertyValue<ulong>(mem, "TotalPhysicalMemory");
        }



        /// <summary>
        /// Sums discarded inbound packets over every Network Interface instance and passes the
        /// total to the rate calculator under the "DroppedRx" key. An absent rate becomes the
        /// default value, 0.
        /// </summary>
        [Marker]
        public object GetDroppedRx()
        {
            var value = perfCounters.GetPerfCounterValues("Network Interface", "Packets Received Discarded", true, null).Sum(v => v.Value);
            return rateCalculator.GetRate("DroppedRx", value).GetValueOrDefault();
        }

        /// <summary>
        /// Same sum-then-rate pattern for discarded outbound packets, under its own "DroppedTx"
        /// key.
        /// </summary>
        [Marker]
        public object GetDroppedTx()
        {
            var value = perfCounters.GetPerfCounterValues("Network Interface", "Packets Outbound Discarded", true, null).Sum(v => v.Value);
            return rateCalculator.GetRate("DroppedTx", value).GetValueOrDefault();
        }

        /// <summary>
        /// Same pattern for inbound packet errors, under the "ErrorRx" key.
        /// </summary>
        [Marker]
        public object GetErrorRx()
        {
            var value = perfCounters.GetPerfCounterValues("Network Interface", "Packets Received Errors", true, null).Sum(v => v.Value);
            return rateCalculator.GetRate("ErrorRx", value).GetValueOrDefault();
        }

        /// <summary>
        /// Same pattern for outbound packet errors, under the "ErrorTx" key.
        /// </summary>
        [Marker]
        public object GetErrorTx()
        {
            var value = perfCounters.GetPerfCounterValues("Network Interface", "Packets Outbound Errors", true, null).Sum(v => v.Value);
            return rateCalculator.GetRate("ErrorTx", value).GetValueOrDefault();
        }

        /// <summary>
        /// The counter is already a per-second rate, so it is summed over all interfaces and
        /// divided by 1024 with no rate calculator, e.g. 1,024,000 bytes/sec becomes 1,000.
        /// </summary>
        [Marker]
        public object GetnicUsage()
        {
            return perfCounters.GetPerfCounterValues("Network Interface", "Bytes Total/sec", true, null).Sum(v => v.Value) / 1024.00;
        }

        /// <summary>
        /// VMCount counts every Msvm_ComputerSystem row that passes the caption filter.
        /// RunningVMCount counts only the rows whose EnabledState is 2, the Enabled state in the
        /// Msvm_ComputerSystem class.
        /// </summary>
        [Marker]
        public void GetVMsInfo(out object VMCount, out object RunningVMCount)
        {
            // https://docs.microsoft.com/en-us/windows/win32/hyperv_v2/msvm-computersystem
            var queryVMsCount = WmiHelpers.QueryWmi("SELECT EnabledState FROM Msvm_ComputerSystem WHERE " + WmiHelpers.BuildCaptionFilter(), _v2Namespace);
            VMCount = queryVMsCount.Count();
            RunningVMCount = queryVMsCount.Where(vmInfo => WmiHelpers.GetPropertyValue<ushort>(vmInfo, "EnabledState") == 2).Count();
        }

        /// <summary>
        /// Reads the host-wide default folder for new virtual hard disks from the first settings
        /// instance.
        /// </summary>
        [Marker]
        public object GetVirtualHardDiskPath()
        {
            // https://docs.microsoft.com/en-us/windows/win32/hyperv_v2/msvm-virtualsystemmanagementservicesettingdata
            var mem = WmiHelpers.QueryWmi("Select DefaultVirtualHardDiskPath from Msvm_VirtualSystemManagementServiceSettingData", _v2Namespace).First();
            return WmiHelpers.GetPropertyValue<string>(mem, "DefaultVirtualHardDiskPath");
        }

        /// <summary>
        /// Reads the default folder for virtual machine configuration data, taken from
        /// DefaultExternalDataRoot on the same settings class.
        /// </summary>
        [Marker]
        public object GetVirtualMachinePath()
        {
            // https://docs.microsoft.com/en-us/windows/win32/hyperv_v2/msvm-virtualsystemmanagementservicesettingdata
            var mem = WmiHelpers.QueryWmi("Select DefaultExternalDataRoot from Msvm_VirtualSystemManagementServiceSettingData", _v2Namespace).First();
            return WmiHelpers.GetPropertyValue<string>(mem, "DefaultExternalDataRoot");
        }

        /// <summary>
        /// Single() requires exactly one computer system instance; the result is the manufacturer
        /// string as WMI reports it.
        /// </summary>
        [Marker]
        public object GetServerVendor()
        {
            // https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-computersystem
            var mem = WmiHelpers.QueryWmi("select Manufacturer from Win32_ComputerSystem", "root\\cimv2").Single();
            return WmiHelpers.GetPropertyValue<string>(mem, "Manufacturer");
        }

        /// <summary>
        /// Model string from the same Win32_ComputerSystem instance.
        /// </summary>
        [Marker]
        public object GetServerModel()
        {
            // https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-computersystem
            var mem = WmiHelpers.QueryWmi("select Model from Win32_ComputerSystem", "root\\cimv2").Single();
            return WmiHelpers.GetPropertyValue<string>(mem, "Model");
        }

        /// <summary>
        /// The BIOS SerialNumber is returned as the service tag.
        /// </summary>
        [Marker]
        public object GetServerServiceTag()
        {
            // https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-bios
            var mem = WmiHelpers.QueryWmi("select SerialNumber from Win32_BIOS", "root\\cimv2").Single();
            return WmiHelpers.GetPropertyValue<string>(mem, "SerialNumber");
        }

        /// <summary>
        /// Returns the SMBIOS BIOS version string rather than the Win32_BIOS Version property.
        /// </summary>
        [Marker]
        public object GetBIOSVersion()
        {
            // https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-bios
            var mem = WmiHelpers.QueryWmi("select SMBIOSBIOSVersion from Win32_BIOS", "root\\cimv2").Single();
            return WmiHelpers.GetPropertyValue<string>(mem, "SMBIOSBIOSVersion");
        }

        /// <summary>
        /// ReleaseDate arrives as a CIM datetime string, and ManagementDateTimeConverter turns it
        /// into a DateTime.
        /// </summary>
        [Marker]
        public object GetBIOSReleaseDate()
        {
            // https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-bios
            var mem = WmiHelpers.QueryWmi("select ReleaseDate from Win32_BIOS", "root\\cimv2").Single();
            var str = WmiHelpers.GetPropertyValue<string>(mem, "ReleaseDate");
            return ManagementDateTimeConverter.ToDateTime(str);
        }

        /// <summary>
        /// Only the first processor's name is reported, on the assumption that every package in the
        /// host has the same model.
        /// </summary>
        [Marker]
        public object GetCPUModel()
        {
            // https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-processor

            var mem = WmiHelpers.QueryWmi("select Name from Win32_Processor", "root\\cimv2").First();
            return WmiHelpers.GetPropertyValue<string>(mem, "Name");
        }

        /// <summary>
        /// MaxClockSpeed is in MHz and is taken from the first processor only.
        /// </summary>
        [Marker]
        public object GetCPUSpeed()
        {
            // https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-processor
            var mem = WmiHelpers.QueryWmi("select MaxClockSpeed from Win32_Processor", "root\\cimv2").First();
            return WmiHelpers.GetPropertyValue<uint>(mem, "MaxClockSpeed");
        }

        /// <summary>
        /// Compares logical processors with cores on the first processor only. Example: 16 logical
        /// and 8 cores give 1 tagged "Enabled"; 8 and 8 give 0 tagged "Disabled".
        /// </summary>
        [Marker]
        public object GetHyperthreading()
        {
            // https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-processor

            const string c_enabled = _booleanPositiveValue;
            const string c_disabled = _booleanNegativeValue;
            var query = WmiHelpers.QueryWmi("select NumberOfLogicalProcessors,NumberOfCores from Win32_Processor", "root\\cimv2").First();
            var logicalProc = WmiHelpers.GetPropertyValue<uint>(query, "NumberOfLogicalProcessors");
            var cores = WmiHelpers.GetPropertyValue<uint>(query, "NumberOfCores");
            if (logicalProc > cores)
                return new TaggedValue(1, c_enabled);
            else

                return new TaggedValue(0, c_disabled);
        }

        /// <summary>
        /// Returns the display name of the active power plan from the root\cimv2\power namespace.
        /// </summary>
        [Marker]
        public object GetPowerManagementPolicy()
        {
            // https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-powerplan
            var query = WmiHelpers.QueryWmi("SELECT ElementName FROM Win32_PowerPlan Where IsActive=True", "root\\cimv2\\power").SingleOrDefault();
            return WmiHelpers.GetPropertyValue<string>(query, "ElementName");
        }

        /// <summary>
        /// The OS Caption, the product name text, serves as the host version.
        /// </summary>
        [Marker]
        public object GetHostVersion()
        {
            // https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-operatingsystem
            var query = WmiHelpers.QueryWmi("SELECT Caption FROM Win32_OperatingSystem", "root\\cimv2").SingleOrDefault();
            return WmiHelpers.GetPropertyValue<string>(query, "Caption");
        }

        /// <summary>
        /// The OS Version string serves as the hypervisor build.
        /// </summary>
        [Marker]
        public object GetHypervisorBuild()
        {
            // https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-operatingsystem
            var query = WmiHelpers.QueryWmi("SELECT Version FROM Win32_OperatingSystem", "root\\cimv2").SingleOrDefault();
            return WmiHelpers.GetPropertyValue<string>(query, "Version");
        }

        /// <summary>
        /// Both WMI timestamps are CIM datetime strings. After conversion, the difference between
        /// the host's local time and its last boot time is returned as a TimeSpan.
        /// </summary>
        [Marker]
        public object GetUptime()
        {
            // https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-operatingsystem
            var query = WmiHelpers.QueryWmi("SELECT LocalDateTime,LastBootUpTime FROM Win32_OperatingSystem", "root\\cimv2").Single();
            var LocalDateTime = WmiHelpers.GetPropertyValue<string>(query, "LocalDateTime");
            var LastBootUpTime = WmiHelpers.GetPropertyValue<string>(query, "LastBootUpTime");
            var today = ManagementDateTimeConverter.ToDateTime(LocalDateTime);
            var boottime = ManagementDateTimeConverter.ToDateTime(LastBootUpTime);
            return today - boottime;
        }

        /// <summary>
        /// Counts only adapters that WMI marks as physical, so virtual switch adapters are left
        /// out.
        /// </summary>
        [Marker]
        public object GetNumberOfNICs()
        {
            // https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-networkadapter
            return WmiHelpers.QueryWmi("SELECT * FROM Win32_NetworkAdapter WHERE PhysicalAdapter='True'", "root\\cimv2").Count();
        }

        /// <summary>
        /// Reports 1 "Running" only when the W32Time service State equals "Running". A missing
        /// service, a null State or any other state gives 0 "Not running".
        /// </summary>
        [Marker]
        public object GetNTPStatus()
        {
            //https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-service

            const string c_enabled = _serviceRunningValue;
            const string c_disabled = _serviceNotRunningValue;
            var query = WmiHelpers.QueryWmi("SELECT State FROM Win32_Service WHERE Name=\"W32Time\"", "root\\cimv2").SingleOrDefault();
            var NTPService = WmiHelpers.GetPropertyValue<string>(query, "State");
            if (NTPService != null)
            {
                if (NTPService.Equals(c_enabled))
                    return new TaggedValue(1, c_enabled);
            }
            return new TaggedValue(0, c_disabled);
        }

        /// <summary>
        /// Only meaningful on a cluster. The node is found by the host's DNS name, escaped for the
        /// WQL literal, and Single() requires exactly one match. NodeDrainStatus 2 means the drain
        /// has completed, which is reported as 1 "Enabled".
        /// </summary>
        [Marker]
        public object GetMaintenanceMode()
        {
            if (!isClustered)
                return MissingValue.NotAvailable;
            var name = WmiHelpers.QueryWmi("SELECT DNSHostName FROM Win32_ComputerSystem", "root\\cimv2").SingleOrDefault();
            var hostName = WmiHelpers.GetPropertyValue<string>(name, "DNSHostName");
            if (hostName == null)
                return MissingValue.Error;
            var queryDrainStatus = WmiHelpers.QueryWmi(string.Format("SELECT NodeDrainStatus FROM MSCluster_Node WHERE Name = '{0}'", hostName.Replace("\\", "\\\\").Replace("'", "\\'")), _clusterNamespace).Single();
            var drainStatus = WmiHelpers.GetPropertyValue<uint>(queryDrainStatus, "NodeDrainStatus");
            //https://docs.microsoft.com/en-us/windows-server/failover-clustering/iaa-mscluster-node
            if (drainStatus == 2)
                return new TaggedValue(1, _booleanPositiveValue);
            return new TaggedValue(0, _booleanNegativeValue);
        }

        /// <summary>
        /// Returns a newline-separated list of addresses, or a MissingValue when none are found. On
        /// a cluster, it collects the IPv4 addresses of this node's interfaces on networks with
        /// Role 1 (cluster traffic) or 3 (cluster and client traffic). Otherwise it lists every
        /// IP-enabled adapter's addresses and skips those beginning with "fe80", the IPv6
        /// link-local prefix.
        /// </summary>
        [Marker]
        public object GetManagementIP()
        {
            if (isClustered)
            {
                //https://docs.microsoft.com/en-us/windows-server/failover-clustering/iaa-mscluster-network
                var networkNames = WmiHelpers.QueryWmi("SELECT Name FROM MSCluster_Network WHERE Role=1 OR Role=3", _clusterNamespace)
                    .Select(managementInfo => WmiHelpers.GetPropertyValue<string>(managementInfo, "Name"));
                if (networkNames == null)
                    return MissingValue.Error;
                var MgtIp = new StringBuilder();
                foreach (var name in networkNames)
                {
                    //https://docs.microsoft.com/en-us/windows-server/failover-clustering/iaa-mscluster-networkinterface
                    var instances = WmiHelpers.QueryWmi(string.Format("SELECT IPv4Addresses FROM MSCluster_NetworkInterface WHERE Network='{0}' AND Node='{1}'", name.Replace("\\", "\\\\").Replace("'", "\\'"), Environment.MachineName), _clusterNamespace);
                    if (instances != null && instances.Count() > 0)
                        foreach (var managementInfo in instances)
                            foreach (var managementIPAddress in WmiHelpers.GetPropertyValue<string[]>(managementInfo, "IPv4Addresses"))
                                MgtIp.AppendLine(managementIPAddress);
                }
                if (MgtIp.Length > 0)
                    return MgtIp.ToString();
                else
                    return MissingValue.NotAvailable;
            }
            else
            {
                //https://docs.microsoft.com/en-us/windows/win32/cimwin32prov/win32-networkadapterconfiguration
                var instances = WmiHelpers.QueryWmi("SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled=True", "root\\cimv2");
                if (instances == null || instances.Count() == 0)
                    return MissingValue.Error;
                var allIPs = new StringBuilder();
                foreach (var managementInfo in instances)
                    foreach (string ip in WmiHelpers.GetPropertyValue<String[]>(managementInfo, "IPAddress"))
                        if (!ip.StartsWith("fe80"))
                            allIPs.AppendLine(ip);
                if (allIPs.Length > 0)
                    return allIPs.ToString();
                else
                    return MissingValue.NotAvailable;
            }
        }

        /// <summary>
        /// Always reports NotAvailable without querying any source.
        /// </summary>
        [Marker]
        public object GetSSHenabled()
        {
            return MissingValue.NotAvailable;
        }

        /// <summary>
        /// Always reports NotAvailable without querying any source.
        /// </summary>
        [Marker]
        public object GetMemoryBallooning()
        {
            return MissingValue.NotAvailable;
        }

        /// <summary>
        /// Always reports NotAvailable without querying any source.
        /// </summary>
        [Marker]
        public object GetMemoryShared()
        {
            return MissingValue.NotAvailable;
        }

        /// <summary>
        /// Always reports NotAvailable without querying any source.
        /// </summary>
        [Marker]
        public object GetMemoryCompressed()
        {
            return MissingValue.NotAvailable;
        }

        /// <summary>
        /// Always reports NotAvailable without querying any source.
        /// </summary>
        [Marker]
        public object GetMemorySwapping()
        {
            return MissingValue.NotAvailable;
        }
    }
}
