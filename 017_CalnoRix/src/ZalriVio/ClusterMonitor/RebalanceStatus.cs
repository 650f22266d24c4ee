/*
 * Classifies a node's load and reports how a rebalance pass ended, from no action to full or
 * partial resolution.
 */
namespace ZalriVio.ClusterMonitor
{
    public enum NodeLoadState
    {
        Normal,
        Overloaded,
        Underloaded
    }

    public enum RebalanceStatus
    {
        NoAction,
        NoUnderloadedNodes,
        NoTransferableUnits,
        Resolved,
        PartiallyResolved
    }
}
