using ClusterGateway.Exceptions;
using ClusterGateway.Format;
using ClusterGateway.Model;
using ClusterGateway.ResultCache;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ClusterGateway.Search;

/// <summary>
/// Starts the query on every partition at once. It returns when all have answered, when a
/// primary-key query has its first non-empty answer, or when the data-loss timeout passes (after
/// the expected partition, if one is named, has answered); failed partitions are left out and
/// their errors kept.
/// </summary>
internal class SearchInitializer<TRecord>
{
    private readonly IPartitionSearcher<TRecord>[] _searchers;
    private readonly bool _useFirstResult;
    private readonly TimeSpan _timeoutForCompleteData;
    private readonly IQueryLogger _queryLogger;

    public SearchInitializer(IPartitionSearcher<TRecord>[] searchers, bool useFirstResult, DataLossOptions dataLossOptions, IQueryLogger queryLogger)
    {
        _searchers = searchers ?? Array.Empty<IPartitionSearcher<TRecord>>();
        _useFirstResult = useFirstResult;
        _timeoutForCompleteData = dataLossOptions?.Timeout ?? TimeSpan.Zero;
        AcceptibleDataLossPercentage = dataLossOptions?.DataLossPerc ?? 0;
        _queryLogger = queryLogger;
    }

    public IDistributedPageResultCache<IPartitionResult<TRecord>, TRecord> ResultCache { get; set; }

    public string ExpectedPartition { get; set; }

    public int TotalNodes => _searchers.Length;

    public int CompletedNodesSuccessfully { get; private set; }

    public int AcceptibleDataLossPercentage { get; }

    public List<string> QueryErrors { get; } = new List<string>();

    public async Task<SearchInitResult<TRecord>> InitSearch(bool isSubDriver, CancellationToken cancellationToken)
    {
        if (_searchers.Length == 0)
            return new SearchInitResult<TRecord>(_searchers);

        using (var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken))
        {
            var completed = new ConcurrentQueue<IPartitionSearcher<TRecord>>();
            var firstResult = new TaskCompletionSource<IPartitionSearcher<TRecord>>();
            var fatal = new TaskCompletionSource<bool>();
            var tasks = _searchers.ToDictionary(s => s, s => InitSearchForPartition(s, isSubDriver, completed, firstResult, fatal, cts.Token));

            var allDone = Task.WhenAll(tasks.Values);
            var waitFor = new List<Task> { allDone, fatal.Task };
            if (_useFirstResult)
                waitFor.Add(firstResult.Task);
            if (_timeoutForCompleteData > TimeSpan.Zero)
            {
                var expected = tasks.FirstOrDefault(t => ExpectedPartition != null && string.Equals(t.Key.PartitionId, ExpectedPartition, StringComparison.OrdinalIgnoreCase)).Value;
                waitFor.Add(WaitForTimeout(expected, allDone, cts.Token));
            }

            await Task.WhenAny(waitFor);

            if (fatal.Task.IsFaulted)
            {
                cts.Cancel();
                await fatal.Task;
            }
            if (firstResult.Task.IsCompleted)
            {
                // The first non-empty answer to a primary-key query is the whole answer.
                cts.Cancel();
                CompletedNodesSuccessfully = TotalNodes;
                return new SearchInitResult<TRecord>(new[] { firstResult.Task.Result });
            }

            var answered = completed.ToArray();
            CompletedNodesSuccessfully = answered.Length;
            if (!allDone.IsCompleted)
                cts.Cancel();

            PartialDataWarning warning = null;
            if (answered.Length < TotalNodes)
            {
                warning = new PartialDataWarning
                {
                    TotalNodes = TotalNodes,
                    IncludedNodes = answered.Length,
                    Threshold = AcceptibleDataLossPercentage,
                    Timeout = (int)_timeoutForCompleteData.TotalSeconds
                };
            }
            return new SearchInitResult<TRecord>(answered, warning);
        }
    }

    private async Task WaitForTimeout(Task<bool> expectedPartition, Task allDone, CancellationToken cancellationToken)
    {
        try
        {
            await Task.Delay(_timeoutForCompleteData, cancellationToken);
            // An expected partition that failed has not answered, so every partition is waited for.
            if (expectedPartition != null && !await expectedPartition)
                await allDone;
        }
        catch (OperationCanceledException)
        {
        }
    }

    private async Task<bool> InitSearchForPartition(IPartitionSearcher<TRecord> searcher, bool isSubDriver,
        ConcurrentQueue<IPartitionSearcher<TRecord>> completed,
        TaskCompletionSource<IPartitionSearcher<TRecord>> firstResult,
        TaskCompletionSource<bool> fatal,
        CancellationToken cancellationToken)
    {
        try
        {
            await searcher.InitializeSearch(cancellationToken);
            ResultCache?.AppendResult(searcher, isSubDriver);
            completed.Enqueue(searcher);
            if (_useFirstResult && searcher.DataIsNonEmpty())
                firstResult.TrySetResult(searcher);
            return true;
        }
        catch (UnrecoverableQueryErrorException e)
        {
            fatal.TrySetException(e);
        }
        catch (Exception e)
        {
            lock (QueryErrors)
            {
                QueryErrors.Add(string.Format("{0:MM/dd/yyyy hh:mm:ss.fff tt} - Error on nodeId= {1} Error= {2}, Stack Trace={3}",
                    DateTime.Now, searcher.PartitionId, e.Message, e.StackTrace));
            }
            _queryLogger?.ErrorEvent("Error",
                Tuple.Create<string, object>("requestId", searcher.RequestId),
                Tuple.Create<string, object>("partitionId", searcher.PartitionId),
                Tuple.Create<string, object>("errorMsg", e.Message));
        }
        return false;
    }
}
