/*
 * Lifecycle of an information source, with a Reading state between Opened and Closing that
 * AgentConnectionStatus does not have.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement
{
    public enum InformationSourceStatus
    {
        Created,
        Opening,
        Opened,
        Reading,
        Closing,
        Closed
    }
}
