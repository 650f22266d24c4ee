/*
 * Keeps the most recent agent errors in arrival order, up to ten. A caller takes a copy with
 * PeekAllItems, handles it, then removes exactly those items with RemoveItems, so errors enqueued
 * in the meantime stay queued.
 */
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting;

namespace ZalriVio.Client.Infra.AgentsReporting
{
    internal class AgentErrorsFIFOQueue
    {
        private const int MaxItemsNumber = 10;
        private readonly LinkedList<AgentErrorData> _sequenceOfItems = new LinkedList<AgentErrorData>();

        public bool Any => _sequenceOfItems.Any();

        public void Enqueue(AgentErrorData item)
        {
            _sequenceOfItems.AddLast(item);

            // An eleventh item pushes out the oldest, so the count never exceeds ten.
            if (_sequenceOfItems.Count > MaxItemsNumber)
            {
                _sequenceOfItems.RemoveFirst();
            }
        }

        public IReadOnlyCollection<AgentErrorData> PeekAllItems()
        {
            return new List<AgentErrorData>(_sequenceOfItems);
        }

        /// <summary>
        /// An item already evicted by Enqueue is simply not found and skipped.
        /// </summary>
        public void RemoveItems(IReadOnlyCollection<AgentErrorData> items)
        {
            foreach (AgentErrorData item in items)
            {
                _sequenceOfItems.Remove(item);
            }
        }
    }
}
