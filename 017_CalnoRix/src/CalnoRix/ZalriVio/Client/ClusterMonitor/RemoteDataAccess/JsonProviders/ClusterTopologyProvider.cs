/*
 * Answers topology drilldown queries against a monitored cluster, either on one named node or
 * across every node the caller is allowed to see. Both paths get per-node topology service proxies
 * from a persistent partitions container that is built in the constructor and keyed by cluster
 * node. The single-node path calls DescribeTopology directly. The all-nodes path wraps each
 * reachable node's service in an iterator, lets a SearchInitializer run the search over all of
 * them, then joins the buffered rows into one dataset. Both paths record success, counts and
 * errors on the caller's JsonResponseInfo and report timings to the performance logger.
 */
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Interfaces;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Topology;
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.ClusterMonitor.Shared.DataStructure;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Exceptions;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Partitioning;
using CalnoRix.ZalriVio.Client.SecurityPolicy;
using ZalriVio.Client.Base;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public class ClusterTopologyProvider : ClusterDataProvider
    {
        private readonly IVisibleSiteNodesProvider _visibleSiteNodesProvider;
        private PersistentPartitionsContainer<ITopologyService> _topologyPartitionsContainer;
        /// <summary>
        /// Event name passed to ReportEventExplicitly by both search paths, so their timings are
        /// grouped under one name.
        /// </summary>
        private string _perfEventName = "TopologyPerformance";

        /// <summary>
        /// The visible-sites provider is optional. When it is null, the node list falls back to
        /// GetQueryNodes, so no per-user site filtering is applied.
        /// </summary>
        public ClusterTopologyProvider(MonitorCluster cluster, IVisibleSiteNodesProvider visibleSiteNodesProvider = null) : base(cluster)
        {
            _visibleSiteNodesProvider = visibleSiteNodesProvider;
            _topologyPartitionsContainer = new PersistentPartitionsContainer<ITopologyService>(cluster, "TopologyService");
        }

        public TopologyResponse SearchSingleNode(string nodeId, JsonResponseInfo respInfo, DrilldownParams d, string queriedObjectType)
        {
            TopologyResponse retData = new TopologyResponse();
            try
            {
                Stopwatch driverTimer = Stopwatch.StartNew();

                // This changes the caller's DrilldownParams in place. The options object is
                // created if missing and then flagged as a single-node query before
                // DescribeTopology sees it.
                if (d.Options == null)
                    d.Options = new QueryOptions();
                d.Options.SingleNodeQuery = true;

                var node = _cluster.GetNode(nodeId);
                // An unknown node id raises a plain Exception. The catch below handles only
                // DrilldownException, so this error reaches the caller instead of being written
                // into respInfo.
                if (node == null)
                {
                    throw new Exception($"Node= {nodeId} not found");
                }
                var service = this._topologyPartitionsContainer.GetPartition(node);

                // Success is set before the remote call. If DescribeTopology throws a
                // DrilldownException, the catch sets it back to false.
                respInfo.Success = true;

                retData = service.DescribeTopology(d);

                // The logged nodeId is the local node that runs the query, not the node that was
                // queried.
                QueryAPIPerformanceLogger.ReportEventExplicitly("SearchOnSingleNode", _perfEventName, null,
                    Tuple.Create("requestId", (object)d.requestId),
                    Tuple.Create("nodeId", (object)this._cluster.LocalNode.ID),
                    Tuple.Create("elapsedTime", (object)driverTimer.ElapsedMilliseconds.ToString())
                );

                // A null Dataset counts as zero objects found and takes the not-found branch.
                int objectsFound = retData.Dataset?.Count() ?? 0;
                if (objectsFound == 0)
                {
                    respInfo.Success = false;
                    respInfo.Total = 0;
                    respInfo.Returned = 0;
                    respInfo.Error = $"Object GUID {d.KeyValue} not found for ObjectType: {queriedObjectType}";
                    respInfo.ErrorCode = Convert.ToInt32(SolveMonitorErrorCode.DrilldownNotFoundObject);
                    // retData is still returned on not-found, so the caller must check
                    // respInfo.Success rather than rely on null.
                    return retData;
                }

                // Only Total is set on success here. Returned is left as the caller supplied it.
                respInfo.Total = objectsFound;

            }
            catch (DrilldownException e)
            {
                respInfo.Success = false;
                // The error text includes the stack trace as well as the message.
                respInfo.Error = e.Message + "\r\n" + e.StackTrace;
                respInfo.ErrorCode = e.ErrorCode;
            }

            return retData;
        }

        protected ITopologyService GetPartition(ClusterNode n)
        {
            return n.GetTopologyService().Proxy;
        }


        private ClusterNode[] GetVisibleSitesNodes(PrincipleContext context)
        {
            if (_visibleSiteNodesProvider == null)
            {
                return GetQueryNodes();
            }
            else
            {
                return this._visibleSiteNodesProvider.GetVisibleSitesNodes(context).ToArray();
            }
        }
        
        /// <summary>
        /// Returns false only when the user has no visible nodes. Every other path, including a
        /// caught exception, returns true because continueSearch is never changed.
        /// </summary>
        public bool SearchAllNodes(DrilldownParams d, JsonResponseInfo respInfo, string queriedObjectType, out TopologyResponse retData)
        {
            bool continueSearch = true;

            retData = new TopologyResponse();

            respInfo.CurrentTime = TimeConvertors.ConvertToEpochTime(DateTime.UtcNow);
            respInfo.Stats = new ExecutionStats();

            Stopwatch sw = Stopwatch.StartNew();
            TopologyNodeIterator[] parQueryResults = null;
            try
            {
                var nodes = GetVisibleSitesNodes(d.UserContext);
                // The stopwatch restarts after node resolution, so Stats.channels measures only
                // the time spent opening service connections.
                sw.Restart();

                if (nodes == null || !nodes.Any())
                {
                    respInfo.Success = false;
                    respInfo.Error = "No nodes found for the user";
                    respInfo.ErrorCode = Convert.ToInt32(SolveMonitorErrorCode.NoNodesFound);
                    respInfo.Total = 0;
                    respInfo.Returned = 0;
                    return false;
                }

                // A node whose connection fails is logged and dropped rather than failing the
                // query. For example, five visible nodes with one unreachable node yield four
                // iterators.
                var nodesWithService = nodes.Select(n =>
                {
                    try
                    {
                        var service = _topologyPartitionsContainer.GetPartition(n);
                        return Tuple.Create(n, service);
                    }
                    catch (Exception ex)
                    {
                        log.Error($"Failed to open connection to remote node {n.BaseAddress}", ex);
                        return Tuple.Create(n, (ITopologyService)null);
                    }
                }).Where(nws => nws.Item2 != null).ToArray();

                respInfo.Stats.channels = sw.ElapsedMilliseconds;

                TopologyNodeIterator[] iterators = nodesWithService
                    .Select(ns => new TopologyNodeIterator(ns.Item1.ID, ns.Item1.BaseAddress, d, ns.Item2)
                    {
                        IncludeNodeId = d.IncludeNodeId,
                    }).ToArray();


                // Keeps the full set of created iterators before InitSearch replaces the array.
                // This lets the finally block dispose every iterator, including any the
                // initializer does not return.
                parQueryResults = iterators;

                d.Options = d.Options ?? new QueryOptions();
                var filter = CreateFilter(d.KeyName, d.KeyValue);
                // Whether the filter hits the table's primary key is passed to the initializer as
                // the single-object flag.
                bool singleObjectQuery = IsPrimaryKeyQuery(d.Table, filter);
                var initer = new SearchInitializer<TopologyNodeIterator>(iterators, singleObjectQuery, TimeSpan.Zero, 0);
                initer.ExpectedNode = d.ExptectedNode;
                // Blocks synchronously on the asynchronous initialization, with no cancellation
                // token.
                iterators = initer.InitSearch(CancellationToken.None).GetAwaiter().GetResult().Iterators;

                var queryErrors = string.Join("\r\n", initer.QueryErrors);

                sw.Stop();
                _timingLog.Info(string.Format("ClusterQueryProvider QueryDataWithSort InitializeSearch on all iterators in parallel ({0}) ms", sw.ElapsedMilliseconds));
                QueryAPIPerformanceLogger.ReportEvent("SearchOnAllNodes", null, null,
                    Tuple.Create("requestId", (object)d.requestId),
                    Tuple.Create("driverTimeElapsed", (object)sw.ElapsedMilliseconds.ToString())
                );

                respInfo.Success = true;
                respInfo.Stats.searchIni = sw.ElapsedMilliseconds;

                // When no iterators remain, the request still succeeds with zero results unless
                // the initializer recorded query errors.
                if (iterators == null || iterators.Count() == 0)
                {
                    respInfo.Total = 0;
                    respInfo.Returned = 0;
                    if (initer.QueryErrors?.Count > 0)
                    {
                        respInfo.Success = false;
                        respInfo.Error = queryErrors;

                    }
                    return continueSearch;
                }

                // Per-node initialization times are summarized. This is safe because the empty
                // case has already returned above.
                respInfo.Stats.searchIniNodeAvg = iterators.Average(c => c.InitializationDuration);
                respInfo.Stats.searchIniNodeMax = iterators.Max(c => c.InitializationDuration);
                respInfo.Stats.nodes = initer.TotalNodes;

                respInfo.CurrentTime = TimeConvertors.ConvertToEpochTime(DateTime.UtcNow);

                sw.Restart();

                var nonEmptyIterators = iterators.Where(c => c.Count > 0).ToArray(); // Take only iterators that has records in their buffer

                if (nonEmptyIterators.Length == 0)
                {
                    respInfo.Success = false;
                    respInfo.Total = 0;
                    respInfo.Returned = 0;
                    respInfo.Error =
                        $"Object GUID {d.KeyValue} not found for ObjectType: {queriedObjectType}";
                    respInfo.ErrorCode = Convert.ToInt32(SolveMonitorErrorCode.DrilldownNotFoundObject);
                }
                else
                {
                    // Total sums the buffer counts of all non-empty iterators, while Returned
                    // counts rows from only those whose DataIsNonEmpty holds. For example, buffers
                    // of 3 and 2 give a Total of 5.
                    respInfo.Total = nonEmptyIterators.Sum(c => c.Count);
                    respInfo.CurrentTime = TimeConvertors.ConvertToEpochTime(DateTime.UtcNow);

                    var queryRes = nonEmptyIterators.Where(c => c.DataIsNonEmpty()).ToList();

                    retData.Dataset = queryRes.SelectMany(iter => iter.Data).ToArray();

                    respInfo.Returned = retData.Dataset.Length;

                    respInfo.Stats.collect = sw.ElapsedMilliseconds;
                    // Collection and seek are not timed separately, so both stats get the same
                    // elapsed value.
                    respInfo.Stats.seek = sw.ElapsedMilliseconds;
                }
                
                StringBuilder errorsStr = new StringBuilder();
                errorsStr.Append(queryErrors);

                // Only the first iterator with internal errors contributes its error code and
                // messages. If nodes A and B both fail, only A's errors are reported.
                var iterError = iterators.FirstOrDefault(iter => iter.InternalErrors?.Length > 0);
                if (iterError != null)
                {
                    respInfo.ErrorCode = iterError.ErrorCode;
                    errorsStr.Append("\n" + string.Join("\n", iterError.InternalErrors.Select(e => e.NodeId + " | " + e.Message)));
                }

                // Any query or iterator error replaces respInfo.Error, which includes the
                // not-found message set above.
                if (errorsStr.Length > 0)
                    respInfo.Error = errorsStr.ToString();
                
                return continueSearch;
            }
            catch (EvaluationFailedException upnEx)
            {
                // EvaluationFailedException is caught before the general handler so it gets its
                // own error code and a true first argument.
                SetErrorResponse(true, upnEx, d.requestId, Convert.ToInt32(SolveMonitorErrorCode.UpnEvaluationFailed), respInfo);
            }
            catch (Exception ex)
            {
                SetErrorResponse(false, ex, d.requestId, Convert.ToInt32(SolveMonitorErrorCode.GeneralQueryFailure), respInfo);
            }
            finally
            {
                // Release all iterators
                if (parQueryResults != null)
                {
                    // Disposal runs on the thread pool without being awaited, so the response is
                    // not held up by remote cleanup. Any exception thrown while disposing is
                    // discarded.
                    _ = Task.Run(() =>
                    {
                        try
                        {
                            parQueryResults.ToList().ForEach(c => c.Dispose());
                        }
                        catch
                        {
                        }
                    });
                }

                // sw holds only the last timed segment here. That is either collection after the
                // restart or initialization if the method left earlier.
                _timingLog.Info(string.Format("ClusterQueryProvider QueryDataWithSort end of method ({0}) ms", sw.ElapsedMilliseconds));
                QueryAPIPerformanceLogger.ReportEventExplicitly("SearchOnAllNodes", _perfEventName, null,
                    Tuple.Create("requestId", (object)d.requestId),
                    Tuple.Create("nodeId", (object)this._cluster.LocalNode.ID),
                    Tuple.Create("nodeName", (object)this._cluster.LocalNode.BaseAddress),
                    Tuple.Create("nodeTimeElapsed", (object)sw.ElapsedMilliseconds.ToString())
                );
                sw.Stop();
            }
            // Reached only after one of the catch blocks has filled respInfo with the error.
            return continueSearch;
        }
    }
}
