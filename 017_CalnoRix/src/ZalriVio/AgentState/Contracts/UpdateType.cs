namespace ZalriVio.AgentState.Contracts
{
    /// <summary>
    /// Whether a state report holds every agent or only the changes since the last report.
    /// </summary>
    public enum UpdateType
    {
        Full,
        Delta
    }
}
