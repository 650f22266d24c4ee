/*
 * Execution state of an automated action; None is the zero default.
 */
namespace CalnoRix.ZalriVio.Client.Records.DB.VirtualTables
{
    public enum AutomatedActionStatus
    {
        None = 0,
        PendingExecution = 1,
        Running = 2
    }
}
