/*
 * Wraps XenAPI records (hosts, pools, VMs, PBDs, VIFs and storage repositories) in classes that
 * expose the values a report needs as plain properties. Each wrapper keeps the raw record and a
 * shared XARepository. Its properties read record fields directly, or read string maps through
 * typed lookup helpers that fall back to null or 0, or call FindObjectByXenRef to follow a
 * reference to another record and wrap that. Host statistics rely on a host-to-VM map the
 * repository holds as additional data under "host2vm". VM uptime is carried across collection
 * passes in a caller-owned dictionary keyed by CuUUID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using XenAPI;
using log4net;
using CalnoRix.Common;

namespace XenServerAccessor
{
    /// <summary>
    /// Base wrapper class to XenObject, wrap known properties as C# style.
    /// </summary>
    public abstract class XenObjWrapper : IXenRecordWrapper
    {
        /// <summary>
        /// Raw XenAPI record; each subclass casts it back to its own type in a private property, so
        /// a record of the wrong type only fails at that cast, with InvalidCastException.
        /// </summary>
        protected object _xenObj;
        /// <summary>
        /// Resolves XenRef references into records and supplies the pool id and extra collected
        /// data; every wrapper created from this one is given the same repository.
        /// </summary>
        protected XARepository repository;
        /// <summary>
        /// Cache for CuUUID, filled on its first read.
        /// </summary>
        private string _cuuuid;

        protected XenObjWrapper(object instance, XARepository repository)
        {
            this._xenObj = instance; this.repository = repository;
        }


        /// <summary>
        /// Return the true type of the XenObject, for example: VM, Host.
        /// </summary>
        public string TypeName { get { return _xenObj.GetType().Name; } }

        /// <summary>
        /// Return the session's pool's UUID.
        /// </summary>
        public string PoolId { get { return repository.PoolId; } }

        /// <summary>
        /// Does nothing by default; only the VM wrapper tracks uptime.
        /// </summary>
        public virtual void UpdateUptimeInSeconds(Dictionary<string, double> cache, int interval)
        {
        }
        /// <summary>
        /// Return the object's UUID which used for identifing report items. 
        /// </summary>
        public virtual string CuUUID
        {
            get
            {
                // Computed once and cached, so a later change to UUID or PoolId is not reflected.
                // The name is the UUID (empty when missing) followed directly by the pool id, e.g.
                // UUID "abc" and pool "p1" give "abcp1", so the same object UUID in two pools
                // yields two different ids.
                if (string.IsNullOrEmpty(this._cuuuid))
                {
                    string input = string.IsNullOrEmpty(this.UUID) ? string.Empty : this.UUID;
                    this._cuuuid = GuidUtils.CreateByName(xaDataCollector.guidNameSpace, input + this.PoolId).ToString();
                }
                return this._cuuuid;
            }
        }

        /// <summary>
        /// Override to return the object's UUID. 
        /// </summary>
        public abstract string UUID { get; }



        /// <summary>
        /// Return the property value (string type) of the Dictionary type property of xen object, for example: VM_metrics.PV_drivers_version
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected string GetCollectionStringValue(Dictionary<string, string> collection, string key)
        {
            // A missing map yields null rather than throwing, and so does a missing key; a null
            // key still throws from TryGetValue.
            if (collection == null) return null;

            string v;
            if (collection.TryGetValue(key, out v)) return v; else return null;
        }

        /// <summary>
        /// Return the property value (int type) of the Dictionary type property of xen object, for example: VM_metrics.PV_drivers_version
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected int GetCollectionIntValue(Dictionary<string, string> collection, string key)
        {
            string value = GetCollectionStringValue(collection, key);
            int v;
            // Missing, empty, non-numeric or out-of-range values all collapse to 0, so 0 cannot be
            // told apart from an absent key. NumberStyles.Integer accepts surrounding whitespace
            // and a leading sign, e.g. " -3 " gives -3.
            if (string.IsNullOrEmpty(value) || !int.TryParse(value, System.Globalization.NumberStyles.Integer,
                 System.Globalization.CultureInfo.InvariantCulture, out v)) return 0;
            return v;
        }

        /// <summary>
        /// Return the property value (long type) of the Dictionary type property of xen object, for example: VM_metrics.PV_drivers_version
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected long GetCollectionInt64Value(Dictionary<string, string> collection, string key)
        {
            string value = GetCollectionStringValue(collection, key);
            Int64 v;
            // Same rule as the int version over the Int64 range: anything that fails to parse
            // returns 0.
            if (string.IsNullOrEmpty(value) || !Int64.TryParse(value, System.Globalization.NumberStyles.Integer,
                 System.Globalization.CultureInfo.InvariantCulture, out v)) return 0;
            return v;
        }

        /// <summary>
        /// Return the property value (Double type) of the Dictionary type property of xen object, for example: VM_metrics.PV_drivers_version
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected double GetCollectionDoubleValue(Dictionary<string, string> collection, string key)
        {
            string value = GetCollectionStringValue(collection, key);
            double v;
            // AllowDecimalPoint alone accepts only digits with one '.' separator under the
            // invariant culture, e.g. "2394.000" gives 2394; a sign, whitespace, thousands
            // separator or exponent makes parsing fail and gives 0.
            if (string.IsNullOrEmpty(value) || !double.TryParse(value, System.Globalization.NumberStyles.AllowDecimalPoint,
                 System.Globalization.CultureInfo.InvariantCulture, out v)) return 0;
            return v;
        }

        /// <summary>
        /// The base returns null, not an empty list; only the host and SR wrappers override it, so
        /// callers must check for null.
        /// </summary>
        public virtual List<XenObjWrapper> GetAssociatedXenObjects()
        {
            return null;
        }
    }

    #region XenObjWrapper derived classes which wraps XenServer XenObject.
    /// <summary>
    /// Wrapper class of xen host information.
    /// </summary>
    public class xaHostWrapper : XenObjWrapper
    {
        internal xaHostWrapper(Host instance, XARepository repository)
            : base(instance, repository)
        {

        }

        Host XenServerHost { get { return (Host)_xenObj; } }

        public override string UUID { get { return this.XenServerHost.uuid; } }

        public string Name { get { return this.XenServerHost.name_label; } }

        /// <summary>
        /// Set by the caller; nothing in this class fills it.
        /// </summary>
        private string hypervisorUrl;
        public string HypervisorUrl { get { return hypervisorUrl; } set { hypervisorUrl = value; } }

        public string HostVersion
        {
            get { return GetCollectionStringValue(this.XenServerHost.software_version, "product_version"); }
        }

        /// <summary>
        /// The vendor, model, serial and BIOS properties read keys of the host's bios_strings map
        /// and return null when the key or the map is absent.
        /// </summary>
        public string ServerVendor
        {
            get { return GetCollectionStringValue(this.XenServerHost.bios_strings, "system-manufacturer"); }
        }

        public string ServerModel
        {
            get { return GetCollectionStringValue(this.XenServerHost.bios_strings, "system-product-name"); }
        }

        public string ServerServiceTag
        {
            get { return GetCollectionStringValue(this.XenServerHost.bios_strings, "system-serial-number"); }
        }

        public string BIOSVersion
        {
            get { return GetCollectionStringValue(this.XenServerHost.bios_strings, "bios-version"); }
        }

        public string CPUModel
        {
            get { return GetCollectionStringValue(this.XenServerHost.cpu_info, "modelname"); }
        }

        /// <summary>
        /// Parsed from cpu_info "speed" by GetCollectionDoubleValue; 0 when missing or unparseable.
        /// </summary>
        public double CPUSpeed
        {
            get { return GetCollectionDoubleValue(this.XenServerHost.cpu_info, "speed"); }
        }

        public string HypervisorBuild
        {
            get { return GetCollectionStringValue(this.XenServerHost.software_version, "build_number"); }
        }

        public string BootTime
        {
            get { return GetCollectionStringValue(this.XenServerHost.other_config, "boot_time"); }
        }

        /// <summary>
        /// Reports null when the PIF list is missing, whereas PIFCount reports 0 for the same case.
        /// </summary>
        public int? NumberOfNICs
        {
            get
            {
                List<XenRef<PIF>> pifs = this.XenServerHost.PIFs;
                return pifs == null ? (int?)null : pifs.Count;
            }
        }

        /// <summary>
        /// The host counts as in maintenance whenever its enabled flag is false.
        /// </summary>
        public bool MaintenanceMode
        {
            get { return !this.XenServerHost.enabled; }
        }

        /// <summary>
        /// Follows the metrics reference through the repository on every read; a host whose metrics
        /// record cannot be found is reported as not live.
        /// </summary>
        public bool IsLive
        {
            get
            {
                Host_metrics metrics = this.repository.FindObjectByXenRef<Host_metrics>(this.XenServerHost.metrics);
                return metrics == null ? false : metrics.live;
            }
        }

        public string ManagementIP { get { return this.XenServerHost.address; } }

        /// <summary>
        /// Same lookup as IsLive; missing metrics give 0.
        /// </summary>
        public Int64 MetricMemorySize
        {
            get
            {
                Host_metrics metrics = this.repository.FindObjectByXenRef<Host_metrics>(this.XenServerHost.metrics);
                return metrics == null ? 0 : metrics.memory_total;
            }
        }

        public int CPUTotalPackages { get { return GetCollectionIntValue(this.XenServerHost.cpu_info, "socket_count"); } }
        /// <summary>
        /// Physical cores as logical CPUs divided by threads per core, e.g. cpu_count 16 and
        /// threads_per_core 2 give 8. When threads_per_core is missing, 0 or negative the logical
        /// count is returned as is; integer division drops any remainder, e.g. 10 and 4 give 2.
        /// </summary>
        public int CPUTotalCores
        {
            get
            {
                int num = GetCollectionIntValue(this.XenServerHost.cpu_info, "cpu_count");
                int num2 = GetCollectionIntValue(this.XenServerHost.cpu_info, "threads_per_core");
                if (num2 <= 0)
                {
                    return num;
                }
                return num / num2;
            }
        }
        public int CPULogicalProcessors { get { return GetCollectionIntValue(this.XenServerHost.cpu_info, "cpu_count"); } }
        public int PIFCount
        {
            get
            {
                if (this.XenServerHost.PIFs != null)
                {
                    return this.XenServerHost.PIFs.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Returns a wrapper for each PBD reference that resolves in the repository; unresolved
        /// references are skipped and a missing list gives an empty result.
        /// </summary>
        public override List<XenObjWrapper> GetAssociatedXenObjects()
        {
            List<XenObjWrapper> associates = new List<XenObjWrapper>();
            if (this.XenServerHost.PBDs != null)
            {
                foreach (XenRef<PBD> pbdRef in this.XenServerHost.PBDs)
                {
                    PBD pbd = this.repository.FindObjectByXenRef<PBD>(pbdRef);
                    if (pbd != null)
                    {
                        associates.Add(new xaPBDWrapper(pbd, this.repository));
                    }
                }
            }
            return associates;
        }

        /// <summary>
        /// Only PBDs that are currently attached count, and their SR must resolve, have a positive
        /// physical size and have a type other than "udev" compared case-insensitively.
        /// </summary>
        public List<xaSRWrapper> GetStores()
        {
            List<xaSRWrapper> list = new List<xaSRWrapper>();
            if (this.XenServerHost.PBDs != null)
            {
                foreach (XenRef<PBD> pbdRef in this.XenServerHost.PBDs)
                {
                    PBD pbd = this.repository.FindObjectByXenRef<PBD>(pbdRef);
                    if (pbd != null && pbd.currently_attached)
                    {
                        SR sr = this.repository.FindObjectByXenRef<SR>(pbd.SR);
                        if (sr != null && sr.physical_size > 0L && string.Compare(sr.type, "udev", true) != 0)
                        {
                            list.Add(new xaSRWrapper(sr, this.repository));
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Counts guest VMs of this host from the repository's "host2vm" map keyed by host UUID,
        /// excluding snapshots, templates and the control domain; running counts those in the
        /// Running state. Both outputs stay 0 when the map or the host's entry is missing.
        /// </summary>
        public void GetVMsStats(out int count, out int running)
        {
            count = 0;
            running = 0;
            Dictionary<string, List<VM>> dictionary = this.repository.GetAdditionalData("host2vm") as Dictionary<string, List<VM>>;
            List<VM> list;
            if (dictionary != null && dictionary.TryGetValue(this.XenServerHost.uuid, out list))
            {
                foreach (VM item in list)
                {
                    if (!item.is_a_snapshot)
                    {
                        if (!item.is_a_template)
                        {
                            if (!item.is_control_domain)
                            {
                                count++;
                                if (item.power_state == vm_power_state.Running)
                                {
                                    running++;
                                }
                            }
                        }
                    }
                }
                return;
            }
        }
        /// <summary>
        /// Applies the same filter as GetVMsStats and also sums vCPUCount over running guests only,
        /// e.g. two running VMs with 2 and 4 vCPUs plus one halted VM give Count 3, Running 2,
        /// SumOfCPU 6.
        /// </summary>
        public GuestsStats GetGuestsStats()
        {
            GuestsStats guestsStats = new GuestsStats();
            Dictionary<string, List<VM>> dictionary = this.repository.GetAdditionalData("host2vm") as Dictionary<string, List<VM>>;
            if (dictionary != null)
            {
                List<VM> list;
                if (dictionary.TryGetValue(this.XenServerHost.uuid, out list))
                {
                    foreach (VM item in list)
                    {
                        if (!item.is_a_snapshot)
                        {
                            if (!item.is_a_template && !item.is_control_domain)
                            {
                                guestsStats.Count++;
                                if (item.power_state == vm_power_state.Running)
                                {
                                    guestsStats.Running++;
                                    // A temporary wrapper is built only to resolve the VM's
                                    // metrics record for its current vCPU number.
                                    xaVMWrapper xaVMWrapper = new xaVMWrapper(item, this.repository);
                                    guestsStats.SumOfCPU += xaVMWrapper.vCPUCount;
                                }
                            }
                        }
                    }
                }
            }
            return guestsStats;
        }

        /// <summary>
        /// Plain totals filled by GetGuestsStats; all start at 0.
        /// </summary>
        public class GuestsStats
        {
            public int Count;
            public int Running;
            public long SumOfCPU;
            /// <summary>
            /// Ratio of running vCPUs to the given physical count, e.g. 12 over 8 gives 1.5; a
            /// physical count of 0 gives 0 instead of infinity or NaN.
            /// </summary>
            public double GetvCPURation(double physicalCount)
            {
                if (physicalCount != 0.0)
                {
                    return (double)this.SumOfCPU / physicalCount;
                }
                return 0.0;
            }
        }
    }




    /// <summary>
    /// Wrapper class of xen pool information.
    /// </summary>
    public class xaPoolWrapper : XenObjWrapper
    {
        internal xaPoolWrapper(Pool instance, XARepository repository)
            : base(instance, repository)
        {

        }

        Pool XenPool { get { return (Pool)_xenObj; } }

        /// <summary>
        /// Unlike the other wrappers, the pool reports its own UUID unchanged, without combining it
        /// with the pool id.
        /// </summary>
        public override string CuUUID
        {
            get
            {
                return UUID;
            }
        }

        public override string UUID { get { return this.XenPool.uuid; } }

        public string Name { get { return this.XenPool.name_label; } }

        public string Description { get { return this.XenPool.name_description; } }

        /// <summary>
        /// Converts the master host's XenRef to a string through its conversion operator; the
        /// reference is not resolved to a host record.
        /// </summary>
        public string Master { get { return (string)this.XenPool.master; } }

        public bool HAEnabled { get { return this.XenPool.ha_enabled; } }

    }
    #endregion

    #region XenObjWrapper derived classes which wraps XenServer XenObject.


    /// <summary>
    ///     Wrapper class of xen virtual machine information.
    /// </summary>
    public class xaVMWrapper : XenObjWrapper
    {
        /// <summary>
        /// Returned by both tools properties when no guest metrics or driver version are available.
        /// </summary>
        private const string NOTINSTALLEDSTR = "Not Installed";

        internal xaVMWrapper(XenAPI.VM instance, XARepository repository) : base(instance, repository)
        {
        }

        XenAPI.VM XenServerVM { get { return (XenAPI.VM)_xenObj; } }

        public override string UUID
        {
            get { return this.XenServerVM.uuid; }
        }

        public string VMGuestName { get { return this.XenServerVM.name_label; } }

        /// <summary>
        /// No guest metrics record gives "Not Installed"; otherwise the PV_drivers_up_to_date flag
        /// chooses "Current" or "Needs Updating".
        /// </summary>
        public string ToolsVersionState
        {
            get
            {
                VM_guest_metrics metrics = this.repository.FindObjectByXenRef<VM_guest_metrics>(this.XenServerVM.guest_metrics);
                if (metrics == null)
                {
                    return NOTINSTALLEDSTR;
                }
                else if (metrics.PV_drivers_up_to_date)
                {
                    return "Current";
                }
                else
                {
                    return "Needs Updating";
                }
            }
        }

        public string ToolsVersion
        {
            get
            {
                VM_guest_metrics metrics = this.repository.FindObjectByXenRef<VM_guest_metrics>(this.XenServerVM.guest_metrics);
                if (metrics == null)
                    return NOTINSTALLEDSTR;

                string micro = GetCollectionStringValue(metrics.PV_drivers_version, "micro");
                // A missing micro key or the value "-1" is treated as no drivers, whatever the
                // other keys hold.
                if (micro == null || micro.Equals("-1"))
                    return NOTINSTALLEDSTR;

                // Joins major, minor, micro and build with dots, e.g. 7, 2, 0 and 1001 give
                // "7.2.0.1001"; any other missing key leaves an empty segment, e.g. "7..0.1001".
                return string.Format("{0}.{1}.{2}.{3}",
                    GetCollectionStringValue(metrics.PV_drivers_version, "major"),
                    GetCollectionStringValue(metrics.PV_drivers_version, "minor"),
                    GetCollectionStringValue(metrics.PV_drivers_version, "micro"),
                    GetCollectionStringValue(metrics.PV_drivers_version, "build"));
            }
        }

        /// <summary>
        /// Numeric power code: Running 1, Suspended 2, and 0 for every other state, halted and
        /// unknown included.
        /// </summary>
        public int PowerState
        {
            get
            {
                switch (this.XenServerVM.power_state)
                {
                    case vm_power_state.Running:
                        return 1;
                    case vm_power_state.Suspended:
                        return 2;
                    case vm_power_state.Halted:
                    case vm_power_state.unknown:
                    default:
                        return 0;
                }
            }
        }
        /// <summary>
        /// The first call for a VM computes seconds since LastBoot and stores them under CuUUID;
        /// later calls only add interval without re-reading the boot time, e.g. a stored 3600 with
        /// interval 300 becomes 3900. If nothing is cached and the boot time is unknown, it returns
        /// without touching UptimeInSeconds.
        /// </summary>
        public override void UpdateUptimeInSeconds(Dictionary<string, double> cachedValues, int interval)
        {
            if (!cachedValues.ContainsKey(CuUUID))
            {
                // Reading LastBoot may set UptimeInSeconds as a side effect; the assignment at the
                // end replaces it with the cached value.
                if (LastBoot != null)
                {
                    DateTime? lastBoot = LastBoot;
                    double idletime = UptimeHelper.GetUpTimeSecondsByLocalTime((DateTime)lastBoot);
                    cachedValues.Add(CuUUID, idletime);
                }
                else
                {
                    return;
                }
            }
            else
            {
                // interval is added as seconds, so it must be given in seconds for the stored
                // value to stay consistent.
                cachedValues[CuUUID] += interval;
            }
            UptimeInSeconds = cachedValues[CuUUID];
        }
        public int VIFCount
        {
            get
            {
                if (this.XenServerVM.VIFs != null)
                {
                    return this.XenServerVM.VIFs.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Maximum configured vCPUs, whereas vCPUCount reads the current number from the metrics
        /// record.
        /// </summary>
        public Int64 CPUCores { get { return this.XenServerVM.VCPUs_max; } }

        /// <summary>
        /// 0 when the platform map lacks the key or its value does not parse.
        /// </summary>
        public int CoresPerSocket { get { return GetCollectionIntValue(this.XenServerVM.platform, "cores-per-socket"); } }

        /// <summary>
        /// Current vCPU number from the VM_metrics record; 0 when the VM has no metrics reference
        /// or the reference does not resolve.
        /// </summary>
        public Int64 vCPUCount
        {
            get
            {
                XenRef<VM_metrics> vm_metrics_ref = this.XenServerVM.metrics;

                if (vm_metrics_ref == null)
                    return 0;

                VM_metrics vM_metrics = this.repository.FindObjectByXenRef<VM_metrics>(vm_metrics_ref);
                if (vM_metrics == null)
                    return 0;

                return vM_metrics.VCPUs_number;
            }
        }

        #region Associated Xen Objects

        /// <summary>
        /// Wraps each VIF reference that resolves; unresolved ones are skipped and a missing list
        /// gives an empty result.
        /// </summary>
        public List<xaVIFWrapper> GetVIFs()
        {
            List<xaVIFWrapper> list = new List<xaVIFWrapper>();
            if (this.XenServerVM.VIFs != null)
            {
                foreach (XenRef<VIF> vifRef in this.XenServerVM.VIFs)
                {
                    VIF vif = this.repository.FindObjectByXenRef<VIF>(vifRef);
                    if (vif != null)
                    {
                        list.Add(new xaVIFWrapper(vif, this.repository));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Uses the host the VM is resident on and falls back to its affinity host; null when
        /// neither resolves. Each read builds a new wrapper.
        /// </summary>
        public xaHostWrapper Host
        {
            get
            {
                var host = this.repository.FindObjectByXenRef<Host>(this.XenServerVM.resident_on);
                if (host == null) host = this.repository.FindObjectByXenRef<Host>(this.XenServerVM.affinity);
                if (host == null) return null;

                return new xaHostWrapper(host, this.repository);
            }
        }

        /// <summary>
        /// Only VBDs of type Disk are returned, so CD drives and other device types are skipped.
        /// </summary>
        public List<xaVBDWrapper> GetDisks()
        {
            List<xaVBDWrapper> list = new List<xaVBDWrapper>();
            if (this.XenServerVM.VBDs != null)
            {
                foreach (XenRef<VBD> vbdRef in this.XenServerVM.VBDs)
                {
                    VBD vbd = this.repository.FindObjectByXenRef<VBD>(vbdRef);
                    if (vbd != null && vbd.type == vbd_type.Disk)
                    {
                        list.Add(new xaVBDWrapper(vbd, this.repository));
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Takes the values of the guest metrics networks map that parse as IPv4 or IPv6 addresses;
        /// keys are ignored and empty or unparseable values are skipped.
        /// </summary>
        public List<System.Net.IPAddress> GetIPAddresses()
        {
            List<System.Net.IPAddress> list = new List<System.Net.IPAddress>();
            VM_guest_metrics guest_metrics = this.repository.FindObjectByXenRef<VM_guest_metrics>(this.XenServerVM.guest_metrics);
            if (guest_metrics != null && guest_metrics.networks != null)
            {
                foreach (string ipstr in guest_metrics.networks.Values)
                {
                    if (!string.IsNullOrEmpty(ipstr))
                    {
                        System.Net.IPAddress ipaddr;
                        if (System.Net.IPAddress.TryParse(ipstr, out ipaddr))
                        {
                            list.Add(ipaddr);
                        }
                    }
                }
            }
            return list;
        }
        #endregion

        /// <summary>
        /// Boot time from VM_metrics.start_time converted to local time, or null when metrics are
        /// missing. The first read that finds a boot time also fills UptimeInSeconds if it is still
        /// null.
        /// </summary>
        public DateTime? LastBoot
        {
            get
            {
                VM_metrics metrics = this.repository.FindObjectByXenRef<VM_metrics>(this.XenServerVM.metrics);
                DateTime? lastBoot = metrics == null ? null : (DateTime?)metrics.start_time.ToLocalTime();
                if (lastBoot != null)
                {
                    if (UptimeInSeconds == null)
                        UptimeInSeconds = UptimeHelper.GetUpTimeSecondsByLocalTime((DateTime)lastBoot);
                }
                return lastBoot;
            }
        }

        /// <summary>
        /// Null until set by LastBoot or UpdateUptimeInSeconds.
        /// </summary>
        public double? UptimeInSeconds { get; set; }
        
        /// <summary>
        /// Dynamic maximum memory of the VM, not its current usage.
        /// </summary>
        public Int64 TotalMemory { get { return this.XenServerVM.memory_dynamic_max; } }

        /// <summary>
        /// Same filter the host statistics use: true for ordinary guests, false for snapshots,
        /// templates and the control domain.
        /// </summary>
        public bool IsMonitoredByZalriVio
        {
            get
            {
                return !this.XenServerVM.is_a_snapshot && !this.XenServerVM.is_a_template && !this.XenServerVM.is_control_domain;
            }
        }
    }

    /// <summary>
    ///  Wrapper class of xen host physical block device information which the virtual machines's disks are residents.
    /// </summary>
    public class xaPBDWrapper : XenObjWrapper
    {
        internal xaPBDWrapper(PBD instance, XARepository repository) : base(instance, repository)
        {
        }

        PBD XenServerPBD { get { return (PBD)_xenObj; } }

        public override string UUID
        {
            get { return this.XenServerPBD.uuid; }
        }

        /// <summary>
        /// Resolves the owning host on each read; null when the reference does not resolve.
        /// </summary>
        public xaHostWrapper Host
        {
            get
            {
                Host host = this.repository.FindObjectByXenRef<Host>(this.XenServerPBD.host);
                return host == null ? null : new xaHostWrapper(host, this.repository);
            }
        }

        /// <summary>
        /// Resolves the storage repository on each read; null when the reference does not resolve.
        /// </summary>
        public xaSRWrapper SR
        {
            get
            {
                SR sr = this.repository.FindObjectByXenRef<SR>(this.XenServerPBD.SR);

                return sr == null ? null : new xaSRWrapper(sr, this.repository);
            }
        }
    }

    /// <summary>
    ///  Wrapper class of xen host virtual network interface card.
    /// </summary>
    public class xaVIFWrapper : XenObjWrapper
    {
        internal xaVIFWrapper(VIF instance, XARepository repository) : base(instance, repository) { }

        VIF XenServerVIF { get { return (VIF)_xenObj; } }

        public override string UUID
        {
            get { return this.XenServerVIF.uuid; }
        }

        public string MACAddress
        {
            get { return this.XenServerVIF.MAC; }
        }
    }

    /// <summary>
    /// Wrapper class of xen store repository which the virtual machine's disks are residents.
    /// </summary>
    public class xaSRWrapper : XenObjWrapper
    {
        internal xaSRWrapper(SR instance, XARepository repository) : base(instance, repository)
        {
        }

        SR XenServerSR { get { return (SR)_xenObj; } }

        public override string UUID { get { return this.XenServerSR.uuid; } }

        public string Name
        {
            get { return this.XenServerSR.name_label; }
        }

        public bool IsShared
        {
            get { return this.XenServerSR.shared; }
        }

        public Int64 Size
        {
            get { return this.XenServerSR.physical_size; }
        }

        public Int64 UtilizationSize
        {
            get { return this.XenServerSR.physical_utilisation; }
        }

        /// <summary>
        /// Physical size minus utilisation, e.g. 500 and 120 give 380.
        /// </summary>
        public Int64 FreeSpace
        {
            get { return this.Size - this.UtilizationSize; }
        }

        public string Type
        {
            get { return this.XenServerSR.type; }
        }

        public string Path
        {
            // Exposes the repository's name_description as its path.
            get { return this.XenServerSR.name_description; }
        }

        /// <summary>
        /// Wraps each PBD reference of this repository that resolves; a missing list gives an empty
        /// result.
        /// </summary>
        public override List<XenObjWrapper> GetAssociatedXenObjects()
        {
            List<XenObjWrapper> list = new List<XenObjWrapper>();
            if (this.XenServerSR.PBDs != null)
            {
                foreach (XenRef<PBD> pbdRef in this.XenServerSR.PBDs)
                {
                    PBD pbd = this.repository.FindObjectByXenRef<PBD>(pbdRef);
                    if (pbd != null)
                    {
                        list.Add(new xaPBDWrapper(pbd, this.repository));
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Comparison for List.Sort that orders repositories by ascending free space, so the one
        /// with the least free space comes first.
        /// </summary>
        public static int SortSRByFreeSpace(xaSRWrapper x, xaSRWrapper y)
        {
            return x.FreeSpace.CompareTo(y.FreeSpace);
        }
    }
    #endregion



}
