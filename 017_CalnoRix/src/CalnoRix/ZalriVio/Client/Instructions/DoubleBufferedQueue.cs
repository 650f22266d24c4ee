/*
 * Holds automated actions in two stages: a concurrent queue of waiting actions and a list of
 * running ones. One query returns a snapshot of both stages. Dispose empties only the waiting
 * queue.
 */
namespace CalnoRix.ZalriVio.Client.Instructions
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;

    using log4net;

    using CalnoRix.ZalriVio.CommonTypes;
    using CalnoRix.ZalriVio.Instructions;

    public partial class DoubleBufferedQueue : IDisposable
    {
        private readonly ConcurrentQueue<paAction> _queuedActions = new ConcurrentQueue<paAction>();
        private readonly ITargetRunningList _runningActions = new TargetRunningList();

        /// <summary>
        /// The automated actions waiting in the queue, then those running on their targets.
        /// </summary>
        public IEnumerable<paAction> GetAllAutomatedActions()
        {
            // ToArray takes a point-in-time copy of the queue, and ToList fixes the combined
            // result, so later enqueues do not change what the caller holds.
            return _queuedActions.ToArray().Concat(_runningActions.GetAllRunningActions()).ToList();
        }

        /// <summary>
        /// Drains the queue and drops its actions without running them; the running list is left
        /// untouched.
        /// </summary>
        public void Dispose()
        {
            paAction action;
            while (_queuedActions.TryDequeue(out action))
            {
            }
        }
    }
}
