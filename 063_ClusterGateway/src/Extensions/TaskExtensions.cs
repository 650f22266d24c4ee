using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ClusterGateway.Extensions;

public static class TaskExtensions
{
    /// <summary>
    /// Waits for the task, or throws OperationCanceledException as soon as the token is
    /// cancelled.
    /// </summary>
    public static async Task<T> WithCancellation<T>(this Task<T> task, CancellationToken cancellationToken)
    {
        var cancelled = new TaskCompletionSource<bool>();
        using (cancellationToken.Register(() => cancelled.TrySetResult(true)))
        {
            if (task != await Task.WhenAny(task, cancelled.Task))
            {
                throw new OperationCanceledException(cancellationToken);
            }
        }
        return await task;
    }

    /// <summary>
    /// Runs the selector on every item at once and gives the results in the items' order.
    /// </summary>
    public static async Task<IEnumerable<TResult>> SelectAsync<TSource, TResult>(this IEnumerable<TSource> source, Func<TSource, Task<TResult>> selector)
    {
        return await Task.WhenAll(source.Select(selector));
    }
}
