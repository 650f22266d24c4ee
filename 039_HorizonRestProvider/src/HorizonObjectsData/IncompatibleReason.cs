/*
 * Incompatibility reasons. POWERED_ON is 0, so it is also the default.
 */
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    public enum IncompatibleReason
    {
        POWERED_ON,
        INCOMPATIBLE_HARDWARE_VERSION
    }
}
