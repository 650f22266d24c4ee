using System;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.Common
{
    /// <summary>
    /// Runs a request again after a failure for as long as its rule allows.
    /// </summary>
    public interface IRetryHandler<T>
    {
        bool CanRetry(Exception exception, int count, DateTime startTime);

        Task<T> ExecuteAsync(Func<Task<T>> sendRequest, CancellationToken token);
    }
}
