/*
 * Pairs each outgoing request with a reply that arrives later, keyed by request id.
 * SendRequestAsync registers a completion source in the shared concurrent dictionary, runs the
 * send delegate, then waits for whichever comes first: the reply, a timeout (60 seconds, or 11
 * minutes when longRunning), or cancellation of the token. Replies come in through SetResult,
 * SetResult3 or SetException2, which look up the pending entry and complete it. CancelForOwner and
 * CancelAll cancel pending entries, so the waiting SendRequestAsync ends with a cancellation
 * exception.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriVio.Communication.Grpc.v1;
using log4net;

namespace FolderTreeSync
{
    /// <summary>
    /// Immutable request description: the request id keys the pending entry, the owner id groups
    /// entries for CancelForOwner, and the connection id and callback type appear only in log
    /// lines.
    /// </summary>
    internal class CallbackRequest
    {
        private readonly string connectionId;
        private readonly Guid ownerId;
        private readonly string requestId;
        private readonly CallbackType callbackType;

        public CallbackRequest(string connectionId, Guid ownerId,
            string requestId, CallbackType callbackType)
        {
            this.connectionId = connectionId;
            this.ownerId = ownerId;
            this.requestId = requestId;
            this.callbackType = callbackType;
        }

        public string ConnectionId => this.connectionId;
        public Guid OwnerId => this.ownerId;
        public string RequestId => this.requestId;
        public CallbackType CallbackType => this.callbackType;
    }

    internal class CallbackResultsProvider
    {
        /// <summary>
        /// Optional hook, called only on timeout, not on cancellation, with the request and the
        /// timeout that elapsed; any exception it throws is logged and swallowed.
        /// </summary>
        private readonly Action<CallbackRequest, TimeSpan>
            timeoutHandler;

        public CallbackResultsProvider(
            Action<CallbackRequest, TimeSpan>
                timeoutHandler = null)
        {
            this.timeoutHandler = timeoutHandler;
        }

        private static readonly ILog Log =
            LogManager.GetLogger("CallbackResultsProvider");

        /// <summary>
        /// Shared placeholder that SetResult3 stores as the result, so replies without a payload
        /// still complete the waiter.
        /// </summary>
        private static readonly object EmptyResult = new object();
        private static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(60);
        private static readonly TimeSpan LongTimeout = TimeSpan.FromMinutes(11);

        /// <summary>
        /// Pending requests by request id, each with its owner id and the completion source its
        /// sender waits on.
        /// </summary>
        private readonly ConcurrentDictionary<string, (Guid ownerId, TaskCompletionSource<object> completionSource)>
            callbacks =
                new ConcurrentDictionary<string, (Guid ownerId, TaskCompletionSource<object> completionSource)>();

        public async Task<T> SendRequestAsync<T>(
            CallbackRequest request, Func<Task> send,
            bool longRunning,
            CancellationToken cancellationToken)
        {
            TaskCompletionSource<object> completionSource =
                new TaskCompletionSource<object>();
            // The entry is registered before send runs, so a reply arriving before send returns
            // still finds it; a duplicate id throws before anything is sent.
            if (!this.callbacks.TryAdd(request.RequestId,
                (request.OwnerId, completionSource)))
            {
                throw new InvalidOperationException("Duplicated callback request id: " +
                                                    request.RequestId);
            }

            Log.Debug(
                $"event_name=sendingGrpcCallbackRequest connection_id={request.ConnectionId} request_id={request.RequestId} request_type={request.CallbackType}");
            await send();
            Log.Debug(
                $"event_name=sentGrpcCallbackRequest connection_id={request.ConnectionId} request_id={request.RequestId} request_type={request.CallbackType}");
            var dt = longRunning
                ? LongTimeout
                : DefaultTimeout;
            // WhenAny itself does not throw, so the winner is checked below; for example, with
            // longRunning false, a reply arriving after 61 seconds loses to the 60 second delay.
            var finished = await Task.WhenAny(completionSource.Task, Task.Delay(dt, cancellationToken));
            // The entry is removed whatever the outcome, so a later reply for this id reaches
            // GetCompletionSource as unknown and throws there.
            this.callbacks.TryRemove(request.RequestId, out _);
            if (finished == completionSource.Task)
            {
                // The callback completed first
                Log.Debug(
                    $"event_name=completedGrpcCallbackRequest connection_id={request.ConnectionId} request_id={request.RequestId} request_type={request.CallbackType}");
                // Awaiting rethrows the exception from SetException2, or a cancellation from
                // CancelForOwner or CancelAll; the cast throws if the stored result is not a T.
                return (T) await completionSource.Task;
            }

            try
            {
                // The delay finished first, either because it elapsed or because the token
                // cancelled it; this check tells the two apart.
                cancellationToken.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
                Log.Warn(
                    $"event_name=grpcCallbackRequestCancelled connection_id={request.ConnectionId} request_id={request.RequestId} request_type={request.CallbackType}");
                throw;
            }

            Log.Error(
                $"event_name=grpcCallbackRequestTimedOut connection_id={request.ConnectionId} request_id={request.RequestId} request_type={request.CallbackType}");
            try
            {
                this.timeoutHandler?.Invoke(request, dt);
            }
            catch (Exception ex)
            {
                Log.Warn("event_name=grpcCallbackTimeoutHandlerFailed request_id=" +
                         request.RequestId, ex);
            }

            throw new InvalidOperationException("gRPC callback request " + request.RequestId +
                                                " has timed out");
        }

        /// <summary>
        /// Uses the default 60 second timeout and discards the result.
        /// </summary>
        public Task SendRequestAsync(CallbackRequest request,
            Func<Task> send, CancellationToken cancellationToken)
            =>
                this.SendRequestAsync<object>(request, send,
                    false, cancellationToken);

        /// <summary>
        /// An unknown id throws from GetCompletionSource; completing an entry that is already
        /// completed throws from TaskCompletionSource.SetResult.
        /// </summary>
        public void SetResult<T>(string requestId, T result)
            => this.GetCompletionSource(requestId).SetResult(result);

        public void SetResult3(string requestId)
            => this.SetResult(requestId, EmptyResult);

        /// <summary>
        /// The waiting SendRequestAsync rethrows this as an InvalidOperationException carrying the
        /// given message.
        /// </summary>
        public void SetException2(string requestId, string errorMessage)
            => this.GetCompletionSource(requestId)
                .SetException(new InvalidOperationException(errorMessage));

        private TaskCompletionSource<object> GetCompletionSource(string requestId)
        {
            if (callbacks.TryGetValue(requestId, out var task))
            {
                return task.completionSource;
            }

            Log.Error("event_name=unknownGrpcCallbackRequest request_id=" + requestId);
            throw new InvalidOperationException("gRPC callback request " + requestId + " is unknown");
        }

        public void CancelForOwner(Guid ownerId)
        {
            // Ids are collected first so that removal does not happen during the enumeration;
            // TryRemove then skips any id already removed by a finished wait.
            var callbacksToCancel = callbacks
                .Where(kvp => kvp.Value.ownerId == ownerId).Select(kvp => kvp.Key).ToList();
            Log.Debug(
                $"event_name=cancelingGrpcCallbacksForOwner callback_owner={ownerId} callbacks_count={callbacksToCancel.Count}");
            foreach (var requestId in callbacksToCancel)
            {
                if (callbacks.TryRemove(requestId, out var task))
                {
                    Log.Debug(
                        $"event_name=cancelingGrpcCallbackForOwner callback_owner={ownerId} request_id={requestId}");
                    // TrySetCanceled returns false instead of throwing when the source is already
                    // completed.
                    _ = task.completionSource.TrySetCanceled();
                }
            }

            Log.Debug($"event_name=canceledGrpcCallbacksForOwner callback_owner={ownerId}");
        }

        public void CancelAll()
        {
            Log.Info("event_name=cancelingAllGrpcCallbacks");
            // Iterates over a copy, then empties the dictionary; each waiter sees the cancellation
            // through its awaited completion source.
            foreach (var callback in callbacks.ToList())
            {
                Log.Debug(
                    $"event_name=cancelingGrpcCallback callback_owner={callback.Value.ownerId} request_id={callback.Key}");
                _ = callback.Value.completionSource.TrySetCanceled();
            }

            callbacks.Clear();
            Log.Info("event_name=canceledAllGrpcCallbacks");
        }
    }
}
