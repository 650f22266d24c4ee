using System;

namespace CalnoRix.ZalriVio.Performance
{
    /// <summary>
    /// A counter folded over several records: the total of the values taken, how many were taken,
    /// whether any was faulted, and a tag. Two stats are equal when their total, count and error
    /// flag are.
    /// </summary>
    [Serializable]
    public class CounterStat
    {
        public CounterStat()
        {
        }

        public CounterStat(float value)
        {
            Total = value;
            Count = 1;
        }

        /// <summary>
        /// A disabled (N/A) value counts nothing; a faulted one counts nothing and sets HasErrors.
        /// </summary>
        public CounterStat(PerfData value)
        {
            if (value == null || value.IsDisabled())
                return;
            if (value.IsFaulted())
            {
                HasErrors = true;
                return;
            }
            Total = value.fCurrentValue;
            Count = 1;
            Tag = value.Tag;
        }

        public float Total { get; set; }

        public int Count { get; set; }

        public bool HasErrors { get; set; }

        public string Tag { get; set; }

        /// <summary>
        /// How the stat was reduced (a PerfAgg value).
        /// </summary>
        public byte AggMethod { get; set; }

        /// <summary>
        /// The stat as a counter value: ERR when faulted, N/A when nothing was counted, else the
        /// total.
        /// </summary>
        public PerfData Perf()
        {
            if (HasErrors)
                return PerfData.ERR;
            if (Count == 0)
                return PerfData.NA;
            return new PerfData { LastValue = new HistoryValue(Total), Tag = Tag };
        }

        public override bool Equals(object obj)
        {
            return obj is CounterStat other && other.Total == Total && other.Count == Count && other.HasErrors == HasErrors;
        }

        public override int GetHashCode()
        {
            return Total.GetHashCode() ^ Count ^ (HasErrors ? 1 << 30 : 0);
        }

        public static bool operator ==(CounterStat left, CounterStat right)
        {
            return ReferenceEquals(left, right) || (!ReferenceEquals(left, null) && left.Equals(right));
        }

        public static bool operator !=(CounterStat left, CounterStat right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            return Count == 0 ? "N/A" : Total.ToString();
        }
    }
}
