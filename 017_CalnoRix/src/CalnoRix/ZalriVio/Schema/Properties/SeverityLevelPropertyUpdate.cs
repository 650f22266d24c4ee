using System.Runtime.Serialization;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.Schema.Properties
{
    /// <summary>
    /// A severity level counter's update: the counter value, and the fields that its thresholds
    /// affect (the counter's threshold info), which are refreshed with it.
    /// </summary>
    [DataContract]
    public class SeverityLevelPropertyUpdate : PerfDataUpdate
    {
        public StressedCounterInfo AffecteFields { get; set; }
    }
}
