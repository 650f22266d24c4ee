/*
 * Carries the record a cache is being created for, on top of the base CacheCreationContext; the
 * record is set once, at construction.
 */
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class RecordCacheCreationContext :CacheCreationContext
    {
        private paRecord _record;
        public RecordCacheCreationContext(paRecord record) {
            Record = record;
        }

        public paRecord Record
        {
            get => _record; 
            private set => _record = value;
        }
    }
}
