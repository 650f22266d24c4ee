using CalnoRix.ZalriVio.Common;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// One Windows event log entry as an agent reports it; the fields are those an event record
    /// holds as Log, Source, EntryType, EventID and InstanceId.
    /// </summary>
    public class paEventLogInfo
    {
        public string sLogName { get; set; }

        public string Source { get; set; }

        public paEventLogEntryType EntryType { get; set; }

        public int EventID { get; set; }

        public long InstanceId { get; set; }
    }
}
