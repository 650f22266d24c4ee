/*
 * Connection lifecycle states reported for an agent, with Unknown at 0, so a default or unset
 * value reads as Unknown.
 */
namespace CalnoRix.ZalriVio.Client.AgentsManagement.AgentStateReporting
{
    public enum AgentState
    {
        Unknown = 0,
        Connecting,
        Connected,
        Streaming,
        Disconnecting,
        Disconnected
    }
}
