using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers.Data
{
    /// <summary>
    /// Event log entry settings. EventId is a string here, not a number.
    /// </summary>
    [DataContract]
    public class RecordEventLogTriggerActionSettings
    {
        /// <summary>
        ///     The type of this message
        /// </summary>
        [DataMember(IsRequired = true)]
        public EventLogEntryType EventType { get; set; }

        /// <summary>
        ///     The custom Id of this message.
        /// </summary>
        [DataMember(IsRequired = true)]
        public string EventId { get; set; }
    }
}
