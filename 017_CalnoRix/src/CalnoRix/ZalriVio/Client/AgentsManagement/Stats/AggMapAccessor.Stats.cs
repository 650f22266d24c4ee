/*
 * Sets, for each named stat counter, how values from several sources are combined, by filling the
 * `aggMap.ReduceByKeyMethods` table with an `AggMethod` per counter key. Two Azure cost fields
 * whose stored value is a semicolon-joined series of JSON arrays are rebuilt into one JSON array
 * string, in segment order. Field-policy checks and the counter list are passed straight to
 * `aggMap`, so `aggMap` is the state every member here relies on. A block of one-line getters at
 * the end each read one fixed counter name through `GetPerfData`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Client.Base.Extensions;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Azure;
using CalnoRix.ZalriVio.Azure.Extensions;
using CalnoRix.ZalriVio.Schema;
using static CalnoRix.ZalriVio.Utils;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public partial class AggMapAccessor
    {
        /// <summary>
        /// Writes each entry through the indexer, one fixed counter name per line. Keys are matched
        /// as exact strings, so names that differ only by prefix or case, such as
        /// "xdAverageLogonDuration" and "AvdAverageLogonDuration", are separate entries. A counter
        /// not listed here gets no entry from this method, and adding a counter means adding a line
        /// with the method that fits its kind.
        /// </summary>
        private void InitializeReduceByKeyMethods()
        {
            // Usage, latency, IOPS and throughput counters in this first run are registered with
            // `Avg`, so readings from several sources are combined by `Avg` instead of being added
            // up.
            aggMap.ReduceByKeyMethods["AverageGPUFrameBufferUsage"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["ComputerDiskTransfersSec"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["AverageGPUUsage"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["LogonDurationAvg"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["AvdAverageLogonDuration"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["UserInputDelayAvg"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["xdAverageLogonDuration"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["AvgSessionPerComputer"] = AggMethod.Avg;
            // The session-per-computer trio keeps its own kind: the Min counter uses `Min`, the
            // Max counter uses `Max` and the Avg counter above uses `Avg`.
            aggMap.ReduceByKeyMethods["MinSessionPerComputer"] = AggMethod.Min;
            aggMap.ReduceByKeyMethods["MaxSessionPerComputer"] = AggMethod.Max;
            // Both days-to-next counters use `Min`, so the combined value is the smallest one
            // reported.
            aggMap.ReduceByKeyMethods["AwsFolderDaysToNextRiDate"] = AggMethod.Min;
            aggMap.ReduceByKeyMethods["AwsFolderDaysToNextRi"] = AggMethod.Min;
            aggMap.ReduceByKeyMethods["AppLoadTime"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["NetScalerPercentageofLBsUp"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["NetScalerPercentageofGWsUp"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["XDAvgSessions"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["AverageComputerMemoryUtilization"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["ComputerDiskIOAvgLatency"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["SessionsAvgProtocolLatency"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["SessionsAvgProtocolBandwidth"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["HostNICaverageusage"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["HostAverageDiskIOPS"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["ReadWriteAverageDiskLatency"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["DatastoreReadLatency"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["DatastoreWriteLatency"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["VMVirtualDiskReadIOPS"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["VMVirtualDiskWriteIOPS"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["VMVirtualDiskReadsKBps"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["VMVirtualDiskWritesKBps"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["VMHostCPUUsage"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["VMCPUReady"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["VMVirtualDiskReadLatency"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["VMVirtualDiskWritLatency"] = AggMethod.Avg;
            // Free capacity, health and hit-rate style counters use `Min`, while congestion and
            // packet-loss counters below use `Max`.
            aggMap.ReduceByKeyMethods["vSANFreeCapacity"] = AggMethod.Min;
            aggMap.ReduceByKeyMethods["vSANHealth"] = AggMethod.Min;
            aggMap.ReduceByKeyMethods["vSANCongestions"] = AggMethod.Max;
            aggMap.ReduceByKeyMethods["vSANInboundPacketLossRate"] = AggMethod.Max;
            aggMap.ReduceByKeyMethods["vSANOutboundPacketLossRate"] = AggMethod.Max;
            aggMap.ReduceByKeyMethods["vSANCacheHitRate"] = AggMethod.Min;
            aggMap.ReduceByKeyMethods["WriteBufferMinFreePercentage"] = AggMethod.Min;
            aggMap.ReduceByKeyMethods["ReadCacheHitRate"] = AggMethod.Min;
            aggMap.ReduceByKeyMethods["HzMaxConnectionCount"] = AggMethod.Max;
            // `ExcludeFields` and the two Azure cost-list keys below use `Append` rather than a
            // numeric method. The cost keys are read back by the `BuildAz*Json` methods as
            // semicolon-separated JSON arrays.
            aggMap.ReduceByKeyMethods["ExcludeFields"] = AggMethod.Append;
            // `DistinctCount` is used here and for `ConnectionError` and `Sites`.
            aggMap.ReduceByKeyMethods["AzureCurrenciesInUse"] = AggMethod.DistinctCount;
            aggMap.ReduceByKeyMethods["AZRegionsCostMonthToDate"] = AggMethod.Append;
            aggMap.ReduceByKeyMethods["AzAnnualCost"] = AggMethod.Append;

            aggMap.ReduceByKeyMethods["ConnectionError"] = AggMethod.DistinctCount;
            // `IsConnected` is registered with `Min`.
            aggMap.ReduceByKeyMethods["IsConnected"] = AggMethod.Min;
            aggMap.ReduceByKeyMethods["CUHorizonLongestModelQuery"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["CUHorizonLastCollectionDuration"] = AggMethod.Avg;            
            aggMap.ReduceByKeyMethods["MonitorsAverageHealth"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["UsedCapacity"] = AggMethod.Avg;

            // Azure
            aggMap.ReduceByKeyMethods["AzBudgetDaysToExpiration"] = AggMethod.MinIgnoringNA;
            // The budget counters use `MinIgnoringNA` instead of plain `Min`.
            aggMap.ReduceByKeyMethods["AzBudgetCount"] = AggMethod.MinIgnoringNA;
            // In the FsLogix group, counts, sizes and event totals are summed, while the
            // mount-time counters are averaged.
            aggMap.ReduceByKeyMethods["FsLogixContainerCount"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["FsLogixTotalContainerSize"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["FsLogixTotalOverProvisionedSize"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["FsLogixAverageMountTime"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["FsLogixTotalDiskCompactionEvents"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["FsLogixProfileContainerCount"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["FsLogixProfileContainersAverageMountTime"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["FsLogixTotalProfileContainerSize"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["FsLogixOfficeContainerCount"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["FsLogixOfficeContainersAverageMountTime"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["FsLogixTotalOfficeContainerSize"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["FsLogixProfileLogSize"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["FsLogixOfficeLogSize"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["LogicalDisksCount"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["LogicalDisksCapacity"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["LogicalDisksFreeSpace"] = AggMethod.Sum;

            // CVAD
            aggMap.ReduceByKeyMethods["CitrixLicenseServersCount"] = AggMethod.Sum;
            // Failure, launch-attempt, registration and impacted-VDA counters, for both the 5min
            // and 15min windows, are summed.
            aggMap.ReduceByKeyMethods["xdFailedMachines"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["CVADSuccessfulLaunchAttempts5min"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["CVADSuccessfulLaunchAttempts15min"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["CVADFailedLaunchAttempts5min"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["CVADFailedLaunchAttempts15min"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["CVADLaunchAttempts5min"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["CVADLaunchAttempts15min"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["CVADActiveRegistrationIncidentsCount"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["CVADRegistrationFailures15min"] = AggMethod.Sum;
            aggMap.ReduceByKeyMethods["CVADImpactedVdaCount15min"] = AggMethod.Sum;

            aggMap.ReduceByKeyMethods["CitrixProvisioningLimit"] = AggMethod.Avg;
            // The max-duration and last-successful-timestamp counters use `Max`, while the
            // connection-error counter beside them uses `Avg`.
            aggMap.ReduceByKeyMethods["CUHorizonMaxCollectionDuration"] = AggMethod.Max;
            aggMap.ReduceByKeyMethods["CUHorizonConnectionErrors"] = AggMethod.Avg;
            aggMap.ReduceByKeyMethods["CUHorizonLastSuccessfullCycleTimestamp"] = AggMethod.Max;
            aggMap.ReduceByKeyMethods["Sites"] = AggMethod.DistinctCount;
    }
    /// <summary>
    /// Reads "AzAnnualCost" from the record. If the value is not a string, `as` gives null and null
    /// is returned. A blank string is returned unchanged. Otherwise each ';' segment is parsed with
    /// `JsonConvert.DeserializeObject` as a `List&lt;AzureAnnualCost&gt;`, and `Aggregate`
    /// concatenates the lists left to right, so "[A];[B,C]" becomes one list [A,B,C], which is then
    /// serialized back to JSON. With a single segment, `Aggregate` returns that list without
    /// calling the lambda.
    /// </summary>
    private string BuildAzAnnualCostJson(ZalriVioRecordData packedValue)
        {
            var fromCachedValue = packedValue.GetPropertyValueOrDefault("AzAnnualCost", null) as string;
            if (string.IsNullOrWhiteSpace(fromCachedValue))
                return fromCachedValue;

            var list = fromCachedValue.Split(';')
                .Select(JsonConvert.DeserializeObject<List<AzureAnnualCost>>).Aggregate((left, right) =>
                {
                    // Each step builds a new list from the running result followed by the next
                    // segment, which keeps the original order of the segments.
                    return left.Concat(right).ToList();
                });

            return list.ToJsonString();
        }
        /// <summary>
        /// Works the same way as `BuildAzAnnualCostJson`, but on "AZRegionsCostMonthToDate" with
        /// `AzureRegionCost` items.
        /// </summary>
        private string BuildAzRegionsCostJson(ZalriVioRecordData packedValue)
        {
            // The whole string is lowercased before parsing. Newtonsoft matches property names
            // case-insensitively by default, so binding still works, but any text values inside,
            // such as names, come out in lowercase in the rebuilt JSON.
            var fromCachedValue = (packedValue.GetPropertyValueOrDefault("AZRegionsCostMonthToDate", null) as string)?.ToLowerInvariant();
            if (string.IsNullOrWhiteSpace(fromCachedValue))
                return fromCachedValue;

            var list = fromCachedValue.Split(';')
                .Select(JsonConvert.DeserializeObject<List<AzureRegionCost>>).Aggregate((left, right) =>
                {
                    return left.Concat(right).ToList();
                });

            return list.ToJsonString();
        }

        /// <summary>
        /// Passes the field name to `aggMap` and returns its answer unchanged.
        /// </summary>
        internal bool IsNonOverridableField(string fieldName)
        {
            return aggMap.IsNonOverridableField(fieldName);
        }

        /// <summary>
        /// Passes the field name to `aggMap.ShouldIncludeUpdateFromAllFolders` and returns its
        /// answer unchanged.
        /// </summary>
        internal bool ShouldIncludeAllFoldersUpdate(string fieldName)
        {
            return aggMap.ShouldIncludeUpdateFromAllFolders(fieldName);
        }

        /// <summary>
        /// Returns whatever sequence `aggMap` gives back, without copying or filtering it.
        /// </summary>
        public IEnumerable<string> GetStatCounters()
        {
            return aggMap.GetStatCounters();
        }

        /// <summary>
        /// Each getter here passes its own fixed counter name to `GetPerfData` and returns the
        /// object it yields, so the string literal must match the stored counter key exactly.
        /// </summary>
        private object GetAzureTotalComputeCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureTotalComputeCost"); }
        private object GetAzureTotalNetworkCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureTotalNetworkCost"); }
        private object GetAzureTotalSnapshotCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureTotalSnapshotCost"); }
        private object GetAzureTotalMachineCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureTotalMachineCost"); }
        private object GetAzureTotalScaleSetCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureTotalScaleSetCost"); }
        private object GetAzureTotalDiskCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureTotalDiskCost"); }
        private object GetAZInterContinentalBandwidthCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AZInterContinentalBandwidthCost"); }
        private object GetAZInterRegionBandwidthCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AZInterRegionBandwidthCost"); }
        private object GetAZGlobalNetworkRoutingBandwidthIngressCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AZGlobalNetworkRoutingBandwidthIngressCost"); }
        private object GetAZGlobalNetworkRoutingBandwidthEgressCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AZGlobalNetworkRoutingBandwidthEgressCost"); }

        /// <summary>
        /// Bandwidth and storage-account totals, read the same way as the getters above.
        /// </summary>
        private object GetAZTotalBandwidthCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AZTotalBandwidthCost"); }
        private object GetAzureTotalStorageAccountCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureTotalStorageAccountCost"); }

        /// <summary>
        /// Per-resource-type Azure cost getters, each bound to one counter name.
        /// </summary>
        private object GetAzureStoppedMachinesCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureStoppedMachinesCost"); }
        private object GetAzurePublicIpCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzurePublicIpCost"); }
        private object GetAzureNetworkSecurityGroupsCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureNetworkSecurityGroupsCost"); }
        private object GetAzureNetworkWatcherCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureNetworkWatcherCost"); }
        private object GetAzureApplicationInsightsCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureApplicationInsightsCost"); }
        private object GetAzureLogAnalyticsCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureLogAnalyticsCost"); }
        private object GetAzureEventHubCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureEventHubCost"); }
        private object GetAzureAutomationAccountCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureAutomationAccountCost"); }
        private object GetAzureSqlServerCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureSqlServerCost"); }
        private object GetAzureKeyVaultCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureKeyVaultCost"); }
        private object GetAzureAppServiceCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureAppServiceCost"); }
        private object GetAzureAppServicePlanCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureAppServicePlanCost"); }
        private object GetAzureComputeGalleryCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureComputeGalleryCost"); }
        private object GetAzureDDoSProtectionPlanCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureDDoSProtectionPlanCost"); }
        private object GetAzureComputeImagesCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureComputeImagesCost"); }
        private object GetAzureNetAppFilesCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureNetAppFilesCost"); }
        private object GetAzureBastionCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AzureBastionCost"); }
        private object GetAZNetworkGatewayCost(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AZNetworkGatewayCost"); }
        
        /// <summary>
        /// Last-month counterparts of the compute, network, snapshot, machine, scale-set and disk
        /// cost getters. They are also looked up by exact counter name.
        /// </summary>
        private object GetAZComputeCostLastMonth(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AZComputeCostLastMonth"); }
        private object GetAZNetworkCostLastMonth(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AZNetworkCostLastMonth"); }
        private object GetAZSnapshotCostLastMonth(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AZSnapshotCostLastMonth"); }
        private object GetAZMachineCostLastMonth(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AZMachineCostLastMonth"); }
        private object GetAZScaleSetCostLastMonth(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AZScaleSetCostLastMonth"); }
        private object GetAZDiskCostLastMonth(ZalriVioRecordData packedValue) { return GetPerfData(packedValue, "AZDiskCostLastMonth"); }
    }
}
