/*
 * Reads details of Hyper-V virtual hard disk images from WMI and performance counters, and returns
 * them as dictionaries keyed by the InstanceID of each Msvm_StorageAllocationSettingData row whose
 * Caption is 'Hard Disk Image'. Each public method runs that disk query again itself and returns
 * its results through out parameters typed as object. The methods share only the cluster WMI scope
 * and the counter cache passed to the constructor, so they can be called in any order. VM, cluster
 * volume, controller, capacity and I/O data are each joined onto the disk keys within a single
 * method.
 */
using Embedded;
using PdhWrapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;

namespace HyperVCollector
{
    public class VDiskMetricsReader
    {
        /// <summary>
        /// WMI namespace for the failover cluster classes that GetVDiskInfo uses to map disk paths
        /// to cluster shared volumes and their resources.
        /// </summary>
        static string CLUSTER_SCOPE = @"root\MSCluster";
        /// <summary>
        /// Counter cache that only GetVDiskIOInfo reads.
        /// </summary>
        private PerfCounterCache perfCounters;
        /// <summary>
        /// Keeps only the counter cache; the disk dictionary argument is not stored.
        /// </summary>
        public VDiskMetricsReader(PerfCounterCache perfCounters, Dictionary<string, string> latestVDisks)
        {
            this.perfCounters = perfCounters;
        }

        public static readonly ulong KILO = 1024;

        /// <summary>
        /// Divisor for the byte-rate counters, so the rates are reported in thousands of bytes per
        /// second: 2,048,000 bytes/sec becomes 2048.
        /// </summary>
        public static readonly ulong NEW_KILO = 1000;

        /// <summary>
        /// Maps each disk image InstanceID to the first entry of its HostResource array, or null
        /// when that array is missing. Keys compare case-insensitively, and ToDictionary throws if
        /// two rows share an InstanceID.
        /// </summary>
        [Marker]
        public object GetvDiskFileName()
        {

            string wmiQuery = @"SELECT InstanceID , HostResource FROM Msvm_StorageAllocationSettingData WHERE Caption='Hard Disk Image'";
            var vdiskQuery = WmiHelpers.QueryWmi(wmiQuery, @"root\virtualization\v2");

            return vdiskQuery.ToDictionary(x => WmiHelpers.GetPropertyValue<string>(x, "InstanceID"), x => WmiHelpers.GetPropertyValue<string[]>(x, "HostResource")?.FirstOrDefault(), StringComparer.OrdinalIgnoreCase);

        }

        /// <summary>
        /// Joins each disk image to its VM and cluster volume, returning five dictionaries keyed by
        /// disk InstanceID. Disks whose VM or volume is not found get no entry in the matching
        /// dictionaries. Those four dictionaries compare keys case-sensitively, unlike the disk
        /// map.
        /// </summary>
        [Marker]
        public void GetVDiskInfo(out object vDiskFileName, out object VMName, out object VMGuid, out object DatastoreName, out object DatastoreGuid)
        {
            string wmiQuery = @"SELECT InstanceID , HostResource FROM Msvm_StorageAllocationSettingData WHERE Caption='Hard Disk Image'";
            var vdiskQuery = WmiHelpers.QueryWmi(wmiQuery, @"root\virtualization\v2");

            Dictionary<string, string> latestVDisks = vdiskQuery.ToDictionary(x => WmiHelpers.GetPropertyValue<string>(x, "InstanceID"), x => WmiHelpers.GetPropertyValue<string[]>(x, "HostResource")?.FirstOrDefault(), StringComparer.OrdinalIgnoreCase);

            string vMQuery = "SELECT * FROM Msvm_ComputerSystem WHERE " + WmiHelpers.BuildCaptionFilter();
            var vmWmiQuery = WmiHelpers.QueryWmi(vMQuery, @"root\virtualization\v2");

            // The key is the VM's Name and the value is its ElementName, so the later lookup
            // returns the display name even though its variable is called vmGuidStr.
            Dictionary<string, string> vmMap = vmWmiQuery.ToDictionary(x => WmiHelpers.GetPropertyValue<string>(x, "Name"), x => WmiHelpers.GetPropertyValue<string>(x, "ElementName"), StringComparer.OrdinalIgnoreCase);

            Dictionary<string, string> vmName = new Dictionary<string, string>();
            Dictionary<string, string> vmGuid = new Dictionary<string, string>();
            Dictionary<string, string> datastoreName = new Dictionary<string, string>();
            Dictionary<string, string> datastoreGuid = new Dictionary<string, string>();

            string vmCsvQuery = @"SELECT * FROM MSCluster_ClusterSharedVolumeToResource";
            var vmCsvWmiQuery = WmiHelpers.QueryWmi(vmCsvQuery, CLUSTER_SCOPE);

            // GroupComponent holds the volume reference and PartComponent the cluster resource
            // reference that the inner loop parses.
            Dictionary<string, string> vmCsvMap = vmCsvWmiQuery.ToDictionary(x => WmiHelpers.GetPropertyValue<string>(x, "GroupComponent"), x => WmiHelpers.GetPropertyValue<string>(x, "PartComponent"), StringComparer.OrdinalIgnoreCase);
            foreach (var diskProps in latestVDisks.Keys)
            {
                // The segment after the first colon or backslash of the InstanceID is looked up as
                // a VM Name and also kept as the VM GUID.
                var splits = diskProps.Split(':', '\\');

                if ((splits?.Count() ?? 0) > 0)
                {
                    string vmGuidStr = null;
                    if (vmMap.TryGetValue(splits[1], out vmGuidStr))
                    {
                        {
                            vmName[diskProps] = vmGuidStr;
                            vmGuid[diskProps] = splits[1];
                        }
                    }
                }
                string vhdPath = latestVDisks[diskProps];

                foreach (var prop in vmCsvMap.Keys)
                {
                    var volumeProperty = prop;
                    // Takes the text between the first and last double quote and collapses doubled
                    // backslashes, so a quoted C:\\ClusterStorage\\Volume1 becomes
                    // C:\ClusterStorage\Volume1 before the prefix test.
                    int firstQuote = volumeProperty.IndexOf('"')+1;
                    int lastQuote = volumeProperty.LastIndexOf('"') - 1;
                    string vol = volumeProperty.Substring(firstQuote, (lastQuote - firstQuote) + 1).Replace(@"\\", @"\");
                    // The first volume whose path prefixes the image path wins; later matches are
                    // never checked because every matching branch ends in break. The separator
                    // keeps Volume1 from claiming the disks of Volume10.
                    if (vhdPath.StartsWith(vol.TrimEnd('\\') + @"\", StringComparison.OrdinalIgnoreCase))
                    {
                        var csvName = vmCsvMap[prop];
                        string[] s = csvName.Split('=');

                        if ((s?.Count() ?? 0) > 1)
                        {
                            // The value after the first '=' has its first and last characters
                            // dropped to remove the surrounding quotes, and the result is the
                            // resource name used as the datastore name.
                            string vmname = s[1].Substring(1, s[1].Length - 2);
                            datastoreName[diskProps] = vmname;

                            // Single quotes in the name are backslash-escaped for the WQL string.
                            // SingleOrDefault throws if more than one resource has this name.
                            var vm = WmiHelpers.QueryWmi(string.Format("SELECT * FROM MSCluster_Resource Where Name = '{0}'", vmname.Replace("'", "\\'")), CLUSTER_SCOPE).SingleOrDefault(); ;
                            if (vm == null)
                            {
                                // The datastore name stays recorded even when no cluster resource
                                // is found, so a disk can have a name but no datastore GUID.
                                break;
                            }
                            datastoreGuid[diskProps] = WmiHelpers.GetPropertyValue<string>(vm, "Id");
                            break;
                        }
                    }
                }
            }

            vDiskFileName = latestVDisks;
            VMName = vmName;
            DatastoreName = datastoreName;
            VMGuid = vmGuid;
            DatastoreGuid = datastoreGuid;
        }

        [Marker]
        public void GetVDiskControllerInfo(out object ControllerLabel, out object ControllerSummary, out object DiskCapacity)
        {
            var vDiskResult = WmiHelpers.QueryWmi($"SELECT InstanceID , Parent FROM Msvm_StorageAllocationSettingData WHERE Caption='Hard Disk Image'", @"root\virtualization\v2");
            // The Parent value is a WMI reference to the drive that holds the image; its quoted
            // InstanceID is extracted below.
            Dictionary<string, string> ControllerMap = vDiskResult.ToDictionary(x => WmiHelpers.GetPropertyValue<string>(x, "InstanceID"), x => WmiHelpers.GetPropertyValue<string>(x, "Parent"), StringComparer.OrdinalIgnoreCase);

            Dictionary<string, string> controllerLabel = new Dictionary<string, string>();
            Dictionary<string, string> controllerSummary = new Dictionary<string, string>();
            Dictionary<string, object> diskCapacity = new Dictionary<string, object>();

            foreach (var controllerMapTarget in ControllerMap.Keys)
            {
                string[] s;
                string key = controllerMapTarget;
                string targetControllerName = null;
                s = ControllerMap[controllerMapTarget].Split('=');
                if ((s?.Count() ?? 0) > 1)
                {
                    targetControllerName = s[1];
                    // Regex.Unescape turns escaped backslashes back into single ones, and removing
                    // the quotes leaves the bare InstanceID to match against the allocation rows.
                    targetControllerName = Regex.Unescape(targetControllerName).Replace("\"", "");
                    var targetControlleroMatch = WmiHelpers.QueryWmi($@"SELECT * FROM Msvm_ResourceAllocationSettingData", @"root\virtualization\v2").First(x => WmiHelpers.GetPropertyValue<string>(x, "InstanceID").Equals(targetControllerName));
                    if (targetControlleroMatch != null)
                    {
                        // The drive's own Parent points at its controller, so a second lookup of
                        // the same kind reaches the controller row.
                        string fullControllerName = WmiHelpers.GetPropertyValue<string>(targetControlleroMatch, "Parent");
                        if (!string.IsNullOrEmpty(fullControllerName))
                        {
                            s = fullControllerName.Split('=');
                            if ((s?.Count() ?? 0) > 1)
                            {
                                fullControllerName = s[1];
                                fullControllerName = Regex.Unescape(fullControllerName).Replace("\"", "");
                                var controllerMatch = WmiHelpers.QueryWmi($@"SELECT * FROM Msvm_ResourceAllocationSettingData", @"root\virtualization\v2").First(x => WmiHelpers.GetPropertyValue<string>(x, "InstanceID").Equals(fullControllerName));
                                if (controllerMatch != null)
                                {
                                    var CName = WmiHelpers.GetPropertyValue<string>(controllerMatch, "ElementName");
                                    if (!string.IsNullOrEmpty(CName))
                                    {
                                        controllerLabel[key] = CName;

                                    }

                                    var ControllerSubType = WmiHelpers.GetPropertyValue<string>(controllerMatch, "ResourceSubType");
                                    if (!string.IsNullOrEmpty(ControllerSubType))
                                    {
                                        // The summary is the third colon-separated field of
                                        // ResourceSubType; for a value A:B:C it is C, and values
                                        // with fewer than three fields give no summary.
                                        var splits = ControllerSubType.Split(':');
                                        if ((splits?.Count() ?? 0) > 2)
                                        {
                                            controllerSummary[key] = splits[2];
                                        }
                                    }

                                }
                            }
                            else
                            {
                                // A drive Parent without '=' skips this disk's capacity as well,
                                // whereas an empty Parent falls through to the capacity lookup.
                                continue;
                            }
                        }
                    }

                    // For key Microsoft:ABC\DEF, deviceID is ABC (between the first colon and the
                    // first backslash) and systemName is DEF (everything after that backslash).
                    int devicePos = key.IndexOf(":");
                    int finalBackSlashe = key.IndexOf(@"\");
                    string deviceID = key.Substring(devicePos + 1, (finalBackSlashe - devicePos) - 1);
                    string systemName = key.Substring(finalBackSlashe + 1, (key.Count() - finalBackSlashe) - 1);

                    // Note the crossed pairing: the row's DeviceID must equal Microsoft: plus
                    // systemName, and its SystemName must equal deviceID, so in the example
                    // DeviceID Microsoft:DEF and SystemName ABC.
                    var logicalDisk = WmiHelpers.QueryWmi(@"SELECT * FROM Msvm_LogicalDisk", @"root\virtualization\v2").FirstOrDefault(x => WmiHelpers.GetPropertyValue<string>(x, "DeviceID").Equals($@"Microsoft:{systemName}") && WmiHelpers.GetPropertyValue<string>(x, "SystemName").Equals(deviceID));
                    if (logicalDisk != null)
                    {
                        // Capacity in bytes is BlockSize times NumberOfBlocks, for example 512 ×
                        // 2,097,152 = 1,073,741,824.
                        var diskcapa = WmiHelpers.GetPropertyValue<ulong>(logicalDisk, "BlockSize") * WmiHelpers.GetPropertyValue<ulong>(logicalDisk, "NumberOfBlocks");
                        diskCapacity[key] = diskcapa;
                    }
                    else
                    {
                        // A disk with no matching logical disk still gets an entry, marked as not
                        // available rather than left out.
                        diskCapacity[key] = MissingValue.NotAvailable;
                    }
                }
            }
            ControllerLabel = controllerLabel;
            ControllerSummary = controllerSummary;
            DiskCapacity = diskCapacity;
        }

        [Marker]
        public void GetVDiskIOInfo(out object ReadIOPS, out object WriteIOPS, out object ReadRate, out object WriteRate)
        {
            Dictionary<string, double> readiops = new Dictionary<string, double>();
            Dictionary<string, double> writeiops = new Dictionary<string, double>();
            Dictionary<string, double> readrate = new Dictionary<string, double>();
            Dictionary<string, double> writerate = new Dictionary<string, double>();
            var vdiskResult = WmiHelpers.QueryWmi($@"SELECT InstanceID , HostResource FROM Msvm_StorageAllocationSettingData WHERE Caption='Hard Disk Image'", @"root\virtualization\v2");
            var vdiskMap = vdiskResult.ToDictionary(x => WmiHelpers.GetPropertyValue<string>(x, "InstanceID"), x => WmiHelpers.GetPropertyValue<string[]>(x, "HostResource")?.FirstOrDefault(), StringComparer.OrdinalIgnoreCase);

            // Each call returns counter values by instance name; the four lookups below use the
            // same instance name per disk.
            var opsReadCnter = this.perfCounters.GetPerfCounterValues("Hyper-V Virtual Storage Device", "Read Operations/Sec", true, null);
            var opsWriteCnter = this.perfCounters.GetPerfCounterValues("Hyper-V Virtual Storage Device", "Write Operations/Sec", true, null);
            var readRateCnter = this.perfCounters.GetPerfCounterValues("Hyper-V Virtual Storage Device", "Read Bytes/sec", true, null);
            var writeRateCnter = this.perfCounters.GetPerfCounterValues("Hyper-V Virtual Storage Device", "Write Bytes/sec", true, null);

            foreach (var vdisk in vdiskMap.Keys)
            {
                // Counter instances are named after the image path with backslashes turned into
                // hyphens, so C:\VMs\a.vhdx is looked up as C:-VMs-a.vhdx. A disk with no matching
                // instance gets no entry for that counter.
                var target = vdiskMap[vdisk].Replace('\\', '-');

                if (opsReadCnter.TryGetValue(target, out var val))
                {
                    readiops[vdisk] = val;
                }
                if (opsWriteCnter.TryGetValue(target, out val))
                {
                    writeiops[vdisk] = val;
                }
                if (readRateCnter.TryGetValue(target, out val))
                {
                    // Operation counts are stored as read, but byte rates are divided by NEW_KILO.
                    readrate[vdisk] = val / NEW_KILO;
                }
                if (writeRateCnter.TryGetValue(target, out val))
                {
                    writerate[vdisk] = val / NEW_KILO;
                }
            }
            ReadIOPS = readiops;
            WriteIOPS = writeiops;
            ReadRate = readrate;
            WriteRate = writerate;
        }
    }
}
