/*
 * Warning levels from None up to LastWarning, in enum order.
 */
namespace CalnoRix.ZalriVio.Client.RestrictionsManager
{
    public enum WarningStatus
    {
        None,
        FirstWarning,
        SecondWarning,
        LastWarning
    }
}
