using CalnoRix.ZalriVio.CoreComponents.Interfaces;

namespace CalnoRix.ZalriVio.CoreAdapter.Interfaces
{
    /// <summary>
    /// Loads, activates and synchronizes the common configuration's components.
    /// </summary>
    public interface ICoreCommonConfigurationComponentManager : ICoreBaseConfigurationComponentManager<ICommonConfigurationComponent, ICommonConfigurationComponentWithLegacyModeSupport>
    {
    }
}
