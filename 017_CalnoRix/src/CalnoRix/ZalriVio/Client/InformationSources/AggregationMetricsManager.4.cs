/*
 * Writes aggregated folder statistics onto folder record data as named performance counters, and
 * sums hypervisor host and virtual machine figures into a connection-level statistic.
 * UpdateFolderCounters finds the XenDesktop statistic for a folder, picks the active-computer and
 * delivery-group counts from the folder type, and then hands off to either the connected or the
 * disconnected writer. Both writers finish through UpdatePublishedCounters, so the
 * published-application counters are always set too. UpdateHostFolders is a separate path: it adds
 * each host's counters into the shared ConnectionStats, splits that host's virtual machines into
 * managed and unmanaged, and adds a record update to the caller's list for any host whose stored
 * unmanaged count changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using ZalriVio.Common.Enums;
using log4net;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Adapters;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class AggregationMetricsManager : IAggregationMetricsManager, IRepetitiveJob, IDisposable
    {
        #region private
        /// <summary>
        /// Changes folderRecordData in place and returns nothing. If no XenDesktop statistic can be
        /// found for the folder, it writes no counter at all, not even the not-available values.
        /// </summary>
        private void UpdateFolderCounters(paTreeContainerEntityRecord folderEntity, FolderStat folderStatistics, ZalriVioRecordData folderRecordData)
        {
            XenDesktopFolderStat connectionStatisticInfo = null;
            // A composite statistic holds statistics of several kinds and gives back the
            // XenDesktop one from its cache. Any other statistic is used only if it is itself a
            // XenDesktopFolderStat; otherwise the as-cast yields null.
            if (folderStatistics is CompositeFolderStat)
            {
                connectionStatisticInfo = ((CompositeFolderStat) folderStatistics).GetCacheItem<XenDesktopFolderStat>();
            }
            else
            {
                connectionStatisticInfo = folderStatistics as XenDesktopFolderStat;
            }

            if (connectionStatisticInfo != null)
            {
                // Both counts start at zero. Folder types that fall to the default branch, and the
                // Brokers case for delivery groups, leave them at zero.
                int activeComputers = 0;
                int deliveryGroupCount = 0;
                paXDContainer folder = folderEntity as paXDContainer;
                // Only a Brokers folder turns this off. UpdatePublishedCounters then writes
                // not-available for its published counters instead of values.
                bool addSessionCounter = true;
                if (folder != null)
                {
                    switch (folder.FolderType)
                    {
                        case XDFolderTypes.Brokers:
                            addSessionCounter = false;
                            activeComputers = connectionStatisticInfo.XDBrokersComputers;
                            break;
                        case XDFolderTypes.DeliveryGroup:
                            activeComputers = connectionStatisticInfo.XDComputers;
                            break;
                        case XDFolderTypes.DesktopGroup:
                        case XDFolderTypes.CloudWorkerGroup:
                            activeComputers = connectionStatisticInfo.XDComputers;
                            deliveryGroupCount = connectionStatisticInfo.DeliveryGroupCount;
                            break;
                        case XDFolderTypes.ApplicationGroup:
                        case XDFolderTypes.HierarchyFolder:
                            // Worked example: with 10 XD computers, 3 broker computers and 1
                            // broker VDA computer, the folder reports 10 + 3 - 1 = 12 active
                            // computers.
                            activeComputers = connectionStatisticInfo.XDComputers + connectionStatisticInfo.XDBrokersComputers - connectionStatisticInfo.XDBrokersVDAComputers;
                            deliveryGroupCount = connectionStatisticInfo.DeliveryGroupCount;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // An entity that is not a paXDContainer uses the same combined sum as
                    // application and hierarchy folders. Its delivery-group count stays zero.
                    activeComputers = connectionStatisticInfo.XDComputers  +connectionStatisticInfo.XDBrokersComputers - connectionStatisticInfo.XDBrokersVDAComputers;
                }

                // A disconnected statistic writes not-available for every counter, so values from
                // an earlier connected pass are replaced rather than left stale.
                if (connectionStatisticInfo.IsConnected)
                {
                    // The folder-type computer count and delivery-group count are passed
                    // separately because the statistic itself does not know which folder type it
                    // is reported for.
                    UpdateConnectedFolderCounters(connectionStatisticInfo, folderRecordData, addSessionCounter, activeComputers,deliveryGroupCount);
                }
                else
                {
                    UpdateDisconnectedFolderCounters(folderRecordData);
                }
            }
        }

        private void UpdateConnectedFolderCounters(XenDesktopFolderStat connectionStatisticInfo, ZalriVioRecordData folderRecordData, bool addSessionCounter, int xdComputers, int deliveryCount)
        {
            // The zero check stops a division by zero, which would give infinity or NaN for a
            // float. Example: 40 sessions on 8 computers gives 5; with 0 computers the average is
            // 0.
            float totalComputes = connectionStatisticInfo.GetTotalComputes();
            float avgSessions = totalComputes > 0 ? connectionStatisticInfo.GetSessions()/totalComputes :  0;
            folderRecordData.AddOrUpdateProperty("AvgSessionPerComputer",new PerfCounterUpdateRequest(avgSessions, string.Empty));
            // The average logon duration is built by the statistic from its launch-attempt data
            // and cast to float to fit the counter request.
            folderRecordData.AddOrUpdateProperty("xdAverageLogonDuration", new PerfCounterUpdateRequest((float)connectionStatisticInfo.BuildLaunchAttemptsAveragePerfData(), string.Empty));
            folderRecordData.AddOrUpdateProperty("xdDesktopsAvailable", new PerfCounterUpdateRequest(connectionStatisticInfo.DesktopsAvailable, string.Empty));
            folderRecordData.AddOrUpdateProperty("xdDesktopsDisconnected", new PerfCounterUpdateRequest(connectionStatisticInfo.DesktopsDisconnected, string.Empty));
            folderRecordData.AddOrUpdateProperty("xdDesktopsInUse", new PerfCounterUpdateRequest(connectionStatisticInfo.DesktopsInUse, string.Empty));
            folderRecordData.AddOrUpdateProperty("xdDesktopsNeverRegistered", new PerfCounterUpdateRequest(connectionStatisticInfo.DesktopsNeverRegistered, string.Empty));
            folderRecordData.AddOrUpdateProperty("xdDesktopsPreparing", new PerfCounterUpdateRequest(connectionStatisticInfo.DesktopsPreparing, string.Empty));
            folderRecordData.AddOrUpdateProperty("xdDesktopsUnregistered", new PerfCounterUpdateRequest(connectionStatisticInfo.DesktopsUnregistered, string.Empty));
            folderRecordData.AddOrUpdateProperty("xdFailedMachines", new PerfCounterUpdateRequest(connectionStatisticInfo.FailedMachines, string.Empty));
            // This one wraps a float-cast percentage in a counter request. The delivery-group
            // availability and healthy-broker counters below pass the result of
            // BuildPercentagePerfData directly, without a cast or wrapper.
            folderRecordData.AddOrUpdateProperty("xdMachinesAvailable", new PerfCounterUpdateRequest((float)connectionStatisticInfo.BuildPercentagePerfData(connectionStatisticInfo.unavailablePercentageBuilder), string.Empty));
            folderRecordData.AddOrUpdateProperty("xdPercentageofDesktopsAvailable", new PerfCounterUpdateRequest(connectionStatisticInfo.PercentageofDesktopsAvailable, string.Empty));
            folderRecordData.AddOrUpdateProperty("xdTotalDesktops", new PerfCounterUpdateRequest(connectionStatisticInfo.TotalDesktops, string.Empty));
            folderRecordData.AddOrUpdateProperty("xdComputers", new PerfCounterUpdateRequest(connectionStatisticInfo.TotalMachines, string.Empty));
            folderRecordData.AddOrUpdateProperty("FolderxdUserSessions", new PerfCounterUpdateRequest(connectionStatisticInfo.XDUserSessions, string.Empty));
            folderRecordData.AddOrUpdateProperty("xdUnmanagedComputers", new PerfCounterUpdateRequest(connectionStatisticInfo.UnmanagedComputers, string.Empty));
            folderRecordData.AddOrUpdateProperty("xdUserConnectionFailuresPerHour", new PerfCounterUpdateRequest(connectionStatisticInfo.UserConnectionFailuresPerHour, string.Empty));
            // xdComputers is written a second time here, with the count chosen by folder type in
            // UpdateFolderCounters instead of the statistic's TotalMachines.
            folderRecordData.AddOrUpdateProperty("xdComputers", new PerfCounterUpdateRequest(xdComputers, string.Empty));
            folderRecordData.AddOrUpdateProperty("xdDeliveryGroupsAvailable", connectionStatisticInfo.BuildPercentagePerfData(connectionStatisticInfo.deliveryGroupAvailabilityBuilder));
            folderRecordData.AddOrUpdateProperty("CVADConnectionFailures15min", new PerfCounterUpdateRequest(connectionStatisticInfo.ConnectionFailures15Min, string.Empty));
            folderRecordData.AddOrUpdateProperty("CVADSuccessfulLaunchAttempts5min", new PerfCounterUpdateRequest(connectionStatisticInfo.SuccessfulLaunchAttempts5Min, string.Empty));
            folderRecordData.AddOrUpdateProperty("CVADSuccessfulLaunchAttempts15min", new PerfCounterUpdateRequest(connectionStatisticInfo.SuccessfulLaunchAttempts15Min, string.Empty));
            folderRecordData.AddOrUpdateProperty("CVADFailedLaunchAttempts5min", new PerfCounterUpdateRequest(connectionStatisticInfo.FailedLaunchAttempts5Min, string.Empty));
            folderRecordData.AddOrUpdateProperty("CVADFailedLaunchAttempts15min", new PerfCounterUpdateRequest(connectionStatisticInfo.FailedLaunchAttempts15Min, string.Empty));
            folderRecordData.AddOrUpdateProperty("CVADLaunchAttempts5min", new PerfCounterUpdateRequest(connectionStatisticInfo.LaunchAttempts5Min, string.Empty));
            folderRecordData.AddOrUpdateProperty("CVADLaunchAttempts15min", new PerfCounterUpdateRequest(connectionStatisticInfo.LaunchAttempts15Min, string.Empty));
            folderRecordData.AddOrUpdateProperty("CVADLaunchAttemptsFailureRate5min", new PerfCounterUpdateRequest(connectionStatisticInfo.LaunchAttemptsFailureRate5Min, string.Empty));
            folderRecordData.AddOrUpdateProperty("CVADLaunchAttemptsFailureRate15min", new PerfCounterUpdateRequest(connectionStatisticInfo.LaunchAttemptsFailureRate15Min, string.Empty));
            folderRecordData.AddOrUpdateProperty("xdHealthyBrokers", connectionStatisticInfo.BuildPercentagePerfData(connectionStatisticInfo.machineUsageRateBuilder));
            folderRecordData.AddOrUpdateProperty("xdDeliveryGroups", new PerfCounterUpdateRequest(deliveryCount, string.Empty)); //number of delivery groups in this folder

            // Published counters go last and share the same addSessionCounter flag, so a Brokers
            // folder gets numbers for everything else but not-available here.
            UpdatePublishedCounters(connectionStatisticInfo, folderRecordData, addSessionCounter);
        }

        /// <summary>
        /// When addSessionCounter is false, connectionStatisticInfo is never read. This is why the
        /// disconnected path can safely pass null.
        /// </summary>
        private void UpdatePublishedCounters(XenDesktopFolderStat connectionStatisticInfo,ZalriVioRecordData folderRecordData, bool addSessionCounter)
        {
            if (addSessionCounter)
            {
                folderRecordData.AddOrUpdateProperty("XDFolderPublishedInstancesInUse",new PerfCounterUpdateRequest(connectionStatisticInfo.PublishedApplicationInstance,string.Empty));
                folderRecordData.AddOrUpdateProperty("XDFolderDesktopInstancesInUse",new PerfCounterUpdateRequest(connectionStatisticInfo.PublishedDesktopInstances,string.Empty));
                folderRecordData.AddOrUpdateProperty("xdPublishedApplications",new PerfCounterUpdateRequest(connectionStatisticInfo.PublishedApplications,string.Empty));
                folderRecordData.AddOrUpdateProperty("XDFolderPublishedAppsInUse",new PerfCounterUpdateRequest(connectionStatisticInfo.PublishedApplicationInUse,string.Empty));
                folderRecordData.AddOrUpdateProperty("XDFolderInUsePublishedRatio",new PerfCounterUpdateRequest(connectionStatisticInfo.InUsePublishedRatio,string.Empty));
            }
            else
            {
                folderRecordData.AddOrUpdateProperty("XDFolderPublishedInstancesInUse",PerfData.NA);
                folderRecordData.AddOrUpdateProperty("XDFolderDesktopInstancesInUse",PerfData.NA);
                folderRecordData.AddOrUpdateProperty("xdPublishedApplications" ,PerfData.NA);
                folderRecordData.AddOrUpdateProperty("XDFolderPublishedAppsInUse",PerfData.NA);
                folderRecordData.AddOrUpdateProperty("XDFolderInUsePublishedRatio",PerfData.NA);
            }
        }

        /// <summary>
        /// Writes not-available for the same counter names that the connected path fills. A counter
        /// added to UpdateConnectedFolderCounters needs a matching line here, or a disconnected
        /// folder keeps its last value.
        /// </summary>
        private void UpdateDisconnectedFolderCounters(ZalriVioRecordData folderRecordData)
        {
            Log.Info("UpdateDisconnectedDGFolderCounters");
            folderRecordData.AddOrUpdateProperty("AvgSessionPerComputer", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("xdAverageLogonDuration", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("xdDesktopsAvailable", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("xdMachinesAvailable", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("xdDesktopsDisconnected", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("xdDesktopsInUse", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("xdDesktopsNeverRegistered", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("xdDesktopsPreparing", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("xdDesktopsUnregistered", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("xdFailedMachines", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("xdPercentageofDesktopsAvailable", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("xdTotalDesktops", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("FolderxdUserSessions", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("xdUnmanagedComputers", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("xdUserConnectionFailuresPerHour", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("xdComputers", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("CVADConnectionFailures15min", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("CVADSuccessfulLaunchAttempts5min", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("CVADSuccessfulLaunchAttempts15min", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("CVADFailedLaunchAttempts5min", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("CVADFailedLaunchAttempts15min", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("CVADLaunchAttempts5min", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("CVADLaunchAttempts15min", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("CVADLaunchAttemptsFailureRate5min", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("CVADLaunchAttemptsFailureRate15min", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("xdDeliveryGroupsAvailable",PerfData.NA);
            folderRecordData.AddOrUpdateProperty("xdHealthyBrokers", PerfData.NA);
            folderRecordData.AddOrUpdateProperty("xdDeliveryGroups", PerfData.NA);

            // A null statistic is allowed because the false flag sends UpdatePublishedCounters
            // down the not-available branch only.
            UpdatePublishedCounters(null, folderRecordData, false);

            // The vSAN and host-count resets run only on the disconnected path. The connected path
            // does not call them.
            ClearVsanProperties(folderRecordData);
            SetHostCountsNotAvailable(folderRecordData);
        }

        /// <summary>
        /// Sums host totals into hypervisorFolderStat and adds an update to hypervisorUpdates for
        /// each host whose unmanaged VM count changed. The caller then applies those updates. The
        /// statistic is changed in place, so calling this twice for the same hosts counts them
        /// twice.
        /// </summary>
        private void UpdateHostFolders(ConnectionStats hypervisorFolderStat,IEnumerable<paHostRecord> hosts,IEnumerable<paVirtualMachineRecord> virtualMachines,List<ZalriVioRecordData> hypervisorUpdates)
        {
            // A disconnected statistic gets nothing added, and no host update is queued.
            if (!hypervisorFolderStat.IsConnected)
            {
                return;
            }

            // Every virtual machine passed in counts here, including those whose ComputerId
            // matches none of the hosts.
            hypervisorFolderStat.VirtualMachineCount += virtualMachines.Count();
            // Groups virtual machines by the ComputerId of their host. Values that differ only in
            // letter case fall into one group, keyed by the first spelling met.
            var virtualMachinesByHost = virtualMachines.GroupBy(vm=> vm.ComputerId, StringComparer.InvariantCultureIgnoreCase).ToDictionary(group => group.Key, group => group.AsEnumerable());
            // StringDictionary keys are case-insensitive. It records which host IDs were seen, for
            // the check after the loop.
            StringDictionary hostIds = new StringDictionary();
            foreach (paHostRecord current in hosts)
            {
                hostIds[current.ID] = current.ID;
                // Counts this host's unmanaged VMs only, for comparison with the value stored on
                // the host record.
                int unmanagedCount = 0;
                if (hypervisorFolderStat != null)
                {
                    // Each host adds to the severity tally, the host count, and CPU, memory,
                    // package, running-VM and dropped-packet totals. Dropped packets combine
                    // transmit and receive.
                    hypervisorFolderStat.HostSeverityCounts.Increment(current.RecordSeverityLevel);
                    hypervisorFolderStat.HostCount++;
                    hypervisorFolderStat.TotalCpuUsage += current.oData.GetCounterValue("CPUUsage");
                    hypervisorFolderStat.TotalMemoryUsage += current.oData.GetCounterValue("MemUsage");
                    hypervisorFolderStat.TotalCpuPackages += current.oData.GetPropertyValue<int>("CPUTotalPachages");
                    hypervisorFolderStat.RunningVmCount += (int)current.oData.GetCounterValue("RunningVMCount");
                    hypervisorFolderStat.DroppedPackets += current.oData.GetCounterValue("DroppedTx") + current.oData.GetCounterValue("DroppedRx");
                    // Read and write latency both go into the same DataStoreLatency accumulator,
                    // so each host contributes two entries to it.
                    hypervisorFolderStat.DataStoreLatency.Append(current.oData.GetPropertyValue<PerfData>("DataStoreReadLatency"), 0);
                    hypervisorFolderStat.DataStoreLatency.Append(current.oData.GetPropertyValue<PerfData>("DataStoreWriteLatency"), 0);
                    hypervisorFolderStat.DataStoreIops.Append(current.oData.GetPropertyValue<PerfData>("DataStoreRWIOps"), 0);
                    hypervisorFolderStat.NicUsage.Append(current.oData.GetPropertyValue<PerfData>("nicUsage"), 0);
                }
                IEnumerable<paVirtualMachineRecord> hostVirtualMachines;
                // A host with no virtual machines in the input skips the inner loop with
                // unmanagedCount at 0. An update is still queued if its record shows a non-zero
                // count.
                if (virtualMachinesByHost.TryGetValue(current.ID, out hostVirtualMachines))
                {
                    foreach (paVirtualMachineRecord current2 in hostVirtualMachines)
                    {
                        // A VM counts as managed when its "Computers" association leads to a
                        // machine record. Only the first associated machine is used.
                        paMachineRecord machine = recordsDB.AssociationManager.FindAssoicatedRecords(current2, "Computers").Cast<paMachineRecord>().FirstOrDefault<paMachineRecord>();
                        if (machine != null)
                        {
                            // Loads the session records whose parentId is the machine's ObjectId.
                            // They are appended with the machine so that the statistic takes in
                            // its session data.
                            List<paRecord> list = recordsDB.QueryRecordsByPropertyValue("Sessions", "parentId", machine.ObjectId);
                            hypervisorFolderStat.Append(new FolderStat(machine, list));
                        }
                        else if (hypervisorFolderStat != null)
                        {
                            // A VM with no associated machine raises both the per-host count and
                            // the folder-wide unmanaged total. Its severity and own counters are
                            // added as well.
                            unmanagedCount++;
                            hypervisorFolderStat.UnmanagedVmCount++;
                            hypervisorFolderStat.UnmanagedVmSeverityCounts.Increment(current2.RecordSeverityLevel);
                            AccumulateVirtualMachine(hypervisorFolderStat, current2);
                        }
                    }
                }
                // Queues an update only when the recount differs from the stored value. Example:
                // stored 2, found 3 gives one update setting UnmanagedVMCount to 3.
                if (current.oData.UnmanagedVMCount != unmanagedCount)
                {
                    ZalriVioRecordData zalriVioRecordData = CreateRecordData(current);
                    zalriVioRecordData.AddOrUpdateProperty("UnmanagedVMCount", unmanagedCount);
                    hypervisorUpdates.Add(zalriVioRecordData);
                }
            }
            // This only runs when the number of distinct host IDs differs from the number of VM
            // groups. VMs grouped under a ComputerId that matches no host are then added to the
            // unmanaged total, without severity or per-host updates.
            if (hostIds.Count != virtualMachinesByHost.Count)
            {
                foreach (KeyValuePair<string, IEnumerable<paVirtualMachineRecord>> current3 in virtualMachinesByHost)
                {
                    if (!hostIds.ContainsKey(current3.Key))
                    {
                        hypervisorFolderStat.UnmanagedVmCount += current3.Value.Count<paVirtualMachineRecord>();
                    }
                }
            }
        }
        #endregion
    }
}
