/*
 * Keeps a registry of ActionArgs keyed by id and drops entries whose timeout has passed. Add and
 * Remove share _locker with a timer callback that first fires three seconds after construction and
 * then runs every three seconds.
 */
using ZalriVio.ClusterMonitor;
using System;
using System.Collections.Generic;
using System.Security.Authentication;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.Instructions
{
    public class OutputActionRegistrator
    {
        private Dictionary<string, ActionArgs> _container;
        private Timer _timer;
        private object container_locker;
        private object _locker;

        public OutputActionRegistrator()
        {
            _container = new Dictionary<string, ActionArgs>();
            container_locker = new object();
            _locker = new object();
            _timer = new Timer((arg) =>
            {
                lock(_locker)
                {
                    DateTime current = DateTime.Now;
                    var timedOutIds = new List<string>();
                    foreach (var c in _container)
                    {
                        // A Timeout of 0 means the entry never expires and stays until Remove is
                        // called for it.
                        if (c.Value.Timeout != 0)
                        {
                            // Both values are file times in 100-nanosecond ticks, so Timeout is in
                            // those units: a Timeout of 50,000,000 drops the entry once it is more
                            // than five seconds old.
                            if (current.ToFileTimeUtc() - c.Value.CurrentTime.ToFileTimeUtc() > c.Value.Timeout)
                            {

                                timedOutIds.Add(c.Key);
                            }
                        }
                    }
                    // Ids are collected first because removing entries while enumerating the
                    // dictionary would throw; Remove takes _locker again on the same thread, which
                    // lock permits.
                    foreach (string id in timedOutIds)
                    {
                        Remove(id);
                    }
                }
            }, container_locker, 3000, 3000);
        }

        public void Add(string id,ActionArgs args)
        {
            lock(_locker)
            {
                // Dictionary.Add throws if the id is already registered.
                _container.Add(id, args);
            }
        }

        public ActionArgs Remove(string id)
        {
            lock (_locker)
            {
                ActionArgs aa = null;

                if (_container.TryGetValue(id, out aa))
                {
                    _container.Remove(id);
                }

                return aa;
            } 
        }
    }
}
