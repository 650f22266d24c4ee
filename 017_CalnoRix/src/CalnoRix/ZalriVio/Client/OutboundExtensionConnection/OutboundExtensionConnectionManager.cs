/*
 * Works out which cluster node holds each outbound-ready computer's connection entry, and returns
 * that node together with the computer's name and id. Computers are first filtered by outbound
 * readiness. Each name is then hashed to a partition, and the partition is mapped to exactly one
 * node through the cluster's IndexPartitions records. The computers are grouped by that node, and
 * each group is queried in parallel against its node's Runtime IndexEntries table. That query
 * filters by the OAN link guid, which the constructor computes once, and by the lowercased names.
 * A failing node query is logged and its computers are dropped, while a partition that maps to no
 * node or to several nodes makes the whole call throw.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using hwnd.ZalriVio.Common;
using hwnd.ZalriVio.Common.Enums;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.HashFunction.xxHash;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Exceptions;
using CalnoRix.ZalriVio.Client.AgentsManagement.Outbound.Extensions;
using CalnoRix.ZalriVio.Client.AgentsManagement.Stats;
using CalnoRix.ZalriVio.Client.ClusterMonitor.DataStructure.Accessors;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Schema;
// ReSharper disable NonReadonlyMemberInGetHashCode
// ReSharper disable StringLiteralTypo

namespace CalnoRix.ZalriVio.Client.OutboundExtensionConnection
{
    /// <summary>
    /// Serves outbound connection info for single agents and for all agents, keyed by the
    /// computerId element of each matched index entry.
    /// </summary>
    public class OutboundExtensionConnectionManager : IAgentsOutboundConnectionInfoProvider
    {
        private readonly IClusterController _clusterController;

        private readonly IAdvancedSettingsComponent _advancedSettingsConfig;
        private readonly IComputersComponent _computersComponent;
        private readonly IAgentSettingsComponent _agentSettingsComponent;
    
        /// <summary>
        /// Guid string of the ComputerView link from Computers.OAN, used as the Link filter value
        /// in every IndexEntries query; it is null when the schema has no such link.
        /// </summary>
        private readonly string _clusterOanPropertyName;

        private static readonly log4net.ILog LOG = log4net.LogManager.GetLogger(
            System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public OutboundExtensionConnectionManager(IClusterController clusterController, IAdvancedSettingsComponent advancedSettingsConfig,
                                                  IComputersComponent computersComponent, IAgentSettingsComponent agentSettingsComponent)
        {
            _clusterController = clusterController ?? throw new ArgumentNullException(nameof(clusterController));

            _advancedSettingsConfig = advancedSettingsConfig ?? throw new ArgumentNullException(nameof(advancedSettingsConfig));

            _computersComponent = computersComponent ?? throw new ArgumentNullException(nameof(computersComponent));

            _agentSettingsComponent = agentSettingsComponent ?? throw new ArgumentNullException(nameof(agentSettingsComponent));

            // Looks for the one ComputerView link whose first side is the Computers table's OAN
            // property; FirstOrDefault returns null when none matches.
            var oanLink = ZalriVioSchemaFactory.Schema
                                                .GetNamedAssoication(nameof(ZalriVioRelationNames.ComputerView))
                                                .Links
                                                .FirstOrDefault(c => c.Table1 == nameof(ZalriVioTableNames.Computers) && 
                                                                      c.Property1 == nameof(ZalriVioPropertyNames.OAN));

            _clusterOanPropertyName = oanLink == null
                                          ? null
                                          : AssociationExtensions.ToAssociationGuid(oanLink, nameof(ZalriVioRelationNames.ComputerView)).ToString();
        }

        /// <summary>
        /// Runs over every known computer item, so a single computer whose partition maps to no
        /// node, or to several, makes the whole call throw before any node is queried.
        /// </summary>
        public Dictionary<string, ComputerConnectionResponseItem> GetAgentOutboundConnectionsInfo()
        {
            var computersInfo = QueryComputersInfo(_computersComponent.ComputerItems);

            var connectionInfoBySiteId = QueryActualConnectionInfo(computersInfo);

            // Keys are the same keys produced by QueryActualConnectionInfo, so a computer whose
            // node query failed or matched nothing is simply absent from the result.
            return connectionInfoBySiteId.ToDictionary(c => c.Key,
                                                       c => new ComputerConnectionResponseItem
                                                            {
                                                                NodeId       = c.Value.nodeId,
                                                                ComputerName = c.Value.computerName,
                                                                ComputerId   = c.Value.computerId
                                                            });
        }

        /// <summary>
        /// Throws OutboundDataCollectorIsNotConnectedException both when the name is unknown and
        /// when no connection entry is found.
        /// </summary>
        public ComputerConnectionResponseItem GetAgentOutboundConnectionInfo(string computerName)
        {
            var computer = _computersComponent.TryGetComputerByName(computerName);

            if (computer == null)
            {
                throw new OutboundDataCollectorIsNotConnectedException(
                    $"Data Collector \"{computerName}\" is not found in public configuration");
            }

            // Wraps the one computer so it reuses the same filter, hash and grouping path as the
            // bulk method; a computer that is not outbound-ready is filtered out here and yields
            // an empty result.
            var computersInfo = QueryComputersInfo(new[] { computer });

            
            var connectionInfoBySiteId = QueryActualConnectionInfo(computersInfo);

            // An empty result covers three cases: the computer is not outbound-ready, its node
            // query failed and was logged, or the node returned no matching record.
            if (connectionInfoBySiteId.Any() == false)
            {
                throw new OutboundDataCollectorIsNotConnectedException(
                    $"Data Collector \"{computerName}\" is not connected to any monitor");
            }
            
            // Takes the first entry of the dictionary; the query can only match this one name, so
            // normally at most one entry exists.
            var singleDto = connectionInfoBySiteId.First().Value;

            return new ComputerConnectionResponseItem
                   {
                       NodeId       = singleDto.nodeId,
                       ComputerName = singleDto.computerName,
                       ComputerId   = singleDto.computerId
                   };
        }

        /// <summary>
        /// Receives a map from node id to that node's computers, queries each node, and flattens
        /// all matches into one dictionary.
        /// </summary>
        private Dictionary<string, (string nodeId, string computerId, string computerName)> QueryActualConnectionInfo(
            Dictionary<string, (string computerName, string objectGuid)[]> computersInfo)
        {
            // A concurrent dictionary is needed because the parallel loop below writes to it from
            // several threads at once.
            var results = new ConcurrentDictionary<string, (string nodeId, string computerId, string computerName)>();

            // One iteration per node group, so nodes are queried concurrently; group order and
            // completion order are not fixed.
            Parallel.ForEach(computersInfo, computersGroup =>
                                             {
                                                 try
                                                 {
                                                     // Names are lowercased so they match the lowercased
                                                     // Value filter used in the index query.
                                                     var computerNames = computersGroup.Value
                                                                                       .Select(c => c.computerName.ToLower())
                                                                                       .ToArray();

                                                     var nodeConnectionInfos = QueryComputersConnectionInfo(computersGroup.Key, computerNames);

                                                     foreach (var nodeConnectionInfo in nodeConnectionInfos)
                                                     {
                                                         // Indexer assignment means a later record with the
                                                         // same computerId overwrites an earlier one instead
                                                         // of throwing.
                                                         results[nodeConnectionInfo.computerId] =
                                                             (nodeConnectionInfo.nodeId, nodeConnectionInfo.computerName, nodeConnectionInfo.computerId);
                                                     }
                                                 }
                                                 catch (Exception ex)
                                                 {
                                                     // Swallowing per group keeps the other nodes'
                                                     // results, including failures when the node is not
                                                     // found, which is thrown by
                                                     // QueryComputersConnectionInfo.
                                                     LOG.Warn($"event_name=FailedToQueryComputerActualConnections node_id={computersGroup.Key} message=\"{ex.Message}\"", ex);
                                                 }
                                             });

            // Copies the result into a plain Dictionary once all parallel work has finished.
            return results.ToDictionary(c => c.Key, c => c.Value);
        }

        public class ComputerConnectionResponseItem
        {
            public string NodeId { get; set; }

            public string ComputerName { get; set; }

            public string ComputerId { get; set; }
        }

        /// <summary>
        /// Pairs one node id with the set of partition indices assigned to it; duplicate indices in
        /// the input collapse in the HashSet.
        /// </summary>
        private class NodePartitions
        {
            private readonly HashSet<int> _partitions;
            private readonly string _nodeId;

            public NodePartitions(string nodeId, IEnumerable<int> partitions)
            {
                _nodeId = nodeId;

                _partitions = new HashSet<int>(partitions);
            }

            public string NodeId => _nodeId;

            public bool ContainsPartition(int partitionIndex) => _partitions.Contains(partitionIndex);
        }

        /// <summary>
        /// Reads every IndexPartitions record from the cluster's records DB and materialises the
        /// list once, so each hashed computer checks the same snapshot.
        /// </summary>
        private IReadOnlyCollection<NodePartitions> QueryClustersPartitions()
        {
            // Read once per call, outside the filter lambda, so every record is judged by the same
            // mode.
            var isMsaMode = _advancedSettingsConfig.Object.IsMsaMode;

            return _clusterController.Cluster
                                     .GetRecordsDB()
                                     .Query("IndexPartitions")
                                     .Select(c => new IndexPartitionsAccessor(c))
                                     .Where(c =>
                                            {
                                                if (isMsaMode) // in msa mode part cluster may be not be linked at all
                                                {
                                                    return true;
                                                }

                                                // local cluster may have records from configuration, so filter those out
                                                return string.Equals(c.SiteId, _clusterController.Cluster.LocalNode.SiteId, StringComparison.OrdinalIgnoreCase);
                                            })
                                     .Select(c => new NodePartitions(c.NodeId, c.Partitions))
                                     .ToList();
        }

        /// <summary>
        /// Looks the computer up again by name; an unknown name gives null, which counts as not
        /// enabled.
        /// </summary>
        private bool IsOANEnabled(string computerName)
        {
            var computer = _computersComponent.TryGetComputerByName(computerName);

            return computer?.IsOutboundReadyComputer(_agentSettingsComponent) == true;
        }

        /// <summary>
        /// Maps a computer name to the single node that owns its partition, or throws when there is
        /// no owner or more than one owner.
        /// </summary>
        private static string FindComputerNodeId(
            string computerName,
            IReadOnlyCollection<NodePartitions> clustersInfo,
            IxxHash hash,
            uint totalPartitions)
        {
            // The partition index is derived from the name, the shared xxHash instance and the
            // partition count, so the same name always maps to the same index.
            var partitionIndex = ShardHasher.ComputeBucket(computerName, hash, totalPartitions);
            
            // Distinct makes two records for the same node count as one candidate, so only
            // genuinely different node ids trigger the conflict below.
            var clusterCandidates = clustersInfo.Where(c => c.ContainsPartition(partitionIndex)).Select(c => c.NodeId).Distinct().ToList();

            if (clusterCandidates.Count == 0)
            {
                throw new InvalidOperationException($"Cannot find node where partition {partitionIndex} is assigned");
            }

            if (clusterCandidates.Count > 1)
            {
                throw new InvalidOperationException($"Partition {partitionIndex} belongs to multiple ({clusterCandidates.Count}) nodes");
            }

            return clusterCandidates.Single();
        }

        /// <summary>
        /// Returns a map from node id to an array of (name, objectGuid) pairs; only outbound-ready
        /// computers are included.
        /// </summary>
        private Dictionary<string, (string computerName, string objectGuid)[]> QueryComputersInfo(IEnumerable<cuComputerTreeItem> computers)
        {
            var clustersInfo = QueryClustersPartitions();
            // One hash instance is created per call and shared by every FindComputerNodeId call in
            // this query.
            var hash = xxHashFactory.Instance.Create();
            // uint.MaxValue / 36.0 is 4294967295 / 36 = 119304647.08…, and Math.Ceiling raises it
            // to 119304648 partitions.
            var partitionCount = Convert.ToUInt32(Math.Ceiling(uint.MaxValue / 36.0));

            // The LINQ chain is deferred until ToDictionary, so any exception from
            // FindComputerNodeId surfaces from this method.
            return computers.Select(c => (computer: c.sName, objectGuid: c.ObjectGuid))
                            .Where(c => IsOANEnabled(c.computer))
                            .GroupBy(c => FindComputerNodeId(c.computer, clustersInfo, hash, partitionCount))
                            .ToDictionary(c => c.Key, c => c.ToArray());
        }

        /// <summary>
        /// Queries one node for index entries that link a computer through the OAN property and
        /// whose Value equals one of the given names.
        /// </summary>
        private (string nodeId, string computerId, string computerName)[] QueryComputersConnectionInfo(string computerNodeId, string[] computerNames)
        {
            // A null Cluster or an unknown node id both throw; the caller catches and logs this
            // per node group.
            var clusterNode = _clusterController.Cluster?.GetNode(computerNodeId);
            if (clusterNode == null)
            {
                throw new InvalidOperationException($"Can not query Disconnected agents. Local node is not initialize");
            }

            
            // For example, the names pc-a and pc-b give the filter Link = OAN guid and (Value =
            // pc-a or Value = pc-b), with a PageSize of 2.
            var queryParams = new QueryParams
                              {
                                  Schema = "Runtime",
                                  Table  = "IndexEntries",
                                  Fields = new QueryFieldsParams[]
                                  {
                                      new QueryFieldsParams { FieldName = nameof(ZalriVioPropertyNames.NodeId) },
                                      new QueryFieldsParams { FieldName = nameof(ZalriVioPropertyNames.Value) },
                                      new QueryFieldsParams { FieldName = nameof(ZalriVioPropertyNames.RecordId) }
                                  },
                                  Filter = new QueryLogicalParams
                                           {
                                               LogicalOperator = "and",
                                               Items = new QueryBooleanParams[]
                                                       {
                                                           JsonProviders.ClusterDataProvider.CreateFilter(nameof(ZalriVioPropertyNames.Link), _clusterOanPropertyName),
                                                           new QueryLogicalParams
                                                           {
                                                               LogicalOperator = "or",
                                                               Items = computerNames.Select(c => JsonProviders.ClusterDataProvider.CreateFilter(nameof(ZalriVioPropertyNames.Value), c.ToLower())).ToArray()
                                                           }
                                                       }
                                           },
                                  Page = new QueryPageParams { PageSize = computerNames.Length } // should take all records at once
                              };

            // A null result is treated as no matches rather than as an error.
            var records = clusterNode.Query(queryParams);
            if (records == null)
            {
                return Array.Empty<(string nodeId, string computerId, string computerName)>();
            }

            // Reads back the three requested fields by name; each record becomes a tuple taking
            // its nodeId from NodeId, its computerId from Value and its computerName from
            // RecordId.
            return records.Select(r => (nodeId: r.Properties["NodeId"].GetStringValue(),
                                        computerId: r.Properties["Value"].GetStringValue(),
                                        computerName: r.Properties["RecordId"].GetStringValue()))
                          .ToArray();
        }
    }

}
