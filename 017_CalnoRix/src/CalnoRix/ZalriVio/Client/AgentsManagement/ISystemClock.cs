/*
 * Abstraction over the current UTC time, so code that depends on it can be given a fixed clock
 * instead of the system one.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    public interface ISystemClock
    {

        DateTime UtcNow { get; }

    }
}
