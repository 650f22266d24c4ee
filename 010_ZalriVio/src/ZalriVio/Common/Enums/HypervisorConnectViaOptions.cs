/*
 * Connect-via flags; StartAgent and UseRemoteAgent can combine into 3.
 */
using System;

namespace ZalriVio.Common.Enums
{
    [Flags]
    public enum HypervisorConnectViaOptions
    {
        None = 0x0,
        StartAgent = 0x1,
        UseRemoteAgent = 0x2,
    }
}
