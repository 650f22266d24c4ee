/*
 * Machine states, each pinned to a fixed integer value.
 */
namespace CalnoRix.ZalriVio.Client.Records.Azure
{
    public enum AzureMachineState
    {
        /// <summary>
        /// Zero is the enum default, so unset values read as Stopped.
        /// </summary>
        Stopped = 0,
        Running = 1,
        Rebooting = 2,
        Stopping = 3,
        Pending = 4,
        ShuttingDown = 5,
        Terminated = 6
    }
}
