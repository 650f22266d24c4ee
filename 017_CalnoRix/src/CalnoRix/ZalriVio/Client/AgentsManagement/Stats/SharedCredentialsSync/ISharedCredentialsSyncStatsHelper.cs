/*
 * Contract holding a requested-monitors count and a sync time as longs. It offers an increment for
 * the count, an add-ticks call for the time, and a reset.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.SharedCredentialsSync
{
    public interface ISharedCredentialsSyncStatsHelper
    {
        long RequestedMonitorsNumber { get; }

        long SyncTime { get; }

        void IncrementRequestedMonitorsNumber();
        
        void AddSyncTime(long ticks);

        void Reset();
    }
}
