/*
 * Runs a query across the partitions a factory returns for it, merges their records into one
 * sorted window and fills a QueryResult with data, totals, timings and error state. Query reads
 * the sort policy from the query and hands it to QueryDataWithSort. That method builds one
 * PartitionSearcher per partition and initializes them all through SearchInitializer. It then
 * either reads one buffered page (offset 0), returns raw pages (sub-driver query mode), or walks
 * page iterators to the offset with a min-heap before reading the requested window.
 * QuerySingleNode instead connects to one named node and copies its result, and searchers created
 * by a multi-partition query are cleared in its finally block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClusterGateway.Comparers;
using ClusterGateway.Errors;
using ClusterGateway.Exceptions;
using ClusterGateway.Extensions;
using ClusterGateway.Format;
using ClusterGateway.Model;
using ClusterGateway.Pages;
using ClusterGateway.ResultCache;
using ClusterGateway.Search;

namespace ClusterGateway.Driver
{
    /// <summary>
    /// Stateless between calls apart from the injected collaborators and the result cache. Each
    /// query builds its own searchers, comparers and stopwatches, so nothing per-query is kept in
    /// fields.
    /// </summary>
    public class ClusterQueryProvider<TQuery, TRecord> : IClusterQueryProvider<TQuery, TRecord>
    {
        private readonly IPartitionFactory<TQuery, TRecord> _partitionFactory;
        private readonly IQueryFormatReader<TQuery> _queryFormatReader;
        private readonly IQueryLogger _queryLogger;
        private readonly IRecordWriter<TRecord> _recordWriter;
        /// <summary>
        /// Per-query cache of partition results, consulted by QueryDataWithSort and used to fill
        /// gaps left by partitions that did not complete.
        /// </summary>
        private readonly IViewNodeResultsCache<TQuery, TRecord> _resultCache;
        private readonly IDriverIDResolver<string> _driverIDResolver;

        /// <summary>
        /// Reference point for CurrentTime, which is reported as whole seconds since this UTC
        /// instant.
        /// </summary>
        private static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public ClusterQueryProvider(IQueryLogger queryLogger,
            IPartitionFactory<TQuery, TRecord> partitionFactory,
            IQueryFormatReader<TQuery> queryFormatReader,
            IRecordWriter<TRecord> recordWriter,
            IDriverIDResolver<string> driverIDResolver,
            IViewNodeResultsCache<TQuery, TRecord> viewNodeResultsCache = null)
        {
            // With no cache supplied, a default ViewNodeResultsCache is built from the same format
            // reader the provider uses.
            _resultCache = viewNodeResultsCache ?? new ViewNodeResultsCache<TQuery, TRecord>(queryFormatReader);
            _queryLogger = queryLogger;
            _partitionFactory = partitionFactory;
            _queryFormatReader = queryFormatReader;
            _recordWriter = recordWriter;
            _driverIDResolver = driverIDResolver;
        }

        /// <summary>
        /// Acts only when the response lists missing nodes and a cache exists; otherwise the input
        /// sequence is returned unchanged. Example: missing nodes A and B, and the cache holds A,
        /// last updated 30 s ago, with Count 5. Then Total grows by 5, MissingNodes becomes [B],
        /// IncludedNodes grows by 1 and MaxAgeInSeconds is 30. If both A and B were cached, the
        /// warning would be removed.
        /// </summary>
        private IEnumerable<TRecord> FillPartialDataGapsFromCache(QueryResult<TRecord> response,
            IDistributedPageResultCache<IPartitionResult<TRecord>, TRecord> queryCache,
            IEnumerable<TRecord> partitionsBufferedData)
        {
            if (response.PartialDataWarning != null && response.PartialDataWarning.MissingNodes != null && queryCache != null)
            {
                // Keys are compared ignoring case, so a cached record whose key differs from a
                // live one only by letter case counts as already present.
                var currentRecordIds = new HashSet<string>(partitionsBufferedData.Select(r => _recordWriter.GetKey(r)), StringComparer.OrdinalIgnoreCase);
                var missingNodesIds = new HashSet<string>(response.PartialDataWarning.MissingNodes);
                var entries = queryCache.FromCache(response.PartialDataWarning.MissingNodes).ToList();

                var cachedData = entries.SelectMany(p => p.Data)
                    .Where(d => !currentRecordIds.Contains(_recordWriter.GetKey(d)));
                // Union also drops records equal by the type's default equality, on top of the key
                // filter above; the result stays lazy until the caller enumerates it.
                partitionsBufferedData = partitionsBufferedData.Union(cachedData);

                if (entries.Count > 0)
                {
                    response.CachedResultsInfo = new CachedDataInfo
                    {
                        CachedNodes = entries.Select(p => p.PartitionId).ToArray(),
                        MaxAgeInSeconds = (int)DateTime.UtcNow.Subtract(entries.Min(p => p.UpdatedUtc)).TotalSeconds
                    };
                    // Total grows by each entry's own Count, whatever number of its records the
                    // key filter let through.
                    response.Total += entries.Sum(p => p.Count);

                    entries.ForEach(p => missingNodesIds.Remove(p.PartitionId));
                    response.PartialDataWarning.MissingNodes = missingNodesIds.ToArray();
                    response.PartialDataWarning.IncludedNodes += entries.Count;

                    // Once every missing node has a cache entry, the warning is cleared entirely
                    // rather than left with an empty list.
                    if (missingNodesIds.Count == 0)
                        response.PartialDataWarning = null;
                }
            }

            return partitionsBufferedData;
        }

        /// <summary>
        /// Delegates to the result cache; the caller owns the returned handle and disposes it to
        /// end retention.
        /// </summary>
        public IDisposable StartRetentionTimer() => _resultCache.StartRetentionTimer();

        /// <summary>
        /// The sort field and direction come from the query itself, so one query carries everything
        /// QueryDataWithSort needs.
        /// </summary>
        public Task<QueryResult<TRecord>> Query(TQuery q, bool includeProfiling, CancellationToken cancellationToken)
        {
            var sort = _queryFormatReader.GetSortByPolicy(q);
            return QueryDataWithSort(q, sort, includeProfiling, cancellationToken);
        }

        /// <summary>
        /// Queries one node directly, with no merging, seeking or cache filling. When
        /// rethrowException is false, any failure yields Success false, ErrorCode -1 and the
        /// exception message instead of propagating.
        /// </summary>
        public async Task<QueryResult<TRecord>> QuerySingleNode(string nodeId, TQuery q, bool rethrowException, CancellationToken cancellationToken)
        {
            var resp = new QueryResult<TRecord>();

            try
            {
                // The marked query is what the node receives and what the later IsExport and
                // IsContinualQuery checks read.
                q = _queryFormatReader.MarkAsSingleNode(q);

                var p = _partitionFactory.Connect(nodeId, q);

                // Started after Connect, so nodeTimeElapsed covers the node query and reading its
                // stats but not the connection.
                var sw = Stopwatch.StartNew();

                var result = await p.Query(q, cancellationToken);

                // Only the first stats entry is logged; with none, sortTime and totalItems are
                // logged as 0.
                var stats = result.ReadStats().FirstOrDefault();
                _queryLogger.VerboseEvent("SearchOnNode",
                    Tuple.Create<string, object>("requestId", _queryFormatReader.GetRequestId(q)),
                    Tuple.Create<string, object>("nodeId", nodeId),
                    Tuple.Create<string, object>("sortTime", stats?.SortTime ?? 0),
                    Tuple.Create<string, object>("totalItems", stats?.ScannedItems ?? 0),
                    Tuple.Create<string, object>("filteredItems", result.Total),
                    Tuple.Create<string, object>("nodeTimeElapsed", sw.ElapsedMilliseconds));


                resp.Total = result.Total;
                // Seconds since 1970 (UTC). Convert.ToInt32 rounds to the nearest value and throws
                // OverflowException once the value passes Int32 range.
                resp.CurrentTime = Convert.ToInt32(DateTime.UtcNow.Subtract(s_epoch).TotalSeconds);
                resp.Success = true;
                resp.RequestId = _queryFormatReader.GetRequestId(q);
                resp.Stats = result.Stats;
                resp.OwnerDriverID = result.OwnerDriverID;
                resp.PartialDataWarning = result.PartialDataWarning;
                resp.PartialDataError = result.PartialDataError;
                resp.CachedResultsInfo = result.CachedResultsInfo;
                resp.ProfilingInfos = result.ProfilingInfos;
                resp.Pages = result.ReadPages()?.ToArray();
                resp.ErrorCode = result.ErrorCode;
                resp.Error = result.Error;

                // Export queries leave Data and Returned unset here; only Total and the other
                // metadata come back.
                if (!_queryFormatReader.IsExport(q))
                {
                    resp.Data = result.ReadData()?.ToArray();
                    resp.Returned = resp.Data?.Length ?? 0;
                }

                // An empty-data reason can turn this success into a failure with a specific code;
                // see SetErrorResponseByErrorReason for which reasons do.
                if (result.HasDataEmptyReason(out var reason))
                {
                    SetErrorResponseByErrorReason(reason, resp);
                }

                if (_queryFormatReader.IsContinualQuery(q))
                {
                    resp.ContinualQueryResult = result.ContinualQueryResult;
                }
            }
            catch (Exception ex)
            {
                // A bare throw keeps the original stack trace for the caller.
                if (rethrowException)
                    throw;

                resp.Success = false;
                resp.Error = ex.Message;
                resp.ErrorCode = -1;

            }

            return resp;
        }

        /// <summary>
        /// Steps run in a fixed order: build searchers, initialize them, check data loss and
        /// emptiness, then take one of three read paths by offset and sub-driver mode. Later steps
        /// read state the earlier ones left on resp and on the searchers.
        /// </summary>
        private async Task<QueryResult<TRecord>> QueryDataWithSort(TQuery q, SortBy sort, bool includeProfiling, CancellationToken cancellationToken)
        {
            var resp = new QueryResult<TRecord>
            {
                CurrentTime = Convert.ToInt32(DateTime.UtcNow.Subtract(s_epoch).TotalSeconds),
                Stats = new ExecutionStats(),
                RequestId = _queryFormatReader.GetRequestId(q)
            };

            var sw = Stopwatch.StartNew();

            var backgroundProcesses = System.Diagnostics.Stopwatch.StartNew();

            // Declared outside the try so the finally block can clear the partitions of whatever
            // searchers were created.
            IPartitionSearcher<TRecord>[] iterators = null;
            try
            {
                sw.Restart();
                var p = _partitionFactory.GetPartitionsForQuery(q);
                // Channels records only the time spent resolving partitions for the query.
                resp.Stats.Channels = sw.ElapsedMilliseconds;
                var comparer = CreateComparer(sort);
                var offset = _queryFormatReader.GetQueryOffset(q);
                var take = _queryFormatReader.GetQuerySize(q);
                var subDriverMode = _queryFormatReader.GetSubDriverMode(q);
                // Sub-driver client modes turn off the custom sort value lookup in GetComparable,
                // so records sort by the plain sort field alone.
                var isSubDriver = subDriverMode is SubDriverMode.Client or SubDriverMode.ClientPagingAlways;


                var includeNodeId = _queryFormatReader.IncludeNodeId(q);
                sw.Restart();
                // Every searcher gets the same Stopwatch instance, restarted just above, as its
                // TimeOffset, so they share one time reference.
                iterators = p
                    .Select(i => new PartitionSearcher<TQuery, TRecord>(i, q,
                    comparer,
                    _queryLogger,
                    _queryFormatReader,
                    _recordWriter
                    )
                    {
                        TimeOffset = sw,
                        IncludeNodeId = includeNodeId
                    }).ToArray();

                // The searchers above already hold the unmarked query. The marked one is what the
                // cache lookup, expected partition and later format checks below receive.
                if (offset == 0)
                    q = _queryFormatReader.MarkAsSingleNode(q);



                var isPrimaryKeyCondition = _queryFormatReader.IsPrimaryKeyCondition(q);
                var dataLossOptions = _queryFormatReader.ReadDataLossOptions(q);
                var searcher = new SearchInitializer<TRecord>(iterators, isPrimaryKeyCondition, dataLossOptions, _queryLogger);

                // May be null, in which case FillPartialDataGapsFromCache adds nothing on the
                // offset-0 path.
                var cache = _resultCache.TryGetQueryCache(q);
                searcher.ResultCache = cache;
                searcher.ExpectedPartition = _queryFormatReader.ReadExpectedPartition(q);

                var result = await searcher.InitSearch(isSubDriver, cancellationToken);
                sw.Stop();

                if (includeProfiling)
                {
                    resp.ProfilingInfos = iterators.SelectMany(i => i.ProfilingInfo).ToArray();
                }
                _queryLogger.VerboseEvent("SearchOnAllNodes",
                    Tuple.Create<string, object>("requestId", resp.RequestId),
                    Tuple.Create<string, object>("driverTimeElapsed", sw.ElapsedMilliseconds.ToString()));

                if (_queryFormatReader.IsContinualQuery(q))
                {
                    resp.ContinualQueryResult ??= new ContinualQueryResult();
                    // Guards the division when no nodes took part. Example: 3 of 4 nodes completed
                    // gives 75.
                    if (searcher.TotalNodes == 0)
                        resp.ContinualQueryResult.Percentage = 0;
                    else
                        resp.ContinualQueryResult.Percentage = searcher.CompletedNodesSuccessfully * 100d / searcher.TotalNodes;

                    // Tokens from every searcher that produced a continual result are flattened
                    // into one array.
                    resp.ContinualQueryResult.QueryTokens = iterators.Where(p => p.ContinualQueryResult != null).Select(i => i.ContinualQueryResult.QueryTokens).SelectMany(x => x).ToArray();

                }

                // The || short-circuits, so when the data-loss threshold aborts the query,
                // ApplyStatsNumbers never runs and its stats stay unset. errorMessages is assigned
                // either way. A true result from either side ends the query here with resp as
                // those methods left it.
                var errorsDuringInitialization = AnalyzeSearchInitializationErrors(searcher, result, iterators, resp, out var errorMessages) 
                                                 || ApplyStatsNumbers(searcher, result, sw, resp);

                if (errorsDuringInitialization)
                {
                    return resp;
                }

                // With no offset the first page comes straight from each searcher's buffered data,
                // with no seek. Export queries skip the data but still report success.
                if (offset == 0)
                {

                    if (!_queryFormatReader.IsExport(q))
                    {
                        ReadSinglePage(iterators, cache, sort, resp, sw, take, isSubDriver);
                    }

                    resp.Success = true;
                    return resp;
                }
                // In sub-driver query mode the raw pages go back unmerged. Clearing iterators
                // means the finally block does not clear these partitions.
                if (subDriverMode == SubDriverMode.SubDriverQuery)
                {
                    resp.Pages = iterators.SelectMany(s => s.ReadPages()).ToArray();
                    resp.Success = true;
                    iterators = null;

                    return resp;
                }


                // A searcher can expose several pageables; the seek and read steps work on the
                // flattened set.
                var itrs = iterators.SelectMany(i => i.GetPagables(includeNodeId)).ToArray();
                sw.Restart();
                // Returns how many records the walk passed, which can exceed the offset or fall
                // short of it when the data runs out.
                var initiallyRead = await Seek(itrs, resp, sw, comparer, offset, cancellationToken);
                sw.Restart();

                int crossed;
                // Navigation ran out of records before reaching the offset, so the remaining tail
                // is read directly instead of backtracking.
                if (initiallyRead < offset)
                {
                    var queried = await ReadFromNavigatedLocation(itrs, offset, take, sort, isSubDriver, resp, cancellationToken);
                    resp = queried;
                    resp.Success = true;
                    resp.Stats.Collect = sw.ElapsedMilliseconds;
                    return resp;
                }


                try
                {

                    while (true)
                    {
                        // Overshoot past the requested offset. Example: initiallyRead 120 and
                        // offset 100 give 20; a shortfall is clamped to 0.
                        crossed = initiallyRead - offset;

                        crossed = Math.Max(0, crossed);

                        // Every partition is read, also one still at its first page that sorts after
                        // the others: none of its records fall before the offset, but they may fill
                        // the page, and the reads of next pages below never take a first page.
                        sw.Restart();
                        var result2 = (await itrs.SelectAsync(x => x.GoBackAndRead(crossed, isSubDriver, cancellationToken))).ToArray();
                        sw.Stop();

                        _queryLogger.VerboseEvent("ReadData",
                            Tuple.Create<string, object>("requestId", resp.RequestId),
                            Tuple.Create<string, object>("driverTimeElapsed elapsed", sw.ElapsedMilliseconds.ToString()));


                        // Leading merged records to skip. Example: backtracks summing to 35 with
                        // crossed 20 skip 15 records before taking the page.
                        var actualBacktrack = result2.Sum(i => i.Backtrack) - crossed;

                        var merged = result2.SelectMany(i => i.Records);
                        var list = Sort(merged, sort, isSubDriver).Skip(actualBacktrack).Take(take).ToList();
                        
                        // try to remove the last comparable if exists in another node
                        if (list.Count > 0 && offset > 0)
                        {
                            var last = list.Last();
                            // Sort key of the last record kept; pageables reporting more data for
                            // this key move on a page before the window is rebuilt.
                            var maxComparable = GetComparable(last, sort.Field, isSubDriver);

                            var maxRead = itrs.Where(i => i.HasMoreData(maxComparable)).ToArray();

                            if (maxRead.Length > 0)
                            {
                                foreach (var itr in maxRead)
                                {
                                    itr.MoveNext();
                                    // Pages already counted in the offset are not added again. The
                                    // loop reruns with a larger initiallyRead and so a larger
                                    // crossed, until no pageable reports more data.
                                    if (!itr.IncludedInOffset)
                                        initiallyRead += itr.IncrementReading();
                                }

                                continue;
                            }
                        }
                        

                        // A short window means the current pages are used up; ReadNextData pulls
                        // further pages and re-sorts with the same skip.
                        if (list.Count < take)
                        {
                            // reading next pages
                            list = await ReadNextData(itrs, take, actualBacktrack, sort, comparer, result2, list.Count, isSubDriver, cancellationToken);
                        }

                        resp.Success = true;
                        resp.Returned = list.Count;
                        resp.Data = list.ToArray();
                        // sw was stopped after the last GoBackAndRead round, so Collect covers
                        // that round and not the sorting or ReadNextData.
                        resp.Stats.Collect = sw.ElapsedMilliseconds;
                        break;
                    }
                }
                catch (Exception exp)
                {
                    // Failures while collecting get their own error code and return at once,
                    // without the initialization error messages.
                    SetErrorResponse(false, exp, resp.RequestId,
                        Convert.ToInt32(SolveMonitorErrorCode.FailedToCollectQueryData), resp);

                    return resp;
                }
                // Only this path attaches the initialization error messages; the earlier returns
                // leave Error as initialization set it.
                resp.Error = errorMessages;
            }
            catch (Exception exp) when (exp is not UnrecoverableQueryErrorException)
            {
                SetErrorResponse(false, exp, resp.RequestId, Convert.ToInt32(SolveMonitorErrorCode.GeneralQueryFailure), resp);
            }
            finally
            {
                // Runs on every exit once searchers exist, including after errors. Failures while
                // clearing are swallowed, so they cannot replace the response or an exception
                // already propagating.
                var tasks = iterators?.Select(x => x.ClearPartitions(cancellationToken));
                if (tasks != null)
                {
                    try
                    {
                        await Task.WhenAll(tasks);
                    }catch{}
                }

                backgroundProcesses.Stop();
            }

            return resp;
        }



        /// <summary>
        /// Descending order is expressed by reversing the comparer, so any code taking a minimum by
        /// this comparer gets whatever sorts first in the requested direction.
        /// </summary>
        private static IComparer CreateComparer(SortBy sort)
        {
            IComparer comparer = new ComparableComparer();
            if (sort.Descending)
                comparer = new ReverseComparer(comparer);

            return comparer;
        }

        /// <summary>
        /// Linear scan that keeps the first of equal keys, because only a strictly greater current
        /// key is replaced. Example: keys 5, 3, 3 in ascending order return the first item with key
        /// 3. An empty source returns default.
        /// </summary>
        public static TSource GetMinSource<TSource>(IEnumerable<TSource> source,
            Func<TSource, IComparable> sortKeyGetter, IComparer comparer)
        {
            TSource min = default(TSource);
            IComparable minKey = null;

            foreach (var item in source)
            {
                // The first item becomes the current minimum. A null key is compared like any
                // other, so it stays the minimum where the sort puts nulls first.
                if (min == null)
                {
                    minKey = sortKeyGetter(item);
                    min = item;
                }
                else
                {
                    var newMaybe = sortKeyGetter(item);
                    if (comparer.Compare(minKey, newMaybe) > 0)
                    {
                        min = item;
                        minKey = newMaybe;
                    }
                }
            }

            return min;
        }

        /// <summary>
        /// With no sort the source is returned unchanged. OrderBy and OrderByDescending are stable,
        /// so records with equal keys keep their merge order.
        /// </summary>
        private IEnumerable<TRecord> Sort(IEnumerable<TRecord> source, SortBy sort, bool isSubDriver)
        {
            if (sort == null)
                return source;

            var sortGetter = new Func<TRecord, IComparable>(d => GetComparable(d, sort.Field, isSubDriver));
            if (!sort.Descending)
                return source.OrderBy(sortGetter, new SafeTypeComparer());
            return source.OrderByDescending(sortGetter, new SafeTypeComparer());
        }


        /// <summary>
        /// Outside sub-driver mode a non-null custom sort value wins and is cast directly, which
        /// throws if it is not IComparable. The plain field uses as, so a non-comparable value
        /// becomes null.
        /// </summary>
        private IComparable GetComparable(TRecord record, string sortField, bool isSubDriver)
        {
            if (!isSubDriver)
            {
                var custom = _recordWriter.GetField(record, FieldNames.CustomSortValueFieldName);
                if (custom != null)
                    return (IComparable)custom;
            }
            return _recordWriter.GetField(record, sortField) as IComparable;
        }


        /// <summary>
        /// Wraps NavigateToOffset to record its duration in Stats.Seek.
        /// </summary>
        private static async Task<int> Seek(IPagable<TRecord>[] iterators, QueryResult<TRecord> response,
            Stopwatch sw, IComparer comparer, int offset, CancellationToken cancellationToken)
        {
            sw.Restart();
            var initialRead = await NavigateToOffset(iterators, offset, comparer: comparer, cancellationToken);
            response.Stats.Seek = sw.ElapsedMilliseconds;
            return initialRead;
        }

        /// <summary>
        /// Offset-0 path. The buffered data is lazy and is only enumerated at ToArray, so the
        /// measured time includes reading it. Collect and Seek receive the same elapsed value.
        /// </summary>
        private void ReadSinglePage(IPartitionSearcher<TRecord>[] iterators, IDistributedPageResultCache<IPartitionResult<TRecord>, TRecord> queryCache, SortBy sort,
    QueryResult<TRecord> response, Stopwatch sw, int take, bool isSubdriver)
        {

            sw.Restart();
            var queriedData = iterators.SelectMany(i => i.ReadBufferedData(isSubdriver));
            queriedData = FillPartialDataGapsFromCache(response, queryCache, queriedData);

            var data = Sort(queriedData, sort, isSubdriver)
                .Take(take).ToArray();
            response.Data = data;
            response.Returned = data.Length;
            response.Stats.Collect = sw.ElapsedMilliseconds;
            response.Stats.Seek = sw.ElapsedMilliseconds;

        }
        /// <summary>
        /// Reads further pages until take - collectedCount more records are found or no pageable
        /// has a next page. The pages are only recorded per pageable during the loop and are read
        /// in bulk afterwards.
        /// </summary>
        private async Task<List<TRecord>> ReadNextData(IPagable<TRecord>[] iterators,
            int take, int skip,
            SortBy sort, IComparer comparer,
            ReadResult<TRecord>[] alreadyRead,
            int collectedCount, bool isSubDriver,
            CancellationToken cancellationToken)
        {
            var readMore = take - collectedCount;

            var pagesToRead = iterators.ToDictionary(i => i, _ => new List<IPageInfo>());

            while (readMore > 0)
            {

                var hasNext = iterators.Where(i => i.HasNext()).ToList();
                var searchingBatch = true;
                int nextBatchSize;
                do
                {
                    var nextPages = await hasNext.SelectAsync(x => x.GetNextPage(cancellationToken));
                    nextBatchSize = nextPages.Sum(x => x.Count());
                    // The next batch would overshoot, so it is narrowed. Example: 10 needed, A's
                    // next page holds 8 records with keys 1–8 and B's holds 8 with keys 20–27. The
                    // sum 16 exceeds 10, and ordering by min puts B first; only A's max 8 is below
                    // B's min 20, so the batch becomes A.
                    if (nextBatchSize > readMore)
                    {
                        var order = await hasNext.SelectAsync(async x =>
                        {
                            return new
                            {
                                Pageable = x,
                                NextPage = await x.GetNextPage(cancellationToken)
                            };
                        });

                        // Descending by each next page's minimum, so index 0 is the pageable whose
                        // next page starts last in sort order.
                        var nextPagesInNode = order.OrderByDescending(x => x.NextPage.MinValue(), Comparer<IComparable>.Create(comparer.Compare)).Select(x => x.Pageable).ToList();

                        for (var i = 0; i < nextPagesInNode.Count; i++)
                        {
                            var nextPageForCurrent = await nextPagesInNode[i].GetNextPage(cancellationToken);

                            var shouldInclude = (await nextPagesInNode.Skip(i).SelectAsync(async x =>
                            {
                                return new
                                {
                                    Pageable = x,
                                    NextPage = await x.GetNextPage(cancellationToken)
                                };
                            })).Where(x => comparer.Compare(x.NextPage.MaxValue(), nextPageForCurrent.MinValue()) < 0).Select(x => x.Pageable).ToList();

                            // No other page lies wholly before the latest-starting one, so
                            // narrowing stops and the whole current batch is read even though it
                            // overshoots.
                            if (shouldInclude.Count == 0)
                            {
                                searchingBatch = false;
                                break;
                            }

                            hasNext = shouldInclude;
                            // The narrowed batch is measured again before it is read, so readMore
                            // drops by the pages actually read.
                            break;
                        }

                    }
                    else
                    {
                        searchingBatch = false;
                    }
                } while (searchingBatch);

                // Nothing left on any pageable, so the result may be shorter than take.
                if (nextBatchSize == 0)
                    break;

                readMore -= nextBatchSize;

                foreach (var iter in hasNext)
                {
                    var pages = pagesToRead[iter];
                    pages.Add(await iter.GetNextPage(cancellationToken));
                    iter.MoveNext();
                }
            }

            // Each pageable reads all of its recorded pages at once, in parallel across pageables.
            var tailRead = (await pagesToRead.SelectAsync(kp => kp.Key.ReadPages(kp.Value, isSubDriver, cancellationToken))).SelectMany(x => x);

            // Earlier records and the tail are merged with Union, which drops duplicates by
            // default equality. They are then sorted, and the first pass's backtrack is skipped
            // again so the window starts at the same place.
            return Sort(alreadyRead.SelectMany(i => i.Records).Union(tailRead), sort, isSubDriver)
                .Skip(skip)
                .Take(take).ToList();
        }
        /// <summary>
        /// Example: counts 40 and 30 give 70 records. With offset 60 the last 10 records in sort
        /// order are returned, capped by take. Total is not touched, and the caller sets Success.
        /// </summary>
        private async Task<QueryResult<TRecord>> ReadFromNavigatedLocation(IPagable<TRecord>[] iterators, int offset, int take, SortBy sort, bool isSubDriver, QueryResult<TRecord> response, CancellationToken cancellationToken)
        {
            var totalRead = iterators.Sum(i => i.Count);
            if (offset >= totalRead)
            {
                response.Data = Array.Empty<TRecord>();
                return response;
            }
            var resultCount = totalRead - offset;

            // Every pageable rereads from its start with no backtrack, so the whole sorted set is
            // available for taking the tail.
            var merged = (await iterators.SelectAsync(i => i.GoBackAndRead(0, isSubDriver, cancellationToken))).ToArray();
            var recnt = merged.SelectMany(x => x.Records);

            var v = Sort(recnt, sort, isSubDriver).ToArray();
            var data = v.Skip(v.Length - resultCount).Take(take).ToArray();
            response.Returned = data.Length;
            response.Data = data;


            return response;
        }



        /// <summary>
        /// Returns the number of records walked past, which falls below offset when every pageable
        /// runs out. Drill-down can change the pages, so the walk restarts from scratch after each
        /// one, while any pageable still offers a further drill-down.
        /// </summary>
        private async static Task<int> NavigateToOffset(IPagable<TRecord>[] iterators, int offset, IComparer comparer, CancellationToken cancellationToken)
        {

            int globalOffset;
            bool hasMoreIterations;
            do
            {

                globalOffset = 0;

                var heap = new MinMaxHeap<IPagable<TRecord>>(HeapType.MinHeap, new IteratorComparer<TRecord>(comparer));

                foreach (var itr in iterators)
                {
                    // The walk starts from the offsets of the pages already being read, not from
                    // zero.
                    globalOffset += itr.ReadingPage.PageOffset();

                    heap.Add(itr);
                }


                // The condition is tested after the first step, so at least one pageable advances
                // even when the page offsets already reach the offset.
                do
                {
                    if (heap.Count == 0)
                    {
                        break;
                    }
                    var item = heap.RemoveRoot();

                    // A pageable that cannot advance is left out of the heap; the walk ends when
                    // the heap is empty.
                    if (!item.MoveNext())
                    {
                        continue;
                    }
                    heap.Add(item);

                    // The minimum is taken over all pageables, exhausted ones included, and only
                    // that pageable's IncrementReading adds to the count.
                    var min = GetMinSource(iterators, x => x.ReadingPage.MinValue(), comparer);

                    if (item == min)
                    {
                        var inc = item.IncrementReading();
                        globalOffset += inc;
                    }

                } while (globalOffset < offset);


                var exclude = TryToExclude(iterators, offset, comparer).ToList();

                hasMoreIterations = HasMoreDrillDowns(exclude);
                if (hasMoreIterations)
                {
                    // The overshoot, globalOffset - offset, is passed as the backtrack for each
                    // drill-down.
                    await DrillDown(exclude, globalOffset - offset, cancellationToken);
                }
            } while (hasMoreIterations);

            return globalOffset;
        }

        /// <summary>
        /// Drill-downs run one after another, each awaited in turn, all with the same backtrack.
        /// </summary>
        private static async Task DrillDown(IEnumerable<IPagable<TRecord>> iterators, int backtrack, CancellationToken cancellationToken)
        {
            foreach (var iter in iterators)
            {
                await iter.DrillDown(backtrack, cancellationToken);
            }

        }

        private static bool HasMoreDrillDowns(IEnumerable<IPagable<TRecord>> iterators)
        {
            return iterators.Any(i => i.HasMoreDrillDown());
        }

        /// <summary>
        /// Null keys are passed over until a non-null one appears, and equal keys keep the first.
        /// Returns null for an empty source or all-null keys.
        /// </summary>
        private static IComparable GetMaxComparable(IEnumerable<IPagable<TRecord>> source, Func<IPagable<TRecord>, IComparable> getKey, IComparer comparer)
        {
            IComparable max = null;

            foreach (var item in source)
            {
                var newMaybe = getKey(item);
                if (max == null)
                {
                    max = newMaybe;
                }
                else
                {
                    if (comparer.Compare(newMaybe, max) > 0)
                    {
                        max = newMaybe;
                    }
                }
            }

            return max;
        }

        /// <summary>
        /// Decides which pageables take part in drill-down. A pageable still at position 0 is left
        /// out when its current page starts after the largest current key of the pageables that
        /// moved, and when those moved pageables' page offsets alone exceed the offset. Example:
        /// offset 100, moved pages at 60 and 50 (110) with largest key 40, and an unmoved page
        /// starting at 55 gives exclusion.
        /// </summary>
        private static IEnumerable<IPagable<TRecord>> TryToExclude(IReadOnlyCollection<IPagable<TRecord>> iterators, int requestedOffset, IComparer comparer)
        {

            var atPos0 = iterators.Where(i => i.IsAtPos0()).ToArray();

            if (atPos0.Length == 0)
                return iterators;

            var notAtPos0 = iterators.Where(i => !i.IsAtPos0()).ToArray();
            if (notAtPos0.Length == 0)
                return iterators;

            var max = GetMaxComparable(notAtPos0, i => i.Current.MaxValue(), comparer);

            if (notAtPos0.Sum(i => i.ReadingPage.PageOffset()) <= requestedOffset)
                return iterators;

            var excluded = new HashSet<IPagable<TRecord>>(atPos0.Where(i => comparer.Compare(i.Current.MinValue(), max) > 0));
            return excluded.Count == 0 ? iterators : iterators.Where(i => !excluded.Contains(i));
        }




        /// <summary>
        /// Logs the failure and marks the response. For an AggregateException, Error lists each
        /// inner exception's type, message and stack trace between separator lines, while the error
        /// event still logs the top-level message.
        /// </summary>
        protected void SetErrorResponse(bool success, Exception exp, string requestId,
            int errorCode, QueryResult<TRecord> response)
        {
            _queryLogger.LogError("Failed to process query. Err= " + exp.Message, exp);
            response.Success = success;
            response.Error = exp.Message;
            response.ErrorCode = errorCode;

            if (exp is AggregateException)
            {
                var inner = (exp as AggregateException).InnerExceptions.ToList();

                response.Error = string.Join("\r\n========================================\r\n", inner.Select(e => $"{e.GetType().Name} - {e.Message}\r\n{e.StackTrace}"));

            }

            _queryLogger.ErrorEvent("Error",
                Tuple.Create<string, object>("requestId", requestId),
                Tuple.Create<string, object>("errorMsg", exp.Message),
                Tuple.Create<string, object>("stackTrace", exp.StackTrace));
        }

        /// <summary>
        /// Returns true only when the data-loss threshold is crossed. Driver-ID and partial-data
        /// bookkeeping run either way, and errorMessages is always assigned.
        /// </summary>
        private bool AnalyzeSearchInitializationErrors(SearchInitializer<TRecord> searcher,
            SearchInitResult<TRecord> result,
            IPartitionSearcher<TRecord>[] iterators,
            QueryResult<TRecord> response,
            out string errorMessages)
        {
            var errorOccurred = false;

            var driverIDs = iterators.Select(x => x.OwnerDriverID);
            // The resolver decides, searcher by searcher, whether to replace the current owner
            // driver ID, so the final value depends on the searchers' order.
            foreach (var driverID1 in driverIDs)
            {
                if (_driverIDResolver.ShouldChangeDriverID(response.OwnerDriverID, driverID1))
                {
                    response.OwnerDriverID = driverID1;
                }
            }
            
            

            // never continue when acceptible data loss is achieved
            var dataLossCrossed = CheckAcceptibaleDataLossCrossed(searcher.TotalNodes,
                searcher.CompletedNodesSuccessfully,
                searcher.AcceptibleDataLossPercentage);

            errorMessages = GetErrorMessages(searcher.QueryErrors);
            if (dataLossCrossed is not null)
            {
                response.PartialDataError = dataLossCrossed;
                SetErrorResponse(false,
                    new Exception($"Acceptable data loss threshold was crossed with: {response.PartialDataError._acceptableThresholdCrossedPerc} percentage, query is aborted.\r\nError Messages:\r\n{errorMessages}"),
                    response.RequestId,
                    Convert.ToInt32(SolveMonitorErrorCode.AcceptibaleDataLossThersholdCrossed),
                    response);
                errorOccurred = true;
            }
            if (result.PartialData != null)
            {
                // Partition IDs among the completed iterators must be distinct, or ToDictionary
                // throws. Any searcher whose ID is absent from them is listed as missing.
                var completedSuccessfully = result.Iterators.Select(i => i.PartitionId).ToDictionary(x => x, x => x);
                result.PartialData.MissingNodes = iterators.Select(i => i.PartitionId)
                    .Where(n => !completedSuccessfully.ContainsKey(n))
                    .ToArray();

            }

            response.PartialDataWarning = result.PartialData;

            return errorOccurred;
        }

        /// <summary>
        /// Returns an error only when the share of incomplete nodes exceeds the threshold. Example:
        /// 10 nodes with 7 complete gives 30, which exceeds a threshold of 25. With 0 nodes the
        /// division yields NaN, the comparison is false and null is returned.
        /// </summary>
        protected PartialDataError CheckAcceptibaleDataLossCrossed(int totalNodes, int completedNodes, int threshold)
        {
            PartialDataError partialDataError = null;

            var percentageCrossedThreshold = ((totalNodes - completedNodes) * 100) / (double)totalNodes;
            if (percentageCrossedThreshold > threshold)
            {
                partialDataError = new PartialDataError(percentageCrossedThreshold);
            }

            return partialDataError;
        }

        private string GetErrorMessages(List<string> errorsList)
        {
            // Messages are separated by a blank line.
            return string.Join("\r\n\r\n", errorsList);
        }

        /// <summary>
        /// Returns true when no iterator has data. Such a response is marked successful with zero
        /// totals unless an empty-data reason turns it into an error. Node stats are filled only
        /// when initialization returned iterators.
        /// </summary>
        private bool ApplyStatsNumbers(SearchInitializer<TRecord> searcher, SearchInitResult<TRecord> result, Stopwatch sw,
            QueryResult<TRecord> response)
        {
            var empty = false;
            response.Stats.SearchIni = sw.ElapsedMilliseconds;

            var itrs = result.Iterators;
            if (itrs == null || itrs.Length == 0)
            {
                response.Success = true;
                response.Total = 0;
                response.Returned = 0;
                empty = true;
            }
            else
            {
                response.Stats.SearchIniNodeAvg = itrs.Average(i => i.InitializationDuration);
                response.Stats.SearchIniNodeMax = itrs.Max(i => i.InitializationDuration);
                response.Stats.Nodes = searcher.TotalNodes;
                // Iterators with no records drop out here, so a query where every node matched
                // nothing is treated as empty.
                itrs = itrs.Where(i => i.Count > 0).ToArray();
            }

            itrs ??= new IPartitionSearcher<TRecord>[0];
            if (itrs.Length == 0)
            {
                response.Success = true;
                response.Total = 0;
                response.Returned = 0;
                // The first reason other than NoData is used. Example: reasons NoData then
                // Permissions give the Permissions error code and Success false.
                var reason = result.Iterators?.FirstOrDefault(i => i.EmptyDateReason != QueryDataEmptyReason.NoData)?.EmptyDateReason;
                if (reason != null)
                {
                    SetErrorResponseByErrorReason(reason.Value, response);
                }

                empty = true;
            }

            // Total is the sum of record counts over iterators that have data.
            response.Total = itrs.Length == 0 ? 0 : itrs.Sum(i => i.Count);

            return empty;
        }

        /// <summary>
        /// Only Permissions and NotFound change the response, setting Success false and a matching
        /// code; any other reason leaves it untouched.
        /// </summary>
        private void SetErrorResponseByErrorReason(QueryDataEmptyReason reason, QueryResult<TRecord> resp)
        {
            switch (reason)
            {
                case QueryDataEmptyReason.Permissions:
                    resp.Success = false;
                    resp.ErrorCode = Convert.ToInt32(SolveMonitorErrorCode.DataEmptyNoUpnPermissions);
                    break;
                case QueryDataEmptyReason.NotFound:
                    resp.Success = false;
                    resp.ErrorCode = Convert.ToInt32(SolveMonitorErrorCode.DataEmptyObjectNotFound);
                    break;
            }
        }
    }
}
