/*
 * Holds the record being cached so cache-creation code can read it; the record is set once in the
 * constructor and cannot be replaced afterwards.
 */
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Records
{
    public class RecordCacheCreationContext : CacheCreationContext
    {
        public RecordCacheCreationContext(paRecord record)
        {
            this.Record = record;
        }

        public paRecord Record { get; private set; }
    }
}
