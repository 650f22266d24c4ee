/*
 * Keeps, for one named entity, the set of tables marked dirty and a separate counters flag that
 * nothing here changes. Tables are added in bulk, removed by subtracting another state's set, and
 * read back as a fresh array.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public class RecordDirtyState
    {
        /// <summary>
        /// Each entry uses the table name as both key and value. StringDictionary lowercases keys,
        /// so "Orders" and "ORDERS" become one entry whose value is the spelling added last.
        /// </summary>
        private readonly StringDictionary _dirtyTables;

        public RecordDirtyState(string entityName)
        {
            EntityName = entityName;
            _dirtyTables = new StringDictionary();
        }

        public string EntityName { get; private set; }
        public bool HasDirtyCounters { get; set; }

        public string[] DirtyTables
        {
            get
            {
                // A new array is built on every read, so changing it leaves the set as it was. Its
                // order follows the underlying hash table, not the order of insertion.
                var tables = new String[_dirtyTables.Count];
                _dirtyTables.Values.CopyTo(tables, 0);
                return tables;
            }
        }

        public int DirtyTableCount => _dirtyTables.Count;

        internal void AddDirtyTables(IEnumerable<string> tables)
        {
            foreach (var table in tables)
            {
                _dirtyTables[table] = table;
            }
        }

        internal void RemoveDirtyTablesOf(RecordDirtyState right)
        {
            // Removal matches the other state's lowercased keys without regard to case. Names this
            // state lacks are ignored.
            foreach (string tableName in right._dirtyTables.Keys)
            {
                _dirtyTables.Remove(tableName);
            }
        }
    }

    [Serializable]
    public class RuntimeIdEmptyException : Exception
    {
        public RuntimeIdEmptyException() { }
        public RuntimeIdEmptyException(string message) : base(message) { }
        public RuntimeIdEmptyException(string message, Exception inner) : base(message, inner) { }
        protected RuntimeIdEmptyException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
