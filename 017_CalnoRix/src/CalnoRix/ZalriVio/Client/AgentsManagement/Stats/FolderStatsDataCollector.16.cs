/*
 * Builds one statistics record for an Azure resource group. It counts the group's machines and
 * splits them into running and stopped, sums disk capacity, and adds up this-month and last-month
 * compute cost for stopped machines only. It then copies many cost and AVD counters straight from
 * the group record into the result. Two tables are queried from recordsDB: session hosts whose
 * path starts with the group's path, and host pools whose ParentPath equals it. These supply the
 * unmanaged-session, short-path and AVD cost figures. The group's severity becomes four 0/1
 * counters, and the record's id is set to the group's Path.
 */
using CalnoRix.ZalriVio.Client.Records.Azure;
using System;
using System.Linq;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Azure.Extensions;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
	public partial class FolderStatsDataCollector
	{
		/// <summary>
		/// Reads only from resourceGroupRecord and recordsDB and returns a new record. Every
		/// per-group value is taken from a property of the group, except the machine counts, the
		/// stopped-machine costs, the disk totals and the session-host and host-pool figures, which
		/// are computed here.
		/// </summary>
		private ZalriVioRecordData BuildResourceGroupStats(paAzureResourceGroup resourceGroupRecord)
		{
			var resourceGroupAzureMachines = resourceGroupRecord.AzureComputers;
			var resourceGroupAzureDisks = resourceGroupRecord.AzureDisks;
			// The running and stopped tallies always add up to resourceGroupTotalMachines, because
			// each machine goes into exactly one of them.
			int resourceGroupTotalMachines = 0;
			var resourceGroupTotalRunningMachines = 0;
			var resourceGroupTotalStoppedMachines = 0;
			double resourceGroupTotalDiskCapacity = 0;
			// Each cost sum has a flag beside it. The flag tells "no usable cost was found" apart
			// from a real total of zero, so the later steps can choose an NA value instead.
			var thisMonthStoppedMachinesCost = 0.0f;
			var hasThisMonthStoppedMachinesCost = false;

			var lastMonthStoppedMachinesCost = 0.0f;
			var hasLastMonthStoppedMachinesCost = false;

			// If there are no machines, all counters, sums and flags stay at 0 or false.
			if (resourceGroupAzureMachines != null)
		{
			foreach (var azureMachineRecord in resourceGroupAzureMachines.Values)
				{
				resourceGroupTotalMachines++;
					// Any machine for which AzureMachineIsRunning returns false counts as stopped,
					// so only these machines feed the stopped-machine cost sums.
					if (azureMachineRecord.AzureMachineIsRunning())
					{
					resourceGroupTotalRunningMachines++;
					}
					else
					{
					resourceGroupTotalStoppedMachines++;

					// The `as` cast gives null when the property is missing or is not a PerfData,
					// and such a machine is skipped. For example, two stopped machines worth 3.5
					// and 1.5 give a total of 5.0 with the flag set. If both are disabled, the
					// total stays 0 and the flag stays false.
					var azureThisMonthStoppedMachinesCost =
						azureMachineRecord.GetProperty("AzureTotalComputeCost") as PerfData;
						
						if (azureThisMonthStoppedMachinesCost != null)
						{
						// A disabled counter is left out of the sum and does not set the flag, so
						// it is treated the same as a missing one.
						if (!azureThisMonthStoppedMachinesCost.IsDisabled())
						{
							hasThisMonthStoppedMachinesCost = true;
							thisMonthStoppedMachinesCost += azureThisMonthStoppedMachinesCost.fCurrentValue;
					}
					}
					// Works the same way as this month's cost, but uses the last-month property
					// and its own sum and flag. A machine can add to one month's sum and not to
					// the other.
					var azureLastMonthStoppedMachinesCost =
						azureMachineRecord.GetProperty("AZVMTotalComputeCostLastMonth") as PerfData;
						
						if (azureLastMonthStoppedMachinesCost != null)
						{
						if (!azureLastMonthStoppedMachinesCost.IsDisabled())
						{
							hasLastMonthStoppedMachinesCost = true;
							lastMonthStoppedMachinesCost += azureLastMonthStoppedMachinesCost.fCurrentValue;
					}
				}
			}
			}
			}
			// A null disk collection gives a count of 0. That count skips the loop and is also
			// stored as AzureDisks.
			var resourceGroupAzureDiskCount = resourceGroupAzureDisks?.Count ?? 0;

			if (resourceGroupAzureDiskCount > 0)
		{
			// Null entries in the disk collection are passed over through the null-conditional
			// call.
			foreach (paAzureDiskRecord azureDisk in resourceGroupAzureDisks.Values)
				{
				var azureDiskCapacity = azureDisk?.GetProperty("Disk Capacity");
				// The (ulong) cast unboxes the value, so "Disk Capacity" must hold a boxed ulong;
				// any other boxed type throws InvalidCastException. The values are added into a
				// double, for example 128 and 256 give 384.
				if (azureDiskCapacity != null) resourceGroupTotalDiskCapacity += (ulong)azureDiskCapacity;
				}
			}

			// Read as PerfCounter; the result is null if the property is missing or has another
			// type, and that null is passed on through ?.Stat().
			var azureTotalCost = resourceGroupRecord.GetProperty("AzureTotalCost") as PerfCounter;
		// Both paths are lower-cased before the prefix test, so the match ignores case. A host
		// whose path is the group's path or nested below it is picked up.
		var resourceGroupAvdSessionHosts = recordsDB.QueryTable<paRecord>("SessionsView")?
				.Where(sessionHost => sessionHost.Path.ToLower().StartsWith(resourceGroupRecord.Path.ToLower()))
				.ToList();
			
		// Created with an empty name; its id is only assigned once all properties have been added.
		var resourceGroupStatsRecord = new ZalriVioRecordData(STATS, string.Empty);
		// A constant 1, so each record produced here stands for one resource group.
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureResourceGroups", 1.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureMachines", resourceGroupTotalMachines.Stat());
		// Unboxes AVD_MANAGED as bool, so each machine record must carry that property as a
		// boolean. Machines for which it is false are counted as unmanaged.
		resourceGroupStatsRecord.AddOrUpdateProperty("UnmanagedAzureComputers",
				resourceGroupRecord.AzureComputers.Values
					.Count(record => !(bool)record.GetProperty(ZalriVioPropertyConsts.AVD_MANAGED)).Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureRunningMachines", resourceGroupTotalRunningMachines.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureStoppedMachines", resourceGroupTotalStoppedMachines.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureTotalDiskCapacity", resourceGroupTotalDiskCapacity.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureDisks", resourceGroupAzureDiskCount.Stat());
		// From here on, each current-period cost is copied from the group property of the same
		// name. A missing or non-PerfCounter value is stored as null.
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureTotalCost", azureTotalCost?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureTotalComputeCost", (resourceGroupRecord.GetProperty("AzureTotalComputeCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureTotalNetworkCost", (resourceGroupRecord.GetProperty("AzureTotalNetworkCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureTotalMachineCost", (resourceGroupRecord.GetProperty("AzureTotalMachineCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureTotalDiskCost", (resourceGroupRecord.GetProperty("AzureTotalDiskCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureTotalSnapshotCost", (resourceGroupRecord.GetProperty("AzureTotalSnapshotCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureTotalScaleSetCost", (resourceGroupRecord.GetProperty("AzureTotalScaleSetCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureTotalStorageAccountCost", (resourceGroupRecord.GetProperty("AzureTotalStorageAccountCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzurePublicIpCost", (resourceGroupRecord.GetProperty("AzurePublicIpCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureNetworkSecurityGroupsCost", (resourceGroupRecord.GetProperty("AzureNetworkSecurityGroupsCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureNetworkWatcherCost", (resourceGroupRecord.GetProperty("AzureNetworkWatcherCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureApplicationInsightsCost", (resourceGroupRecord.GetProperty("AzureApplicationInsightsCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureLogAnalyticsCost", (resourceGroupRecord.GetProperty("AzureLogAnalyticsCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureEventHubCost", (resourceGroupRecord.GetProperty("AzureEventHubCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureAutomationAccountCost", (resourceGroupRecord.GetProperty("AzureAutomationAccountCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureSqlServerCost", (resourceGroupRecord.GetProperty("AzureSqlServerCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureKeyVaultCost", (resourceGroupRecord.GetProperty("AzureKeyVaultCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureAppServiceCost", (resourceGroupRecord.GetProperty("AzureAppServiceCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureAppServicePlanCost", (resourceGroupRecord.GetProperty("AzureAppServicePlanCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureComputeGalleryCost", (resourceGroupRecord.GetProperty("AzureComputeGalleryCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureDDoSProtectionPlanCost", (resourceGroupRecord.GetProperty("AzureDDoSProtectionPlanCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureComputeImagesCost", (resourceGroupRecord.GetProperty("AzureComputeImagesCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureNetAppFilesCost", (resourceGroupRecord.GetProperty("AzureNetAppFilesCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureBastionCost", (resourceGroupRecord.GetProperty("AzureBastionCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZNetworkGatewayCost", (resourceGroupRecord.GetProperty("AZNetworkGatewayCost") as PerfCounter)?.Stat());
		// The flag goes to GetCostStat together with the sum, so the case where no stopped machine
		// had a usable cost can be handled apart from a real zero.
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureStoppedMachinesCost",
				GetCostStat(hasThisMonthStoppedMachinesCost, thisMonthStoppedMachinesCost));
		// When no last-month cost was read, PerfData.NA is stored instead of 0. This keeps
		// "unknown" separate from "free".
		resourceGroupStatsRecord.AddOrUpdateProperty("AZLastMonthStoppedMachinesCost",
				hasLastMonthStoppedMachinesCost ? lastMonthStoppedMachinesCost.Stat() : PerfData.NA.Stat());
		// The last-month cost counters that follow are copied one to one from the group's
		// AZ...LastMonth properties, with the same null result when one is missing.
		resourceGroupStatsRecord.AddOrUpdateProperty("AZComputeCostLastMonth",
				((resourceGroupRecord.GetProperty("AZComputeCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZNetworkCostLastMonth",
				((resourceGroupRecord.GetProperty("AZNetworkCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZSnapshotCostLastMonth",
				((resourceGroupRecord.GetProperty("AZSnapshotCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZMachineCostLastMonth",
				((resourceGroupRecord.GetProperty("AZMachineCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZScaleSetCostLastMonth",
				((resourceGroupRecord.GetProperty("AZScaleSetCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZDiskCostLastMonth",
				((resourceGroupRecord.GetProperty("AZDiskCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZStorageAccountsCostLastMonth",
				((resourceGroupRecord.GetProperty("AZStorageAccountsCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZCostLastMonth",
				((resourceGroupRecord.GetProperty("AZCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZPublicIpCostLastMonth",
				((resourceGroupRecord.GetProperty("AZPublicIpCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZNetworkSecurityGroupsCostLastMonth",
				((resourceGroupRecord.GetProperty("AZNetworkSecurityGroupsCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZNetworkWatcherCostLastMonth",
				((resourceGroupRecord.GetProperty("AZNetworkWatcherCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZApplicationInsightsCostLastMonth",
				((resourceGroupRecord.GetProperty("AZApplicationInsightsCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZLogAnalyticsCostLastMonth",
				((resourceGroupRecord.GetProperty("AZLogAnalyticsCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZEventHubCostLastMonth",
				((resourceGroupRecord.GetProperty("AZEventHubCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZAutomationAccountCostLastMonth",
				((resourceGroupRecord.GetProperty("AZAutomationAccountCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZSqlServerCostLastMonth",
				((resourceGroupRecord.GetProperty("AZSqlServerCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZKeyVaultCostLastMonth",
				((resourceGroupRecord.GetProperty("AZKeyVaultCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZAppServiceCostLastMonth",
				((resourceGroupRecord.GetProperty("AZAppServiceCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZAppServicePlanCostLastMonth",
				((resourceGroupRecord.GetProperty("AZAppServicePlanCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZComputeGalleryCostLastMonth",
				((resourceGroupRecord.GetProperty("AZComputeGalleryCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZDDoSProtectionPlanCostLastMonth",
				((resourceGroupRecord.GetProperty("AZDDoSProtectionPlanCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZComputeImagesCostLastMonth",
				((resourceGroupRecord.GetProperty("AZComputeImagesCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZNetAppFilesCostLastMonth",
				((resourceGroupRecord.GetProperty("AZNetAppFilesCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZBastionCostLastMonth",
				((resourceGroupRecord.GetProperty("AZBastionCostLastMonth")) as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZNetworkGatewayCostLastMonth",
				((resourceGroupRecord.GetProperty("AZNetworkGatewayCostLastMonth")) as PerfCounter)?.Stat());

		//Forecast cost----------------------
		resourceGroupStatsRecord.AddOrUpdateProperty("AZForecastCost", ((resourceGroupRecord.GetProperty("AZForecastCost")) as PerfCounter)?.Stat());

		// Host pools are matched by exact ParentPath equality, which is case-sensitive. Session
		// hosts, by contrast, are matched with a lower-cased prefix test.
		var resourceGroupHostPools = recordsDB.QueryTable<paAvdHostPoolRecord>("AvdHostPools")?
				.Where(record => record.ParentPath == resourceGroupRecord.Path)
				.ToList();
		// Each of the four per-pool cost fields is projected out of the matched pools and combined
		// with AggSum.
		resourceGroupStatsRecord.AddOrUpdateProperty("AvdMachineCost", resourceGroupHostPools.Select(x => x.AvdMachineCost).AggSum());
		resourceGroupStatsRecord.AddOrUpdateProperty("AvdTotalDiskCost", resourceGroupHostPools.Select(x => x.TotalDiskCost).AggSum());
		resourceGroupStatsRecord.AddOrUpdateProperty("AvdOsDiskCost", resourceGroupHostPools.Select(x => x.OsDiskCost).AggSum());
		resourceGroupStatsRecord.AddOrUpdateProperty("AvdDataDiskCost", resourceGroupHostPools.Select(x => x.DataDiskCost).AggSum());
		// Descriptive fields are copied with a typed GetPropertyData read rather than as counters.
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureTags", resourceGroupRecord.GetPropertyData<string>("AzureTags"));
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureType", resourceGroupRecord.GetPropertyData<AzureCommon.AzureObjects.AzureType>("AzureType"));
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureID", resourceGroupRecord.GetPropertyData<string>("AzureID"));
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureLocation", resourceGroupRecord.GetPropertyData<string>("AzureLocation"));
		resourceGroupStatsRecord.AddOrUpdateProperty("AzureCurrency", resourceGroupRecord.GetPropertyData<string>("AzureCurrency"));
		resourceGroupStatsRecord.AddOrUpdateProperty("ConnectionId", resourceGroupRecord.GetPropertyData<string>("ConnectionId"));
		// The AVD limit-warning counts and the workspace, application group, host pool, machine
		// and session counters are copied straight from the group, not computed from the queried
		// tables.
		resourceGroupStatsRecord.AddOrUpdateProperty("AvdWorkspacesSrvLimitWarnCount", (resourceGroupRecord.GetProperty("AvdWorkspacesSrvLimitWarnCount") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AvdHostPoolsSrvLimitWarnCount", (resourceGroupRecord.GetProperty("AvdHostPoolsSrvLimitWarnCount") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AvdAppGroupsSrvLimitWarnCount", (resourceGroupRecord.GetProperty("AvdAppGroupsSrvLimitWarnCount") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AvdWorkspaceCount", (resourceGroupRecord.GetProperty("AvdWorkspaceCount") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AvdApplicationGroupCount", (resourceGroupRecord.GetProperty("AvdApplicationGroupCount") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AvdRemoteAppCount", (resourceGroupRecord.GetProperty("AvdRemoteAppCount") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AvdHostPoolCount", (resourceGroupRecord.GetProperty("AvdHostPoolCount") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AvdMachines", (resourceGroupRecord.GetProperty("AvdMachines") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AvdUserSessionCount", (resourceGroupRecord.GetProperty("AvdUserSessionCount") as PerfCounter)?.Stat());
		// Each session host must hold AVD_MANAGED as a boxed bool. Hosts for which it is false are
		// counted as unmanaged sessions.
		resourceGroupStatsRecord.AddOrUpdateProperty("UnmanagedAvdSessions",
				resourceGroupAvdSessionHosts.Count(sessionHost => !(bool)sessionHost.GetProperty(ZalriVioPropertyConsts.AVD_MANAGED)).Stat());
		// This is the number of hosts matched by the path-prefix query, and it is the denominator
		// of the short-path percentage.
		var sessionHostCount = resourceGroupAvdSessionHosts.Count();
		// The short-path property is unboxed as a bool and counted per host, so this is the number
		// of hosts where it is true, not a sum of sessions.
		var shortPathSessionCount = resourceGroupAvdSessionHosts.Count(sessionHost => (bool)sessionHost.GetProperty(ZalriVioPropertyConsts.AZURE_AVD_SHORTPATH_SESSION_COUNT));
		resourceGroupStatsRecord.AddOrUpdateProperty("AvdShortPathSessionsCount", shortPathSessionCount.Stat());
		// With zero matched hosts, 0 is stored and GetPercentage is never called with a zero
		// denominator.
		resourceGroupStatsRecord.AddOrUpdateProperty("AvdShortPathSessionsPercentage", sessionHostCount > 0
					? shortPathSessionCount
						.GetPercentage(sessionHostCount)
						.Stat()
					: 0.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AvdActiveSessionCount", (resourceGroupRecord.GetProperty("AvdActiveSessionCount") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AvdAvailableSessionHosts", (resourceGroupRecord.GetProperty("AvdAvailableSessionHosts") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AvdRunningSessionHosts", (resourceGroupRecord.GetProperty("AvdRunningSessionHosts") as PerfCounter)?.Stat());
		// The bandwidth cost counters are copied one to one, with null stored when a property is
		// missing or is not a PerfCounter.
		resourceGroupStatsRecord.AddOrUpdateProperty("AZInterContinentalBandwidthCost", (resourceGroupRecord.GetProperty("AZInterContinentalBandwidthCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZInterRegionBandwidthCost", (resourceGroupRecord.GetProperty("AZInterRegionBandwidthCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZGlobalNetworkRoutingBandwidthIngressCost", (resourceGroupRecord.GetProperty("AZGlobalNetworkRoutingBandwidthIngressCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZGlobalNetworkRoutingBandwidthEgressCost", (resourceGroupRecord.GetProperty("AZGlobalNetworkRoutingBandwidthEgressCost") as PerfCounter)?.Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("AZTotalBandwidthCost", (resourceGroupRecord.GetProperty("AZTotalBandwidthCost") as PerfCounter)?.Stat());
		var severity = resourceGroupRecord.RecordSeverityLevel;
		// Returns 1 only for the level that equals the group's severity. For example, High gives
		// Low 0, Mid 0, High 1 and Critical 0, and a severity outside these four levels leaves all
		// four at 0.
		Func<eRecordSeverityLevel, int> severityCount = level => severity == level ? 1 : 0;
		resourceGroupStatsRecord.AddOrUpdateProperty("LowStressedResourceGroupCount", severityCount(eRecordSeverityLevel.Low).Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("MidStressedResourceGroupCount", severityCount(eRecordSeverityLevel.Medium).Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("HighStressedResourceGroupCount", severityCount(eRecordSeverityLevel.High).Stat());
		resourceGroupStatsRecord.AddOrUpdateProperty("CriticalStressedResourceGroupCount", severityCount(eRecordSeverityLevel.Critical).Stat());
		// The group's Path becomes the record id, which ties these stats to the group they were
		// built from.
		resourceGroupStatsRecord.WriteId(resourceGroupRecord.Path);
		return resourceGroupStatsRecord;
		}
	}
}
