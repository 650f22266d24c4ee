namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    /// <summary>
    /// Counts the common configuration's requests, errors and updated modules.
    /// </summary>
    public interface ICoreCommonConfigurationStatsInspector : ICoreBaseConfigurationStatsInspector
    {
    }
}
