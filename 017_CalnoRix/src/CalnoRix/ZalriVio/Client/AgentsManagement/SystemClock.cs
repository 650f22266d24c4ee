/*
 * Supplies the machine's current UTC time through ISystemClock.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    public class SystemClock : ISystemClock
    {
        public System.DateTime UtcNow => System.DateTime.UtcNow;
    }
}
