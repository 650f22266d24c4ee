using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Records.DB.Observers
{
    /// <summary>
    /// The records of a join that share one link value. Each table has at most one member in the
    /// match; further records of a table that already has one wait, in arrival order, and the
    /// first of them is handed back when that member leaves. It is a match once it holds members
    /// of more than one table.
    /// </summary>
    public class AssociationMatch : IEnumerable<paRecord>
    {
        private readonly Dictionary<string, paRecord> _members = new Dictionary<string, paRecord>();
        private readonly Dictionary<string, List<paRecord>> _waiting = new Dictionary<string, List<paRecord>>();

        /// <summary>
        /// The number of members (waiting records not counted).
        /// </summary>
        public int Count => _members.Count;

        /// <summary>
        /// Returns true when the record became a member and the match now joins more than one
        /// table; a null record, a record already held and a record that has to wait give false.
        /// </summary>
        public bool Add(paRecord record)
        {
            if (record == null || Contains(record))
                return false;

            if (_members.ContainsKey(record.EntityName))
            {
                List<paRecord> waiting;
                if (!_waiting.TryGetValue(record.EntityName, out waiting))
                {
                    waiting = new List<paRecord>();
                    _waiting[record.EntityName] = waiting;
                }
                waiting.Add(record);
                return false;
            }

            _members[record.EntityName] = record;
            return _members.Count > 1;
        }

        /// <summary>
        /// Takes the record out, as a member or as a waiting record. When a member leaves and a
        /// record of its table waits, that record is taken out too and handed back as the
        /// replacement, for the caller to add. Returns false when the record was not held.
        /// </summary>
        public bool Remove(paRecord record, out paRecord replacingRecord)
        {
            replacingRecord = null;
            if (record == null)
                return false;

            List<paRecord> waiting;
            _waiting.TryGetValue(record.EntityName, out waiting);

            paRecord member;
            if (_members.TryGetValue(record.EntityName, out member) && member.ID == record.ID)
            {
                _members.Remove(record.EntityName);
                if (waiting != null && waiting.Count > 0)
                {
                    replacingRecord = waiting[0];
                    waiting.RemoveAt(0);
                    if (waiting.Count == 0)
                        _waiting.Remove(record.EntityName);
                }
                return true;
            }

            if (waiting != null && waiting.RemoveAll(r => r.ID == record.ID) > 0)
            {
                if (waiting.Count == 0)
                    _waiting.Remove(record.EntityName);
                return true;
            }

            return false;
        }

        public bool Contains(paRecord record)
        {
            paRecord member;
            if (_members.TryGetValue(record.EntityName, out member) && member.ID == record.ID)
                return true;
            List<paRecord> waiting;
            return _waiting.TryGetValue(record.EntityName, out waiting) && waiting.Any(r => r.ID == record.ID);
        }

        /// <summary>
        /// A copy that later changes to this match do not reach.
        /// </summary>
        public AssociationMatch Clone()
        {
            var clone = new AssociationMatch();
            foreach (var pair in _members)
                clone._members[pair.Key] = pair.Value;
            foreach (var pair in _waiting)
                clone._waiting[pair.Key] = pair.Value.ToList();
            return clone;
        }

        public IEnumerator<paRecord> GetEnumerator()
        {
            return _members.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
