/*
 * Copies per-folder monitoring values into a ZalriVioRecordData as named properties, one
 * AddOrUpdateProperty call per metric. AWS counters are read from an AwsEmptyContainerStat and
 * wrapped in PerfCounterUpdateRequest objects. When AWS data is absent, the same property names
 * are overwritten with PerfData.NA instead. NetScaler and connection metrics come from a
 * FolderStat that is either a CompositeFolderStat holding typed cache items or the concrete stat
 * object itself. Small helpers build timestamped PerfData from raw numbers, scale percentages, and
 * create the record data for a paRecord.
 */
using ZalriVio.Client.CU.ConfigurationModels;
using CU.AWS.Cost;

using ZalriVio.Common;
using ZalriVio.Common.Enums;
using ZalriVio.Configuration.Client.Repository;
using ZalriVio.Configuration.Common;
using ZalriVio.Configuration.Common.Constants;
using ZalriVio.Core.Jobs;
using ZalriVio.Core.Jobs.Consecutive;
using ZalriVio.ServiceDiscovery.Common;
using HorizonManager.Adapters;
using log4net;
using paManager;
using paManager.Threading.Scheduler;
using CalnoRix.ZalriVio.Client.CU;
using CalnoRix.ZalriVio.Client.CU.EMS;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Configuration;
using CalnoRix.ZalriVio.MachineCreation;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Threading;
using CalnoRix.ZalriVio.Versioning;
using System;
using System.Linq;
using System.Net.Http;
using ZalriVio.Configuration.Client.Core.ConfigurationClient;
using ZalriVio.Configuration.Common.Constants.AWS;
using ZalriVio.Core.Aws.Cost.Client;
using ZalriVio.PowerShell.Common;
using ZalriVio.Client.AWS;
using CalnoRix.ZalriVio.Client.CU.InformationSources.AggregationFolders;
using CalnoRix.ZalriVio.Storm.AWS.Controllers;
using CU.AWS.Cost.AWSControllers;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class AggregationMetricsManager : IAggregationMetricsManager, IRepetitiveJob, IDisposable
    {
        /// <summary>
        /// Writes every AWS counter of the stat under a fixed property name, and these names must
        /// stay identical to the ones in PopulateNotAvailableMetrics so an NA write replaces a real
        /// value. Most values get an empty tag, and some pass through Convert.ToSingle before
        /// wrapping.
        /// </summary>
        private void PopulateAwsMetrics(AwsEmptyContainerStat ekr, ZalriVioRecordData recordData)
        {
            recordData.AddOrUpdateProperty("AwsRunningInstances", new PerfCounterUpdateRequest(ekr.RunningInstances, string.Empty));
            recordData.AddOrUpdateProperty("AwsStoppedInstances", new PerfCounterUpdateRequest(ekr.StoppedInstances, string.Empty));
            recordData.AddOrUpdateProperty("AwsFolderNetworkIn", new PerfCounterUpdateRequest(Convert.ToSingle(ekr.NetworkIn), string.Empty));
            recordData.AddOrUpdateProperty("AwsFolderNetworkOut", new PerfCounterUpdateRequest(Convert.ToSingle(ekr.NetworkOut), string.Empty));
            recordData.AddOrUpdateProperty("AwsFolderDiskReadOperations", new PerfCounterUpdateRequest(Convert.ToSingle(ekr.DiskReadOps), string.Empty));
            recordData.AddOrUpdateProperty("AwsFolderDiskWriteOperations", new PerfCounterUpdateRequest(Convert.ToSingle(ekr.DiskWriteOps), string.Empty));
            recordData.AddOrUpdateProperty("AwsAvgCpuUtilzation", new PerfCounterUpdateRequest(Convert.ToSingle(ekr.AVGCPUUtilization), string.Empty));
            recordData.AddOrUpdateProperty("AwsFolderAlarmInAlarm", new PerfCounterUpdateRequest(ekr.AlarmsInAlarm, string.Empty));
            recordData.AddOrUpdateProperty("AwsFolderAlarmsInsuffiecientData", new PerfCounterUpdateRequest(ekr.AlarmsInsufficientData, string.Empty));
            recordData.AddOrUpdateProperty("AwsFolderAlarmsOk", new PerfCounterUpdateRequest(ekr.AlarmsOk, string.Empty));
            recordData.AddOrUpdateProperty("AwsInstancesFailedStatus", new PerfCounterUpdateRequest(ekr.FailedInstances, string.Empty));
            // Unlike its neighbours, this counter carries its own value as the tag text, so a
            // count of 3 is stored with value 3 and tag "3".
            recordData.AddOrUpdateProperty("AwsFolderNumOfUnUtilized", new PerfCounterUpdateRequest(ekr.NumOfUnUtilized, ekr.NumOfUnUtilized.ToString()));
            recordData.AddOrUpdateProperty("AwsFolderDetachedIps", new PerfCounterUpdateRequest(ekr.DetachedElasticIp, string.Empty));
            recordData.AddOrUpdateProperty("AwsFolderDetachedSnapshots", new PerfCounterUpdateRequest(ekr.DetachedSnapshots, string.Empty));
            recordData.AddOrUpdateProperty("AwsFolderDetachedStorage", new PerfCounterUpdateRequest(ekr.DetachedStorage, string.Empty));
            recordData.AddOrUpdateProperty("AwsFolderUnUtilizedCost", new PerfCounterUpdateRequest(ekr.CostOfUnUtilized, string.Empty));
            recordData.AddOrUpdateProperty("AwsFolderAttachedStorage", new PerfCounterUpdateRequest(ekr.StorageCost, string.Empty));
            recordData.AddOrUpdateProperty("AwsFolderAttachedSnapshots", new PerfCounterUpdateRequest(ekr.SnapshotCost, string.Empty));
            recordData.AddOrUpdateProperty("AwsFolderEc2Cost", new PerfCounterUpdateRequest(ekr.EC2Cost, string.Empty));
            recordData.AddOrUpdateProperty("AwsFolderAttachedIps", new PerfCounterUpdateRequest(ekr.ElasticIPCost, string.Empty));
            recordData.AddOrUpdateProperty("AwsFolderUpfrontCost", new PerfCounterUpdateRequest(ekr.RIUpFrontCOST, string.Empty));
            recordData.AddOrUpdateProperty("AwsFolderTotalCost", new PerfCounterUpdateRequest(ekr.TotalCostPerHour, string.Empty));
            recordData.AddOrUpdateProperty("AwsFolderMontlyCost", new PerfCounterUpdateRequest(ekr.TotalCostForMonth, string.Empty));
            // The object returned by CreateUpdateRequest on RINextPurchaseDays is cast to float
            // and given an empty tag.
            recordData.AddOrUpdateProperty("AwsFolderDaysToNextRi", new PerfCounterUpdateRequest((float)ekr.RINextPurchaseDays.CreateUpdateRequest(), string.Empty));
            // The date property takes the object built by CreateUpdate on
            // RINextPurchaseDateRequest directly, without a PerfCounterUpdateRequest wrapper.
            recordData.AddOrUpdateProperty("AwsFolderDaysToNextRiDate", ekr.RINextPurchaseDateRequest.CreateUpdate());
            // The stress notifications are passed through Devide with UnmanagedVMS and then
            // Multiply(100). The Medium, Low, High and Critical parts of that result feed the four
            // stress properties below.
            var stressDisteribution = ekr.StressNotifications.Devide(ekr.UnmanagedVMS).Multiply(100);
            recordData.AddOrUpdateProperty("MidStressedVMs", new PerfCounterUpdateRequest(Convert.ToSingle(stressDisteribution.Medium), string.Empty));
            recordData.AddOrUpdateProperty("LowStressedVMs", new PerfCounterUpdateRequest(Convert.ToSingle(stressDisteribution.Low), string.Empty));
            recordData.AddOrUpdateProperty("HighStressedVMs", new PerfCounterUpdateRequest(Convert.ToSingle(stressDisteribution.High), string.Empty));
            recordData.AddOrUpdateProperty("CriticalStressedVMs", new PerfCounterUpdateRequest(Convert.ToSingle(stressDisteribution.Critical), string.Empty));
        }

        /// <summary>
        /// Marks the whole AWS property set as not available, using exactly the names
        /// PopulateAwsMetrics writes, so values from an earlier pass are replaced rather than left
        /// in place.
        /// </summary>
        private void PopulateNotAvailableMetrics(ZalriVioRecordData recordData)
        {
            recordData.AddOrUpdateProperty("AwsRunningInstances", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsStoppedInstances", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderNetworkIn", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderNetworkOut", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderDiskReadOperations", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderDiskWriteOperations", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsAvgCpuUtilzation", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderAlarmInAlarm", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderAlarmsInsuffiecientData", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderAlarmsOk", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsInstancesFailedStatus", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderNumOfUnUtilized", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderDetachedIps", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderDetachedSnapshots", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderDetachedStorage", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderUnUtilizedCost", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderAttachedStorage", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderAttachedSnapshots", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderEc2Cost", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderAttachedIps", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderUpfrontCost", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderTotalCost", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderMontlyCost", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderDaysToNextRi", PerfData.NA);
            recordData.AddOrUpdateProperty("AwsFolderDaysToNextRiDate", PerfData.NA);
            recordData.AddOrUpdateProperty("MidStressedVMs", PerfData.NA);
            recordData.AddOrUpdateProperty("LowStressedVMs", PerfData.NA);
            recordData.AddOrUpdateProperty("HighStressedVMs", PerfData.NA);
            recordData.AddOrUpdateProperty("CriticalStressedVMs", PerfData.NA);

            // Besides the AWS names, the vSAN properties are handed to ClearVsanProperties and
            // both host counts are set to NA, so the not-available path touches more properties
            // than the AWS path fills.
            ClearVsanProperties(recordData);
            SetHostCountsNotAvailable(recordData);
        }

        /// <summary>
        /// Sets only the two host-count properties to PerfData.NA. It is static because it uses no
        /// instance state.
        /// </summary>
        private static void SetHostCountsNotAvailable(ZalriVioRecordData recordData)
        {
            recordData.AddOrUpdateProperty("VMHostCount", PerfData.NA);
            recordData.AddOrUpdateProperty("HostCount", PerfData.NA);
        }

        /// <summary>
        /// Finds the EmptyFolderStat for this folder and writes NetScaler properties from it. If no
        /// such stat can be found, nothing is written and whatever the record already held stays
        /// unchanged.
        /// </summary>
        private void PopulateNetScalerMetrics(FolderStat folderStat, ZalriVioRecordData recordData)
        {
            EmptyFolderStat folderInfo = null;

            // A composite stat holds several stat kinds, so the NetScaler one is fetched from its
            // cache by type, and a plain stat is cast instead.
            if (folderStat is CompositeFolderStat)
            {
                folderInfo =
                    (folderStat as CompositeFolderStat).GetCacheItem<EmptyFolderStat>();
            }
            else
            {
                // The as cast yields null for any other FolderStat type, which sends the method
                // down the write-nothing path.
                folderInfo = folderStat as EmptyFolderStat;
            }

            if (folderInfo != null)
            {
                // The appliance count is written as the raw value without a
                // PerfCounterUpdateRequest wrapper, and it is set whether or not any appliance is
                // connected.
                recordData.AddOrUpdateProperty("NetScalerAppliances", folderInfo.NetScalerAppliances);

                // Real counters are written only when at least one NetScaler is connected. With
                // zero connected, all thirteen counters are set to NA under the same names.
                if (folderInfo.ConnectedNetScalers > 0)
                {
                    recordData.AddOrUpdateProperty("NetScalerTotalBytesInsec", new PerfCounterUpdateRequest(folderInfo.TotalBytesInsec, string.Empty));
                    recordData.AddOrUpdateProperty("NetScalerTotalBytesOutsec", new PerfCounterUpdateRequest(folderInfo.TotalBytesOutsec, string.Empty));
                    recordData.AddOrUpdateProperty("NetScalerApplianceswithUnsavedConfig", new PerfCounterUpdateRequest(folderInfo.ApplianceswithUnsavedConfig, string.Empty));
                    recordData.AddOrUpdateProperty("NetScalerPercentageofLBsUp", new PerfCounterUpdateRequest(folderInfo.PercentageofLBsUp, string.Empty));
                    recordData.AddOrUpdateProperty("NetScalerPercentageofGWsUp", new PerfCounterUpdateRequest(folderInfo.PercentageofGWsUp, string.Empty));
                    recordData.AddOrUpdateProperty("NetScalerTotalHDXSessions", new PerfCounterUpdateRequest(folderInfo.TotalHDXSessions, string.Empty));
                    recordData.AddOrUpdateProperty("NetScalerTotalLBUsersConnections", new PerfCounterUpdateRequest(folderInfo.TotalLBUsersConnections, string.Empty));
                    recordData.AddOrUpdateProperty("NetScalerTotalSSLUsers", new PerfCounterUpdateRequest(folderInfo.TotalSSLUsers, string.Empty));
                    recordData.AddOrUpdateProperty("NetScalerLBBytesInsec", new PerfCounterUpdateRequest(folderInfo.LBBytesInsec, string.Empty));
                    recordData.AddOrUpdateProperty("NetScalerLBBytesOutsec", new PerfCounterUpdateRequest(folderInfo.LBBytesOutsec, string.Empty));
                    recordData.AddOrUpdateProperty("NetScalerLBTotalHitRate", new PerfCounterUpdateRequest(folderInfo.LBTotalHitRate, string.Empty));
                    recordData.AddOrUpdateProperty("NetScalerGatewayTotalBytesInsec", new PerfCounterUpdateRequest(folderInfo.GatewayTotalBytesInsec, string.Empty));
                    recordData.AddOrUpdateProperty("NetScalerGatewayTotalBytesOutsec", new PerfCounterUpdateRequest(folderInfo.GatewayTotalBytesOutsec, string.Empty));
                }
                else
                {
                    recordData.AddOrUpdateProperty("NetScalerTotalBytesInsec", PerfData.NA);
                    recordData.AddOrUpdateProperty("NetScalerTotalBytesOutsec", PerfData.NA);
                    recordData.AddOrUpdateProperty("NetScalerApplianceswithUnsavedConfig", PerfData.NA);
                    recordData.AddOrUpdateProperty("NetScalerPercentageofLBsUp", PerfData.NA);
                    recordData.AddOrUpdateProperty("NetScalerPercentageofGWsUp", PerfData.NA);
                    recordData.AddOrUpdateProperty("NetScalerTotalHDXSessions", PerfData.NA);
                    recordData.AddOrUpdateProperty("NetScalerTotalLBUsersConnections", PerfData.NA);
                    recordData.AddOrUpdateProperty("NetScalerTotalSSLUsers", PerfData.NA);
                    recordData.AddOrUpdateProperty("NetScalerLBBytesInsec", PerfData.NA);
                    recordData.AddOrUpdateProperty("NetScalerLBBytesOutsec", PerfData.NA);
                    recordData.AddOrUpdateProperty("NetScalerLBTotalHitRate", PerfData.NA);
                    recordData.AddOrUpdateProperty("NetScalerGatewayTotalBytesInsec", PerfData.NA);
                    recordData.AddOrUpdateProperty("NetScalerGatewayTotalBytesOutsec", PerfData.NA);
                }
            }
        }

        /// <summary>
        /// This function add or update performance data from raw value
        /// </summary>
        public void AddOrUpdatePerfDataFromValue(ZalriVioRecordData data, string propertyName, double value, bool isTagEmpty = true)
        {
            // The double is narrowed to float before storing. With isTagEmpty false, the tag
            // becomes the float's string, so 42.5 is stored with value 42.5 and tag "42.5",
            // formatted for the current culture.
            data.AddOrUpdateProperty(
                    propertyName,
                    CreateTaggedPerfData((float)value, isTagEmpty));
        }

        /// <summary>
        /// Create a perf data object from raw value
        /// </summary>
        private PerfData CreateTaggedPerfData(float val, bool isTagEmpty = true)
        {
            // Each call stamps the value with DateTime.Now, which is local time, so two calls in
            // one pass can carry slightly different timestamps.
            return new PerfData()
            {
                LastValue = new HistoryValue()
                {
                    Value = val,
                    TimeStamp = DateTime.Now,
                },
                Tag = (isTagEmpty) ? string.Empty : val.ToString()
            };
        }

        /// <summary>
        /// Builds the same timestamped PerfData as CreateTaggedPerfData but leaves Tag unset, so
        /// the tag keeps whatever default PerfData gives it.
        /// </summary>
        private PerfData CreatePerfData(float val)
        {
            return new PerfData()
            {
                LastValue = new HistoryValue()
                {
                    Value = val,
                    TimeStamp = DateTime.Now,
                }
            };
        }

        /// <summary>
        /// Divides the input by 100 and rounds to 2 decimals when the result exceeds 1, otherwise
        /// to 3. For example, 57.38 gives 0.5738 and rounds to 0.574, while 123.456 gives 1.23456
        /// and rounds to 1.23. An input of exactly 0 returns 0 at once, and a negative input such
        /// as -50 gives -0.5 with 3-decimal rounding.
        /// </summary>
        private float RoundPercentage(float cpuUtilization)
        {
            if (cpuUtilization == 0)
                return 0;

            cpuUtilization = cpuUtilization / 100;
            // The float is widened to double for Math.Round, and the rounded double is cast back
            // to float. The returned number may therefore show tiny float representation error.
            return (float)Math.Round(cpuUtilization, cpuUtilization > 1 ? 2 : 3);
        }

        /// <summary>
        /// Builds record data keyed by the record's EntityName and ID. The method is virtual, so a
        /// derived class can supply a different ZalriVioRecordData.
        /// </summary>
        protected virtual ZalriVioRecordData CreateRecordData(paRecord record)
        {
            return new ZalriVioRecordData(record.EntityName, record.ID);
        }

        /// <summary>
        /// Resolves ConnectionStats from the FolderStat the same way the NetScaler path resolves
        /// its stat, then chooses between AddAggregatedMetrics and AddNotAvailableProperties. If no
        /// ConnectionStats is found, neither is called and the record is left untouched.
        /// </summary>
        private void PopulateConnectionMetrics(paTreeContainerEntityRecord containerRecord, FolderStat folderStat, ZalriVioRecordData recordData)
        {
            ConnectionStats folderInfo = null;

            if (folderStat is CompositeFolderStat)
            {
                folderInfo =
                    (folderStat as CompositeFolderStat).GetCacheItem<ConnectionStats>();
            }
            else
            {
                folderInfo = folderStat as ConnectionStats;
            }

            if (folderInfo != null)
            {
                // Aggregated metrics are added only for a connected folder. A disconnected one
                // gets the not-available properties, so its record never keeps numbers from an
                // earlier connected pass under those names.
                if (folderInfo.IsConnected)
                {
                    AddAggregatedMetrics(containerRecord, folderInfo, recordData);
                }
                else
                {
                    AddNotAvailableProperties(recordData);
                }
            }
        }
    }
}
