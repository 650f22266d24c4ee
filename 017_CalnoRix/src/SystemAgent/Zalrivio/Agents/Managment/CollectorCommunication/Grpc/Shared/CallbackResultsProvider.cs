/*
 * Matches outgoing gRPC callback requests with their later replies, keyed by request id. A caller
 * registers a request, which stores a completion source with its owner, runs the send function and
 * then waits for a reply, the timeout or cancellation, whichever comes first. Completion calls
 * arriving on other threads look up the id and set a result or an exception, which wakes the
 * waiting caller. Pending requests can also be cancelled in bulk, per owner or all at once.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using log4net;

namespace SystemAgent.Zalrivio.Agents.Managment.CollectorCommunication.Grpc.Shared
{
    internal class CallbackResultsProvider
    {
        /// <summary>
        /// Maps each request id to the owner that issued it and to the completion source its waiter
        /// awaits. It is concurrent because registration, completion and cancellation can run on
        /// different threads.
        /// </summary>
        private readonly ConcurrentDictionary<string, (Guid ownerId, TaskCompletionSource<object> task)> _tasks = 
            new ConcurrentDictionary<string, (Guid ownerId, TaskCompletionSource<object> task)>();

        /// <summary>
        /// Optional; when null, a timeout is only logged and thrown.
        /// </summary>
        private readonly Action<CallbackRequestHandlerInfo, TimeSpan> _timeoutCallback;

        public CallbackResultsProvider(Action<CallbackRequestHandlerInfo, TimeSpan> timeoutCallback = null)
        {
            _timeoutCallback = timeoutCallback;
        }

        private static readonly ILog Log = LogManager.GetLogger("CallbackResultsProvider");
        /// <summary>
        /// Shared result for replies that carry no value, so a non-generic wait still completes
        /// with an object.
        /// </summary>
        private static readonly object SuccessDefaultResult = new object();
        
        private static readonly TimeSpan RegularCallbackTimeout = TimeSpan.FromSeconds(60);
        private static readonly TimeSpan LongCallbackTimeout = TimeSpan.FromMinutes(11);
        
        public async Task<T> RegisterRequest<T>(CallbackRequestHandlerInfo info,
            Func<Task> sendFunction, bool isLongCallback, CancellationToken cancellationToken)
        {
            var completionSource = new TaskCompletionSource<object>();
            // The id is registered before sending, so a reply that arrives before the send task
            // finishes still finds its entry. A second registration of an id that is still live is
            // rejected.
            if (!_tasks.TryAdd(info.RequestId, (info.OwnerId, completionSource)))
            {
                throw new InvalidOperationException($"Duplicated callback request id: {info.RequestId}");
            }

            Log.Debug($"event_name=sendingGrpcCallbackRequest connection_id={info.ConnectionId} request_id={info.RequestId} request_type={info.CallbackType}");
            await sendFunction();
            Log.Debug($"event_name=sentGrpcCallbackRequest connection_id={info.ConnectionId} request_id={info.RequestId} request_type={info.CallbackType}");

            var maxTimeout = isLongCallback ? LongCallbackTimeout : RegularCallbackTimeout;
            
            // A long callback waits up to 11 minutes and any other up to 60 seconds. Cancelling
            // the token ends the delay early, so both outcomes take the non-reply branch below.
            var timeoutTask = Task.Delay(maxTimeout, cancellationToken);

            var resultTask = await Task.WhenAny(completionSource.Task, timeoutTask);
            // The entry is dropped on every outcome, so a reply arriving after a timeout is
            // reported as unknown by TryGetCompletionSource.
            _tasks.TryRemove(info.RequestId, out var _);

            if (resultTask == completionSource.Task)
            {
                Log.Debug($"event_name=completedGrpcCallbackRequest connection_id={info.ConnectionId} request_id={info.RequestId} request_type={info.CallbackType}");
                // If the source was cancelled through one of the Cancel methods, this await
                // throws. A stored result of a type other than T makes the cast throw.
                return (T) await completionSource.Task;
            }

            // timeout or cancellation
            try
            {
                // The token tells cancellation apart from timeout: only a cancelled token rethrows
                // here, and anything else falls through as a timeout.
                cancellationToken.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
                Log.Warn($"event_name=grpcCallbackRequestCancelled connection_id={info.ConnectionId} request_id={info.RequestId} request_type={info.CallbackType}");
                throw;
            }
            
            // timeout
            Log.Error($"event_name=grpcCallbackRequestTimedOut connection_id={info.ConnectionId} request_id={info.RequestId} request_type={info.CallbackType}");
            
            try
            {
                // A failing handler is only logged, so the caller still receives the timeout
                // exception.
                _timeoutCallback?.Invoke(info, maxTimeout);
            }
            catch (Exception e)
            {
                Log.Warn($"event_name=grpcCallbackTimeoutHandlerFailed request_id={info.RequestId}", e);
            }
            
            throw new InvalidOperationException($"gRPC callback request {info.RequestId} has timed out");
        }

        public Task RegisterRequest(CallbackRequestHandlerInfo info,
            Func<Task> sendFunction, CancellationToken cancellationToken)
        {
            return RegisterRequest<object>(info, sendFunction, false, cancellationToken);
        }
        
        public void RequestCompletedSuccessfully<T>(string requestId, T result)
        {
            var completionSource = TryGetCompletionSource(requestId);

            // SetResult throws if the source is already completed, for example on a second reply
            // for the same id before the waiter removed it.
            completionSource.SetResult(result);
        }
        
        public void RequestCompletedSuccessfully(string requestId)
        {
            RequestCompletedSuccessfully(requestId, SuccessDefaultResult);
        }
        
        public void RequestCompletedWithException(string requestId, string exceptionMessage)
        {
            var completionSource = TryGetCompletionSource(requestId);

            // The waiter sees this as an InvalidOperationException carrying the remote message.
            completionSource.SetException(new InvalidOperationException(exceptionMessage));
        }
        
        private TaskCompletionSource<object> TryGetCompletionSource(string requestId)
        {
            if (_tasks.TryGetValue(requestId, out var completionSource))
            {
                return completionSource.task;
            }

            Log.Error($"event_name=unknownGrpcCallbackRequest request_id={requestId}");
            
            throw new InvalidOperationException($"gRPC callback request {requestId} is unknown");
        }

        public void CancelAllCallbacksOfOwner(Guid ownerId)
        {
            // Keys are copied into a list first, and TryRemove below skips any entry that a
            // finished waiter has already removed.
            var callbackKeys = _tasks.Where(x => x.Value.ownerId == ownerId).Select(x => x.Key).ToList();
            Log.Debug($"event_name=cancelingGrpcCallbacksForOwner callback_owner={ownerId} callbacks_count={callbackKeys.Count}");

            foreach (var callbackKey in callbackKeys)
            {
                if (_tasks.TryRemove(callbackKey, out var callback))
                {
                    Log.Debug($"event_name=cancelingGrpcCallbackForOwner callback_owner={ownerId} request_id={callbackKey}");
                    
                    // TrySetCanceled does nothing if the reply already arrived, so requests that
                    // have completed raise no exception.
                    callback.task.TrySetCanceled();
                }
            }
            
            Log.Debug($"event_name=canceledGrpcCallbacksForOwner callback_owner={ownerId}");

        }

        public void CancelAllActiveRequests()
        {
            Log.Info("event_name=cancelingAllGrpcCallbacks");
            
            foreach (var entry in _tasks.ToList())
            {
                Log.Debug($"event_name=cancelingGrpcCallback callback_owner={entry.Value.ownerId} request_id={entry.Key}");
                
                entry.Value.task.TrySetCanceled();
            }

            _tasks.Clear();
            
            Log.Info("event_name=canceledAllGrpcCallbacks");
        }
    }
}
