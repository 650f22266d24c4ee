/*
 * Runs queued UserAction delegates on a set of threads created by the pool, all pulling from one
 * shared FIFO queue. StartNew counts an item in the regulator and the logger and enqueues it. Each
 * worker loops in threadBody, blocking in TaskQueue.TakeNext on its own ResetEvent until Enqueue
 * wakes it, then runs the item through TaskBody. Workers and queue share a generation number,
 * cycle: Recycle bumps it so the current workers exit, waits for the worker set to empty, then
 * starts a fresh set. Dispose sets the flag that ends every worker loop and wakes blocked workers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.Threading;

namespace CalnoRix.ZalriVio.Client.Throttling
{
    /// <summary>
    /// Represents a thread pool that allows running a configurable number of threads, where
    /// calls to queue work items require not only a delegate but a partition name as well.
    /// Queued work items must await an execution slot in their partition, thus on any
    /// particular partition, no more than a configurable number of work items are
    /// executing at any given moment
    /// </summary>
    public class PartitionedThreadPool<TPartition>: IPartitionedTaskFactory<TPartition>, IDisposable, IPartitionedPoolLogger
    {
        /// <summary>
        /// Static log4net logger, used only to record exceptions thrown by user delegates in
        /// TaskBody.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger("LaunchTime");

        private IPartitionedPoolLogger _logger;
        public IPartitionedPoolLogger Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        /// <summary>
        /// Created last in the constructor; StartNew increments it and TaskBody decrements it once
        /// per item, whether or not the delegate ran.
        /// </summary>
        private SuplierRateRegualtor _regulator;
        public SuplierRateRegualtor Regulator
        {
            get { return _regulator; }
            private set { _regulator = value; }
        }

        private TaskQueue<UserAction> _queues;
        private ITaskRunner _taskRunner;
        private Guid _id;

        /// <summary>
        /// Target worker count; only the constructor and Recycle turn it into threads.
        /// </summary>
        private int maxConcurrentTasks;
        private string _name;
        /// <summary>
        /// Volatile so the worker loops see Dispose without taking a lock.
        /// </summary>
        private volatile bool pool_disposed = false;
        private EventHandler<ThreadExitEventArgs> _WorkerThreadExited;
        /// <summary>
        /// Current worker generation, matching the queue's last NextCycle value; a worker whose own
        /// Cycle differs stops once it finds the queue empty.
        /// </summary>
        private volatile int cycle;

        public Guid Id
        {
            get { return _id; }
            private set { _id = value; }
        }

        /// <summary>
        /// Reads overrides from HKLM only when the pool has a name; any registry failure is
        /// swallowed and the values passed in stay as they were.
        /// </summary>
        private void updateSettingsFromRegistry(ref int maxThreads, ref bool useThreadPool, ref bool perfmon)
        {
            if (string.IsNullOrEmpty(_name))
                return;

            try
            {
                using (var key_global = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalnoRix\ZalriVio\ActivityQueue", false))
                {
                    if (key_global != null)
                    {
                        // A flag counts as set only when its value equals 1.
                        perfmon = Convert.ToInt32(key_global.GetValue("Perfmon", 0)) == 1;
                        useThreadPool = Convert.ToInt32(key_global.GetValue("UseThreadPool", 1)) == 1;

                    }
                }
            }
            catch
            {
            }
           
            try
            {
               
                // The per-pool subkey is read after the global key, so its UseThreadPool overrides
                // the global one; Threads falls back to the current value when absent.
                using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(string.Format(@"SOFTWARE\CalnoRix\ZalriVio\ActivityQueue\{0}", _name), false))
                {
                    if (key != null)
                    {
                        maxThreads = Convert.ToInt32(key.GetValue("Threads", maxThreads));
                        useThreadPool = Convert.ToInt32(key.GetValue("UseThreadPool", 1)) == 1;
                        
                    }
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Creates a new thread pool
        /// </summary>
        /// <param name="optimizeDefaultCoreUsage">whether to attempt to free one core for use by the application, and others on the system</param>
        /// <param name="name">if non-null creates a performance counter of the PerformanceCounterCategoryType.MultiInstance with the name provided</param>
        /// <param name="l">the logger to use; when null a default logger is created</param>
        /// <param name="concurrentThreads">get the number of concurrent threads</param>
        public PartitionedThreadPool(bool optimizeDefaultCoreUsage, string name = null, IPartitionedPoolLogger l = null, int concurrentThreads = -1)
        {
            // Thread count is resolved in order: caller value, else ProcessorCount, then the
            // registry, then capped at the runner's TotalCores. Example: -1 on 8 processors gives
            // 8, registry Threads=16 raises it to 16, and TotalCores of 6 caps it at 6.
            if (concurrentThreads <= 0)
                concurrentThreads = Environment.ProcessorCount;

            if (concurrentThreads <= 0)
                concurrentThreads = 1;

            bool useThreadPool = true;

            _name = name;

            // Initiate internal queues
            _queues = new TaskQueue<UserAction>();

            bool perfmon = false;

            updateSettingsFromRegistry(ref concurrentThreads, ref useThreadPool, ref perfmon);

            _logger = l;
            if (l == null)
            {
                // A performance-counter logger needs a name, so unnamed pools fall back to
                // ResourcePoolLogger even when Perfmon is on.
                if (perfmon && !string.IsNullOrEmpty(name))
                    _logger = new PartitionPoolLogger(_name);
                else
                    _logger = new ResourcePoolLogger(_name);
            }

            // Initiate Task runner
            _taskRunner = CPUSetTaskFactory.Factory.GetTaskRunner(_name ?? string.Empty, optimizeDefaultCoreUsage);

            // Validate maximum concurrency
            if (concurrentThreads > _taskRunner.TotalCores)
                concurrentThreads = _taskRunner.TotalCores;

            maxConcurrentTasks = concurrentThreads;

            // Taking the first generation before creating threads lets each new WorkerThreadInfo
            // carry the same value the queue compares against.
            cycle = _queues.NextCycle();
            this.Id = Guid.NewGuid();

            // _threadPool is a field initializer, so it already exists here although it is
            // declared further down.
            _createNthread(maxConcurrentTasks, cycle);

            _regulator = new SuplierRateRegualtor(this);
        }


        /// <summary>
        /// Queues new work to the pool
        /// </summary>
        /// <param name="task">represents a delegate invoked on the partition selected</param>
        public void StartNew(UserAction task)
        {
            // Queue new task
            Regulator.Increment();
            // Waiting count goes up here and down in threadBody when a worker dequeues the item.
            _logger?.IncrementWaitingCount(1);
            _queues.Enqueue(task);
        }

        /// <summary>
        /// Gets the level of concurrency of this pool
        /// </summary>
        public int ConcurrentThreads
        {
            get { return maxConcurrentTasks; }
            set { ChangeConcurrencyLevel(value); }
        }

        /// <summary>
        /// Changes concurrency level: the number of work items that may be executing at any given point in time
        /// </summary>
        /// <param name="maxDegreeOfParallelism"></param>
        public void ChangeConcurrencyLevel(int maxDegreeOfParallelism)
        {
            // Only stores the value; the running threads are not changed until Recycle creates a
            // new set with this count.
            maxConcurrentTasks = maxDegreeOfParallelism;
        }

        /// <summary>
        /// Task body: Execute the delegate, then allow next task in current partition to run
        /// </summary>
        /// <param name="t"></param>
        void TaskBody(UserAction t)
        {
            try
            {
                // Check if this task has been cancelled before executing it
                if (!t.cancel.IsCancellationRequested)
                {
                    try
                    {
                        // Run user delegate
                        t.action();
                    }
                    catch (Exception e)
                    {
                        logger.Error($@"event_name=TryExecuteTaskFailed", e);
                    }
                }

            }
            finally
            {
                Regulator.Decrement();
            }

            UserAction nextT = t.Controller?.Dequeue(t);

            if (nextT != null)
            {
                StartNew(nextT);
            }
        }

        /// <summary>
        /// Entry point of each worker thread; the argument is the WorkerThreadInfo created for it
        /// in _createNthread.
        /// </summary>
        private void threadBody(object o)
        {
            WorkerThreadInfo winfo = (WorkerThreadInfo)o;
            // Pool is ThreadStatic, so this marks the current worker thread as belonging to this
            // pool.
            WorkerThreadInfo.Pool = this;

            winfo.StartSample = ThreadTimes.Current;
            _logger?.IncrementRunning(1);
            try
            {
                _taskRunner.Run(() =>
                {
                    while (!pool_disposed)
                    {
                        // Returns null when the queue is disposed or this worker's generation is
                        // stale and no item is waiting.
                        UserAction us = _queues.TakeNext(winfo);
                        
                        if (us != null && !pool_disposed)
                        {
                            _logger?.IncrementWaitingCount(-1);
                            TaskBody(us);
                            _logger?.IncrementExecutedItems(1);
                        }
                        else if (winfo.Cycle != cycle)
                            break;
                    }
                });
            }
            finally
            {
                _logger?.IncrementRunning(-1);

                // Removing itself is what lets Recycle's wait loop and ThreadCount see the worker
                // has gone.
                lock (_threadPool)
                {
                    _threadPool.Remove(winfo);
                }

                _threadExistEvent(winfo);
            }
        }

        private void _threadExistEvent(WorkerThreadInfo winfo)
        {
            // Copying the handler to a local keeps a concurrent unsubscribe from nulling it
            // between the check and the call.
            var e = _WorkerThreadExited;

            if (e != null)
            {
                // CPU time used by this thread since threadBody began, from the two ThreadTimes
                // samples.
                var times = ThreadTimes.Current - winfo.StartSample;

                e(this, new ThreadExitEventArgs { ThreadId = winfo.Id, CPUTime = times.TotalCPUTime });
            }
        }

        public event EventHandler<ThreadExitEventArgs> WorkerThreadExited
        {
            // Lock-free subscribe: combines the handler and retries with CompareExchange until no
            // other thread changed the field in between; remove does the same with
            // Delegate.Remove.
            add { EventHandler<ThreadExitEventArgs> prevHandler = this._WorkerThreadExited; EventHandler<ThreadExitEventArgs> currentHandler; EventHandler<ThreadExitEventArgs> newHandler; do { currentHandler = prevHandler; newHandler = (EventHandler<ThreadExitEventArgs>)Delegate.Combine(currentHandler, value); } while ((object)(prevHandler = Interlocked.CompareExchange<EventHandler<ThreadExitEventArgs>>(ref this._WorkerThreadExited, newHandler, currentHandler)) != (object)currentHandler); }
            remove { EventHandler<ThreadExitEventArgs> prevHandler = this._WorkerThreadExited; EventHandler<ThreadExitEventArgs> currentHandler; EventHandler<ThreadExitEventArgs> newHandler; do { currentHandler = prevHandler; newHandler = (EventHandler<ThreadExitEventArgs>)Delegate.Remove(currentHandler, value); } while ((object)(prevHandler = Interlocked.CompareExchange<EventHandler<ThreadExitEventArgs>>(ref this._WorkerThreadExited, newHandler, currentHandler)) != (object)currentHandler); }
        }

        /// <summary>
        /// The lock is held for the whole loop, so a new worker that exits at once still blocks in
        /// its finally until every thread of the batch is registered.
        /// </summary>
        private void _createNthread(int n, int cycle)
        {
            lock (_threadPool)
            {
                for (int i = 0; i < n; i++)
                {
                    WorkerThreadInfo i1 = new WorkerThreadInfo(cycle);

                    bool added = _threadPool.Add(i1);

                    Thread t = new Thread(threadBody);

                    if (!string.IsNullOrEmpty(_name))
                        t.Name = $"{_name}#{i1.Id}";

                    t.Start(i1);

                    // Set after Start, so IsWorkerThread can miss a worker for the brief moment
                    // before this assignment.
                    i1.ManagedThreadId = t.ManagedThreadId;
                }
            }
        }
        HashSet<WorkerThreadInfo> _threadPool = new HashSet<WorkerThreadInfo>();

        /// <summary>
        /// Replaces every worker with a new set. Advancing the generation and setting each worker's
        /// event wakes idle workers; TakeNext then sees the stale cycle and returns null. Busy
        /// workers keep taking items while the queue is non-empty and exit once it drains.
        /// </summary>
        public void Recycle()
        {
            List<WorkerThreadInfo> vals = new List<WorkerThreadInfo>();

            lock (_threadPool)
            {
                vals.AddRange(_threadPool);
            }

            int _cycle = _queues.NextCycle();

            cycle = _cycle;

            foreach (WorkerThreadInfo info in vals)
            {
                info.ResetEvent.Set();
            }

            // Spins without sleeping until every old worker has removed itself in threadBody's
            // finally.
            while (true)
            {
                lock (_threadPool)
                {
                    if (_threadPool.Count == 0)
                        break;
                }
            }

            // Exiting workers leave their events queued as waiters; clearing them stops Enqueue
            // from waking a thread that no longer exists.
            _queues.ClearWaiters();

            _createNthread(maxConcurrentTasks, _cycle);
        }

        public void Dispose()
        {
            pool_disposed = true;
            // Wakes blocked workers so they can observe pool_disposed and exit.
            _queues.Dispose();
        }

        /// <summary>
        /// Gets the current count of worker threads
        /// </summary>
        public int ThreadCount
        {
            get { lock (_threadPool) return _threadPool.Count; }
        }

        void IPartitionedPoolLogger.IncrementPartitions(int value)
        {
            _logger?.IncrementPartitions(value);
        }

        void IPartitionedPoolLogger.IncrementWaitingCount(int value)
        {
            _logger?.IncrementWaitingCount(value);
        }

        void IPoolLogger.IncrementQueueOrRunning(int value)
        {
            _logger?.IncrementQueueOrRunning(value);
        }

        void CalnoRix.ZalriVio.Client.Throttling.IPoolLogger.IncrementRunning(int value)
        {
            _logger?.IncrementRunning(value);
        }

        void CalnoRix.ZalriVio.Client.Throttling.IPoolLogger.IncrementExecutionWaitingList(int value)
        {
            _logger?.IncrementExecutionWaitingList(value);
        }

        void IPoolLogger.IncrementExecutedItems(int value)
        {
            _logger?.IncrementExecutedItems(value);
        }

        public bool IsWorkerThread(int managedThreadId)
        {
            lock (_threadPool)
                return _threadPool.Where(c => c.ManagedThreadId == managedThreadId).Count() > 0;
        }

        /// <summary>
        /// FIFO of work items plus a FIFO of idle workers' events; one lock, _locker, guards both
        /// queues.
        /// </summary>
        private class TaskQueue<_UserAction> : IDisposable
        {
            Queue<_UserAction> _queue;

            public TaskQueue()
            {
                _queue = new Queue<_UserAction>();
            }

            public void ClearWaiters()
            {
                _waiters.Clear();
            }

            int id_gen = 0;

            public int NextCycle()
            {
                // Atomic increment, so concurrent callers each get a distinct generation.
                return Interlocked.Increment(ref id_gen);
            }

            /// <summary>
            /// Queues the delegate to the internal queue, and wakes one waiting worker thread if there is any
            /// </summary>
            /// <param name="action"></param>
            public void Enqueue(_UserAction action)
            {
                try
                {

                    // Items enqueued after Dispose are silently dropped; exceptions below are also
                    // swallowed.
                    if (IsDisposed)
                        return;

                    ManualResetEvent waiter = null;

                    lock (_locker)
                    {
                        _queue.Enqueue(action);
                        if (_waiters.Count > 0)
                            waiter = _waiters.Dequeue();
                        else
                            return;
                    }

                    // Signals outside the lock; at most one idle worker is woken per item.
                    waiter.Set();
                }
                catch (Exception)
                {
                }
            }

            object _locker = new object();

            Queue<ManualResetEvent> _waiters = new Queue<ManualResetEvent>();

            public _UserAction TakeNext(WorkerThreadInfo info)
            {
                _UserAction _ua = default(_UserAction);

                bool wait_on_lock = true;

                ManualResetEvent _reset_event = info.ResetEvent;

                // Reset happens before the queue check, so a Set from Enqueue arriving after this
                // worker registers as a waiter is not lost and WaitOne returns at once.
                while (wait_on_lock && !IsDisposed)
                {
                    bool reset_res = _reset_event.Reset();

                    lock (_locker)
                    {
                        // Try to dequeue from internal queue
                        if (_queue.Count > 0)
                        {
                            _ua = _queue.Dequeue();
                            break;
                        }
                        else
                            _waiters.Enqueue(_reset_event);
                    }

                    // Checked after registering as a waiter so a recycled worker with an empty
                    // queue returns null instead of blocking.
                    if (info.Cycle != id_gen)
                    {
                        break;
                    }

                    bool wait_res = _reset_event.WaitOne();
                }

                return _ua;
            }

            public int Count
            {
                get
                {
                    var lockObj = _locker;
                    lock (lockObj)
                    {
                        return _queue.Count;
                    }
                }
            }

            volatile bool IsDisposed = false;

            public void Dispose()
            {
                // Set before waking waiters so woken threads leave the TakeNext loop instead of
                // waiting again.
                IsDisposed = true;

                lock (_locker)
                {
                    foreach (var t in _waiters)
                    {
                        t.Set();
                    }
                    _waiters.Clear();
                }
            }
        }
    }

    /// <summary>
    /// Payload of WorkerThreadExited: the exiting worker's Id and the CPU time it consumed.
    /// </summary>
    public class ThreadExitEventArgs : EventArgs
    {
        private int _threadId;
        private TimeSpan _CPUTime;

        public ThreadExitEventArgs()
        {
        }

        public int ThreadId
        {
            get { return _threadId; }
            set { _threadId = value; }
        }

        public TimeSpan CPUTime
        {
            get { return _CPUTime; }
            set { _CPUTime = value; }
        }


    }

    public class WorkerThreadInfo
    {
        /// <summary>
        /// Shared by all pools, so worker Ids are unique within the process.
        /// </summary>
        static int id_gen;

        public int Id;
        /// <summary>
        /// Per-worker event that TakeNext registers as a waiter and Enqueue, Recycle or Dispose
        /// set.
        /// </summary>
        public ManualResetEvent ResetEvent;

        public ThreadTimes StartSample;

        public int Cycle;

        public int ManagedThreadId;

        public WorkerThreadInfo(int cycle)
        {
            Id = Interlocked.Increment(ref id_gen);

            ResetEvent = new ManualResetEvent(false);
            Cycle = cycle;
        }

        [ThreadStatic]
        public static IPartitionedTaskFactory Pool;
    }
}
