using ZalriVio.ServiceDiscovery.Common;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlTypes;
using log4net;
using CalnoRix.ZalriVio.Azure;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    /// <summary>
    /// Aggregate data members are used to get information about the state of an entire agent or group, such as
    /// the number of user sessions or amount of disk space.
    /// </summary>
    public partial class AggMapAccessor
    {
        #region Azure
        /// <summary>
        /// The total is the Azure count plus the AWS count, so a record that has only one provider
        /// still relies on Add to combine it with the other value.
        /// </summary>
        public static object TotalRunningMachines(Schema.ZalriVioRecordData p)
        {
            return p.Perf("AzureRunningMachines").Add(p.Perf("AwsRunningInstances"));
        }

        /// <summary>
        /// Stopped machines are combined the same way as running ones: Azure stopped machines plus
        /// AWS stopped instances.
        /// </summary>
        public static object TotalStoppedMachines(Schema.ZalriVioRecordData p)
        {
            return p.Perf("AzureStoppedMachines").Add(p.Perf("AwsStoppedInstances"));
        }

        public static object AwsInstances(Schema.ZalriVioRecordData p)
        {
            return p.Perf("AwsInstances");
        }
        #endregion

        #region AVD

        /// <summary>
        /// Function that shows percentage of sessions that are low stressed
        /// </summary>
        public static object AvdLowStressedSessionsPercent(Schema.ZalriVioRecordData p)
        {
            // Each stress percentage takes the count at that level and divides it by the session
            // total for the same platform. The four levels of one platform share one denominator,
            // so changing the total property changes all four.
            return p.Perf("AvdLowStressedSessions").Percent(p.Perf("AvdUserSessions"));
        }

        /// <summary>
        /// Function that shows percentage of sessions that are medium stressed
        /// </summary>
        public static object AvdMedStressedSessionsPercent(Schema.ZalriVioRecordData p)
        {
            return p.Perf("AvdMedStressedSessions").Percent(p.Perf("AvdUserSessions"));
        }

        /// <summary>
        /// Function that shows percentage of sessions that are high stressed
        /// </summary>
        public static object AvdHighStressedSessionsPercent(Schema.ZalriVioRecordData p)
        {
            return p.Perf("AvdHighStressedSessions").Percent(p.Perf("AvdUserSessions"));
        }

        /// <summary>
        /// Function that shows percentage of sessions that are critical stressed
        /// </summary>
        public static object AvdCriticalStressedSessionsPercent(Schema.ZalriVioRecordData p)
        {
            return p.Perf("AvdCriticalStressedSessions").Percent(p.Perf("AvdUserSessions"));
        }

        /// <summary>
        /// Function that shows percentage of Horizon sessions that are low stressed
        /// </summary>
        public static object HzLowStressedSessionsPercent(Schema.ZalriVioRecordData p)
        {
            // The Horizon percentages use HzUserSessions as their denominator, not the overall
            // session total.
            return p.Perf("HzLowStressedSessions").Percent(p.Perf("HzUserSessions"));
        }

        /// <summary>
        /// Function that shows percentage of Horizon sessions that are medium stressed
        /// </summary>
        public static object HzMedStressedSessionsPercent(Schema.ZalriVioRecordData p)
        {
            return p.Perf("HzMedStressedSessions").Percent(p.Perf("HzUserSessions"));
        }

        /// <summary>
        /// Function that shows percentage of Horizon sessions that are high stressed
        /// </summary>
        public static object HzHighStressedSessionsPercent(Schema.ZalriVioRecordData p)
        {
            return p.Perf("HzHighStressedSessions").Percent(p.Perf("HzUserSessions"));
        }

        /// <summary>
        /// Function that shows percentage of Horizon sessions that are critical stressed
        /// </summary>
        public static object HzCriticalStressedSessionsPercent(Schema.ZalriVioRecordData p)
        {
            return p.Perf("HzCriticalStressedSessions").Percent(p.Perf("HzUserSessions"));
        }

        /// <summary>
        /// Function that shows percentage of Citrix sessions that are low stressed
        /// </summary>
        public static object XdLowStressedSessionsPercent(Schema.ZalriVioRecordData p)
        {
            // The Citrix percentages use XdUserSessions as their denominator.
            return p.Perf("XdLowStressedSessions").Percent(p.Perf("XdUserSessions"));
        }

        /// <summary>
        /// Function that shows percentage of Citrix sessions that are medium stressed
        /// </summary>
        public static object XdMedStressedSessionsPercent(Schema.ZalriVioRecordData p)
        {
            return p.Perf("XdMedStressedSessions").Percent(p.Perf("XdUserSessions"));
        }

        /// <summary>
        /// Function that shows percentage of Citrix sessions that are high stressed
        /// </summary>
        public static object XdHighStressedSessionsPercent(Schema.ZalriVioRecordData p)
        {
            return p.Perf("XdHighStressedSessions").Percent(p.Perf("XdUserSessions"));
        }

        /// <summary>
        /// Function that shows percentage of Citrix sessions that are critical stressed
        /// </summary>
        public static object XdCriticalStressedSessionsPercent(Schema.ZalriVioRecordData p)
        {
            return p.Perf("XdCriticalStressedSessions").Percent(p.Perf("XdUserSessions"));
        }

        /// <summary>
        /// Function that shows percentage of managed sessions that are low stressed
        /// </summary>
        public static object LowStressedManagedUserSessionsPercent(Schema.ZalriVioRecordData p)
        {
            // The managed percentages use ManagedUserSessions as their denominator, so they are
            // not comparable with the overall TotalUserSessions figures.
            return p.Perf("LowStressedManagedUserSessions").Percent(p.Perf("ManagedUserSessions"));
        }

        /// <summary>
        /// Function that shows percentage of managed sessions that are medium stressed
        /// </summary>
        public static object MedStressedManagedUserSessionsPercent(Schema.ZalriVioRecordData p)
        {
            return p.Perf("MedStressedManagedUserSessions").Percent(p.Perf("ManagedUserSessions"));
        }

        /// <summary>
        /// Function that shows percentage of managed sessions that are high stressed
        /// </summary>
        public static object HighStressedManagedUserSessionsPercent(Schema.ZalriVioRecordData p)
        {
            return p.Perf("HighStressedManagedUserSessions").Percent(p.Perf("ManagedUserSessions"));
        }

        /// <summary>
        /// Function that shows percentage of managed sessions that are critical stressed
        /// </summary>
        public static object CriticalStressedManagedUserSessionsPercent(Schema.ZalriVioRecordData p)
        {
            return p.Perf("CriticalStressedManagedUserSessions").Percent(p.Perf("ManagedUserSessions"));
        }

        /// <summary>
        /// Function that shows Total Percentage of sessions that are low stressed
        /// </summary>
        public static object LowStressedUserSessionsPercent(Schema.ZalriVioRecordData p)
        {
            // These overall percentages are computed against TotalUserSessions.
            return p.Perf("LowStressedUserSessions").Percent(p.Perf("TotalUserSessions"));
        }

        /// <summary>
        /// Function that shows Total Percentage of sessions that are medium stressed
        /// </summary>
        public static object MedStressedUserSessionsPercent(Schema.ZalriVioRecordData p)
        {
            return p.Perf("MedStressedUserSessions").Percent(p.Perf("TotalUserSessions"));
        }

        /// <summary>
        /// Function that shows Total Percentage of sessions that are high stressed
        /// </summary>
        public static object HighStressedUserSessionsPercent(Schema.ZalriVioRecordData p)
        {
            return p.Perf("HighStressedUserSessions").Percent(p.Perf("TotalUserSessions"));
        }

        /// <summary>
        /// Function that shows Total Percentage of sessions that are critical stressed
        /// </summary>
        public static object CriticalStressedUserSessionsPercent(Schema.ZalriVioRecordData p)
        {
            return p.Perf("CriticalStressedUserSessions").Percent(p.Perf("TotalUserSessions"));
        }

        /// <summary>
        /// Function that shows Overall AVD Percentage of session hosts available from running session hosts
        /// </summary>
        public static object AvdAvailableSessionHostsPercent(Schema.ZalriVioRecordData p)
        {
            // Available hosts are measured against running session hosts, not against all hosts,
            // so stopped hosts do not lower this figure.
            return p.Perf("AvdAvailableSessionHosts")
                    .Percent(p.Perf("AvdRunningSessionHosts"));
        }


        /// <summary>
        /// Function that shows Overall AVD count of SHORTPATH Connections
        /// </summary>
        public static object AvdShortPathSessionsCount(Schema.ZalriVioRecordData aggDataMemberList)
        {
            var udpCount = aggDataMemberList.Perf("AvdShortPathSessionsCount");
            return udpCount;
        }

        /// <summary>
        /// Function that shows Overall AVD Percentage of SHORTPATH Connections
        /// </summary>
        public static object AvdShortPathSessionsPercent(Schema.ZalriVioRecordData p)
        {
            // The denominator here is AvdUserSessionCount, a different property from the
            // AvdUserSessions used by the stress percentages.
            return p.Perf("AvdShortPathSessionsCount")
                .Percent(p.Perf("AvdUserSessionCount"));
        }

        /// <summary>
        /// Function that shows AVD Percentage of Application Groups with a Service Limit warning
        /// </summary>
        public static object AvdAppGroupsSrvLimitWarnPercent(Schema.ZalriVioRecordData p)
        {
            // Each service limit ratio divides the warning count by the count of the same object
            // type: application groups here, then host pools and workspaces below.
            return p.Perf("AvdAppGroupsSrvLimitWarnCount")
                .Percent(p.Perf("AvdApplicationGroupCount"));
        }

        /// <summary>
        /// Function that shows AVD Percentage of Host Pools with a Service Limit warning
        /// </summary>
        public static object AvdHostPoolsSrvLimitWarnPercent(Schema.ZalriVioRecordData p)
        {
            return p.Perf("AvdHostPoolsSrvLimitWarnCount")
                .Percent(p.Perf("AvdHostPoolCount"));
        }

        /// <summary>
        /// Function that shows AVD Percentage of Workspaces with a Service Limit warning
        /// </summary>
        public static object AvdWorkspacesSrvLimitWarnPercent(Schema.ZalriVioRecordData p)
        {
            return p.Perf("AvdWorkspacesSrvLimitWarnCount")
                .Percent(p.Perf("AvdWorkspaceCount"));
        }


        #endregion
        
        #region Azure

        /// <summary>
        /// Get Azure Resource Manager rate limit usage, as a percentage
        /// </summary>
        public static object AzRateLimitUsagePercentage(Schema.ZalriVioRecordData zure)
        {
            return zure.Perf("AzRateLimitUsagePercentage");
        }

        /// <summary>
        /// Get Azure AIP variance percentage.
        /// </summary>
        public static object AzureAipVariancePercentage(Schema.ZalriVioRecordData zure)
        {
            return zure.Perf("AzureAipVariancePercentage");
        }

        /// <summary>
        /// Get the number of Azure requests retried in the past hour
        /// </summary>
        public static object AzRetriesPastHour(Schema.ZalriVioRecordData zure)
        {
            return zure.Perf("AzRetriesPastHour");
        }

        /// <summary>
        /// Get Azure Budget State
        /// </summary>
        public static object AzBudgetState(Schema.ZalriVioRecordData bc)
        {
            return bc.Perf("AzBudgetState");
        }

        /// <summary>
        /// Get Count of Azure Budgets
        /// </summary>
        public static object AzBudgetCount(Schema.ZalriVioRecordData bc)
        {
            return bc.Perf("AzBudgetCount");
        }

        /// <summary>
        /// Get Percentage of Budget Remaining.
        /// </summary>
        public static object AzBudgetPercentRemaining(Schema.ZalriVioRecordData bc)
        {
            return bc.Perf("AzBudgetPercentRemaining");
        }

        /// <summary>
        /// Get Number of Days to Budget Expiration.
        /// </summary>
        public static object AzBudgetDaysToExpiration(Schema.ZalriVioRecordData bc)
        {
            return bc.Perf("AzBudgetDaysToExpiration");
        }

        /// <summary>
        /// Get Percentage of monitored Azure subscriptions covered by a Budget.
        /// </summary>
        public static object AzBudgetSubscriptionsPercent(Schema.ZalriVioRecordData bc)
        {
            // This is the number of subscriptions covered by a budget, divided by all monitored
            // subscriptions.
            return bc.Perf("AzBudgetCountOfSubscriptions").Percent(bc.Perf("AzureSubscriptions"));
        }
        #endregion
        #region Usage and Health
        /// <summary>
        /// Get percentage of FSLogix Profile Containers that are marked as healthy.
        /// </summary>
        public static object FsLogixHealthyProfileContainersPercent(Schema.ZalriVioRecordData fslogix)
        {
            // Healthy profile containers are measured against all profile containers. Office
            // containers use their own count below.
            return fslogix.Perf("FsLogixHealthyProfileContainerCount").Percent(fslogix.Perf("FsLogixProfileContainerCount"));
        }

        /// <summary>
        /// Get percentage of FSLogix Office Containers that are marked as healthy.
        /// </summary>
        public static object FsLogixHealthyOfficeContainersPercent(Schema.ZalriVioRecordData fslogix)
        {
            return fslogix.Perf("FsLogixHealthyOfficeContainerCount").Percent(fslogix.Perf("FsLogixOfficeContainerCount"));
        }

        /// <summary>
        /// Get percentage of FSLogix disk compaction events that were deemed successful.
        /// </summary>
        public static object FsLogixSuccessfulDiskCompactionPercent(Schema.ZalriVioRecordData fslogix)
        {
            // Successful compaction events are measured against all compaction events.
            return fslogix.Perf("FsLogixSuccessfulDiskCompactionEventCount").Percent(fslogix.Perf("FsLogixTotalDiskCompactionEvents"));
        }

        /// <summary>
        /// Get percentage of application masking rules marked as enforced vs. total rules count.
        /// </summary>
        public static object FsLogixEnforcedAppMaskingRulesPercent(Schema.ZalriVioRecordData fslogix)
        {
            return fslogix.Perf("FsLogixEnforcedAppMaskingRuleCount").Percent(fslogix.Perf("FsLogixAppMaskingRuleCount"));
        }

        #endregion
        #region Logical Disks
        /// <summary>
        /// Get percent value of Free Space on Logical Disks
        /// </summary>
        public static object LogicalDisksFreeSpacePercent(Schema.ZalriVioRecordData ld)
        {
            // Free space is divided by capacity, both taken as aggregates over the logical disks
            // in the record.
            return ld.Perf("LogicalDisksFreeSpace").Percent(ld.Perf("LogicalDisksCapacity"));
        }
        #endregion
        #region Citrix License Server
        /// <summary>
        /// Get a count of Citrix License Servers.
        /// </summary>
        public static object CitrixLicenseServersCount(Schema.ZalriVioRecordData licsvr)
        {
            return licsvr.Perf("CitrixLicenseServersCount");
        }

        /// <summary>
        /// This prefers the subscription-level total whenever a property with that exact name is
        /// present, even if its value is empty. Only when that property is absent does it fall back
        /// to the general AzureTotalCost.
        /// </summary>
        public static object AzureTotalCostSelector(Schema.ZalriVioRecordData logicalDataMember)
        {
            // The property name match is exact and case-sensitive.
            var doesContainAzureSubscription = logicalDataMember.Properties.Any(p => p.PropertyName == "AzureSubscriptionTotalCost");
            return doesContainAzureSubscription ? logicalDataMember.Perf("AzureSubscriptionTotalCost") : logicalDataMember.Perf("AzureTotalCost");
        }

        /// <summary>
        /// This follows the same rule as AzureTotalCostSelector for last month's cost. The names
        /// here use the "AZ" capitalisation, and the lookup only matches when the case is the same.
        /// </summary>
        public static object AzCostLastMonthSelector(Schema.ZalriVioRecordData logicalDataMember)
        {
            var doesContainAzureSubscription = logicalDataMember.Properties.Any(p => p.PropertyName == "AZSubscriptionCostLastMonth");
            return doesContainAzureSubscription ? logicalDataMember.Perf("AZSubscriptionCostLastMonth") : logicalDataMember.Perf("AZCostLastMonth");
        }

        /// <summary>
        /// Adds each entry of newTopRegions into topRegions and returns the same topRegions list,
        /// which is changed in place rather than copied. An entry matches only when both Region and
        /// Currency are equal, so costs in different currencies are never summed together. For
        /// example, existing (eastus, USD, 10) merged with new (eastus, USD, 5) and (eastus, EUR,
        /// 3) gives (eastus, USD, 15) and a separate (eastus, EUR, 3).
        /// </summary>
        public static List<AzureRegionCost> MergeRegionCosts(List<AzureRegionCost> topRegions,
            List<AzureRegionCost> newTopRegions)
        {
            foreach (var region in newTopRegions)
            {
                // This is a linear search for every incoming entry, so merging n entries into m
                // takes about n times m comparisons. String equality here is ordinal and
                // case-sensitive, so regions that differ only in case stay separate.
                AzureRegionCost existingRegion = topRegions.FirstOrDefault(r => r.Region == region.Region && r.Currency == region.Currency);
                if (existingRegion != null)
                {
                    // This changes the shared object, so anyone else holding a reference to the
                    // list entry sees the new total.
                    existingRegion.Cost += region.Cost;
                }
                else
                {
                    // The incoming object itself is added, not a copy. Later merges will add into
                    // it, which also changes the object inside newTopRegions. If newTopRegions
                    // holds two entries with the same key, the second is summed into the first.
                    topRegions.Add(region);
                }

            }
            return topRegions;
        }

        /// <summary>
        /// This works like MergeRegionCosts, keyed by Month and Currency. annualCosts is changed in
        /// place and returned, and unmatched entries from newAnnualCosts are appended by reference.
        /// For example, (January, USD, 100) plus (January, USD, 40) gives (January, USD, 140).
        /// </summary>
        public static List<AzureAnnualCost> MergeAnnualCosts(List<AzureAnnualCost> annualCosts,
            List<AzureAnnualCost> newAnnualCosts)
        {
            // A null newAnnualCosts throws when enumerated, and a null annualCosts throws inside
            // FirstOrDefault. Neither list may be null.
            foreach (var cost in newAnnualCosts)
            {
                var existingCost = annualCosts.FirstOrDefault(c => c.Month == cost.Month && c.Currency == cost.Currency);

                if (existingCost != null)
                {
                    // Because matched entries are summed into the existing object, merging the
                    // same list twice doubles its costs.
                    existingCost.Cost += cost.Cost;
                }
                else
                {
                    annualCosts.Add(cost);
                }
            }
            return annualCosts;
        }
        #endregion
    }

}
