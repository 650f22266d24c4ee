/*
 * Settings for the record-event-log action, holding a System.Diagnostics EventLogEntryType. It is
 * marked only as a DataContract, with no ProtoContract attributes.
 */
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Common.Contract.Triggers
{
    [DataContract]
    public class RecordEventLogTriggerActionSettingsRequest
    {
        /// <summary>
        /// Event category.
        /// </summary>
        [DataMember]
        public EventLogEntryType EventType { get; set; }

    }
}
