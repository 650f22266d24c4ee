/*
 * Resolves machine identifiers to node identifiers by querying the Main scheme's ComputerView
 * table through the cluster's local node. ResolveNodeIds splits the identifiers into chunks of 100
 * with Chunk and builds one request per chunk with BuildQueryToFetchNodeId. All chunks share a
 * single request id for log correlation, and each response's ObjectGuid and nodeId pairs are
 * merged into one dictionary. Any failure is logged with that request id and rethrown, so no
 * partial result is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using log4net;
using Newtonsoft.Json;
using CalnoRix.ZalriVio.Client.ClusterMonitor.NodesManager;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace FolderTreeSync
{
    internal class ComputerNodeQueryExecutor
    {
        private const string LocalSchemeName = "Main";
        private const string DefaultTable = "ComputerView";
        private const string Upn = "BelmeZo";
        private const string ObjectGuidField = "ObjectGuid";
        private const string NodeIdField = "nodeId";

        private const int DefaultPageSize = 100;
        private const string EqOperator = "eq";

        private readonly IClusterController clusterController;
        private readonly ILog logger = LogManager.GetLogger("ComputerNodeIdJsonQueryExecutor");

        public ComputerNodeQueryExecutor(IClusterController cluster)
        {
            clusterController = cluster ?? throw new ArgumentNullException(nameof(clusterController));
        }

        /// <summary>
        /// Re-read on each access, so every chunk's query uses the local node and site id current
        /// at that moment.
        /// </summary>
        private LocalClusterNode localNode => clusterController.Cluster.LocalNode;

        public IDictionary<string, string> ResolveNodeIds(IReadOnlyCollection<string> identifiers)
        {
            if (identifiers == null) throw new ArgumentNullException(nameof(identifiers));

            // One id per call, stamped on every chunk's request header and on the start, finish
            // and failure log lines.
            var requestId = Guid.NewGuid().ToString();
            var entityToNode = new Dictionary<string, string>();
            if (!identifiers.Any())
            {
                return entityToNode;
            }

            logger.Debug($"event_name=EntityToNodeAllocationStart request_id={requestId} entities_count={identifiers.Count}");
            try
            {
                foreach (var it in Chunk(identifiers, DefaultPageSize))
                {
                    var query = BuildQueryToFetchNodeId(it, requestId, DefaultTable, localNode.SiteId);
                    var response = localNode.QueryCluster(query);

                    // A response that reports zero returned records is skipped without reading its
                    // Dataset.
                    if (response.Response.Returned != 0)
                        entityToNode.AddMany(
                            response.Dataset.Select(data =>
                                new KeyValuePair<string, string>(data.Properties[ObjectGuidField].Value.ToString(),
                                    data.Properties[NodeIdField].Value.ToString())));
                }
            }
            catch (Exception e)
            {
                logger.Error($"event_name=EntityToNodeAllocationFailed request_id={requestId}",e);
                // A bare throw keeps the original stack trace.
                throw;
            }
            logger.Debug($"event_name=EntityToNodeAllocationFinished request_id={requestId} entities_found={entityToNode.Count}");
            return entityToNode;
        }

        /// <summary>
        /// Each request passes the local node's site id and mapNodes in its options and asks only
        /// for ObjectGuid, although ResolveNodeIds also reads nodeId from every returned record.
        /// The page size matches the chunk size of 100.
        /// </summary>
        private QueryJsonRequest BuildQueryToFetchNodeId(IReadOnlyCollection<string> identifiers, string requestId,
            string table, string siteId)
        {
            return new QueryJsonRequest
            {
                headers = new JsonResquestHeaders
                {
                    requestId = requestId,
                    user = new UserAuthorization { type = 1, upn = Upn }
                },
                body = new QueryJsonRequestBody
                {
                    scheme = LocalSchemeName,
                    table = table,
                    options = new QueryJsonOptions { mapNodes = true, siteId = siteId },
                    fields = new[] { new FieldDescriptor { field = ObjectGuidField } },
                    where = new Condition
                    {
                        or = identifiers.Select(it =>
                                new Condition { field = ObjectGuidField, op = EqOperator, value = it })
                            .ToArray()
                    },
                    page = new Page { size = DefaultPageSize }
                }
            };
        }

        /// <summary>
        /// Lazily splits source into arrays of at most size items, enumerating it once. An empty
        /// source yields nothing. With size 100 and 250 items it yields arrays of 100, 100 and 50.
        /// </summary>
        private static IEnumerable<T[]> Chunk<T>(IEnumerable<T> source, int size)
        {
            using (var enumerator = source.GetEnumerator())
            {
                if (!enumerator.MoveNext())
                {
                    yield break;
                }

                int count;
                do
                {
                    // Starts small and doubles up to size, so a short final chunk never allocates
                    // a full array. For 10 items the array grows from 4 to 8 to 16 and is then
                    // trimmed to 10.
                    var chunk = new T[Math.Min(size, 4)];
                    chunk[0] = enumerator.Current;
                    count = 1;
                    while (count < size && enumerator.MoveNext())
                    {
                        if (count >= chunk.Length)
                        {
                            Array.Resize(ref chunk, (int)Math.Min((uint)size, (uint)(2 * chunk.Length)));
                        }

                        chunk[count++] = enumerator.Current;
                    }

                    if (count != chunk.Length)
                    {
                        Array.Resize(ref chunk, count);
                    }

                    // Another chunk follows only if this one reached size and the enumerator still
                    // has an item. That MoveNext leaves the item in Current for the next chunk's
                    // first slot.
                    yield return chunk;
                } while (count >= size && enumerator.MoveNext());
            }
        }
    }
}
