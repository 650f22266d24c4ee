/*
 * Two service kinds, WS and Offline; WS is the default value.
 */
namespace CalnoRix.ZalriVio.Client.Incidents.WSClient
{
    public enum IncidentServiceType
    {
        WS,
        Offline
    }
}
