using System.Collections.Generic;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using ZalriVio.Configuration.Contracts;

namespace CalnoRix.ZalriVio.CoreComponents.Interfaces
{
    /// <summary>
    /// A module that can still read legacy public configuration. GetModuleDataForMigration converts
    /// that configuration into module object data, so the legacy settings can be carried over into
    /// the module's own data.
    /// </summary>
    public interface IConfigurationComponentWithLegacyModeSupport : IConfigurationComponent, IBaseConfigurationComponentWithLegacyModeSupport
    {
        /// <summary>
        /// Gets the module data for migration.
        /// </summary>
        /// <param name="publicConfig">The public configuration.</param>
        /// <returns>The module data converted</returns>
        IEnumerable<ObjectData> GetModuleDataForMigration(PublicConfiguration publicConfig);

        /// <summary>
        /// Called when legacy configuration is loaded.
        /// </summary>
        /// <param name="e">The <see cref="ConfigurationEventArgs{T}"/> instance containing the event data.</param>
        void OnLegacyConfigurationLoaded(ConfigurationEventArgs<PublicConfiguration> e);
    }
}
