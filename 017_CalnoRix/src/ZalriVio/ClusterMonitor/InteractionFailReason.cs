/*
 * Outcome codes for a node interaction. Success is 0, the default value, and Uknown is the last
 * member.
 */
namespace ZalriVio.ClusterMonitor
{
    public enum InteractionFailReason
    {
        Success,
        NotInConfiguration,
        GivenClaimIsObsolete,
        ServingNodeInTransition,
        NotInCorrectState,
        NodeNotRegistered,
        IndependentSitesGivenClaimObsolete,
        IndependentSitesNodeInTransition,
        Uknown
    }
}
