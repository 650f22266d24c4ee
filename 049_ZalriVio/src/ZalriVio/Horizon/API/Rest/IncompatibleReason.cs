/*
 * Two incompatibility reasons: powered on, or an incompatible hardware version.
 */
namespace ZalriVio.Horizon.API.Rest
{
    public enum IncompatibleReason
    {
        POWERED_ON,
        INCOMPATIBLE_HARDWARE_VERSION,
    }
}
