namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats.IndependentSites
{
    /// <summary>
    /// Counts the local folder and licence aggregation cycles of this monitor.
    /// </summary>
    public interface ILocalAggregationStatsInspector : IBaseAggregationStatsInspector
    {
    }
}
