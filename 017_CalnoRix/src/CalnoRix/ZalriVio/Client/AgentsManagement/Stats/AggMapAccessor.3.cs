/*
 * Private accessors each read one performance value from a ZalriVioRecordData by passing a fixed
 * key string to GetPerfData and return it as an untyped object, so callers can handle every metric
 * the same way. The keys here are per-resource Azure cost counters, a forecast, AVD machine and
 * disk costs and an annual total. The nested DelegateCache pairs static delegate fields with a
 * single eagerly built Instance whose methods combine several Perf readings through chained Add,
 * Devide, Substract and Percent calls. Neither part keeps state between calls, so the methods can
 * be called in any order.
 */
using System;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Azure;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public partial class AggMapAccessor
    {
        /// <summary>
        /// Each accessor below is a one-line wrapper, so renaming a key string only changes which
        /// value GetPerfData looks up, and the method name will no longer match it.
        /// </summary>
        private object GetAzStorageAccountsCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZStorageAccountsCostLastMonth");
        }

        private object GetAzStoppedMachinesCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZLastMonthStoppedMachinesCost");
        }

        private object GetAzPublicIpCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZPublicIpCostLastMonth");
        }

        private object GetAzNetworkSecurityGroupsCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZNetworkSecurityGroupsCostLastMonth");
        }

        private object GetAzNetworkWatcherCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZNetworkWatcherCostLastMonth");
        }

        private object GetAzApplicationInsightsCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZApplicationInsightsCostLastMonth");
        }

        private object GetAzLogAnalyticsCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZLogAnalyticsCostLastMonth");
        }

        private object GetAzEventHubCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZEventHubCostLastMonth");
        }

        private object GetAzAutomationAccountCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZAutomationAccountCostLastMonth");
        }

        private object GetAzSqlServerCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZSqlServerCostLastMonth");
        }

        private object GetAzKeyVaultCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZKeyVaultCostLastMonth");
        }

        private object GetAzAppServiceCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZAppServiceCostLastMonth");
        }

        private object GetAzAppServicePlanCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZAppServicePlanCostLastMonth");
        }

        private object GetAzComputeGalleryCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZComputeGalleryCostLastMonth");
        }

        private object GetAzDdosProtectionPlanCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZDDoSProtectionPlanCostLastMonth");
        }

        private object GetAzComputeImagesCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZComputeImagesCostLastMonth");
        }

        private object GetAzNetAppFilesCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZNetAppFilesCostLastMonth");
        }

        private object GetAzBastionCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZBastionCostLastMonth");
        }

        private object GetAzNetworkGatewayCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZNetworkGatewayCostLastMonth");
        }

        /// <summary>
        /// Unlike most keys in this file, "AZForecastCost" has no LastMonth part, so it reads a
        /// different counter from the per-resource last-month costs.
        /// </summary>
        private object GetAzForecastCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AZForecastCost");
        }

        /// <summary>
        /// The four Avd keys use mixed case ("Avd", not "AZ"), and the string must match the stored
        /// key exactly as written.
        /// </summary>
        private object GetAvdMachineCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AvdMachineCost");
        }

        private object GetAvdTotalDiskCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AvdTotalDiskCost");
        }

        private object GetAvdOsDiskCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AvdOsDiskCost");
        }

        private object GetAvdDataDiskCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AvdDataDiskCost");
        }

        /// <summary>
        /// "AzTotalAnnualCost" starts with "Az" rather than the "AZ" used by the earlier cost keys,
        /// so the two spellings cannot be swapped.
        /// </summary>
        private object GetAzTotalAnnualCost(ZalriVioRecordData recordData)
        {
            return GetPerfData(recordData, "AzTotalAnnualCost");
        }

        [Serializable]
        private sealed partial class DelegateCache
        {
            /// <summary>
            /// These static delegate fields are shared by every user of the class and are not
            /// assigned anywhere in this file, so they hold null until other code sets them.
            /// </summary>
            public static Func<PropertyUpdate, bool> AzureSubscriptionTotalCostPredicate;
            public static Func<PropertyUpdate, bool> AzSubscriptionCostLastMonthPredicate;
            public static Func<List<AzureRegionCost>, List<AzureRegionCost>, List<AzureRegionCost>> MergeRegionCosts2;
            public static Func<List<AzureAnnualCost>, List<AzureAnnualCost>, List<AzureAnnualCost>> MergeAnnualCosts2;
            /// <summary>
            /// Built once when the type is initialised, giving callers one shared object for the
            /// instance methods below, none of which read or write instance fields.
            /// </summary>
            public static readonly DelegateCache Instance = new DelegateCache();

            /// <summary>
            /// The CPU reading is the receiver and OnlineMachines the argument, so swapping them
            /// reverses the ratio.
            /// </summary>
            internal object GetCpuPerOnlineMachine(ZalriVioRecordData recordData)
            {
                return recordData.Perf("CPU")
                    .Devide(recordData.Perf("OnlineMachines"));
            }

            /// <summary>
            /// Starts from Machines and chains six more Add calls, for seven counters in total, so
            /// each extra category of managed component needs one more Add in this chain.
            /// </summary>
            internal object GetTotalManagedComponents(ZalriVioRecordData recordData)
            {
                return
                     recordData
                        .Perf("Machines")
                        .Add(recordData.Perf("VMCount"))
                        .Add(recordData.Perf("UnmanagedXDComputers"))
                        .Add(recordData.Perf("UnmanagedBrokersCount"))
                        .Add(recordData.Perf("UnmanagedAzureComputers"))
                        .Add(recordData.Perf("CloudConnectors"))
                        .Add(recordData.Perf("UnmanagedMonitors"));

            }

            /// <summary>
            /// UnmanagedHZSessions is first added to FolderxdUserSessions, and that combined value
            /// is then added to Sessions, which sets the grouping of the three readings.
            /// </summary>
            internal object GetAllSessions(ZalriVioRecordData recordData)
            {
                return
                    recordData
                        .Perf("Sessions")
                        .Add(
                            recordData.Perf("FolderxdUserSessions")
                                .Add(recordData.Perf("UnmanagedHZSessions"))
                        );
            }

            /// <summary>
            /// UnmanagedHZSessions is also counted in GetAllSessions. Here it is grouped with
            /// UnmanagedXDSessionsNonSystem before both join UserSessions, and UnmanagedAvdSessions
            /// is added last.
            /// </summary>
            internal object GetUserSessionsTotal(ZalriVioRecordData recordData)
            {
                return
                     recordData.Perf("UserSessions")
                        .Add(recordData.Perf("UnmanagedXDSessionsNonSystem")
                            .Add(recordData.Perf("UnmanagedHZSessions")))
                        .Add(recordData.Perf("UnmanagedAvdSessions"));
            }

            /// <summary>
            /// OnlineMachines is taken away from Machines, so the operands are in the opposite
            /// order to the name of the value this method returns.
            /// </summary>
            internal object GetOfflineMachines(ZalriVioRecordData recordData)
            {
                return recordData.Perf("Machines").Substract(recordData.Perf("OnlineMachines"));
            }

            /// <summary>
            /// LowStressedComputers is the receiver and OnlineMachines the argument of Percent, so
            /// the result is measured against online machines and not against the full Machines
            /// count.
            /// </summary>
            internal object GetLowStressedPercent(ZalriVioRecordData recordData)
            {
                return recordData.Perf("LowStressedComputers").Percent(recordData.Perf("OnlineMachines"));
            }
        }
    }
}
