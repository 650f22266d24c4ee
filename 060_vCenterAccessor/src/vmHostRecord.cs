/*
 * Turns a host's collected property set into typed values, reading everything through the base
 * record's dictionary, which is keyed by property path such as "summary.hardware". Each derived
 * property walks nested objects and returns null, 0, false or an empty string as soon as one link
 * is missing. BootTime's getter seeds UptimeInSeconds the first time a boot time is available.
 * After that, UpdateRecord advances UptimeInSeconds by the refresh interval instead of recomputing
 * it. GetGuestStats resolves the host's VM references through a data collector and counts the
 * non-template guests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CalnoRix.Common;

namespace vCenterAccessor
{
    /// <summary>
    /// One instance per host object; it keeps only what was collected, so every accessor depends on
    /// which property paths the collector requested.
    /// </summary>
    public class vmHostRecord : vmRecord
    {
        /// <summary>
        /// The base constructor copies each propSet entry into Properties under its property name;
        /// a path never requested simply has no key.
        /// </summary>
        public vmHostRecord(Vim25Api.ObjectContent data)
            : base(data)
        {}
        public Vim25Api.HostHardwareSummary HardwareSummary
        {
            get
            {
                // GetProperty returns null for an absent key and casting null gives null, so every
                // typed accessor here yields null when that path was not collected; a value of
                // another type would throw InvalidCastException.
                return (Vim25Api.HostHardwareSummary)GetProperty("summary.hardware");
            }
        }

        /// <summary>
        /// These are references only; GetGuestStats turns them into VM records by looking up each
        /// reference's Value in a data collector.
        /// </summary>
        public Vim25Api.ManagedObjectReference[] VirtualMachineRefereces
        {
            get
            {
                return (Vim25Api.ManagedObjectReference[])GetProperty("vm");
            }
        }

        public Vim25Api.ManagedObjectReference[] DataStores
        {
            get 
            { 
                // The Value of each reference is what GetDataStoresKeys returns.
                return (Vim25Api.ManagedObjectReference[])GetProperty("datastore");
            }
        }

        public Vim25Api.HostHardwareInfo Hardware
        {
            get
            {
                return (Vim25Api.HostHardwareInfo)GetProperty("hardware");
            }
        }

        public Vim25Api.AboutInfo Product
        {
            get
            {
                return (Vim25Api.AboutInfo)GetProperty("summary.config.product");
            }
        }

        public Vim25Api.HostConfigInfo Config
        {
            get
            {
                return (Vim25Api.HostConfigInfo)GetProperty("config");
            }
        }

        public Vim25Api.HostListSummary Summary
        {
            get 
            { 
                return (Vim25Api.HostListSummary)GetProperty("summary");
            }
            
        }

        public Vim25Api.HostRuntimeInfo Runtime
        {
            get
            {
                return (Vim25Api.HostRuntimeInfo)GetProperty("runtime");
            }
        }

        public string Name
        {
            get
            {
                // Convert.ToString on a missing (null) value returns an empty string, so Name is
                // never null.
                return Convert.ToString( GetProperty("name") );
            }
        }

        /// <summary>
        /// Total size of physical memory, in bytes
        /// </summary>
        public long MemorySize
        {
            get
            {
                // A missing summary gives 0 rather than null, so 0 cannot be told apart from
                // absent data.
                if (HardwareSummary != null)
                    return HardwareSummary.memorySize;
                return 0;
            }
        }

        /// <summary>
        /// Host product version
        /// </summary>
        public string HostVersion
        {
            get
            {
                Vim25Api.AboutInfo info = this.Product;
                // Returns the product's full name, or null when summary.config.product was not
                // collected.
                return info?.fullName;
            }
        }
    
        /// <summary>
        /// Server vendor
        /// </summary>
        public string ServerVendor
        {
            get
            {
                Vim25Api.HostHardwareInfo info = this.Hardware;
                // Each null-conditional step gives null if the hardware info or its systemInfo is
                // missing.
                return info?.systemInfo?.vendor;
            }
        }

        /// <summary>
        /// Server model
        /// </summary>
        public string ServerModel
        {
            get
            {
                Vim25Api.HostHardwareInfo info = this.Hardware;
                return info?.systemInfo?.model;
            }
        }

        /// <summary>
        /// vcenter url for ESX
        /// </summary>
        public string HypervisorUrl { get; set; }
    
        /// <summary>
        /// Server Service Tag
        /// </summary>
        public string ServerServiceTag
        {
            get
            {
                string serviceTag = null;
                // All three levels are checked before the loop because the identifier list may be
                // absent even when hardware data exists.
                if (this.Hardware != null && this.Hardware.systemInfo != null && this.Hardware.systemInfo.otherIdentifyingInfo != null)
                {
                    foreach (Vim25Api.HostSystemIdentificationInfo hostInfo in this.Hardware.systemInfo.otherIdentifyingInfo)
                    {
                        // The key match ignores case, and the loop does not stop at a match, so
                        // with several ServiceTag entries the last one wins.
                        if (string.Compare("ServiceTag", hostInfo.identifierType.key, true) == 0)
                            serviceTag = hostInfo.identifierValue;
                    }
                }
                return serviceTag;
            }
        }

        /// <summary>
        /// BIOS Version
        /// </summary>
        public string BIOSVersion
        {
            get
            {
                Vim25Api.HostHardwareInfo h = this.Hardware;
                // Returns null both for missing hardware and for missing BIOS info.
                if (h == null) return null;
                return h.biosInfo?.biosVersion;
            }
        }

        /// <summary>
        /// BIOS release date
        /// </summary>
        public Nullable<DateTime> BIOSReleaseDate
        {
            get
            {
                Vim25Api.HostHardwareInfo info = this.Hardware;
                if (info == null) return null;
                Vim25Api.HostBIOSInfo biosInfo = info.biosInfo;
                if (biosInfo == null) return null;
                return biosInfo.releaseDate;
            }
        }

        /// <summary>
        /// CPU Model
        /// </summary>
        public string CPUModel
        {
            get
            {
                Vim25Api.HostHardwareSummary s = this.HardwareSummary;
                if (s == null) return null;
                return s.cpuModel;
            }
        }

        /// <summary>
        /// CPU Logical processors
        /// </summary>
        public Nullable<Int16> CPULogicalProcessors
        {
            get
            {
                Vim25Api.HostHardwareInfo h = this.Hardware;
                if (h == null) return null;
                Vim25Api.HostCpuInfo c = h.cpuInfo;
                if (c == null) return null;
                // Logical processors are the CPU thread count, so with hyperthreading this is
                // larger than the core count.
                return c.numCpuThreads;
            }
        }

        /// <summary>
        /// CPU Clock(MHz)
        /// </summary>
        public Nullable<int> CPUMhz
        {
            get
            {
                Vim25Api.HostHardwareSummary s = this.HardwareSummary;
                if (s == null) return null;
                return s.cpuMhz;
            }
        }

        /// <summary>
        /// Is hyperThreading active?
        /// </summary>
        public Nullable<bool> HyperThreading
        {
            get
            {
                Vim25Api.HostConfigInfo c = this.Config;
                if (c == null) return null;
                // Null when the host config carries no hyperthreading block, which is distinct
                // from false.
                Vim25Api.HostHyperThreadScheduleInfo h = c.hyperThread;
                if (h == null) return null;
                return h.active;
            }
        }

        /// <summary>
        /// Configured EVC Baseline
        /// </summary>
        public string ConfiguredEVCBaseline
        {
            get
            {
                Vim25Api.HostListSummary s = this.Summary;
                if (s == null) return null;
                // The key of the EVC mode currently applied, paired with
                // MaximumSupportedEVCBaseline below.
                return s.currentEVCModeKey;
            }
        }

        /// <summary>
        /// Maximum supported EVC baseline
        /// </summary>
        public string MaximumSupportedEVCBaseline
        {
            get
            {
                Vim25Api.HostListSummary s = this.Summary;
                if (s == null) return null;
                return s.maxEVCModeKey;
            }
        }

        /// <summary>
        /// Power Management Policy
        /// </summary>
        public string PowerManagementPolicy
        {
            get
            {
                Vim25Api.HostHardwareInfo h = this.Hardware;
                if (h == null) return null;
                return h.cpuPowerManagementInfo?.currentPolicy;
            }
        }

        /// <summary>
        /// Hypervisor Version
        /// </summary>
        public string HypervisorVersion
        {
            get
            {
                Vim25Api.AboutInfo info = this.Product;
                if (info == null) return null;
                return info.version;
            }
        }
    
        /// <summary>
        /// Hypervisor Build
        /// </summary>
        public string HypervisorBuild
        {
            get
            {
                Vim25Api.AboutInfo k = this.Product;
                if (k == null) return null;
                return k.build;
            }
        }
    
        /// <summary>
        /// Uptime
        /// </summary>
        public DateTime? BootTime
        {
            get
            {
                // Runtime.bootTime is a plain DateTime, as IsConnected shows, so bt is null only
                // when runtime was not collected.
                DateTime? bt = Runtime?.bootTime;
                
                // Calculate the Uptime in Seconds --- Initial Calculation
                if (bt != null && UptimeInSeconds == null)
                    UptimeInSeconds = UptimeHelper.GetUpTimeSeconds(bt.Value);
                
                // Reading this property is the only place in this class that gives UptimeInSeconds
                // its first value. Until BootTime has been read with runtime data present,
                // UptimeInSeconds stays null, and UpdateRecord keeps it null.
                return bt;
            }
        }

        /// <summary>
        /// Something we have to calculate based on the uptime value from Host
        /// </summary>
        public double? UptimeInSeconds { get; set; }


        /// <summary>
        /// Number of NICs
        /// </summary>
        public Nullable<int> NumberOfNICs
        {
            get
            {
                Vim25Api.HostHardwareSummary s = this.HardwareSummary;
                if (s == null) return null;
                return s.numNics;
            }
        }

        /// <summary>
        /// Number of HBAs
        /// </summary>
        public Nullable<int> MumberOfHBAs
        {
            get
            {
                Vim25Api.HostHardwareSummary s = this.HardwareSummary;
                if (s == null) return null;
                return s.numHBAs;
            }
        }

        /// <summary>
        /// NTP Service Status
        /// </summary>
        public Nullable<bool> NTPStatus
        {
            get
            {
                // Null means no service with key "ntpd" was listed; otherwise it holds that
                // service's running flag.
                Nullable<bool> bRunning = null;
                Vim25Api.HostService[] hservice = this.Config?.service?.service;
                if (hservice != null)
                {
                    foreach (Vim25Api.HostService s in hservice)
                    {
                        // Matching ignores case, and with no break the last matching entry decides
                        // the result.
                        if (string.Compare("ntpd", s.key, true) == 0)
                            bRunning = s.running;
                    }
                }
                return bRunning;
            }
        }

        /// <summary>
        /// NTP Servers
        /// </summary>
        public string[] NTPServers
        {
            get
            {
                Vim25Api.HostConfigInfo c = this.Config;
                if (c == null) return null;
                Vim25Api.HostDateTimeInfo d =  c.dateTimeInfo;
                if (d == null) return null;
                // Null when the config, the date-time info or the NTP config is missing.
                return d.ntpConfig?.server;
            }
        }

        /// <summary>
        /// Host Connection State
        /// </summary>
        public string HostsConnectionState()
        {
            // Runtime is dereferenced directly here, unlike the other accessors; the three named
            // states map to fixed strings, and any other state yields "N/A".
            switch (Runtime.connectionState)
            {
                case Vim25Api.HostSystemConnectionState.connected:
                    return "Connected";
                case Vim25Api.HostSystemConnectionState.notResponding:
                    return "NotResponding";
                case Vim25Api.HostSystemConnectionState.disconnected:
                    return "Disconnected";
                default:
                    return "N/A";

            }
        }

        /// <summary>
        /// Is Host Connected?
        /// </summary>
        public bool IsConnected
        {
            get
            {
                Vim25Api.HostRuntimeInfo h = this.Runtime;
                if (h == null) return false;
                // Only the connected state counts; notResponding and disconnected both return
                // false.
                if (h.connectionState == Vim25Api.HostSystemConnectionState.connected)
                {
                    DateTime d = h.bootTime;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Maintenance Mode
        /// </summary>
        public Nullable<bool> MaintenanceMode
        {
            get 
            {
                Vim25Api.HostRuntimeInfo h = this.Runtime;
                if (h == null) return null;
                return h.inMaintenanceMode;
            }
        }

        /// <summary>
        /// Management Traffic IP Address(es).
        /// </summary>
        public string ManagementIPs
        {
            get
            {
                // Addresses are joined with Environment.NewLine, and an empty string is returned
                // when none are found.
                StringBuilder sb = new StringBuilder("");
                if (this.Config != null && this.Config.virtualNicManagerInfo != null)
                {
                    Vim25Api.VirtualNicManagerNetConfig[] netCfgs = this.Config.virtualNicManagerInfo.netConfig;
                    if (netCfgs != null && netCfgs.Length > 0)
                    {
                        foreach (Vim25Api.VirtualNicManagerNetConfig netCfg in netCfgs)
                        {
                            // The NIC type is compared exactly and with case, so only netConfig
                            // entries typed "management" contribute.
                            if (netCfg.nicType == "management")
                            {
                                string[] selectedNetCfgs = netCfg.selectedVnic;
                                Vim25Api.HostVirtualNic[] candiateNetCfgs = netCfg.candidateVnic;
                                // Both lists are needed: selectedVnic holds only keys, while the
                                // addresses live on the candidate NICs.
                                if (selectedNetCfgs != null && selectedNetCfgs.Length > 0 && candiateNetCfgs != null && candiateNetCfgs.Length > 0)
                                {
                                    foreach (string id in selectedNetCfgs)
                                    {
                                        foreach (Vim25Api.HostVirtualNic cnic in candiateNetCfgs)
                                        {
                                            // For example, with selected ["vmk0"] and candidates
                                            // vmk0 and vmk1, only vmk0's address is appended;
                                            // output follows the order of the selected list.
                                            if (id == cnic.key)
                                            {
                                                if (sb.Length > 0)
                                                    sb.Append(Environment.NewLine);
                                                sb.Append(cnic.spec.ip.ipAddress);
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }

                }
                return sb.ToString(); 
            }
        }

        /// <summary>
        /// is an ESX with SSH enabled?
        /// </summary>
        public Nullable<bool> SSHEnabled
        {
            get
            {
                // Same lookup as NTPStatus but for the "TSM-SSH" service; null means it is not
                // listed, and the last case-insensitive match wins.
                Nullable<bool> bRunning = null;
                Vim25Api.HostService[] hservice = this.Config?.service?.service;
                if (hservice != null)
                {
                    foreach (Vim25Api.HostService s in hservice)
                    {
                        if (string.Compare("TSM-SSH", s.key, true) == 0)
                            bRunning = s.running;
                    }
                }
                return bRunning;
            }
        }

        /// <summary>
        /// Get Count of VMs in ESX
        /// </summary>
        public int VMCount
        {
            get 
            {
                // The count is the number of VM references on the host, templates included; 0 when
                // none were collected.
                if (VirtualMachineRefereces != null)
                    return VirtualMachineRefereces.Length;
                return 0;
            }
        }

        /// <summary>
        /// Total # of packages
        /// </summary>
        public int CPUTotalPackages
        {
            get
            {
                // Missing hardware or CPU info yields 0 instead of null, unlike
                // CPULogicalProcessors.
                if (this.Hardware?.cpuInfo != null)
                    return this.Hardware.cpuInfo.numCpuPackages;
                return 0;
            }
        }

        /// <summary>
        /// Total # of cores
        /// </summary>
        public int CPUTotalCores
        {
            get
            {
                if (this.Hardware?.cpuInfo != null)
                    return this.Hardware.cpuInfo.numCpuCores;
                return 0;
            }
        }


        /// <summary>
        /// get the host uuid from vcenter
        /// </summary>
        public string HardwareUUID
        {
            get
            {
                Vim25Api.HostHardwareSummary s = this.HardwareSummary;
                // Null when summary.hardware is missing; otherwise the uuid as reported by the
                // host summary.
                if (s == null) return null;
                return s.uuid;
            }
        }

        /// <summary>
        /// Get a list of data store keys
        /// </summary>
        public List<string> GetDataStoresKeys()
        {
            List<string> keys = new List<string>();
            // Never returns null, so callers can iterate the result without a check.
            if (DataStores == null) return keys;
            foreach (Vim25Api.ManagedObjectReference moref in DataStores)
                keys.Add(moref.Value);
            // Keys keep the order of the datastore array and duplicates are not removed.
            return keys;

        }

        public override void UpdateRecord(vmRecord r, Dictionary<string, vmRecord> snapshot, int interval = 0)
        {
            // Replaces the property dictionary with the new record's; interval is not passed to
            // the base, which does not use it.
            base.UpdateRecord(r, snapshot);
            // Lifted nullable addition: a null UptimeInSeconds stays null, while for example 3600
            // plus an interval of 300 gives 3900.
            UptimeInSeconds = UptimeInSeconds + interval;
        }
        
        /// <summary>
        /// Return stats collected from guests running on the host
        /// </summary>
        public GuestsStats GetGuestStats(vmDataCollector dc)
        {
            // A host without VM references returns all-zero stats.
            var stats = new GuestsStats();
            if (VirtualMachineRefereces == null)
                return stats;
            foreach (Vim25Api.ManagedObjectReference m in VirtualMachineRefereces)
            {

                // The as-cast yields null both when the collector has no record for that key and
                // when the record is not a VM record.
                vmVirtualMachineRecord c = dc.GetRecord(m.Value) as vmVirtualMachineRecord;
                // Templates are left out of every count, including Count.
                if (c == null == false && c.IsTemplate == false)
                {
                    stats.Count++;
                    // IsRunning is true only when PowerState equals 1.
                    if (c.IsRunning)
                    {
                        stats.Running++;
                        // Only running guests add their configured vCPU count to the sum.
                        stats.SumOfCPU += c.CPUCount;
                    }
                }

            }

            return stats;
        }
        /// <summary>
        /// Plain counters filled by GetGuestStats; Count covers every non-template guest, Running
        /// and SumOfCPU only powered-on ones.
        /// </summary>
        public class GuestsStats
        {
            public int Count;
            public int Running;
            public int SumOfCPU;
            /// <summary>
            /// Example: SumOfCPU 24 with physicalCount 8 gives 3.0; int-by-double division keeps
            /// the fraction, so 10 over 4 gives 2.5.
            /// </summary>
            public double GetvCPURation(double physicalCount)
            {
                // A zero physical count returns 0 instead of the Infinity or NaN that double
                // division would produce.
                if (physicalCount == 0) return 0;
                return SumOfCPU / physicalCount;
            }
        }

    }
}
