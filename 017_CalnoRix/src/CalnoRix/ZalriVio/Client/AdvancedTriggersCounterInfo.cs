using System;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// One counter named by an advanced trigger: its values before and after the update that
    /// raised the trigger, as display strings, and the threshold it crossed.
    /// </summary>
    public class AdvancedTriggersCounterInfo
    {
        public string CounterName { get; set; }
        public string ValueBefore { get; set; }
        public string ValueAfter { get; set; }
        public string ThresholdCrossed { get; set; }
        public DateTime DateTimeOfChange { get; set; }
    }
}
