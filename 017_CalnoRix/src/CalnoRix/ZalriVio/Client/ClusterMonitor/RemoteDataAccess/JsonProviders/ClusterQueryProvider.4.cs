/*
 * Runs one sorted, paged query across the cluster's nodes and builds a single QueryResponse from
 * the results. QueryDataWithSort picks the nodes and creates one QueryNodeIterator for each node
 * that has a query interface. A SearchInitializer then starts the search on those iterators in
 * parallel, using a shared result cache and data-loss limits. For the first page, the records from
 * all iterators are merged and sorted directly, or returned as data tokens. For later pages,
 * records are counted up to the offset, then iterators step back and read forward until the page
 * boundary stops moving. Each phase writes its timing into Stats, errors become error codes
 * through SetErrorResponse, and the finally block clears every iterator that was created.
 */
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using FolderTreeSync;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.LogParser;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.TransportEngine;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public partial class ClusterQueryProvider : ClusterDataProvider
    {
        /// <summary>
        /// Exceptions raised inside the main try are caught and written into response.Response
        /// through SetErrorResponse, so callers get a response object rather than an exception.
        /// </summary>
        public async Task<QueryResponse> QueryDataWithSort(QueryParams query, QuerySortParams sortParams, CancellationToken cancelToken)
        {
            QueryResponse response = new QueryResponse { Response = new QueryJsonResponse { CurrentTime = TimeConvertors.ConvertToEpochTime(DateTime.UtcNow) } };

            response.Response.Stats = new ExecutionStats();

            // driverTimeElapsed is restarted for each phase and its reading goes into the matching
            // Stats field, while requestStopwatch runs for the whole call and feeds the closing
            // log line.
            var driverTimeElapsed = Stopwatch.StartNew();
            Stopwatch requestStopwatch = Stopwatch.StartNew();
            // Declared outside the try so the finally block can clear the iterators even when a
            // later step throws; it stays null if the failure happens before the iterators are
            // built.
            QueryNodeIterator[] createdIterators = null;

            try
            {
                ClusterNode[] nodes;
                // A query with a site id uses that site's nodes, filtered by the user context;
                // otherwise the visible-sites provider is used, and GetQueryNodes is the fallback
                // when no visibleSitesProvider is set.
                if (!string.IsNullOrWhiteSpace(query.SiteId))
                {
                    nodes = FilterVisibleNodes(GetSiteNodes(query.SiteId), query.UserContext);
                }
                else
                {
                    nodes = visibleSitesProvider?.GetVisibleSitesNodes(query.UserContext).ToArray();
                    if (nodes == null)
                    {
                        nodes = GetQueryNodes();
                    }
                }
                // An empty node set throws here, and the general catch below reports it as
                // GeneralQueryFailure.
                if (!nodes.Any())
                {
                    throw new InvalidOperationException("There are no nodes in the cluster for query execution");
                }

                driverTimeElapsed.Restart();
                // Nodes for which GetQueryInterface returns null are dropped, and Stats.channels
                // records how long it took to obtain the interfaces.
                var providersWithNodes = nodes.Select(node => Tuple.Create(node, GetQueryInterface(node))).Where(t => t.Item2 != null).ToArray();
                response.Response.Stats.channels = driverTimeElapsed.ElapsedMilliseconds;

                var comparer = CreateSortComparer(query);

                // A missing page is replaced by the default and written back into query before the
                // iterators receive that same query object.
                var page = query.Page ?? QueryPageParams.Default;
                int offset = page.Offset;
                int pageSize = page.PageSize;
                query.Page = page;

                driverTimeElapsed.Restart();

                QueryNodeIterator[] iterators = providersWithNodes.Select(t => new QueryNodeIterator(t.Item2, t.Item1, query, comparer)).ToArray();
                createdIterators = iterators;

                query.Options = query.Options ?? new QueryOptions();
                // SingleNodeQuery is turned on only for the first page.
                query.Options.SingleNodeQuery = page.Offset == 0;

                bool isPrimaryKeyQuery = IsPrimaryKeyQuery(query.Table, query.Filter);

                var initializer = new SearchInitializer<QueryNodeIterator>(iterators, isPrimaryKeyQuery, wholeDataTimeout: _timeoutForCompleteData, acceptibleDataLoss: _acceptibleDataLossPercentage);

                DistributedPageResultCache resultsDataCache = resultsCache.TryGetQueryCache(query);
                initializer.ResultCache = resultsDataCache;

                // The provider defaults are replaced only when the query sets a positive
                // DataLoss.Timeout, and in that case the threshold also comes from the query; a
                // timeout of zero or less keeps both defaults.
                if (query.DataLoss != null)
                {
                    if (query.DataLoss.Timeout > 0)
                    {
                        initializer.TimeoutForCompleteData = TimeSpan.FromSeconds(query.DataLoss.Timeout);
                        initializer.AcceptibleDataLossPercentage = query.DataLoss.Threshold;
                    }
                }

                initializer.ExpectedNode = query.ExptectedNode;

                var initResult = await initializer.InitSearch(cancelToken);

                // A non-null result means too many nodes failed to complete. The query is then
                // aborted with PartialDataError, before any partial-data warning is set.
                var acceptibleThresholdCrossed = CheckAcceptibaleDataLossCrossed(initializer.TotalNodes, initializer.CompletedNodesSuccessfully, initializer.AcceptibleDataLossPercentage);

                // Profiling is built from every created iterator, before initResult replaces the
                // list, so nodes that dropped out during initialization still appear in it.
                if (query.Options.DoProfiling)
                {
                    response.Response.ProfilingInfo = iterators.Select(i => new ProfilingInfo { CompletedSuccessfuly = i.TerminationCompleteStatus == SearchTerminationCompleteStatus.Complete, DataRetrievalTime = i.RequestDataTimeElapsed, DataSize = i.RequestDataSize, InitializationTime = i.RequestTotalTimeElapsed, NodeId = i.NodeId, NodeName = i.QueryInterface.Node.Name, DataLoss = i.DataLoss, ErrorsCount = i.ErrorsCount, NoMoreMetrics = i.NoMoreDataStatus, FullRequestString = i.DataCommandRequest.ToString() }).ToArray();
                }

                string errors = JoinMessages(initializer.QueryErrors);

                if (acceptibleThresholdCrossed != null)
                {
                    response.Response.PartialDataError = acceptibleThresholdCrossed;

                    SetErrorResponse(false, new Exception($"Acceptable data loss threshold was crossed with: {response.Response.PartialDataError.acceptableThresholdCrossedPerc} percentage, query is aborted.\r\nError Messages:\r\n{errors}"), query.requestId, Convert.ToInt32(SolveMonitorErrorCode.AcceptibaleDataLossThersholdCrossed), response.Response);

                    return response;
                }

                if (initResult.PartialData != null)
                {
                    // missingNodes lists the created iterators whose node ids did not come back
                    // from the initializer; for example, if A, B and C were created and A and C
                    // returned, missingNodes is [B].
                    var iteratorsNodeIds = Extentions.ToHashSet(initResult.Iterators.Select(i => i.NodeId), null);
                    initResult.PartialData.missingNodes = iterators.Select(i => i.NodeId).Where(i => !iteratorsNodeIds.Contains(i)).ToArray();
                }

                iterators = initResult.Iterators;

                response.Response.PartialDataWarning = initResult.PartialData;

                driverTimeElapsed.Stop();
                _timingLog.Info($"ClusterQueryProvider QueryDataWithSort InitializeSearch on all iterators in parallel ({driverTimeElapsed.ElapsedMilliseconds}) ms");
                QueryAPIPerformanceLogger.ReportEvent(
                        "SearchOnAllNodes", null, null,
                        Tuple.Create("requestId", (object)query.requestId), Tuple.Create("driverTimeElapsed", (object)(driverTimeElapsed.ElapsedMilliseconds).ToString())
                );

                response.Response.Stats.searchIni = driverTimeElapsed.ElapsedMilliseconds;

                // When no iterator survives initialization, the query counts as a success with
                // zero results.
                if (iterators == null || iterators.Count() == 0)
                {
                    response.Response.Success = true;
                    response.Response.Total = 0;
                    response.Response.Returned = 0;

                    return response;
                }

                // The average and maximum are per-node initialization times over the surviving
                // iterators only.
                response.Response.Stats.searchIniNodeAvg = iterators.Average(i => i.InitStatistics.RequestTotalTimeElapsed);
                response.Response.Stats.searchIniNodeMax = iterators.Max(i => i.InitStatistics.RequestTotalTimeElapsed);
                response.Response.Stats.nodes = initializer.TotalNodes;

                var allIterators = iterators;

                // Only iterators that hold data stay in the list. allIterators keeps the full set
                // so that, when every node is empty, the first initialization error can explain
                // why through ApplyEmptyReason.
                iterators = iterators.Where(it => it.ContainerData.Count > 0).ToArray();

                if (iterators.Length == 0)
                {
                    response.Response.Success = true;
                    response.Response.Total = 0;
                    response.Response.Returned = 0;

                    var firstErrorIt = allIterators.FirstOrDefault(it => it.ErrorOnSearchIni != null);
                    QueryDataEmptyReason? nullableErrorType = firstErrorIt?.EmptyDateReason;

                    if (nullableErrorType.HasValue)
                    {
                        ApplyEmptyReason(nullableErrorType.Value, response.Response);
                    }

                    return response;
                }

                // Total is the sum of the container counts across nodes, so nodes with 40 and 25
                // records give 65.
                response.Response.Total = iterators.Length == 0 ? 0 : iterators.Sum(it => it.ContainerData.Count);
                response.Response.CurrentTime = TimeConvertors.ConvertToEpochTime(DateTime.UtcNow);

                // For the first page no seeking is needed, and collect and seek both record the
                // same merge-and-sort time.
                if (offset == 0)
                {
                    if (!page.TakeAll)
                    {
                        driverTimeElapsed.Restart();

                        // Records from every iterator and from the result cache are merged, sorted
                        // by sortParams, and cut to pageSize.
                        IEnumerable<ZalriVioRecordData> queryRecords = iterators.Where(it => it.QueryResult != null).Select(it => it.QueryResult).SelectMany(all => all);
                        queryRecords = MergeCachedResults(response.Response, resultsDataCache, queryRecords);
                        var respContainer = queryRecords.Sort(sortParams).Take(pageSize).ToArray();

                        response.Dataset = respContainer;
                        response.Response.Returned = respContainer.Length;
                        response.Response.Stats.collect = driverTimeElapsed.ElapsedMilliseconds;
                        response.Response.Stats.seek = driverTimeElapsed.ElapsedMilliseconds;
                    }
                    else
                    {
                        // With TakeAll, one data token per iterator with results is returned
                        // instead of records, and Dataset is left unset.
                        response.DataTokens = iterators.Where(it => it.QueryResult != null).Select(it => it.GetDataToken(query.requestId)).ToList();
                    }

                    response.Response.Success = true;
                    return response;
                }

                if (iterators.Length == 0)
                {
                    response.Response.Success = true;
                    response.Response.Total = 0;
                    response.Response.Returned = 0;
                    return response;
                }

                driverTimeElapsed.Restart();
                // CountResultsAsync moves the iterators toward the offset; the count it returns
                // decides the path below.
                int skipped = await CountResultsAsync(iterators, offset, comparer, cancelToken);
                response.Response.Stats.seek = driverTimeElapsed.ElapsedMilliseconds;
                driverTimeElapsed.Restart();

                if (skipped < offset)
                {
                    // When fewer records than the offset were counted, QueryJsonAsync builds the
                    // page. This path returns before the initializer errors are copied into Error.
                    var jsonResponse = await QueryJsonAsync(iterators, offset, pageSize, sortParams, response, cancelToken);
                    jsonResponse.Success = true;
                    jsonResponse.Stats.collect = driverTimeElapsed.ElapsedMilliseconds;
                    return response;
                }

                try
                {
                    int goBack;
                    QueryReadResult[] bulkReadResult;
                    int read;
                    List<ZalriVioRecordData> respContainer;

                    while (true)
                    {
                        // goBack is how far the count went past the offset, never below zero. With
                        // offset 100 and skipped 107, goBack is 7: each reading iterator steps
                        // back and re-reads, read becomes the total read minus 7, and that many
                        // merged records are skipped before the page is taken.
                        goBack = skipped - offset;
                        goBack = Math.Max(0, goBack);
                        var readIterators = iterators.TryToExclude(offset, comparer);
                        driverTimeElapsed.Restart();
                        bulkReadResult = (await readIterators.SelectAllAsync(it => it.GoBackAndRead(goBack, comparer, cancelToken))).ToArray();
                        driverTimeElapsed.Stop();
                        _timingLog.Info($"ClusterQueryProvider QueryDataWithSort as parallel on iterators with method: GoBackAndRead() ({driverTimeElapsed.ElapsedMilliseconds}) ms");
                        QueryAPIPerformanceLogger.ReportEvent(
                                "ReadData", null, null,
                                Tuple.Create("requestId", (object)query.requestId), Tuple.Create("driverTimeElapsed elapsed", (object)(driverTimeElapsed.ElapsedMilliseconds).ToString())
                        );

                        read = bulkReadResult.Sum(r => r.Read) - goBack;

                        respContainer =
                            bulkReadResult
                            .SelectMany(r => r.QueryRecords)
                            .Sort(sortParams)
                            .Skip(read)
                            .Take(pageSize)
                            .ToList();

                        // Iterators that still hold data at the sort key of the page's last record
                        // may have records that belong inside the page. Each one is advanced, and
                        // those not already counted in the offset add their increment to skipped.
                        // The read then repeats with the new goBack.
                        if (respContainer.Count > 0 && offset > 0)
                        {
                            var lastComparable = respContainer.Last().GetComparable(sortParams);
                            var continueReadIterators = iterators.Where(it => it.HasMoreDataAt(lastComparable)).ToArray();
                            if (continueReadIterators.Length != 0)
                            {
                                foreach (var it in continueReadIterators)
                                {
                                    bool moved = it.MoveNext();
                                    if (!it.IncludedInOffset)
                                    {
                                        skipped += it.IncrementReading();
                                    }
                                }
                                continue;
                            }
                        }
                        // The loop ends once the page is empty or no iterator has more data at the
                        // last key.
                        break;
                    }

                    // A short page is topped up by QueryNodesAsync, which starts from the read
                    // count and the earlier bulk results.
                    if (respContainer.Count < pageSize)
                    {
                        respContainer = await QueryNodesAsync(iterators, pageSize, read, sortParams, comparer, bulkReadResult, respContainer.Count, cancelToken);
                    }

                    response.Response.Success = true;
                    response.Response.Returned = respContainer.Count;
                    response.Dataset = respContainer;
                    response.Response.Stats.collect = driverTimeElapsed.ElapsedMilliseconds;
                }
                catch (Exception collectEx)
                {
                    // A collection failure returns right away under FailedToCollectQueryData, so
                    // Error is not filled on this path.
                    SetErrorResponse(false, collectEx, query.requestId, Convert.ToInt32(SolveMonitorErrorCode.FailedToCollectQueryData), response.Response);
                    return response;
                }

                // The joined initializer errors are kept on a successful response, which reports
                // nodes that failed without stopping the query.
                response.Response.Error = errors;
            }
            catch (EvaluationFailedException evalEx)
            {
                // Only evaluation failures pass true as the first argument and use
                // UpnEvaluationFailed; every other exception maps to GeneralQueryFailure.
                SetErrorResponse(true, evalEx, query.requestId, Convert.ToInt32(SolveMonitorErrorCode.UpnEvaluationFailed), response.Response);
            }
            catch (Exception ex)
            {
                SetErrorResponse(false, ex, query.requestId, Convert.ToInt32(SolveMonitorErrorCode.GeneralQueryFailure), response.Response);
            }
            finally
            {
                if (createdIterators != null)
                {
                    // Every created iterator is cleared for this requestId, including ones the
                    // initializer dropped. Errors raised while clearing are swallowed so they
                    // cannot replace the response.
                    try { await Task.WhenAll(createdIterators.Select(it => it.ClearAsync(query.requestId))); } catch { }
                }
                _timingLog.Info($"ClusterQueryProvider QueryDataWithSort end of method ({requestStopwatch.ElapsedMilliseconds}) ms");
                requestStopwatch.Stop();
            }

            return response;
        }
    }
}
