using System;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Incidents;

namespace CalnoRix.ZalriVio.Instructions.SBA
{
    /// <summary>
    /// What the trigger that started a script action knew: its name, who reported the incident
    /// and when, the event, the counters that crossed their thresholds and the session.
    /// </summary>
    public class TriggerRelatedParameters
    {
        public string TriggerName { get; set; }
        public string ReportedBy { get; set; }
        public DateTime TimeStamp { get; set; }
        public DateTime UTCTimestamp { get; set; }
        public string Timezone { get; set; }
        public TriggerEventData EventData { get; set; }
        public ColumsCounter[] Counters { get; set; }
        public TriggerSessionData SessionData { get; set; }
    }
}
