/*
 * Holds records in a concurrent dictionary keyed by ObjectId, so identity is the id and not the
 * instance. Adding a record replaces any record stored under the same id, and removing or checking
 * for one matches by id alone. The non-generic subclass fixes the type to paRecord.
 */
using log4net;
using paCore.Snapshot;
using CalnoRix.ZalriVio.Client.Observables;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Conditions;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.SnapshotObservations;
using System.Collections.Concurrent;


namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// This is a manager class - holds all the records 
    /// </summary>
    public class paRecordCollection<T> where T:paRecord
    {
        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        private readonly ConcurrentDictionary<int, T> records;

        public paRecordCollection()
        {
            records = new ConcurrentDictionary<int, T>();
        }

        public ConcurrentDictionary<int, T> Records => records;

        public void Add(T record)
        {
            // Overwrites silently when the id is already present.
            Records[record.ObjectId] = record;
        }

        public void Remove(T record)
        {
            T dummy;
            // A missing id is ignored.
            var bRemoved = Records.TryRemove(record.ObjectId, out dummy);
        }


        public bool Contains(T item)
        {
            // Null counts as absent and does not throw.
            if (item == null) return false;
            return Records.ContainsKey(item.ObjectId);
        }
        public void Clear()
        {
            Records.Clear();
        }

        public int Count
        {
            get { return Records.Count; }
        }
    }

    public class paRecordCollection : paRecordCollection<paRecord>
    {
    }
}
