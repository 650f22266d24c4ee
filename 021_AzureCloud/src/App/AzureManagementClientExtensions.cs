using System;
using System.Threading.Tasks;
using Polly;

namespace App
{
    /// <summary>
    /// A management client call whose failure is handed back as a value: the API client's policy
    /// handler already retries the request, and the caller matches the outcome to a result or to
    /// the exception that ended it.
    /// </summary>
    internal static class AzureManagementClientExtensions
    {
        public static Task<PolicyResult<T>> FetchWithRetry<T>(this IAzureManagementClient client, Func<Task<T>> fetch) =>
            Policy.NoOpAsync().ExecuteAndCaptureAsync(fetch);

        public static TResult Match<T, TResult>(this PolicyResult<T> outcome, Func<T, TResult> onResult, Func<Exception, TResult> onException) =>
            outcome.Outcome == OutcomeType.Successful ? onResult(outcome.Result) : onException(outcome.FinalException);
    }
}
