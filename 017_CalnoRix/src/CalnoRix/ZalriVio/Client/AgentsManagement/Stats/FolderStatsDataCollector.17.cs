/*
 * Builds summary STATS records from per-machine, per-session and per-monitor records: Azure and
 * AVD machine counts, session counts and cost totals, the share of short path sessions, and
 * site-wide monitor metrics. Each builder starts a new ZalriVioRecordData with an empty name and
 * fills it by filtering, counting or summing input records, then writes named properties through
 * AddOrUpdateProperty. Monitor metrics are read from the "MonitorMetrics" query of recordsDB. They
 * are gathered in a float dictionary that CreateDefaultCounters creates and
 * AccumulateMonitorCounters fills one row at a time, then averaged and copied into the record.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Management.Automation;
using CalnoRix.ZalriVio.Client.AgentsManagement.Agent;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Site;
using CalnoRix.ZalriVio.Client.AgentsManagement.Records;
using CalnoRix.ZalriVio.Replication;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Client.AgentsManagement.BaseCollectors;
using CalnoRix.ZalriVio.Client.Monitor;
using CalnoRix.ZalriVio.Client.AgentsManagement.Utils;
using CalnoRix.ZalriVio.Client.Database.Types.Recording;
using ZalriVio.PowerShell.Agent.CmdLets.Sites;
using CalnoRix.ZalriVio.Client.Types.Database.Agent;
using System.Runtime.CompilerServices;
using ZalriVio.PowerShell;
using CalnoRix.ZalriVio.Azure.Extensions;
using CalnoRix.ZalriVio.Traymon.Common;
using CalnoRix.ZalriVio.Client.Types;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
	/// <summary>
	/// Collect Folder stats 
	/// </summary>
	public partial class FolderStatsDataCollector
	{
		/// <summary>
		/// GetCostValue receives statValue when value is true and null when it is false. The result
		/// only decides whether statValue itself or PerfData.NA is returned; the cost value itself
		/// is not used.
		/// </summary>
		private CounterStat GetCostStat(bool value, float statValue)
		{
			var actualValue = value ? (float?)statValue : null;
			var costValue = this.costMonitorBuilder.GetCostValue(actualValue);
			return costValue.HasValue ? statValue.Stat() : PerfData.NA.Stat();
		}

		private static ZalriVioRecordData BuildAvdLogonDurationRecord(IEnumerable<paRecord> records)
		{
			var data = new ZalriVioRecordData(STATS, string.Empty);
			var recordList = records.ToList();
			// Compares exact runtime types, so records of types derived from VirtualMachinesRecord
			// are left out.
			var azureRecordsList = recordList.Where(r => r.GetType() == typeof(VirtualMachinesRecord)).ToList();
			
			// Calculate and add average logon time
			data.AddOrUpdateProperty("AvdAverageLogonDuration", azureRecordsList.SumAndCounts(r => (PerfData)r.GetProperty("AvdAverageLogonDuration")));

			return data;
		}
		
		private static ZalriVioRecordData BuildAvdStatsRecord(IEnumerable<paRecord> records)
		{
			var data = new ZalriVioRecordData(STATS, string.Empty);
			var azureRecordsList = records.ToList();

			// Session hosts are the records whose AvdSessionHost property, read as a stat, equals
			// 1; every session and cost sum below covers only these records.
			var avdSessionHosts = azureRecordsList.Where(r => r.GetProperty("AvdSessionHost").As().Stat() == 1.Stat()).ToList();
			data.AddOrUpdateProperty("AvdMachines", avdSessionHosts.Count().Stat());
			data.AddOrUpdateProperty("AzureMachines", azureRecordsList.Count().Stat());
			// A record whose IsRunning is neither 1 nor 0, or is not a CounterStat, is counted as
			// neither running nor stopped. The two counts can therefore add up to less than
			// AzureMachines.
			data.AddOrUpdateProperty("AzureRunningMachines", azureRecordsList.Count(r => r.GetProperty("IsRunning") as CounterStat == 1.Stat()).Stat());
			data.AddOrUpdateProperty("AzureStoppedMachines", azureRecordsList.Count(r => r.GetProperty("IsRunning") as CounterStat == 0.Stat()).Stat());
			data.AddOrUpdateProperty("AvdUserSessionCount", avdSessionHosts.Select(r => r.GetProperty("SessionCount") as CounterStat).AggSum());
			data.AddOrUpdateProperty("AvdActiveSessionCount", avdSessionHosts.Select(r => r.GetProperty("ActiveSessionCount") as CounterStat).AggSum());
			
			// Both counts come from the session host subset, not from every Azure machine.
			var (available, running) = avdSessionHosts.GetAvailableAndRunningSessionHosts();
			data.AddOrUpdateProperty("AvdAvailableSessionHosts", available.Stat());
			data.AddOrUpdateProperty("AvdRunningSessionHosts", running.Stat());

			// These cost totals cover session hosts only, even though they are stored under
			// AzureTotal names.
			var totalComputeCost = avdSessionHosts.Select(r => r.GetProperty("ComputeCost") as CounterStat).AggSum();
			var totalDiskCost = avdSessionHosts.Select(r => r.GetProperty("DiskCost") as CounterStat).AggSum();
			var totalMachineCost = avdSessionHosts.Select(r => r.GetProperty("MachineCost") as CounterStat).AggSum();
			var azTotalComputeCostLastMonth = avdSessionHosts.Select(r => r.GetProperty("ComputeCostLastMonth") as CounterStat).AggSum();
			
			data.AddOrUpdateProperty("AzureTotalComputeCost", totalComputeCost);
			data.AddOrUpdateProperty("AzureTotalMachineCost", totalMachineCost);
			data.AddOrUpdateProperty("AzureTotalDiskCost", totalDiskCost);
			data.AddOrUpdateProperty("AZComputeCostLastMonth", azTotalComputeCostLastMonth);
			return data;
		}

		private ZalriVioRecordData BuildShortPathRecord(IEnumerable<paRecord> records)
		{
			var data = new ZalriVioRecordData(STATS, string.Empty);
			var recordList = records.ToList();
			var count = recordList.Count();

			// A session counts as short path only when its AvdSessionShortpath stat equals "Yes".
			var shortPath = recordList.Where(r => r.GetProperty("AvdSessionShortpath").As().Stat() == "Yes".Stat()).ToList();

			data.AddOrUpdateProperty("AvdShortPathSessionsCount", shortPath.Count.Stat());
			// The count check keeps GetPercentage from running on an empty list; an empty list
			// reports 0.
			data.AddOrUpdateProperty("AvdShortPathSessionsPercentage", count > 0 ? shortPath.Count.GetPercentage(count).Stat() : 0.Stat());
			return data;
		}

		private ZalriVioRecordData BuildMonitorMetricsRecord(paSiteConnection site)
		{
			var data = new ZalriVioRecordData(STATS, string.Empty);

			// Get the records from the DB
			var records = recordsDB.Query("MonitorMetrics").ToList();
			// An empty table returns a bare record with no counts and no id written.
			if (records.Count == 0)
				return data;

			// Monitors whose status is "off" are reported as unmanaged.
			var unmanaged = records.Count(m => m.GetProperty("status") == "off".Stat());

			// Each call describes one site, so SitesCount is fixed at 1 so that higher-level sums
			// can count sites.
			data.AddOrUpdateProperty("SitesCount", 1.Stat());
			data.AddOrUpdateProperty("MonitorsCount", records.Count().Stat());
			data.AddOrUpdateProperty("UnmanagedMonitors", unmanaged.Stat());

			var stats = CreateDefaultCounters();

			// Used to calculate average values
			foreach (var row in records)
				AccumulateMonitorCounters(row, stats);

			// Health and collection interval were summed per row, so dividing by the row count
			// gives their mean. For example, health values of 100 and 50 give 75.
			if (records.Count() > 0)
			{
				stats["MonitorsAverageHealth"] = stats["MonitorsAverageHealth"] / records.Count();
				stats["AverageDataCollectionInterval"] = stats["AverageDataCollectionInterval"] / records.Count();
			}

			CopyStatsToRecord(data, stats);

			// Writing site.Path as the id links the record to the site that was passed in.
			data.WriteId(site.Path);

			return data;
		}

		/// <summary>
		/// Every key that AccumulateMonitorCounters reads or updates must be present here, because
		/// its += on a missing key would throw.
		/// </summary>
		private Dictionary<string, float> CreateDefaultCounters()
		{
			return new Dictionary<string, float>
			{
				{ "ConnectedInboundAgents", 0f },
				{ "ConnectedOutboundAgents", 0f },
				{ "ConnectedOutboundExtensions", 0f },
				{ "ConnectedAgents", 0f },
				{ "ConnectedHypervisors", 0f },
				{ "ConnectedEUCSites", 0f },
				{ "ConnectedClouds", 0f },
				{ "ConnectedNetScalers", 0f },
				{ "ConnectedResources", 0f },
				{ "FailedMonitors", 0f },
				{ "CriticalMonitors", 0f },
				{ "DegradedMonitors", 0f },
				{ "LowImpactedMonitors", 0f },
				{ "HealthyMonitors", 0f },
				{ "AverageDataCollectionInterval", 0f },
				{ "MaxDataCollectionInterval", 0f },
				{ "MonitorsAverageHealth", 0f },
				{ "WeightUsageInbound", 0f },
				{ "WeightUsageOutbound", 0f },
				{ "UsedCapacity", 0f },
				{ "OutboundConnectionErrors", 0f }
			};
		}

		/// <summary>
		/// Every row must carry each property below as PerfData or PerfCounter, because a failed as
		/// cast yields null and the field access then throws. Convert.ToInt32 rounds each value to
		/// the nearest integer, with ties going to the even number, so 2.5 becomes 2.
		/// </summary>
		private void AccumulateMonitorCounters(paRecord row, Dictionary<string, float> stats)
		{
			// Calculate the totals.
			stats["ConnectedHypervisors"] += Convert.ToInt32((row.GetProperty("ConnectedHypervisors") as PerfData).fCurrentValue);
			stats["ConnectedEUCSites"] += Convert.ToInt32((row.GetProperty("ConnectedEUCSites") as PerfData).fCurrentValue);
			stats["ConnectedClouds"] += Convert.ToInt32((row.GetProperty("ConnectedClouds") as PerfData).fCurrentValue);
			stats["ConnectedNetScalers"] += Convert.ToInt32((row.GetProperty("ConnectedNetScalers") as PerfData).fCurrentValue);
			stats["ConnectedResources"] += Convert.ToInt32((row.GetProperty("ConnectedResources") as PerfData).fCurrentValue);
			stats["AverageDataCollectionInterval"] += Convert.ToInt32((row.GetProperty("AverageDataCollectionInterval") as PerfData).fCurrentValue);
			// The maximum interval keeps the largest value seen across rows instead of a sum.
			stats["MaxDataCollectionInterval"] = Math.Max(stats["MaxDataCollectionInterval"], Convert.ToInt32((row.GetProperty("MaxDataCollectionInterval") as PerfData).fCurrentValue));
			stats["WeightUsageInbound"] += Convert.ToInt32((row.GetProperty("WeightUsageInbound") as PerfData).fCurrentValue);
			stats["WeightUsageOutbound"] += Convert.ToInt32((row.GetProperty("WeightUsageOutbound") as PerfData).fCurrentValue);

			var inBound = Convert.ToInt32((row.GetProperty("ConnectedInboundAgents") as PerfData).fCurrentValue);
			var outbound = Convert.ToInt32((row.GetProperty("ConnectedOutboundAgents") as PerfData).fCurrentValue);
			var outBoundExt = Convert.ToInt32((row.GetProperty("ConnectedOutboundExtensions") as PerfData).fCurrentValue);

			stats["ConnectedInboundAgents"] += inBound;
			stats["ConnectedOutboundAgents"] += outbound;
			stats["ConnectedOutboundExtensions"] += outBoundExt;
			// ConnectedAgents adds inbound and outbound agents only; outbound extensions are kept
			// apart.
			stats["ConnectedAgents"] += (inBound + outbound);
			stats["OutboundConnectionErrors"] += Convert.ToInt32((row.GetProperty("OutboundConnectionErrors") as PerfData).fCurrentValue);
			// CapacityUsage is added without rounding, unlike the other counters.
			stats["UsedCapacity"] += (row.GetProperty("CapacityUsage") as PerfCounter).fCurrentValue;

			var value = Convert.ToInt32((row.GetProperty("MonitorHealth") as PerfCounter).fCurrentValue);

			stats["MonitorsAverageHealth"] += value;

			// Health bands: 0 is failed, below 10 is critical (negative values included), 10–79 is
			// degraded, 80–98 is low impacted and exactly 100 is healthy. A value of 99 or above
			// 100 falls in no band but still adds to the average health.
			if (value == 0)
				stats["FailedMonitors"] += 1;
			else if (value < 10)
				stats["CriticalMonitors"] += 1;
			else if (value < 80 && value >= 10)
				stats["DegradedMonitors"] += 1;
			else if (value < 99 && value >= 80)
				stats["LowImpactedMonitors"] += 1;
			else if (value == 100)
				stats["HealthyMonitors"] += 1;
		}
	}
}
