/*
 * Event data for a change to a record's filter, carrying the record and an optional CacheChanges
 * delta, both fixed once constructed.
 */
using System;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class RecordFilterChangedEventArgs : EventArgs
    {
        private paRecord _record;
        CacheChanges _cacheChanges;
        public RecordFilterChangedEventArgs(paRecord record, CacheChanges delta)
        {
            Record = record;
            CacheChanges = delta;
        }
        public paRecord Record
        {
            get => _record;
            private set => _record = value;
        }
        public CacheChanges CacheChanges
        {
            get => _cacheChanges;
            private set => _cacheChanges = value;
        }
        /// <summary>
        /// True only when a delta was supplied; passing null for delta to the constructor makes
        /// this false.
        /// </summary>
        public bool IsManagedDBChange => CacheChanges != null;
    }
}
