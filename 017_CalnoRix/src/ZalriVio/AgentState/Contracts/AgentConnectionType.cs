namespace ZalriVio.AgentState.Contracts
{
    /// <summary>
    /// Who opened an agent's connection: the monitor (Inbound) or the agent (Outbound).
    /// </summary>
    public enum AgentConnectionType
    {
        Inbound,
        Outbound
    }
}
