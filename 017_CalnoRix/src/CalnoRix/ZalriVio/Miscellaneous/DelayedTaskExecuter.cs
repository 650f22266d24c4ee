using System;
using System.Collections.Generic;
using System.Threading;
using log4net;

namespace CalnoRix.ZalriVio.Miscellaneous
{
    /// <summary>
    /// Runs delayed tasks on one named background thread, each when its due time comes, earliest
    /// first (tasks due at the same time run in the order added). A task that throws is logged and
    /// the next one runs.
    /// </summary>
    public class DelayedTaskExecuter : IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(DelayedTaskExecuter));

        private readonly List<DelayedTask> _tasks = new List<DelayedTask>();
        private readonly Thread _thread;
        private bool _disposed;

        public DelayedTaskExecuter(string name)
        {
            _thread = new Thread(Run);
            _thread.Name = name;
            _thread.IsBackground = true;
            _thread.Start();
        }

        /// <summary>
        /// The tasks still waiting to run.
        /// </summary>
        public int Count
        {
            get
            {
                lock (_tasks)
                    return _tasks.Count;
            }
        }

        public void Add(DelayedTask task)
        {
            lock (_tasks)
            {
                int i = _tasks.Count;
                while (i > 0 && _tasks[i - 1].DueTime > task.DueTime)
                    i--;
                _tasks.Insert(i, task);
                System.Threading.Monitor.Pulse(_tasks);
            }
        }

        /// <summary>
        /// Drops every waiting task of that action (the same method of the same object).
        /// </summary>
        public void Remove(Action action)
        {
            lock (_tasks)
                _tasks.RemoveAll(task => task.Action != null && task.Action.Equals(action));
        }

        /// <summary>
        /// Stops the thread; tasks still waiting never run.
        /// </summary>
        public void Dispose()
        {
            lock (_tasks)
            {
                _disposed = true;
                _tasks.Clear();
                System.Threading.Monitor.Pulse(_tasks);
            }
        }

        private void Run()
        {
            while (true)
            {
                DelayedTask due;
                lock (_tasks)
                {
                    while (true)
                    {
                        if (_disposed)
                            return;

                        if (_tasks.Count == 0)
                        {
                            System.Threading.Monitor.Wait(_tasks);
                            continue;
                        }

                        TimeSpan wait = _tasks[0].DueTime - DateTime.Now;
                        if (wait <= TimeSpan.Zero)
                            break;

                        System.Threading.Monitor.Wait(_tasks, wait > TimeSpan.FromMinutes(1) ? TimeSpan.FromMinutes(1) : wait);
                    }

                    due = _tasks[0];
                    _tasks.RemoveAt(0);
                }

                try
                {
                    due.Run();
                }
                catch (Exception ex)
                {
                    log.Error("Delayed task of '" + _thread.Name + "' failed.", ex);
                }
            }
        }
    }
}
