using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    /// <summary>
    /// Updates the common configuration's components from the service's answers and the cache.
    /// </summary>
    public interface ICoreCommonConfigurationComponentsHelper : ICoreBaseConfigurationComponentsHelper<ICommonConfigurationComponent>
    {
    }
}
