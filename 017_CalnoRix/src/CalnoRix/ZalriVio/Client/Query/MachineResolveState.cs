/*
 * Runs a batch of resolve entries on thread-pool threads, keeps the number in flight bounded and
 * reports progress through events. Start puts every entry in Waiting, and StartWaitingEntries
 * moves entries into Running and hands each to CallResolve with ThreadPool.QueueUserWorkItem.
 * Entries report back through EntryRefreshed and EntryCompleted; EntryCompleted refills Running
 * from Waiting once it falls below the low mark, and raises ResolveDone when nothing remains.
 * Running is also the monitor object taken by Clear, StartWaitingEntries, EntryCompleted and
 * IncreaseCompleted. Abort empties both collections, sets Aborted so that CheckForAbortion throws
 * in running work, and raises ResolveDone; MachineResolveState adds the ping switch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Threading;
using CalnoRix.ZalriVio.Client.Query.Interfaces;

namespace CalnoRix.ZalriVio.Client.Query
{
    // Event arguments
    public class ResolveEventArgs : System.EventArgs
    {
        private ResolveEntry entry;
        private bool completed;

        public ResolveEventArgs() : base() { }

        // Properties
        public ResolveEntry Entry
        {
            get { return entry; }
            set { entry = value; }
        }
        /// <summary>
        /// Completed is false unless something sets it; OnResolveEntryCompleted sets it to true,
        /// while refresh notifications leave it false.
        /// </summary>
        public bool Completed
        {
            get { return completed; }
            set { completed = value; }
        }
    }

    // Global resolve state
    public class MachineResolveState : ResolveState
    {
        /// <summary>
        /// ResolveMachineEntry.DoPingTest reads this through PingMng, and
        /// ResolveMachineEntry.DoResolve only does work when it is given this subtype.
        /// </summary>
        private PingCheckStatus pingMng;

        public MachineResolveState(PingCheckStatus pingMng)
        {

            PingMng = pingMng;
        }

        // Properties
        public PingCheckStatus PingMng
        {
            get { return pingMng; }
            set { pingMng = value; }
        }

    }

    /// <summary>
    /// Holds the one flag that decides whether DoPingTest pings before the WMI query; the
    /// parameterless constructor turns pinging on.
    /// </summary>
    public class PingCheckStatus
    {
        private bool doPingTest;

        public PingCheckStatus()
        {
            DoPingTest = true;
        }
        public PingCheckStatus(bool doPingTest)
        {
            DoPingTest = doPingTest;
        }
        public bool DoPingTest
        {
            get { return doPingTest; }
            set { doPingTest = value; }
        }
    }
    // Global resolve state
    public class ResolveState : IResolveState
    {
        // Fields
        private const int kMaxRunningTask = 25;         // Max of running tasks at any given time
        /// <summary>
        /// Running is filled up to kMaxRunningTask at once, but EntryCompleted only refills it
        /// after it drops below kMinRunningTask, so entries are started in batches rather than one
        /// per completion.
        /// </summary>
        private const int kMinRunningTask = 10;         // Min of running tasks at any given time
        /// <summary>
        /// Keyed by entry.GetHashCode(), the same key EntryCompleted uses to find and remove the
        /// entry; an entry whose key is absent skips all scheduling there.
        /// </summary>
        public Dictionary<int, ResolveEntry> Running;  // List of current running entries
        public Queue<ResolveEntry> Waiting;            // List of entries waiting to be resolved
        private bool aborted;                           // Indicates if the resolve operation has been aborted
        private ResolveConnectionProperties connProp;
        private EventHandler<ResolveEventArgs> myResolveEntryCompleted,
                                               myResolveEntryRefreshed;
        private EventHandler myResolveDone;
        /// <summary>
        /// Count is the batch size set by Start; Completed only changes through IncreaseCompleted
        /// and Clear, and neither value is read by the scheduling logic in this class.
        /// </summary>
        private int count;
        private int completed;

        // Constructor
        public ResolveState()
        {
            Running = new Dictionary<int, ResolveEntry>();
            Waiting = new Queue<ResolveEntry>();
        }

        // Properties
        public bool Aborted
        {
            get { return aborted; }
            set { aborted = value; }
        }
        public ResolveConnectionProperties ConnectionProperties
        {
            get { return connProp; }
            set { connProp = value; }
        }

        public event EventHandler<ResolveEventArgs> ResolveEntryCompleted
        {
            // Adds a subscriber without a lock: read the current delegate, build the combined one,
            // and publish it with CompareExchange only if the field still holds what was read. If
            // another thread changed the field in the meantime, the loop retries so that no
            // subscription is lost; the other five accessors use the same pattern.
            add
            {
                EventHandler<ResolveEventArgs> prevHandler;
                EventHandler<ResolveEventArgs> newHandler;

                do
                {
                    prevHandler = this.myResolveEntryCompleted;
                    newHandler = (EventHandler<ResolveEventArgs>)System.Delegate.Combine(prevHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler<ResolveEventArgs>>(ref this.myResolveEntryCompleted, newHandler, prevHandler) != prevHandler);
            }

            // Same retry loop using Delegate.Remove; removing a handler that was never added
            // leaves the list unchanged.
            remove
            {
                EventHandler<ResolveEventArgs> prevHandler;
                EventHandler<ResolveEventArgs> newHandler;

                do
                {
                    prevHandler = this.myResolveEntryCompleted;
                    newHandler = (EventHandler<ResolveEventArgs>)System.Delegate.Remove(prevHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler<ResolveEventArgs>>(ref this.myResolveEntryCompleted, newHandler, prevHandler) != prevHandler);
            }
        }
        public event EventHandler<ResolveEventArgs> ResolveEntryRefreshed
        {
            add
            {
                EventHandler<ResolveEventArgs> prevHandler;
                EventHandler<ResolveEventArgs> newHandler;

                do
                {
                    prevHandler = this.myResolveEntryRefreshed;
                    newHandler = (EventHandler<ResolveEventArgs>)System.Delegate.Combine(prevHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler<ResolveEventArgs>>(ref this.myResolveEntryRefreshed, newHandler, prevHandler) != prevHandler);
            }

            remove
            {
                EventHandler<ResolveEventArgs> prevHandler;
                EventHandler<ResolveEventArgs> newHandler;

                do
                {
                    prevHandler = this.myResolveEntryRefreshed;
                    newHandler = (EventHandler<ResolveEventArgs>)System.Delegate.Remove(prevHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler<ResolveEventArgs>>(ref this.myResolveEntryRefreshed, newHandler, prevHandler) != prevHandler);
            }
        }
        public event EventHandler ResolveDone
        {
            add
            {
                EventHandler prevHandler;
                EventHandler newHandler;

                do
                {
                    prevHandler = this.myResolveDone;
                    newHandler = (EventHandler)System.Delegate.Combine(prevHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler>(ref this.myResolveDone, newHandler, prevHandler) != prevHandler);
            }

            remove
            {
                EventHandler prevHandler;
                EventHandler newHandler;

                do
                {
                    prevHandler = this.myResolveDone;
                    newHandler = (EventHandler)System.Delegate.Remove(prevHandler, value);
                }
                while (Interlocked.CompareExchange<EventHandler>(ref this.myResolveDone, newHandler, prevHandler) != prevHandler);
            }
        }
        public int Count
        {
            get { return count; }
            set { count = value; }
        }
        public int Completed
        {
            get { return completed; }
            set { completed = value; }
        }

        // Methods

        // Add many entries at once
        public void Start(List<ResolveEntry> entries)
        {
            // Clear the aborted flag
            Aborted = false;
            // Count is replaced, not added to, and Completed is reset to 0 on each call. With 30
            // entries, StartWaitingEntries moves 25 into Running and leaves 5 in Waiting.
            Count = entries.Count;
            Completed = 0;

            // Add to the queue
            foreach (ResolveEntry entry in entries)
                Waiting.Enqueue(entry);

            // Start new entries
            StartWaitingEntries();
        }

        // Abort
        public void Abort()
        {
            // Clear queues
            Clear();

            // Set the aborted flag
            Aborted = true;

            // Notify the even that the resolve process has completed
            OnResolveDone();
        }

        // Clear collections
        public void Clear()
        {
            // Entries already handed to the thread pool keep running after this; their later
            // EntryCompleted calls find no key, so they only raise ResolveEntryCompleted.
            lock (Running)
            {
                Count = Completed = 0;
                Running.Clear();
                Waiting.Clear();
            }
        }

        // Start Waiting entries
        private void StartWaitingEntries()
        {
            // Dequeues and dispatches entries until Running holds kMaxRunningTask, Waiting is
            // empty or Aborted is set; once aborted, nothing new is started.
            lock (Running)
            {
                while (!Aborted)
                {
                    if (Running.Count < kMaxRunningTask)
                    {
                        if (Waiting.Count > 0)
                        {
                            // Get next Entry to start with
                            ResolveEntry entry = Waiting.Dequeue();

                            // Add the entry to the running list
                            int key = entry.GetHashCode();
                            // The entry is registered before it is queued, so the worker's
                            // EntryCompleted can find its key; the worker also cannot enter the
                            // lock until this loop has released it.
                            Running[key] = entry;

                            // CallResolve runs on a pool thread and receives the entry as its
                            // state object.
                            bool ret = ThreadPool.QueueUserWorkItem(CallResolve, entry);
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }

            }
        }

        void CallResolve(object item)
        {
            // A state object that is not a ResolveEntry is ignored.
            ResolveEntry entry = item as ResolveEntry;

            if (entry == null)
                return;

            entry.Resolve(this);
        }

        // Check for abortion
        public void CheckForAbortion()
        {
            // Resolve steps call this between stages, so an abort only takes effect at the next
            // call; a blocking ping or WMI query already under way is not interrupted.
            if (Aborted)
                throw new Exception("Operation aborted by the user.");
        }

        // Called to notify the object that the entry has been processed
        public void EntryCompleted(ResolveEntry entry)
        {
            bool fireDone = false;

            // Uses the same hash-code key that StartWaitingEntries stored.
            int key = entry.GetHashCode();
            lock (Running)
            {
                if (Running.ContainsKey(key) == true)
                {
                    Running.Remove(key);

                    // Running is refilled only below kMinRunningTask. Example: 30 entries start as
                    // 25 running and 5 waiting; after 16 completions Running holds 9, so the 5
                    // waiting entries are started and Running grows to 14. Monitor locks are
                    // reentrant, so the nested lock in StartWaitingEntries does not block this
                    // thread.
                    if (Running.Count < kMinRunningTask)
                    {
                        if (Waiting.Count > 0)
                        {
                            StartWaitingEntries();
                        }
                        else
                        {
                            // Last entry of the batch: ResolveEntryCompleted is raised before
                            // ResolveDone so subscribers see the final entry before the done
                            // signal; in this branch both events are raised while the lock is
                            // still held.
                            if (Running.Count <= 0)
                            {
                                fireDone = true;
                                OnResolveEntryCompleted(entry);
                                OnResolveDone();
                            }
                        }
                    }

                }
            }
            // On every other path, including an entry already removed by Clear, the completion
            // event is raised once, outside the lock.
            if (!fireDone)
                OnResolveEntryCompleted(entry);
        }

        // Called to notify the object that the entry has been processed
        public void EntryRefreshed(ResolveEntry entry)
        {
            // Entries use this to announce a new Description while they resolve; no scheduling
            // state changes.
            OnResolveEntryRefreshed(entry);
        }

        // Notify the event that an entry has been processed
        private void OnResolveEntryCompleted(ResolveEntry entry)
        {
            if (myResolveEntryCompleted != null)
                myResolveEntryCompleted(this,
                    new ResolveEventArgs()
                    {
                        Entry = entry,
                        Completed = true
                    });
        }
        private void OnResolveEntryRefreshed(ResolveEntry entry)
        {
            if (myResolveEntryRefreshed != null)
                myResolveEntryRefreshed(this,
                    new ResolveEventArgs()
                    {
                        Entry = entry
                    });
        }
        /// <summary>
        /// Raised from Abort and from the last completion in EntryCompleted.
        /// </summary>
        private void OnResolveDone()
        {
            if (myResolveDone != null)
                myResolveDone(this, EventArgs.Empty);
        }

        // Increase the completed count, this is done out of the main task thread, therefore we need to use a lock
        public void IncreaseCompleted()
        {
            // Clear resets Completed under this same monitor, so a reset and an increment cannot
            // interleave.
            lock (Running)
            {
                Completed++;
            }
        }
    }
}
