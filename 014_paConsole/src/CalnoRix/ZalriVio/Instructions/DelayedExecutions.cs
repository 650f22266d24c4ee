using System.Collections.Generic;
using System.Windows.Forms;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Class that represent delayed executions queue
    /// </summary>
    public class DelayedExecutions
    {
        /// <summary>
        /// The queue object doubles as the lock target for every member.
        /// </summary>
        private Queue<MethodInvoker> DelayedCalls;

        /// <summary>
        /// Constructor that create a new queue
        /// </summary>
        public DelayedExecutions()
        {
            DelayedCalls = new Queue<MethodInvoker>();
        }

        /// <summary>
        /// Sends a delegate to the delayed queue
        /// </summary>
        /// <param name="m">delegate</param>
        public void Enqueue(MethodInvoker m)
        {
            // Multiple threads may enqueue, so access to the queue is serialized.
            lock (this.DelayedCalls)
            {
                this.DelayedCalls.Enqueue(m);
            }
        }

        /// <summary>
        /// Gets the first delegate in the queue
        /// </summary>
        /// <returns>MethodInvoker</returns>
        public MethodInvoker Dequeue()
        {
            MethodInvoker me;
            lock (this.DelayedCalls)
            {
                // Returns null on an empty queue rather than throwing, so callers can poll until
                // null.
                if (DelayedCalls.Count == 0)
                    return null;
                me = DelayedCalls.Dequeue();
            }
            return me;
        }

        /// <summary>
        /// Get the queue's number of elements
        /// </summary>
        public int Count
        {
            get
            {
                int ret;
                // Locked so the count is not read while another thread changes the queue.
                lock(this.DelayedCalls)
                {
                    ret = this.DelayedCalls.Count;
                }
                return ret;
            }
        }
    }
}
