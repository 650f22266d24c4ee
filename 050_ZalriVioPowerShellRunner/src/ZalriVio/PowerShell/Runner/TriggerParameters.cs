using System;
using System.Runtime.Serialization;

namespace ZalriVio.PowerShell.Runner
{
    /// <summary>
    /// The trigger and incident that started an action, as the script sees them.
    /// </summary>
    [DataContract]
    public class TriggerParameters
    {
        [DataMember]
        public string TriggerName { get; set; }

        [DataMember]
        public string ReportedBy { get; set; }

        [DataMember]
        public DateTime UTCTimestamp { get; set; }

        /// <summary>
        /// Set for an event-log incident.
        /// </summary>
        [DataMember]
        public TriggerEventParameters Event { get; set; }

        /// <summary>
        /// Set for a session state change.
        /// </summary>
        [DataMember]
        public TriggerSessionParameters Session { get; set; }

        /// <summary>
        /// The columns whose values set off the trigger.
        /// </summary>
        [DataMember]
        public TriggerColumnParameters[] Columns { get; set; }
    }
}
