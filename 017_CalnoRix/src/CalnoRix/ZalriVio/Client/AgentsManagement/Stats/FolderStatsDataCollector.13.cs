/*
 * Builds summary STATS records by aggregating groups of monitored records: NetScaler load
 * balancers and gateways, AWS instances grouped by site and region, AWS workspaces, and AWS folder
 * cost figures. Each Build method takes one set of records and returns a fresh ZalriVioRecordData
 * holding summed or counted properties. The public Get methods query recordsDB and pass each group
 * to a Build method through MapToStats. No state is shared between calls beyond the recordsDB they
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.AgentsManagement;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public partial class FolderStatsDataCollector
    {
        // *** Load Balancers Stats ***
        private ZalriVioRecordData BuildLoadBalancerStats(IEnumerable<paRecord> lbs)
        {
            var stats = new ZalriVioRecordData(STATS);
            // Each metric sums one float property over every load balancer, and LoadBalancers
            // counts all of them, so the input sequence is enumerated four times.
            stats.AddOrUpdateProperty("NetScalerLBBytesInsec", lbs.Sum(x => x.AsFloat("NetScalerLBBytesInsec")).Stat());
            stats.AddOrUpdateProperty("NetScalerLBBytesOutsec", lbs.Sum(x => x.AsFloat("NetScalerLBBytesOutsec")).Stat());
            stats.AddOrUpdateProperty("NetScalerLBTotalHitRate", lbs.Sum(x => x.AsFloat("NetScalerLBTotalHitRate")).Stat());
            stats.AddOrUpdateProperty("LoadBalancers", lbs.Count().Stat());
            return stats;
        }

        // *** Gateways Stats ***
        private ZalriVioRecordData BuildGatewayStats(IEnumerable<paRecord> gateways)
        {
            var stats = new ZalriVioRecordData(STATS);
            stats.AddOrUpdateProperty("NetScalerGatewayTotalBytesInsec", gateways.Sum(x => x.AsFloat("NetScalerGatewayTotalBytesInsec")).Stat());
            stats.AddOrUpdateProperty("NetScalerGatewayTotalBytesOutsec", gateways.Sum(x => x.AsFloat("NetScalerGatewayTotalBytesOutsec")).Stat());
            stats.AddOrUpdateProperty("Gateways", gateways.Count().Stat());
            return stats;
        }

        // AWS clauses
        public IEnumerable<ZalriVioRecordData> GetAWSStats()
        {
            // Two kinds of rows are returned together: one row per AWS connection in the Folders
            // table, and one row per site-and-region group of AwsComputer records.
            var awsFolders = recordsDB.QueryTable<paAwsConnection>("Folders").Select(GetAwsConnectionRecord);

            // The key joins site and region with no separator. For example, site "A" and region
            // "us-east-1" give "Aus-east-1".
            var awsRegions = recordsDB.Query("AwsComputer").GroupBy(x => 
                $"{x.AsString("AwsComputerSite")}{x.AsString("AwsComputerRegion")}").MapToStats(BuildAwsInstanceStats);

            // Union also drops any elements that the default equality comparer treats as equal.
            return awsFolders.Union(awsRegions);
        }

        public IEnumerable<ZalriVioRecordData> GetAWSWorkspacesStats()
        {
            return recordsDB.Query("AwsWorkspace")
                .GroupBy(x => $"{x.AsString("AwsWorkspaceSite")}_{x.AsString("AwsWorkspaceRegion")}")
                .MapToStats(BuildAwsWorkspaceStats);
        }

        private ZalriVioRecordData BuildAwsFolderStats(paAwsContainer x)
        {
            var awsFolder = new ZalriVioRecordData(STATS);
            // Each listed property is copied as a float from CachedRecord, while the date on the
            // next line is read from the container itself.
            new string[]
            {
                "AwsFolderNumOfUnUtilized",
                "AwsFolderDetachedIps",
                "AwsFolderDetachedSnapshots",
                "AwsFolderDetachedStorage",
                "AwsFolderAttachedIps",
                "AwsFolderAttachedSnapshots",
                "AwsFolderAttachedStorage",
                "AwsFolderEc2Cost",
                "AwsFolderUnUtilizedCost",
                "AwsFolderTotalCost",
                "AwsFolderMontlyCost",
                "AwsFolderUpfrontCost",
                "AwsFolderDaysToNextRi"
            }.ForEach(property => awsFolder.AddOrUpdateProperty(property, x.CachedRecord.AsFloat(property)));
            awsFolder.AddOrUpdateProperty("AwsFolderDaysToNextRiDate", x.AsDateTime("AwsFolderDaysToNextRiDate"));
            return awsFolder;
        }

        private ZalriVioRecordData BuildAwsWorkspaceStats(IEnumerable<paRecord> copWorkspaces)
        {
            var awsWorkspaces = new ZalriVioRecordData(STATS);
            awsWorkspaces.AddOrUpdateProperty("AwsWorkspaces", copWorkspaces.Count().Stat());
            return awsWorkspaces;
        }

        private ZalriVioRecordData BuildAwsInstanceStats(IEnumerable<paRecord> vms)
        {
            // Despite its name, this list holds only the monitored records. VMCount and the
            // severity counts use it, while AwsInstances and the summed metrics use every record.
            var awsRegions = vms.Where(x => x.AsBool("Monitored") == true).ToList();
            var awsWorkspaceStats = new ZalriVioRecordData(STATS);
            awsWorkspaceStats.AddOrUpdateProperty("AwsInstances", vms.Count().Stat());

            // Each pair maps the output property name (Item1) to the per-instance property (Item2)
            // that is summed into it.
            var metricsMap = new []
            {
                Tuple.Create("AwsFolderDiskReadOperations", "AwsDiskReadOps"),
                Tuple.Create("AwsFolderDiskWriteOperations", "AwsDiskWriteOps"),
                Tuple.Create("AwsFolderNetworkIn", "AwsNetworkIn"),
                Tuple.Create("AwsFolderNetworkOut", "AwsNetworkOut"),
                Tuple.Create("AwsFolderAlarmsOk", "AwsAlarmOk"),
                Tuple.Create("AwsFolderAlarmsInsuffiecientData", "AwsAlarmData"),
                Tuple.Create("AwsFolderAlarmInAlarm", "AwsAlarmAlarm")
            };

            metricsMap.ForEach(
                metric => awsWorkspaceStats.AddOrUpdateProperty(metric.Item1, vms.Sum(vm => vm.AsFloat(metric.Item2)).Stat()));

            // States are lowercased and the dictionary compares keys without case, so "Running"
            // and "running" fall in one group. For example, states Running, running and STOPPED
            // give running=2 and stopped=1.
            var ec2Instances = vms.GroupBy(x => x.AsString("instanceState").ToLower()).ToDictionary(
                x => x.Key, x => x.AsEnumerable(), StringComparer.OrdinalIgnoreCase);

            // GetValueOrDefault returns null when no record has that state. The matching
            // properties are then left out rather than set to zero.
            var awsRunningInstances = ec2Instances.GetValueOrDefault("running");
            var awsStoppedInstances = ec2Instances.GetValueOrDefault("stopped");

            if (awsStoppedInstances != null)
                awsWorkspaceStats.AddOrUpdateProperty("AwsStoppedInstances", awsStoppedInstances.Count().Stat());

            if (awsRunningInstances != null)
            {
                awsWorkspaceStats.AddOrUpdateProperty("AwsRunningInstances", awsRunningInstances.Count().Stat());
                // The CPU value is summed over running instances only, and only running instances
                // are checked for status issues.
                awsWorkspaceStats.AddOrUpdateProperty("AwsAvgCpuUtilzation", awsRunningInstances.Sum(x => x.AsData("AwsCpuUtilzation")).Stat());
                awsWorkspaceStats.AddOrUpdateProperty("AwsInstancesFailedStatus", awsRunningInstances.Where(x => x.SafeAsBool("HasStatusIssue")).Count().Stat());
            }

            awsWorkspaceStats.AddOrUpdateProperty("VMCount", awsRegions.Count.Stat());
            // The four property names are passed to AddSeverityCounts along with the monitored
            // list.
            AddSeverityCounts(awsRegions, awsWorkspaceStats, "LowStressedVMs", "MidStressedVMs", "HighStressedVMs", "CriticalStressedVMs");

            return awsWorkspaceStats;
        }
    }
}
