/*
 * Collects add, remove and update events in arrival order in one linked list and replays them
 * through typed callbacks. Producers enqueue events, and a consumer calls DequeueAll to take every
 * pending event as a new buffer, leaving this one empty. It then calls Run on that buffer.
 * DBChannelObservable ties the database observable base to channel records, using ChannelEventArgs
 * for all three event kinds.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client.Throttling;
using System;
using System.Collections;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Observables
{
    public class ObservableStat
    {
        public string Owner;
        public int Buffer = 0;
        public int TotalEvents = 0;
    }

    public class OrderedEventBuffer<TAdd, TRemove, TUpdate> : IEnumerable
    {

        /// <summary>
        /// Each node pairs the boxed event with its kind, so one list keeps the relative order
        /// across all three kinds, and Run casts each event back by its kind.
        /// </summary>
        private LinkedList<Tuple<object, ObservableEventKind>> _events = new LinkedList<Tuple<object, ObservableEventKind>>();
        private static readonly ILog _log = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Observables.OrderedEventBuffer");

        public OrderedEventBuffer()
        {

        }
        public void EnqueueAdd(TAdd e)
        {
            var node = _events.AddLast(Tuple.Create((object)e, ObservableEventKind.Add));
        }

        public void EnqueueRemove(TRemove e)
        {
            var node = _events.AddLast(Tuple.Create((object)e, ObservableEventKind.Remove));
        }

        public void EnqueueUpdate(TUpdate e)
        {
            var node = _events.AddLast(Tuple.Create((object)e, ObservableEventKind.Update));
        }
        public int Count { get { return _events.Count; } }
        /// <summary>
        /// Swaps list references instead of copying: the returned buffer takes the pending list and
        /// this one takes the new buffer's empty list. With 3 events queued, the result's Count is
        /// 3 and this Count becomes 0.
        /// </summary>
        public OrderedEventBuffer<TAdd, TRemove, TUpdate> DequeueAll()
        {
            //Swap lists
            var ret = new OrderedEventBuffer<TAdd, TRemove, TUpdate>();
            var temp = ret._events;
            ret._events = _events;
            _events = temp;

            return ret;
        }

        public void Run(Action<TAdd> addCallback = null, Action<TRemove> removeCallback = null, Action<TUpdate> updateCallback = null)
        {
            // With no callbacks there is nothing to deliver, so the list is not walked.
            if (addCallback == null && removeCallback == null && updateCallback == null)
                return;

            foreach (var item in _events)
            {
                switch (item.Item2)
                {
                    case ObservableEventKind.Add:
                        // A null callback skips its kind, while the other kinds still run in
                        // enqueue order.
                        addCallback?.Invoke((TAdd)item.Item1);
                        break;
                    case ObservableEventKind.Remove:
                        removeCallback?.Invoke((TRemove)item.Item1);
                        break;
                    case ObservableEventKind.Update:
                        updateCallback?.Invoke((TUpdate)item.Item1);
                        break;
                    default:
                        //Do nothing
                        break;
                }
            }
        }

        /// <summary>
        /// Yields the Tuple entries rather than the raw events.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return _events.GetEnumerator();
        }
    }

    public class DBChannelObservable : DBObservable<CalnoRix.ZalriVio.Client.Records.DB.ChannelInfo, ChannelEventArgs, ChannelEventArgs, ChannelEventArgs>
    {
        internal DBChannelObservable(ResourceDescriptor resource, RecordsDB db, IObservableLoggerFactory observableLogger, IPartitionedTaskFactory<Guid> tasksBuffer) : base(resource, db, observableLogger, tasksBuffer, 10)
        {
        }
    }
}
