/*
 * Keeps client communication agents keyed by their Guid and wraps add, remove, lookup and snapshot
 * in one shared lock. Add replaces an existing entry with the same Guid instead of throwing as
 * Dictionary.Add would. The inherited indexer, Count, Values and enumeration are not wrapped and
 * take no lock.
 */
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client
{
    public class ClientAgentCollection : Dictionary<Guid, paClientCommAgent>
    {
        /// <summary>
        /// Lock object shared by every wrapped member, so a change and a lookup from different
        /// threads never run at the same time.
        /// </summary>
        private object locker = new object();

        public void Add(paClientCommAgent oClient)
        {
            lock (locker)
            {
                // This calls the locked ContainsKey below while already holding locker; Monitor
                // locks are reentrant on the same thread, so this does not deadlock.
                if (this.ContainsKey(oClient.Guid))
                {
                    this[oClient.Guid] = oClient;
                }
                else
                {
                    base.Add(oClient.Guid, oClient);
                }
            }
        }

        /// <summary>
        /// Declared with new, so it takes the lock only when called through a ClientAgentCollection
        /// reference, not through a Dictionary reference.
        /// </summary>
        public new void Remove(Guid key)
        {
            lock (locker)
            {
                base.Remove(key);
            }
        }

        public new bool ContainsKey(Guid key)
        {
            bool bRes = false;
            lock (locker)
            {
                bRes = base.ContainsKey(key);
            }

            return bRes;
        }

        public new bool TryGetValue(Guid key, out paClientCommAgent oClient)
        {
            bool bRet = false;
            lock (locker)
            {
                bRet = base.TryGetValue(key, out oClient);
            }

            return bRet;
        }

        /// <summary>
        /// Copies the values under the lock, so callers can loop over the result while other
        /// threads add or remove agents.
        /// </summary>
        public paClientCommAgent[] ToArray()
        {
            paClientCommAgent[] copyOfValues;
            lock (locker)
            {
                copyOfValues = new paClientCommAgent[Count];
                this.Values.CopyTo(copyOfValues, 0);
            }
            return copyOfValues;
        }

    }
}
