/*
 * Periodically closes continued computer-down incidents for machines whose outbound agent has
 * reconnected. DoJob runs each minute and, when outbound communication is enabled and incidents
 * exist, moves through four steps. It reads each node's partition set from the cluster records,
 * then keeps incidents past a grace period and routes their computers to the node owning each
 * computer's hashed partition. It then asks each such node which of those computers are still
 * disconnected, and finally disposes the incidents of every record found connected. Cancellation
 * is checked between steps, so a cancelled run stops before its next phase.
 */
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Extensions;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Incidents.Observer;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Communication;
using CalnoRix.ZalriVio.CoreComponents;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.HashFunction.xxHash;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace A
{
    internal partial class KMW : RepetitiveJob
    {
        private static readonly ILog Log = LogManager.GetLogger("ContinuedComputerDownIncidentsTrackerJob");

        private readonly IClusterController clusterController;

        private readonly IAgentSettingsComponent agentSettingsComponent;

        private readonly IContinuedComputerDownIncidentsProvider incidentsProvider;

        private readonly IComputersComponent computersComponent;

        private readonly IAdvancedSettingsComponent AP;

        /// <summary>
        /// Sum of 30 seconds and the two outbound timing constants; GetNodesAssignedOutboundSources
        /// skips incidents created more recently than this.
        /// </summary>
        private static readonly TimeSpan IncidentGracePeriod = TimeSpan.FromSeconds(30) + OutboundConnectionConstants.DisconnectedOutboundAgentsCacheTime + OutboundConnectionConstants.AllowedReconnectTimespan;

        public KMW(IClusterController clusterController, IComputersComponent computersComponent, IAgentSettingsComponent agentSettingsComponent, IAdvancedSettingsComponent advancedSettingsConfig, IContinuedComputerDownIncidentsProvider continuedComputerDownIncidentsProvider)
        {
            this.clusterController = clusterController ?? throw new ArgumentNullException("clusterController");
            this.computersComponent = computersComponent ?? throw new ArgumentNullException("computersComponent");
            this.agentSettingsComponent = agentSettingsComponent ?? throw new ArgumentNullException("agentSettingsComponent");
            AP = advancedSettingsConfig ?? throw new ArgumentNullException("advancedSettingsConfig");
            incidentsProvider = continuedComputerDownIncidentsProvider ?? throw new ArgumentNullException("continuedComputerDownIncidentsProvider");
        }

        protected override TimeSpan GetJobInterval()
        {
            return TimeSpan.FromMinutes(1.0);
        }

        protected override void DoJob(CancellationToken token)
        {
            Log.Debug("event_name=JobStarted");
            token.ThrowIfCancellationRequested();
            // Read once; the same collection is used for routing and later for finalizing.
            IReadOnlyCollection<ContinuedIncidentsObservation> continuedComputerDownIncidents = incidentsProvider.ContinuedComputerDownIncidents;
            // Both early exits only log, so nothing is finalized when outbound communication is
            // off or no incidents are reported.
            if (!agentSettingsComponent.AgentSettings.EnableOutboundCommunication)
            {
                Log.Debug("event_name=LeavingJobDueToOutboundIsDisabled");
            }
            else if (!continuedComputerDownIncidents.Any())
            {
                Log.Debug("event_name=LeavingJobDueToIncidentsWereNotFount");
            }
            else
            {
                token.ThrowIfCancellationRequested();
                Log.Debug("event_name=GettingNodePartitions");
                List<(string, HashSet<int>)> array = GetNodePartitions();
                Log.Debug("event_name=NodePartitionsWereGotten nodes_ids='" + string.Join(", ", array.Select((node) => node.Item1)) + "'");
                token.ThrowIfCancellationRequested();
                Log.Debug("event_name=GettingNodesAssignedOutboundSources");
                Dictionary<string, (string, string)[]> dictionary = GetNodesAssignedOutboundSources(array, continuedComputerDownIncidents);
                Log.Debug($"event_name=NodesAssignedOutboundSourcesWereGotten nodes_assigned_sources_count={dictionary.Count}");
                token.ThrowIfCancellationRequested();
                Log.Debug("event_name=DeterminingConnectedRecordIds");
                string[] array2 = GetConnectedRecordIds(dictionary);
                Log.Debug($"event_name=ConnectedRecordsWereDetermined connected_record_count={array2.Length}");
                token.ThrowIfCancellationRequested();
                Log.Debug("event_name=FinalizingIncidentsForConnectedMachines");
                FinalizeIncidents(continuedComputerDownIncidents, array2);
                Log.Debug("event_name=LeavingJob");
            }
        }

        /// <summary>
        /// Builds (node id, partition index set) pairs from the "IndexPartitions" records. Outside
        /// MSA mode, only nodes whose site id matches the local node's site, compared
        /// case-insensitively, are kept. In MSA mode every node is eligible. List order follows the
        /// query result, which decides which node wins in GetNodeIdForComputer when several match.
        /// </summary>
        private List<(string, HashSet<int>)> GetNodePartitions()
        {
            bool isMsaMode = AP.Object.IsMsaMode;
            return (from record in clusterController.Cluster.GetRecordsDB().Query("IndexPartitions")
                    select new IndexPartitionsAccessor(record))
                    .Where(delegate (IndexPartitionsAccessor accessor)
                    {
                        if (!isMsaMode)
                        {
                            return string.Equals(accessor.SiteId, clusterController.Cluster.LocalNode.SiteId, StringComparison.OrdinalIgnoreCase);
                        }

                        return true;
                    })
                    .Select((IndexPartitionsAccessor accessor) => (accessor.NodeId, CalnoRix.Extentions.ToHashSet(accessor.Partitions, null)))
                    .ToList();
        }

        /// <summary>
        /// Turns incidents into per-node arrays of (host name, record id). Only incidents older
        /// than IncidentGracePeriod are considered. A null record or host name drops the pair,
        /// Distinct removes repeated pairs, and computers that are unknown or not outbound-ready
        /// are skipped. The rest are grouped by the node id from GetNodeIdForComputer.
        /// </summary>
        private Dictionary<string, (string, string)[]> GetNodesAssignedOutboundSources(List<(string, HashSet<int>)> nodePartitions, IReadOnlyCollection<ContinuedIncidentsObservation> incidents)
        {
            // One hash instance is created per call and shared by every lookup in it.
            IxxHash xxHash = xxHashFactory.Instance.Create();
            // Partition size passed to YRB.P: uint.MaxValue / 36 rounded up, so 4294967295 / 36 =
            // 119304647.08 gives 119304648.
            uint num = Convert.ToUInt32(Math.Ceiling((double)uint.MaxValue / 36.0));
            return incidents.Where(delegate (ContinuedIncidentsObservation observation)
                    {
                        if (DateTime.UtcNow - observation.CreationTimeUtc > IncidentGracePeriod)
                        {
                            return true;
                        }

                        return false;
                    })
                    .Select((ContinuedIncidentsObservation observation) => (((paMachineRecord)observation.Record)?.sName, observation.Record?.ID))
                    .Where(((string, string) source) => source.Item1 != null)
                    .Distinct()
                    .Where(((string, string) source) => IsOutboundReadyComputer(source.Item1))
                    .GroupBy(((string, string) source) => GetNodeIdForComputer(source.Item1, nodePartitions, xxHash, num))
                    .ToDictionary((IGrouping<string, (string, string)> group) => group.Key, (IGrouping<string, (string, string)> group) => group.ToArray());
        }

        /// <summary>
        /// Handles nodes in parallel, so a ConcurrentBag gathers record ids from the worker
        /// threads. Per node, any host name the node does not report as disconnected counts as
        /// connected, and its record id is collected.
        /// </summary>
        private string[] GetConnectedRecordIds(Dictionary<string, (string, string)[]> nodesAssignedSources)
        {
            ConcurrentBag<string> concurrentBag = new ConcurrentBag<string>();
            Parallel.ForEach(nodesAssignedSources, delegate (KeyValuePair<string, (string, string)[]> nodeSources)
            {
                try
                {
                    string[] array = nodeSources.Value.Select(((string, string) source) => source.Item1).ToArray();
                    Log.Debug("event_name=QueryingDisconnectedAgents node_id=" + nodeSources.Key + " computer_names='" + string.Join(", ", array) + "'");
                    string[] array2 = QueryDisconnectedAgents(nodeSources.Key, array);
                    Log.Debug("event_name=DisconnectedAgentsWereQueried disconnected_computer_names='" + string.Join(", ", array2) + "'");
                    // Example: queried names {a, b, c} with b reported disconnected leaves {a, c},
                    // so only the record ids paired with a and c are added.
                    HashSet<string> hashSet = CalnoRix.Extentions.ToHashSet(array.Except(array2), StringComparer.OrdinalIgnoreCase);
                    (string, string)[] value = nodeSources.Value;
                    for (int i = 0; i < value.Length; i++)
                    {
                        (string Hostname, string RecordId) tuple = value[i];
                        if (hashSet.Contains(tuple.Hostname))
                        {
                            Log.Debug("event_name=ComputerIsConnected computer_name=" + tuple.Hostname + " computer_record_id=" + tuple.RecordId);
                            concurrentBag.Add(tuple.RecordId);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure for one node is logged and that node adds no ids, so its incidents
                    // stay open until a later run.
                    Log.Error($"event_name=DetermineNodeConnectedRecordIdsWasFailed node_id={nodeSources.Key} error='{ex.Message}'", ex);
                }
            });
            return concurrentBag.ToArray();
        }

        /// <summary>
        /// Groups all incidents by record id, including those still inside the grace period. It
        /// then disposes every observation of each connected record, which is how incidents are
        /// finalized here. A connected id with no matching incident is only logged.
        /// </summary>
        private void FinalizeIncidents(IReadOnlyCollection<ContinuedIncidentsObservation> incidents, string[] connectedRecordIds)
        {
            Dictionary<string, ContinuedIncidentsObservation[]> dictionary = incidents.GroupBy((ContinuedIncidentsObservation observation) => observation.Record.ID).ToDictionary((IGrouping<string, ContinuedIncidentsObservation> group) => group.Key, (IGrouping<string, ContinuedIncidentsObservation> group) => group.ToArray());
            string[] array = connectedRecordIds;
            foreach (string text in array)
            {
                if (dictionary.TryGetValue(text, out var recordIncidents))
                {
                    Log.Debug($"event_name=FinalizingIncidents record_id={text} incidents_count={recordIncidents.Length}");
                    recordIncidents.ForEach((ContinuedIncidentsObservation observation) => observation.Dispose());
                }
                else
                {
                    Log.Debug($"event_name=IncidentsWereNotFound record_id={text}");
                }
            }
        }

        /// <summary>
        /// Returns the id of the first node whose partition set contains the index YRB.P computes
        /// for the name, or null when no node holds that index.
        /// </summary>
        private static string GetNodeIdForComputer(string computerName, List<(string ClusterName, HashSet<int> PartitionIndexes)> nodePartitions, IxxHash hash, uint partitionSize)
        {
            return nodePartitions.FirstOrDefault(((string ClusterName, HashSet<int> PartitionIndexes) node) => node.PartitionIndexes.Contains(YRB.P(computerName, hash, partitionSize))).Item1;
        }

        /// <summary>
        /// A computer that cannot be found by name is treated as not outbound-ready.
        /// </summary>
        private bool IsOutboundReadyComputer(string computerName)
        {
            cuComputerTreeItem cuComputerTreeItem = computersComponent.TryGetComputerByName(computerName);
            if (cuComputerTreeItem != null)
            {
                return cuComputerTreeItem.IsOutboundReadyComputer(agentSettingsComponent);
            }

            return false;
        }

        /// <summary>
        /// Asks the given node's Runtime.DisconnectedAgents table for the FQDN field, using one
        /// OR-ed filter per computer name. It throws when the cluster or node is unavailable, and
        /// GetConnectedRecordIds catches that per node.
        /// </summary>
        private string[] QueryDisconnectedAgents(string nodeId, string[] computerNames)
        {
            ZalriVio.ClusterMonitor.Shared.DataStructure.ClusterNode clusterNode = clusterController?.Cluster?.GetNode(nodeId);
            if (clusterNode == null)
            {
                throw new InvalidOperationException("Can not query Disconnected agents. Local node is not initialize");
            }

            // Page size equals the number of names, so a single page can hold one row per queried
            // computer.
            QueryParams queryParams = new QueryParams
            {
                Schema = "Runtime",
                Table = "DisconnectedAgents",
                Fields = new QueryFieldsParams[1]
                {
                    new QueryFieldsParams
                    {
                        FieldName = "FQDN"
                    }
                },
                Filter = new QueryLogicalParams
                {
                    LogicalOperator = "or",
                    Items = computerNames.Select((string name) => ClusterDataProvider.CreateFilter("FQDN", name)).ToArray()
                },
                Page = new QueryPageParams
                {
                    PageSize = computerNames.Length
                }
            };
            // A null query result becomes an empty array, and every queried computer is then
            // treated as connected.
            return clusterNode.Query(queryParams)?.Select((record) => record.Properties["FQDN"].GetStringValue()).ToArray() ?? Array.Empty<string>();
        }
    }
}
