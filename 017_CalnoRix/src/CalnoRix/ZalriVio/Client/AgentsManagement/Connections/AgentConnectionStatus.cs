/*
 * Lifecycle status of an agent connection, from Created at 0 through Opening and Opened to Closing
 * and Closed.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.Connections
{
    public enum AgentConnectionStatus
    {
        Created,
        Opening,
        Opened,
        Closing,
        Closed,
    }
}
