/*
 * Runs a query across cluster nodes and builds one page of results from them. The public overloads
 * set up the nodes and sort parameters, then delegate to the static Query. That method initializes
 * the node iterators through SearchInitializer. For a descending query with an in-order offset, it
 * re-reads every node's page, merges and sorts the records, skips records until the offset is used
 * up, and keeps one record per id. TryMergeNodesData is a separate helper: it advances a heap of
 * node iterators until their summed page offsets reach a target offset, drilling down again while
 * excluded nodes report more to read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Newtonsoft.Json;
using CalnoRix;
using CalnoRix.Collections;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators;
using CalnoRix.ZalriVio.Instructions;
using CalnoRix.Json;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.UMPrivateCloud.Lib;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public partial class ClusterQueryProvider : ClusterDataProvider
    {
        private static async Task<int> TryMergeNodesData(QueryNodeIterator[] scope, int inOrderOffset, IComparer comparer, CancellationToken cToken)
        {
            // Counts how many in-order positions have been consumed; it is reset on every
            // drill-down pass, so only the final pass's count is returned.
            int output = 0;
            bool hasMoreDrillDowns;

            do
            {
                output = 0;
                var sorter = new sxHeap<QueryNodeIterator>(default(HeapType), new NodeIteratorComparer(comparer));

                // Each pass starts from the offsets the nodes already hold. For example, if the
                // target is 5 and the nodes' PageOffset values sum to 3, two matching increments
                // end the inner loop.
                foreach (var node in scope)
                {
                    output += node.ReadingPage.PageOffset();
                    sorter.Add(node);
                }

                do
                {
                    if (sorter.Count == 0)
                        break;

                    var n1 = sorter.RemoveRoot();

                    // An iterator that cannot move is not put back, so the heap drains and the
                    // empty check stops the loop even when the target is never reached.
                    if (n1.MoveNext())
                    {
                        sorter.Add(n1);
                        var n2 = GetMinSource(scope, node => node.CurrentId, comparer);

                        // Reading is counted only when the advanced iterator is also the one
                        // holding the minimum CurrentId across the whole scope.
                        if (n1 == n2)
                        {
                            output += n1.IncrementReading();
                        }
                    }
                } while (output < inOrderOffset);

                var adminNodes = scope.TryToExclude(inOrderOffset, comparer);
                hasMoreDrillDowns = adminNodes.HasMoreDrillDowns();

                if (hasMoreDrillDowns)
                {
                    // The overshoot (output minus target) is passed on, so the drill-down knows
                    // how far past the offset the merge went.
                    await adminNodes.DrillDown(output - inOrderOffset, cToken);
                }
            } while (hasMoreDrillDowns);

            return output;
        }

        public async Task<QueryResponse> Query(QueryParams qparams, CancellationToken cToken)
        {
            // Derives the sort parameters from the query's builder id, so callers that give only
            // query parameters get that default ordering.
            var csorter = new QuerySortParams(ZalriVioQueryProvider.GetQueryBuilderId(qparams));

            return await Query(qparams, csorter, cToken);
        }

        public async Task<QueryResponse> Query(QueryParams cparams, QuerySortParams sparams, CancellationToken cToken)
        {
            var clusterNodes = await AdminNodes.Init(cparams, null, cToken);

            // The timer starts after node initialization, so the logged time covers only the query
            // itself.
            var timer = Stopwatch.StartNew();

            var queryResponse = await Query(cToken,
                clusterNodes.Nodes,
                new QueryPageParams(cparams, sparams),
                sxObject.GetInstance<CentralMasterCachingProxy>(),
                null,
                clusterNodes.ClusterDateTime
            );

            SxLogger.Info($".Query({nameof(QueryParams)}, {nameof(CancellationToken)}) -> {nameof(Query)}(): {timer.ElapsedMilliseconds} ms.");
            return queryResponse;
        }

        public static async Task<QueryResponse> Query(
            CancellationToken cToken,
            QueryNodeIterator[] qnodes,
            QueryPageParams qpparams,
            DistributedPageResultCache cache = null,
            [CallerMemberName] string callerMemberName = null,
            DateTime? clusterTime = null
        )
        {
            string id = $"Query(qparams.BID = {qpparams.QueryParams.BuilderId}";

            try
            {
                var initializer = await SearchInitializer<QueryNodeIterator>.Init(cToken, qnodes, qpparams, id);
                var clusterResetTime = initializer.InitResult.ClusterDateTime;

                // Only runs when a cache is supplied; the public instance overload always supplies
                // the caching proxy.
                cache?.ProcessIncidentalSession(initializer.InitResult.CacheSession.SessionId, qpparams.SortParams.SessionId, callerMemberName);

                var qresult = (QueryResponse)initializer.InitResult.QueryResult;

                if (DiagnosticQMode.IsOn)
                {
                    initializer.DiagnosticMessage.Append("Initialized;");
                }

                if (qresult == null)
                {
                    // A query with no initial result still yields a valid empty response with a
                    // total of zero.
                    qresult = new QueryResponse(qpparams.BuilderId, new ZalriVioRecordData[0], 0) { IsRestartRequired = false };
                }
                else if (qpparams.Descending && qpparams.InOrderOffset > 0)
                {
                    foreach (var node in initializer.QNodes)
                    {
                        // Every node re-reads from position 0. The first node that turns invalid
                        // sets the restart flag and stops further reads, so later nodes add
                        // nothing to the buffer.
                        QueryReadResult result = await node.GoBackAndRead(0, cToken);

                        if (node.IsValid == false)
                        {
                            qresult.IsRestartRequired = true;
                            break;
                        }
                        else
                        {
                            initializer.PageBuffer.AddRange(result);
                        }
                    }

                    // Records are ordered with the reversed comparer before the offset is skipped
                    // from the end of the buffer.
                    initializer.PageBuffer.Sort((rec1, rec2) => qpparams.ReversedSortComparer.Compare(rec1.Value, rec2.Value));

                    var qRecords = new List<ZalriVioRecordData>();
                    var qRecursiveRecords = new List<ZalriVioRecordData>();
                    int currentInOrderOffset = 0;

                    // Walks backward, adding each record's node page offset until the in-order
                    // offset is reached. Records after that point are inserted at the front, so
                    // qRecords keeps buffer order. With an offset of 2 and page offsets of 1, the
                    // last two records are skipped.
                    for (int bIdx = initializer.PageBuffer.Count - 1; bIdx >= 0; bIdx--)
                    {
                        if (currentInOrderOffset < qpparams.InOrderOffset)
                        {
                            currentInOrderOffset += initializer.PageBuffer[bIdx].Key.ReadingPage.PageOffset();
                        }
                        else
                        {
                            qRecords.Insert(0, initializer.PageBuffer[bIdx].Value);
                        }
                    }

                    // Maps each record id to how many times it occurs in qRecords.
                    var ids = qRecords.Select(rec => rec.RecordId).Distinct().ToDictionary(recId => recId, recId => qRecords.Count((rec) => rec.RecordId == recId));

                    for (int rIdx = qRecords.Count - 1; rIdx >= 0; rIdx--)
                    {
                        // Counts fall to zero at an id's lowest index, so only that occurrence is
                        // kept. For example, ids A,B,A produce [B, A], which is the reverse of the
                        // kept order.
                        int remainder = --ids[qRecords[rIdx].RecordId];

                        if (remainder < 1)
                        {
                            qRecursiveRecords.Add(qRecords[rIdx]);
                        }
                    }

                    qresult = new QueryResponse(qpparams.BuilderId, qRecursiveRecords.ToArray(), 0) { IsRestartRequired = false };
                }

                // The page is cached against the cluster reset time captured at initialization.
                if (cache != null)
                    await cache.Store(qpparams.SortParams, qresult, clusterResetTime, cToken);

                return qresult;
            }
            catch (ResultOutdateException ex)
            {
                // An outdated result is reported to callers as a ClusterDataChangedException that
                // wraps the original exception.
                SxLogger.Info($"Query. {id}. Resulted in {nameof(ResultOutdateException)}. {ex.Message}");
                throw new ClusterDataChangedException($"Query. {id}. Data outdated. {ex.Message}", ex);
            }
            catch (ClusterDataChangedException ex)
            {
                // A data-change exception is only logged, then rethrown unchanged.
                SxLogger.Info($"Query. {id}. Resulted in {nameof(ClusterDataChangedException)}. {ex.Message}");
                throw;
            }
        }
    }
}
