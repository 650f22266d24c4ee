using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    /// <summary>
    /// Updates the public configuration's components from the service's answers and the cache.
    /// </summary>
    public interface ICorePublicConfigurationComponentsHelper : ICoreBaseConfigurationComponentsHelper<IConfigurationComponent>
    {
    }
}
