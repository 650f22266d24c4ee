using System.Threading.Tasks;
using CalnoRix.Configuration;
using CalnoRix.Configuration.Communicaton.Models;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Data;

namespace CalnoRix.ZalriVio.CoreComponents.Interfaces
{
    /// <summary>
    /// Base interface for all configuration modules.
    /// Users should not use this interface directly.
    /// </summary>
    public interface IBaseConfigurationComponent: IDeactivatable
    {
        /// <summary>
        /// Gets the descriptor of the module model.
        /// </summary>
        ModelDescriptor ModelDescriptor { get; }

        /// <summary>
        /// Gets the configuration version and used by the module (part of the revision).
        /// </summary>
        int ConfigurationVersion { get; }

        /// <summary>
        /// Gets the version of the module data.
        /// </summary>
        long ModuleVersion { get; }

        /// <summary>
        /// Activate the module.
        /// </summary>
        /// <param name="configurationInstanceDescriptor">The configuration instance descriptor.</param>
        void Activate(ConfigurationInstanceDescriptor configurationInstanceDescriptor);

        /// <summary>
        /// Applies the module data.
        /// </summary>
        /// <param name="moduleData">The module data.</param>
        /// <param name="fullModuleDataUpdate">True if full update, otherwise False.</param>
        void ApplyModuleData(LocalModuleData moduleData, bool fullModuleDataUpdate);

        /// <summary>
        /// Gets the cache data.
        /// </summary>
        CacheModuleData GetCacheData();

        /// <summary>
        /// Validates the configuration for activation.
        /// this method is called upon activation after the master and license server conversations are made and only if they returned a positive validation result.
        /// when isComponentLoadedFromServiceOnly is false: the component should use Configuration.ConfigurationProvider.GetConfiguration.
        /// when isComponentLoadedFromServiceOnly is true: the component should use Configuration.ConfigurationProvider.GetConfigurationFromService.
        /// </summary>
        /// <param name="isComponentLoadedFromServiceOnly">if true the component data will be taken from Configuration Service only. Otherwise component can take its data from cache.</param>
        /// <returns> The task of the performed validation result.</returns>
        Task ValidateConfiguration(bool isComponentLoadedFromServiceOnly);
    }
}
