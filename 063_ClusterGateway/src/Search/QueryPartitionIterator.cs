/*
 * Walks the cached result pages of one query cache id on one node, fetching more pages, or finer
 * ones, from the partition provider as needed. Two cursors share the page array: CurrentPageIndex
 * advances with MoveNext and ReadingPageIndex with IncrementReading. A read spans from the reading
 * page, or the page before it when there is one, up to the current page. GetNextPage appends pages
 * beyond UpperBound until the count fixed at construction is covered; DrillDown replaces the whole
 * array with smaller pages and restarts both cursors. Records are pulled by offset and count
 * through CollectQueryData and can be tagged with node and partition ids.
 */
using ClusterGateway.Errors;
using ClusterGateway.Extensions;
using ClusterGateway.Format;
using ClusterGateway.Pages;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ClusterGateway.Search;

internal class QueryPartitionIterator<TQuery, TRecord> : IPagable<TRecord>
{
    private readonly IComparer _comparer;
    private readonly IRecordWriter<TRecord> _recordWriter;
    private IPageInfo[] _pages;

    public QueryPartitionIterator(IPartitionQueryProvider<TQuery, TRecord> partitionQueryProvider, string queryCacheId, string nodeId, IComparer comparer, IPageInfo[] pages, IRecordWriter<TRecord> recordWriter)
    {
        QueryCacheId = queryCacheId;
        NodeId = nodeId;
        NodeName = partitionQueryProvider.PartitionName;
        PartitionQueryProvider = partitionQueryProvider;
        _pages = pages;
        // Gives 0 for a non-empty array and -1 for an empty one; at -1, Current and ReadingPage
        // return the empty sentinel.
        CurrentPageIndex = Math.Min(0, pages.Length-1);
        ReadingPageIndex = CurrentPageIndex;
        TotalPagesFetched += pages.Length;
        // The node's count of records, fixed here: a drill-down replaces the pages with a window
        // of them, and pages fetched later extend them up to this count.
        Count = pages.Sum(i => i.Count());
        _comparer = comparer;
        _recordWriter = recordWriter;
    }

    public string NodeName { get; set; }

    /// <summary>
    /// SmallestPageSize times MaxPages (500 with these defaults) sizes each forward fetch and is
    /// the largest drill-down scope accepted without further checks.
    /// </summary>
    public int SmallestPageSize { get; set; } = 10;
    public int MaxPages { get; set; } = 50;
    public bool IncludeNodeId { get; set; }
    public QueryDataEmptyReason EmptyDateReason { get; set; }

    /// <summary>
    /// Gets the query partition provider.
    /// </summary>
    /// <value>
    /// The query partition provider.
    /// </value>
    public IPartitionQueryProvider<TQuery, TRecord> PartitionQueryProvider { get; }

    /// <summary>
    /// Gets the upper bound upto which the current iterator has it's pages covered.
    /// </summary>
    /// <value>
    /// The upper bound.
    /// </value>
    public int UpperBound => LastPage.PageOffset() + LastPage.Count();

    private int ReadingPageIndex { get; set; }

    /// <summary>
    /// Gets the total pages fetched from the cache.
    /// </summary>
    /// <value>
    /// The total pages fetched.
    /// </value>
    public int TotalPagesFetched { get; private set; }

    /// <summary>
    /// Gets the total pages in drill down.
    /// </summary>
    /// <value>
    /// The total pages in drill down.
    /// </value>
    public int TotalPagesInDrillDown { get; private set; }

    /// <summary>
    /// Gets the total records collected.
    /// </summary>
    /// <value>
    /// The total records collected.
    /// </value>
    public int TotalRecordsCollected { get; private set; }

    private int CurrentPageIndex { get; set; }

    public string QueryCacheId { get; }

    public string NodeId { get; }

    public IPageInfo Current => CurrentPageIndex < 0 ? EmptyPageInfo.s_empty : _pages[CurrentPageIndex];

    public IPageInfo ReadingPage => ReadingPageIndex < 0 ? EmptyPageInfo.s_empty : _pages[ReadingPageIndex];

    public IPageInfo LastPage => _pages.Length == 0 ? EmptyPageInfo.s_empty : _pages[_pages.Length - 1];

    public int Count { get; }

    /// <summary>
    /// True once reading has moved past the first page, so reads begin on an earlier page.
    /// </summary>
    public bool IncludedInOffset => ReadingPageIndex > 0;

    public bool MoveNext()
    {
        // Clamped to the last index when it runs past the end; with no pages it stays at -1.
        CurrentPageIndex += 1;
        if (CurrentPageIndex >= _pages.Length)
        {
            CurrentPageIndex = _pages.Length - 1;
            return false;
        }
        return true;
    }

    public bool HasNext()
    {
        bool result = CurrentPageIndex < _pages.Length - 1 && _pages.Length > 0;
        // Even at the last page, more pages exist while the held pages cover fewer records than
        // Count; for example, pages ending at 300 with a Count of 450 still report a next page.
        if (result == false && UpperBound < Count)
            return true;

        return result;
    }

    /// <summary>
    /// Returns the page after the current one without moving the cursor. When no such page is held
    /// but the node has more records, it first fetches up to SmallestPageSize * MaxPages records
    /// starting at UpperBound and appends them.
    /// </summary>
    public async Task<IPageInfo> GetNextPage(CancellationToken cancellationToken)
    {
        bool result = CurrentPageIndex < _pages.Length - 1 && _pages.Length > 0;
        if (result == false && UpperBound < Count)
        {
            var start = UpperBound;
            var pages = await PartitionQueryProvider.GetPages(NodeId, QueryCacheId, start, start + (SmallestPageSize * MaxPages),
                                               SmallestPageSize, MaxPages, cancellationToken);
            var list = new List<IPageInfo>(_pages);
            list.AddRange(pages ?? Array.Empty<IPageInfo>());
            _pages = list.ToArray();
            // If the fetch returns nothing, the array is unchanged and the empty sentinel comes
            // back.
            return CurrentPageIndex >= _pages.Length - 1 ? EmptyPageInfo.s_empty : _pages[CurrentPageIndex + 1];
        }
        return result == false ? EmptyPageInfo.s_empty : _pages[CurrentPageIndex + 1];
    }

    public int IncrementReading()
    {
        // Returns the record count of the page being left; at the last page the index stays put
        // and 0 is returned. A page has to exist at the reading index.
        var pageRecordsCount = _pages[ReadingPageIndex].Count();
        ReadingPageIndex += 1;
        if (ReadingPageIndex >= _pages.Length)
        {
            ReadingPageIndex = _pages.Length - 1;
            pageRecordsCount = 0;
        }

        return pageRecordsCount;
    }

    public bool HasMoreDrillDown()
    {
        // A drill-down applies only when the first page holds more than SmallestPageSize records,
        // so smaller pages are possible, and the scope passes IsDrilldownScopeSmallEnough.
        bool result = _pages.Length > 0 && _pages[0].Count() > SmallestPageSize && IsDrilldownScopeSmallEnough();
        return result;
    }

    public bool IsAtPos0()
    {
        return CurrentPageIndex == 0 && _pages[0].PageOffset() == 0;
    }

    public async Task DrillDown(int backtrack, CancellationToken cancellationToken)
    {
        // Skipped when there are no pages (reading index -1) or when no finer split applies.
        if (ReadingPageIndex >= 0 && HasMoreDrillDown())
        {
            GetDrillDownScope(out var drilldownStart, out var drilldownCount);

            // The end passed is the scope's last record offset, inclusive.
            var pages = await PartitionQueryProvider.GetPages(NodeId, QueryCacheId, drilldownStart,
                                           drilldownStart + drilldownCount - 1, SmallestPageSize, MaxPages, cancellationToken);
            // The new window replaces the old pages, and both cursors restart at its first page.
            _pages = pages?.ToArray() ?? Array.Empty<IPageInfo>();
            CurrentPageIndex = Math.Min(0, _pages.Length - 1);
            ReadingPageIndex = CurrentPageIndex;
            TotalPagesFetched += _pages.Length;
            TotalPagesInDrillDown += _pages.Length;
        }
    }

    public async Task<ReadResult<TRecord>> GoBackAndRead(int backtrack, bool isSubDriver, CancellationToken cancellationToken)
    {
        var result = await ReadFromCurrentPosition(backtrack, cancellationToken);
        if (IncludeNodeId)
        {
            foreach (var record in result.Records)
            {
                InjectDataSourceProperties(record, isSubDriver);
            }
        }
        return result;
    }

    public bool HasMoreData(IComparable maxResult)
    {
        if (CurrentPageIndex >= _pages.Length - 1)
            return false;

        // Using the comparer's order, true only when both the current page's maximum and the next
        // page's minimum sort below maxResult.
        if (_comparer.Compare(Current.MaxValue(), maxResult) < 0 && _comparer.Compare(_pages[CurrentPageIndex + 1].MinValue(), maxResult) < 0)
            return true;

        return false;
    }

    public async Task<IReadOnlyCollection<TRecord>> ReadPages(List<IPageInfo> list, bool isSubDriver, CancellationToken cancellationToken)
    {
        if (list.Count == 0)
            return Array.Empty<TRecord>();

        // Sorted so the read starts at the lowest offset. One contiguous run of sum records is
        // fetched from there, so any gap between the given pages shifts which records come back.
        var pages = list.OrderBy(i => i.PageOffset()).ToArray();
        var sum = pages.Sum(i => i.Count());
        TotalRecordsCollected += sum;
        var records = new List<TRecord>(await PartitionQueryProvider.CollectQueryData(NodeId, QueryCacheId, pages[0].PageOffset(), sum, cancellationToken) ?? Array.Empty<TRecord>());
        if (IncludeNodeId)
        {
            records.ForEach(r => InjectDataSourceProperties(r, isSubDriver));
        }
        return records;
    }

    private void InjectDataSourceProperties(TRecord record, bool isSubDriver)
    {
        // The node id is always written; the partition id is added only when not running as a
        // sub-driver.
        _recordWriter.InjectDataSourceProperty(record, Constants.NodeIdPropertyName, NodeId);
        if (!isSubDriver)
        {
            _recordWriter.InjectDataSourceProperty(record, Constants.PartitionIdPropertyName, PartitionQueryProvider.PartitionId);
        }
    }

    private bool IsDrilldownScopeSmallEnough()
    {
        GetDrillDownScope(out _, out var drilldownCount);
        // Scopes of up to MaxPages * SmallestPageSize records always qualify. Larger ones qualify
        // only when splitting them into MaxPages pages gives pages smaller than the reading page;
        // for example, 1000 / 50 = 20, which is below a 40-record reading page.
        if (drilldownCount <= MaxPages * SmallestPageSize)
        {
            return true;
        }
        return drilldownCount / MaxPages < ReadingPage.Count();
    }

    private void GetDrillDownScope(out int start, out int count)
    {
        // The scope starts one page before the reading cursor when there is one and runs through
        // the current cursor's page.
        int pageIndex = ReadingPageIndex;
        if (ReadingPageIndex > 0)
        {
            pageIndex -= 1;
        }
        start = _pages[pageIndex].PageOffset();
        count = _pages[pageIndex].Count();
        for (int i = pageIndex; i <= CurrentPageIndex; i += 1)
        {
            count += _pages[i].Count();
        }
    }

    private async Task<ReadResult<TRecord>> ReadFromCurrentPosition(int backtrack, CancellationToken cancellationToken)
    {
        // With no pages there is nothing to read: the result is empty with a zero backtrack.
        if (ReadingPageIndex < 0)
        {
            return new ReadResult<TRecord>(Array.Empty<TRecord>(), 0);
        }
        int actualBacktrack = backtrack;
        int readStartPageIndex = ReadingPageIndex;
        // Reading starts one page early so the caller also gets the preceding page, and that
        // page's records count toward the backtrack.
        if (ReadingPageIndex > 0)
        {
            readStartPageIndex = ReadingPageIndex - 1;
            actualBacktrack += _pages[readStartPageIndex].Count();
        }
        int position = _pages[readStartPageIndex].PageOffset() - backtrack;
        int backtrackRecords = backtrack;
        // can happen when backtracking before the query cache batch start
        if (position < 0)
        {
            // Example: three pages of 10 records at offsets 0, 10 and 20, reading index 1, current
            // index 2, backtrack 5. The start page is 0, actualBacktrack becomes 15 and position
            // -5, which clamps to actualBacktrack 10, backtrackRecords 0 and position 0, so 30
            // records are read.
            actualBacktrack += position;
            backtrackRecords += position;
            position = 0;
        }
        int count = backtrackRecords;
        for (int i = readStartPageIndex; i <= CurrentPageIndex; i += 1)
        {
            count += _pages[i].Count();
        }

        // Counts every record requested, including the backtrack, not the number the provider
        // returns.
        TotalRecordsCollected += count;
        // The result's Backtrack is the number of leading records that come before the reading
        // page.
        return new ReadResult<TRecord>(await PartitionQueryProvider.CollectQueryData(NodeId, QueryCacheId, position, count, cancellationToken) ?? Array.Empty<TRecord>(), actualBacktrack);
    }

    /// <summary>
    /// Equality is by reference, so two iterators over the same pages are never equal.
    /// </summary>
    public bool Equals(IPartitionSearcher<TRecord> other)
    {
        return ReferenceEquals(this, other);
    }

    /// <summary>
    /// Sentinel page with zero count and offset and null bounds, returned wherever no real page
    /// exists.
    /// </summary>
    private class EmptyPageInfo : IPageInfo
    {
        public static readonly EmptyPageInfo s_empty = new();

        public string Node => string.Empty;

        public string QueryCacheId { get; set; } = string.Empty;

        public int Count() => 0;

        public IComparable MaxValue() => null;

        public IComparable MinValue() => null;

        public int PageOffset() => 0;
    }
}

/// <summary>
/// Pairs the records read with the number of leading records that come before the reading page.
/// </summary>
internal class ReadResult<TRecord>
{
    public ReadResult(IReadOnlyCollection<TRecord> records, int backtrack)
    {
        Records = records;
        Backtrack = backtrack;
    }

    public IReadOnlyCollection<TRecord> Records { get; }
    public int Backtrack { get; }
}
