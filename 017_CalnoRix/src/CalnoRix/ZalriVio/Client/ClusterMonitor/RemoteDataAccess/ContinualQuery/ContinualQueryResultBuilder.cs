/*
 * Assembles the response for one round of a continual query from the per-node pages in the query's
 * cache. BuildResult pulls the cached pages for the requested nodes and computes a completion
 * percentage and a query token. It then flattens the page data into one array, and sorts and
 * truncates it when sort parameters are given. When fewer pages than nodes are cached and the
 * query has outlived the data-loss timeout, it attaches a partial-data warning. Statistics are
 * copied in, and the result is marked successful whenever no exception escapes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ClusterGateway.Format;
using ClusterGateway.ResultCache;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.Contracts;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.ResultCache;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery.TokenGenerator;
using CalnoRix;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    using DataLossOptions = ClusterGateway.Format.DataLossOptions;

    public class ContinualQueryResultBuilder<TRecord> : IResultBuilder<TRecord>
    {
        private static readonly ILog _log = LogManager.GetLogger("ContinualQueryResultBuilder");
        /// <summary>
        /// Used only by sorting, to pull the sort field's value out of a record.
        /// </summary>
        private readonly IRecordWriter<TRecord> _recordWriter;
        /// <summary>
        /// Produces the query token that the client receives in the continual-query info.
        /// </summary>
        private readonly IQueryTokenGenerator _queryTokenGenerator;

        public ContinualQueryResultBuilder(IRecordWriter<TRecord> recordWriter, IQueryTokenGenerator queryTokenGenerator)
        {
            _recordWriter = recordWriter;
            _queryTokenGenerator = queryTokenGenerator;
        }

        public SerializableQueryResult<TRecord> BuildResult<TQuery>(ContinualQueryData<TQuery, TRecord> data, 
            ICollection<string> totalNodesIDs, 
            ICollection<string> failedNodesIDs)
        {
            _log.Debug("function=BuildResult totalNodesIDs=" + string.Join(",", totalNodesIDs ?? Array.Empty<string>()) +
                " failedNodesIDs=" + string.Join(",", failedNodesIDs ?? Array.Empty<string>()));

            var stopwatch = Stopwatch.StartNew();

            var queryResult = new SerializableQueryResult<TRecord>();
            queryResult.QueryID = data.QueryID;

            // Materialised once because the page list is counted, summed, flattened and compared
            // against the node count below.
            var cachedPages = data.QueryCache.FromCache(totalNodesIDs).ToList();
            // This call throws on a null totalNodesIDs, so a null node list makes BuildResult fail
            // no later than here.
            var continualQueryResult = GetContinualQueryInfo(data.LogicalQueryID, data.DriverID, data.PartitionID, totalNodesIDs, cachedPages);
            queryResult.ContinualQueryResult = continualQueryResult;

            var unsortedData = FromCachedPagesToArray(cachedPages, totalNodesIDs, queryResult);

            // With no sort parameters every record is returned; otherwise at most QuerySize
            // records survive.
            queryResult.Data = SortAndReduceData(unsortedData, data.SortParams, data.QuerySize);
            // Total sums each page's Count rather than the returned array length, so it can exceed
            // Returned after truncation.
            queryResult.Total = cachedPages.Sum(p => p.Count);

            _log.Debug("function=BuildResult logical_query_id=" + data.LogicalQueryID + " driverId=" + 
                data.DriverID + " " + $"cachedPages={cachedPages.Count} totalNodesIDs={totalNodesIDs?.Count} failedNodesIDs={failedNodesIDs?.Count} " + 
                $"unsortedData.Length={unsortedData?.Length} sortedData.Length={queryResult.Data?.Length}");

            // The warning is considered only when a page is missing for some node. For example, 4
            // nodes with 3 cached pages takes this branch.
            if (totalNodesIDs?.Count != cachedPages.Count)
            {
                PartialDataWarning partialDataWarning;
                GetPartialDataInfo(totalNodesIDs, data.DataLoss, cachedPages, data.StartTime, out partialDataWarning);
                queryResult.PartialDataWarning = partialDataWarning;
            }
            // Set after sorting so it reflects the truncated array, not the cached total.
            queryResult.Returned = queryResult.Data?.Length ?? 0;

            // Current time as whole Unix seconds, cast to int.
            queryResult.CurrentTime = (int)Microsoft.IdentityModel.Tokens.EpochTime.GetIntDate(DateTime.UtcNow);
            queryResult.Stats = new ExecutionStats()
            {
                collect = stopwatch.ElapsedMilliseconds,
                nodes = data.NodesCount,
                driverTime = data.Stats?.DriverTime ?? 0d,
                channels = data.Stats?.Channels ?? 0d,
                searchIni = data.Stats?.SearchIni ?? 0d,
                searchIniNodeAvg = data.Stats?.SearchIniNodeAvg ?? 0d,
                searchIniNodeMax = data.Stats?.SearchIniNodeMax ?? 0d
            };
            queryResult.Success = true;

            _log.Debug($"function=ContinualQueryResultBuilder.BuildResult returned={queryResult.Returned} total={queryResult.Total} time={queryResult.Stats.collect}ms");

            return queryResult;
        }

        private void GetPartialDataInfo(ICollection<string> totalNodesIDs, DataLossOptions dataLoss, List<PageResultEntry<TRecord>> cachedPages, DateTime? queryStartTime, out PartialDataWarning partialDataWarning)
        {
            partialDataWarning = null;
            // Pending nodes are the requested IDs with no cached page. For example, nodes {a,b,c}
            // with pages for a and b leaves {c}.
            var cachedNodeIDs = cachedPages.Select(p => p.PartitionId).ToHashSet();
            var pendingNodes = totalNodesIDs.Except(cachedNodeIDs).ToHashSet();

            // Both conditions must hold: a missing node alone is tolerated until the timeout has
            // passed.
            if (IsThresholdCrossed(dataLoss, queryStartTime) && pendingNodes.Any())
            {
                _log.Warn("function=GetPartialDataInfo PartialDataWarning pendingNodes=" + string.Join(",", pendingNodes));
                partialDataWarning = new PartialDataWarning()
                {
                    missingNodes = pendingNodes.ToArray(),
                    includedNodes = cachedNodeIDs.Count,
                    totalNodes = totalNodesIDs.Count,
                    threshold = dataLoss.DataLossPerc,
                    timeout = (int)dataLoss.Timeout.TotalSeconds
                };
            }
        }

        private bool IsThresholdCrossed(DataLossOptions dataLoss, DateTime? queryStartTime)
        {
            try
            {
                // Without a start time the elapsed duration cannot be measured, so no warning is
                // produced.
                if (!queryStartTime.HasValue)
                {
                    _log.Error("queryStartTime is null");
                    return false;
                }

                // Start time is compared against UtcNow, so it must be a UTC value for the
                // duration to be right. For example, a start 40 s ago with a 30 s Timeout returns
                // true.
                var queryDuration = DateTime.UtcNow - queryStartTime.Value;
                if (queryDuration > dataLoss.Timeout)
                {
                    _log.Debug($"function=IsThresholdCrossed queryDuration={queryDuration} timeout={dataLoss.Timeout} return=true");
                    return true;
                }
                else
                {
                    _log.Debug($"function=IsThresholdCrossed queryDuration={queryDuration} timeout={dataLoss.Timeout} return=false");
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and treated as not crossed, so the result is still built,
                // just without a warning.
                _log.Error("An error occurred in IsThresholdCrossed", ex);
                return false;
            }
        }

        private TRecord[] SortAndReduceData(TRecord[] unSortedData, SortBy sortParams, int querySize)
        {
            // An unsorted result is returned whole; querySize is not applied in this case.
            if (sortParams == null) return unSortedData;

            var workList = new List<TRecord>(unSortedData);

            // The sort must receive a function which converts from TRecord into IComparable (Needed for compare)
            IComparable FuncConvert(TRecord rec) => _recordWriter.GetField(rec, sortParams.Field) as IComparable;

            // Records whose field is not IComparable sort by a null key. Take(querySize) then
            // keeps the first querySize records, and a querySize of 0 gives an empty array.
            if (!sortParams.Descending) // Ascending
                return workList.OrderBy(FuncConvert).Take(querySize).ToArray();

            // Descending
            return workList.OrderByDescending(FuncConvert).Take(querySize).ToArray();
        }

        /// <summary>
        /// Concatenates data from all cached pages into one array.
        /// </summary>
        /// <param name="cachedPages">List of cached pages</param>
        /// <returns>Combined data of all cached pages</returns>
        private static TRecord[] FromCachedPagesToArray(List<PageResultEntry<TRecord>> cachedPages, ICollection<string> totalNodesIDs, SerializableQueryResult<TRecord> queryResult)
        {
            // Pages with null Data are skipped but still count toward Total and the percentage in
            // BuildResult.
            return cachedPages
                .Where(entry => entry.Data != null)
                .SelectMany(entry => entry.Data)
                .ToArray();
        }

        private SerializableContinualQueryResult GetContinualQueryInfo(string siteID2QueryToken, string driverId, string partitionID, ICollection<string> totalNodesIDs, List<PageResultEntry<TRecord>> cachedPages)
        {
            // An empty list is accepted; only null is rejected.
            if (totalNodesIDs == null)
                throw new ArgumentException("totalNodesIDs cannot be null or empty", "initNodesIDs");

            if (cachedPages == null)
                throw new ArgumentNullException(nameof(cachedPages));

            // Percentage is truncated, not rounded: 2 cached pages of 3 nodes gives 66. With zero
            // nodes it stays 0 to avoid dividing by zero.
            int percentage = 0;
            if (totalNodesIDs.Count > 0)
                percentage = (int)(100.0 * cachedPages.Count / totalNodesIDs.Count);

            // One token is generated per call and wrapped in a single-element QueryTokens array.
            var queryToken = _queryTokenGenerator.GenerateToken(partitionID, siteID2QueryToken, driverId);

            var result = new SerializableContinualQueryResult()
            {
                Percentage = percentage,
                PartitionID = partitionID,
                QueryTokens = new[] { queryToken }
            };

            _log.Debug($"function=GetContinualQueryInfo siteID2QueryToken={siteID2QueryToken} driverId={driverId} percentage={percentage}% partitionID={partitionID} queryToken={queryToken}");
            return result;
        }
    }
}
