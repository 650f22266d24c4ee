/*
 * Resolves computer object guids to the ids of the nodes that hold them by querying through the
 * local cluster node. MapNodes splits the identifiers into batches of 100, builds one JSON query
 * per batch against ComputerView, and merges each batch's returned rows into one dictionary keyed
 * by ObjectGuid. Each query is scoped to the local node's site, with mapNodes enabled. A single
 * request id ties together every batch request and log line of one call. Any failure is logged and
 * rethrown, so no partial map is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.Records.DB;

using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;


namespace CalnoRix.ZalriVio.Client.Monitor
{
    /// <summary>
    /// Query executor for getting node ids of computers. Used when computers identifiers are known but their node is not.
    /// </summary>
    internal class ComputerNodeIdJsonQueryExecutor
    {
        private const string DatabaseName = "Main";
        private const string ComputerTable = "ComputerView";
        private const string DualSaUser = "BelmeZo";
        private const string ObjectGuidFieldName = "ObjectGuid";
        private const string NodeIdFieldName = "nodeId";
        /// <summary>
        /// Serves as both the batch size and the requested page size, so each query asks for a page
        /// as large as its batch.
        /// </summary>
        private const int MaxAllowedConditionsPerQuery = 100;
        private const string EqualsOperator = "eq";
        private const int UpnJsonType = 1;

        private readonly IClusterController clusterController;
        private readonly ILog log = LogManager.GetLogger(nameof(ComputerNodeIdJsonQueryExecutor));

        public ComputerNodeIdJsonQueryExecutor(IClusterController clusterController)
        {
            this.clusterController = clusterController ?? throw new ArgumentNullException(nameof(clusterController));
        }

        private LocalClusterNode LocalNode => clusterController.Cluster.LocalNode;

        public IDictionary<string, string> MapNodes(IReadOnlyCollection<string> identifiers)
        {
            if (identifiers == null)
            {
                throw new ArgumentNullException(nameof(identifiers));
            }

            // One id per MapNodes call, shared by every batch request and every log event of that
            // call.
            var requestId = Guid.NewGuid().ToString();

            var result = new Dictionary<string, string>();
            // Empty input returns an empty dictionary without logging or querying the cluster.
            if (!identifiers.Any())
            {
                return result;
            }

            log.Debug($"event_name=EntityToNodeAllocationStart request_id={requestId} entities_count={identifiers.Count}");
            try
            {
                // For example, 250 identifiers give batches of 100, 100 and 50, each queried in
                // turn.
                foreach (var batch in Split(identifiers, MaxAllowedConditionsPerQuery))
                {
                    var request = BuildQueryRequest(batch, requestId, ComputerTable, LocalNode.SiteId);
                    var queryResult = LocalNode.QueryCluster(request);

                    // The dataset is only read when the response reports returned rows.
                    if (queryResult.Response.Returned != 0)
                    {
                        // Key is the row's ObjectGuid text and value its nodeId text.
                        result.AddMany(queryResult.Dataset.Select(p => new KeyValuePair<string, string>(p.Properties[ObjectGuidFieldName].Value.ToString(), p.Properties[NodeIdFieldName].Value.ToString())));
                    }
                }
            }
            catch (Exception e)
            {
                log.Error("event_name=EntityToNodeAllocationFailed request_id=" + requestId, e);
                // The bare rethrow keeps the original stack trace; rows already gathered from
                // earlier batches are discarded.
                throw;
            }
            
            log.Debug($"event_name=EntityToNodeAllocationFinished request_id={requestId} entities_found={result.Count}");
            return result;
        }

        /// <summary>
        /// The user header always carries the fixed UPN constant and type, whatever the caller.
        /// </summary>
        private QueryJsonRequest BuildQueryRequest(IReadOnlyCollection<string> identifiers, string requestId, string tableName, string siteId)
        {
            return new QueryJsonRequest
            {
                headers = new JsonResquestHeaders
                {
                    requestId = requestId,
                    user = new UserAuthorization
                    {
                        type = UpnJsonType,
                        upn = DualSaUser
                    },
                },
                body = new QueryJsonRequestBody
                {
                    scheme = DatabaseName,
                    table = tableName,
                    options = new QueryJsonOptions
                    {
                        mapNodes = true,
                        siteId = siteId
                    },
                    fields = new[] { new FieldDescriptor { field = ObjectGuidFieldName } },
                    where = new Condition { or = identifiers.Select(id => new Condition { field = ObjectGuidFieldName, op = EqualsOperator, value = id }).ToArray() },
                    page = new Page() { size = MaxAllowedConditionsPerQuery }
                }
            };
        }

        /// <summary>
        /// Lazily yields arrays of at most size items in source order; an empty source yields
        /// nothing.
        /// </summary>
        private static IEnumerable<T[]> Split<T>(IEnumerable<T> source, int size)
        {
            using (var enumerator = source.GetEnumerator())
            {
                if (!enumerator.MoveNext())
                {
                    yield break;
                }

                bool hasMore;
                do
                {
                    // The first element is the one already reached by the previous MoveNext;
                    // capacity is capped at 4 so a large size does not preallocate a large list.
                    var chunk = new List<T>(Math.Min(size, 4)) { enumerator.Current };
                    while (chunk.Count < size && enumerator.MoveNext())
                    {
                        chunk.Add(enumerator.Current);
                    }

                    yield return chunk.ToArray();
                    // Only a full chunk can have more items; this MoveNext lands on the next
                    // chunk's first element. With 5 items and size 2: [a,b], then [c,d], then [e],
                    // and 1 < 2 ends the loop.
                    hasMore = chunk.Count >= size && enumerator.MoveNext();
                } while (hasMore);
            }
        }
    }
}
