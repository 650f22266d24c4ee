/*
 * Shows a labeled counter's current value divided by 100 as dollars, e.g. 1250 gives "$ 12.5".
 */
namespace CalnoRix.ZalriVio.Performance
{
    public class AWSPriceLabeledPerfCounter : LabeledPerfCounter
    {
        public AWSPriceLabeledPerfCounter()
            : base()
        {
        }

        public override string ToString() => $"$ {base.fCurrentValue / 100f}";
    }
}
