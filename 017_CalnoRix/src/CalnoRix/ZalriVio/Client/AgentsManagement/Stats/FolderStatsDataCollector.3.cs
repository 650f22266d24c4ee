/*
 * Turns collected records into statistics records, each a new ZalriVioRecordData tagged with the
 * shared STATS name, whose properties are numeric values wrapped by Stat(). Logical disks are
 * reduced to totals, a single machine is flattened into per-machine counters, and associated
 * sessions are counted by severity and by session source. Apart from STATS, the methods share no
 * state, so they can be called in any order and each call returns a record the caller then owns.
 */
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.ZalriVio.Schema;
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public partial class FolderStatsDataCollector
    {
        #region Private

        /// <summary>
        /// Pairs every record with the same propertyKey, so grouping produces one group holding all
        /// records under that key. An empty input produces no groups at all rather than an empty
        /// one.
        /// </summary>
        private IEnumerable<IGrouping<string, T>> GroupRecordsByKey<T>(IEnumerable<T> records, string propertyKey) where T : paRecord
        {

            return records.Select((record) => new Tuple<string, T>(propertyKey, record)).GroupBy(group => group.Item1, group => { return group.Item2; }).Where(group => group.Count() > 0);
        }

        /// <summary>
        /// Only disks whose Type is LocalDisk count toward any of the three totals. For example,
        /// local disks with 10 and 20 free plus one disk of another type give LogicalDisksFreeSpace
        /// 30 and LogicalDisksCount 2. No disks gives zeros, and the record's ID is an empty
        /// string.
        /// </summary>
        private ZalriVioRecordData BuildLogicalDiskStats(IEnumerable<paLogicalDiskRecord> disks)
        {
            var data = new ZalriVioRecordData(STATS, string.Empty);
            // Materialised once so the two sums and the count all read the same filtered list
            // instead of re-running the query.
            var logical = disks.Where(diskRecord => LogicalDiskType.LocalDisk == diskRecord.Type).ToList();
            var freeSpace = logical.Sum(disk => disk.FreeSpace);
            data.AddOrUpdateProperty("LogicalDisksFreeSpace", freeSpace.Stat());
            var size = logical.Sum(disk => disk.Capacity);
            data.AddOrUpdateProperty("LogicalDisksCapacity", size.Stat());
            var count = logical.Count;
            data.AddOrUpdateProperty("LogicalDisksCount", count.Stat());
            return data;
        }

        /// <summary>
        /// Returns one machine's contribution, keyed by its ID, with counters of 1 or 0 so that
        /// summing records across machines yields totals. Only Machines, ManagedComputerCount and
        /// OnlineMachines are written for a machine that is not ready. Every other property is
        /// written only when IsReady is true.
        /// </summary>
        private ZalriVioRecordData BuildMachineStats(paMachineRecord machine)
        {
            var machineData = new ZalriVioRecordData(STATS, machine.ID);

            machineData.AddOrUpdateProperty("Machines", 1.Stat());
            machineData.AddOrUpdateProperty(nameof(ZalriVioRecordData.ManagedComputerCount), 1.Stat());
            // Written as 0 before the readiness check so an offline machine still reports the key.
            // For a ready machine, nameof gives the same "OnlineMachines" key that the literal
            // below overwrites with 1.
            machineData.AddOrUpdateProperty(nameof(ZalriVioRecordData.OnlineMachines), 0.Stat());

            if (machine.IsReady)
            {
                var data = machine.GetData();
                machineData.AddOrUpdateProperty("OnlineMachines", 1.Stat());
                machineData.AddOrUpdateProperty(nameof(ZalriVioRecordData.AvdMachinesWithRDPShortpathSupportForManagedNetworks),
                    data.AvdRdpShortpathForManagedNetworks ? 1.Stat(): 0.Stat());
                machineData.AddOrUpdateProperty(nameof(ZalriVioRecordData.AvdMachinesWithRDPShortpathSupportForPublicNetworks),
                    data.AvdRdpShortpathForPublicNetworks ? 1.Stat() : 0.Stat());
                machineData.AddOrUpdateProperty(nameof(ZalriVioRecordData.CitrixLicenseServersCount),
                    data.IsCitrixLicenseServer ? 1.Stat() : 0.Stat());


                machineData.AddOrUpdateProperty("FsLogixContainerCount", data.FsLogixContainerCount.Stat());
                machineData.AddOrUpdateProperty("FsLogixTotalContainerSize", data.FsLogixTotalContainerSize.Stat());
                machineData.AddOrUpdateProperty("FsLogixTotalOverProvisionedSize", data.FsLogixTotalOverProvisionedSize.Stat());
                machineData.AddOrUpdateProperty("FsLogixAverageMountTime", data.FsLogixAverageMountTime.Stat());

                machineData.AddOrUpdateProperty("FsLogixPercentSuccessfulDiskCompactionEvents", data.FsLogixPercentSuccessfulDiskCompactionEvents.Stat());

                machineData.AddOrUpdateProperty("FsLogixTotalDiskCompactionEvents", data.FsLogixTotalDiskCompactionEvents.Stat());

                machineData.AddOrUpdateProperty("FsLogixPercentageHealthyProfileContainers", data.FsLogixPercentageHealthyProfileContainers.Stat());

                machineData.AddOrUpdateProperty("FsLogixProfileContainerCount", data.FsLogixProfileContainerCount.Stat());

                machineData.AddOrUpdateProperty("FsLogixProfileContainersAverageMountTime", data.FsLogixProfileContainersAverageMountTime.Stat());

                machineData.AddOrUpdateProperty("FsLogixTotalProfileContainerSize", data.FsLogixTotalProfileContainerSize.Stat());

                machineData.AddOrUpdateProperty("FsLogixPercentageHealthyOfficeContainers", data.FsLogixPercentageHealthyOfficeContainers.Stat());

                machineData.AddOrUpdateProperty("FsLogixOfficeContainerCount", data.FsLogixOfficeContainerCount.Stat());

                machineData.AddOrUpdateProperty("FsLogixOfficeContainersAverageMountTime", data.FsLogixOfficeContainersAverageMountTime.Stat());

                machineData.AddOrUpdateProperty("FsLogixTotalOfficeContainerSize", data.FsLogixTotalOfficeContainerSize.Stat());

                machineData.AddOrUpdateProperty("FsLogixPercentageEnforcedAppMaskingRules", data.FsLogixPercentageEnforcedAppMaskingRules.Stat());

                // Turns a percentage back into a count. For example, 80 percent healthy of 5
                // office containers gives 80 × 5 / 100 = 4. The float cast keeps fractions, so 50
                // percent of 3 gives 1.5 instead of an integer-truncated 1.
                machineData.AddOrUpdateProperty("FsLogixHealthyOfficeContainerCount", ((float)data.FsLogixPercentageHealthyOfficeContainers * data.FsLogixOfficeContainerCount / 100f).Stat());

                machineData.AddOrUpdateProperty("FsLogixHealthyProfileContainerCount", ((float)data.FsLogixPercentageHealthyProfileContainers * data.FsLogixProfileContainerCount / 100f).Stat());

                // Same derivation from the success percentage and the total event count. For
                // example, 25 percent of 8 compaction events gives 2.
                machineData.AddOrUpdateProperty("FsLogixSuccessfulDiskCompactionEventCount", ((float)data.FsLogixPercentSuccessfulDiskCompactionEvents * data.FsLogixTotalDiskCompactionEvents / 100f).Stat());

                machineData.AddOrUpdateProperty("FsLogixEnforcedAppMaskingRuleCount", data.FsLogixAppMaskingEnforcedRules.Stat());

                machineData.AddOrUpdateProperty("FsLogixAppMaskingRuleCount", data.FsLogixAppMaskingRules.Stat());

                machineData.AddOrUpdateProperty("FsLogixOfficeLogSize", data.FsLogixOfficeLogSize.Stat());

                machineData.AddOrUpdateProperty("FsLogixProfileLogSize", data.FsLogixProfileLogSize.Stat());

                machineData.AddOrUpdateProperty("Sessions", data.TotalSessions.Stat());
                machineData.AddOrUpdateProperty("Processes", data.TotalProcesses.Stat());
                machineData.AddOrUpdateProperty("MonitoredProcesses", data.TotalMonitoredProcesses.Stat());
                machineData.AddOrUpdateProperty("UserSessions", data.UserSessions.Stat());

                machineData.AddOrUpdateProperty("ClientSessionsCount", data.ClientMetricsSessionsCount.Stat());
                machineData.AddOrUpdateProperty("CPU", data.CPUUsage.Stat());
                machineData.AddOrUpdateProperty("PageFaultPerSec", data.PFPerSec.Stat());
                machineData.AddOrUpdateProperty("AverageGPUUsage", data.GPUUsage.Stat());
                machineData.AddOrUpdateProperty("AverageGPUFrameBufferUsage", data.GPUFrameBufferUsage.Stat());
                machineData.AddOrUpdateProperty("ComputerNetTotal", data.NetTotalData.fAvarageInHistory.Stat());
                machineData.AddOrUpdateProperty("AverageComputerMemoryUtilization", data.MemoryInUse.Stat());
                machineData.AddOrUpdateProperty("ComputerDiskTransfersSec", data.DiskTransfersPerSec.Stat());
                // Read and write latency are combined into one value with AggSum rather than
                // stored as two separate properties.
                machineData.AddOrUpdateProperty("ComputerDiskIOAvgLatency", new[] {
                    data.AvgDiskReadPerSec.Stat(),
                    data.AvgDiskWritePerSec.Stat()
                }.AggSum());

                // SourceName is only set for Linux records with a non-empty source name, so other
                // machines have no such property at all.
                if (machine is paLinuxComputerRecord linux)
                {
                    if(!string.IsNullOrEmpty(linux.CurrentInfoSourceName))
                    {
                        machineData.AddOrUpdateProperty("SourceName", linux.CurrentInfoSourceName);
                    }
                }

                // Only a machine with a GPU writes this key; no zero is written otherwise.
                if (data.HasGPU)
                {
                    machineData.AddOrUpdateProperty("ComputerswithGPU", 1.Stat());
                }

                // The order of these names must match the indexes chosen in the switch below, from
                // low (0) to critical (3).
                var metrics = new[] {
                    "LowStressedComputers", "MidStressedComputers", "HighStressedComputers", "CriticalStressedComputers"
                };
                // Stays -1 for any severity other than the four handled cases, and then no index
                // matches, so all four stress counters become 0.
                var metricsToAdd = -1;
                switch (machine.RecordSeverityLevel)
                {
                    case eRecordSeverityLevel.Low:
                        metricsToAdd = 0;
                        break;
                    case eRecordSeverityLevel.Medium:
                        metricsToAdd = 1;
                        break;
                    case eRecordSeverityLevel.High:
                        metricsToAdd = 2;
                        break;
                    case eRecordSeverityLevel.Critical:
                        metricsToAdd = 3;
                        break;
                }

                // Writes exactly one 1 and three 0s. For example, High severity selects index 2,
                // giving HighStressedComputers 1 and the other three 0.
                for (var i = 0; i < metrics.Length; i++)
                {
                    var stat = 0;
                    if (i == metricsToAdd)
                    {
                        stat = 1;
                    }

                    machineData.AddOrUpdateProperty(metrics[i], stat.Stat());
                }

                var sessionsDistribution = machine.SessionsSeverityDistribution;
                var clientMetricsSessionsDistribution = machine.SessionsClientMetricsSeverityDistribution;
                var processesDistribution = machine.ProcessesSeverityDistribution;
                var diskDistribution = machine.LogicalDisksSeverityDistribution;


                // The session, process and disk distributions are indexed by each severity level,
                // and the code reads Count on every entry without checking that the key exists.
                machineData.AddOrUpdateProperty("LowStressedSessions", sessionsDistribution[eRecordSeverityLevel.Low].Count.Stat());
                machineData.AddOrUpdateProperty("MidStressedSessions", sessionsDistribution[eRecordSeverityLevel.Medium].Count.Stat());
                machineData.AddOrUpdateProperty("HighStressedSessions", sessionsDistribution[eRecordSeverityLevel.High].Count.Stat());
                machineData.AddOrUpdateProperty("CriticalStressedSessions", sessionsDistribution[eRecordSeverityLevel.Critical].Count.Stat());
                // Client-metric sessions use the three eScoringValue levels, and Low is reported
                // under the NoStressedClientSessions name.
                machineData.AddOrUpdateProperty(nameof(ZalriVioRecordData.NoStressedClientSessions), clientMetricsSessionsDistribution[eScoringValue.Low].Count.Stat());
                machineData.AddOrUpdateProperty(nameof(ZalriVioRecordData.MidStressedClientSessions), clientMetricsSessionsDistribution[eScoringValue.Mid].Count.Stat());
                machineData.AddOrUpdateProperty(nameof(ZalriVioRecordData.HighStressedClientSessions), clientMetricsSessionsDistribution[eScoringValue.High].Count.Stat());

                machineData.AddOrUpdateProperty("LowStressedProcesses", processesDistribution[eRecordSeverityLevel.Low].Count.Stat());
                machineData.AddOrUpdateProperty("MidStressedProcesses", processesDistribution[eRecordSeverityLevel.Medium].Count.Stat());
                machineData.AddOrUpdateProperty("HighStressedProcesses", processesDistribution[eRecordSeverityLevel.High].Count.Stat());
                machineData.AddOrUpdateProperty("CriticalStressedProcesses", processesDistribution[eRecordSeverityLevel.Critical].Count.Stat());

                machineData.AddOrUpdateProperty("LowStressedLogicalDisks", diskDistribution[eRecordSeverityLevel.Low].Count.Stat());
                machineData.AddOrUpdateProperty("MidStressedLogicalDisks", diskDistribution[eRecordSeverityLevel.Medium].Count.Stat());
                machineData.AddOrUpdateProperty("HighStressedLogicalDisks", diskDistribution[eRecordSeverityLevel.High].Count.Stat());
                machineData.AddOrUpdateProperty("CriticalStressedLogicalDisks", diskDistribution[eRecordSeverityLevel.Critical].Count.Stat());
                machineData.AddOrUpdateProperty("AppLoadTime", machine.Stat("AppLoadTime"));

                // Min, Max and Avg all get the same per-machine session total, so they only
                // diverge once records from several machines are combined.
                machineData.AddOrUpdateProperty("MinSessionPerComputer", data.TotalSessions.Stat());
                machineData.AddOrUpdateProperty("MaxSessionPerComputer", data.TotalSessions.Stat());
                machineData.AddOrUpdateProperty("AvgSessionPerComputer", data.TotalSessions.Stat());
            }
            return machineData;
        }

        /// <summary>
        /// Expects every input record to be an AssociationRecord. Cast fails when the query is
        /// enumerated if one is not. The second member of each association is used, keeping only
        /// sessions and applications. Empty input after filtering returns a record with no
        /// properties.
        /// </summary>
        private ZalriVioRecordData BuildUserSessionStats(IEnumerable<paRecord> records)
        {
            const byte NO_STRESSED = 0x1;
            const byte MED_STRESSED = 0x2;
            const byte HIGH_STRESSED = 0x4;

            var result = new ZalriVioRecordData(STATS, string.Empty);
            // This is a lazy query, so each Any, Count and Where below re-runs the cast and filter
            // over the original input.
            records = records.Cast<AssociationRecord>().Select(each => each.SecondMember).Where(it => it is paSessionRecord || it is paApplicationRecord);
            if (records == null || (records.Any() == false))
                return result;

            // user sessions
            AddRecordsBySeverity(
                records,
                result,
                "LowStressedUserSessions",
                "MedStressedUserSessions",
                "HighStressedUserSessions",
                "CriticalStressedUserSessions");

            result.AddOrUpdateProperty("TotalUserSessions", records.Count().Stat());

            // managed user sessions
            var managedUserSession = records.Where(it => (it as paSessionRecord).IsManaged);
            // The severity counts and the ManagedUserSessions total are only written when at least
            // one managed session exists. Otherwise those keys are absent rather than zero.
            if(managedUserSession != null)
            {
                if (managedUserSession.Any())
                {
                    AddRecordsBySeverity(
                        managedUserSession,
                        result,
                        "LowStressedManagedUserSessions",
                        "MedStressedManagedUserSessions",
                        "HighStressedManagedUserSessions",
                        "CriticalStressedManagedUserSessions");
                    result.AddOrUpdateProperty("ManagedUserSessions", managedUserSession.Count().Stat());
                }
            }

            // hosted sessions
            var hostedRemoteSessions = records.Where(it => it is paSessionRecord && ((paSessionRecord)it).Source == paSessionRecord.SOURCE_HOSTED)?.GroupBy(it => ((paSessionRecord)it).Model == paSessionRecord.MODEL_UNKNOWN)?.ToDictionary(it => it.Key, it => it.ToList());
            var hostedSessions = hostedRemoteSessions?.GetValueOrDefault(true);
            var remoteSessions = hostedRemoteSessions?.GetValueOrDefault(false);
            // Returns as soon as hosted sessions exist, so the Xd and AVD counters are not written
            // in that case. For example, 3 unknown-model hosted sessions plus 2 AVD sessions
            // produce HzUserSessions 3 and no Avd keys.
            if (hostedSessions != null && hostedSessions.Any()) // Hosted sessions.
            {
                AddRecordsBySeverity(
                    hostedSessions,
                    result,
                    "HzLowStressedSessions",
                    "HzMedStressedSessions",
                    "HzHighStressedSessions",
                    "HzCriticalStressedSessions");

                result.AddOrUpdateProperty("HzUserSessions", hostedSessions.Count().Stat());
                return result;
            }

            // Non Hosted sessions. (unknown or xd)
            if (remoteSessions != null && remoteSessions.Any())
            {
                AddRecordsBySeverity(
                    remoteSessions,
                    result,
                    "XdLowStressedSessions",
                    "XdMedStressedSessions",
                    "XdHighStressedSessions",
                    "XdCriticalStressedSessions");

                result.AddOrUpdateProperty("XdUserSessions", remoteSessions.Count().Stat());
                return result;
            }

            // AVD sessions
            var avdSessions = records.Where(it => it is paSessionRecord && ((paSessionRecord)it).Source == paSessionRecord.SOURCE_AVD);
            if (avdSessions != null && avdSessions.Any())
            {
                AddRecordsBySeverity(
                    avdSessions,
                    result,
                    "AvdLowStressedSessions",
                    "AvdMedStressedSessions",
                    "AvdHighStressedSessions",
                    "AvdCriticalStressedSessions");

                result.AddOrUpdateProperty("AvdUserSessions", avdSessions.Count().Stat());
            }

            return result;
        }

        #endregion
    }
}
