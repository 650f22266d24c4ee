using CalnoRix.ZalriVio.Client.Interfaces.Impl;
using CalnoRix.ZalriVio.Performance;
using System;

namespace CalnoRix.ZalriVio.Client.Records.DB
{
    /// <summary>
    /// Gets the time from the session (managed by the master)
    /// </summary>
    public class SessionTimeProvider : ITimeProvider
    {
        public SessionTimeProvider() { }

        public DateTime Now()
        {
            // Uses the session's UTC clock rather than the local machine's, so timestamps line up
            // with the managing server.
            return ZalriVioSession.UtcNow;
        }
    }
}
