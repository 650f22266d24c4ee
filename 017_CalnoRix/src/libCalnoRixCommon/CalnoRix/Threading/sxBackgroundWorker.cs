using System;
using System.Collections.Generic;
using System.Threading;

namespace libCalnoRixCommon.CalnoRix.Threading
{
    /// <summary>
    /// One background thread that runs the requests added to it, one at a time, in the order
    /// they were added. ExecutingItem and ItemExecuted are raised on that thread around each run.
    /// Requests still waiting when the worker is disposed never run.
    /// </summary>
    public class sxBackgroundWorker : IDisposable
    {
        private readonly Queue<sxExecutionRequest> _queue = new Queue<sxExecutionRequest>();
        private Thread _thread;
        private bool _disposed;

        public event EventHandler<ExecutingEventArgs> ExecutingItem;

        public event EventHandler<ExecutingEventArgs> ItemExecuted;

        public void Start()
        {
            lock (_queue)
            {
                if (_thread != null)
                    return;
                _thread = new Thread(Loop);
                _thread.IsBackground = true;
                _thread.Name = "sxBackgroundWorker";
                _thread.Start();
            }
        }

        public sxExecutionRequest Add(Delegate method, params object[] args)
        {
            var request = new sxExecutionRequest(method, args);
            lock (_queue)
            {
                if (_disposed)
                    throw new ObjectDisposedException("sxBackgroundWorker");
                _queue.Enqueue(request);
                Monitor.Pulse(_queue);
            }
            return request;
        }

        private void Loop()
        {
            while (true)
            {
                sxExecutionRequest request;
                lock (_queue)
                {
                    while (!_disposed && _queue.Count == 0)
                        Monitor.Wait(_queue);
                    if (_disposed)
                        return;
                    request = _queue.Dequeue();
                }

                var e = new ExecutingEventArgs(request);
                ExecutingItem?.Invoke(this, e);
                request.Run();
                ItemExecuted?.Invoke(this, e);
            }
        }

        public void Dispose()
        {
            lock (_queue)
            {
                _disposed = true;
                _queue.Clear();
                Monitor.PulseAll(_queue);
            }
        }
    }
}
