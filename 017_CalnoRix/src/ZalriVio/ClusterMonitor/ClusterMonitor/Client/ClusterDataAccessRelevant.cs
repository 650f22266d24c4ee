/*
 * Reads every page of one cluster query from the local node into a single list, advancing the page
 * offset after each response. It returns false on the first page that fails.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

using log4net;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Schema;

#endregion  // Using Directives

namespace ZalriVio.ClusterMonitor.ClusterMonitor.Client
{
    internal static class ClusterDataAccessRelevant
    {
        #region Constants

        private static readonly ILog _log = LogManager.GetLogger(typeof(ClusterDataAccessRelevant));

        #endregion

        #region Private utilities

        /// <summary>
        /// On false, returnedRecords holds the pages read before the failure.
        /// queryParams.Page.Offset is advanced in place, so the caller's object ends past the last
        /// record read.
        /// </summary>
        public static bool DoQuery_VerifyCluster(MonitorCluster monitorCluster, QueryParams queryParams, CancellationToken ct, out List<ZalriVioRecordData> returnedRecords)
        {
            if (monitorCluster == null)
                throw new ArgumentNullException(nameof(monitorCluster));
            if (queryParams == null)
                throw new ArgumentNullException(nameof(queryParams));

            returnedRecords = new List<ZalriVioRecordData>();
            while (true)
            {
                // Cancellation throws before each page request instead of returning false.
                ct.ThrowIfCancellationRequested();
                var stopwatch = Stopwatch.StartNew();
                _log.Debug($"event_name=QueryingCluster tableName={queryParams.Table} offset={queryParams.Page.Offset}");
                var response = monitorCluster.LocalNode.QueryCluster(queryParams);
                var queryResponse = response.Response;
                _log.Debug($"event_name=QueriedCluster tableName={queryParams.Table} offset={queryParams.Page.Offset} is_success={queryResponse.Success} returned={queryResponse.Returned} total={queryResponse.Total} total_time={stopwatch.ElapsedMilliseconds}");
                if (!queryResponse.Success) {
                    _log.Warn($"event_name=FailedToQueryCluster tableName={queryParams.Table} error_code='{queryResponse.ErrorCode}' error='{queryResponse.Error}'");
                    return false;
                }

                // An empty page ends the loop even if Total has not been reached, so an empty
                // request is never repeated.
                if (queryResponse.Returned == 0)
                    break;

                returnedRecords.AddRange(response.Dataset);
                // Starting at 0 with Total 250 and 100 records per page, Offset goes 0, 100, 200,
                // 250, and the third response stops the loop.
                queryParams.Page.Offset += queryResponse.Returned;
                if (queryParams.Page.Offset >= queryResponse.Total)
                    break;
            }

            return true;
        }

        #endregion
    }
}
