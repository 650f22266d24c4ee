using CalnoRix.Common;
using CalnoRix.ZalriVio.Client.Machines;
using CalnoRix.ZalriVio.Client.Records;

namespace CalnoRix.ZalriVio.Performance
{
    /// <summary>
    /// Compares power draw as a percentage of the GPU's power limit, read from the record's
    /// "GpuPowerLimit" entry.
    /// </summary>
    public class GpuPowerDrawPerfCounter : PerfCounter
    {
        public GpuPowerDrawPerfCounter() : base()
        {
        }

        public override bool IsValueCrossedThreshold(double value, double threshold, eSeverityLevel severity)
        {
            // Get a reference to the record (contains gpu info)
            paRecord record = this.Record as paRecord;

            if (record == null)
                return false;

            // Get the property that holds the current GPU Power Draw Limit setting
            PerfData gpuPowerLimitPerfData = record["GpuPowerLimit"] as PerfData;
            // A missing entry or a limit of zero or less means not crossed, which also prevents
            // division by zero.
            if (gpuPowerLimitPerfData != null)
            {
                // Example: a draw of 150 with a limit of 200 is 75%, which crosses a threshold of
                // 75.
                if (gpuPowerLimitPerfData.fCurrentValue > 0)
                    return (value / gpuPowerLimitPerfData.fCurrentValue) * 100 >= threshold;

            }
            return false;
        }

    }
}
