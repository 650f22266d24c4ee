/*
 * Gives components one access point to shared dependencies. It exposes the public and common
 * configuration adapters, the public configuration, the repository tree, the information source
 * manager and the Linux records handler. Any other provider is looked up by interface type through
 * GetProvider.
 */
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources;

using CalnoRix.ZalriVio.Client.ApplicationViewModels;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.Client.Records;
using ZalriVio.ConfigurationModels.Models.AgentDeployment;
using ZalriVio.ConfigurationModels.Models.MonitorClients;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.ZalriVio.Common;
using CalnoRix.ZalriVio.Communication.Data;

namespace CalnoRix.ZalriVio.Client
{
    public interface IComponentDependenciesProvider
    {
        #region Properties

        IConfigurationAdapter<PublicConfiguration> ConfigurationAdapterInterface { get; }
        /// <summary>
        /// Same adapter interface as the one above, typed for CommonConfiguration instead of
        /// PublicConfiguration.
        /// </summary>
        IConfigurationAdapter<CommonConfiguration> CommonConfigurationAdapterInterface { get; }

        IPublicConfiguration PublicConfiguration { get; }

        IRepositoryTree RepositoryTree { get; }

        IInformationSourceManager InformationSourceManager { get; }

        ILinuxRecordsHandler LinuxRecordsHandler { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// TInterface must be a reference type, so the lookup is keyed by interface or class type.
        /// </summary>
        TInterface GetProvider<TInterface>() where TInterface : class;
        #endregion
    }
}
