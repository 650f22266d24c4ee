using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Throttling
{
    /// <summary>
    /// Runs the user actions of one partition one after another on the shared task factory: an
    /// action is started when none of the partition's actions runs, otherwise it waits, and the
    /// factory takes the next one through Dequeue when the running action ends.
    /// </summary>
    public class PartitionQueue<TPartition> : IPartitionQueue
    {
        private readonly IPartitionedTaskFactory<TPartition> _taskFactory;
        private readonly Queue<UserAction> _pending = new Queue<UserAction>();
        private bool _running;

        public PartitionQueue(IPartitionedTaskFactory<TPartition> taskFactory)
        {
            _taskFactory = taskFactory;
        }

        public void Enqueue(UserAction task)
        {
            if (task.Controller == null)
            {
                task.Controller = this;
            }

            lock (_pending)
            {
                if (_running)
                {
                    _pending.Enqueue(task);
                    return;
                }
                _running = true;
            }

            _taskFactory.StartNew(task);
        }

        /// <summary>
        /// Called when an action of the partition has ended; returns the next waiting action, or
        /// null when none waits (the partition is then idle).
        /// </summary>
        public UserAction Dequeue(UserAction task)
        {
            lock (_pending)
            {
                if (_pending.Count > 0)
                {
                    return _pending.Dequeue();
                }
                _running = false;
                return null;
            }
        }
    }
}
