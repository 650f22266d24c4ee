namespace CalnoRix.ZalriVio.Client.Incidents
{
    /// <summary>
    /// The session state change that fired a trigger: the state before and after.
    /// </summary>
    public class TriggerSessionData
    {
        public string ValueBefore { get; set; }
        public string ValueAfter { get; set; }
    }
}
