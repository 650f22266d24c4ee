using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// A custom event log that agents watch, keyed by its log name.
    /// </summary>
    [ConfigElementKey("LogName")]
    public class MonitoredEventLogDescriptor : IKeyedItem
    {
        [ConfigAttribute(NotNull = true, IsCollectionKey = true)]
        public string LogName { get; set; }

        public string GetKey()
        {
            return LogName;
        }
    }
}
