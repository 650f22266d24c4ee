/*
 * Holds a list of database observers and switches their subscriptions on and off as a group. Start
 * subscribes each observer present at that moment and keeps the returned disposables in one
 * container, and Stop disposes that container in a single step. An observer added while started is
 * subscribed at once, but only when Add is called through this type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    public class DBObserverContainer : List<IDBObserver>, IDBObserverContainer
    {
        private bool m_started = false;
        DisposableContainer m_dispose = new DisposableContainer();
        object m_lock = new object();
        public DBObserverContainer()
        {

        }

        public virtual void Start()
        {
            lock (m_lock)
            {
                if (m_started)
                {
                    return;
                }
                m_started = true;
                foreach (var o in this)
                {
                    m_dispose.Add(o.Subscribe());
                }
            }
        }

        public void Stop()
        {
            lock (m_lock)
            {
                if (!m_started)
                {
                    return;
                }
                m_started = false;
                m_dispose.Dispose();
            }
        }

        /// <summary>
        /// The new modifier hides List.Add rather than overriding it, so a call made through a
        /// List&lt;IDBObserver&gt; reference goes to the base method and never subscribes the item.
        /// </summary>
        public new void Add(IDBObserver item)
        {
            base.Add(item);
            if (m_started)
            {
                m_dispose.Add(item.Subscribe());
            }
        }

        /// <summary>
        /// Returns the first observer of type T in list order, or default(T) when none matches.
        /// </summary>
        public T Find<T>() where T : IDBObserver
        {
            return this.OfType<T>().FirstOrDefault();
        }

        public void RemoveObserver(IDBObserver item)
        {
            var removed = Remove(item);
        }
    }
}
