/*
 * Flags of hypervisor connection options. StartAgent (0x1) and UseRemoteAgent (0x2) are separate
 * bits and can be combined.
 */
using System;

namespace CalnoRix.ZalriVio.Client.Records.Hypervisors
{
    [Flags]
    public enum HypervisorConnectViaOptions : ushort
    {
        None = 0x0,
        StartAgent = 0x1,
        UseRemoteAgent = 0x2
    }
}
