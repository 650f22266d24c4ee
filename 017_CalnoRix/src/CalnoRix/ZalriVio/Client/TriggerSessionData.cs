namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// The session state before and after the change that set off a trigger.
    /// </summary>
    public class TriggerSessionData
    {
        public string ValueBefore { get; set; }
        public string ValueAfter { get; set; }
    }
}
