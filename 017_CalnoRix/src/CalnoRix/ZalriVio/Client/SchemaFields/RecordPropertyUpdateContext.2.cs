/*
 * Holds the pending changes for one record update. These are a table of property values that
 * callers query by name, the indexed fields marked dirty during the update, and any counter
 * severity changes raised along the way. The typed lookups return false rather than throw when a
 * value is absent or has another type, and a type mismatch is logged. GetCacheCreationContext
 * hands the record on to cache creation, and disposing detaches the context from its record
 * through DiscardContext.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Performance;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.SchemaFields
{
    public class RecordPropertyUpdateContext : PropertyUpdateContext, IDisposable
    {
        /// <summary>
        /// Keyed by descriptor name, so adding a field whose name is already present replaces the
        /// earlier descriptor instead of adding a second one.
        /// </summary>
        private Dictionary<string, ZalriVioFieldDescriptor> _indexedFields;

        public RecordPropertyUpdateContext(paRecord record)
        {
            _indexedFields = new Dictionary<string, ZalriVioFieldDescriptor>();
            Record = record;
            HashTable = new Dictionary<string, object>();
            CounterSeverityChanges = new List<CounterSeverityChangedEventArgs>();
        }

        public string RecordId
        {
            get
            {
                if (Record != null)
                    return Record.recordGuid.ToString();
                // With no record, the id is the empty string rather than null.
                return string.Empty;
            }
        }

        public paRecord Record { get; private set; }

        public Dictionary<string, object> HashTable { get; private set; }
        
        public object Tag
        {
            get;
            set;
        }

        public override CacheCreationContext GetCacheCreationContext()
        {
            return new RecordCacheCreationContext(this.Record);
        }

        public bool HasUpdateOn(string propertyName)
        {
            return HashTable.ContainsKey(propertyName);
        }

        public bool HasStringUpdate(string propertyName, out string value)
        {
            // The out value is empty even when the lookup fails, and a stored null also comes back
            // as the empty string through Convert.ToString.
            value = String.Empty;
            object val;
            if (HashTable.TryGetValue(propertyName, out val))
            {
                value = Convert.ToString(val);
                return true;
            }
            return false;
        }

        public bool HasUpdate<T>(string propertyName, out T value)
        {
            value = default(T);
            object val;
            if (HashTable.TryGetValue(propertyName, out val))
            {
                // A stored null fails the is test for every T, so it is treated and logged as a
                // type mismatch, even when T is a reference or nullable type.
                if (val is T)
                {
                    value = (T)val;
                    return true;
                }
                else
                {
                    ZalriVioSchemaFactory.GetLogger().WarnFormat("A wrong property type was queried for a record update. property name {0},queried type {1},record type {2}", propertyName, typeof(T).Name,this.Record==null?"": this.Record.EntityName);
                    return false;
                }
            }
            return false;
        }

        ~RecordPropertyUpdateContext()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only the explicit Dispose call detaches from the record and suppresses finalization; the
        /// finalizer path does nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Record != null)
                    Record.DiscardContext(this);
                GC.SuppressFinalize(this);
            }
        }

        public static RecordPropertyUpdateContext CurrentContext { get; }

        public virtual bool IsAddUpdate
        {
            get { return this.UpdateType == RecordEventType.Add; }
        }

        internal void AddNewIndexedField(ZalriVioFieldDescriptor descriptor)
        {
            _indexedFields[descriptor.Name] = descriptor;
        }

        public IEnumerable<ZalriVioFieldDescriptor> GetDirtyIndexedFields()
        {
            // Returns a live view of the dictionary's values, not a copy.
            return _indexedFields.Values;
        }

        public IEnumerable<string> GetDirtyIncidesNames()
        {
            // Sorted with the default string comparer, so the order does not depend on the order
            // in which fields were added.
            return _indexedFields.Keys.OrderBy(x => x);
        }

        public List<CounterSeverityChangedEventArgs> CounterSeverityChanges
        {
            get;
            private set;
        }

        internal void AddCounterSeverityChange(CounterSeverityChangedEventArgs counterSeverityChange)
        {
            this.CounterSeverityChanges.Add(counterSeverityChange);
        }
    }
}
