/*
 * Three desktop pool kinds: automated, manual and RDS.
 */
namespace ZalriVio.Horizon.API.Rest
{
    public enum DesktopPoolType
    {
        AUTOMATED,
        MANUAL,
        RDS,
    }
}
