namespace ZalriVio.Common.Enums
{
    /// <summary>
    /// Specifies the enum values for SBA scripts life cycle.
    /// </summary>
    public enum SBAStatus
    {
        /// <summary>
        /// There no status available due to well... not even draft status
        /// </summary>
        None = 0,

        /// <summary>
        /// The script is already live/saved but is not shared with others; The script execution can be modified.
        /// </summary>
        Draft = 1,

        /// <summary>
        /// The script is live and shared with others for approval; The script execution can be modified.
        /// </summary>
        Shared = 2,

        /// <summary>
        /// The script is pending for approval ; The script execution cannot be modified.
        /// </summary>
        PendingApprove = 3,

        /// <summary>
        /// The script is approved and cannot be modified.
        /// </summary>
        Approved = 4,

        /// <summary>
        /// The script was once approved but was revoked ; The script execution cannot be modified.
        /// </summary>
        Revoked = 5,

        /// <summary>
        /// The script request for approval was rejected.; The script execution can be modified.
        /// </summary>
        Rejected = 6
    }
}
