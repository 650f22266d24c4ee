using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// The node positions a cluster behaviour runs in; a behaviour names the positions it
    /// supports as one mask.
    /// </summary>
    [Flags]
    public enum eNodePosition
    {
        None = 0,
        Standalone = 1,
        Worker = 2,
        ActiveCoordinator = 4
    }
}
