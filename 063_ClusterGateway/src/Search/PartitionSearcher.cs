/*
 * Runs one query against one partition and keeps what comes back: the total count, the page
 * descriptors, one profiling row per stat, and, for single-partition or zero-offset queries, the
 * first records or a data file path. InitializeSearch runs first; until it succeeds, ReadPages
 * yields nothing and ReadBufferedData yields an empty list. GetPagables then splits the stored
 * pages by query cache id into QueryPartitionIterator instances, which page through the cached
 * results on each node. ClearPartitions uses the same pages to ask each node to drop its cache.
 * Equality is by reference, so two searchers over the same partition stay distinct.
 */
using ClusterGateway.Errors;
using ClusterGateway.Exceptions;
using ClusterGateway.Extensions;
using ClusterGateway.Format;
using ClusterGateway.Model;
using ClusterGateway.Pages;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ClusterGateway.Search;

internal class PartitionSearcher<TQuery, TRecord> : IPartitionSearcher<TRecord>, IPartitionResult<TRecord>, IEquatable<PartitionSearcher<TQuery, TRecord>>
{
    private readonly IComparer _comparer;
    private readonly TQuery _query;
    private readonly IQueryFormatReader<TQuery> _queryFormatReader;
    private readonly IRecordWriter<TRecord> _recordWriter;
    private readonly IQueryLogger _queryLogger;
    /// <summary>
    /// Null until InitializeSearch succeeds; ReadPages substitutes an empty array for it.
    /// </summary>
    private IPageInfo[] _pages;

    public PartitionSearcher(IPartitionQueryProvider<TQuery, TRecord> partition,
                             TQuery query,
                             IComparer comparer,
                             IQueryLogger queryLogger,
                             IQueryFormatReader<TQuery> queryFormatReader,
                             IRecordWriter<TRecord> recordWriter)
    {
        PartitionId = partition.PartitionId;
        PartitionName = partition.PartitionName;
        Partition = partition;
        _comparer = comparer;
        _query = query;
        // Starts empty, so callers that read profiling info before or without a search see no
        // rows.
        ProfilingInfo = Array.Empty<ProfilingInfo>();
        _queryLogger = queryLogger;
        _queryFormatReader = queryFormatReader;
        _recordWriter = recordWriter;
    }

    public string PartitionName { get; set; }
    public IEnumerable<TRecord> Data { get; private set; }
    public string DataFilePath { get; private set; }
    public bool IncludeNodeId { get; set; }

    public IPartitionQueryProvider<TQuery, TRecord> Partition { get; }
    public int TotalPagesFetched { get; private set; }
    public Stopwatch TimeOffset { get; internal set; }
    public string OwnerDriverID { get; private set; }
    public string PartitionId { get; set; }
    public double InitializationDuration { get; set; }
    public QueryDataEmptyReason EmptyDateReason { get; set; }
    public int Count { get; private set; }
    /// <summary>
    /// Read from the query through the format reader on each access.
    /// </summary>
    public string RequestId => _queryFormatReader.GetRequestId(_query);

    public ProfilingInfo[] ProfilingInfo { get; set; }
    public IContinualQueryResult ContinualQueryResult { get; set; }
    

    public bool DataIsNonEmpty()
    {
        // True when records were handed back in memory or written to a file; a file path alone
        // counts even when no records were loaded.
        return Data?.Any() == true || DataFilePath != null;
    }

    public async Task InitializeSearch(CancellationToken cancellationToken)
    {
        // Times only the partition round trip, and it stops before the stats are read, so every
        // profiling row gets the same RoundTrip value.
        var stopwatch = Stopwatch.StartNew();
        // A null query leaves every result property at its initial value and never contacts the
        // partition.
        if (_query!=null)
        {
            try
            {
                var result = await Partition.Query(_query, cancellationToken).WithCancellation(cancellationToken);
                stopwatch.Stop();
                var stats = result.ReadStats();
                string requestId = RequestId;
                string nodeId = PartitionId;
                string nodeName = PartitionName;
                string nodeElapsed = stopwatch.ElapsedMilliseconds.ToString();
                var partitionProfilingInfo = new List<ProfilingInfo>();

                // One log event and one profiling row per stat entry; the partition-wide Total is
                // repeated on each row.
                foreach (var stat in stats)
                {
                    _queryLogger.VerboseEvent("SearchOnNode", Tuple.Create<string, object>("requestId",requestId ), Tuple.Create<string, object>("partitionId",nodeId ),
                            Tuple.Create<string, object>("partitionName",nodeName ), Tuple.Create<string, object>("sortTime", stat.SortTime.ToString()), Tuple.Create<string, object>("totalItems", stat.ScannedItems.ToString()),
                            Tuple.Create<string, object>("filteredItems",result.Total.ToString()), Tuple.Create<string, object>("nodeTimeElapsed",nodeElapsed), Tuple.Create<string, object>("ownerDriverID", result.OwnerDriverID));

                    partitionProfilingInfo.Add(new ProfilingInfo
                    {
                        NodeId = nodeId,
                        ScannedItems = stat.ScannedItems,
                        TotalMatches = result.Total,
                        ServerProcessing = stat.Elapsed,
                        GetPermissionsTime = stat.GetPermissionsTime,
                        FilterPermissionsTime = stat.FilterPermissionsTime,
                        ScannDBTime = stat.ScannDBTime,
                        SortAndFilterTime = stat.SortTime,
                        PagingTime = stat.PagingTime,
                        RoundTrip = stopwatch.ElapsedMilliseconds
                    });
                }

                ProfilingInfo = partitionProfilingInfo.ToArray();
                InitializationDuration = stopwatch.Elapsed.TotalMilliseconds;
                Count = result.Total;
                _pages = result.ReadPages().ToArray();
                OwnerDriverID = result.OwnerDriverID;
                ContinualQueryResult = result.ContinualQueryResult;
                // Added rather than assigned, so running the search again accumulates the page
                // count.
                TotalPagesFetched += _pages.Length;
                // Records come back only when this partition alone answers the query or the query
                // starts at offset 0; otherwise Data stays null and results are reached through
                // the pages.
                if (_queryFormatReader.SinglePartition(_query) || _queryFormatReader.GetQueryOffset(_query) == 0)
                {
                    Data = result.ReadData();
                    DataFilePath = result.DataFilePath;
                }
                if (result.HasDataEmptyReason(out var reason))
                {
                    EmptyDateReason = reason;
                }
            }
            catch (Exception e) when (e is not UnrecoverableQueryErrorException)
            {
                ProfilingInfo = new ProfilingInfo[] { new ProfilingInfo { NodeId = PartitionId, Error = e.Message } };
                throw;
            }
        }
    }

    public IEnumerable<IPagable<TRecord>> GetPagables(bool includeNodeId)
    {
        // Ids that differ only in letter case share one group and therefore one iterator.
        var queryPartitionGroups = ReadPages().GroupBy(p => p.QueryCacheId, StringComparer.OrdinalIgnoreCase);
        foreach (var group in queryPartitionGroups)
        {
            var queryCacheId = group.Key;
            // Each iterator's cursors rely on its pages being in ascending offset order.
            var orderedPages = group.OrderBy(p => p.PageOffset()).ToArray();
            // The node of the group's first page stands for the whole group.
            yield return new QueryPartitionIterator<TQuery, TRecord>(Partition, queryCacheId, group.First().Node, _comparer, orderedPages, _recordWriter)
            {
                IncludeNodeId = includeNodeId
            };
        }
    }

    public bool Equals(PartitionSearcher<TQuery, TRecord> other)
    {
        return ReferenceEquals(this, other);
    }

    public IEnumerable<TRecord> ReadBufferedData(bool isSubDriver)
    {
        // Copies the records into a new list, so tagging them never changes the Data sequence.
        var data = Data ?? Array.Empty<TRecord>();
        var list = new List<TRecord>(data);
        if (IncludeNodeId)
        {
            // Sub-drivers get a nodeId property and all others a partitionId property; either way
            // the value written is PartitionId.
            list.ForEach(r => _recordWriter.InjectDataSourceProperty(r, isSubDriver ? Constants.NodeIdPropertyName : Constants.PartitionIdPropertyName, PartitionId));
        }
        return list;
    }

    public IEnumerable<IPageInfo> ReadPages() => _pages ?? Array.Empty<IPageInfo>();

    public async Task ClearPartitions(CancellationToken cancellationToken)
    {
        // Sends one clear request per node, grouped without regard to case, and runs them all at
        // once; each request uses the cache id of that node's first page.
        await Task.WhenAll(_pages.GroupBy(p => p.Node, StringComparer.OrdinalIgnoreCase)
            .Select(group => new { Node = group.Key, group.First().QueryCacheId })
            .Select(x => Partition.ClearPartition(x.Node, x.QueryCacheId, cancellationToken)));
    }
}
