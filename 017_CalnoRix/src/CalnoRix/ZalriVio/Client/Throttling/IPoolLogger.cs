/*
 * Declares count increments for queued-or-running, running, execution waiting list and executed
 * items.
 */
namespace CalnoRix.ZalriVio.Client.Throttling
{
    public interface IPoolLogger
    {
        void IncrementQueueOrRunning(int count);

        void IncrementRunning(int count);

        void IncrementExecutionWaitingList(int count);
        void IncrementExecutedItems(int v);
    }
}
