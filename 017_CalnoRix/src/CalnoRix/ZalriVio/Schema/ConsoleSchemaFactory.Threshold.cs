using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.Schema
{
    public partial class ConsoleSchemaFactory : ZalriVioSchemaFactory
    {
        /// <summary>
        /// The 1048576-byte unit in which the memory scales and thresholds are written.
        /// </summary>
        private const uint ByteUnitScale = 1048576;

        /// <summary>
        /// Sets the enabled flag, threshold and load value of one severity level in a single call
        /// (as in the Counter part): 2 is the load of high and 1 of mid. A call without a load value
        /// sets load 0, as the other version of the internal counters (part 4) passes it.
        /// </summary>
        private static void ApplyThreshold(CounterThresholdDescriptor thresholdDescriptor, bool state, ulong threshold, int loadValue = 0)
        {
            thresholdDescriptor.Enabled = state;
            thresholdDescriptor.Threshold = threshold;
            thresholdDescriptor.LoadValue = loadValue;
        }
    }
}
