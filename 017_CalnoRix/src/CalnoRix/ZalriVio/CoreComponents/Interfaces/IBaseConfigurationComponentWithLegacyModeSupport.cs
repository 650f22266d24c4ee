using CalnoRix.Configuration;

namespace CalnoRix.ZalriVio.CoreComponents.Interfaces
{
    /// <summary>
    /// Support for the legacy configuration path. MinSupportedRevision gives the lowest revision
    /// this module still accepts.
    /// </summary>
    public interface IBaseConfigurationComponentWithLegacyModeSupport
    {
        /// <summary>
        /// Gets the minimum supported revision.
        /// </summary>
        long MinSupportedRevision { get; }

        /// <summary>
        /// Called when configuration is updated.
        /// </summary>
        /// <param name="e">The configuration update event args.</param>
        void OnLegacyConfigurationUpdated(ConfigurationUpdateEventsArgs e);
    }
}
