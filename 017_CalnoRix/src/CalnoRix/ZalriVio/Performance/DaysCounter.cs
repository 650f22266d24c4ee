/*
 * A counter whose threshold comparison passes straight through to the base PerfCounter comparison.
 */
namespace CalnoRix.ZalriVio.Performance
{
    public class DaysCounter : PerfCounter
    {
        public DaysCounter() : base()
        {  
        }

        public override int CompareThrsholdValue(double value, double threshold)
        {

            return base.CompareThrsholdValue(value, threshold);
        }
    }
}
