using System;
using System.Collections.Generic;
using System.Linq;

using ZalriVio.ClusterMonitor.Shared.DataStructure;

using log4net;

using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.General;
using CalnoRix.General.Extensions;
using CalnoRix.Jsondata;

namespace CalnoRix.ZalriVio.Client.Monitor
{
    /// <summary>
    /// General API operation query executor that implements a fallback operation to access resources that are not in the local sqlite db on the monitor we connect to and therefore we need to query the coordinator
    /// </summary>
    internal class CoordinatorQueryExecutor
    {
        private readonly IClusterController controller;

        private readonly ILog log = LogManager.GetLogger(nameof(CoordinatorQueryExecutor));

        public CoordinatorQueryExecutor(IClusterController controller)
        {
            this.controller = controller ?? throw new ArgumentNullException(nameof(controller));
        }

        private ClusterNode Coordinator => controller.Cluster.Coordinator;

        /// <summary>
        /// Get a dictionary that maps object guids to the identifier node id where they are
        /// </summary>
        /// <param name="entitiesIdentifiers">The guids of the entities to resolve</param>
        /// <returns>A map between object guid and its resident node id</returns>
        public IDictionary<string, string> GetObjectIdToResidentNodeIdMap(IReadOnlyCollection<string> entitiesIdentifiers)
        {
            log.VerboseFormat("event_name=EntityToNodeAllocationPreQuery entities_count={0}", entitiesIdentifiers?.Count ?? 0);

            if (entitiesIdentifiers == null || !entitiesIdentifiers.Any())
            {
                return new Dictionary<string, string>();
            }

            // Sorting fixes the batch contents, so the same input always produces the same
            // sequence of queries.
            entitiesIdentifiers = entitiesIdentifiers.OrderBy(_ => _).ToList(); // the order does not matter, but we want our testing to be deterministic

            var query = new QueryJsonRequestBody
            {
                scheme = "Coordinator",
                table = "PartitionToRecord",
                fields = new[] { new FieldDescriptor { field = "NodeObjectGuid" }, new FieldDescriptor { field = "ObjectGuid" } },
                where = new Condition { or = entitiesIdentifiers.Take(500).Select(_ => new Condition { field = "ObjectGuid", op = "eq", value = _ }).ToArray() },
                page = new Page { size = 500 }
            };

            // get the answer for the query
            var entityIdToResidentNodeIdMap2 = new Dictionary<string, string>();
            // The first batch is already in the query, so skipping starts at one batch. For 1200
            // ids the batches cover 0-499, 500-999 and 1000-1199.
            int skip = 1;
            do
            {
                // query one batch of entities and collect their resident node ids
                foreach (var r in Coordinator.Query(query).ToList())
                {
                    // Rows missing either field are ignored, so unknown guids are simply absent
                    // from the map.
                    string entityGuidAnswer = r.GetPropertyValueOrDefault("ObjectGuid", null)?.ToString();
                    string nodeIdFieldValue = r.GetPropertyValueOrDefault("NodeObjectGuid", null)?.ToString();
                    if (entityGuidAnswer != null && nodeIdFieldValue != null)
                    {
                        // A guid returned twice makes Add throw.
                        entityIdToResidentNodeIdMap2.Add(entityGuidAnswer, nodeIdFieldValue);
                    }
                }

                query.where.or = entitiesIdentifiers.Skip(skip++ * 500).Take(500).Select(_ => new Condition { field = "ObjectGuid", op = "eq", value = _ }).ToArray();
            } while (query.where.or.Any());
            
            log.VerboseFormat("event_name=EntityToNodeAllocationPostQuery entities_count={0}", entityIdToResidentNodeIdMap2.Count);
            return entityIdToResidentNodeIdMap2;
        }
    }
}
