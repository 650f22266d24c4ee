using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace CalnoRix.ZalriVio.Client.Throttling
{
    /// <summary>
    /// Tasks whose AsyncState is a TPartition run one at a time per partition, in submission order;
    /// tasks without one go straight to the concurrency-limited base scheduler.
    /// </summary>
    public class PartitionedTaskFactory<TPartition> : IPartitionedTaskFactory<TPartition>, IPartitionedTaskFactory, IDisposable, IPartitionedTaskSchedulerInfo
    {
        #region - Class Definitions -

        public class PartitionedTaskScheduler : LimitedConcurrencyLevelTaskScheduler
        {
            #region Class for PartitionQueue2

            /// <summary>
            /// Represents a queue of pending work on a particular partition.
            /// </summary>
            private class PartitionQueue2
            {
                /// <summary>
                /// Stores the backlog of tasks to be executed for this partition in a first-in-first-out queue.
                /// </summary>
                public LinkedList<Task> tasks = new LinkedList<Task>();

                /// <summary>
                /// A partition ID for this partition.
                /// </summary>
                public TPartition partition;

                /// <summary>
                /// The task currently handed to the underlying scheduler for this partition, or null
                /// once all known tasks have been processed.
                /// </summary>
                public Task activeTask;

                /// <summary>
                /// Constructs the queue of backlogged work.
                /// </summary>
                /// <param name="partitionId">The partition identifier.</param>
                public PartitionQueue2(TPartition partitionId)
                {
                    partition = partitionId;
                }

                /// <summary>
                /// Adds the task to the backlog.
                /// </summary>
                /// <param name="task">The task being queued.</param>
                /// <param name="poolLogger">The pool logger used to track tasks.</param>
                /// <returns>True if the scheduler should enter this entry in its queue; otherwise, false.</returns>
                public bool EnqueueTask(Task task, IPartitionedPoolLogger poolLogger)
                {
                    if (poolLogger != null)
                        poolLogger.IncrementWaitingCount(1);

                    // Only one task per partition may be handed to the base scheduler at a time;
                    // activeTask marks that slot, and a non-null value means later tasks must wait
                    // in the backlog.
                    if (activeTask == null)
                    {
                        if (tasks.Count > 0)
                        {
                            // A backlog can be non-empty while activeTask is null after RemoveTask
                            // cleared the slot, so the oldest live backlog entry takes the slot
                            // before the new task, keeping submission order.
                            Task aTask = ExtractNextTaskInBacklog(poolLogger);

                            if (aTask != null)
                            {
                                // The returned true makes the caller dispatch activeTask (the
                                // older backlog entry), not the task passed in, which stays queued
                                // behind it.
                                activeTask = aTask;

                                // There's a task (it may be already running):
                                var storedEntry = tasks.AddLast(task);

                                // The scheduler should add the stored entry
                                return true;
                            }
                        }

                        // No task associated with that partition:
                        activeTask = task;

                        // The scheduler should add the new task
                        return true;
                    }

                    // There's a task in the backlog already; this has been queued
                    // to TaskScheduler. The scheduler should forget about it.
                    tasks.AddLast(task);

                    // False tells DoQueueTask not to dispatch; the completion callback of the
                    // active task will pull this one from the backlog later.
                    return false;
                }

                /// <summary>
                /// Checks whether the specified task is associated with this partition. If so, it is marked as complete.
                /// </summary>
                /// <param name="task">The task that completed.</param>
                /// <param name="poolLogger">The pool logger used to track tasks.</param>
                /// <returns>The next task in the series, if any; otherwise null.</returns>
                public Task DequeueNext(Task task, IPartitionedPoolLogger poolLogger)
                {
                    // Only the completion of the task holding the slot may advance the partition;
                    // a stale completion (for example after RemoveTask) changes nothing.
                    if (activeTask != task)
                        return null;

                    activeTask = ExtractNextTaskInBacklog(poolLogger);

                    return activeTask;
                }

                /// <summary>
                /// Retrieves the next undispatched task, if any, stored in the backlog.
                /// </summary>
                /// <param name="poolLogger">The pool logger used to track tasks.</param>
                /// <returns>The next task if available; otherwise null.</returns>
                private Task ExtractNextTaskInBacklog(IPartitionedPoolLogger poolLogger)
                {
                    // Entries that already started or finished elsewhere, such as by being
                    // inlined, are dropped and their waiting count undone, so the loop keeps going
                    // until it finds one still pending or the backlog is empty.
                    while (tasks.Count > 0)
                    {
                        // Take the first entry from the backlog
                        var backlogEntry = tasks.First;
                        tasks.RemoveFirst();

                        // Protect against this task going to the completed state while it's sitting in the queue
                        bool found = false;
                        var status = backlogEntry.Value.Status;
                        if (status == TaskStatus.Running ||
                            status == TaskStatus.RanToCompletion ||
                            status == TaskStatus.Faulted ||
                            status == TaskStatus.Canceled)
                        {
                            if (poolLogger != null)
                                poolLogger.IncrementWaitingCount(-1);
                        }
                        else
                            found = true;

                        // Return it if it's ok
                        if (found)
                            return backlogEntry.Value;
                    }

                    return null;
                }

                /// <summary>
                /// Removes the specified task from this partition if it is still queued.
                /// </summary>
                /// <param name="task">The task being searched.</param>
                /// <returns>True if the task is found in the queue; otherwise, false.</returns>
                public bool RemoveTask(Task task)
                {
                    // Clearing the slot does not dispatch the next backlog entry; that happens on
                    // the next EnqueueTask for this partition.
                    if (activeTask == task)
                    {
                        activeTask = null;
                        return true;
                    }
                    else
                    {
                        return tasks.Remove(task);
                    }
                }

                /// <summary>
                /// Copies the work currently queued for this partition; used for debugging.
                /// </summary>
                /// <param name="list">The pending tasks in the backlog.</param>
                public void CopyTasksTo(List<Task> list)
                {
                    if (activeTask != null)
                        list.Add(activeTask);

                    list.AddRange(tasks);
                }

                /// <summary>
                /// Returns true if there is no work to do for this partition.
                /// </summary>
                /// <returns>True if there is no work to do and the partition can be removed.</returns>
                public bool IsEmpty()
                {
                    return (activeTask == null) && (tasks.Count == 0);
                }
                /// <summary>
                /// Returns the count of active tasks
                /// </summary>
                public int GetTaskCount()
                {
                    // Counts the dispatched task as well as the backlog, so a partition with one
                    // running task and two waiting reports 3.
                    return tasks.Count + (null != activeTask ? 1 : 0);
                }
            }
            #endregion - #region Class for PartitionQueue2 -

            // Indexes that store tasks running for each partition indexed by TPartition
            private Dictionary<TPartition, PartitionQueue2> _tasksPendingExecution;

            private IPartitionedPoolLogger _partitionPoolLogger;

            /// <summary>
            /// Constructs the partitioned scheduler.
            /// </summary>
            /// <param name="maxDegreeOfParallelism">The maximum number of concurrent tasks.</param>
            public PartitionedTaskScheduler(int maxDegreeOfParallelism)
                : base(maxDegreeOfParallelism)
            {
                _tasksPendingExecution = new Dictionary<TPartition, PartitionQueue2>();
            }

            /// <summary>
            /// Gets or sets the logger for this pool instance.
            /// </summary>
            public IPartitionedPoolLogger PartitionLogger
            {
                get { return _partitionPoolLogger; }
                set { Logger = value; _partitionPoolLogger = value; }
            }

            protected override void DoQueueTask(Task task)
            {
                TPartition tPartition;
                try
                {
                    // Partitioning is decided by the runtime type of AsyncState;
                    // StartPartitionedTask passes the partition as state, so other tasks bypass
                    // ordering.
                    if (task.AsyncState is TPartition)
                        tPartition = (TPartition) task.AsyncState;
                    else
                    {
                        base.DoQueueTask(task);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    throw new ArgumentException(
                        "Partition object was not passed correctly.", ex);
                } // should never happen

                // Retrieve the task queue indicated by the partition:
                bool shouldQueueThisTask = false;
                Task nextTask = null;
                PartitionQueue2 pendingExecution;
                // The dictionary doubles as the lock for every partition queue, so EnqueueTask,
                // DequeueNext and the removals never overlap.
                lock (_tasksPendingExecution)
                {
                    // Get the specific queue for this partition:
                    if (!_tasksPendingExecution.TryGetValue(tPartition, out pendingExecution))
                    {
                        // No task queue exists for this partition, so start one up:
                        pendingExecution = new PartitionQueue2(tPartition);
                        _tasksPendingExecution[tPartition] = pendingExecution;

                        // add partition to meter
                        if (_partitionPoolLogger != null)
                            _partitionPoolLogger.IncrementPartitions(1);
                    }

                    // Add the task to the partition's queue; it tells whether this scheduler should run the active task now
                    shouldQueueThisTask = pendingExecution.EnqueueTask(task, _partitionPoolLogger);
                    // Read inside the lock because EnqueueTask may have chosen an older backlog
                    // entry rather than the new task.
                    nextTask = pendingExecution.activeTask;
                }

                // queue the self-replication task
                if (shouldQueueThisTask)
                    QueueSelfReplicator(nextTask, pendingExecution);
            }

            /// <summary>
            /// Runs the specified task, and sets its continuation to
            /// insert itself into the backlog as the next thing for this partition to do.
            /// </summary>
            /// <param name="task">The task to execute.</param>
            /// <param name="queue">The partition queue.</param>
            private void QueueSelfReplicator(Task task, PartitionQueue2 queue)
            {
                // Each dispatched task leaves the waiting count here, balancing the increment made
                // when it was enqueued.
                if (_partitionPoolLogger != null)
                    _partitionPoolLogger.IncrementWaitingCount(-1);

                base.DoQueueTask(task);     // queue the task to the underlying limited concurrency scheduler

                // The continuation runs once the task finishes, in any state, and chains the
                // partition's next task, so one partition never has two tasks in the base
                // scheduler.
                task.GetAwaiter().OnCompleted(() =>
                {
                    Task next = null;
                    lock (_tasksPendingExecution)
                    {
                        next = queue.DequeueNext(task, _partitionPoolLogger);
                        if (next == null)
                        {
                            // The queue is removed only when both slot and backlog are empty; a
                            // new task for this partition then creates a fresh queue and partition
                            // count.
                            if (queue.IsEmpty())
                            {
                                // Done being scheduler for this partition, and there's no implicit task.
                                // This will mark the scheduler for this partition as not being busy,
                                // and the next time new work comes for this partition, we'll start it back up.
                                _tasksPendingExecution.Remove(queue.partition);

                                // remove partition from meter
                                if (_partitionPoolLogger != null)
                                    _partitionPoolLogger.IncrementPartitions(-1);
                            }
                        }
                    }

                    // Process the work outside of the lock ... if we have work to do
                    if (next != null)
                        QueueSelfReplicator(next, queue);
                });
            }

            /// <summary>
            /// Retrieves the queue to each partition.
            /// </summary>
            /// <param name="list">The lists of tasks to retrieve.</param>
            protected override void FillScheduledTasks(List<Task> list)
            {
                base.FillScheduledTasks(list);
                lock (_tasksPendingExecution)
                {
                    foreach (PartitionQueue2 queue in _tasksPendingExecution.Values)
                    {
                        queue.CopyTasksTo(list);
                    }
                }
            }

            /// <summary>
            /// Attempts to dequeue a specified task if queued.
            /// </summary>
            /// <param name="task">The task to dequeue.</param>
            /// <returns>True if the task was retrieved; otherwise, false.</returns>
            protected override bool TryDequeueScheduledTask(Task task)
            {
                // Check first for implicit tasks, by delegating to the underlying implementation:
                if (base.TryDequeueScheduledTask(task))
                    return true;
                else
                {
                    // Now check for explicit tasks, by inspecting each queue and iterating over their contents:
                    lock (_tasksPendingExecution)
                    {
                        // Stops at the first queue holding the task, since a task lives in at most
                        // one partition.
                        foreach (PartitionQueue2 queue in _tasksPendingExecution.Values)
                            if (queue.RemoveTask(task))
                                return true;
                    }

                    // Wasn't there! Therefore cannot be dequeued.
                    return false;
                }
            }

            /// <summary>
            /// Returns the pending tasks.
            /// </summary>
            /// <returns>The pending tasks.</returns>
            public PendingTasksInfo GetPendingTasksInfo()
            {
                PendingTasksInfo pendingTasksInfo = new PendingTasksInfo();

                try
                {
                    lock (_tasksPendingExecution)
                    {
                        // This counts partitions, not tasks, although the field is named
                        // WaitingTasks; PendingTasks excludes each partition's active task.
                        pendingTasksInfo.WaitingTasks = _tasksPendingExecution.Count;
                        foreach (PartitionQueue2 queue in _tasksPendingExecution.Values)
                        {
                            pendingTasksInfo.PendingTasks += queue.tasks.Count;
                        }
                    }
                }
                catch
                {
                }

                return pendingTasksInfo;
            }

            /// <summary>
            /// Returns pool state
            /// </summary>
            public override PoolState GetPoolState()
            {
                PoolState state = base.GetPoolState();

                var poolState = new PartitionedPoolState
                {
                    ExecutionQueueSize = state.ExecutionQueueSize,
                    QueueOrRunning = state.QueueOrRunning,
                    Running = state.Running
                };
                lock (_tasksPendingExecution)
                {
                    poolState.Partitions = _tasksPendingExecution.Count;
                    // Unlike PendingTasks, this includes each partition's active task through
                    // GetTaskCount.
                    poolState.WaitingCount =
                        _tasksPendingExecution.Values.Select(c => c.GetTaskCount()).Sum();
                }

                return poolState;
            }
        }
        #endregion - #region - Class Definitions -



        #region - Class Variables -
        private TaskFactory _tf;
        private string _name;
        #endregion - #region - Class Variables -

        #region - CTors - Dtors -

        /// <summary>
        /// With a non-empty name, machine settings can override the thread count and the
        /// thread-pool choice before the scheduler is built.
        /// </summary>
        public PartitionedTaskFactory(int concurrentThreads = 100, string name = null)
        {
            var windowsUserCanUseThreadPool = false;
            _name = name;

            RetrievePerformanceSettingsFromRegistry(ref concurrentThreads, ref windowsUserCanUseThreadPool);
            this.schedular = new PartitionedTaskScheduler(concurrentThreads);
            schedular.UseThreadPool = windowsUserCanUseThreadPool;
            // Every task from this factory uses the partitioned scheduler, so the partition passed
            // as state controls ordering.
            this._tf = new TaskFactory(schedular);
            Id = Guid.NewGuid();
            this.Regulator = new SuplierRateRegualtor(this);
        }
        #endregion - #region - // CTors - Dtors -

        #region - Class Properties -

        public PartitionedTaskScheduler schedular { get; private set; }

        /// <summary>
        /// Gets or sets the logger for this pool instance.
        /// </summary>
        public IPartitionedPoolLogger Logger
        {
            get { return schedular.PartitionLogger; }
            set { schedular.PartitionLogger = value; }
        }

        #endregion - #region - Class Properties -

        /// <summary>
        /// Retrieves performance configuration parameters from the registry
        /// </summary>
        /// <param name="concurrentThreads"></param>
        /// <param name="useThreadPool"></param>
        private void RetrievePerformanceSettingsFromRegistry(ref int concurrentThreads, ref bool useThreadPool)
        {
            if (string.IsNullOrEmpty(_name))
                return;

            try
            {
                // Settings are per named queue; a missing key keeps the defaults.
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalnoRix\ZalriVio\ActivityQueue\" + _name))
                {
                    if (null != key)
                    {
                        // A missing Threads value keeps the argument; UseThreadPool defaults to 1,
                        // so the thread pool is used unless it is set to another number.
                        concurrentThreads = Convert.ToInt32(key.GetValue("Threads", concurrentThreads));
                        // Any read or conversion failure is swallowed in the catch below, so the
                        // values read before it remain and the rest keep their defaults.
                        useThreadPool = (Convert.ToInt32(key.GetValue("UseThreadPool", 1)) == 1);
                    }
                }
            }
            catch
            {
            }
        }
        public int ConcurrentThreads
        {
            get { return schedular.MaximumConcurrencyLevel; }
            set
            {
                schedular.ChangeConcurrencyLevel(value);
            }
        }
        #region - Class Methods -

        public Task StartNew<T>(TPartition partition, Action<T> action, T state)
        {
            // The partition becomes the task's AsyncState; the caller's state is captured by the
            // lambda instead, because AsyncState must hold the partition.
            return
                StartPartitionedTask(partition,
                         tt => action((T) state),
                         CancellationToken.None);
        }

        public Task StartNew<T>(TPartition partition, Action<T> action, T state, CancellationToken cancellationToken)
        {
            return
                 StartPartitionedTask(partition,
                         tt => action((T) state),
                         cancellationToken);
        }

        public Task StartNew(TPartition partition, Action action)
        {
            return
                 StartPartitionedTask(partition,
                         tt => action(),
                         CancellationToken.None);
        }

        public void StartNew(TPartition partition, Action action, CancellationToken cancellationToken)
        {
            var result =
                 StartPartitionedTask(partition,
                         tt => action(),
                         cancellationToken);
        }

        /// <summary>
        /// A user action has no partition, so it goes straight to the concurrency-limited
        /// scheduler; a follow-up action that its controller hands back is queued after it.
        /// </summary>
        public void StartNew(UserAction task)
        {
            Regulator.Increment();
            _tf.StartNew(() =>
            {
                try
                {
                    if (!task.cancel.IsCancellationRequested)
                        task.action();
                }
                finally
                {
                    Regulator.Decrement();
                    UserAction next = task.Controller?.Dequeue(task);
                    if (next != null)
                        StartNew(next);
                }
            });
        }

        private Task StartPartitionedTask(TPartition partition, Action<object> action, CancellationToken cancellationToken)
        {
            return this._tf.StartNew(action, partition, cancellationToken);
        }


        public PartitionedPoolState GetStatus()
        {
            return schedular.GetPoolState() as PartitionedPoolState;
        }
        #endregion - #region - Class Methods -

        #region - Implementation of IDisposable -

        public void Dispose()
        {
        }
        #endregion - #region - // Implementation of IDisposable -

        public bool IsWorkerThread(int managedThreadId)
        {
            return false;
        }

        public SuplierRateRegualtor Regulator { get; private set; }
        public Guid Id { get; set; }
    }


    [DataContract]
    public class PartitionedPoolState : PoolState
    {
        public PartitionedPoolState()
        {
        }

        [DataMember]
        public int Partitions { get; set; }

        [DataMember]
        public int WaitingCount { get; set; }
    }
}
