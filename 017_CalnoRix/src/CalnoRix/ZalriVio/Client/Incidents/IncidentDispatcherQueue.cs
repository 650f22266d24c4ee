/*
 * Queues incident tasks in arrival order and keeps at most one task per key. A dictionary maps
 * each key to that task's node in a linked list, so lookup and removal by key need no scan of the
 * list. Enqueue, Dequeue, both Remove overloads, PeekBatch, Count and Clear all take _peekLock and
 * change the map and list together, so both always hold the same keys. PeekBatch copies tasks from
 * the front without taking them out; removing them is a separate call.
 */
using log4net;
using System.Collections.Generic;
using System.Reflection;

namespace CalnoRix.ZalriVio.Client.Incidents
{
    public class IncidentDispatcherQueue
    {
        /// <summary>
        /// Counts PeekBatch calls; it is incremented under the lock.
        /// </summary>
        private uint _numberOfQueueGets = 0;
        private int _updatesRegulatorFactor;
        private object _peekLock = new object();
        /// <summary>
        /// Key to list node, which allows O(1) removal of a task anywhere in the order.
        /// </summary>
        private Dictionary<string, LinkedListNode<IncidentQueueTask>> _incidentsMap = new Dictionary<string, LinkedListNode<IncidentQueueTask>>();
        private LinkedList<IncidentQueueTask> _incidentsLinkedList = new LinkedList<IncidentQueueTask>();
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public int UpdatesRegulatorFactor
        {
            get { return _updatesRegulatorFactor; }
            set { _updatesRegulatorFactor = value; }
        }

        public int Count
        {
            get
            {
                lock (_peekLock)
                {
                    return _incidentsLinkedList.Count;
                }
            }
        }

        /// <summary>
        /// A task whose key is already queued is dropped, and the earlier task keeps its place; for
        /// example, enqueuing A and then B with the same key leaves only A.
        /// </summary>
        public void Enqueue(IncidentQueueTask incidentEvent)
        {

            var key = incidentEvent.Key;
            lock (_peekLock)
            {
                if (!_incidentsMap.TryGetValue(key, out _))
                {
                    _incidentsLinkedList.AddLast(incidentEvent);
                    _incidentsMap[key] = _incidentsLinkedList.Last;
                }
            }
        }

        public void Remove(IncidentQueueTask incidentEvent)
        {
            var key = incidentEvent.Key;
            lock (_peekLock)
            {
                // Nothing happens when the key is absent; the task is matched by key, not by
                // reference.
                if (_incidentsMap.TryGetValue(key, out var node))
                {
                    bool _ = _incidentsMap.Remove(key);
                    _incidentsLinkedList.Remove(node);
                }
            }
        }
        ///<summary>
        ///Pop the first element from the queue
        ///</summary>
        public IncidentQueueTask Dequeue()
        {
            lock (_peekLock)
            {
                // An empty queue gives null instead of throwing.
                if (_incidentsLinkedList.Count == 0)
                {
                    return null;
                }

                var first = _incidentsLinkedList.First;
                _incidentsLinkedList.RemoveFirst();
                IncidentQueueTask task = null;
                if (first != null)
                {
                    task = first.Value;
                    // The map entry is removed together with the list node so the key can be
                    // enqueued again.
                    _incidentsMap.Remove(task.Key);
                }
                return task;
            }
        }

        /// <summary>
        /// Returns the task that was queued under the key, or null when there is none.
        /// </summary>
        public IncidentQueueTask Remove(string incidentKey)
        {
            lock (_peekLock)
            {
                if (_incidentsMap.TryGetValue(incidentKey, out var node))
                {
                    _incidentsLinkedList.Remove(node);
                    bool _ = _incidentsMap.Remove(incidentKey);
                    return node.Value;
                }
                return null;
            }
        }
        private void RemoveKeyNode(LinkedListNode<IncidentQueueTask> node)
        {
            string key = node.Value.Key;
            lock (_peekLock)
            {
                _incidentsLinkedList.Remove(node);
                bool _ = _incidentsMap.Remove(key);
            }
        }

        /// <summary>
        /// Returns copies of up to maxAmount tasks from the front and leaves the queue as it was;
        /// for example, with 5 queued and maxAmount 3 it returns the first three and 5 remain, and
        /// a maxAmount of 0 or less gives an empty result.
        /// </summary>
        public Queue<IncidentQueueTask> PeekBatch(int maxAmount)
        {
            Queue<IncidentQueueTask> dequeuedQueue = new Queue<IncidentQueueTask>();
            int queueSize = 0;
            lock (_peekLock)
            {
                _numberOfQueueGets++;
                queueSize = _incidentsMap.Count;
                LinkedListNode<IncidentQueueTask> node = _incidentsLinkedList.First;
                while (maxAmount > 0 && node != null)
                {
                    var temp = node.Value;
                    dequeuedQueue.Enqueue(temp);
                    maxAmount--;
                    node = node.Next;
                }
            }
            // queueSize is taken under the lock, so the log shows the size at the moment of the
            // copy even if the queue changes before this line.
            _logger.DebugFormat("Dequeued incidents events. Count {0} (out of {1})", dequeuedQueue.Count, queueSize);
            return dequeuedQueue;
        }

        public void Clear()
        {
            lock (_peekLock)
            {
                _incidentsMap.Clear();
                _incidentsLinkedList.Clear();
            }
        }

        /// <summary>
        /// Returns the front task without removing it, or null when the queue is empty.
        /// </summary>
        public IncidentQueueTask Peek()
        {
            if (_incidentsLinkedList.Count == 0)
            {
                return null;
            }

            return _incidentsLinkedList.First.Value;
        }
    }
}
