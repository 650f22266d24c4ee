namespace CalnoRix.ZalriVio.Client.Incidents
{
    /// <summary>
    /// The event log entry that fired a trigger, as a script action receives it.
    /// </summary>
    public class TriggerEventData
    {
        public string EventSource { get; set; }
        public string EventType { get; set; }
        public int EventID { get; set; }
        public string EventFullMsg { get; set; }
    }
}
