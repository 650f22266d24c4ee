using System;

namespace CalnoRix.ZalriVio.Performance
{
    /// <summary>
    /// A counter's load value or scoring value changed; the old and new values let the record move
    /// its totals by the difference.
    /// </summary>
    public class CounterSeverityChangedEventArgs : EventArgs
    {
        public PerfCounter Counter { get; set; }
        public int OldLoadValue { get; set; }
        public int NewLoadValue { get; set; }
        public eScoringValue OldScoringValue { get; set; }
        public eScoringValue NewScoringValue { get; set; }
        public SeverityUpdateReason Reason { get; set; }
    }
}
