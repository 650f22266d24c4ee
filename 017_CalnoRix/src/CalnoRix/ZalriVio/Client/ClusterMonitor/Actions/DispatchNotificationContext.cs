/*
 * Holds the state of one background notification dispatch: the completion and failure callbacks,
 * the cancellation token shared with the sending loop, and a retry counter. The sender calls
 * ReportException after each failed attempt and ReportCompleted at the end. Callers register
 * callbacks through the chainable OnComplete and OnFailure.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor.Actions
{
    public class DispatchNotificationContext
    {
        private Action<bool, string> _onCompleteAction;
        private Action<Exception, string> _onFailureAction;

        CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private bool _isComplete;
        private bool _result;
        private string _url;
        private int _retryCount;
        private int _maxRetryCount = 1;
        private bool _cancelled;

        public DispatchNotificationContext() { }

        public int RetryCount
        {
            get => _retryCount; private set => _retryCount = value;
        }

        public int MaxRetryCount { get => _maxRetryCount; set => _maxRetryCount = value; }

        public bool Cancelled => _cancelled;
        
        public CancellationToken CancellationToken => _cancellationTokenSource.Token;

        public DispatchNotificationContext OnComplete(Action<bool, string> callback)
        {            
            // The lock pairs with ReportCompleted so that a callback registered after completion
            // is replayed at once with the stored result and URL, rather than missed.
            lock (this)
            {
                _onCompleteAction = callback;
                if (_isComplete)
                {
                    ReportCompleted(_result, _url);
                }
            }
            return this;
        }

        public DispatchNotificationContext OnFailure(Action<Exception, string> callback)
        {
            _onFailureAction = callback;
            return this;
        }

        public void Cancel()
        {
            _cancellationTokenSource.Cancel();
            _cancelled = true;
        }


        public void ReportCompleted(bool result, string url)
        {
            lock (this)
            {
                _isComplete = true;
                _url = url;
                _result = result;

                // Any exception from the callback is swallowed, so it does not escape into the
                // dispatching task.
                try
                {
                    _onCompleteAction(result, url);
                }
                catch { }
            }
        }

        public void ReportException(Exception exp, string url)
        {
            // Cancels once failures exceed the limit. With the default MaxRetryCount of 1, the
            // first failure leaves RetryCount at 1 and allows a retry; the second makes it 2 and
            // cancels the token.
            RetryCount++;
            if (RetryCount > MaxRetryCount)
            {
                Cancel();
            }

            // The failure callback runs for every reported exception, not only the last one.
            _onFailureAction?.Invoke(exp, url);
        }
    }
}
