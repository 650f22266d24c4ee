using System;

namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// The position of a member in the cluster. Each wider position includes the narrower bits:
    /// a ClusterMember is ClusterAware, and a Coordinator or a Worker is a ClusterMember, so
    /// testing a position with &amp; also finds the positions that contain it. A member moving
    /// between positions is in Transition.
    /// </summary>
    [Flags]
    public enum MembershipType
    {
        None = 0,
        ClusterAware = 1,
        ClusterMember = ClusterAware | 2,
        Coordinator = ClusterMember | 4,
        Worker = ClusterMember | 8,
        Transition = 16
    }
}
