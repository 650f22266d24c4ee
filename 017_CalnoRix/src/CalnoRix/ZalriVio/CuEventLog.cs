using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// An event log entry that agents always include: the event id of a source in a log, and how
    /// often within a time frame it is reported.
    /// </summary>
    [ConfigElementKey("Key")]
    public class CuEventLog : IKeyedItem
    {
        [ConfigAttribute(NotNull = true, IsCollectionKey = true)]
        public string Key { get; set; }

        [ConfigAttribute]
        public int EventId { get; set; }

        [ConfigAttribute]
        public string Source { get; set; }

        [ConfigAttribute]
        public string LogName { get; set; }

        [ConfigAttribute]
        public int Frequency { get; set; }

        [ConfigAttribute]
        public int TimeFrame { get; set; }

        public string GetKey()
        {
            return Key;
        }
    }
}
