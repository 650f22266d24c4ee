/*
 * Buffers records from any number of producer threads in a bounded queue and hands them to a
 * callback on one background task, pausing ThrottleDelay after each record.
 * HandleEventRecordWritten fills the queue, Start launches the consumer loop, and Stop cancels the
 * shared token source and waits for the loop to end. Start can then run again with a new token
 * source. The lock guards the delay value and the start and stop transitions.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.Core.Calnorix.EventHandling
{
	/// <summary>
	/// Queues records and processes them one at a time, waiting between records
	/// so that the UI does not freeze up because things are being done too fast.
	/// </summary>
	public class ThrottledEventProcessor<T> : IDisposable
	{
	    private readonly BlockingCollection<T> _eventQueue;
	    private readonly Action<T> _processEvent;
	    private readonly int _maxQueueSize;
	    /// <summary>
	    /// Replaced on each Start. Its token ends the consumer loop and also cancels a producer's
	    /// Add, so between Stop and the next Start, Add throws OperationCanceledException.
	    /// </summary>
	    private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
	    private Task _processingTask;
	    private TimeSpan _throttleDelay;
	    private readonly object _lock = new object();

	    public ThrottledEventProcessor(Action<T> processEvent, TimeSpan? throttleDelay = null, int maxQueueSize = 100)
	    {
	        _processEvent = processEvent ?? throw new ArgumentNullException(nameof(processEvent));
	        // The default of 20 ms limits throughput to about 50 records per second.
	        ThrottleDelay = throttleDelay ?? TimeSpan.FromMilliseconds(20);

	        if (maxQueueSize <= 0)
	            throw new ArgumentException("Queue size must be positive", nameof(maxQueueSize));

	        _maxQueueSize = maxQueueSize;
	        _eventQueue = new BlockingCollection<T>(new ConcurrentQueue<T>(), MaxQueueSize);
	    }

	    public event Action MaxQueueSizeReached;

	    public int MaxQueueSize => _maxQueueSize;

	    public TimeSpan ThrottleDelay
	    {
	        protected get
	        {
	            lock (_lock)
	                return _throttleDelay;
	        }
	        set
	        {
	            lock (_lock)
	                _throttleDelay = value;
	        }
	    }

	    public void HandleEventRecordWritten(object sender, T eventRecord)
	    {
	        // Check if queue is full before adding
	        if (_eventQueue.Count == MaxQueueSize)
	        {
	            // Raised just before an Add that will block until the consumer takes an item; the
	            // record is still queued, not dropped.
	            MaxQueueSizeReached?.Invoke();
	        }

	        _eventQueue.Add(eventRecord, _cancellationTokenSource.Token);
	    }

	    private async Task ProcessQueuedEventsWithThrottle(CancellationToken cancellationToken)
	    {
	        // TryTake with an infinite timeout waits for the next record. Cancellation throws
	        // OperationCanceledException instead of returning false, and that is how the loop
	        // ends.
	        while (_eventQueue.TryTake(out var eventRecord, Timeout.Infinite, cancellationToken))
	        {
	            _processEvent(eventRecord);
	            // Throttle the processing rate
	            await Task.Delay(ThrottleDelay, cancellationToken);
	        }
	    }

	    public void Start()
	    {
	        lock (_lock)
	        {
	            // A running loop is left alone, so repeated Start calls never create a second
	            // consumer.
	            if (_processingTask is { IsCompleted: false })
	                return;

	            _cancellationTokenSource = new CancellationTokenSource();
	            _processingTask = Task.Run(() => 
	                ProcessQueuedEventsWithThrottle(_cancellationTokenSource.Token));
	        }
	    }

	    public void Stop()
	    {
	        lock (_lock)
	        {
	            // A source that is already cancelled returns early, so a second Stop, including
	            // the one from Dispose, does nothing.
	            if (_cancellationTokenSource is not { IsCancellationRequested: false })
	                return;

	            _cancellationTokenSource.Cancel();
	            try
	            {
	                // Wait reports the loop's cancellation as an AggregateException, which is
	                // filtered below. An exception from the callback is rethrown to the caller of
	                // Stop.
	                _processingTask?.Wait();
	            }
	            catch (AggregateException ex) when (ex.InnerException is OperationCanceledException)
	            {
	                // The processing task ends as cancelled.
	            }
	        }
	    }

	    public void Dispose()
	    {
	        Stop();
	        _cancellationTokenSource.Dispose();
	        _eventQueue.Dispose();
	    }
	}
}
