using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    /// <summary>
    /// Polls the configuration service for updates of the public configuration's components.
    /// </summary>
    public interface ICorePublicConfigurationSyncLoop : ICoreBaseConfigurationSyncLoop<IConfigurationComponent>
    {
    }
}
