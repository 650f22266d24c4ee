using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Cache
{
    /// <summary>One record's counter samples over an activity interval and how long it was connected in it.</summary>
    public class RecordSummary
    {
        public List<CounterSample> Counters = new List<CounterSample>();

        public long DurationInSeconds;
    }
}
