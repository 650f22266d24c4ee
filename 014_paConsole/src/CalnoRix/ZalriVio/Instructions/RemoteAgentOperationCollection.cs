/*
 * Keeps a bindable, sortable list of agent-side operations together with a count of the running
 * ones. Inserting or removing an item links or unlinks it and adjusts the count under a lock. The
 * collection raises an event on every count change and a second event when the count crosses
 * between zero and one. Clearing the list resets the count directly.
 */
using System;
using System.Data.SqlClient;
using CalnoRix.Collections;

namespace CalnoRix.ZalriVio.Instructions
{
    /// <summary>
    /// Represents a collection for managing agent-side operations.
    /// </summary>
    public class RemoteAgentOperationCollection : sxSortableBindingList<RemoteAgentOperation>
    {

        /// <summary>
        /// Guards the running counter; both events are raised while this lock is held, so their
        /// handlers run inside it.
        /// </summary>
        private object guard = new object();
        /// <summary>
        /// Counts items that reported IsRunning when they were inserted; an item is only subtracted
        /// if it still reports IsRunning when it is removed.
        /// </summary>
        private int running;

        /// <summary>
        /// Occurs when number of running operations is changed.
        /// </summary>
        public event EventHandler RunningOperationsChanged;

        /// <summary>
        /// Occurs when the first operation starts running or when no running operation is left.
        /// </summary>
        public event EventHandler HasOperationChanged;

        private void FireRunningOperationsChanged()
        {
            if (RunningOperationsChanged != null)
            {
                RunningOperationsChanged(this, EventArgs.Empty);
            }
        }

        private void FireHasOperationsChanged()
        {
            if (HasOperationChanged != null)
            {
                HasOperationChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets number of running operations.
        /// </summary>
        public int Running
        {
            get
            {
                lock (guard)
                {
                    return running;
                }
            }
        }


        /// <summary>
        /// Gets a value indicating whether there is at least one operation is running.
        /// </summary>
        public bool HasOperations
        {
            get
            {
                return Running > 0;
            }
        }

        /// <summary>
        /// For example, inserting two running items raises both events when the count reaches 1,
        /// and only RunningOperationsChanged when it reaches 2.
        /// </summary>
        internal void AddRunning(RemoteAgentOperation item)
        {
            lock (guard)
            {
                if (item.IsRunning)
                {
                    running++;
                    FireRunningOperationsChanged();
                    if (running == 1)
                    {
                        FireHasOperationsChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors AddRunning: HasOperationChanged is raised only when the count drops from 1 to 0.
        /// </summary>
        internal void RemoveRunning(RemoteAgentOperation item)
        {
            lock (guard)
            {
                if (item.IsRunning)
                {
                    running--;
                    FireRunningOperationsChanged();
                    if (running == 0)
                    {
                        FireHasOperationsChanged();
                    }

                }
            }
        }

        /// <summary>
        /// A null item is inserted without being linked or counted.
        /// </summary>
        protected override void InsertItem(int index, RemoteAgentOperation item)
        {
            if (item != null)
            {
                item.Collection = this;
                AddRunning(item);
            }
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            // The item is read before the base removal, because after it the index points at a
            // different element.
            RemoteAgentOperation item = this[index];
            if (item != null)
            {
                item.Collection = null;
                RemoveRunning(item);
            }
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            // The counter is set to zero directly rather than through RemoveRunning for each item.
            // Only RunningOperationsChanged is raised here, and the items' Collection links are
            // left as they were.
            lock (guard)
            {
                running = 0;
                FireRunningOperationsChanged();
            }
            base.ClearItems();
        }
    }
}
