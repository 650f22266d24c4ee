using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;

namespace CalnoRix.ZalriVio.CoreComponents.Interfaces
{
    /// <summary>
    /// Common configuration interface with legacy mode support.
    /// </summary>
    public interface ICommonConfigurationComponentWithLegacyModeSupport : ICommonConfigurationComponent, IBaseConfigurationComponentWithLegacyModeSupport
    {
        /// <summary>
        /// Called when legacy common configuration is loaded.
        /// </summary>
        /// <param name="e">The event args.</param>
        void OnLegacyConfigurationLoaded(ConfigurationEventArgs<CommonConfiguration> e);
    }
}
