/*
 * Seven SBA statuses as ushort values 0 to 6; None (0) is the default.
 */
namespace CalnoRix.ZalriVio.Store.Domain
{
    public enum SBAStatus : ushort
    {
        None,
        Draft,
        Shared,
        PendingApprove,
        Approved,
        Revoked,
        Rejected
    }
}
