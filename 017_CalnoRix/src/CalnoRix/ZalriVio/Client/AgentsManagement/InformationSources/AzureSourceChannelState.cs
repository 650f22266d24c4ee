/*
 * Holds the per-connection state for an Azure extension source, creating its event handler and
 * building the connection settings sent for it. The constructor records the catalog provider's
 * version once and starts the provider. CreateConnectionSettings starts from the base settings,
 * maps the identity type, and gathers every Azure connection in the repository tree that shares
 * this connection's subscription. It then fills collecting rules in one of two shapes, chosen by
 * the organization's Azure collecting-rules mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.AWS;
using CalnoRix.ZalriVio.Client.AgentsManagement.WeightCalculation;
using CalnoRix.ZalriVio.Client.AWS;
using CalnoRix.ZalriVio.Azure.Communication;
using CalnoRix.ZalriVio.Azure.Enums;
using CalnoRix.ZalriVio.Client.CUCatalogService;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.Client.Records.DB;
using CalnoRix.Communication;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.ZalriVio.Hypervisors;
using CalnoRix.Services;
using ZalriVio.Common.Enums;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.InformationSources
{
    public class AzureSourceChannelState : ExtensionSourceChannelState
    {
        private readonly IOrganizationSettingsComponent _organizationSettingsComponent;
        /// <summary>
        /// Stays null when no catalog provider was given; nothing in this class reassigns it after
        /// construction.
        /// </summary>
        private long? _catalogVersion;
        private ICUCatalogProvider _catalogsProvider;

        public AzureSourceChannelState(IExtensionConnectionRecord record, IInformationSourceEngine engine, ICUCatalogProvider catalogService, IOrganizationSettingsComponent organizationSettingsComponent) : base(record, engine)
        {
            _organizationSettingsComponent = organizationSettingsComponent;
            // Read once here, so every later CreateConnectionSettings call reports this same
            // version.
            _catalogVersion = catalogService?.Catalog.Version;
            _catalogsProvider = catalogService;
            // Started for the lifetime of this state; a null provider skips both this call and the
            // version read.
            _catalogsProvider?.StartProvider();
        }

        protected override IExtensionSourceEventHandler CreateSourceHandler()
        {
            return new AzureSourceEventHandler(
                InformationSourceEngine.RecordsDB,
                InformationSourceEngine.RepositoryTree,
                _catalogsProvider,
                InformationSourceEngine,
                ExtensionConnection,
                new SumWeightCalculator(new[] { "AwsComputer" }),
                ServiceDirector.GetService<IMonitorWeightServiceManager>()
            );
        }


        public override VMConnectionSettings CreateConnectionSettings()
        {
            // The cast assumes the base class returns AzureVMConnectionSettings for an Azure
            // connection; any other type would make this null and fail on the next line.
            var connectionSettings = base.CreateConnectionSettings() as AzureVMConnectionSettings;
            connectionSettings.CatalogVersion = _catalogVersion;
            var azureConnection = ExtensionConnection as paAzureConnection;
            string subscriptionId = azureConnection.AzureConfiguration.SubscriptionId;
            
            // Case-insensitive match: if the tree holds connections A and B for this subscription
            // and C for another, the map holds A and B, and each becomes one collecting-rule item.
            var subscriptions = InformationSourceEngine.RepositoryTree.GetTreeConfiguration().AzureConnections
                .Where(w => string.Equals(w.Value.SubscriptionId, subscriptionId, StringComparison.OrdinalIgnoreCase))
                .ToDictionary(w => w.Key, w => w.Value);

            connectionSettings.AzureIdentityType = ConvertType(azureConnection.AzureConfiguration.IdentityType);

            // For any mode other than the two checked here, CollectingRulesSettings keeps whatever
            // the base settings set.
            if (_organizationSettingsComponent.OrganizationSettings.AzureCollectingRulesMode == AzureCollectingRulesMode.SelectSubcriptions)
            {
                connectionSettings.CollectingRulesSettings = GetActiveCollectingRulesSettings(subscriptions);
            }

            if (_organizationSettingsComponent.OrganizationSettings.AzureCollectingRulesMode == AzureCollectingRulesMode.SelectResourceGroups)
            {
                connectionSettings.CollectingRulesSettings = GetIncludedResourceGroupCollectingRulesSettings(subscriptions);
            }

            return connectionSettings;
        }

        private AgentAzureIdentityType ConvertType(AzureIdentityType identityType)
        {
            switch (identityType)
            {
                case AzureIdentityType.ActiveDirectory:
                    return AgentAzureIdentityType.ActiveDirectory;
                case AzureIdentityType.ActiveDirectoryUser:
                    return AgentAzureIdentityType.ActiveDirectoryUser;
                // ManagedIdentity and any value without its own case map to ManagedIdentity.
                case AzureIdentityType.ManagedIdentity:
                default:
                    return AgentAzureIdentityType.ManagedIdentity;
            }
        }

        /// <summary>
        /// Sends each connection's full rules: wildcard filter, region names, and the folder paths
        /// of its included and excluded resource groups.
        /// </summary>
        private AzureCollectingRulesSettingsCommunicationModel GetActiveCollectingRulesSettings(Dictionary<string, cuAzureConnectionTreeItem> map)
        {
            var result = new AzureCollectingRulesSettingsCommunicationModel();
            result.CollectingRules = map.Select(x => new AzureCollectingRulesSettingsCommunicationModelItem
            {
                ConnectionId = x.Key,
                ConnectionName = x.Value.sName,
                WildcardFilter = x.Value.CollectingRulesSettings.WildcardFilter,
                Regions = x.Value.CollectingRulesSettings.Regions.Select(r => r.Value.Name).ToList(),
                SelectedAllRegions = x.Value.CollectingRulesSettings.SelectedAllRegions,
                IncludedResourceGroups = x.Value.CollectingRulesSettings.IncludedResourceGroups.Select(k => k.Value.FolderPath).ToList(),
                ExcludedResourceGroups = x.Value.CollectingRulesSettings.ExcludedResourceGroups.Select(k => k.Value.FolderPath).ToList()
            }).ToList();

            return result;
        }

        /// <summary>
        /// In resource-group mode only the region choices are passed through; the wildcard filter
        /// and both resource-group lists are sent empty rather than null.
        /// </summary>
        private AzureCollectingRulesSettingsCommunicationModel GetIncludedResourceGroupCollectingRulesSettings(Dictionary<string, cuAzureConnectionTreeItem> map)
        {
            var result = new AzureCollectingRulesSettingsCommunicationModel();
            result.CollectingRules = map.Select(x => new AzureCollectingRulesSettingsCommunicationModelItem
            {
                ConnectionId = x.Key,
                ConnectionName = x.Value.sName,
                WildcardFilter = string.Empty,
                Regions = x.Value.CollectingRulesSettings.Regions.Select(r => r.Value.Name).ToList(),
                SelectedAllRegions = x.Value.CollectingRulesSettings.SelectedAllRegions,
                IncludedResourceGroups = new List<string>(),
                ExcludedResourceGroups = new List<string>()
            }).ToList();

            return result;
        }
    }
}
