/*
 * Contract for a runner with paired Start and Stop calls and no other members.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Outbound
{
    public interface IIndexBasedOutboundConnectionTrackerRunner
    {
        void Start();
        void Stop();
    }
}
