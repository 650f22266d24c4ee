/*
 * Recomputes per-container aggregate metrics over the record hierarchy and saves the containers
 * whose metrics changed. The single method reads host, VM, desktop-delivery, AWS, load balancer,
 * gateway, datastore and Linux computer records from recordsDB and indexes each kind into a
 * case-insensitive lookup keyed by the field that links it to a folder. It then walks the nodes of
 * scope, building a FolderStat for each container that has children, with fields chosen by the
 * container's RepositoryType, and compares the result with the metrics already stored on that
 * container. Changed containers are rewritten in memory and queued, and after the walk the queue
 * goes through one update transaction with license data, the OnBeforeCommit hook and a commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.AWS;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Client.Records.LinuxDC;
using CalnoRix.ZalriVio.Client.Records.NetScaler;
using CalnoRix.ZalriVio.Client.Records.NetScaler.NetScalerNode;
using CalnoRix.ZalriVio.Client.Records.Storage;
using CalnoRix.ZalriVio.Client.Records.XenDesktop;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.InformationSources
{
    public partial class AggregationMetricsManager : IAggregationMetricsManager, IRepetitiveJob, IDisposable
    {
        /// <summary>
        /// The cancellation token is not consulted during the reads or the traversal; it is checked
        /// once afterwards and then passed on to the commit.
        /// </summary>
        private async Task AggregatedHierarchyMetricsInternal(CancellationToken cancellationtoken)
        {
            // LINQ Cast is deferred, so these sequences are cast again on every later enumeration
            // (datastores.Count() runs once per storage container, for example), and a record of
            // another type makes the enumeration throw InvalidCastException.
            IEnumerable<paHostRecord> hosts = recordsDB.Query(new ResourceDescriptor("Hosts", RecordsDBQueryType.Records)).Cast<paHostRecord>();
            IEnumerable<paVirtualMachineRecord> vms = recordsDB.Query(new ResourceDescriptor("VMs", RecordsDBQueryType.Records)).Cast<paVirtualMachineRecord>();

            var VDAs = recordsDB.Query(new ResourceDescriptor("XD_VDA", RecordsDBQueryType.Records)).Cast<paXDVDARecord>();
            var brokers = recordsDB.Query(new ResourceDescriptor("XD_Brokers", RecordsDBQueryType.Records)).Cast<paXDBrokerRecord>();
            var sessions = recordsDB.Query(new ResourceDescriptor("XD_Sessions", RecordsDBQueryType.Records)).Cast<paXDSessionRecord>();

            var awsHostRecords = recordsDB.Query(new ResourceDescriptor("AwsComputer", RecordsDBQueryType.Records)).Cast<paAwsComputerResourceRecord>();

            var loadBalancers = recordsDB.Query(new ResourceDescriptor("LoadBalancers", RecordsDBQueryType.Records)).Cast<paLoadBalancerRecord>();
            var netscalerGateways = recordsDB.Query(new ResourceDescriptor("Gateways", RecordsDBQueryType.Records)).Cast<paGatewayRecord>();

            var datastores = recordsDB.Query(new ResourceDescriptor("Datastores", RecordsDBQueryType.Records)).Cast<paDatastoreRecord>();
            var datastoreHaRecords = recordsDB.Query(new ResourceDescriptor("Datastores on Hosts", RecordsDBQueryType.Records)).Cast<paDSHARecord>();
            // Computers are filtered to Linux records before the second cast, so other machine
            // types are dropped rather than failing the cast; ToList makes this the one sequence
            // evaluated only once.
            var linuxdcHosts = recordsDB.Query(new ResourceDescriptor("Computers", RecordsDBQueryType.Records)).Cast<paMachineRecord>().Where(rec => rec is paLinuxComputerRecord).Cast<paLinuxComputerRecord>().ToList();

            // Each dictionary is built with the same case-insensitive comparer that groups it, so
            // a folder named "lab" finds records whose collector is "LAB". ToDictionary rejects a
            // null key, so a record whose grouping field is null makes this setup throw before any
            // folder is visited.
            Dictionary<string, IEnumerable<paHostRecord>> hostsByPath = hosts.GroupBy(x => x.DataCollectorName, StringComparer.InvariantCultureIgnoreCase).ToDictionary(x => x.Key, x => x.AsEnumerable(), StringComparer.InvariantCultureIgnoreCase);
            Dictionary<string, IEnumerable<paVirtualMachineRecord>> virtualMachinesByPath = vms.GroupBy(x => x.DataCollectorName, StringComparer.InvariantCultureIgnoreCase).ToDictionary(x => x.Key, x => x.AsEnumerable(), StringComparer.InvariantCultureIgnoreCase);

            // Desktop records use different link fields: VDAs and sessions are grouped by Broker
            // and brokers by Connector, and all three are later looked up by the container's Name.
            Dictionary<string, IEnumerable<paXDVDARecord>> xdVdasByPath = VDAs.GroupBy(x => x.Broker, StringComparer.InvariantCultureIgnoreCase).ToDictionary(x => x.Key, x => x.AsEnumerable(), StringComparer.InvariantCultureIgnoreCase);
            Dictionary<string, IEnumerable<paXDBrokerRecord>> xdBrokersByPath = brokers.GroupBy(x => x.Connector, StringComparer.InvariantCultureIgnoreCase).ToDictionary(x => x.Key, x => x.AsEnumerable(), StringComparer.InvariantCultureIgnoreCase);
            Dictionary<string, IEnumerable<paXDSessionRecord>> xdSessionsByPath = sessions.GroupBy(x => x.Broker, StringComparer.InvariantCultureIgnoreCase).ToDictionary(x => x.Key, x => x.AsEnumerable(), StringComparer.InvariantCultureIgnoreCase);


            // AWS computers are the only set keyed by RootFolderGuid rather than a name, and they
            // are matched against the container's RootFolderGuid instead of its Name.
            Dictionary<string, IEnumerable<paAwsComputerResourceRecord>> awsComputersByPath = awsHostRecords.GroupBy(host => host.RootFolderGuid, StringComparer.InvariantCultureIgnoreCase).ToDictionary(awsRecordByRootFolderGUID => awsRecordByRootFolderGUID.Key, awsRecordByRootFolderGUIDGroup => awsRecordByRootFolderGUIDGroup.AsEnumerable(), StringComparer.InvariantCultureIgnoreCase);

            Dictionary<string, IEnumerable<paLoadBalancerRecord>> loadBalancersByPath = loadBalancers.GroupBy(x => x.Netscaler, StringComparer.InvariantCultureIgnoreCase).ToDictionary(x => x.Key, x => x.AsEnumerable(), StringComparer.InvariantCultureIgnoreCase); 
            Dictionary<string, IEnumerable<paGatewayRecord>> gatewaysByPath = netscalerGateways.GroupBy(x => x.Netscaler, StringComparer.InvariantCultureIgnoreCase).ToDictionary(x => x.Key, x => x.AsEnumerable(), StringComparer.InvariantCultureIgnoreCase);
            // Linux computers are keyed by FQDN, which is matched against the container's Name in
            // the Linux desktops case.
            Dictionary<string, IEnumerable<paLinuxComputerRecord>> linuxComputersByPath = linuxdcHosts.GroupBy(x => x.FQDN, StringComparer.InvariantCultureIgnoreCase).ToDictionary(x => x.Key, x => x.AsEnumerable(), StringComparer.InvariantCultureIgnoreCase);

            // Used only inside the traversal callback, where a node's list is looked up through
            // its parent container.
            Dictionary<paTreeContainerEntityRecord, List<FolderStat>> folderStatsByContainer = new Dictionary<paTreeContainerEntityRecord, List<FolderStat>>();

            // Containers flagged by CheckChanged go to folderUpdates and containers whose metrics
            // are rewritten go to hypervisorUpdates; one container can be added to both lists and
            // then appears twice in the saved batch.
            List<ZalriVioRecordData> hypervisorUpdates = new List<ZalriVioRecordData>();
            List<ZalriVioRecordData> folderUpdates = new List<ZalriVioRecordData>();


            // The callback mutates matching containers' CompoundMetrics in memory and only
            // collects them; nothing is written to storage until after the traversal.
            scope.PostOrder((x) =>
            {
                // skip leaf folders
                if (!(x is paTreeContainerEntityRecord)) return;
                // skip folders with no children (e.g. Web Farms)
                if (((paTreeContainerEntityRecord)x).CompoundChildren == null || ((paTreeContainerEntityRecord)x).CompoundChildren.Count == 0) return;
                // The stat starts from the container's identity only; the switch fills just the
                // fields its repository type needs, and a type with no matching case keeps a stat
                // with none of them set.
                FolderStat folderStat = new FolderStat(x.Name, x.RepositoryType.ToString(), x.paRepositoryRecordGuid, x.RootFolderGuid);

                switch (x.RepositoryType)
                {
                    // anything that has Hypervisors gets that info
                    case ResourceType.XenDesktop:
                    case ResourceType.XenApp:
                    case ResourceType.VMwareEnvironment:
                    case ResourceType.Citrix:
                    case ResourceType.HyperVRoot:
                    {
                        // hosts and vms should be at the same root folder

                        if (awsComputersByPath.ContainsKey(x.RootFolderGuid))
                        {
                            // VMsInSubFolders can be written up to three times in this case and
                            // the last write wins: AWS computers first, then the hosts' summed
                            // MaximumVMCount when there is no VM group, then the real VM count.
                            // E.g. 3 AWS computers plus hosts with limits 10 and 20 and no VMs
                            // give 30; with 5 VMs present the value is 5.
                            var awsHostsInFolder = awsComputersByPath[x.RootFolderGuid];
                            if (awsHostsInFolder.Count() > 0)
                            {
                                // The filter uses ordinal equality with "", so a null
                                // CtxIsHostedOn is still counted; the Select does not change the
                                // count.
                                folderStat.VMsInSubFolders = awsHostsInFolder.Where(r => r.CtxIsHostedOn != "").Select(r => r.CtxIsHostedOn).Count();
                            }
                        }

                        if (hostsByPath.ContainsKey(x.Name))
                        {
                            var hostsInFolder = hostsByPath[x.Name];
                            if (hostsInFolder.Count() > 0)
                            {
                                // GroupBy takes the key spelling from the first host of each
                                // group, so "Connected" and "connected" share one bucket; a null
                                // VMHostState would make ToDictionary throw.
                                folderStat.HostsPerState = hostsInFolder.GroupBy(g => g.VMHostState, StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());

                                if (!virtualMachinesByPath.ContainsKey(x.Name))
                                {
                                    // count potential VMs if inventory is disabled for the folder
                                    folderStat.VMsInSubFolders = hostsInFolder.Sum(h => h.MaximumVMCount);
                                }
                            }
                        }

                            
                        if (virtualMachinesByPath.ContainsKey(x.Name))
                        {
                            var vmsInFolder = virtualMachinesByPath[x.Name];
                            if (vmsInFolder.Count() > 0)
                            {
                                // Null power states become the empty-string key and the rest are
                                // upper-cased, so nulls cannot break ToDictionary and "On" and
                                // "on" both land under "ON".
                                folderStat.VMsPerPowerState = vmsInFolder.GroupBy(g => g.PowerOperationalStatus == null ? string.Empty : g.PowerOperationalStatus.ToUpperInvariant(), StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                                // The actual VM count replaces any AWS count or host-capacity
                                // estimate set above.
                                folderStat.VMsInSubFolders = vmsInFolder.Count();
                            }
                        }

                        // No Count check is needed here because every group produced by GroupBy
                        // holds at least one record.
                        if (xdVdasByPath.TryGetValue(x.Name, out var vdas_for_broker))
                        {
                            // Registration state and desktop kind map null to the empty string and
                            // upper-case the rest, the same as VM power states.
                            folderStat.Vdas_RegistrationState = vdas_for_broker.GroupBy(g => g.RegistrationState == null ? string.Empty : g.RegistrationState.ToUpperInvariant(), StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                            folderStat.Vdas_DesktopKind = vdas_for_broker.GroupBy(g => g.DesktopKind == null ? string.Empty : g.DesktopKind.ToUpperInvariant(), StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                            // Maintenance mode is bucketed by the text of its ToString value.
                            folderStat.Vdas_InMaintenance = vdas_for_broker.GroupBy(g => g.IsInMaintenanceMode.ToString(), StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                        }

                        if (xdBrokersByPath.TryGetValue(x.Name, out var brokers_for_connector))
                        {
                            // The three session-acceptance flags are each counted by their
                            // ToString text, giving one small distribution per flag.
                            folderStat.Brokers_AcceptsActiveSessions = brokers_for_connector.GroupBy(g => g.AcceptsActiveSessions.ToString(), StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                            folderStat.Brokers_AcceptsNewActiveSessions = brokers_for_connector.GroupBy(g => g.AcceptsNewActiveSessions.ToString(), StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                            folderStat.Brokers_AcceptsNewLogonsToExistingSession = brokers_for_connector.GroupBy(g => g.AcceptsNewLogonsToExistingSession.ToString(), StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());

                            // Log-on states and functional levels are used as keys exactly as
                            // stored, with no null mapping, so a null value here would make
                            // ToDictionary throw.
                            folderStat.Brokers_OverallLogOnState = brokers_for_connector.GroupBy(g => g.OverallLogOnState, StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                            folderStat.Brokers_HaLogOnStates = brokers_for_connector.GroupBy(g => g.HaLogOnState, StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());

                            folderStat.Brokers_OverallFunctionalLevel = brokers_for_connector.GroupBy(g => g.OverallFunctionalLevel, StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                            folderStat.Brokers_HaFunctionalLevel = brokers_for_connector.GroupBy(g => g.HaFunctionalLevel, StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                        }

                        if (xdSessionsByPath.TryGetValue(x.Name, out var sessions_for_broker))
                        {
                            // Sessions are counted by state, state-change reason and version, each
                            // keyed as stored.
                            folderStat.Sessions_SessionState = sessions_for_broker.GroupBy(g => g.SessionState, StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                            folderStat.Sessions_SessionStateChangeReason = sessions_for_broker.GroupBy(g => g.SessionStateChangeReason, StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                            folderStat.Sessions_SessionVersions = sessions_for_broker.GroupBy(g => g.SessionVersion, StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                        }


                        // Storage, NetScaler and Linux figures are not gathered for
                        // hypervisor-type containers.
                        break;
                    }
                    case ResourceType.Storage:
                    {
                        // These figures span every host and datastore in the database, not just
                        // this container's, so each storage container with children gets the same
                        // values.
                        if (datastores.Count() > 0)
                        {
                            // Assumes all datastores under storage are accessible by all hosts under each hypervisor
                            folderStat.VMsInSubFolders = hostsByPath.Sum(kvp => kvp.Value.Sum(h => h.MaximumVMCount));
                            // Assumes all hosts under a hypervisor can access every datastore of that hypervisor
                            // Also assumes every datastore of a Hypervisor is accessible by every host of that Hypervisor
                            folderStat.DataStoresInSubFolders = (hostsByPath.Sum(kvp => kvp.Value.Count() * datastores.Where(ds => ds.DataCollectorName == kvp.Key).Count()));
                            // Capacity and used space are plain sums of every datastore's MB
                            // values.
                            folderStat.DataStoreSizeMB = datastores.Sum(d => d.SizeInMB);
                            folderStat.DataStoreUsedMB = datastores.Sum(d => d.UsedSizeInMB);
                            // Affinity is the total number of datastore-on-host records, with no
                            // per-host grouping.
                            folderStat.DataStoreAffinityHost = datastoreHaRecords.Count();
                        }

                        break;
                    }
                    case ResourceType.NetScaler:
                    case ResourceType.NetScalerGroup:
                        {
                            // Only NetScalerNode containers gather gateway stats in this branch.
                            // The load balancer stats computed here are recomputed identically by
                            // the jump below, so every NetScaler or NetScalerGroup container whose
                            // Name is a Netscaler key gets them.
                            if (x is NetScalerNode)
                            {
                                if (loadBalancersByPath.ContainsKey(x.Name))
                                {
                                    var _loadBalancersInFolder = loadBalancersByPath[x.Name];
                                    if (_loadBalancersInFolder.Count() > 0)
                                    {
                                        folderStat.LoadBalancerStateByNetscaler = _loadBalancersInFolder.GroupBy(g => g.State, StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                                        // A State of exactly "Disabled" (case-sensitive) overrides
                                        // Health, so disabled load balancers are counted under
                                        // "Disabled" whatever their health.
                                        folderStat.LoadBalancerHealthByNetscaler = _loadBalancersInFolder.GroupBy(g => g.State == "Disabled" ? "Disabled" : g.Health, StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                                        folderStat.LoadBalancerHealthWithStateByNetscaler = _loadBalancersInFolder.GroupBy(g => g.HealthWithState, StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                                    }
                                }
                                if (gatewaysByPath.ContainsKey(x.Name))
                                {
                                    var _gatewaysInFolder = gatewaysByPath[x.Name];
                                    if (_gatewaysInFolder.Count() > 0)
                                    {
                                        folderStat.GatewayStateByNetscaler = _gatewaysInFolder.GroupBy(g => g.State, StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                                        folderStat.GatewayHealthByNetscaler = _gatewaysInFolder.GroupBy(g => g.State == "Disabled" ? "Disabled" : g.Health, StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                                    }
                                }
                            }
                            // C# does not allow implicit fall-through between cases, so goto case
                            // is what carries control into the load balancer branch.
                            goto case ResourceType.NetScaler_LoadBalancers; // fall-through to .LoadBalancers case logic
                        }


                    // Reached directly for load balancer list containers and by the jump from the
                    // NetScaler cases.
                    case ResourceType.NetScaler_LoadBalancers:
                        {
                            if (loadBalancersByPath.ContainsKey(x.Name))
                            {
                                var loadBalancersInFolder = loadBalancersByPath[x.Name];
                                if (loadBalancersInFolder.Count() > 0)
                                {
                                    folderStat.LoadBalancerStateByNetscaler = loadBalancersInFolder.GroupBy(g => g.State, StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                                    folderStat.LoadBalancerHealthByNetscaler = loadBalancersInFolder.GroupBy(g => g.State == "Disabled" ? "Disabled" : g.Health, StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                                    folderStat.LoadBalancerHealthWithStateByNetscaler = loadBalancersInFolder.GroupBy(g => g.HealthWithState, StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                                }
                            }
                            break;
                        }
                    // Gateway list containers get only the gateway state and health counts, with
                    // the same "Disabled" override.
                    case ResourceType.NetScaler_Gateways:
                        {
                            if (gatewaysByPath.ContainsKey(x.Name))
                            {
                                var gatewaysInFolder = gatewaysByPath[x.Name];
                                if (gatewaysInFolder.Count() > 0)
                                {
                                    folderStat.GatewayStateByNetscaler = gatewaysInFolder.GroupBy(g => g.State, StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                                    folderStat.GatewayHealthByNetscaler = gatewaysInFolder.GroupBy(g => g.State == "Disabled" ? "Disabled" : g.Health, StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                                }
                            }
                            break;
                        }

                    case ResourceType.ListContainer_LinuxDesktops:
                        {
                            if (linuxComputersByPath.ContainsKey(x.Name))
                            {
                                var linuxDCComputersInFolder = linuxComputersByPath[x.Name];

                                if (linuxComputersByPath.Count() > 0)
                                {
                                    // Linux computers sharing this FQDN are counted per Status,
                                    // grouped case-insensitively.
                                    folderStat.LinuxDCStateByFqdn = linuxDCComputersInFolder.GroupBy(g => g.Status, StringComparer.InvariantCultureIgnoreCase).ToDictionary(y => y.Key, y => y.Count());
                                }
                            }
                            break;
                        }
                    default:
                    {
                        break;
                    }
                }

                // The parent is found through scope's indexer by ParentRepositoryGuid. It must be
                // a container record: the explicit cast throws otherwise, and
                // Dictionary.TryGetValue throws on a null key.
                paRepositoryRecord parent = (paRepositoryRecord)scope[x.ParentRepositoryGuid];
                folderStatsByContainer.TryGetValue((paTreeContainerEntityRecord)parent, out List<FolderStat> folderStats);

                if (x is paTreeContainerEntityRecord)
                {
                    // When the parent has no list, a new empty list is registered under this
                    // container itself, not under the parent.
                    if (null == folderStats)
                    {
                        folderStats = new List<FolderStat>();
                        folderStatsByContainer.Add((paTreeContainerEntityRecord)x, folderStats);
                    }

                    // original is the metric set already stored on the container and updated the
                    // freshly computed one; comparing them decides whether the container is
                    // rewritten.
                    Dictionary<string, string> original = GetStatsFromDictionary((paTreeContainerEntityRecord)x);
                    Dictionary<string, string> updated = folderStat.GetAsDictionary();


                    // The obsolete key is removed from the live metrics whenever the stored set
                    // still has it, whether or not the rest changed.
                    if (original.ContainsKey("VMsSuspendedInSubFolders"))
                    {
                        // not part of latest class and needs to be cleaned up
                        ((paTreeContainerEntityRecord)x).CompoundMetrics.Remove("VMsSuspendedInSubFolders");
                    }

                    int statsCount = updated.Count;

                    // CheckChanged receives only the number of computed stats; when it reports a
                    // change the container is queued in folderUpdates regardless of the value
                    // comparison below.
                    if (CheckChanged(((paTreeContainerEntityRecord)x), statsCount))
                    {
                        folderUpdates.Add(((ZalriVioRecordData)((paTreeContainerEntityRecord)x)));
                    }

                    // On a value difference the stored metrics are replaced wholesale rather than
                    // merged, so any key absent from updated is dropped from the container.
                    if (BulkLogicCheckChanged(original, updated))
                    {
                        ((paTreeContainerEntityRecord)x).CompoundMetrics.Clear();
                        // The array is sized to updated.Count and filled by index; dictionary
                        // enumeration order is not defined, so the sort that follows fixes the
                        // order in which metrics are stored.
                        EntityBase.NameValuePairs[] nameValuePairs = new EntityBase.NameValuePairs[updated.Count];
                        int i = 0;
                        foreach (var compoundMetric in updated)
                        {
                            nameValuePairs[i] = new EntityBase.NameValuePairs { name = compoundMetric.Key, value = compoundMetric.Value };
                            i += 1;
                        }
                        Array.Sort(nameValuePairs, delegate (EntityBase.NameValuePairs emp1, EntityBase.NameValuePairs emp2) {
                            // string.CompareTo compares using the current culture, so the stored
                            // order follows culture rules rather than ordinal order.
                            return emp1.name.CompareTo(emp2.name);
                        });
                        
                        ((paTreeContainerEntityRecord)x).SetCompoundMetrics(nameValuePairs).WithReason("CalnoRix.ZalriVio.Client.InformationSources.AggregationMetricsManager.AggregatedHierarchyMetricsInternal");

                        // The reason string passed to SetCompoundMetrics names this method as the
                        // source of the change.
                        hypervisorUpdates.Add(((paTreeContainerEntityRecord)x));
                    }
                }
            });

            // Cancellation here leaves the in-memory metric changes in place but saves nothing.
            if (cancellationtoken.IsCancellationRequested) return;

            List<ZalriVioRecordData> saveRecord = new List<ZalriVioRecordData>();
            // Folder-count updates are placed ahead of metric rewrites, and a container in both
            // lists is not de-duplicated.
            saveRecord.AddRange(folderUpdates);
            saveRecord.AddRange(hypervisorUpdates);

            var transaction = CreateUpdateTransaction();
            // License data is set on each queued record inside the same transaction, and
            // OnBeforeCommit sees the full batch with "Folders" and "Hosts" before the commit
            // runs.
            saveRecord.ForEach(x => SetLicenseData(x, transaction));
            OnBeforeCommit(saveRecord, transaction, new string[] { "Folders", "Hosts" });
            CommitTransaction(cancellationtoken, transaction);
        }
    }
}
