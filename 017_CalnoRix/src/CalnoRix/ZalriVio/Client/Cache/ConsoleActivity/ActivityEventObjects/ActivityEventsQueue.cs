using System;
using System.Collections.Generic;
using System.ServiceModel.Channels;

namespace CalnoRix.ZalriVio.Client.Cache.ConsoleActivity.ActivityEventObjects
{
    /// <summary>
    /// This object is a sort queue of activity event that represent the events occured in the console, so for example:
    /// If the user first did action A, and then did action B, the events queue will contain *IN ORDER*
    /// 1. Activity event describing action A
    /// 2. Activity event describing action B
    /// </summary>
    public class ActivityEventsQueue
    {
        #region Fields
      
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        private object _ActivityEventsQueueLock;
        /// <summary>
        /// Maps each event Id to its node in the list, so lookups, removals and finding the next
        /// event do not need to walk the list.
        /// </summary>
        private Dictionary<Guid,LinkedListNode<ActivityEvent>> _ActivityEventDictionary;
        /// <summary>
        /// Keeps the events in insertion order. Every access to this list and to the dictionary
        /// goes through the lock.
        /// </summary>
        private LinkedList<ActivityEvent> _ActivityEventsQueue;

        #endregion Fields

        #region Constructors

        public ActivityEventsQueue()
        {
            _ActivityEventsQueueLock = new object();
            _ActivityEventDictionary = new Dictionary<Guid, LinkedListNode<ActivityEvent>>();
            _ActivityEventsQueue = new LinkedList<ActivityEvent>();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get
            {
                lock (_ActivityEventsQueueLock)
                {
                    // Reads the dictionary's count while holding the same lock that Insert and
                    // Remove take.
                    return _ActivityEventDictionary.Count;
                }
            }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Gets the first activity event in the queue.
        /// </summary>
        /// <returns>The event or null if the queue is empty</returns>
        public ActivityEvent First()
        {
            lock (_ActivityEventsQueueLock)
            {
                // The list's First is null when the list is empty, so this check avoids
                // dereferencing it.
                if (_ActivityEventsQueue.Count == 0)
                {
                    return null;
                }

                return _ActivityEventsQueue.First.Value; 
            }
        }

        /// <summary>
        /// Gets the activity event after the one with the provided id.
        /// </summary>
        /// <param name="id">The identifier of the previous event in the queue</param>
        /// <returns></returns>
        public ActivityEvent GetAfter(Guid id)
        {
            lock (_ActivityEventsQueueLock)
            {
                // Returns null both when the Id is unknown and when it belongs to the last event.
                // Callers cannot tell these two cases apart.
                if (_ActivityEventDictionary.TryGetValue(id, out var activityEvent))
                {
                    if (activityEvent.Next != null)
                    {
                        return activityEvent.Next.Value;
                    }

                }

                return null;
            }
        }

        /// <summary>
        /// Adds a new activity event to the queue.
        /// </summary>
        /// <param name="activityEvent">The activity event.</param>
        public void Insert(ActivityEvent activityEvent)
        {
            lock (_ActivityEventsQueueLock)
            {
                // The node is appended first because the dictionary stores the node that AddLast
                // returns.
                var linkedListNode = _ActivityEventsQueue.AddLast(activityEvent);
                _ActivityEventDictionary[activityEvent.Id] = linkedListNode;
            }
        }

        /// <summary>
        /// Queries the queue for an object with the given Id.
        /// </summary>
        /// <param name="id">The identifier</param>
        /// <returns></returns>
        public ActivityEvent Query(Guid id)
        {
            lock (_ActivityEventsQueueLock)
            {
                // An unknown Id returns null rather than throwing.
                if (_ActivityEventDictionary.TryGetValue(id, out var activityEvent))
                {
                    return activityEvent.Value;
                }

                return null;
            }
        }

        /// <summary>
        /// Removes an activity event with the provided Id
        /// </summary>
        /// <param name="id">The identifier.</param>
        public void Remove(Guid id)
        {
            lock (_ActivityEventsQueueLock)
            {
                // An unknown Id is ignored, so removing the same Id twice does nothing.
                if (_ActivityEventDictionary.TryGetValue(id, out var activityEvent))
                {
                    // Removing by node takes constant time and needs no search through the list.
                    _ActivityEventsQueue.Remove(activityEvent);
                    bool propertyRemoved = _ActivityEventDictionary.Remove(id);
                }
            }
        }

        /// <summary>
        /// Clears this.
        /// </summary>
        public void Clear()
        {
            lock (_ActivityEventsQueueLock)
            {
                // Both collections are cleared under one lock, so no other thread can see one
                // empty and the other still filled.
                _ActivityEventDictionary.Clear();
                _ActivityEventsQueue.Clear();
            }
        }
        #endregion
    }
}
