/*
 * Maps entity identifiers to the identifiers of the nodes that hold them, returned as a dictionary
 * from entity identifier to node identifier. PartitionToNodeQueryExecutor builds both executors
 * from one cluster controller and picks one per call by a flag. Machine lookups go to
 * ComputerNodeQueryExecutor and all others to CoordinatorQueryExecutor. The coordinator path sorts
 * the identifiers and queries the coordinator node's PartitionToRecord table in batches of 500,
 * each batch an OR of ObjectGuid equality conditions, collecting ObjectGuid to NodeObjectGuid
 * pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using FolderTreeSync;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.General;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryExecutors
{
    public class PartitionToNodeQueryExecutor : IEntityToNodeQueryExecutor
    {
        private readonly CoordinatorQueryExecutor coordinatorQueryExecutor;
        private readonly ComputerNodeQueryExecutor computerNodeQueryExecutor;

        public PartitionToNodeQueryExecutor(IClusterController controller)
        {
            if (controller == null)
            {
                throw new ArgumentNullException(nameof(controller));
            }

            coordinatorQueryExecutor = new CoordinatorQueryExecutor(controller);
            computerNodeQueryExecutor = new ComputerNodeQueryExecutor(controller);
        }

        /// <summary>
        /// The two paths treat null differently: the coordinator path returns an empty dictionary,
        /// while the machine path throws ArgumentNullException. Identifiers with no matching record
        /// are simply absent from the result.
        /// </summary>
        public IDictionary<string, string> QueryEntityToNodeAllocation(
            IReadOnlyCollection<string> identifiers, bool isMachineQuery)
        {
            return isMachineQuery
                ? computerNodeQueryExecutor.ResolveNodeIds(identifiers)
                : coordinatorQueryExecutor.ResolveNodeIds(identifiers);
        }
    }
}

namespace FolderTreeSync
{
    internal class CoordinatorQueryExecutor
    {
        private readonly IClusterController clusterController;
        private readonly ILog logger = LogManager.GetLogger("CoordinatorQueryExecutor");

        public CoordinatorQueryExecutor(IClusterController controller)
        {
            clusterController = controller ?? throw new ArgumentNullException(nameof(controller));
        }

        /// <summary>
        /// Read on every query, so each batch goes to whatever coordinator the cluster reports at
        /// that moment.
        /// </summary>
        private ClusterNode CoordinatorNode => clusterController.Cluster.Coordinator;

        public IDictionary<string, string> ResolveNodeIds(IReadOnlyCollection<string> identifiers)
        {
            logger.VerboseFormat("event_name=EntityToNodeAllocationPreQuery entities_count={0}", identifiers?.Count ?? 0);

            if (identifiers == null || !identifiers.Any())
            {
                return new Dictionary<string, string>();
            }

            // Sorting fixes which identifiers fall into each batch of 500, and the sorted copy
            // replaces the parameter so the later Skip/Take calls page through it.
            identifiers = identifiers.OrderBy(x => x).ToList();
            var queryJsonRequestBody = new QueryJsonRequestBody
            {
                scheme = "Coordinator",
                table = "PartitionToRecord",
                fields = new[]
                {
                    new FieldDescriptor { field = "NodeObjectGuid" },
                    new FieldDescriptor { field = "ObjectGuid" }
                },
                where = new Condition
                {
                    // The first batch is built here, which is why index starts at 1 in the loop
                    // below.
                    or = identifiers.Take(500).Select(it => new Condition
                        { field = "ObjectGuid", op = "eq", value = it }).ToArray()
                },
                page = new Page { size = 500 }
            };


            var partitionToNode = new Dictionary<string, string>();
            var index = 1;
            do
            {
                foreach (var record in CoordinatorNode.Query(queryJsonRequestBody).ToList())
                {
                    var objectGuid = record.GetPropertyValueOrDefault("ObjectGuid")?.ToString();
                    var nodeObjectGuid = record
                        .GetPropertyValueOrDefault("NodeObjectGuid")?.ToString();

                    // Records missing either field are skipped, and Dictionary.Add throws
                    // ArgumentException if the same ObjectGuid comes back twice, even across
                    // batches.
                    if (objectGuid != null && nodeObjectGuid != null)
                    {
                        partitionToNode.Add(objectGuid, nodeObjectGuid);
                    }
                }

                // The same request body is reused and only its OR list is replaced. With 1200
                // identifiers the batches hold 500, 500 and 200. After the third query Skip(1500)
                // yields nothing, the OR list is empty and the loop ends, so exactly three queries
                // run.
                queryJsonRequestBody.where.or = identifiers.Skip(index++ * 500).Take(500)
                    .Select(it => new Condition
                    {
                        field = "ObjectGuid", op = "eq", value = it
                    })
                    .ToArray();
            } while (queryJsonRequestBody.where.or.Any());

            logger.VerboseFormat("event_name=EntityToNodeAllocationPostQuery entities_count={0}",
                partitionToNode.Count);
            return partitionToNode;
        }
    }
}
