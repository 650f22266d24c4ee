namespace ZalriVio.AgentState.Contracts
{
    /// <summary>
    /// The state reported for an agent connection; NotInstalled for an agent that is gone.
    /// </summary>
    public enum ConnectionState
    {
        Connecting,
        Connected,
        Streaming,
        Disconnecting,
        Disconnected,
        NotInstalled
    }
}
