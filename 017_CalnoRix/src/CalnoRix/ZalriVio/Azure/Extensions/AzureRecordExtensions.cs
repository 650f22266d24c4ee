using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Performance;

namespace CalnoRix.ZalriVio.Azure.Extensions
{
    /// <summary>
    /// Reads an Azure machine record's state.
    /// </summary>
    public static class AzureRecordExtensions
    {
        /// <summary>
        /// The AzurePowerState counter holds 0 (deallocated, stopped, unknown), 5 (stopping,
        /// deallocating) or 10 (running, starting), as the console's filter notes list them.
        /// </summary>
        private const float RunningPowerState = 10f;

        public static bool AzureMachineIsRunning(this paRecord record)
        {
            return record.GetPropertyData("AzurePowerState") is PerfData powerState && powerState.fCurrentValue == RunningPowerState;
        }
    }
}
