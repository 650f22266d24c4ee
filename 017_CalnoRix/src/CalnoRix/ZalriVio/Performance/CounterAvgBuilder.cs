using CalnoRix.ZalriVio.Schema.Adapters;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Performance
{
    /// <summary>
    /// Averages a counter over many records: each appended value adds to a sum and a count, and a
    /// folder's builder takes in its child folders' sums and counts. A value that is missing,
    /// disabled or faulted is left out, and so is one above the cut-off limit when the limit is
    /// above 0 (as PerfDataExtensions.Avg does). The builder is itself the sum-and-count pair, so
    /// the aggregation maps pass it on as a SumAndCount unchanged.
    /// </summary>
    public class CounterAvgBuilder : SumAndCount
    {
        public void Append(PerfData data, int cutOffLimit)
        {
            if (data == null || data.IsDisabled() || data.IsFaulted())
                return;
            if (cutOffLimit > 0 && data.fCurrentValue > cutOffLimit)
                return;
            Sum += data.fCurrentValue;
            Count += 1;
        }

        public void Append(CounterAvgBuilder other)
        {
            if (other == null)
                return;
            Sum += other.Sum;
            Count += other.Count;
        }

        /// <summary>
        /// The average, or N/A when nothing was appended.
        /// </summary>
        public PerfCounterUpdateRequest CreateUpdateRequest()
        {
            if (Count == 0)
                return PerfCounterUpdateRequest.NA;
            return new PerfCounterUpdateRequest(Sum / Count);
        }
    }
}
