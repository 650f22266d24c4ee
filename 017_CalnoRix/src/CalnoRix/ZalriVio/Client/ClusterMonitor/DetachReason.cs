namespace CalnoRix.ZalriVio.Client.ClusterMonitor
{
    /// <summary>
    /// Why a member leaves the cluster position it holds.
    /// </summary>
    public enum DetachReason
    {
        /// <summary>
        /// The coordinator no longer knows this member.
        /// </summary>
        ExplicitRejection,
        /// <summary>
        /// The coordinator did not answer within the grace period.
        /// </summary>
        UnreachableCoordinator,
        /// <summary>
        /// The member's template lost the coordinator role.
        /// </summary>
        TemplateDemoted
    }
}
