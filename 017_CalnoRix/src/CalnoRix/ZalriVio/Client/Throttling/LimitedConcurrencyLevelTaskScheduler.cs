using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CalnoRix.ZalriVio.Client.Throttling
{
    /// <summary>
    /// A task scheduler that runs at most a set number of tasks at once, in the order they were
    /// queued, on thread-pool threads or (without UseThreadPool) on threads of its own.
    /// </summary>
    public class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
    {
        [ThreadStatic]
        private static bool _currentThreadIsProcessingItems;

        private readonly LinkedList<Task> _tasks = new LinkedList<Task>();
        private int _maxDegreeOfParallelism;
        private int _delegatesQueuedOrRunning;
        private int _running;

        public LimitedConcurrencyLevelTaskScheduler(int maxDegreeOfParallelism)
        {
            if (maxDegreeOfParallelism < 1)
                throw new ArgumentOutOfRangeException(nameof(maxDegreeOfParallelism));
            _maxDegreeOfParallelism = maxDegreeOfParallelism;
            UseThreadPool = true;
        }

        public IPoolLogger Logger { get; set; }

        public bool UseThreadPool { get; set; }

        public sealed override int MaximumConcurrencyLevel => _maxDegreeOfParallelism;

        /// <summary>
        /// A higher level starts workers for the tasks already waiting; a lower one lets the
        /// running workers finish down to it.
        /// </summary>
        public void ChangeConcurrencyLevel(int maxDegreeOfParallelism)
        {
            if (maxDegreeOfParallelism < 1)
                return;

            lock (_tasks)
            {
                _maxDegreeOfParallelism = maxDegreeOfParallelism;
                for (int waiting = _tasks.Count; waiting > 0 && _delegatesQueuedOrRunning < _maxDegreeOfParallelism; waiting--)
                    StartWorker();
            }
        }

        protected sealed override void QueueTask(Task task)
        {
            DoQueueTask(task);
        }

        protected virtual void DoQueueTask(Task task)
        {
            lock (_tasks)
            {
                _tasks.AddLast(task);
                Logger?.IncrementExecutionWaitingList(1);
                if (_delegatesQueuedOrRunning < _maxDegreeOfParallelism)
                    StartWorker();
            }
        }

        private void StartWorker()
        {
            ++_delegatesQueuedOrRunning;
            Logger?.IncrementQueueOrRunning(1);
            if (UseThreadPool)
                ThreadPool.UnsafeQueueUserWorkItem(_ => ProcessTasks(), null);
            else
                new Thread(ProcessTasks) { IsBackground = true }.Start();
        }

        private void ProcessTasks()
        {
            _currentThreadIsProcessingItems = true;
            try
            {
                while (true)
                {
                    Task item;
                    lock (_tasks)
                    {
                        if (_tasks.Count == 0 || _delegatesQueuedOrRunning > _maxDegreeOfParallelism)
                        {
                            --_delegatesQueuedOrRunning;
                            Logger?.IncrementQueueOrRunning(-1);
                            break;
                        }

                        item = _tasks.First.Value;
                        _tasks.RemoveFirst();
                        Logger?.IncrementExecutionWaitingList(-1);
                    }

                    Execute(item);
                }
            }
            finally
            {
                _currentThreadIsProcessingItems = false;
            }
        }

        private void Execute(Task task)
        {
            Interlocked.Increment(ref _running);
            Logger?.IncrementRunning(1);
            try
            {
                TryExecuteTask(task);
            }
            finally
            {
                Interlocked.Decrement(ref _running);
                Logger?.IncrementRunning(-1);
                Logger?.IncrementExecutedItems(1);
            }
        }

        protected sealed override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            if (!_currentThreadIsProcessingItems)
                return false;

            if (taskWasPreviouslyQueued && !TryDequeue(task))
                return false;

            return TryExecuteTask(task);
        }

        protected override bool TryDequeue(Task task)
        {
            return TryDequeueScheduledTask(task);
        }

        protected virtual bool TryDequeueScheduledTask(Task task)
        {
            lock (_tasks)
            {
                if (!_tasks.Remove(task))
                    return false;
                Logger?.IncrementExecutionWaitingList(-1);
                return true;
            }
        }

        protected sealed override IEnumerable<Task> GetScheduledTasks()
        {
            var list = new List<Task>();
            FillScheduledTasks(list);
            return list;
        }

        protected virtual void FillScheduledTasks(List<Task> list)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.TryEnter(_tasks, ref lockTaken);
                if (!lockTaken)
                    throw new NotSupportedException();
                list.AddRange(_tasks);
            }
            finally
            {
                if (lockTaken)
                    System.Threading.Monitor.Exit(_tasks);
            }
        }

        public virtual PoolState GetPoolState()
        {
            lock (_tasks)
            {
                return new PoolState
                {
                    ExecutionQueueSize = _tasks.Count,
                    QueueOrRunning = _delegatesQueuedOrRunning,
                    Running = _running
                };
            }
        }
    }
}
