using CalnoRix.ZalriVio.Performance;
using System;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    /// <summary>
    /// Gets the time from the local machine's clock, for stores that run without a session
    /// </summary>
    public class SystemTimeProvider : ITimeProvider
    {
        public SystemTimeProvider() { }

        public DateTime Now()
        {
            // UTC, like the session's clock that SessionTimeProvider gives.
            return DateTime.UtcNow;
        }
    }
}
