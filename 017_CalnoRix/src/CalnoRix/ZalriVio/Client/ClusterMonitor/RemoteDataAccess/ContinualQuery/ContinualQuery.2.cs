/*
 * Runs one pass of a continual query and records how it went. It restarts the interval stopwatch
 * and reads its interval under a lock. It then times the query. A failed result, or an exception,
 * invokes the RunnerState delegate. A successful result updates the node initialization info.
 * Every pass that does not throw emits a verbose "QueryStarted" event carrying timings, options
 * and gateway stats.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Caching;
using System.Threading.Tasks;
using ClusterGateway.Contract;
using ClusterGateway.Errors;
using ClusterGateway.Model;
using ClusterGateway.NodeLocation;
using ClusterGateway.Pages;
using log4net;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.ContinualQuery
{
    /// <summary>
    /// Assist continual queries by tracking their state
    /// </summary>
    public partial class ContinualQuery<TQuery, TRecord> : IContinualQuery<TRecord>, IRunner, IContinualQueryInfo, IDisposable
        where TQuery : IPartitionQuery
        where TRecord : class
    {
        private async Task QueryTask()
        {
            _log.Debug($@"function=ContinualQuery.Start id={ID} query_id={LogicalQueryID} queryTask started");
            try
            {
                var interval = 0;
                // Start and the Interval read happen under _intervalLockObject, so other code
                // holding that lock cannot interleave with them; the interval is later logged as
                // query_ttl.
                lock (_intervalLockObject)
                {
                    _intervalAccessStopWatch.Start();
                    interval = _intervalAccessStopWatch.Interval;
                }
                

                _queryStopWatch.Start();
                // This local stopwatch times only the Query call and feeds the event's duration
                // field; _queryStopWatch is a separate field.
                var stopWatch = Stopwatch.StartNew();

                var queryResult = await Query();
                stopWatch.Stop();
                
                // These stay null when the query fails, and the event then logs them as empty
                // strings.
                string[] initializedNodes = null;
                string[] notInitializedNodes = null;
                if (queryResult.Success == false)
                {
                    _log.Warn($@"function=ContinualQuery.Start id={ID} query_id={LogicalQueryID} queryTask failed to run query");
                    RunnerState.Invoke();
                }
                else
                {
                    UpdateQueryResultInfo(queryResult, out initializedNodes, out notInitializedNodes);
                }

                // Logged for both success and failure; each Stats field is read with ?., so a
                // result without stats logs nulls.
                _log.VerboseEvent("QueryStarted",
                    Tuple.Create<string, object>("logical_query_id", LogicalQueryID),
                    Tuple.Create<string, object>("query_id", ID),
                    Tuple.Create<string, object>("requestId", _query.QueryID),
                    Tuple.Create<string, object>("driver_id", _query.DriverID),
                    Tuple.Create<string, object>("success", queryResult.Success),
                    Tuple.Create<string, object>("query_ttl", interval),
                    Tuple.Create<string, object>("retry_timeout", _options.RetryTimeout),
                    Tuple.Create<string, object>("cache_ttl", _options.MaxTtl),
                    Tuple.Create<string, object>("duration", stopWatch.ElapsedMilliseconds),
                    Tuple.Create<string, object>("stats_channels", queryResult.Stats?.Channels),
                    Tuple.Create<string, object>("stats_nodes", queryResult.Stats?.Nodes),
                    Tuple.Create<string, object>("stats_driver_time", queryResult.Stats?.DriverTime),
                    Tuple.Create<string, object>("stats_search_ini", queryResult.Stats?.SearchIni),
                    Tuple.Create<string, object>("stats_search_ini_node_avg", queryResult.Stats?.SearchIniNodeAvg),
                    Tuple.Create<string, object>("stats_search_ini_node_max", queryResult.Stats?.SearchIniNodeMax),
                    Tuple.Create<string, object>("stats_seek", queryResult.Stats?.Seek),
                    Tuple.Create<string, object>("stats_collect", queryResult.Stats?.Collect),
                    Tuple.Create<string, object>("owner_driver_id", queryResult.OwnerDriverID),
                    Tuple.Create<string, object>("initialized_nodes", string.Join(",", initializedNodes ?? Array.Empty<string>())),
                    Tuple.Create<string, object>("not_initialized_nodes", string.Join(",", notInitializedNodes ?? Array.Empty<string>()))
                );
            }
            catch (Exception e)
            {
                _log.Warn($@"function=ContinualQuery.Start id={ID} query_id={LogicalQueryID} queryTask failed to run query", e);
                RunnerState.Invoke();
                // After logging and signalling RunnerState, the exception is rethrown, so the task
                // faults and the final debug line is skipped.
                throw;
            }

            _log.Debug($@"function=ContinualQuery.Start id={ID} query_id={LogicalQueryID} queryTask finished");
        }
    }
}
