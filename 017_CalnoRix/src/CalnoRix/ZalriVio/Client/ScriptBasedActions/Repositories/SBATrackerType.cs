/*
 * Flags: Community is 1 and Organization is 2, so both together is 3.
 */
using System;

namespace CalnoRix.ZalriVio.Client.ScriptBasedActions.Repositories
{
    [Flags]
    public enum SBATrackerType
    {
        None = 0,
        Community = 1,
        Organization = 1 << 1,
    }
}
