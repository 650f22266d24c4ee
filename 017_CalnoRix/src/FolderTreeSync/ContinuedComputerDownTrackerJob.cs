/*
 * Once a minute, this job finds computers whose continued-computer-down incidents are older than
 * an age limit. For each one, it asks the cluster node that owns the computer whether the computer
 * is still listed as a disconnected agent, and disposes the incidents of computers that are not
 * listed. DoJob runs the steps in order: it reads node partitions from the records DB, groups
 * eligible computers by the node whose partitions contain their hash bucket, queries each node in
 * parallel, and maps the connected record IDs back to incidents. Cancellation is checked between
 * steps. A failure on one node is logged and skipped.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.HashFunction.xxHash;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Extensions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.Incidents.Observer;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Communication;
using CalnoRix.ZalriVio.Incidents;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Schema;

namespace FolderTreeSync
{
    internal class ContinuedComputerDownTrackerJob : RepetitiveJob
    {
        // Fields
        private readonly IClusterController clusterController;
        private readonly IAgentSettingsComponent agentSettingsComponent;
        private readonly IAdvancedSettingsComponent advancedSettingsComponent;
        private readonly IContinuedComputerDownIncidentsProvider continuedComputerDownIncidentsProvider;
        private readonly IComputersComponent computersComponent;

        // Methods
        public ContinuedComputerDownTrackerJob(IClusterController clusterController, IComputersComponent computersComponent, IAgentSettingsComponent agentSettingsComponent, IAdvancedSettingsComponent advancedSettingsConfig, IContinuedComputerDownIncidentsProvider continuedComputerDownIncidentsProvider)
        {
            // Every dependency is required; a null one throws ArgumentNullException naming that
            // parameter.
            this.clusterController = clusterController ?? throw new ArgumentNullException("clusterController");
            this.computersComponent = computersComponent ?? throw new ArgumentNullException("computersComponent");
            this.agentSettingsComponent = agentSettingsComponent ?? throw new ArgumentNullException("agentSettingsComponent");
            this.advancedSettingsComponent = advancedSettingsConfig ?? throw new ArgumentNullException("advancedSettingsConfig");
            this.continuedComputerDownIncidentsProvider = continuedComputerDownIncidentsProvider ?? throw new ArgumentNullException("continuedComputerDownIncidentsProvider");
        }

        protected override TimeSpan GetJobInterval()
        {
            return TimeSpan.FromMinutes(1);
        }

        protected override void DoJob(CancellationToken token)
        {
            Log.Debug("event_name=JobStarted");
            token.ThrowIfCancellationRequested();

            var continuedIncidents = this.continuedComputerDownIncidentsProvider.ContinuedComputerDownIncidents;
            // With outbound communication disabled the job returns before touching the cluster, so
            // no incident is finalized while it stays off.
            if (!this.agentSettingsComponent.AgentSettings.EnableOutboundCommunication)
            {
                Log.Debug("event_name=LeavingJobDueToOutboundIsDisabled");
                return;
            }

            // An empty incident collection ends the run early, avoiding the records DB query and
            // the per-node queries.
            if (!continuedIncidents.Any())
            {
                Log.Debug("event_name=LeavingJobDueToIncidentsWereNotFount");
                return;
            }

            token.ThrowIfCancellationRequested();

            Log.Debug("event_name=GettingNodePartitions");
            var nodePartitionsMap = this.GetNodePartitions();
            // Item1 of each partition tuple is the node ID.
            Log.Debug($"event_name=NodePartitionsWereGotten nodes_ids='{string.Join(", ", nodePartitionsMap.Select(tag => tag.Item1))}'");

            token.ThrowIfCancellationRequested();

            Log.Debug("event_name=GettingNodesAssignedOutboundSources");
            var nodesAssignedSources = this.GetNodesAssignedOutboundSources(nodePartitionsMap, continuedIncidents);
            Log.Debug($"event_name=NodesAssignedOutboundSourcesWereGotten nodes_assigned_sources_count={nodesAssignedSources.Count}");

            token.ThrowIfCancellationRequested();

            Log.Debug("event_name=DeterminingConnectedRecordIds");
            var connectedRecordIds = this.DetermineConnectedRecordIds(nodesAssignedSources);
            Log.Debug($"event_name=ConnectedRecordsWereDetermined connected_record_count={connectedRecordIds.Length}");

            token.ThrowIfCancellationRequested();

            Log.Debug("event_name=FinalizingIncidentsForConnectedMachines");
            this.FinalizeIncidents(continuedIncidents, connectedRecordIds);
            Log.Debug("event_name=LeavingJob");
        }

        private List<(string, HashSet<int>)> GetNodePartitions()
        {
            // In MSA mode, every IndexPartitions record is used. Otherwise only records whose
            // SiteId matches the local node's SiteId, ignoring case, are kept, so computers are
            // routed to same-site nodes only.
            bool isMsaMode = this.advancedSettingsComponent.Object.IsMsaMode;
            IEnumerable<IndexPartitionsAccessor> accessors = from record in this.clusterController.Cluster.GetRecordsDB().Query("IndexPartitions")
                                                             select new IndexPartitionsAccessor(record) into accessor
                                                             where isMsaMode || string.Equals(accessor.SiteId, this.clusterController.Cluster.LocalNode.SiteId, StringComparison.OrdinalIgnoreCase)
                                                             select accessor;
            // Each entry pairs a node ID with its partition numbers as a set, which
            // GetComputerNodeId searches for a computer's bucket.
            return accessors.Select(accessor => (accessor.NodeId, CalnoRix.Extentions.ToHashSet<int>(accessor.Partitions, null))).ToList();
        }

        private Dictionary<string, (string, string)[]> GetNodesAssignedOutboundSources(List<(string, HashSet<int>)> nodePartitions, IReadOnlyCollection<ContinuedIncidentsObservation> incidents)
        {
            // The same hasher and seed are passed to every GetComputerNodeId call, so every
            // computer name is bucketed the same way within a run.
            IxxHash hasher = xxHashFactory.Instance.Create();
            // uint.MaxValue / 36.0 is about 119304647.08, which Math.Ceiling rounds up to the seed
            // 119304648.
            uint hashSeed = Convert.ToUInt32(Math.Ceiling(uint.MaxValue / 36.0));

            // Only incidents older than IncidentAgeLimit are kept. A null Record yields a null
            // name and is dropped. Distinct collapses several incidents on the same (name, ID)
            // pair, so each computer is queried once. Only outbound-ready computers survive, and
            // they are grouped into arrays keyed by owning node ID.
            return (from incident in incidents
                    where DateTime.UtcNow - incident.CreationTimeUtc > IncidentAgeLimit
                    select new ValueTuple<string, string>(((paMachineRecord)incident.Record)?.sName, incident.Record?.ID))
                                                       .Where(computer => computer.Item1 != null)
                                                       .Distinct()
                                                       .Where(computer => this.IsComputerOutboundReady(computer.Item1))
                                                       .GroupBy(computer => ContinuedComputerDownTrackerJob.GetComputerNodeId(computer.Item1, nodePartitions, hasher, hashSeed))
                                                       .ToDictionary(group => group.Key, group => group.ToArray());
        }

        /// <summary>
        /// A computer counts as ready only when the computers component finds it by name and that
        /// item reports itself outbound-ready under the current agent settings.
        /// </summary>
        private bool IsComputerOutboundReady(string computerName)
        {
            cuComputerTreeItem cuComputerTreeItem = this.computersComponent.TryGetComputerByName(computerName);
            return cuComputerTreeItem != null && cuComputerTreeItem.IsOutboundReadyComputer(this.agentSettingsComponent);
        }

        /// <summary>
        /// Each node's computers are handled on a parallel task, so record IDs are collected in a
        /// ConcurrentBag. The result can hold one ID per (name, ID) pair that the node did not
        /// report as disconnected.
        /// </summary>
        private string[] DetermineConnectedRecordIds(Dictionary<string, (string, string)[]> nodesAssignedSources)
        {
            var connectedRecordIds = new ConcurrentBag<string>();
            Parallel.ForEach(nodesAssignedSources, nodeSources =>
            {
                try
                {
                    string[] computerNames = (from computer in nodeSources.Value
                                              select computer.Item1).ToArray();
                    Log.Debug($"event_name=QueryingDisconnectedAgents node_id={nodeSources.Key} computer_names='{string.Join(", ", computerNames)}'");
                    string[] disconnectedNames = this.QueryDisconnectedComputerNames(nodeSources.Key, computerNames);
                    Log.Debug($"event_name=DisconnectedAgentsWereQueried disconnected_computer_names='{string.Join(", ", disconnectedNames)}'");
                    // Except compares names with the default comparer, while the resulting set is
                    // looked up ignoring case. For example, names {A, B} with disconnected {B}
                    // leave {A}, so only A's record ID is added.
                    HashSet<string> connectedNames = CalnoRix.Extentions.ToHashSet<string>(computerNames.Except(disconnectedNames), StringComparer.OrdinalIgnoreCase);
                    foreach ((string, string) computer in nodeSources.Value)
                    {
                        if (connectedNames.Contains(computer.Item1))
                        {
                            Log.Debug($"event_name=ComputerIsConnected computer_name={computer.Item1} computer_record_id={computer.Item2}");
                            connectedRecordIds.Add(computer.Item2);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception here is logged and swallowed. That node's computers add no IDs,
                    // so their incidents stay open until a later run.
                    Log.Error($"event_name=DetermineNodeConnectedRecordIdsWasFailed node_id={nodeSources.Key} error='{ex.Message}'", ex);
                }
            });
            return connectedRecordIds.ToArray();
        }

        /// <summary>
        /// The query asks the given node's Runtime.DisconnectedAgents table for the FQDN field of
        /// rows matching any of the names through an OR filter. The page size equals the number of
        /// names queried.
        /// </summary>
        private string[] QueryDisconnectedComputerNames(string nodeId, string[] computerNames)
        {
            var node = this.clusterController?.Cluster?.GetNode(nodeId);
            // This exception is caught by the per-node handler in DetermineConnectedRecordIds, so
            // an unknown node only skips its own computers.
            if (node == null)
                throw new InvalidOperationException("Can not query Disconnected agents. Local node is not initialize");

            var queryParams = new QueryParams
            {
                Schema = "Runtime",
                Table = "DisconnectedAgents",
                Fields = new QueryFieldsParams[]
                {
                    new QueryFieldsParams
                    {
                        FieldName = "FQDN"
                    }
                },
                Filter = new QueryLogicalParams
                {
                    LogicalOperator = "or",
                    Items = computerNames.Select(computerName => ClusterDataProvider.CreateFilter("FQDN", computerName)).ToArray()
                },
                Page = new QueryPageParams
                {
                    PageSize = computerNames.Length
                }
            };
            // A null query result becomes an empty array. In that case every queried name is
            // treated as connected.
            return node.Query(queryParams)?.Select(record => record.Properties["FQDN"].GetStringValue()).ToArray() ?? Array.Empty<string>();
        }

        /// <summary>
        /// Incidents are grouped by record ID so that a connected computer disposes all of its
        /// incidents at once. Disposing an incident is the only finalizing step taken here.
        /// </summary>
        private void FinalizeIncidents(IReadOnlyCollection<ContinuedIncidentsObservation> incidents, string[] connectedRecordIds)
        {
            var incidentOutboundSourcesMap = (from incident in incidents
                                              group incident by incident.Record.ID)
                                              .ToDictionary(group => group.Key, group => group.ToArray());

            foreach (var item in connectedRecordIds)
            {
                // An ID with no matching incident is only logged; nothing else happens for it.
                if (incidentOutboundSourcesMap.TryGetValue(item, out var incidentOutboundSources))
                {
                    Log.Debug($"event_name=FinalizingIncidents record_id={item} incidents_count={incidentOutboundSources.Length}");
                    incidentOutboundSources.ForEach(incident => incident.Dispose());
                }
                else
                {
                    Log.Debug("event_name=IncidentsWereNotFound record_id=" + item);
                }
            }
        }

        /// <summary>
        /// The first node whose partition set contains the computer's bucket wins. When none
        /// contains it, the default tuple's null Item1 is returned.
        /// </summary>
        private static string GetComputerNodeId(string computerName, List<(string, HashSet<int>)> nodePartitions, IxxHash hasher, uint hashSeed)
        {
            var computerHashPartition = nodePartitions.FirstOrDefault(partition => partition.Item2.Contains(ShardHasher.ComputeBucket(computerName, hasher, hashSeed)));

            return computerHashPartition.Item1;
        }

        /// <summary>
        /// The logger name differs from the class name, so log filters must use this string.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger("ContinuedComputerDownIncidentsTrackerJob");

        /// <summary>
        /// An incident is considered only once it is older than 30 seconds plus the
        /// disconnected-agents cache time and the allowed reconnect timespan.
        /// </summary>
        private static readonly TimeSpan IncidentAgeLimit = TimeSpan.FromSeconds(30.0) + OutboundConnectionConstants.DisconnectedOutboundAgentsCacheTime + OutboundConnectionConstants.AllowedReconnectTimespan;
    }
}
