/*
 * Runs a sorted, paged query across cluster nodes and merges the per-node results into one
 * response. QueryDataWithSort picks the nodes and wraps each in a QueryNodeIterator. It
 * initializes the search on all of them through SearchInitializer, then either merges the first
 * page directly or, for a nonzero offset, seeks toward the offset, reads back and corrects for
 * rows that tie on the sort key. When the merged page is short, ReadNextPagesAsync pulls further
 * pages from the iterators until the page is full or they offer no rows. Phase timings go into the
 * response's ExecutionStats, and once iterators exist, the sort column added to their statements
 * is dropped on exit, whether the query returns early, succeeds or fails.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.JsonProviders;
using ZalriVio.ClusterMonitor.Shared.Logging;
using ZalriVio.ClusterMonitor.Shared.Models.JsonQuery;
using ZalriVio.ClusterMonitor.Shared.Models.MonitorStore;
using ZalriVio.ClusterMonitor.Shared.RemoteDataAccess.JsonProviders.NodeIterators;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public partial class ClusterQueryProvider : ClusterDataProvider
    {
        /// <summary>
        /// Failures are caught and written into the response rather than thrown. The method also
        /// changes the request, filling in Page and Options and setting SingleNodeQuery, so callers
        /// see those values afterwards.
        /// </summary>
        public async Task<QueryResponse> QueryDataWithSort(QueryRequest request, TokenRequestContext context, SortContext sortContext)
        {
            QueryResponse response = new QueryResponse();

            QueryJsonResponse jsonResponse = new QueryJsonResponse();

            response.Response = jsonResponse;

            response.Response.CurrentTime = TimeConvertors.ConvertToEpochTime(DateTime.UtcNow);

            jsonResponse.Stats = new ExecutionStats();

            // stopwatch is restarted for each phase to fill the stats fields, while
            // originalWatcher runs for the whole call and feeds the closing log line.
            var stopwatch = Stopwatch.StartNew();

            Stopwatch originalWatcher = Stopwatch.StartNew();

            // Declared outside the try so the finally block can drop the added sort columns even
            // when a later step throws.
            QueryNodeIterator[] returnedIterators = null;

            ExecutionStats stats = null;

            try
            {
                ClusterNode[] nodes;

                if (!string.IsNullOrWhiteSpace(request.SiteId))
                {
                    nodes = FilterNodesByUserContext(GetSiteNodes(request.SiteId), request.UserContext);
                }
                else
                {
                    // The null-conditional leaves nodes null when _visibleSiteNodesProvider is
                    // unset, and the check below then falls back to GetQueryNodes.
                    nodes = _visibleSiteNodesProvider?.GetVisibleSitesNodes(request.UserContext).ToArray();

                    if (nodes == null)
                        nodes = GetQueryNodes();
                }

                stats = jsonResponse.Stats;

                // An empty node set is raised as an InvalidOperationException and ends up as a
                // GeneralQueryFailure response through the outer catch.
                if (!nodes.Any())
                    throw new InvalidOperationException("There are no nodes in the cluster for query execution");

                stopwatch.Restart();

                // Nodes that ConvertNodeToCorrectQueryProvider maps to null are dropped, so there
                // can be fewer iterators than nodes.
                Tuple<ClusterNode, INodeQueryProvider>[] getQueryProviders =
                    nodes.Select(ConvertNodeToCorrectQueryProvider).Where(_ => _ != null).ToArray();

                stats.channels = stopwatch.ElapsedMilliseconds;

                var comparerDescending = GetDescendingComparer(request);

                // A missing page falls back to QueryPageParams.Default and is written back to the
                // request before the iterators are built from it.
                QueryPageParams page = request.Page ?? QueryPageParams.Default;

                int pageOffset = page.Offset;

                int PageSize = page.PageSize;

                bool takeAllQuery = page.TakeAll;

                request.Page = page;

                stopwatch.Restart();

                var iteratorsLocal = getQueryProviders.Select(tuple => new QueryNodeIterator(tuple, request, comparerDescending)).ToArray();
                returnedIterators = iteratorsLocal;

                request.Options = request.Options ?? new QueryOptions();
                // SingleNodeQuery is true only for the first page (Offset 0), the case that is
                // answered without seeking.
                request.Options.SingleNodeQuery = page.Offset == 0;

                var isPrimaryQuery = IsPrimaryKeyQuery(request.Table, request.Filter);

                SearchInitializer<QueryNodeIterator> initiazlier =
                    new SearchInitializer<QueryNodeIterator>(iteratorsLocal, isPrimaryQuery, _timeoutForCompleteData, _acceptibleDataLossPercentage);

                var resultsCache = _queryResultsCache.TryGetQueryCache(request);

                initiazlier.ResultCache = resultsCache;

                var dataLoss = request.DataLoss;

                // The request's data-loss settings override the provider defaults only when
                // Timeout is positive; Timeout is taken as seconds, and Threshold is replaced
                // together with it.
                if (dataLoss != null && dataLoss.Timeout > 0)
                {
                    initiazlier.TimeoutForCompleteData = TimeSpan.FromSeconds(dataLoss.Timeout);
                    initiazlier.AcceptibleDataLossPercentage = dataLoss.Threshold;
                }

                initiazlier.ExpectedNode = request.ExptectedNode;

                var searchInitialization =
                    await initiazlier.InitSearch(context);

                // Compares the nodes that completed successfully with the total against the
                // threshold; a non-null result means the query is aborted below.
                var dataLossErrorValue = CheckAcceptibaleDataLossCrossed(initiazlier.TotalNodes, initiazlier.CompletedNodesSuccessfully,
                    initiazlier.AcceptibleDataLossPercentage);

                if (request.Options.DoProfiling)
                {
                    jsonResponse.ProfilingInfo = iteratorsLocal.Select(_ => _.GetProfilingInfo()).ToArray();
                }

                // Gathered here so that both the abort message and the final successful response
                // carry the node errors.
                string errorMessages = GetErrorMessages(initiazlier.QueryErrors);

                if (dataLossErrorValue != null)
                {
                    jsonResponse.PartialDataError = dataLossErrorValue;

                    SetErrorResponse(false,
                        new Exception(string.Format("Acceptable data loss threshold was crossed with: {0} percentage, query is aborted.\r\nError Messages:\r\n{1}",
                            jsonResponse.PartialDataError.acceptableThresholdCrossedPerc, errorMessages)), request.requestId, Convert.ToInt32(SolveMonitorErrorCode.AcceptibaleDataLossThersholdCrossed),
                        jsonResponse);
                    // This early return still runs the finally block, so the sort columns are
                    // dropped.
                    return response;
                }


                if (searchInitialization.PartialData != null)
                {
                    var schemas = searchInitialization.Iterators.Select(_ => _?.Reader?.LastUpdateUUID)
                        .ToHashSet();

                    searchInitialization.PartialData.missingNodes = iteratorsLocal.Select(_ => _.Address).Where(_ => !schemas.Contains(_)).ToArray();
                }

                // From here on, only the iterators that initialization returned take part, which
                // can be fewer than were created.
                iteratorsLocal = searchInitialization.Iterators;


                jsonResponse.PartialDataWarning = searchInitialization.PartialData;

                stopwatch.Stop();

                _timingLog.Info($"ClusterQueryProvider QueryDataWithSort InitializeSearch on all iterators in parallel ({stopwatch.ElapsedMilliseconds}) ms");

                QueryAPIPerformanceLogger.ReportEvent("SearchOnAllNodes", null, null
                    , new Tuple<string, Object>("requestId", request.requestId) // Used for joining the query failure logs
                    , Tuple.Create<string, object>("driverTimeElapsed", stopwatch.ElapsedMilliseconds.ToString()));


                stats.searchIni = stopwatch.ElapsedMilliseconds;

                // Having no iterators left is reported as a successful empty result, not as an
                // error.
                if (iteratorsLocal == null || iteratorsLocal.Count() == 0)
                {
                    // No data to query
                    jsonResponse.Success = true;
                    jsonResponse.Total = 0;
                    jsonResponse.Returned = 0;
                    return response;
                }

                stats.searchIniNodeAvg = iteratorsLocal.Average(_ => _.ExecutionTime);
                stats.searchIniNodeMax = iteratorsLocal.Max(_ => _.ExecutionTime);
                stats.nodes = initiazlier.TotalNodes;


                var initializedSlaves = iteratorsLocal;

                // Iterators with an EmptyDateReason are left out of merging but kept in
                // initializedSlaves so that a reason can be reported if none remain.
                iteratorsLocal = iteratorsLocal.Where(iterator => iterator.EmptyDateReason == null)
                   .ToArray();


                // No records
                if (iteratorsLocal.Length == 0)
                {
                    jsonResponse.Success = true;
                    jsonResponse.Total = 0;
                    jsonResponse.Returned = 0;
                    // When every iterator is empty, only the first reason found shapes the
                    // response.
                    var firstOrDefaultIterator = initializedSlaves.FirstOrDefault(_ => _.EmptyDateReason != null);
                    if (firstOrDefaultIterator?.EmptyDateReason != null)
                    {
                        SetResponseDueEmptyIterators(firstOrDefaultIterator.EmptyDateReason.Value, response.Response);
                    }
                    return response;
                }

                // Total is the sum of each node's TotalCount, the full match count, not the number
                // of rows returned.
                jsonResponse.Total = iteratorsLocal.Length == 0 ? 0 : iteratorsLocal.Sum(_ => _.TotalCount);
                jsonResponse.CurrentTime = TimeConvertors.ConvertToEpochTime(DateTime.UtcNow);

                // Offset 0 needs no seek: the pages already read during initialization are merged.
                // For example, three nodes each holding 50 rows with PageSize 50 give 150 rows,
                // which are sorted and cut to the first 50.
                if (pageOffset == 0)
                {
                    if (!takeAllQuery)
                    {
                        var unionInOffset = iteratorsLocal.Where(_ => _.IncludedInOffset)
                            .SelectMany(_ => _.Page);

                        stopwatch.Restart();

                        unionInOffset = ApplyResultsCache(jsonResponse, resultsCache, unionInOffset);

                        // The first page takes from all nodes, i.e. ignore the offset parameter
                        var lstRecords = unionInOffset.Sort(sortContext).Take(PageSize)
                            .ToArray();

                        response.Dataset = lstRecords;
                        jsonResponse.Returned = lstRecords.Length;

                        stats.collect = stopwatch.ElapsedMilliseconds;
                        // Both fields get the same elapsed time because no separate seek happens
                        // on the first page.
                        stats.seek = stopwatch.ElapsedMilliseconds;
                    }
                    else
                    {
                        // TakeAll returns one data token per contributing iterator instead of
                        // rows, and Returned is left unset.
                        response.DataTokens = iteratorsLocal.Where(_ => _.IncludedInOffset)
                            .Select(_ => stats.getDataToken(_))
                            .ToList();
                    }

                    jsonResponse.Success = true;

                    return response;
                }



                // There are no records to show
                if (iteratorsLocal.Length == 0)
                {
                    jsonResponse.Success = true;
                    jsonResponse.Total = 0;
                    jsonResponse.Returned = 0;
                    return response;
                }

                // Trying to seek to near page
                stopwatch.Restart();

                // readingCount is compared with pageOffset below; a value under the offset means
                // the nodes hold fewer rows than the offset skips.
                var readingCount = await SeekToPageAsync(iteratorsLocal, pageOffset, comparerDescending, context);

                stats.seek = stopwatch.ElapsedMilliseconds;


                stopwatch.Restart();
                // handle the case where there are not enough records to skip, the offset is beyond the dataset available
                // for example, total available records are 500 but offset is 900 - all results should be skipped in that case
                if (readingCount < pageOffset)
                {
                    // GoOverLimit's result replaces jsonResponse, so Success and collect are set
                    // on that returned object.
                    jsonResponse = await GoOverLimit(iteratorsLocal, pageOffset, PageSize, sortContext, response,
                        context);
                    jsonResponse.Success = true;
                    jsonResponse.Stats.collect = stopwatch.ElapsedMilliseconds;
                    return response;
                }

                try
                {
                    QueryReadResult[] readResultArr;
                    int sum;
                    List<ZalriVioRecordData> read;
                    bool seekFailed;

                    // The loop repeats whenever a sort-key tie at the page boundary forced
                    // iterators to move and readingCount to change.
                    do
                    {
                        seekFailed = false;

                        // The number of rows already read beyond the offset, clamped at zero.
                        int countSoFar = readingCount - pageOffset;
                        countSoFar = Math.Max(0, countSoFar);

                        var includedInOffset = iteratorsLocal.TryToExclude(pageOffset, comparerDescending);

                        stopwatch.Restart();

                        var readResult =
                            await includedInOffset.SelectAsync(iterator => iterator.GoBackAndRead(context));

                        readResultArr = readResult.ToArray();

                        stopwatch.Stop();
                        _timingLog.Info($"ClusterQueryProvider QueryDataWithSort as parallel on iterators with method: GoBackAndRead() ({stopwatch.ElapsedMilliseconds}) ms");

                        QueryAPIPerformanceLogger.ReportEvent("ReadData", null, null, new Tuple<string, Object>("requestId", request.requestId) // Used for joining the query failure logs
                            , Tuple.Create<string, object>("driverTimeElapsed elapsed", stopwatch.ElapsedMilliseconds.ToString()));

                        // How many merged rows to skip before the page starts. For example,
                        // readingCount 120 and offset 100 give countSoFar 20; if the read-back
                        // NewCount values total 50, the first 30 sorted rows are skipped before
                        // PageSize rows are taken.
                        sum = readResultArr.Sum(_ => _.NewCount) - countSoFar;

                        read = readResultArr
                            .SelectMany(_ => _.Data)
                            .Sort(sortContext)
                            .Skip(sum)
                            .Take(PageSize).ToList();

                        // pageOffset is always positive here because offset 0 returned above, so
                        // only an empty read skips the tie check.
                        if (read.Count > 0 && pageOffset > 0)
                        {
                            // We check if the last record is equal to other nodes current record,
                            // if so we move all such nodes by one and read again

                            var lastCompareableRowFirstNode = read.Last().GetComparable(sortContext);

                            // Finds iterators whose current position equals the page's last row on
                            // the sort key, meaning that row value continues on other nodes.
                            QueryNodeIterator[] resultsWithLastRow =
                                iteratorsLocal.Where(iterator => iterator.CurrentComparable.Equals(lastCompareableRowFirstNode))
                                    .ToArray();

                            // If no matching rows to roll, don't do any extra logic
                            if (resultsWithLastRow.Length != 0)
                            {
                                foreach (var iteratorLastResult in resultsWithLastRow)
                                {
                                    // Each tied iterator steps past the row; iterators outside the
                                    // offset add IncrementReading to readingCount, which changes
                                    // countSoFar and sum on the next pass.
                                    iteratorLastResult.MoveNext();

                                    if (!iteratorLastResult.IncludedInOffset)
                                    {
                                        readingCount += iteratorLastResult.IncrementReading();
                                    }
                                }

                                // Forces another pass; the loop ends only when the read is empty
                                // or no iterator's current comparable equals the last row.
                                seekFailed = true;
                            }
                        }
                    } while (seekFailed);

                    // A short page is topped up from further pages, passing sum so the merged
                    // result is skipped in the same way.
                    if (read.Count < PageSize)
                    {
                        read = await ReadNextPagesAsync(iteratorsLocal, PageSize, sum, sortContext, comparerDescending,
                            readResultArr, read.Count, context);
                    }

                    jsonResponse.Success = true;
                    jsonResponse.Returned = read.Count;

                    response.Dataset = read;

                    jsonResponse.Stats.collect = stopwatch.ElapsedMilliseconds;
                }
                catch (Exception ex)
                {
                    // A failure while reading the page is reported as FailedToCollectQueryData,
                    // separately from the outer general failure code.
                    SetErrorResponse(false, ex, request.requestId, Convert.ToInt32(SolveMonitorErrorCode.FailedToCollectQueryData), jsonResponse);
                    return response;
                }

                // Node errors gathered after initialization stay on a successful response, so
                // partial failures are visible next to the data.
                response.Response.Error = errorMessages;
            }
            catch (EvaluationFailedException ex)
            {
                // Evaluation failures are the only case passed true as the first argument and get
                // their own error code.
                SetErrorResponse(true, ex, request.requestId, Convert.ToInt32(SolveMonitorErrorCode.UpnEvaluationFailed), jsonResponse);
            }
            catch (Exception ex)
            {
                SetErrorResponse(false, ex, request.requestId, Convert.ToInt32(SolveMonitorErrorCode.GeneralQueryFailure), jsonResponse);
            }
            finally
            {
                if (returnedIterators != null)
                {
                    //remove the created key columns
                    try
                    {
                        // Cleanup covers every iterator created, including ones that
                        // initialization left out, and its errors are swallowed so they cannot
                        // replace the response.
                        await Task.WhenAll(returnedIterators.Select(_ => _.Statement.DropNestedValuesColumn(request.SortColumn)));
                    }
                    catch { }
                }

                _timingLog.Info($"ClusterQueryProvider QueryDataWithSort end of method ({originalWatcher.ElapsedMilliseconds}) ms");
                originalWatcher.Stop();
            }

            return response;
        }

        /// <summary>
        /// Fills the rest of a page: it decides which next pages to take from which iterators,
        /// reads those pages, merges them with the rows already read, then sorts, skips and trims
        /// them to pageSize.
        /// </summary>
        private async Task<List<ZalriVioRecordData>> ReadNextPagesAsync(QueryNodeIterator[] iterators, int pageSize, int skip,
            SortContext sortContext, Comparer<ComparableOrderByColumn> comparerDescending,
            QueryReadResult[] readResults, int readCount, TokenRequestContext context)
        {
            // For example, pageSize 50 with 20 rows already read leaves 30 rows to find.
            int missingCount = pageSize - readCount;

            // Holds one page list per iterator; iterators that are never chosen keep an empty list
            // but still take part in the final read.
            var keyValuePairs = iterators.ToDictionary(_ => _, _ => new List<IPageInfo>());

            while (missingCount > 0)
            {
                // Each round starts from the iterators inside the offset.
                var notFinished = iterators.Where(_ => _.IncludedInOffset).ToList();

                bool flag = true;

                int tmpCount = 0;

                do
                {
                    var results = await notFinished.SelectAsync(iterator => iterator.GetNextPage(context));

                    // tmpCount is the total number of rows the candidate iterators' next pages
                    // offer.
                    tmpCount = results.Sum(_ => _.PageSize);

                    // If the offered rows fit in the gap, all candidates are accepted; otherwise
                    // the set is narrowed by sort key.
                    if (tmpCount > missingCount)
                    {
                        var nextPages = await notFinished.SelectAsync(async iterator => (Iterator: iterator, Page: await iterator.GetNextPage(context)));

                        // Orders the candidates by the comparable of their next page, largest
                        // first.
                        var ordered = nextPages
                            .OrderByDescending(_ => _.Page.Comparable)
                            .Select(_ => _.Iterator)
                            .ToList();

                        for (int i = 0; i < ordered.Count; i++)
                        {
                            var nextPage = await ordered[i].GetNextPage(context);

                            // Keeps the iterators from position i on whose next page has the same
                            // comparable as ordered[i]; if none do, narrowing stops with the
                            // current set, otherwise the smaller group is re-measured on the next
                            // inner pass.
                            var otherPages = await ordered.Skip(i).SelectAsync(async iterator => (Iterator: iterator, Page: await iterator.GetNextPage(context)));

                            var notFinishedResults = otherPages
                                .Where(_ => _.Page.Comparable.Equals(nextPage.Comparable))
                                .Select(_ => _.Iterator)
                                .ToList();

                            if (notFinishedResults.Count == 0)
                            {
                                flag = false;
                                break;
                            }

                            notFinished = notFinishedResults;
                        }
                    }
                    else
                    {
                        flag = false;
                    }
                } while (flag);

                // When the chosen iterators offer no rows, the loop ends and the page may stay
                // short.
                if (tmpCount == 0)
                {
                    break;
                }

                // For example, 30 missing with 25 offered leaves 5, so another round runs.
                missingCount -= tmpCount;

                // Records each chosen iterator's next page for the final read and then advances
                // it.
                foreach (var iterator in notFinished)
                {
                    var nextPage = await iterator.GetNextPage(context);

                    keyValuePairs[iterator].Add(nextPage);

                    iterator.MoveNext();
                }
            }

            // Every iterator reads its recorded pages in parallel, including ones with empty
            // lists.
            var otherNodes =
                await keyValuePairs.SelectAsync(_ => _.Key.ReadPagesLikeOnStreamTillEnd(_.Value, context));

            // Union drops duplicate records before sorting, and skip is the caller's sum, so the
            // new rows line up with the page the caller started.
            return readResults
                .SelectMany(_ => _.Data)
                .Union(otherNodes.SelectMany(_ => _))
                .Sort(sortContext)
                .Skip(skip)
                .Take(pageSize)
                .ToList();
        }
    }
}
