/*
 * Endpoint states: offline, not yet checked, or online.
 */
namespace ZalriVio.Horizon.API.Rest
{
    public enum EndpointStatus
    {
        OFFLINE,
        UNCHECKED,
        ONLINE,
    }
}
