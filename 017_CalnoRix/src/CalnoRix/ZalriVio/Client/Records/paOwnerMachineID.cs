/*
 * Represents an owner by a Guid, plus a reference-counted set of owners that can stand where one
 * owner is expected. The set keys usage entries by Guid: Add raises a count and Remove lowers it,
 * dropping the entry at zero. Add, Remove and GetOwners lock the dictionary, but enumeration does
 * not. The set is its own enumerator, so GetEnumerator must be called before Current or MoveNext,
 * and a second GetEnumerator call replaces the first one's position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Device;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Grid;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Entity;
using CalnoRix.CUTransParser;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Client;
using CalnoRix.RecordsTable;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class paOwnerMachineID
    {
        public paOwnerMachineID() { }

        public paOwnerMachineID(Guid oGuid)
        {
            Guid = oGuid;
        }

        public virtual Guid Guid { get; set; }

        /// <summary>
        /// Single owners report false, and the set overrides this to true, so Add and Remove reject
        /// putting one set inside another.
        /// </summary>
        public virtual bool Multiple => false;
    }

    public class paOwnerMachineIDCollection : paOwnerMachineID, IEnumerable, IEnumerator
    {
        // key - Guid
        private Dictionary<Guid, OwnerUsage> ownersTable = new Dictionary<Guid, OwnerUsage>();
        private IEnumerator ownersEnumerator;

        public override bool Multiple => true;

        public int Count => ownersTable.Count;

        public void Add(paOwnerMachineID owner)
        {
            if (owner.Multiple)
            {
                throw new Exception("adding multiple owners is not allowed");
            }

            lock (ownersTable)
            {
                OwnerUsage _owner;
                // A new Guid gets an entry with zero uses, raised below. A known Guid keeps the
                // owner object it was first added with and only gains a use.
                if (!ownersTable.TryGetValue(owner.Guid, out _owner))
                {
                    _owner = new OwnerUsage(owner);
                    ownersTable.Add(owner.Guid, _owner);
                }

                _owner.Uses = _owner.Uses + 1;
            }
        }

        public void Remove(paOwnerMachineID owner)
        {
            if (owner.Multiple)
            {
                throw new Exception("adding multiple owners is not allowed");
            }

            lock (ownersTable)
            {
                OwnerUsage _owner;
                // Removing a Guid that was never added does nothing.
                if (!ownersTable.TryGetValue(owner.Guid, out _owner))
                {
                    return;
                }

                _owner.Uses = _owner.Uses - 1;
                // Example: two Adds and one Remove leave Uses at 1, so the entry stays. A second
                // Remove brings it to 0 and drops the entry.
                if (_owner.Uses == 0)
                {
                    ownersTable.Remove(owner.Guid);
                }
            }
        }

        /// <summary>
        /// Returns a copied list with one owner per distinct Guid, whatever its use count.
        /// </summary>
        public List<paOwnerMachineID> GetOwners()
        {
            List<paOwnerMachineID> result = new List<paOwnerMachineID>();
            lock (ownersTable)
            {
                foreach (OwnerUsage tupleOwner in ownersTable.Values)
                {
                    result.Add(tupleOwner.Owner);
                }
            }

            return result;
        }
        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            ownersEnumerator = ownersTable.Values.GetEnumerator();
            return this;
        }


        #endregion

        #region IEnumerator Members

        public object Current => ((OwnerUsage)ownersEnumerator.Current).Owner;


        public bool MoveNext()
        {
            {
                return ownersEnumerator.MoveNext();
            }
        }

        public void Reset()
        {
            bool bIsNextElement = ownersEnumerator.MoveNext();
        }
        #endregion

        private class OwnerUsage
        {
            public OwnerUsage(paOwnerMachineID owner)
            {
                Owner = owner;
            }

            public paOwnerMachineID Owner { get; set; }

            public int Uses { get; set; }
        }
    }
}
