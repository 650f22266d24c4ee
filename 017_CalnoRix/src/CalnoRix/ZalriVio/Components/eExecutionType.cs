/*
 * Enum of Sync and Async; default(eExecutionType) is Sync, because it is the zero value.
 */
namespace CalnoRix.ZalriVio.Components
{
    public enum eExecutionType
    {
        Sync,
        Async
    }
}
