/*
 * Serves query requests that arrive over the WebSocket provider. ExecuteAsync parses the raw query
 * into a QueryJsonRequest and requires its headers. It then answers from _partialFolderResponse
 * when usePartialFolderData accepts the request, and from _clusterQueryProvider otherwise. Timing
 * events go to QueryAPIPerformanceLogger along the way. Every failure is rethrown as
 * MonitorSolveException, with the MissingHeaders code for absent headers and 413 for anything
 * else.
 */
using ClusterGateway.Model;
using ZalriVio.WebSocket;
using Newtonsoft.Json.Linq;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.UMPrivateCloud.UMCloudService.Lib.DataContracts.R18Models;

using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Threading;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Common;
using Common.Logging;
using System.ServiceModel;
using CalnoRix.ZalriVio.Client.ControlModels;
using CalnoRix.ZalriVio.Schema.Operations;
using ZalriVio.Common.Name;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess
{
    public partial class WebSocketQueryProvider : WebSocketProviderAsync
    {
        /// <summary>
        /// The cache refresh for the given user is handed straight to the cluster query provider.
        /// </summary>
        public void TryRefreshCache(PrincipleContext user)
        {
            _clusterQueryProvider.TryRefreshCache(user);
        }

        /// <summary>
        /// Returns the query result as a JToken. A null query becomes an empty string, which
        /// JObject.Parse rejects, so it ends as a MonitorSolveException with code 413.
        /// </summary>
        protected override async Task<object> ExecuteAsync(object query, CancellationToken cancellationToken)
        {
            QueryJsonRequest request = null;

            try
            {
                System.Threading.ThreadPool.GetAvailableThreads(out int workerThreads, out int ioThreads);
                System.Threading.ThreadPool.GetMaxThreads(out int wMax, out int ioMax);

                // Reports the free and maximum worker and IO thread counts for each query.
                QueryAPIPerformanceLogger.ReportEvent("ExecuteAvailabeThreads", null, null, new Tuple<string, object>("IOThreads", ioThreads), new Tuple<string, object>("MaxIOThreds", ioMax), new Tuple<string, object>("WorkerThreads", workerThreads), new Tuple<string, object>("MaxWorkerThreads", wMax));

                var requestUUID = Guid.NewGuid().ToString();

                _logManager.LogDebug(executeAPIEventName, $" token:{requestUUID}  query {query} accepted");

                var sw = Stopwatch.StartNew();

                var queryObject = JObject.Parse(query?.ToString() ?? "");

                // Restarted after parsing, so the timings count from deserialization onward. The
                // QueryEngineStarted value covers deserialization only, while the final value also
                // covers the query.
                sw.Restart();

                request = ((JToken)queryObject).ToObject<CalnoRix.UMPrivateCloud.UMCloudService.Lib.DataContracts.R18Models.QueryJsonRequest>();

                if (request.headers == null)
                {
                    throw new MissingQueryHeadersException("Request is missing headers.");
                }

                QueryAPIPerformanceLogger.ReportEventExplicitly("RecievedQuery", null, null, new Tuple<string, object>("API", Name), new Tuple<string, object>("requestId", request.headers.requestId) );

                // Stores the JSON text of the whole query on the request, which the
                // QueryEngineStarted event then logs.
                request.requestJson = queryObject.ToString();
                QueryAPIPerformanceLogger.ReportEvent("QueryEngineStarted", null, null, 
                        new Tuple<string, object>("requestId", request.headers.requestId), 
                        new Tuple<string, object>("queryJson", request.requestJson),
                        new Tuple<string, object>("driverTimeElapsed", sw.ElapsedMilliseconds.ToString()));

                JToken JResult = null;

                if (usePartialFolderData(request))
                {
                    JResult = _partialFolderResponse.GetPartialFolderData(request);
                } 
                else
                {
                    JResult = await _clusterQueryProvider.QueryJson(request, cancellationToken);
                }
                
                sw.Stop();

                var JResponse = JToken.FromObject(JResult);

                // The result is expected to have stats and total entries. If it does not, the
                // lookup or ToString throws, and the failure is reported with code 413 even though
                // the query itself ran.
                QueryAPIPerformanceLogger.ReportEvent("QueryFinished", null, null, 
                        new Tuple<string, object>("requestId", request.headers.requestId),
                        new Tuple<string, object>("stats", JResponse["stats"].ToString()), 
                        new Tuple<string, object>("totalItems", JResponse["total"].ToString()),
                        new Tuple<string, object>("driverTimeElapsed", sw.ElapsedMilliseconds.ToString()));


                _logManager.LogDebug(executeAPIEventName, $"query [{requestUUID}] serialization finished ({sw.ElapsedMilliseconds})");

                return JResponse;
            }
            catch (MissingQueryHeadersException ex)
            {
                _logManager.LogError("QueryMissingHeaders", "failed to parse query headers", new List<Tuple<string, object>> { new Tuple<string, object>("API", Name), new Tuple<string, object>("requestJson", query) });
                // Missing headers are kept apart from the generic handler so that callers get the
                // MissingHeaders code instead of 413.
                throw new MonitorSolveException(ex.Message, Convert.ToInt32(SolveMonitorErrorCode.MissingHeaders));
            }
            catch (Exception ex)
            {
                _logManager.LogError(executeAPIEventName, $"failed to process query: {ex.Message}", new List<Tuple<string, object>>
                {
                    new Tuple<string, object>("API", Name),
                    new Tuple<string, object>("requestId", request?.headers?.requestId),
                    new Tuple<string, object>("errorMsg", ex.Message),
                    new Tuple<string, object>("stackTrace", ex.StackTrace)
                });
                // Every other failure, parse errors and cancellation included, maps to 413 with
                // the original message.
                throw new MonitorSolveException(ex.Message, 413);
            }
            finally
            {
                // Runs on every path, and requestId is null when the query never parsed into a
                // request with headers.
                QueryAPIPerformanceLogger.ReportEventExplicitly("ReturnFromQuery", null, null, new Tuple<string, object>("API", Name), new Tuple<string, object>("requestId", request?.headers?.requestId));
            }
        }

        /// <summary>
        /// True only when the options flag is set, the filter passes IsValidFilterCondition, and
        /// the filter is solely an object guid match or solely a folder path match. The extracted
        /// condition is not used here. query.body is dereferenced without a check, so it must be
        /// non-null.
        /// </summary>
        bool usePartialFolderData(QueryJsonRequest query)
        {
            if (!(query.body.options?.usePartialFolderData ?? false))
            {
                return false;
            }

            if (! PartialFolderMembersResponse.IsValidFilterCondition(query))
            {
                return false;
            }

            Condition extractedCondition;

            if (PartialFolderMembersResponse.IsFindByObjectGuidConditionOnly(query, out extractedCondition))
            {
                return true;
            }

            if (PartialFolderMembersResponse.IsFindByFolderPathConditionOnly(query, out extractedCondition))
            {
                return true;
            }

            return false;
        }
    }
}
