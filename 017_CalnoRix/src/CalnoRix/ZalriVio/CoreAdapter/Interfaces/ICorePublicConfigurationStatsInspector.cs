namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    /// <summary>
    /// Counts the public configuration's requests, errors and updated modules.
    /// </summary>
    public interface ICorePublicConfigurationStatsInspector : ICoreBaseConfigurationStatsInspector
    {
    }
}
