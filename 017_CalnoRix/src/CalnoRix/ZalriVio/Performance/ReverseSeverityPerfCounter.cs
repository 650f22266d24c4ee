/*
 * A counter whose threshold test reports a crossing only when CompareThrsholdValue returns a
 * negative result. The severity argument is ignored.
 */
using CalnoRix.Common;

namespace CalnoRix.ZalriVio.Performance
{
    public class ReverseSeverityPerfCounter : PerfCounter
    {
        public ReverseSeverityPerfCounter():base()
        {
        }
        public override bool IsValueCrossedThreshold(double value, double threshold, eSeverityLevel severity)
        {
            var res = CompareThrsholdValue(value, threshold);

            return res < 0;
        }
    }
}
