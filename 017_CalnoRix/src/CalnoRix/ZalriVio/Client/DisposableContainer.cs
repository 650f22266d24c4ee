using System;
using System.Collections.Generic;
using System.Linq;


namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// A collection of IDisposable instances which is IDisposable as well,
    /// has "Don't Dispose Twice" support and hides the management overhead of the disposable instances.
    /// </summary>
    public class DisposableContainer : IDisposable
    {
        private HashSet<IDisposable> m_disposableSet;

        public DisposableContainer()
        {
            m_disposableSet = new HashSet<IDisposable>();
        }

        /// <summary>
        /// Ignoring duplicates means each item is disposed only once per Dispose call.
        /// </summary>
        public void Add(IDisposable item)
        {
            if (m_disposableSet.Contains(item))
            {
                return;
            }

            m_disposableSet.Add(item);
        }

        public void Remove(IDisposable item)
        {
            m_disposableSet.Remove(item);
        }

        /// <summary>
        /// Wraps the action so it can be disposed with the rest; the returned handle can be passed
        /// to Remove to cancel it.
        /// </summary>
        public IDisposable Add(Action disposingMethod)
        {
            var itemForOnetimeInvoke = new DelegateDisposable(disposingMethod);
            Add(itemForOnetimeInvoke);
            return itemForOnetimeInvoke;
        }
        
        #region Implementation of IDisposable

        public void Dispose()
        {
            // Get a snapshot of the collection into a list, because we change the original collection during the loop
            foreach (IDisposable item in m_disposableSet.ToList())
            {
                item.Dispose();
            }
            // Cleared after disposing, so a second Dispose finds nothing and does nothing.
            m_disposableSet.Clear();
        }
        #endregion

        /// <summary>
        /// Runs the action on every Dispose call; only the container's clearing keeps it to one
        /// call through the container.
        /// </summary>
        private class DelegateDisposable : IDisposable
        {
            private Action m_OneTimeDisposingMethod;

            public DelegateDisposable(Action oneTimeDisposingMethod)
            {
                m_OneTimeDisposingMethod = oneTimeDisposingMethod;
            }

            // Due to expected usage - call the dispose only once
            public void Dispose()
            {
                m_OneTimeDisposingMethod();
            }
        }
    }
}
