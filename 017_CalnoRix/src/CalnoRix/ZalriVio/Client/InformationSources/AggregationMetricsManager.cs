/*
 * Rolls machine and session counters up into published-application process group records, builds
 * folder records from precomputed folder statistics, and sets hypervisor limit flags.
 * UpdatePublishedApps reads the cached ProcessGroups records from recordsDB and resolves their
 * listed machine and session IDs to records. It computes averages through ApplyProcessGroupMetrics
 * and SetPublishedAppsMetrics, appends each resulting update to the caller's transaction, runs
 * OnBeforeCommit and then commits. CreateFolderUpdate copies a FolderStat into one record update
 * and, for composite stats, rewrites session and machine totals to include unmanaged sources.
 * UpdateHypervisorLimits compares connection totals against configured maxima and queues flag
 * updates through the shared tree item dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Text.RegularExpressions;

using log4net;

using CalnoRix.General;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema.Adapters;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class AggregationMetricsManager : IAggregationMetricsManager
    {
        /// <summary>
        /// The logger is named by the full type name string, so log configuration for that name
        /// controls what this class writes.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.InformationSources.AggregationMetricsManager");

        /// <summary>
        /// The "hzSource" value of machines that come from the Remote Desktop Services source.
        /// </summary>
        private const string RdsServiceName = "Remote Desktop Services";

        /// <summary>
        /// Serialises commits and the start of the aggregation loop.
        /// </summary>
        protected readonly object syncRoot = new object();

        /// <summary>
        /// Cancels the aggregation passes; a cancelled source is replaced when the loop starts again.
        /// </summary>
        protected CancellationTokenSource cancel = new CancellationTokenSource();

        /// <summary>
        /// Builds one update for each cached ProcessGroups record that passes the focus filter and
        /// has a published-app machine or session list, adds it to allUpdates, appends it to the
        /// transaction, and then commits. Any exception is logged and swallowed, so a failure part
        /// way skips OnBeforeCommit and the commit for the whole pass, while allUpdates keeps the
        /// updates added so far.
        /// </summary>
        protected void UpdatePublishedApps(List<paRecord> machines
                                        , Dictionary<string, paRecord> deliveryGroups
                                        , CancellationToken token
                                        , List<ZalriVioRecordData> allUpdates
                                        , DBTransaction transaction
                                        , Regex focusRegex)
        {
            try
            {
                var dgMachines = new Dictionary<string, List<paRecord>>();
                // Cached ProcessGroups records drive the pass. When there are none, the lookups
                // are skipped, but OnBeforeCommit and CommitTransaction still run with whatever
                // allUpdates and the transaction already hold.
                var cachedSessions = recordsDB.Query(new ResourceDescriptor("ProcessGroups", RecordsDBQueryType.Records)).Cast<paRecord>().ToList();
                var cachedComputers = new Dictionary<string, paRecord>();
                if (cachedSessions.Any())
                {
                    #region fill cache of computers
                    // Ready machines are indexed by their agent ID so the comma-separated ID lists
                    // on process groups can be resolved by dictionary lookup. Machines with no ID
                    // or not ready are left out, and for a repeated ID the first machine seen
                    // wins.
                    foreach (paMachineRecord machine in machines.OfType<paMachineRecord>())
                    {
                        // Machines whose hzSource is the Remote Desktop Services source are keyed
                        // by HzMachineGuid, all others by VDAID.
                        var vdaId = Convert.ToString(machine.GetProperty("hzSource"))
                                    .Equals(RdsServiceName) ? "HzMachineGuid" : "VDAID";
                        var maId = Convert.ToString(machine.GetProperty(vdaId));
                        if (!string.IsNullOrEmpty(maId)
                            && !cachedComputers.ContainsKey(maId)
                            && machine.IsReady)
                        {
                            cachedComputers.Add(maId, machine);
                        }
                    }
                    #endregion

                    #region update properties of delivery group according to its machines
                    foreach (paRecord disktop in cachedSessions)
                    {
                        // Records with no folder path matching focusRegex produce no update.
                        if (!MatchesFocusPath(disktop, focusRegex))
                        {
                            continue;
                        }

                        var update = CreateRecordDataEx(disktop);
                        // The group's own ID keys dgMachines and becomes the fallback RecordId in
                        // SetPublishedAppsMetrics.
                        string maId = disktop.ID;

                        // A comma-separated list of machine IDs. Empty entries are dropped by the
                        // split, and IDs absent from cachedComputers (unknown, not ready or
                        // without an ID) are skipped, so they lower the ratio computed against the
                        // Machines counter.
                        var publishedAppMachinesIds = Convert.ToString(disktop.GetProperty("XdPublishedAppsRunningOnList"));

                        if (!string.IsNullOrEmpty(publishedAppMachinesIds))
                        {
                            PerfData machinesCount = disktop.GetProperty("Machines") as PerfData;
                            // Add throws on a repeated group ID; the outer catch then logs it and
                            // the pass ends without a commit.
                            dgMachines.Add(maId, new List<paRecord>());

                            foreach (string id in publishedAppMachinesIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                paRecord machine;
                                if (cachedComputers.TryGetValue(id, out machine))
                                {
                                    dgMachines[maId].Add(machine);
                                }
                            }

                            // The current value of the group's Machines counter is the denominator
                            // for the managed-computers ratio.
                            update = ApplyProcessGroupMetrics(update, dgMachines[maId], machinesCount.fCurrentValue);
                        }

                        // XDPubAppSessions holds comma-separated session keys, each matched
                        // against the InternalSessionKeyString property of Sessions records.
                        var publishedAppSessionsIds = Convert.ToString(disktop.GetProperty("XDPubAppSessions"));

                        if (!string.IsNullOrEmpty(publishedAppSessionsIds))
                        {
                            string[] sessionKeys = publishedAppSessionsIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                            var sessionRecords = new List<paRecord>();

                            foreach (string sessionKey in sessionKeys)
                            {
                                // One query runs per key. A null result is skipped, and a key that
                                // matches several records contributes all of them to the averages.
                                var result = recordsDB.QueryRecordsByPropertyValue("Sessions", "InternalSessionKeyString", sessionKey);

                                if (result != null)
                                {
                                    sessionRecords.AddMany(result);
                                }
                            }

                            SetPublishedAppsMetrics(update, sessionRecords, maId);
                        }

                        // Only updates with a RecordId are kept. SetPublishedAppsMetrics assigns
                        // the group ID when sessions were found; otherwise the ID is whatever
                        // CreateRecordDataEx set.
                        if (update.RecordId != null)
                        {
                            allUpdates.Add(update);
                            AppendUpdate(transaction, update);
                        }
                    }
                    #endregion

                }
                // OnBeforeCommit runs before the transaction is committed and sees every update
                // gathered in this pass, along with the ProcessGroups table name.
                OnBeforeCommit(allUpdates, transaction, new string[1] { "ProcessGroups" });
                CommitTransaction(token, transaction);
            }
            catch (Exception e)
            {
                Log.Error(sxDebug.GetRecursiveException(e));
            }
        }

        /// <summary>
        /// Returns true as soon as one of the record's folder paths matches focusRegex. Null and
        /// empty paths are skipped, so a record with no non-empty path never matches. IsMatch finds
        /// a match anywhere in the path unless the pattern is anchored.
        /// </summary>
        private bool MatchesFocusPath(paRecord record, Regex focusRegex)
        {
            foreach (string currPath in record.GetFolderPaths())
            {
                switch (currPath)
                {
                    case null:
                    case "":
                        continue;
                }

                if (focusRegex.IsMatch(currPath))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Averages SessionBandwidth and SessionLatency over the given sessions and writes the
        /// results as XDPubAppsAvgBandwidth and XDPubAppsAvgLatency. With no sessions, both are set
        /// to PerfData.NA and RecordId is left as it was. Example: two sessions with bandwidth 100
        /// and 300 and latency 20 and 40 give 200 and 30.
        /// </summary>
        private void SetPublishedAppsMetrics(ZalriVioRecordData update, List<paRecord> deliveryGroupSessions, string guidField)
        {
            switch (deliveryGroupSessions.Count)
            {
                case 0:
                    update.AddOrUpdateProperty("XDPubAppsAvgBandwidth", PerfData.NA);
                    update.AddOrUpdateProperty("XDPubAppsAvgLatency", PerfData.NA);
                    return;
            }
            float avgBandwidth = 0;
            float avgLatency = 0;
            // Giving the update the group ID lets the caller keep it even when CreateRecordDataEx
            // left RecordId unset.
            if (update.RecordId == null)
            {
                update.RecordId = guidField;
            }
            foreach (paRecord session in deliveryGroupSessions)
            {
                // Each session must expose both counters as PerfData; their current values are
                // summed here and divided below.
                avgBandwidth += (session.GetProperty("SessionBandwidth") as PerfData).fCurrentValue;
                avgLatency += (session.GetProperty("SessionLatency") as PerfData).fCurrentValue;
            }
            int count = deliveryGroupSessions.Count;
            switch (count)
            {
                case int n when (n <= 0):
                    //Both are already filled with 0 value
                    break;
                default:
                    avgBandwidth /= count;
                    avgLatency /= count;
                    break;
            }
            update.AddOrUpdateProperty("XDPubAppsAvgBandwidth", CreatePerfData2(avgBandwidth));
            update.AddOrUpdateProperty("XDPubAppsAvgLatency", CreatePerfData2(avgLatency));
        }

        /// <summary>
        /// Sets the target table to ProcessGroups and averages CPU, memory, disk and network over
        /// the resolved machines. With no resolved machines, every output, including the ratio,
        /// becomes PerfData.NA.
        /// </summary>
        private ZalriVioRecordData ApplyProcessGroupMetrics(ZalriVioRecordData update, List<paRecord> machines, float originalMachinesCount)
        {
            update.TableName = "ProcessGroups";
            switch (machines.Count)
            {
                case 0:
                    update.AddOrUpdateProperty("XDApplicationAvgCpu", PerfData.NA);
                    update.AddOrUpdateProperty("XDApplicationAvgMemory", PerfData.NA);
                    update.AddOrUpdateProperty("XDApplicationAvgDiskOperations", PerfData.NA);
                    update.AddOrUpdateProperty("XDApplicationAvgNetwork", PerfData.NA);
                    update.AddOrUpdateProperty("XDRunningOnManagedComputersRatio", PerfData.NA);
                    return update;
            }
            // The fraction of the group's counted machines that were resolved, stored as a
            // percentage: 3 resolved against a Machines value of 4 gives 0.75, written as 75.
            // Because originalMachinesCount is a float, the division is not truncated. When the
            // counter is 0, the ratio property is not touched.
            var managedMachineRatio = originalMachinesCount == 0 ? 0 : machines.Count / originalMachinesCount;
            if (originalMachinesCount != 0)
            {
                update.AddOrUpdateProperty("XDRunningOnManagedComputersRatio",
                            new PerfCounterUpdateRequest(managedMachineRatio * 100, string.Empty));
            }

            float cpu = 0;
            float mem = 0;
            float diskAv = 0;
            float net = 0;
            foreach (paRecord machine in machines)
            {
                cpu += (machine.GetProperty("CPU") as PerfData).fCurrentValue;
                mem += (machine.GetProperty("MemoryInUse") as PerfData).fCurrentValue;
                float read = 0;
                float write = 0; 
                // Disk operations per machine are read plus write rates, so the stored value is
                // the average of those sums. Read 10 and write 5 on one machine, and read 20 and
                // write 5 on another, give (15 + 25) / 2 = 20.
                read = (machine.GetProperty("AvgDiskReadPerSec") as PerfData).fCurrentValue;
                write = (machine.GetProperty("AvgDiskWritePerSec") as PerfData).fCurrentValue;
                diskAv += read + write;
                net += (machine.GetProperty("NetTotalData") as PerfData).fCurrentValue;
            }

            float countFloat = (float)machines.Count;
            switch (machines.Count)
            {
                case int n when (n > 0):
                {
                    cpu /= countFloat;
                    mem /= countFloat;
                    diskAv /= countFloat;
                    net /= countFloat;
                    break;
                }
                default:
                    //All are already filled with 0 value
                    break;
            }

            update.AddOrUpdateProperty("XDApplicationAvgCpu", CreatePerfData2(cpu));
            update.AddOrUpdateProperty("XDApplicationAvgMemory", CreatePerfData2(mem));
            update.AddOrUpdateProperty("XDApplicationAvgDiskOperations", CreatePerfData2(diskAv));
            update.AddOrUpdateProperty("XDApplicationAvgNetwork", CreatePerfData2(net));
            return update;
        }

        /// <summary>
        /// Wraps a raw value as PerfData stamped with the local current time and an empty tag, the
        /// form in which the averages above are stored.
        /// </summary>
        private PerfData CreatePerfData2(float value)
        {
            return new PerfData()
            {
                LastValue = new HistoryValue() { Value = value, TimeStamp = DateTime.Now },
                Tag = string.Empty
            };
        }

        /// <summary>
        /// Sets flags on the connection's hypervisor attributes when the counts in calc exceed the
        /// configured maxima. Each comparison is strict, so a count equal to its maximum sets
        /// nothing. Flags are only set to true here, never cleared. Nothing happens when
        /// repositoryTreeAdapter is null.
        /// </summary>
        private void UpdateHypervisorLimits(paHypervisorConnection hc, ConnectionStats calc)
        {
            if (repositoryTreeAdapter == null)
            {
                return;
            }
            var hcAttributes = hc.HypervisorConfiguration;

            var attributes = hcAttributes.HypervisorAttributes;

            var dispatcher = CalnoRix.ZalriVio.CoreComponents.TreeItemUpdateDispatcher.Instance;
            // With no attributes yet, a default object is created for the comparison. Its
            // assignment is queued on the dispatcher ahead of the flag updates below, which reach
            // the attributes through item.HypervisorAttributes.
            if (attributes == null)
            {
                attributes = new cuHypervisorAttributes();
                dispatcher.QueueUpdate(hcAttributes, item => item.HypervisorAttributes = attributes);
            }

            if (calc.Hosts > attributes.MaxHostCount)
            {
                dispatcher.QueueUpdate(hcAttributes, item => item.HypervisorAttributes.MaxHostCountReached = true);
            }

            // The total computes on the connection are compared with MaxTotalVMCount; managed
            // computers are compared separately below.
            var totalVMs = calc.GetTotalComputes();
            if (totalVMs > hc.HypervisorAttributes.MaxTotalVMCount)
            {
                dispatcher.QueueUpdate(hcAttributes, item => item.HypervisorAttributes.MaxTotalVMCountReached = true);
            }

            if (calc.CPUSockets > hc.HypervisorAttributes.MaxTotalHostSockets)
            {
                dispatcher.QueueUpdate(hcAttributes, item => item.HypervisorAttributes.MaxTotalHostSocketsReached = true);
            }

            var managedVMCount = calc.Computers;
            if (managedVMCount > hc.HypervisorAttributes.MaxManagedVMCount)
            {
                dispatcher.QueueUpdate(hcAttributes, item => item.HypervisorAttributes.MaxManagedVMCountReached = true);
            }
        }
        /// <summary>
        /// Copies one FolderStat into an update for the folder record, then lets the connection,
        /// counter, AWS and NetScaler helpers add their metrics. When stat is composite, the block
        /// below then rewrites session and machine totals, replacing anything the helpers wrote to
        /// those properties.
        /// </summary>
        protected virtual ZalriVioRecordData CreateFolderUpdate(paTreeContainerEntityRecord record, FolderStat stat)
        {
            var result = CreateRecordData(record);
            var onlineComputes = stat.GetOnlineComputers();
            // Average sessions per online computer: 10 sessions on 4 online computers gives 2.5.
            // With no online computers, the value is 0 rather than a division by zero.
            var avgSessionPerComputer = onlineComputes > 0 ? (float)stat.GetSessions() / onlineComputes : 0.0f;
            result.AddOrUpdateProperty("CPU", stat.GetAvgCpu());
            result.AddOrUpdateProperty("PageFaultPerSec", stat.GetPageFaultsPerSec());
            result.AddOrUpdateProperty("OnlineMachines", stat.OnlineComputers);
            result.AddOrUpdateProperty("DisconnectedComputers", stat.GetDisconnectedComputers());
            result.AddOrUpdateProperty("LogonDurationAvg", stat.GetAvgLogonDuration());
            result.AddOrUpdateProperty("UserInputDelayAvg", stat.GetAvgUserInputDelay());
            result.AddOrUpdateProperty("AverageGPUUsage", stat.GetAvgGPUUsage());
            result.AddOrUpdateProperty("AverageGPUFrameBufferUsage", stat.GetAvgGPUFrameBufferUsage());
            result.AddOrUpdateProperty("ComputerswithGPU", stat.GPUComputers);
            result.AddOrUpdateProperty("ManagedComputerCount", stat.GetManagedComputes());
            result.AddOrUpdateProperty("Machines", stat.GetTotalComputes());
            result.AddOrUpdateProperty("Processes", stat.Processes);
            result.AddOrUpdateProperty("MonitoredProcesses", stat.MonitoredProcesses);
            result.AddOrUpdateProperty("Sessions", stat.GetSessions());
            result.AddOrUpdateProperty("UserSessions", stat.GetUserSessions());
            // A negative minimum is reported as 0.
            result.AddOrUpdateProperty("MinSessionPerComputer", stat.MinSessionPerComp < 0 ? 0 : stat.MinSessionPerComp);
            result.AddOrUpdateProperty("AvgSessionPerComputer", avgSessionPerComputer);
            result.AddOrUpdateProperty("MaxSessionPerComputer", stat.MaxSessionPerComp);
            // Each stress level is written as a share, via GetPercent, of the matching population:
            // online computers for machines, all sessions for sessions, client-metrics sessions
            // for client sessions, and the process count for processes.
            result.AddOrUpdateProperty("LowStressedComputers", stat.GetPercent(stat.MachineStress.Low, stat.OnlineComputers));
            result.AddOrUpdateProperty("MidStressedComputers", stat.GetPercent(stat.MachineStress.Medium, stat.OnlineComputers));
            result.AddOrUpdateProperty("HighStressedComputers", stat.GetPercent(stat.MachineStress.High, stat.OnlineComputers));
            result.AddOrUpdateProperty("CriticalStressedComputers", stat.GetPercent(stat.MachineStress.Critical, stat.OnlineComputers));
            result.AddOrUpdateProperty("LowStressedSessions", stat.GetPercent(stat.SessionsStress.Low, stat.GetSessions()));
            result.AddOrUpdateProperty("MidStressedSessions", stat.GetPercent(stat.SessionsStress.Medium, stat.GetSessions()));
            result.AddOrUpdateProperty("HighStressedSessions", stat.GetPercent(stat.SessionsStress.High, stat.GetSessions()));
            result.AddOrUpdateProperty("CriticalStressedSessions", stat.GetPercent(stat.SessionsStress.Critical, stat.GetSessions()));
            result.AddOrUpdateProperty("NoStressedClientSessions", stat.GetPercent(stat.ClientSessionsStress.Low, stat.GetClientMetricsSessionsCount()));
            result.AddOrUpdateProperty("MidStressedClientSessions", stat.GetPercent(stat.ClientSessionsStress.Medium, stat.GetClientMetricsSessionsCount()));
            result.AddOrUpdateProperty("HighStressedClientSessions", stat.GetPercent(stat.ClientSessionsStress.High, stat.GetClientMetricsSessionsCount()));
            result.AddOrUpdateProperty("LowStressedProcesses", stat.GetPercent(stat.ProcessesStress.Low, stat.Processes));
            result.AddOrUpdateProperty("MidStressedProcesses", stat.GetPercent(stat.ProcessesStress.Medium, stat.Processes));
            result.AddOrUpdateProperty("HighStressedProcesses", stat.GetPercent(stat.ProcessesStress.High, stat.Processes));
            result.AddOrUpdateProperty("CriticalStressedProcesses", stat.GetPercent(stat.ProcessesStress.Critical, stat.Processes));
            result.AddOrUpdateProperty("AverageComputerMemoryUtilization", stat.GetAverageComputerMemoryUtilization());
            result.AddOrUpdateProperty("ComputerDiskTransfersSec", stat.GetComputerDiskTransfersSec());
            result.AddOrUpdateProperty("ComputerDiskIOAvgLatency", stat.GetComputerDiskIOAvgLatency());
            result.AddOrUpdateProperty("ComputerNetTotal", stat.ComputerNetTotal);
            result.AddOrUpdateProperty("SessionsAvgProtocolLatency", stat.GetSessionsAvgProtocolLatency());
            result.AddOrUpdateProperty("SessionsAvgProtocolBandwidth", stat.GetSessionsAvgProtocolBandwidth());
            result.AddOrUpdateProperty("AvdMachinesWithRDPShortpathSupportForManagedNetworks", stat.GetAvdMachinesWithRDPShortpathManagedNetworks());
            result.AddOrUpdateProperty("AvdMachinesWithRDPShortpathSupportForPublicNetworks", stat.GetAvdMachinesWithRDPShortpathPublicNetworks());
            result.AddOrUpdateProperty("FsLogixOfficeLogSize", stat.GetFsLogixOfficeLogSize());
            result.AddOrUpdateProperty("FsLogixProfileLogSize", stat.GetFsLogixProfileLogSize());
            result.AddOrUpdateProperty("FsLogixContainerCount", stat.FsLogixContainerCount);
            result.AddOrUpdateProperty("FsLogixTotalContainerSize", stat.FsLogixTotalContainerSize);
            result.AddOrUpdateProperty("FsLogixTotalOverProvisionedSize", stat.FsLogixTotalOverProvisionedSize);
            result.AddOrUpdateProperty("FsLogixAverageMountTime", stat.FsLogixAverageMountTime);
            result.AddOrUpdateProperty("FsLogixPercentSuccessfulDiskCompactionEvents", stat.FsLogixPercentSuccessfulDiskCompactionEvents);
            result.AddOrUpdateProperty("FsLogixTotalDiskCompactionEvents", stat.FsLogixTotalDiskCompactionEvents);
            result.AddOrUpdateProperty("FsLogixPercentageHealthyProfileContainers", stat.FsLogixPercentageHealthyProfileContainers);
            result.AddOrUpdateProperty("FsLogixProfileContainerCount", stat.FsLogixProfileContainerCount);
            result.AddOrUpdateProperty("FsLogixProfileContainersAverageMountTime", stat.FsLogixProfileContainersAverageMountTime);
            result.AddOrUpdateProperty("FsLogixTotalProfileContainerSize", stat.FsLogixTotalProfileContainerSize);
            result.AddOrUpdateProperty("FsLogixPercentageHealthyOfficeContainers", stat.FsLogixPercentageHealthyOfficeContainers);
            result.AddOrUpdateProperty("FsLogixOfficeContainerCount", stat.FsLogixOfficeContainerCount);
            result.AddOrUpdateProperty("FsLogixOfficeContainersAverageMountTime", stat.FsLogixOfficeContainersAverageMountTime);
            result.AddOrUpdateProperty("FsLogixTotalOfficeContainerSize", stat.FsLogixTotalOfficeContainerSize);
            result.AddOrUpdateProperty("FsLogixPercentageEnforcedAppMaskingRules", stat.FsLogixPercentageEnforcedAppMaskingRules);

            // AppLoadTime is the mean over samples: a total of 900 over 3 samples gives 300. With
            // samples, the tag is null. With no samples, the value is 0 and the tag is ERR's if
            // any load errors were counted, otherwise NA's.
            var appLoadTimePerfData = new PerfData()
            {
                LastValue = new HistoryValue(stat.AppLoadTimeSampleCount > 0 ? stat.TotalAppLoadTime / stat.AppLoadTimeSampleCount : 0f),
                Tag = stat.AppLoadTimeSampleCount > 0 ? null :
                    stat.AppLoadTimeErrorCount > 0 ? PerfCounterUpdateRequest.ERR.Tag : PerfCounterUpdateRequest.NA.Tag
            };

            result.AddOrUpdateProperty("AppLoadTime", appLoadTimePerfData);

            var computers = stat.Computers;

            // The maximum scale of the online and disconnected counters is set to the folder's
            // computer count, cast to int.
            record.SetCounterMaxScale("OnlineMachines", (int)computers);
            record.SetCounterMaxScale("DisconnectedComputers", (int)computers);

            PopulateConnectionMetrics(record, stat, result);
            UpdateFolderCounters(record, stat, result);
            AddConnectionMetrics(stat, result);
            PopulateNetScalerMetrics(stat, result);

            // For a composite stat, cached sub-stats for unmanaged connections, the
            // XenDesktopFolderStat and AWS containers are folded in; each is optional and skipped
            // when absent. Machines is rewritten as stat.Computers plus each present unmanaged
            // count, for example 10 + 2 + 3 + 1 = 16.
            var cloudStats = stat as CompositeFolderStat;
            if (cloudStats != null)
            {
                var computersCount = stat.Computers;
                var unmanagedStat = cloudStats.GetCacheItem<ConnectionStats>();
                var descktopAppsStat = cloudStats.GetCacheItem<XenDesktopFolderStat>();
                var awsStat = cloudStats.GetCacheItem<AwsContainerStat>();
                if (unmanagedStat != null)
                {
                    computersCount += unmanagedStat.UnmanagedComputers;
                }

                if (descktopAppsStat != null)
                {
                    // Sessions include the unmanaged sessions. User sessions fall back to the
                    // unmanaged count only when stat has no user sessions of its own.
                    var sessions = stat.Sessions + descktopAppsStat.UnmanagedSessions;
                    var userSessions = stat.UserSessions == 0 ? descktopAppsStat.UnmanagedSessions : stat.UserSessions;
                    computersCount += descktopAppsStat.UnmanagedComputers;
                    // Recomputed over all computers counted so far, which at this point excludes
                    // the AWS VMs added later: 12 sessions over 6 computers gives 2.
                    avgSessionPerComputer = computersCount > 0 ? (float)sessions / (float)computersCount : 0.0f;
                    // maxSessionPC ends as the smaller of the two minimums and minSessionPC as the
                    // larger of the two maximums; they are written to MinSessionPerComputer and
                    // MaxSessionPerComputer below.
                    int maxSessionPC = stat.MinSessionPerComp;
                    int minSessionPC = stat.MaxSessionPerComp;

                    if (descktopAppsStat.MinSessionPerComp < maxSessionPC)
                    {
                        maxSessionPC = descktopAppsStat.MinSessionPerComp;
                    }

                    if (minSessionPC < descktopAppsStat.MaxSessionPerComp)
                    {
                        minSessionPC = descktopAppsStat.MaxSessionPerComp;
                    }

                    result.AddOrUpdateProperty("LogonDurationAvg", stat.GetAvgLogonDuration());
                    result.AddOrUpdateProperty("UserInputDelayAvg", stat.GetAvgUserInputDelay());
                    result.AddOrUpdateProperty("Sessions", sessions);
                    result.AddOrUpdateProperty("UserSessions", userSessions);
                    result.AddOrUpdateProperty("MinSessionPerComputer", maxSessionPC < 0 ? 0 : maxSessionPC);
                    result.AddOrUpdateProperty("AvgSessionPerComputer", avgSessionPerComputer);
                    result.AddOrUpdateProperty("MaxSessionPerComputer", minSessionPC);
                    // xdDeliveryGroups is written only when the XenDesktopFolderStat is present.
                    result.AddOrUpdateProperty("xdDeliveryGroups", descktopAppsStat.DeliveryGroupCount);

                }

                if (awsStat != null)
                {
                    // AWS connection metrics are applied again from the AWS sub-stat, after the
                    // earlier call made for the composite itself.
                    AddConnectionMetrics(awsStat, result);
                    computersCount += awsStat.UnmanagedVMS;
                }

                result.AddOrUpdateProperty("Machines", computersCount);
            }

            return result;
        }

        /// <summary>
        /// Finds an AwsEmptyContainerStat, either from the composite's cache or by casting stat
        /// itself. It writes AWS metrics when that stat is connected and not-available placeholders
        /// when it is not. When none is found, data is left unchanged.
        /// </summary>
        private void AddConnectionMetrics(FolderStat stat, ZalriVioRecordData data)
        {
            AwsEmptyContainerStat containerStat = null;
            if (stat is CompositeFolderStat)
            {
                containerStat = (stat as CompositeFolderStat).GetCacheItem<AwsEmptyContainerStat>();
            }
            else
            {
                containerStat = stat as AwsEmptyContainerStat;
            }
            if (containerStat == null)
            {
                return;
            }
            if (containerStat.IsConnected)
            {
                PopulateAwsMetrics(containerStat, data);
                return;
            }
            PopulateNotAvailableMetrics(data);
        }
    }
}
