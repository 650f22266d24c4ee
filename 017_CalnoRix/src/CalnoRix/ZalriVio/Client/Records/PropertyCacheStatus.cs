/*
 * Cache flags; Updated is 0, so it means no flag is set.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Records
{
    [Flags]
    public enum PropertyCacheStatus : ushort
    {
        Updated = 0,
        Dirty = 1,
        PendingUpdate = 1 << 1,
        Executing = 1 << 2
    }
}
