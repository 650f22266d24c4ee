using System;
using CalnoRix.ZalriVio.Schema.Adapters;

namespace CalnoRix.ZalriVio.Performance
{
    /// <summary>
    /// Sums a part and a total over the appended samples; the percentage is made from the two
    /// sums by the calculation given to the constructor.
    /// </summary>
    public class CounterPercentageBuilder
    {
        private readonly Func<double, double, PerfCounterUpdateRequest> _calculate;

        public CounterPercentageBuilder(Func<double, double, PerfCounterUpdateRequest> calculate)
        {
            _calculate = calculate;
        }

        public double Part { get; private set; }

        public double Total { get; private set; }

        public void Append(float part, float total)
        {
            Part += part;
            Total += total;
        }

        public PerfCounterUpdateRequest CreateUpdateRequest()
        {
            return _calculate(Part, Total);
        }
    }
}
