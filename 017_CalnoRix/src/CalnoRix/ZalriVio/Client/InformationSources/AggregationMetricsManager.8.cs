/*
 * Runs a repeating aggregation loop and holds the state that per-record callbacks share during one
 * rebuild. StartLoop calls RebuildCache on a worker thread, times the pass, lets
 * CalculateNextInterval set the next wait, and sleeps until cancellation is requested.
 * AggregationContext turns each repository record into a FolderStat and files it under its parent
 * folder in folderStatsByContainer. A folder only absorbs the stats its children filed before it,
 * so children must be processed before their parent. ResourceIndexContext indexes machines and
 * delivery-group folders, AvdRemoteAppFilterContext selects AVD remote apps and records their
 * updates, and HypervisorLimitsContext copies folder totals into hypervisor attributes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    /// <summary>
    /// Aggregation for all folders
    /// </summary>
    public partial class AggregationMetricsManager : IAggregationMetricsManager, IRepetitiveJob, IDisposable
    {
        
        /// <summary>
        /// Main aggregation infinite loop 
        /// </summary>
        /// <returns></returns>
        private async Task StartLoop(CancellationToken cancellationToken)
        {
           
            // The loop ends only on cancellation; a failing pass is logged and the next pass is
            // still scheduled.
            while (!cancellationToken.IsCancellationRequested)
            {
                // The timer covers failed passes too, so a rebuild that throws still feeds its
                // duration into the next interval.
                var stopWatch = Stopwatch.StartNew();
                try
                {
                    // If the token is already cancelled, Task.Run yields a cancelled task;
                    // awaiting it throws, and the catch below logs that like any other failure.
                    await Task.Run(() => RebuildCache(cancellationToken), cancellationToken);
                }
                catch (Exception e)
                {
                    Log.Error(
                        $"An unhandled exception occurred while executing the aggregation loop within method {nameof(StartLoop)} with interval  {_lastInterval}   callingContext  '{System.Threading.Thread.CurrentThread.Name}'.", e);
                }
                

                stopWatch.Stop();

                // _lastInterval is passed by ref so CalculateNextInterval can read the previous
                // interval and store the new one in the same field.
                CalculateNextInterval(stopWatch.ElapsedMilliseconds, ref _lastInterval);

                // The delay takes no token, so a stop request is seen only after the whole
                // interval has elapsed.
                await Task.Delay(_lastInterval);
            }

            Log.Error($"**local aggreg stopping. cancellationToken.IsCancellationRequested ={cancellationToken.IsCancellationRequested}");
        }

        /// <summary>
        /// Carries the lookup tables, the running folder-stat map and the update lists used while
        /// ProcessRepositoryRecord runs over the records.
        /// </summary>
        private sealed class AggregationContext
        {
            public AggregationMetricsManager owner;
            public Dictionary<string, IEnumerable<paLoadBalancerRecord>> loadBalancersByPath;
            public Dictionary<string, IEnumerable<paGatewayRecord>> gatewaysByPath;
            public Dictionary<paTreeContainerEntityRecord, List<FolderStat>> folderStatsByContainer;
            public Dictionary<string, IEnumerable<paHostRecord>> hostsByPath;
            public Dictionary<string, IEnumerable<paVirtualMachineRecord>> virtualMachinesByPath;
            public List<ZalriVioRecordData> hypervisorUpdates;
            public IEnumerable<paDatastoreRecord> datastores;
            public IEnumerable<paDSHARecord> datastoreHaRecords;
            public Dictionary<string, IEnumerable<paXDBrokerRecord>> xdBrokersByPath;
            public Dictionary<string, IEnumerable<paXDVDARecord>> xdVdasByPath;
            public Dictionary<string, IEnumerable<paXDSessionRecord>> xdSessionsByPath;
            public Dictionary<string, IEnumerable<paAwsComputerResourceRecord>> awsComputersByPath;
            public Dictionary<string, IEnumerable<paLinuxComputerRecord>> linuxComputersByPath;
            public List<ZalriVioRecordData> folderUpdates;
            public DBTransaction transaction;

            /// <summary>
            /// Builds a stat for machine, NetScaler connection and folder records; any other record
            /// type gets no stat and is not filed under its parent.
            /// </summary>
            internal void ProcessRepositoryRecord(paRepositoryRecord record)
            {
                paFolderRecord cFolder = record.Parent;

                FolderStat fs = null;

                if (record is paMachineRecord computer)
                {
                    // A machine's sessions are the Sessions records whose parentId equals this
                    // record's ObjectId.
                    List<paRecord> sessions = owner.recordsDB.QueryRecordsByPropertyValue(
                        "Sessions",
                        "parentId",
                        record.ObjectId);

                    fs = new FolderStat(computer, sessions);

                }
                else if (record is paNetScalerConnection netScalerConnection)
                {
                    // The found flags are not used; on a miss the out value is null, and that null
                    // is passed on to EmptyFolderStat.
                    bool hasLoadBalancersForNSC =
                        loadBalancersByPath.TryGetValue(
                            netScalerConnection.Path,
                            out IEnumerable<paLoadBalancerRecord> loadBalancerRecords);

                    bool hasGatewaysForNSC = gatewaysByPath.TryGetValue(
                        netScalerConnection.Path,
                        out IEnumerable<paGatewayRecord> gatewayRecords);
                    fs = new EmptyFolderStat(netScalerConnection, loadBalancerRecords, gatewayRecords);
                }
                else if (record is paFolderRecord paFolder)
                {
                    // First initialize by container type
                    fs = owner.CreateFolderStat(paFolder);
                    // Second, If it is not a paLinuxtDCConnection add all it's children
                    List<FolderStat> folderListStats;

                    // Linux DC connections do not absorb child stats; every other folder merges
                    // the list its children filed earlier.
                    if (!(record is paLinuxDCConnection))
                    {
                        if (folderStatsByContainer.TryGetValue((paTreeContainerEntityRecord) paFolder, out folderListStats))
                        {
                            foreach (FolderStat fStat in folderListStats)
                            {
                                // for XDSite, we need to only focus on the connections constituting a site. 
                                // not on all the connections inside the siteFolder which are residue. 
                                // only append relevant XDsite connection stats in xdSites.
                                bool isUnwantedConnectionInSite = (fs is CompositeFolderStat)
                                    && owner.IsExcludedSiteConnection(fStat);

                                if (isUnwantedConnectionInSite == false)
                                {
                                    fs.Append(fStat);
                                }
                            }
                        }
                    }

                    if (record is paLinuxDCContainer)
                    {
                        // cachedFolder keeps the stat of the last paLinuxDCContainer processed;
                        // each later container overwrites it.
                        owner.cachedFolder = fs;
                    }

                    // Hyper-V and VMWare have additional counters aggregated
                    if (fs is ConnectionStats)
                    {
                        // Records whether host data was applied, which decides below whether
                        // datastore counters are accumulated.
                        bool cAddedHost = false;
                        if (hostsByPath.TryGetValue(paFolder.Path, out IEnumerable<paHostRecord> cHyperHosts))
                        {
                            // VMs may be missing for a path that has hosts; an empty list is
                            // passed in that case.
                            virtualMachinesByPath.TryGetValue(paFolder.Path, out var cVirtualMachines);
                            owner.UpdateHostFolders(
                                (ConnectionStats) fs,
                                cHyperHosts,
                                cVirtualMachines ?? new List<paVirtualMachineRecord>(),
                                hypervisorUpdates);

                            cAddedHost = true;
                        }

                        // Storage folders have only VM/host as parent so we won't aggregate 
                        // storage counter to other main containers
                        if (!cAddedHost || record.EntityType != eEntityType.DataStoreConnection)
                        {
                            // Storage  are not part of a layer 2 path
                            List<paRecord> folderDatastores = owner.recordsDB.QueryRecordsByPropertyValue(
                                "Datastores",
                                "hFolderPath",
                                ((paHyperContainter) record).GetDatastoreContainer().Path);

                            // Datastores are queried by the path of the record's datastore
                            // container and accumulated with the full datastore and HA sets. This
                            // is skipped only when the record is a DataStoreConnection that
                            // already received host data.
                            owner.AccumulateRecords((ConnectionStats) fs, folderDatastores, datastores, datastoreHaRecords,
                                record);
                        }
                    }

                    // XenDesktop has specific logic aggregation
                    if (fs is XenDesktopFolderStat site)
                    {
                        var rec = record as paXDContainer;
                        // The XenDesktop folder type picks the aggregation path; types not listed
                        // leave the site stat as it is.
                        switch (rec.FolderType)
                        {
                            case XDFolderTypes.Site:
                                // A site aggregates only its brokers; a site path without brokers
                                // is left unchanged.
                                if (xdBrokersByPath.TryGetValue(paFolder.Path,
                                    out IEnumerable<paXDBrokerRecord> brokerRecord))
                                {
                                    owner.AggregateXDSite(site, brokerRecord);
                                }


                                break;
                            // Machine catalogs and delivery groups load their own counters first,
                            // then aggregate VDAs and sessions on this path.
                            case XDFolderTypes.XDMachineCatalog:
                            case XDFolderTypes.XDDeliveryGroup:
                                // Preparing stats
                                site.LoadFromXenDesktopContainer(rec);
                                owner.AggregateXenDesktopSite(xdVdasByPath, xdSessionsByPath, paFolder,
                                    site);
                                break;
                            case XDFolderTypes.XDResourceFolder:
                                // MachineCatalog could be reported because of  the Companions feature, 
                                // Use this folder type just to support companion functionality when the site only has this folder type 
                                owner.AggregateXenDesktopSite(xdVdasByPath, xdSessionsByPath, paFolder,
                                    site);
                                break;
                            case XDFolderTypes.Invalid:

                                // For the Invalid type only the delivery group count is set, read
                                // from the folder's xdDeliveryGroups counter.
                                site.DeliveryGroupCount = Convert.ToInt32(
                                    rec.GetCounterValue(
                                        "xdDeliveryGroups"));

                                break;
                        }
                    }

                    // Aggregate AWSMetrics
                    if (fs is AwsEmptyContainerStat)
                    {
                        // AWS metrics are updated only when computer resources exist for this
                        // folder path.
                        bool hasComputerResources =
                            awsComputersByPath.TryGetValue(paFolder.Path,
                                out IEnumerable<paAwsComputerResourceRecord> computerResourceRecords);
                        if (hasComputerResources)
                        {
                            fs.UpdateMetricsFromLogic(computerResourceRecords, owner.recordsDB);
                        }
                    }
                    
                    // Checked only in the folder branch; the EmptyFolderStat built for a NetScaler
                    // connection record does not reach this step.
                    if (fs is EmptyFolderStat)
                    {
                        owner.ComputeNetScalerPercentages((EmptyFolderStat) fs);
                    }

                    // The first matching check wins: standard folders, then Linux computer
                    // folders, then the generic payload built from the stat.
                    ZalriVioRecordData folderUpdate = null;
                    // Building the data payload for ZalriVio 
                    if (owner.IsStandardFolder(record))
                    {
                        folderUpdate = owner.CreateStandardFolderUpdate(paFolder);
                    }
                    else if (owner.IsLinuxComputerFolder(record))
                    {
                        folderUpdate = owner.CreateLinuxComputerFolderUpdate(paFolder, fs, linuxComputersByPath);
                    }
                    else
                    {
                        folderUpdate = owner.CreateFolderUpdate(paFolder, fs);
                    }
                    // Each folder record adds exactly one entry to folderUpdates.
                    folderUpdates.Add(folderUpdate);

                    // Updates Hyper-V/VMWare new logic with PNs attributes
                    if (paFolder is paHypervisorConnection pa)
                    {
                        // A hypervisor connection is expected to have produced ConnectionStats
                        // here, which the cast relies on.
                        owner.UpdateHypervisorLimits(pa, (ConnectionStats) fs);
                    }

                }

                // Filing the stat under its parent lets the parent merge it when the parent is
                // processed; the parent's list is created by its first child.
                if (cFolder != null && fs != null)
                {
                    if (false == folderStatsByContainer.TryGetValue((paTreeContainerEntityRecord) cFolder, out var folderListStats))
                    {
                        folderListStats = new List<FolderStat>();
                        folderStatsByContainer[(paTreeContainerEntityRecord) cFolder] = folderListStats;
                    }

                    folderListStats.Add(fs);
                }
            }

            internal void AppendRecordUpdate(ZalriVioRecordData update)
            {
                // Sends the update through the owner within the context's shared transaction.
                owner.AppendUpdate(transaction, update);
            }
        }

        /// <summary>
        /// Gathers machine records and delivery-group resource folders keyed by GUID in one pass
        /// over the records.
        /// </summary>
        private sealed class ResourceIndexContext
        {
            public List<paRecord> machines;
            public Dictionary<string, paRecord> deliveryGroupFolders;

            internal void CollectRecord(paRepositoryRecord record)
            {
                // The two checks are independent, so a record matching both types would be handled
                // by both.
                if (record is paMachineRecord)
                {
                    machines.Add(record);
                }

                if (record is paXDResourceFolder resourceFolder)
                {
                    try
                    {
                        // Any exception here is swallowed. A second folder with the same GUID
                        // makes Dictionary.Add throw, so the first folder seen for a GUID is kept
                        // and later ones are dropped.
                        var guid = (Convert.ToString(resourceFolder.Properties["xdDeliveryGroupGUID"]?.Value));
                        if (!string.IsNullOrEmpty(guid))
                        {
                            deliveryGroupFolders.Add(guid, resourceFolder);
                        }
                    }
                    catch (Exception)
                    {
                    }
                                            
                }
            }
        }

        /// <summary>
        /// Chooses records that are AVD remote apps and sends their updates both to a list and to
        /// the transaction.
        /// </summary>
        private sealed class AvdRemoteAppFilterContext
        {
            public Regex folderPathPattern;
            public List<ZalriVioRecordData> avdRemoteAppUpdates;
            public AggregationMetricsManager owner;
            public DBTransaction transaction;

            internal bool IsAvdRemoteApp(paRecord record)
            {
                bool isAvdRemoteApp = false;
                // Only a path that matches the pattern and a property holding a real bool count; a
                // missing or non-bool IsAvdRemoteApp yields false.
                if (folderPathPattern.IsMatch(Convert.ToString(record.GetPropertyValue("FolderPath"))))
                {
                    var isAvdRemoteAppValue = record.GetPropertyValue("IsAvdRemoteApp");
                    if (isAvdRemoteAppValue is bool)
                    {
                        isAvdRemoteApp = (bool)isAvdRemoteAppValue;
                        return isAvdRemoteApp;
                    }
                    else
                    {
                        return false;
                    }
                   
                }
                return false;
            }

            internal void AddAvdRemoteAppUpdate(ZalriVioRecordData update)
            {
                // The update is kept in avdRemoteAppUpdates and also added to the transaction
                // through the owner.
                avdRemoteAppUpdates.Add(update);
                owner.AppendUpdate(transaction, update);
            }
        }

        /// <summary>
        /// Carries one attributes value and the folder totals copied into it; the four Apply*Count
        /// methods ignore their item argument and write only to the attributes field.
        /// </summary>
        private sealed class HypervisorLimitsContext
        {
            public cuHypervisorAttributes attributes;
            public ConnectionStats hypervisorFolderStat;
            public int maxTotalVmCount;

            internal void ApplyHypervisorAttributes(cuHypervisorConnectionItem item)
            {
                // The only method that touches the item; it assigns the context's attributes to
                // it.
                item.HypervisorAttributes = attributes;
            }

            internal void ApplyMaxHostCount(cuHypervisorConnectionItem item)
            {
                // MaxHostCount is taken from the folder stat's host total.
                attributes.MaxHostCount = hypervisorFolderStat.Hosts;
            }

            internal void ApplyMaxTotalVmCount(cuHypervisorConnectionItem item)
            {
                // MaxTotalVMCount comes from the context field, not from the folder stat.
                attributes.MaxTotalVMCount = maxTotalVmCount;
            }

            internal void ApplyMaxTotalHostSockets(cuHypervisorConnectionItem item)
            {
                // MaxTotalHostSockets is taken from the folder stat's socket total.
                attributes.MaxTotalHostSockets = hypervisorFolderStat.HostSockets;
            }

            internal void ApplyMaxManagedVmCount(cuHypervisorConnectionItem item)
            {
                // MaxManagedVMCount is taken from the folder stat's computer count.
                attributes.MaxManagedVMCount = hypervisorFolderStat.Computers;
            }
        }
        
    }
}// end namespace CalnoRix.ZalriVio.Client.Information Sources
