/*
 * A reverse-severity counter whose threshold comparison passes straight through to the base
 * comparison without change.
 */
using CalnoRix.Common;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.Performance
{
    public class StatusCheckCounter : ReverseSeverityPerfCounter
    {
        public StatusCheckCounter() : base()
        {
        }

        public override int CompareThrsholdValue(double value, double threshold)
        {

            return base.CompareThrsholdValue(value, threshold);
        }
    }
}
