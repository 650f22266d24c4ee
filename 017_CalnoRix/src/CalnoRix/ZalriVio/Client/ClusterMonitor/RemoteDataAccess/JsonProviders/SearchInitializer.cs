using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.Auxiliary;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataCollection;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataCollection.ConnectionData;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.NodeIterators;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders.QueriedData;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.DataCollection.ConnectionData.ClusterGateway;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess.JsonProviders
{
    public partial class SearchInitializer<T0> where T0 : INodeIterator, IEquatable<T0>
    {
        private readonly T0[] nodeIterators;
        private readonly bool useFirstResult;
        private readonly int numOfNodes;
        private readonly List<string> SearchNodesErrors = new List<string>();
        private readonly Stopwatch searchDuration = new Stopwatch();
        private bool returnBeforeAllNodesCompleted;
        private TaskCompletionSource<SearchInitResult<T0>> resultsCompletionSource;
        private T0 firstResult;
        private int resultsReceived;
        private int counter;

        /// <summary>
        /// useFirstResult is set for primary-key queries, where the first node with data is the
        /// whole answer; wholeDataTimeout and acceptibleDataLoss are the provider's data-loss
        /// defaults, which a request may replace before InitSearch.
        /// </summary>
        public SearchInitializer(T0[] iterators, bool useFirstResult, TimeSpan wholeDataTimeout, int acceptibleDataLoss)
        {
            this.nodeIterators = iterators ?? new T0[0];
            this.useFirstResult = useFirstResult;
            this.numOfNodes = this.nodeIterators.Length;
            this.TimeoutForCompleteData = wholeDataTimeout;
            this.AcceptibleDataLossPercentage = acceptibleDataLoss;
        }

        public IDistributedPageResultCache<T0> ResultCache { get; set; }

        public TimeSpan TimeoutForCompleteData { get; set; }

        public int AcceptibleDataLossPercentage { get; set; }

        /// <summary>
        /// A node that must have answered before partial results are reported.
        /// </summary>
        public string ExpectedNode { get; set; }

        public int TotalNodes => this.numOfNodes;

        /// <summary>
        /// The first non-empty answer to a primary-key query is the whole answer, so it counts as
        /// every node completed.
        /// </summary>
        public int CompletedNodesSuccessfully => this.useFirstResult && this.firstResult != null ? this.numOfNodes : this.resultsReceived;

        public List<string> QueryErrors => this.SearchNodesErrors;

        /// <summary>
        /// Starts the search on every node at once and returns when all nodes are done, when the
        /// first node with data answers a first-result search, or when partial results are
        /// reported after TimeoutForCompleteData.
        /// </summary>
        public async Task<SearchInitResult<T0>> InitSearch(CancellationToken cancellationToken)
        {
            if (this.numOfNodes == 0)
                return new SearchInitResult<T0>(this.nodeIterators);

            var results = new ConcurrentBag<T0>();
            var ct = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            this.resultsCompletionSource = new TaskCompletionSource<SearchInitResult<T0>>();
            this.returnBeforeAllNodesCompleted = this.TimeoutForCompleteData > TimeSpan.Zero;
            this.searchDuration.Restart();

            var timer = AllNodesCompletionTimeoutTimer(this.resultsCompletionSource, results, this.resultsReceived, ct, this);
            var nodeTasks = this.nodeIterators.Select(nodeQuery => InitSearchForNode(results, nodeQuery, ct)).ToArray();

            var initResult = await this.resultsCompletionSource.Task;

            // Nodes still searching after an early return are cancelled.
            if (Interlocked.CompareExchange(ref this.counter, 0, 0) < this.numOfNodes)
                ct.Cancel();

            return initResult;
        }

        /// <summary>
        /// Reports the results collected so far, with a warning when some nodes are missing, once
        /// TimeoutForCompleteData has passed and the expected node, if one is named, has answered.
        /// </summary>
        private void GenerateAllNodesMetadata(TaskCompletionSource<SearchInitResult<T0>> resultsCompletionSource, ConcurrentBag<T0> results, int resultsReceived, List<string> errors, CancellationTokenSource ct)
        {
            if (ct.IsCancellationRequested || this.searchDuration.Elapsed < this.TimeoutForCompleteData)
                return;

            if (!string.IsNullOrEmpty(this.ExpectedNode) && !results.Any(r => string.Equals(r.NodeId, this.ExpectedNode, StringComparison.OrdinalIgnoreCase)))
                return;

            PartialDataWarning warning = null;
            if (resultsReceived < this.numOfNodes)
            {
                warning = new PartialDataWarning
                {
                    totalNodes = this.numOfNodes,
                    includedNodes = resultsReceived,
                    threshold = this.AcceptibleDataLossPercentage,
                    timeout = (int)this.TimeoutForCompleteData.TotalSeconds
                };
            }

            resultsCompletionSource.TrySetResult(new SearchInitResult<T0>(results.ToArray(), warning));
        }

        /// <summary>
        /// Starts the search on one node. Each call counts once toward numOfNodes, whether it
        /// succeeds, fails or is skipped after cancellation, so the all-nodes completion still
        /// fires.
        /// </summary>
        private async Task InitSearchForNode(ConcurrentBag<T0> results, T0 nodeQuery, CancellationTokenSource ct)
        {
            try
            {
                // Another node already supplied the first result, so this node is skipped.
                if (ct.IsCancellationRequested)
                    return;

                await nodeQuery.InitializeSearch(ct.Token);

                Interlocked.Increment(ref this.resultsReceived);

                this.ResultCache?.AppendResult(nodeQuery);

                // In first-result mode, the first node with data cancels the others and becomes
                // the only result; TrySetResult ignores any later attempt to complete.
                if (this.useFirstResult && nodeQuery.DataIsNonEmpty())
                {
                    ct.Cancel();
                    this.firstResult = nodeQuery;
                    this.resultsCompletionSource.TrySetResult(new SearchInitResult<T0>(new[] { this.firstResult }));
                    // The return skips adding this node to results, but the count below still
                    // runs.
                    return;
                }

                // successful query. add the resulting node for subsequent searching
                results.Add(nodeQuery);
            }
            catch (Exception e)
            {
                QueryAPIPerformanceLogger.ReportError("Error", null, null, new Tuple<string, Object>("requestId", nodeQuery.RequestId),
                                                                new Tuple<string, Object>("errorMsg", e.Message),
                                                                new Tuple<string, Object>("stackTrace", e.StackTrace));
                // Failed nodes are left out of results; their errors are recorded so the metadata
                // can report them.
                this.SearchNodesErrors.Add(string.Format("{0:MM/dd/yyyy hh:mm:ss.fff tt} - Error on nodeId= {1} Error= {2}, Stack Trace={3}",
                    DateTime.Now, nodeQuery.NodeId, e.Message, e.StackTrace));
            }

            // Only the call that brings the count to numOfNodes completes with every collected
            // result.
            if (Interlocked.Increment(ref this.counter) == this.numOfNodes)
            {
                // searching complete
                this.resultsCompletionSource.TrySetResult(new SearchInitResult<T0>(results.ToArray()));
            }
            else if (this.returnBeforeAllNodesCompleted)
            {
                // Partial results are reported after each node when early return is allowed.
                GenerateAllNodesMetadata(this.resultsCompletionSource, results, this.resultsReceived, this.SearchNodesErrors, ct);
            }
        }

        /// <summary>
        /// Gives nodes TimeoutForCompleteData before reporting partial results in early-return
        /// mode; it does nothing in first-result mode or when all nodes must finish.
        /// </summary>
        private static async Task AllNodesCompletionTimeoutTimer(TaskCompletionSource<SearchInitResult<T0>> resultsCompletionSource, ConcurrentBag<T0> results, int resultsReceived, CancellationTokenSource ct, SearchInitializer<T0> parentSearchInitializer)
        {
            if (parentSearchInitializer.useFirstResult || !parentSearchInitializer.returnBeforeAllNodesCompleted)
                return;

            // wait for the relevant amount of time
            await Task.Delay(parentSearchInitializer.TimeoutForCompleteData, ct.Token);

            // in case this task was completed already - no need to do anything
            if (ct.IsCancellationRequested)
                return;

            // Reads the parent's current count instead of the resultsReceived argument, which was
            // only a snapshot taken when the timer started.
            parentSearchInitializer.GenerateAllNodesMetadata(resultsCompletionSource, results, parentSearchInitializer.resultsReceived, parentSearchInitializer.SearchNodesErrors, ct);
        }
    }
}
