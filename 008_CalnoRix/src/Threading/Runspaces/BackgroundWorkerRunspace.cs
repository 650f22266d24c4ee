using System;
using System.Collections.Generic;
using System.Threading;

namespace CalnoRix.Threading.Runspaces
{
    /// <summary>
    /// Runs its jobs one after another on one background thread, in the order they were queued.
    /// Child runspaces (CreateChildRunspace) share that thread: whenever it is free it takes the
    /// next job of the runspace with the lowest Priority number that has one waiting. Timed jobs
    /// join the queue when their timer is due. With SingleConcurrentJob a job that is already
    /// waiting or running is not queued again.
    /// </summary>
    public class BackgroundWorkerRunspace : TimerRunspace
    {
        private readonly Worker _worker;
        private readonly bool _ownsWorker;
        private readonly LinkedList<Job> _queue = new LinkedList<Job>();
        private Job _running;
        private bool _suspended;

        public BackgroundWorkerRunspace()
        {
            _worker = new Worker();
            _ownsWorker = true;
            _worker.Join(this);
        }

        private BackgroundWorkerRunspace(Worker worker)
        {
            _worker = worker;
            _worker.Join(this);
        }

        public int Priority { get; set; }

        public bool SingleConcurrentJob { get; set; }

        /// <summary>
        /// The named processor-core set (CPUSetTaskFactory) this runspace's jobs run on; null runs
        /// them unpinned.
        /// </summary>
        public string CPUSetKey { get; set; }

        /// <summary>
        /// The jobs of this runspace waiting for the thread.
        /// </summary>
        public int Count
        {
            get
            {
                lock (_worker.Lock)
                    return _queue.Count;
            }
        }

        /// <summary>
        /// A runspace of the given name that runs on this runspace's thread.
        /// </summary>
        public Runspace CreateChildRunspace(string name)
        {
            var child = new BackgroundWorkerRunspace(_worker);
            child.Name = name;
            RunspaceFactory.Add(child);
            return child;
        }

        /// <summary>
        /// Takes the waiting jobs that match out of the queue; they do not run.
        /// </summary>
        public void Clear(Predicate<Job> match)
        {
            lock (_worker.Lock)
            {
                var node = _queue.First;
                while (node != null)
                {
                    var next = node.Next;
                    if (match(node.Value))
                        _queue.Remove(node);
                    node = next;
                }
            }
        }

        public void Clear()
        {
            Clear(job => true);
        }

        /// <summary>
        /// While suspended, jobs are still queued but the worker takes none of them; Resume lets
        /// it go on with the queue.
        /// </summary>
        public void Suspend()
        {
            lock (_worker.Lock)
                _suspended = true;
        }

        public void Resume()
        {
            lock (_worker.Lock)
            {
                _suspended = false;
                Monitor.PulseAll(_worker.Lock);
            }
        }

        protected override void DoQueue(Job job)
        {
            lock (_worker.Lock)
            {
                if (SingleConcurrentJob && (_running == job || _queue.Contains(job)))
                    return;
                _queue.AddLast(job);
                Monitor.PulseAll(_worker.Lock);
            }
        }

        /// <summary>
        /// A due timer queues the job rather than running it on the timer's thread.
        /// </summary>
        protected override void TimerElapsed(object state)
        {
            Job job = (Job)state;
            if (job.IsAborted || job.IsSuspended)
                return;
            DoQueue(job);
        }

        protected override void OnJobRemoved(Job job)
        {
            lock (_worker.Lock)
                _queue.Remove(job);
        }

        protected override void OnDisposing(bool managed)
        {
            base.OnDisposing(managed);
            lock (_worker.Lock)
                _queue.Clear();
            _worker.Leave(this, _ownsWorker);
        }

        private class Worker
        {
            public readonly object Lock = new object();
            private readonly List<BackgroundWorkerRunspace> _members = new List<BackgroundWorkerRunspace>();
            private Thread _thread;
            private bool _stopped;

            public void Join(BackgroundWorkerRunspace runspace)
            {
                lock (Lock)
                {
                    _members.Add(runspace);
                    if (_thread == null)
                    {
                        _thread = new Thread(Loop);
                        _thread.IsBackground = true;
                        _thread.Name = "BackgroundWorkerRunspace";
                        _thread.Start();
                    }
                }
            }

            public void Leave(BackgroundWorkerRunspace runspace, bool stop)
            {
                lock (Lock)
                {
                    _members.Remove(runspace);
                    if (stop)
                        _stopped = true;
                    Monitor.PulseAll(Lock);
                }
            }

            private void Loop()
            {
                while (true)
                {
                    BackgroundWorkerRunspace owner = null;
                    Job job = null;
                    lock (Lock)
                    {
                        while (!_stopped && !TryTake(out owner, out job))
                            Monitor.Wait(Lock);
                        if (_stopped)
                            return;
                        owner._running = job;
                    }

                    try
                    {
                        if (!job.IsAborted && !job.IsSuspended)
                        {
                            if (string.IsNullOrEmpty(owner.CPUSetKey))
                                Invoke(job);
                            else
                                CPUSetTaskFactory.Factory.GetTaskRunner(owner.CPUSetKey, false).Run(() => Invoke(job));
                        }
                    }
                    finally
                    {
                        lock (Lock)
                            owner._running = null;
                    }
                }
            }

            private bool TryTake(out BackgroundWorkerRunspace owner, out Job job)
            {
                owner = null;
                foreach (var member in _members)
                {
                    if (!member._suspended && member._queue.Count > 0 && (owner == null || member.Priority < owner.Priority))
                        owner = member;
                }
                if (owner == null)
                {
                    job = null;
                    return false;
                }
                job = owner._queue.First.Value;
                owner._queue.RemoveFirst();
                return true;
            }
        }
    }
}
