using System;

namespace CalnoRix.ZalriVio.Performance
{
    /// <summary>
    /// The clock the records store and the counters stamp updates with (the session's clock in
    /// the console, so that times line up with the managing server).
    /// </summary>
    public interface ITimeProvider
    {
        DateTime Now();
    }
}
