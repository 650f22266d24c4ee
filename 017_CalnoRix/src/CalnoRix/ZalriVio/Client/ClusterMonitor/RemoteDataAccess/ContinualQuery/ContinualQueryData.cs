/*
 * Keeps the state of one continual query across the cluster: a fixed identity taken from the query
 * object, ids that can change, node sets, and a cache that gathers partition results. The full
 * constructor reads size, sort policy, data-loss options, request id, partition id and sub-driver
 * mode through the format reader. UpdateResult marks the reporting node in the node sets and
 * appends its partition result to the cache. RemoveNodes takes nodes out of both sets and removes
 * their results from the cache. The node sets are concurrent dictionaries used as sets, with a
 * placeholder byte value of 0.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ClusterGatewayImplementation;
using ClusterGateway.Format;
using ClusterGateway.Model;
using ClusterGateway.ResultCache;
using ClusterGateway.Search;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    using ExecutionStats = ClusterGateway.Model.ExecutionStats;
    using DataLossOptions = ClusterGateway.Format.DataLossOptions;

    #region ContinualQuriesStuff

    public class ContinualQueryData<TQuery, TRecord>
    {
        private readonly ILogger _logger;

        /// <summary>
        /// Set only in the full constructor and passed to the cache on every AppendResult call; the
        /// parameterless constructor leaves it false.
        /// </summary>
        readonly bool _expicitSingleDriver;
        #region private fields

        // Fixed Part
        private readonly string _logicalQueryId;
        private string _driverId;
        private readonly TQuery _qparams;

        //Changeable Part
        private string _queryId;
        private DateTime? _startTime;

        // Set of ChangeableParts over Time
        private readonly IDistributedPageResultCache<IPartitionResult<TRecord>, TRecord> _cache;

        // Results
        private int _querySize;
        private SortBy _sortParams;
        private DataLossOptions _dataLoss;

        private ExecutionStats _stats;

        private readonly string _partitionID;
        // Nodes IDs: total, running (running|running with errors), and failed (failed)
        private readonly ConcurrentDictionary<string, byte> _initNodesIDs = new ConcurrentDictionary<string, byte>();
        private readonly ConcurrentDictionary<string, byte> _totalNodesIDs = new ConcurrentDictionary<string, byte>();
        /// <summary>
        /// No method in this class writes to this set; it is only exposed through FailedNodesIDs.
        /// </summary>
        private readonly ConcurrentDictionary<string, byte> _failedNodesIDs = new ConcurrentDictionary<string, byte>();

        #endregion

        #region c'tor
        /// <summary>
        /// Leaves every field at its default, including _logger and _cache, which the helper
        /// methods use; only the other constructor sets them.
        /// </summary>
        public ContinualQueryData()
        {
        }

        public ContinualQueryData(string logicalQueryId, string driverID, TQuery q, IDistributedPageResultCache<IPartitionResult<TRecord>, TRecord> cache, IContinualQueryFormatReader<TQuery> queryFormatReader,ILogger queryLogger = null)
        {
            // When no logger is passed, a QueryLogger is built over a log4net logger named after
            // this class.
            _logger = queryLogger??new QueryLogger(log4net.LogManager.GetLogger(nameof(ContinualQueryData<TQuery, TRecord>)), false);
            _logicalQueryId = logicalQueryId;
            DriverID = driverID;
            _qparams = q;
            _cache = cache;
            // The format reader is used only here to parse q and is not kept, so later changes to
            // q are not read again.
            QuerySize = queryFormatReader.GetQuerySize(q);
            SortParams = queryFormatReader.GetSortByPolicy(q);
            DataLoss = queryFormatReader.ReadDataLossOptions(q);
            QueryID = queryFormatReader.GetRequestId(q);        
            _partitionID = queryFormatReader.GetPartitionId(q); 

            ClusterGateway.Format.SubDriverMode sdMode = queryFormatReader.GetSubDriverMode(q);
            if (sdMode == SubDriverMode.RegularServiceSubDriver || sdMode == SubDriverMode.RegularCustomerSubDriver)
            {
                _expicitSingleDriver = true; // Regualr Sub Driver, single, results should be read directly and not be built incriementaly over the different responses
            }
        }
        #endregion

        #region Fixed getters
        public string LogicalQueryID
        {
            get { return _logicalQueryId; }
        }

        public string DriverID { get => _driverId; set => _driverId = value; }

        public TQuery QParams
        {
            get { return _qparams; }
        }
        #endregion

        #region Changeable Getters/Setters
        public string QueryID { get => _queryId; set => _queryId = value; }

        public DateTime? StartTime { get => _startTime; set => _startTime = value; }

        #endregion

        /// <summary>
        /// Counts entries in the cache, not the node sets, so it can differ from
        /// TotalNodesIDs.Count.
        /// </summary>
        public int NodesCount => QueryCache.Count;

        public ConcurrentDictionary<string, byte> RunningNodesIDs => _initNodesIDs;

        public IDistributedPageResultCache<IPartitionResult<TRecord>, TRecord> QueryCache => _cache;

        public int QuerySize { get => _querySize; set => _querySize = value; }
        public SortBy SortParams { get => _sortParams; set => _sortParams = value; }
        public DataLossOptions DataLoss { get => _dataLoss; set => _dataLoss = value; }
        public ExecutionStats Stats { get => _stats; set => _stats = value; }


        public ConcurrentDictionary<string, byte> TotalNodesIDs => _totalNodesIDs;

        public ConcurrentDictionary<string, byte> FailedNodesIDs => _failedNodesIDs;

        public string PartitionID => _partitionID;

        #region helper functions
        public void UpdateResult(string nodeId, IPartitionResult<TRecord> queryResult)
        {
            _logger.Debug($"function=UpdateResult logical_query_id={LogicalQueryID} nodeId={nodeId} status=started");
            // The node goes into both node sets before its result reaches the cache.
            UnionRunningQueryNodes(nodeId);
            QueryCache.AppendResult(queryResult, _expicitSingleDriver);
            _logger.Debug($"function=UpdateResult logical_query_id={LogicalQueryID} nodeId={nodeId} status=finished");
        }

        public virtual void UnionRunningQueryNodes(params string[] initializedNodes)
        {
            _logger.Debug($"function=UnionRunningQueryNodes logical_query_id={LogicalQueryID} initializedNodes={string.Join(", ", initializedNodes)} status=started");
            // TryAdd returns false for an id already present, so passing a known node again
            // changes nothing; the results a and b are not used.
            initializedNodes.ForEach(it =>
            {
                var a = TotalNodesIDs.TryAdd(it, 0);
                var b = _initNodesIDs.TryAdd(it, 0);
            });
            _logger.Debug($"function=UnionRunningQueryNodes logical_query_id={LogicalQueryID} _initNodesIDs.Count={_initNodesIDs.Count} status=finished");
        }

        public void RemoveNodes(params string[] initializedNodes)
        {
            _logger.Debug($"function=RemoveNodes logical_query_id={LogicalQueryID} initializedNodes.Length={initializedNodes.Length} status=started");
            initializedNodes.ForEach(it =>
            {
                byte tmp;
                // TryRemove on an absent id returns false and leaves the set as it is, but
                // RemoveResult is still called for every id given.
                var a = TotalNodesIDs.TryRemove(it, out tmp);
                var b = _initNodesIDs.TryRemove(it, out tmp);
                QueryCache.RemoveResult(it);
            });
            _logger.Debug($"function=RemoveNodes logical_query_id={LogicalQueryID} _initNodesIDs.Count={_initNodesIDs.Count} status=finished");
        }
        #endregion
    }
    #endregion
}
