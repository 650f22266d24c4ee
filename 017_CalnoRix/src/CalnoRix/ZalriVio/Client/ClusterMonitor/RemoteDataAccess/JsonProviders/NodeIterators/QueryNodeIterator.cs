/*
 * Runs a paged query against one partition on one node and walks the result as an array of page
 * descriptors, each holding an offset, a record count and a min/max sort value. InitializeSearch
 * must run first: it sends the query, records timing and profiling figures, and loads the first
 * batch of pages. MoveNext and GetNextPage move a selected-page cursor forward, and fetch more
 * descriptors from the server while the cached pages end before the total match count. A separate
 * reading-page cursor marks the window for DrillDown, which asks the server to re-split that
 * window into finer pages. FetchDrillDownData, ReadData and ReadPages fetch the records for an
 * offset and count range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClusterGateway.Extensions;
using FolderTreeSync;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.Pipelines;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators
{
    /// <summary>
    /// Can Iterate over the dataset supporting paging, during the object lifetime it can retrieve
    /// url for serialized data nodes.
    /// </summary>
    public partial class QueryNodeIterator : INodeIterator, IEquatable<QueryNodeIterator>
    {
        #region Private fields

        /// <summary>
        /// Stands in for a page when a cursor is at -1 or there are no pages: zero count, zero
        /// offset and null min and max values.
        /// </summary>
        private class EmptyPageInfo : IPageInfo
        {
            public static readonly EmptyPageInfo Instance = new EmptyPageInfo();

            public int Count() => 0;

            public IComparable MaxValue() => null;

            public IComparable MinValue() => null;

            public int PageOffset() => 0;
        }

        /// <summary>
        /// Index of the page the iterator is positioned on; -1 means no page has been selected yet.
        /// </summary>
        private int _selectedPage = -1;
        /// <summary>
        /// Index of the page being read, moved by IncrementReading apart from the selected cursor;
        /// -1 means none.
        /// </summary>
        private int _readingPage = -1;
        /// <summary>
        /// Total number of matches reported by the server, so it can be larger than the records
        /// covered by the cached pages.
        /// </summary>
        private int _count;
        /// <summary>
        /// Page descriptors ordered by offset; InitializeSearch assigns this array and the paging
        /// members index into it.
        /// </summary>
        private IPageInfo[] _pages;
        private IComparer _comparer;
        private QueryParams _query;
        private string _partitionId;
        private string _nodeId;
        private string _nodeName;
        private double _initializationDuration;
        private IEnumerable<ZalriVioRecordData> _data;
        private string _dataFilePath;
        private bool _includeNodeId;
        private readonly INodeQueryProvider _partition;
        /// <summary>
        /// Default page size sent to the server as the smallest page size.
        /// </summary>
        private int _serverBufferSize = 10;
        /// <summary>
        /// Default page limit per request; 10 times 50 lets one request cover up to 500 records.
        /// </summary>
        private int _maxPagesRead = 50;
        private int _totalPagesFetched;
        private int _totalPagesInDrillDown;
        private int _totalRecordsCollected;
        private ILog _qLog = log4net.LogManager.GetLogger("QueryTimingLog");
        private Stopwatch _timeOffset;
        private ProfilingInfo _profilingInfo;
        private string _ownerDriverID;

        #endregion

        #region Constructors

        /// <summary>
        /// Only stores its arguments and resets both cursors; no server call is made until
        /// InitializeSearch.
        /// </summary>
        public QueryNodeIterator(string nodeId, string nodeName, INodeQueryProvider partition, QueryParams query, IComparer comparer)
        {
            NodeId = nodeId;
            NodeName = nodeName;
            _partition = partition;
            _selectedPage = _readingPage = -1;
            _comparer = comparer;
            _query = query;
            ProfilingInfo = new ProfilingInfo();
            ProfilingInfo.NodeId = nodeId;
        }
        #endregion

        #region Public properties

        public string PartitionId
        {
            get => _partitionId;
            private set => _partitionId = value;
        }

        public string NodeId
        {
            get => _nodeId;
            set => _nodeId = value;
        }

        public string NodeName
        {
            get => _nodeName;
            set => _nodeName = value;
        }

        public double InitializationDuration
        {
            get => _initializationDuration;
            set => _initializationDuration = value;
        }

        public IEnumerable<ZalriVioRecordData> Data
        {
            get => _data;
            private set => _data = value;
        }

        public string DataFilePath
        {
            get => _dataFilePath;
            private set => _dataFilePath = value;
        }

        public bool IncludeNodeId
        {
            get => _includeNodeId;
            set => _includeNodeId = value;
        }

        public QueryDataEmptyReason EmptyDateReason { get; set; }

        public IPageInfo Current => (_selectedPage >= 0) ? _pages[_selectedPage] : EmptyPageInfo.Instance;

        public IPageInfo ReadingPage => (_readingPage >= 0) ? _pages[_readingPage] : EmptyPageInfo.Instance;

        /// <summary>
        /// Throws if called before InitializeSearch has assigned the page array.
        /// </summary>
        public IPageInfo LastPage => (_pages.Length > 0) ? _pages[_pages.Length - 1] : EmptyPageInfo.Instance;

        public INodeQueryProvider Partition => _partition;

        public int Count => _count;

        /// <summary>
        /// One past the last record index covered by cached pages; a last page at offset 90 with 10
        /// records gives 100.
        /// </summary>
        public int UpperBound => LastPage.PageOffset() + LastPage.Count();

        /// <summary>
        /// True once reading has moved past the first page, so a page before the reading page
        /// exists for backtracking.
        /// </summary>
        public bool IncludedInOffset => _readingPage > 0;

        /// <summary>
        /// This value is critical for paging, the size of a normal page, see also MaxPages 
        /// </summary>
        public int SmallestPageSize
        {
            get => _serverBufferSize;
            set => _serverBufferSize = value;
        }

        /// <summary>
        /// When doing drilldowns this value determines how many pages we will re-scan
        /// </summary>
        public int MaxPages
        {
            get => _maxPagesRead;
            set => _maxPagesRead = value;
        }

        /// <summary>
        /// The total pages fetched from the server (useful for diagnostics).
        /// </summary>
        public int TotalPagesFetched
        {
            get => _totalPagesFetched;
            private set => _totalPagesFetched = value;
        }

        /// <summary>
        /// The total pages fetched from the server during drilldowns (useful for diagnostics).
        /// </summary>
        public int TotalPagesInDrillDown
        {
            get => _totalPagesInDrillDown;
            private set => _totalPagesInDrillDown = value;
        }

        /// <summary>
        /// The total number of records fetched from the server.
        /// </summary>
        public int TotalRecordsCollected
        {
            get => _totalRecordsCollected;
            private set => _totalRecordsCollected = value;
        }

        /// <summary>
        /// Used for performance reporting
        /// </summary>
        public string RequestId => _query?.requestId;

        public Stopwatch TimeOffset { get => _timeOffset; internal set => _timeOffset = value; }

        public ProfilingInfo ProfilingInfo { get => _profilingInfo; set => _profilingInfo = value; }

        public string OwnerDriverID { get => _ownerDriverID; set => _ownerDriverID = value; }
        #endregion

        #region Public methods

        /// <summary>
        /// Retrn whether there is any data in the query result.
        /// </summary>
        public bool DataIsNonEmpty()
        {
            // A single-node query can return its result either as buffered records or as a file
            // path; either counts as data.
            return Data?.Any() == true || (DataFilePath != null);
        }

        public async Task InitializeSearch(CancellationToken cancellationToken)
        {
            // Records when this node's search started relative to a stopwatch shared by the
            // caller.
            if (_timeOffset != null)
            {
                ProfilingInfo.RelativeStartAt = _timeOffset.ElapsedMilliseconds;
            }

            var sw = Stopwatch.StartNew();
            try
            {
                if (_query != null)
                {
                    // The cancellation token only limits the wait here and is not passed to the
                    // provider.
                    var result = await Partition.Query(_query).WithCancellation(cancellationToken);

                    sw.Stop();
                    _qLog.Info(
                        $"ClusterQueryProvider InitializeSearch on specifc partition ({sw.ElapsedMilliseconds})");


                    QueryAPIPerformanceLogger.ReportEvent("SearchOnNode", null, null, new Tuple<string, object>("requestId", _query.requestId),
                        new Tuple<string, object>("nodeId", NodeId),
                        new Tuple<string, object>("nodeName", NodeName),
                        new Tuple<string, object>("sortTime", result.SortTime.ToString()),
                        new Tuple<string, object>("totalItems", result.ScannedItems.ToString()),
                        new Tuple<string, object>("filteredItems", result.TotalItems.ToString()),
                        new Tuple<string, object>("nodeTimeElapsed", sw.ElapsedMilliseconds.ToString()));

                    ProfilingInfo.ScannedItems = result.ScannedItems;
                    ProfilingInfo.TotalMatches = result.TotalItems;
                    ProfilingInfo.ServerProcessing = result.elapsed;
                    ProfilingInfo.GetPermissionsTime = result.GetPermissionsTime;
                    ProfilingInfo.FilterPermissionsTime = result.FilterPermissionsTime;
                    ProfilingInfo.ScannDBTime = result.ScannDBTime;
                    ProfilingInfo.SortAndFilterTime = result.SortTime;
                    ProfilingInfo.PagingTime = result.PagingTime;

                    InitializationDuration = result.elapsed;
                    PartitionId = result.PartitionId;
                    _count = result.TotalItems;
                    OwnerDriverID = result.OwnerDriverID;


                    _pages = result.Pages ?? new DatasetPageInfo[0];

                    // Special query support
                    // Setting the cpoint to the first configured page is a bit misleading,
                    // because it really should be -1
                    _selectedPage = Math.Min(0, _pages.Length - 1);


                    // The selected cursor becomes 0 when pages came back and -1 when the array is
                    // empty, and the reading cursor starts at the same place.
                    _readingPage = _selectedPage;

                    // Accumulates, so GetNextPage and DrillDown add to the same total.
                    TotalPagesFetched += _pages.Length;

                    // Records come back with the query only in single-node mode; otherwise Data
                    // stays null and the empty reason is recorded below.
                    if (_query.Options?.SingleNodeQuery == true)
                    {
                        Data = result.Data;
                        DataFilePath = result.DataFilePath;
                    }

                    if (!DataIsNonEmpty())
                    {
                        EmptyDateReason = result.DataEmptyReason;
                    }
                }
            }
            catch (Exception e)
            {

                // Keeps the failure message in the profiling data and rethrows the original
                // exception.
                ProfilingInfo.Error = e.Message;
                throw;
            }
            finally
            {
                // Runs on success and failure, so the round trip is recorded even when the query
                // throws.
                if (_query != null)
                    ProfilingInfo.RoundTrip = sw.ElapsedMilliseconds;
            }
        }

        public bool MoveNext()
        {
            // On overrun the cursor is clamped to the last page, or to -1 when there are none, so
            // Current stays a valid index.
            _selectedPage++;
            if (_selectedPage >= _pages.Length)
            {
                _selectedPage = _pages.Length - 1;
                return false;
            }
            return true;
        }

        public bool HasNext()
        {
            // Pages still cached after the selected one are checked first; past them, more exist
            // only if the server has matches beyond UpperBound.
            var currentHasNext = _selectedPage < _pages.Length - 1 && _pages.Length > 0;
            if (currentHasNext)
                return true;

            if (UpperBound < _count)
                return true;

            return currentHasNext;
        }

        public async Task<IPageInfo> GetNextPage(CancellationToken cancellationToken)
        {
            // Returns the page after the selected one without moving the cursor; the server is
            // asked only when the cache is used up.
            if (_selectedPage >= _pages.Length - 1 || _pages.Length == 0)
            {
                if (UpperBound < _count)
                {
                    // With UpperBound 100, page size 10 and 50 pages, this asks for records from
                    // 100 up to 600 split into at most 50 pages.
                    int upperBound = UpperBound;
                    GetPagesRequest pages = new GetPagesRequest
                    {
                        PartitionId = PartitionId,
                        Offset = upperBound,
                        Uppebound = upperBound + _serverBufferSize * _maxPagesRead,
                        MaxPages = _maxPagesRead,
                        SmallestPageSize = _serverBufferSize,
                    };


                    var result = await Partition.GetPages(pages);

                    // New descriptors are appended, keeping existing indexes and both cursors
                    // valid.
                    var allpages = new List<IPageInfo>(_pages);
                    allpages.AddRange(result.Pages ?? new DatasetPageInfo[0]);

                    _pages = allpages.ToArray();

                    // If the server returned no further pages the result is still the empty page.
                    return (_selectedPage >= _pages.Length - 1)
                            ? EmptyPageInfo.Instance
                            : _pages[_selectedPage + 1];
                }
                else
                {
                    return EmptyPageInfo.Instance;
                }
            }
            else
                return _pages[_selectedPage + 1];
        }

        public int IncrementReading()
        {
            // Returns the record count of the page just left, which callers can add up as a
            // running offset.
            var acc = _pages[_readingPage].Count();
            _readingPage++;
            // At the last page the cursor stays put and 0 is returned, so the sum stops growing.
            if (_readingPage >= _pages.Length)
            {
                _readingPage = _pages.Length - 1;
                acc = 0;
            }

            return acc;
        }

        public bool HasMoreDrillDown()
        {
            if (_pages.Length > 0)
            {
                // Drilling down is only worth it when the pages are larger than the smallest page
                // size the server can produce.
                if (_pages[0].Count() > SmallestPageSize)
                {
                    ComputeReadingPagesSizeAndOffset(out int _, out int acc);


                    // A window of at most 500 records with the defaults can always be covered by
                    // 50 pages of the minimum size.
                    if (acc <= MaxPages * SmallestPageSize)
                    {
                        return true;
                    }
                    else
                    {
                        // Otherwise it is worth it only if splitting the window into MaxPages
                        // parts gives pages smaller than the current reading page; a 1000-record
                        // window and 50 pages gives 20, which beats a 40-record page.
                        return (acc / MaxPages) < ReadingPage.Count();
                    }
                }
                return false;
            }
            return false;
        }

        public bool IsAtPos0()
        {
            return _selectedPage == 0 && _pages[0].PageOffset() == 0;
        }

        public async Task DrillDown(int backtrack, CancellationToken cancellationToken)
        {
            // The backtrack argument does not affect the request; the window comes from the
            // cursors.
            if (_readingPage >= 0 && HasMoreDrillDown())
            {
                ComputeReadingPagesSizeAndOffset(out int offset, out int count);

                // The window runs from the page before the reading page, and the upper bound is
                // its last index, one less than offset plus count.
                GetPagesRequest pages = new GetPagesRequest
                {
                    PartitionId = PartitionId,
                    Offset = offset,
                    Uppebound = offset+count-1,
                    MaxPages = _maxPagesRead,
                    SmallestPageSize = _serverBufferSize,
                };

                var result = await Partition.GetPages(pages);

                // The page array is replaced, not extended, and both cursors reset to its start.
                _pages = result.Pages ?? new DatasetPageInfo[0];

                // Special query support
                // Setting the cpoint to the first configured page is a bit misleading,
                // because it really should be -1
                _selectedPage = Math.Min(0, _pages.Length - 1);
                _readingPage = _selectedPage;

                TotalPagesFetched += _pages.Length;
                TotalPagesInDrillDown += _pages.Length;
            }
        }

        private void ComputeReadingPagesSizeAndOffset(out int offset, out int count)
        {
            //Run the simple paging on the first page if needed
            // Really only the pages already visited needs to be evaluated.
            int backTrack = _readingPage;
            // Steps back one page when reading has moved past the first, so the page already shown
            // is re-read as context.
            if (_readingPage > 0)
                backTrack--;

            // The count starts with this page's size, and the loop then adds every page from this
            // one to the selected page; with reading page 2, selected page 3 and 100-record pages
            // that gives 400.
            offset = _pages[backTrack].PageOffset();
            count = _pages[backTrack].Count();

            //Use all visited pages as reading ones.
            for (int i = backTrack; i <= _selectedPage; i++)
            {
                count += _pages[i].Count();
            }
        }

        /// <summary>
        /// During drilldown this method is used to drill down in the list
        /// of pages, refetch and accumulating the results in a bufferview
        /// Backtrack is number of pages to backtrack (these are assumed to
        /// have been displayed to the user, thus doing a backtrack of +1 will
        /// pick the next view which is not yet known by the user.
        /// </summary>
        public async Task<QueryReadResult> GoBackAndRead(int backtrack, CancellationToken cancellationToken)
        {
            // Drill-down records are tagged with this node's id only when IncludeNodeId is set.
            var result = await FetchDrillDownData(backtrack, cancellationToken);
            if (IncludeNodeId)
                result.Records.AddNonSerializableNodeIdProperty(this.NodeId);
            return result;
        }

        public bool HasMoreData(IComparable maxResult)
        {
            // The last page has no successor to compare against, so there is nothing more to
            // merge.
            if (_selectedPage >= _pages.Length - /*Special case here*/ 1)
                return false;

            // More data is relevant only when this page ends below maxResult and the next page
            // starts below it by the same comparer.
            if (_comparer.Compare(Current.MaxValue(), maxResult) < 0)
            {
                if (_comparer.Compare(_pages[_selectedPage + 1].MinValue(), maxResult) < 0)
                {
                    return true;
                }
            }
            return false;
        }

        async Task<QueryReadResult> FetchDrillDownData(int backtrack, CancellationToken cancellationToken)
        {
            // With no reading page nothing is requested and an empty result with offset 0 is
            // returned.
            if (_readingPage < 0)
                return new QueryReadResult(Array.Empty<ZalriVioRecordData>(), 0);

            // acc becomes the number of records in the returned block that come before the reading
            // page: backtrack plus the size of the previous page.
            var acc = backtrack;

            var startPage = _readingPage;
            if (_readingPage > 0)
            {
                startPage = _readingPage - 1;
                acc += _pages[startPage].Count();
            }

            // Starts backtrack records before the first page in the window.
            var offset = _pages[startPage].PageOffset() - backtrack;
            var count = backtrack;
            // If that goes below zero the shortfall is cut from both acc and count; offset 5 with
            // backtrack 10 gives offset 0, count 5 and acc reduced by 5.
            if (offset < 0)
            {
                acc += offset;
                count += offset;
                offset = 0;
            }

            //Use all visited pages as reading ones.
            //in this case all visited pages are 'Visited'
            for (int i = startPage; i <= _selectedPage; i++)
            {
                // Adds every page from the start page through the selected page to the range.
                count += _pages[i].Count();
            }

            // Counts the records requested, not the number the server returns.
            TotalRecordsCollected += count;

            var readData = await ReadData(offset, count, cancellationToken);

            // A null result from ReadData becomes an empty array, and acc is returned with it.
            return new QueryReadResult(readData ?? Array.Empty<ZalriVioRecordData>(), acc);

        }

        public IEnumerable<ZalriVioRecordData> ReadBufferedData()
        {
            // Only the buffered records from a single-node query are returned; a result given as a
            // file path is not read here.
            if (this.IncludeNodeId)
                this.Data?.AddNonSerializableNodeIdProperty(this.NodeId);
            return this.Data;
        }

        public async Task<IReadOnlyCollection<ZalriVioRecordData>> ReadData(int offset, int count, CancellationToken cancellationToken)
        {
            // Unlike ReadPages, this does not tag node ids or update TotalRecordsCollected.
            CollectQueryDataRequest request = new CollectQueryDataRequest
            {
                PartitionId = PartitionId,
                Offset = offset,
                Count = count,
            };

            var result = await Partition.CollectQueryData(request);
            return result.Data ?? Array.Empty<ZalriVioRecordData>();
        }

        public async Task<IReadOnlyCollection<ZalriVioRecordData>> ReadPages(List<IPageInfo> list, CancellationToken cancellationToken)
        {
            // An empty list returns at once without a server call.
            if (list.Count == 0)
                return Array.Empty<ZalriVioRecordData>();

            // One request covers the summed counts starting at the lowest offset, so it matches
            // the listed pages only when they are adjacent.
            var pages = list.OrderBy(p => p.PageOffset()).ToArray();
            var totalCount = pages.Sum(p => p.Count());
            TotalRecordsCollected += totalCount;

            CollectQueryDataRequest request = new CollectQueryDataRequest
            {
                PartitionId = PartitionId,
                Offset = pages[0].PageOffset(),
                Count = totalCount,
            };

            var result = await Partition.CollectQueryData(request);
            var ret = result.Data ?? Array.Empty<ZalriVioRecordData>();

            if (IncludeNodeId)
                ret.AddNonSerializableNodeIdProperty(this.NodeId);

            return ret;
        }

        public async Task ClearPartition(CancellationToken cancellationToken)
        {
            // Does nothing until a search has returned a partition id.
            if (!String.IsNullOrEmpty(PartitionId))
                await Partition.ClearPartition(PartitionId);
        }
        #endregion
        #region IEquatable<QueryNodeIterator>

        public bool Equals(QueryNodeIterator other)
        {
            // Two iterators are equal only when they are the same instance.
            return ReferenceEquals(this, other);
        }
        #endregion
    }
}
