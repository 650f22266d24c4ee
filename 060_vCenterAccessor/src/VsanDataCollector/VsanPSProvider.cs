/*
 * Collects vSAN datastore, health, capacity and per-host metrics from a vCenter through a
 * PowerShell manager, and turns the name/value results into record objects. A caller constructs
 * the provider with three connection properties, then calls ConnenctTovSAN to resolve the vCenter
 * host and open the session. It can optionally call UpdatevSANDiskGroups to build the
 * host-to-disk-group map, then calls GetDatastoreInfo or GetVsanDSHAInfo, and finally Dispose.
 * Every script is formatted with the host name kept in _host, and both collectors read the shared
 * disk-group map to label the disk configuration. The two collectors catch failures and report
 * them through HasError and ErrorMsg. A key missing from a result becomes null, while a null
 * result list becomes -1 in float lookups.
 */
namespace vCenterAccessor.VsanDataCollector
{
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using vCenterAccessor.Records;
    using vCenterAccessor.Records.VsanEntities;

    /// <summary>
    /// The instance is stateful (session host, disk-group map, error flags), so one instance serves
    /// one vCenter, and its collectors only gather data after ConnenctTovSAN has set IsConnected.
    /// </summary>
    public class VsanPSProvider : IVsanFetcher, IDisposable
    {
        /// <summary>
        /// Used both as the metric type passed to the GetMetrics script and as the key prefix, so
        /// result keys read as "VMConsumption.&lt;metric&gt;".
        /// </summary>
        private const string MetricTypeVMConsumption = "VMConsumption";
        private const string MetricTypePerformance = "Performance";
        /// <summary>
        /// Same dual role for the host network metrics read by SetvSanHostNetworkMetrics.
        /// </summary>
        private const string MetricTypeHostNetwork = "HostNetwork";
        /// <summary>
        /// Entity type passed to the GetEntityByName script in UpdatevSANDiskGroups.
        /// </summary>
        private const string EntityTypeVsanDiskGroup = "VsanDiskGroup";
        /// <summary>
        /// Compared exactly, and case-sensitively, against DisksGroup.DiskGroupType in
        /// IsHybridEnabled, and also returned as a disk configuration label.
        /// </summary>
        private const string DiskGroupTypeHybrid = "Hybrid";
        private const string DiskGroupTypeAllFlash = "All Flash";
        /// <summary>
        /// Holds -1. It is returned when a whole result list is null or a script reported an error,
        /// and it is set as VsanHealth when the health result is empty, so callers can tell no data
        /// at all (-1) from no value for one key (null).
        /// </summary>
        private const int NormalizedValue100 = -1;
        private const int DefaultAggregation = 0;
        private const int MinimumAggregation = 1;
        private const int MaximumAggregation = 2;
        private const int DefaultScalePointer = 5;
        private const int MinMetricsValue = -2;

        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set only by ConnenctTovSAN; both collectors return an empty record while it is false.
        /// </summary>
        public bool IsConnected { get; set; }

        /// <summary>
        /// Set on each caught failure. Nothing in this class resets it or ErrorMsg, so once raised
        /// they stay raised until a caller clears them through the setters.
        /// </summary>
        public bool HasError { get; set; }

        public bool IsPrerequisitesTestFinished { get; set; }

        public string ErrorMsg { get; set; }

        /// <summary>
        /// True only after the three-argument constructor built the PS manager without throwing;
        /// the parameterless constructor leaves it false, so such an instance can never connect.
        /// </summary>
        public bool IsValidVmwareConnection { get; private set; } = false;


        /// <summary>
        /// Maps a VMHost name, exactly as the disk-group query returns it, to that host's disk
        /// groups; it stays empty until UpdatevSANDiskGroups replaces it.
        /// </summary>
        private Dictionary<string, List<DisksGroup>> _hostDiskGroupMapping;
        /// <summary>
        /// Host part of the vCenter URL, set by ConnenctTovSAN and formatted into every script;
        /// null before a connect attempt.
        /// </summary>
        private string _host;
        private PSManager _psMngr;

        /// <summary>
        /// Builds an instance with no PS manager; calling ConnenctTovSAN on it sets HasError with
        /// the default not-initialized message.
        /// </summary>
        public VsanPSProvider()
        {
            _hostDiskGroupMapping = new Dictionary<string, List<DisksGroup>>();
        }

        public VsanPSProvider(string[] properties)
        {
            try
            {
                // The first three entries are passed in order. A null array, an array with fewer
                // than three entries, or an exception from the PSManager constructor all land in
                // the catch below.
                _psMngr = new PSManager(properties[0], properties[1], properties[2]);
                // The map is created only after the manager succeeds, so on failure it stays null;
                // the collectors never reach it then, because they return early when
                // IsValidVmwareConnection is false.
                _hostDiskGroupMapping = new Dictionary<string, List<DisksGroup>>();
                this.IsValidVmwareConnection = true;
            }
            catch (Exception vmEx)
            {
                _log.Error(
                    "VMware service fault during VsanPSProvider initialization. This may indicate a non-VMware hypervisor: "
                    + vmEx.Message, vmEx);
                this.IsValidVmwareConnection = false;
                // Set HasError so ConnenctTovSAN can report the failure accurately
                HasError = true;
                ErrorMsg = "vSAN initialization failed: " + vmEx.Message + ". Ensure this is a VMware vSphere hypervisor.";
            }
        }

        /// <summary>
        /// Connect to vSAN via Vcenter
        /// </summary>
        /// <param name="url"></param>
        public void ConnenctTovSAN(string url)
        {
            // An empty URL returns before any flag is touched, so IsConnected, HasError and
            // ErrorMsg keep their previous values.
            if (string.IsNullOrEmpty(url))
            {
                _log.Error("Vcenter url must be provided");
                return;
            }

            if (!this.IsValidVmwareConnection || _psMngr == null)
            {
                _log.Warn($"Cannot connect to vSAN at '{url}': VsanPSProvider was not properly initialized. " +
                    "This may indicate a non-VMware hypervisor.");
                // Ensure connection state and error flags accurately reflect the failure
                IsConnected = false;
                HasError = true;
                // A message recorded by the constructor is kept because it carries the original
                // exception text; the generic one is used only when none was recorded.
                if (string.IsNullOrEmpty(ErrorMsg))
                {
                    ErrorMsg = "vSAN provider not initialized. Ensure this is a VMware vSphere hypervisor.";
                }
                return;
            }

            try
            {
                // The host is stored before connecting, so Dispose and later scripts use it even
                // when the connection fails; an invalid or relative URL makes the Uri constructor
                // throw, which the catch reports.
                _host = GetHostFromURL(url);
                // ConnectToVC reports failure through its return value and error text rather than
                // by throwing.
                IsConnected = _psMngr.ConnectToVC(_host, out string errPowershell);
                if (!IsConnected)
                {
                    // Propagate the PowerShell error message so callers see the real reason
                    ErrorMsg = errPowershell;
                    HasError = true;
                }
            }
            catch (Exception ex)
            {
                _log.Error(
                    "Unexpected error while connecting to vSAN at '" + url + "': " + ex.Message,
                    ex);
                IsConnected = false;
                HasError = true;
                ErrorMsg = "Cannot connect to vSAN: " + ex.Message;
            }
        }

        /// <summary>
        /// Get host from URL string
        /// </summary>
        /// <param name="urlFull"></param>
        /// <returns></returns>
        private string GetHostFromURL(string urlFull)
        {
            // Empty input yields an empty host instead of an exception from the Uri constructor.
            if (string.IsNullOrEmpty(urlFull)) return string.Empty;

            Uri uri = new Uri(urlFull);

            // Uri.Host drops the scheme, port, path and query, leaving only the host name that is
            // formatted into the scripts.
            return uri.Host;
        }


        /// <summary>
        /// Disconnects using the stored _host, which is null if ConnenctTovSAN never set it, and
        /// then disposes the manager; nothing happens when construction failed, since _psMngr is
        /// then null.
        /// </summary>
        public void Dispose()
        {
            if (_psMngr != null)
            {
                _psMngr.DisconnectFromVC(_host);
                _psMngr.Dispose();
            }
        }


        /// <summary>
        /// Get vSAN datastore information
        /// </summary>
        /// <param name="clusterName">Cluster Name</param>
        /// <param name="hostName">Host Name</param>
        public VsanDatastoreInfo GetDatastoreInfo(string clusterName, string hostName)
        {
            // This record is returned on every path, so callers get an empty record rather than
            // null when inputs are missing or the provider is not connected.
            VsanDatastoreInfo vsanInfo = new VsanDatastoreInfo();

            if (string.IsNullOrEmpty(clusterName) || string.IsNullOrEmpty(hostName))
            {
                return vsanInfo;
            }

            if (!this.IsValidVmwareConnection || !IsConnected || _psMngr == null)
            {
                _log.Debug($"Skipping vSAN datastore info collection for cluster '{clusterName}': " +
                    "Provider not properly initialized or not connected.");
                return vsanInfo;
            }

            try
            {
                // The metrics query below asks for the sample at now minus two minutes, rounded
                // down to a five-minute boundary: at 10:13 that is 10:11, giving 10:10, and at
                // 10:17 it is 10:15, giving 10:15.
                _log.Info("Getting vSAN datastore info for cluster: " + clusterName);
                //Get vSAN metrics
                Dictionary<string, string> resultList = _psMngr.GetNameValueCollectionByScript(
                    string.Format(VsanSchema.PSScripts.GetMetrics, _host, clusterName, MetricTypeVMConsumption,
                    RoundDown(DateTime.Now.Add(TimeSpan.FromMinutes(-2)), TimeSpan.FromMinutes(5))));
                // Keys are looked up as "VMConsumption.<schema name>"; a key missing from the
                // result leaves that property null.
                SetvSanMetrics(resultList, vsanInfo);

                //Get Data Efficiency values
                resultList = _psMngr.GetMetaDataByCommand(
                    string.Format(VsanSchema.PSScripts.dataEfficiencyScript, _host, clusterName),
                    false,
                    VsanSchema.DatastoreSchema.CompressionEnabled,
                    VsanSchema.DatastoreSchema.DedupEnabled);
                // Each step replaces resultList, so each Set method sees only its own query's
                // values; an exception in any step skips the remaining steps but keeps the
                // properties already set.
                SetvSanDataEfficiency(vsanInfo, resultList);

                //Get space overview values
                resultList = _psMngr.GetMetaDataByCommand(
                    string.Format(VsanSchema.PSScripts.spaceOverviewScript, _host, clusterName),
                    false,
                    VsanSchema.DatastoreSchema.vSANTotalUsedCapacity,
                    VsanSchema.DatastoreSchema.vSANTotalUsedPhysicallyWritten,
                    VsanSchema.DatastoreSchema.vSANTotalUsedVMOverreserved,
                    VsanSchema.DatastoreSchema.vSANTotalSystemOverhead);
                // Space values are parsed as floats with no unit conversion.
                SetSpaceOverview(vsanInfo, resultList);

                //Get cluster health checks
                resultList = _psMngr.GetMetaDataByCommand(
                    string.Format(VsanSchema.PSScripts.ClusterHealthSystemScript, _host, clusterName),
                    true,
                    VsanSchema.DatastoreSchema.ClusterHealth,
                    VsanSchema.DatastoreSchema.NetworkHealth,
                    VsanSchema.DatastoreSchema.PhysicalDisksHealth,
                    VsanSchema.DatastoreSchema.DataHealth,
                    VsanSchema.DatastoreSchema.LimitsHealth,
                    VsanSchema.DatastoreSchema.HCLHealth,
                    VsanSchema.DatastoreSchema.PerformanceServiceHealth,
                    VsanSchema.DatastoreSchema.BuildHealth,
                    VsanSchema.DatastoreSchema.CloudHealth
                    );
                // The nine names requested here are exactly the keys SetvSanHealh reads; this call
                // passes true as the second argument where the two calls above pass false.
                SetvSanHealh(vsanInfo, resultList);

                //Get free capacity
                vsanInfo.vSANFreeCapacity = GetFreeCapacity(clusterName);

                _log.Info("vSAN datastore info for cluster: " + clusterName + " updated");
                // The disk configuration is labeled by host, not by cluster, and is empty unless
                // UpdatevSANDiskGroups has already mapped this host name.
                vsanInfo.DiskConfiguration = GetDiskConfigurationType(IsHybridEnabled(hostName));
            }
            catch (Exception ex)
            {
                _log.Error($"Error getting vSAN datastore info for cluster '{clusterName}': " + ex.Message, ex);
                // The partly filled record is still returned below; HasError and ErrorMsg are the
                // only signal of the failure.
                HasError = true;
                ErrorMsg = "vSAN data collection failed: " + ex.Message;
            }

            return vsanInfo;
        }

        /// <summary>
        /// Return null if there is no disk group mapping for the host,
        /// otherwise whether any of its disk groups is hybrid
        /// </summary>
        /// <param name="hostName"></param>
        /// <returns></returns>
        private bool? IsHybridEnabled(string hostName)
        {
            // An empty map means disk groups were never loaded or none were found; null then maps
            // to an empty configuration label.
            if (_hostDiskGroupMapping.Count == 0) return null;

            // The lookup uses the dictionary's default case-sensitive comparer, so the name must
            // match the VMHost value from the disk-group query exactly.
            if (!_hostDiskGroupMapping.TryGetValue(hostName, out var disksGroups)) return null;

            // One hybrid group is enough to mark the host hybrid; a host whose groups all have
            // other types yields false, which is labeled All Flash.
            return disksGroups.Any(c => c.DiskGroupType.Equals(DiskGroupTypeHybrid));
        }

        /// <summary>
        /// Set vSAN metric info
        /// </summary>
        /// <param name="resultList"></param>
        /// <param name="vsanInfo"></param>
        private void SetvSanMetrics(Dictionary<string, string> resultList, VsanDatastoreInfo vsanInfo)
        {
            // All eight properties are read from the same flat dictionary; a value that
            // float.Parse cannot read throws, which aborts the rest of the calling collector.
            vsanInfo.ReadIOPS = GetFloatValueFromCollection(resultList, $"{MetricTypeVMConsumption}."
                + VsanSchema.DatastoreSchema.ReadIops);
            vsanInfo.WriteIOPS = GetFloatValueFromCollection(resultList, $"{MetricTypeVMConsumption}."
                + VsanSchema.DatastoreSchema.WriteIops);
            vsanInfo.WriteRate = GetFloatValueFromCollection(resultList, $"{MetricTypeVMConsumption}."
                + VsanSchema.DatastoreSchema.WriteThroughput);
            vsanInfo.ReadRate = GetFloatValueFromCollection(resultList, $"{MetricTypeVMConsumption}."
                + VsanSchema.DatastoreSchema.ReadThroughput);
            vsanInfo.ReadLatency = GetFloatValueFromCollection(resultList, $"{MetricTypeVMConsumption}."
                + VsanSchema.DatastoreSchema.AverageReadLatency);
            vsanInfo.WriteLatency = GetFloatValueFromCollection(resultList, $"{MetricTypeVMConsumption}."
                + VsanSchema.DatastoreSchema.AverageWriteLatency);
            vsanInfo.vSANCongestion = GetFloatValueFromCollection(resultList, $"{MetricTypeVMConsumption}."
                + VsanSchema.DatastoreSchema.Congestion);
            vsanInfo.vSANOutstandingIO = GetFloatValueFromCollection(resultList, $"{MetricTypeVMConsumption}."
                + VsanSchema.DatastoreSchema.OutstandingIO);
        }

        /// <summary>
        /// Get float value from collection, return 
        /// null if the key is empty, missing or its value is empty
        /// -1 if the result list is null
        /// result float value
        /// </summary>
        /// <param name="resultList"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private float? GetFloatValueFromCollection(Dictionary<string, string> resultList, string key)
        {
            if (string.IsNullOrEmpty(key))
                return null;
            // A null list yields -1 for every key, unlike a missing key or blank value, which
            // yields null.
            if (resultList == null)
                return NormalizedValue100;
            string item = null;
            if (resultList.TryGetValue(key, out item))
            {
                // float.Parse uses the current culture to read the decimal separator; non-numeric
                // text throws FormatException to the caller.
                if (!string.IsNullOrEmpty(item))
                    return float.Parse(item);
                else return null;
            }
            else
                return null;
        }

        /// <summary>
        /// Set vSAN health
        /// </summary>
        /// <param name="vsanInfo"></param>
        /// <param name="resultList"></param>
        private void SetvSanHealh(VsanDatastoreInfo vsanInfo, Dictionary<string, string> resultList)
        {
            var health = string.Empty;
            var numberHealth = 0;

            // An empty or all-blank health result sets only VsanHealth to -1 and leaves every
            // individual health string unset.
            if (IsResultListEmpty(resultList))
            {
                vsanInfo.VsanHealth = NormalizedValue100;
                return;
            }

            // TryGetValue sets health to null when the key is absent, so a missing check becomes
            // an empty string with no penalty rather than repeating the previous check's value.
            if (resultList != null)
                resultList.TryGetValue(VsanSchema.DatastoreSchema.ClusterHealth, out health);
            // Each check's penalty is subtracted from numberHealth, which starts at 0.
            vsanInfo.vSANClusterHealth = GetConvertedHealth(health, out int value);
            numberHealth -= value;

            if (resultList != null)
                resultList.TryGetValue(VsanSchema.DatastoreSchema.NetworkHealth, out health);
            vsanInfo.vSANNetworkHealth = GetConvertedHealth(health, out value);
            numberHealth -= value;

            if (resultList != null)
                resultList.TryGetValue(VsanSchema.DatastoreSchema.PhysicalDisksHealth, out health);
            vsanInfo.vSANPhysicalDiskHealth = GetConvertedHealth(health, out value);
            numberHealth -= value;

            if (resultList != null)
                resultList.TryGetValue(VsanSchema.DatastoreSchema.DataHealth, out health);
            vsanInfo.vSANDataHealth = GetConvertedHealth(health, out value);
            numberHealth -= value;

            if (resultList != null)
                resultList.TryGetValue(VsanSchema.DatastoreSchema.LimitsHealth, out health);
            vsanInfo.vSANLimitsHealth = GetConvertedHealth(health, out value);
            numberHealth -= value;

            resultList?.TryGetValue(VsanSchema.DatastoreSchema.HCLHealth, out health);
            vsanInfo.vSANHardwareCompatibilityHealth = GetConvertedHealth(health, out value);
            numberHealth -= value;

            if (resultList != null)
                resultList.TryGetValue(VsanSchema.DatastoreSchema.PerformanceServiceHealth, out health);
            vsanInfo.vSANPerformanceServiceHealth = GetConvertedHealth(health, out value);
            numberHealth -= value;

            resultList?.TryGetValue(VsanSchema.DatastoreSchema.BuildHealth, out health);
            vsanInfo.vSANBuildRecommendation = GetConvertedHealth(health, out value);
            numberHealth -= value;

            resultList?.TryGetValue(VsanSchema.DatastoreSchema.CloudHealth, out health);
            vsanInfo.vSANOnlineHealth = GetConvertedHealth(health, out value);
            numberHealth -= value;

            // The score is 100 minus 6 per Yellow and 12 per Red among the nine checks: one Yellow
            // and one Red give 100 - 18 = 82, and nine Reds give 100 - 108 = -8, so the score is
            // not clamped at zero.
            vsanInfo.VsanHealth = 100 + numberHealth;
        }

        private bool IsResultListEmpty(Dictionary<string, string> resultList)
        {
            // Returns true for a null list, an empty list, or a list whose values are all null or
            // empty; a single non-blank value makes it false.
            if (resultList != null
                && resultList.Count != 0
                && resultList.Values != null)
                return resultList.Values.All(string.IsNullOrEmpty);

            return true;
        }

        /// <summary>
        /// Convert powershell health ('Green', 'Yellow') to vSAN portry format ('Passed', 'Warning ')
        /// </summary>
        /// <param name="health"></param>
        /// <returns></returns>
        private string GetConvertedHealth(string health, out int value)
        {
            string result = string.Empty;
            value = 0;
            // Null or empty input yields an empty string and a penalty of 0.
            if (string.IsNullOrEmpty(health)) return result;

            // Matching is case-insensitive; Green and Skipped cost nothing, and any other text
            // gives an empty string with no penalty.
            switch (health.ToLower())
            {
                case "green":
                    result = "Passed";
                    break;
                case "yellow":
                    result = "Warning";
                    // Penalty for a warning, subtracted by SetvSanHealh.
                    value = 6;
                    break;
                case "red":
                    result = "Failed";
                    // Penalty for a failure, twice that of a warning.
                    value = 12;
                    break;
                case "skipped":
                    result = "Skipped";
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Set vSAN space overview info
        /// </summary>
        /// <param name="vsanInfo"></param>
        /// <param name="resultList"></param>
        private void SetSpaceOverview(VsanDatastoreInfo vsanInfo, Dictionary<string, string> resultList)
        {
            string value = string.Empty;

            // A missing key makes value null, which becomes a null capacity.
            if (resultList != null)
                resultList.TryGetValue(VsanSchema.DatastoreSchema.vSANTotalUsedCapacity, out value);
            vsanInfo.vSANTotalUsedCapacity = GetFullLoadingInGB(value);

            if (resultList != null)
                resultList.TryGetValue(VsanSchema.DatastoreSchema.vSANTotalUsedPhysicallyWritten, out value);
            vsanInfo.vSANTotalUsedPhysicallyWritten = GetFullLoadingInGB(value);

            resultList?.TryGetValue(VsanSchema.DatastoreSchema.vSANTotalUsedVMOverreserved, out value);
            vsanInfo.vSANTotalUsedVMOverreserved = GetFullLoadingInGB(value);

            if (resultList != null)
                resultList.TryGetValue(VsanSchema.DatastoreSchema.vSANTotalSystemOverhead, out value);
            vsanInfo.vSANTotalSystemOverhead = GetFullLoadingInGB(value);
        }

        /// <summary>
        /// Set value in GB. Empty value returns null, otherwise result.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private float? GetFullLoadingInGB(string value)
        {
            // Non-empty text is parsed as-is with float.Parse; the method converts no units, so
            // the figure keeps whatever unit the space overview script returns.
            if (string.IsNullOrEmpty(value))
                return null;
            return value.Equals(string.Empty) ? (float?)null : float.Parse(value);
        }

        /// <summary>
        /// Set data efficiency
        /// </summary>
        /// <param name="vsanInfo"></param>
        /// <param name="resultList"></param>
        private void SetvSanDataEfficiency(VsanDatastoreInfo vsanInfo, Dictionary<string, string> resultList)
        {
            string value = string.Empty;
            // A missing dedup or compression key leaves value null, which reads as Disabled.
            resultList?.TryGetValue(VsanSchema.DatastoreSchema.DedupEnabled, out value);
            vsanInfo.CapacityDeduplication = GetEnabled(value);

            if (resultList != null)
                resultList.TryGetValue(VsanSchema.DatastoreSchema.CompressionEnabled, out value);
            vsanInfo.Compression = GetEnabled(value);
        }

        /// <summary>
        /// Rebuilds the whole host-to-disk-group map from one query. It needs _host from
        /// ConnenctTovSAN and a constructed PS manager, should run before the collectors for their
        /// disk configuration to be filled, and lets any exception from the query or parsing reach
        /// the caller.
        /// </summary>
        public void UpdatevSANDiskGroups()
        {
            string getDisksGroups = string.Format(VsanSchema.PSScripts.GetEntityByName, EntityTypeVsanDiskGroup, _host);
            // The map is replaced, not merged, so hosts missing from the new query drop out.
            _hostDiskGroupMapping = CreateDiskGroupsMapping(getDisksGroups);
        }

        /// <summary>
        /// Get Free Capacity
        /// Using powershell script
        /// </summary>
        /// <param name="ClusterName"></param>
        /// <returns></returns>
        private float? GetFreeCapacity(string ClusterName)
        {
            if (string.IsNullOrEmpty(ClusterName))
            {
                return null;
            }

            // This overload returns the single vSANFreeCapacity value and reports failure through
            // errorOcur.
            var result = _psMngr.GetMetaDataByCommand(
                string.Format(VsanSchema.PSScripts.FreeCapacityScript, _host, ClusterName), VsanSchema.DatastoreSchema.vSANFreeCapacity, out bool errorOcur);
            // A script error yields -1, distinct from the null returned for an empty result.
            if (errorOcur)
                return NormalizedValue100;
            if (string.IsNullOrEmpty(result))
            {
                _log.Warn("Free Capacity is empty for cluster name: " + ClusterName);
                return null;
            }
            else
            {
                // Parsed with the current culture; non-numeric text throws into GetDatastoreInfo's
                // catch.
                return float.Parse(result);
            }
        }

        /// <summary>
        /// Get vSAN DSHA information
        /// </summary>
        /// <param name="hostName">Host Name</param>
        /// <param name="cluster">Cluster Name</param>
        /// <returns></returns>
        public VsanDSHAInfo GetVsanDSHAInfo(string hostName, string cluster)
        {
            // Returned on every path, so callers never receive null.
            VsanDSHAInfo vsanInfo = new VsanDSHAInfo();
            if (string.IsNullOrEmpty(hostName) || string.IsNullOrEmpty(cluster))
            {
                return vsanInfo;
            }

            if (!this.IsValidVmwareConnection || !IsConnected || _psMngr == null)
            {
                _log.Debug($"Skipping vSAN DSHA info collection for host '{hostName}' cluster '{cluster}': " +
                    "Provider not properly initialized or not connected.");
                return vsanInfo;
            }

            try
            {
                _log.Info("Getting DSHA info for cluster " + cluster + " host name: " + hostName);
                // HostName is set before any query, so even a failed collection returns a record
                // naming the host.
                vsanInfo.HostName = hostName;
                //Get vSAN metrics
                Dictionary<string, string> resultList = _psMngr.GetNameValueCollectionByScript(
                    string.Format(VsanSchema.PSScripts.GetMetrics, _host, hostName, MetricTypeVMConsumption,
                    RoundDown(DateTime.Now.Add(TimeSpan.FromMinutes(-2)), TimeSpan.FromMinutes(5))));
                // Overload resolution picks the VsanDSHAInfo version, which reads DSHASchema keys;
                // unlike GetDatastoreInfo, this metrics query is formatted with the host name
                // rather than the cluster.
                SetvSanMetrics(resultList, vsanInfo);
                // Host network metrics use the HostNetwork type, so their keys carry the
                // HostNetwork prefix.
                resultList = _psMngr.GetNameValueCollectionByScript(
                   string.Format(VsanSchema.PSScripts.GetMetrics, _host, hostName, MetricTypeHostNetwork,
                   RoundDown(DateTime.Now.Add(TimeSpan.FromMinutes(-2)), TimeSpan.FromMinutes(5))));
                SetvSanHostNetworkMetrics(resultList, vsanInfo);
                // The disk-group query is the only one here that takes both the cluster and the
                // host name.
                var resultDisksGroupList = _psMngr.GetNameValueCollectionByScriptForMultipleResult(
               string.Format(VsanSchema.PSScripts.GetDiskGroupsMetrics, _host, cluster, hostName,
               RoundDown(DateTime.Now.Add(TimeSpan.FromMinutes(-2)), TimeSpan.FromMinutes(5))));
                // Disk-group metrics come back as several values per key, kept as integers, and are
                // aggregated. The string-based results above are read one value per key.
                SetvSanMetrics(resultDisksGroupList, vsanInfo);
                // Labeled from the same shared map that GetDatastoreInfo uses.
                vsanInfo.vSANDiskConfiguration = GetDiskConfigurationType(IsHybridEnabled(hostName));

                _log.Info("DSHA info for cluster " + cluster + " host name: " + hostName + " updated");
            }
            catch (Exception ex)
            {
                _log.Error($"Error getting vSAN DSHA info for host '{hostName}' cluster '{cluster}': " + ex.Message, ex);
                HasError = true;
                ErrorMsg = "vSAN DSHA data collection failed: " + ex.Message;
            }
            return vsanInfo;
        }

        /// <summary>
        /// Set vSAN DSHA disk group metric info
        /// </summary>
        /// <param name="resultList"></param>
        /// <param name="vsanInfo"></param>
        private void SetvSanMetrics(Dictionary<string, IEnumerable<int>> resultList, VsanDSHAInfo vsanInfo)
        {
            // Latencies take the maximum of the values under each key, while the hit rate and free
            // percentage below take the minimum; the literal prefix equals the value of
            // MetricTypePerformance.
            vsanInfo.LatencyRcRead = GetFloatValueFromCollection(resultList, $"Performance."
                + VsanSchema.DSHASchema.ReadCacheReadLatency, ValueType.Max);
            vsanInfo.LatencyRcWrite = GetFloatValueFromCollection(resultList, $"Performance."
                + VsanSchema.DSHASchema.ReadCacheWriteLatency, ValueType.Max);
            vsanInfo.LatencyWbWrite = GetFloatValueFromCollection(resultList, $"Performance."
                + VsanSchema.DSHASchema.WriteBufferWriteLatency, ValueType.Max);
            vsanInfo.LatencyWbRead = GetFloatValueFromCollection(resultList, $"Performance."
                + VsanSchema.DSHASchema.WriteBufferReadLatency, ValueType.Max);
            vsanInfo.vSANDiskGroupMinimumReadCacheHitRate = GetFloatValueFromCollection(resultList,
                $"Performance." + VsanSchema.DSHASchema.ReadCacheHitRate, ValueType.Min);
            vsanInfo.vSANDiskGroupWriteBufferMinimumFreePercentage = GetFloatValueFromCollection(resultList,
                $"Performance." + VsanSchema.DSHASchema.WriteBufferFreePercentage, ValueType.Min);
        }

        /// <summary>
        /// Get aggregated float value from collection, return 
        /// null if the key is empty, missing or has no values
        /// -1 if the result list is null
        /// maximum or minimum of the values otherwise
        /// </summary>
        /// <param name="resultList"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private float? GetFloatValueFromCollection(Dictionary<string, IEnumerable<int>> resultList, string key, ValueType aggregation)
        {
            if (string.IsNullOrEmpty(key))
                return null;
            if (resultList == null)
                return NormalizedValue100;
            IEnumerable<int> item = null;
            if (resultList.TryGetValue(key, out item))
            {
                // An empty sequence returns null rather than letting Max or Min throw
                // InvalidOperationException.
                if (item.Count() > 0)
                {
                    switch (aggregation)
                    {
                        case ValueType.Max:
                            // The integers are converted to float; for example, values 3, 9 and 5
                            // give 9 for Max and 3 for Min.
                            return (float)item.Max();
                        case ValueType.Min:
                            return (float)item.Min();
                        // Any other aggregation value yields null.
                        default: return null;
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Set vSAN DSHA metric info
        /// </summary>
        /// <param name="resultList"></param>
        private void SetvSanMetrics(Dictionary<string, string> resultList, VsanDSHAInfo vsanInfo)
        {
            vsanInfo.ReadIOPS = GetFloatValueFromCollection(resultList, $"{MetricTypeVMConsumption}."
                + VsanSchema.DSHASchema.ReadIops);
            vsanInfo.WriteIOPS = GetFloatValueFromCollection(resultList, $"{MetricTypeVMConsumption}."
                + VsanSchema.DSHASchema.WriteIops);
            vsanInfo.WriteRate = GetFloatValueFromCollection(resultList, $"{MetricTypeVMConsumption}."
                + VsanSchema.DSHASchema.WriteThroughput);
            vsanInfo.ReadRate = GetFloatValueFromCollection(resultList, $"{MetricTypeVMConsumption}."
                + VsanSchema.DSHASchema.ReadThroughput);
            vsanInfo.ReadLatency = GetFloatValueFromCollection(resultList, $"{MetricTypeVMConsumption}."
                + VsanSchema.DSHASchema.AverageReadLatency);
            vsanInfo.WriteLatency = GetFloatValueFromCollection(resultList, $"{MetricTypeVMConsumption}."
                + VsanSchema.DSHASchema.AverageWriteLatency);
            vsanInfo.vSANCongestion = GetFloatValueFromCollection(resultList, $"{MetricTypeVMConsumption}."
                + VsanSchema.DSHASchema.Congestion);
            vsanInfo.vSANOutstandingIO = GetFloatValueFromCollection(resultList, $"{MetricTypeVMConsumption}."
                + VsanSchema.DSHASchema.OutstandingIO);

            // The datastore overload does not read these two client-cache keys.
            vsanInfo.vSANLocalClientCacheHitIOPS = GetFloatValueFromCollection(resultList, $"{MetricTypeVMConsumption}."
                + VsanSchema.DSHASchema.ClientCacheHits);
            vsanInfo.vSANLocalClientCacheHitRate = GetFloatValueFromCollection(resultList, $"{MetricTypeVMConsumption}."
                + VsanSchema.DSHASchema.ClientCacheHitRate);
        }

        /// <summary>
        /// Set vSAN DSHA host network metric info
        /// </summary>
        /// <param name="resultList"></param>
        /// <param name="vsanInfo"></param>
        private void SetvSanHostNetworkMetrics(Dictionary<string, string> resultList, VsanDSHAInfo vsanInfo)
        {
            // Keys use the HostNetwork prefix with DSHASchema names; missing keys leave the
            // properties null.
            vsanInfo.vSANHostNetworkInboundIOThroughput = GetFloatValueFromCollection(resultList, $"{MetricTypeHostNetwork}."
                + VsanSchema.DSHASchema.NetworkInboundThroughput);
            vsanInfo.vSANHostNetworkInboundPacketLossRate = GetFloatValueFromCollection(resultList, $"{MetricTypeHostNetwork}."
                + VsanSchema.DSHASchema.NetworkInboundPacketsLossRate);
            vsanInfo.vSANHostNetworkInboundPacketsPerSecond = GetFloatValueFromCollection(resultList, $"{MetricTypeHostNetwork}."
                + VsanSchema.DSHASchema.NetworkInboundPacketsPerSecond);
            vsanInfo.vSANHostNetworkOutboundIOThroughput = GetFloatValueFromCollection(resultList, $"{MetricTypeHostNetwork}."
                + VsanSchema.DSHASchema.NetworkOutboundThroughput);
            vsanInfo.vSANHostNetworkOutboundPacketLossRate = GetFloatValueFromCollection(resultList, $"{MetricTypeHostNetwork}."
                + VsanSchema.DSHASchema.NetworkOutboundPacketsLossRate);
            vsanInfo.vSANHostNetworkOutboundPacketsPerSecond = GetFloatValueFromCollection(resultList, $"{MetricTypeHostNetwork}."
                + VsanSchema.DSHASchema.NetworkOutboundPacketsPerSecond);
        }

        private string GetEnabled(string value)
        {
            // Only null, empty, or "false" in any letter case count as disabled; any other text,
            // including "0", yields Enabled.
            if (string.IsNullOrEmpty(value)
                || value.ToLower().Equals("false"))
                return "Disabled";
            return "Enabled";
        }

        private Dictionary<string, List<DisksGroup>> CreateDiskGroupsMapping(string cmdGetDisksGroups)
        {
            var disksConfiguration = new Dictionary<string, List<DisksGroup>>();
            DisksGroup disksGroup = null;

            List<DisksGroup> disksGroupList = null;
            // Each returned string is read as the Name, VMHost and DiskGroupType columns joined by
            // commas, in that order.
            foreach (var diskGroupString in _psMngr.GetEntity(
                cmdGetDisksGroups,
                VsanSchema.DisksGropus.Name,
                VsanSchema.DisksGropus.VMHost,
                VsanSchema.DisksGropus.DiskGroupType))
            {
                // RemoveEmptyEntries drops blank fields, so an empty column shifts the later ones
                // left; fewer than three parts makes the indexing below throw
                // IndexOutOfRangeException.
                string[] disksInfo = diskGroupString.Split(new char[] { ',' },
                    StringSplitOptions.RemoveEmptyEntries);
                disksGroup = new DisksGroup(disksInfo[0], disksInfo[1], disksInfo[2]);
                // Groups are keyed by VMHost, the second field: rows "dg1,h1,Hybrid" and
                // "dg2,h1,All Flash" give h1 a list of two groups.
                if (disksConfiguration.TryGetValue(disksInfo[1], out disksGroupList))
                {
                    disksGroupList.Add(disksGroup);
                }
                else
                {
                    disksGroupList = new List<DisksGroup>() { disksGroup };
                    disksConfiguration.Add(disksInfo[1], disksGroupList);
                }
            }
            return disksConfiguration;
        }

        private string GetDiskConfigurationType(bool? isHibridEnabled)
        {
            // Null means the host has no entry in the map, so the label is left empty.
            if (isHibridEnabled is null)
            {
                return string.Empty;
            }

            // True maps to Hybrid and false to All Flash.
            return isHibridEnabled.HasValue && isHibridEnabled.Value ? DiskGroupTypeHybrid : DiskGroupTypeAllFlash;
        }

        /// <summary>
        /// Round down to the five minutes
        /// </summary>
        /// <returns></returns>
        private DateTime RoundDown()
        {
            // Computes the same sample time that the collectors build inline.
            return RoundDown(DateTime.Now.Add(TimeSpan.FromMinutes(-2)), TimeSpan.FromMinutes(5));
        }

        /// <summary>
        /// Round down time
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="d"></param>
        /// <returns></returns>
        public DateTime RoundDown(DateTime dt, TimeSpan d)
        {
            // Subtracting the tick remainder modulo the interval snaps the time to the previous
            // boundary: 10:14:30 with a five-minute span loses 4:30 and becomes 10:10:00, a value
            // already on a boundary is unchanged, and a zero span throws DivideByZeroException.
            long delta = dt.Ticks % d.Ticks;
            // The original DateTimeKind is kept, so a local time stays local.
            return new DateTime(dt.Ticks - delta, dt.Kind);
        }

        /// <summary>
        /// Check storage view privilege
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool checkStorageViewPrivilege(vmClusterRecord value)
        {
            // Passes the stored vCenter host and the cluster name, or null when the record is
            // null; this needs the PS manager built by the three-argument constructor.
            return _psMngr.checkStorageView(_host, value?.Name);
        }
    }
}
