/*
 * Two states; Disconnected is first, so it is the default value.
 */
namespace CalnoRix.ZalriVio.Client.Incidents.WSClient
{
    public enum IncidentServiceConnectionStatus
    {
        Disconnected,
        Connected
    }
}
