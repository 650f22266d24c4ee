namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites
{
    /// <summary>
    /// Counts the global folder and licence aggregation cycles of this monitor.
    /// </summary>
    public interface IGlobalAggregationStatsInspector : IBaseAggregationStatsInspector
    {
    }
}
