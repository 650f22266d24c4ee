/*
 * Pages through one table on the cluster via the local node and collects every returned record
 * into a single list. The loop stops when a page comes back empty or the offset reaches the total
 * the response reports. queryParams.Page.Offset is advanced in place, so the caller's params
 * object ends past the last record read. A failed page returns false, and the records gathered
 * before it stay in the out list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using ZalriVio.ClusterMonitor.Shared.Interfaces;
using log4net;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders;
using CalnoRix.ZalriVio.Communication.Data;

namespace FolderTreeSync
{
    internal static class ClusterQueryHelper
    {
        private static readonly ILog s_log = LogManager.GetLogger(typeof(ClusterQueryHelper));

        public static bool QueryAllRecords(MonitorCluster monitorCluster, CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.QueryParams queryParams, CancellationToken cancelationToken, out List<CalnoRix.ZalriVio.Schema.ZalriVioRecordData> recordDatas)
        {
            if (monitorCluster == null)
                throw new ArgumentNullException(nameof(monitorCluster));
            if (queryParams == null)
                throw new ArgumentNullException(nameof(queryParams));

            // Assigned before the loop so the out list is non-null on every normal return,
            // including failure.
            recordDatas = new List<CalnoRix.ZalriVio.Schema.ZalriVioRecordData>();

            for(;;)
            {
                // Checked before each request, so cancellation takes effect between pages, never
                // inside a single query.
                cancelationToken.ThrowIfCancellationRequested();

                var stopwatch = Stopwatch.StartNew();
                
                s_log.Debug($"event_name=QueryingCluster tableName={queryParams.Table} offset={queryParams.Page.Offset}");

                // Each call is synchronous; the stopwatch covers only this query and its response
                // handling for the log line.
                QueryResponse queryResponse = monitorCluster.LocalNode.QueryCluster(queryParams);

                QueryJsonResponse queryJsonResponse = queryResponse.Response;

                s_log.Debug($@"event_name=QueriedCluster tableName={queryParams.Table} offset={queryParams.Page.Offset} is_success={queryJsonResponse.Success} returned={queryJsonResponse.Returned} total={queryJsonResponse.Total} total_time={stopwatch.ElapsedMilliseconds}");

                if (!queryJsonResponse.Success)
                {
                    s_log.Warn($"event_name=FailedToQueryCluster tableName={queryParams.Table} error_code='{queryJsonResponse.ErrorCode}' error='{queryJsonResponse.Error}'");
                    return false;
                }

                // An empty page ends the loop even if the total says more remain, so a stalled
                // offset cannot loop forever.
                if (queryJsonResponse.Returned == 0)
                {
                    break;
                }

                recordDatas.AddRange(queryResponse.Dataset);

                // With a total of 250 and pages of 100, the offset goes 0, 100, 200, 250, and the
                // check below stops after the third page.
                queryParams.Page.Offset += queryJsonResponse.Returned;

                if (queryParams.Page.Offset >= queryJsonResponse.Total)
                {
                    break;
                }
            }

            return true;
        }
    }
}
