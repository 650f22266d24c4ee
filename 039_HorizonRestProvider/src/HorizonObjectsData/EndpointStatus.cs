/*
 * Endpoint states, implicitly numbered OFFLINE 0, UNCHECKED 1, ONLINE 2.
 */
using Newtonsoft.Json;

namespace HorizonRestProvider.HorizonObjectsData
{
    public enum EndpointStatus
    {
        OFFLINE,
        UNCHECKED,
        ONLINE
    };
}
