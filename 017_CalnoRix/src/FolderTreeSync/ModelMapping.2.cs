/*
 * Converts configuration tree items and their nested settings objects into model objects, the read
 * direction of the partial class ModelMapping. The reverse copy back onto tree items is in
 * ModelMapping.cs. Each method reads fields off its source and passes them to a model constructor
 * or initializer. Nested settings are converted by calling sibling converters; for example,
 * ToHypervisorConnectionModel pulls in ToDataCollectorModels, ToHypervisorAttributesModel and
 * ToGpuSettingsModel. The keyed-collection converters return null for a null collection, while
 * ToGpuSettingsModel turns a null host collection into an empty list. No state is shared between
 * the methods.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZalriVio.ConfigurationModels.Models.Computers;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using ZalriVio.ConfigurationModels.Models.TreeItems.ObviNex;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.Folders.Gpu;
using CalnoRix.ZalriVio.Client.Records.Hypervisors;
using CalnoRix.ZalriVio.Hypervisors;

namespace FolderTreeSync
{
    internal static partial class ModelMapping
    {

        /// <summary>
        /// Each key/value pair from GetRawViewPresets becomes a ViewPresetModel with the key first.
        /// The Select is not materialized, so the raw presets are read again every time the result
        /// is enumerated.
        /// </summary>
        public static IEnumerable<ViewPresetModel> GetViewPresets(this cuFolderTreeItem treeItem) => treeItem
            .GetRawViewPresets().Select(x => new ViewPresetModel(x.Key, x.Value));

        /// <summary>
        /// Copies the four limits unchanged. The source is not null-checked here, so callers such
        /// as ToHypervisorConnectionModel guard with ?. before calling.
        /// </summary>
        public static HypervisorAttributesModel ToHypervisorAttributesModel(this cuHypervisorAttributes attributes)
            => new HypervisorAttributesModel(
                attributes.MaxHostCount,
                attributes.MaxTotalHostSockets,
                attributes.MaxTotalVMCount,
                attributes.MaxManagedVMCount);

        /// <summary>
        /// Copies the DNS entry with its in-use flag and order. These are the same three fields
        /// that the failover merge in ModelMapping.cs writes back, keyed by Dns.
        /// </summary>
        public static FailoverItemModel ToFailoverItemModel(this FailOverItem failoverItem)
            => new FailoverItemModel(
                failoverItem.DNS,
                failoverItem.IsUse,
                failoverItem.Order);

        /// <summary>
        /// A null connectVia yields null rather than an empty list. The OptionsFlags cast keeps the
        /// numeric value, so each flag means the same thing on both sides only while both enums use
        /// the same values.
        /// </summary>
        public static IReadOnlyCollection<DataCollectorSettingsModel>
            ToDataCollectorModels(
                this KeyedConfigurationCollection<HypervisorConnectViaSettings> connectVia)
            => connectVia?.Values.Select(
                    x => new DataCollectorSettingsModel(x.ObjectGuid, x.DisplayName, (ZalriVio.Common.Enums.HypervisorConnectViaOptions)x.OptionsFlags, x.Priority)).ToList();

        /// <summary>
        /// The exclusions go through ToFolderSyncExclusionModels, so a null exclusion collection
        /// stays null in the model. The settings object itself is dereferenced directly and must
        /// not be null.
        /// </summary>
        public static FolderSyncSettingsModel ToFolderSyncSettingsModel(this FolderSyncSettings settings) =>
            new FolderSyncSettingsModel(
                settings.Exclusions.ToFolderSyncExclusionModels(),
                settings.DnsMappings,
                settings.SiteMappings,
                settings.FolderMappings,
                settings.Enabled,
                settings.JobInterval,
                settings.IncludeExistingComputers,
                settings.LastSyncDateTime,
                settings.DeleteWhenNotAvailableMoreThan);

        /// <summary>
        /// Only the region name is carried into the model, and a null collection returns null.
        /// </summary>
        public static IReadOnlyCollection<AzureCollectingRulesRegionModel> ToAzureRegionModels(
            this KeyedConfigurationCollection<AzureCollectingRulesRegion> collection)
            => collection?.Values.Select(x => new AzureCollectingRulesRegionModel(x.Name))
                .ToList();

        /// <summary>
        /// Maps each excluded or included resource-group entry to its folder path; a null
        /// collection returns null.
        /// </summary>
        public static IReadOnlyCollection<AzureCollectingRulesExcludedResourceGroupPathModel> ToResourceGroupPathModels(
            this KeyedConfigurationCollection<AzureCollectingRulesExcludedResourceGroupPath>
                collection)
            => collection?.Values
                .Select(x => new AzureCollectingRulesExcludedResourceGroupPathModel(x.FolderPath))
                .ToList();
        /// <summary>
        /// The included and excluded resource groups share one element type, so both lists go
        /// through ToResourceGroupPathModels.
        /// </summary>
        public static AzureCollectingRulesSettingsModel ToAzureCollectingRulesSettingsModel(this AzureCollectingRulesSettings settings)
            => new AzureCollectingRulesSettingsModel(
                settings.Regions.ToAzureRegionModels(),
                settings.SelectedAllRegions,
                settings.WildcardFilter,
                settings.IncludedResourceGroups.ToResourceGroupPathModels(),
                settings.ExcludedResourceGroups.ToResourceGroupPathModels());

        /// <summary>
        /// Each exclusion becomes a model holding only its folder path; a null collection returns
        /// null.
        /// </summary>
        public static IReadOnlyCollection<FolderSyncExclusionModel> ToFolderSyncExclusionModels(
            this KeyedConfigurationCollection<FolderSyncExclusion> collection)
            => collection?.Values.Select(x => new FolderSyncExclusionModel(x.FolderPath))
                .ToList();

        /// <summary>
        /// The arguments follow the HypervisorFolderModel constructor order: the basic tree fields,
        /// then presets and folder type, then the hypervisor key and id.
        /// </summary>
        public static HypervisorFolderModel ToHypervisorFolderModel(this cuHyperFolderTreeItem treeItem)
            => new HypervisorFolderModel(
                treeItem.ParentGuid,
                treeItem.sName,
                treeItem.Description,
                treeItem.ObjectGuid,
                treeItem.ExcludeFromMonitor,
                treeItem.SiteId,
                treeItem.Weight,
                treeItem.PreferredWeight,
                GetViewPresets(treeItem),
                treeItem.OverridePresets,
                treeItem.FolderType,
                treeItem.HyperObjectKey,
                treeItem.HypervisorId);

        public static GpuSettingsModel ToGpuSettingsModel(this GpuConfigurationSettings settings)
        {
            // A missing host collection becomes an empty list, so the model always receives a
            // non-null collection. The reverse mapping, ToGpuConfigurationSettings, iterates that
            // collection without a null check.
            var gpuDataCollectionHosts = settings.GpuDataCollectionHosts?.Values.Select(x => x.ToGpuHostSettingsModel()).ToList() ??
                    new List<GpuHostSettingsModel>();

            // The list is wrapped in a ReadOnlyCollection, so model consumers cannot add or remove
            // hosts through it.
            return new GpuSettingsModel(
                settings.EnableGpuDataCollection,
                settings.DefaultGpuSSHCredentials,
                settings.DefaultGpuSSHPort,
                new ReadOnlyCollection<GpuHostSettingsModel>(gpuDataCollectionHosts));
        }

        public static GpuHostSettingsModel ToGpuHostSettingsModel(this GpuHostSettings settings)
        {
            // Copies all five host fields through an object initializer. Unlike the reverse
            // ToGpuHostSettings, there is no null guard here.
            return new GpuHostSettingsModel()
            {
                HostName = settings.HostName,
                SshPort = settings.SshPort,
                SshCredentials = settings.SshCredentials,
                IP = settings.IP,
                Enable = settings.Enable
            };
        }

        /// <summary>
        /// The three optional nested parts are null-conditional, so a connection without
        /// ConnectVia, HypervisorAttributes or GpuSettings produces nulls in those model slots.
        /// </summary>
        public static HypervisorConnectionModel ToHypervisorConnectionModel(this cuHypervisorConnectionItem treeItem)
            => new HypervisorConnectionModel(
                treeItem.ParentGuid,
                treeItem.sName,
                treeItem.Description,
                treeItem.ObjectGuid,
                treeItem.ExcludeFromMonitor,
                treeItem.SiteId,
                treeItem.Weight,
                treeItem.PreferredWeight,
                GetViewPresets(treeItem),
                treeItem.OverridePresets,
                treeItem.FolderType,
                treeItem.HyperObjectKey,
                treeItem.HypervisorId,
                treeItem.Url,
                treeItem.RegionDisplayName,
                treeItem.AccountName,
                treeItem.RunActionUserID,
                treeItem.LastChangeSet,
                treeItem.eHypervisorType,
                treeItem.HyperVClusterName,
                treeItem.IsClusterConnection,
                treeItem.ExcludedDatastores,
                treeItem.ExcludedVDisks,
                treeItem.ConnectVia?.ToDataCollectorModels(),
                treeItem.HypervisorAttributes?.ToHypervisorAttributesModel(),
                treeItem.KeyChainId,
                treeItem.GpuSettings?.ToGpuSettingsModel());

        /// <summary>
        /// The enum casts convert by underlying value between the client enums and the ZalriVio
        /// enums. FrameworkTypeCode is an integer code cast to FrameworkVersion; CopyComputer casts
        /// it back to int.
        /// </summary>
        public static ComputerModel ToComputerModel(this cuComputerTreeItem treeItem) => new ComputerModel(
            treeItem.ParentGuid,
            treeItem.sName,
            treeItem.Description,
            treeItem.ObjectGuid,
            treeItem.ExcludeFromMonitor,
            treeItem.SiteId,
            treeItem.Weight,
            treeItem.PreferredWeight,
            treeItem.sFQDN,
            treeItem.bInstallMode,
            treeItem.iPort,
            treeItem.NetBios,
            treeItem.DomainDnsName,
            (ZalriVio.Common.Enums.MachineDeploymentStatus)treeItem.eDeploymentStatus,
            (ZalriVio.Common.Enums.FrameworkVersion) treeItem.FrameworkTypeCode,
            treeItem.FrameworkVersionSP,
            treeItem.FrameworkReleaseNumber,
            treeItem.UserName,
            treeItem.KeyChainItemKey,
            (ZalriVio.Common.Enums.ComputerType)treeItem.ComputerType,
            treeItem.ExtensionGuid,
            treeItem.Id,
            treeItem.OutboundReadySqn,
            treeItem.LastOutboundConnectionDate,
            treeItem.MissedInEucSinceDateTimeUtc,
            treeItem.AddedViaSyncByExtensionId);

        /// <summary>
        /// Each of the three filters is converted only when present, so a missing filter stays null
        /// in the model, while FilterSubject and IncludeUnassignedMachines are copied as-is.
        /// </summary>
        public static ObviNexCollectionRulesSettingsModel ToObviNexRulesModel(this ObviNexCollectionRulesSettings settings)
        {
            ObviNexCollectionFilterSubject filterSubject = settings.FilterSubject;
            ObviNexCollectionFilterModel inclusionFilter = settings.InclusionFilter?.ToObviNexFilterModel();
            ObviNexCollectionFilterModel exclusionFilter = settings.ExclusionFilter?.ToObviNexFilterModel();
            ObviNexCollectionFilterModel cloudConnectorsInclusionFilter = settings.CloudConnectorsInclusionFilter?.ToObviNexFilterModel();

            return new ObviNexCollectionRulesSettingsModel(
                filterSubject,
                inclusionFilter,
                exclusionFilter,
                cloudConnectorsInclusionFilter,
                settings.IncludeUnassignedMachines);
        }

        /// <summary>
        /// Copies the filter type and its text for one filter.
        /// </summary>
        private static ObviNexCollectionFilterModel ToObviNexFilterModel(this ObviNexCollectionFilter filterSettings)
        {
            ObviNexCollectionFilterType filterType = filterSettings.FilterType;
            string filter = filterSettings.Filter;

            return new ObviNexCollectionFilterModel(filterType, filter);
        }


        /// <summary>
        /// Copies the connection-attempt interval and the failed-attempt count.
        /// </summary>
        public static XDBlackHoleSettingsModel ToBlackHoleSettingsModel(this CitrixBlackHoleSettings settings)
            => new XDBlackHoleSettingsModel(
                settings.ConnectionAttemptsInterval,
                settings.FailedConnectionAttemptsNumber);

        public static HorizonUagSettingsModel ToHorizonUagSettingsModel(this HorizonUagSettings settings)
        {
            var username = settings.Username;
            var keyChainId = settings.KeyChainId;
            // Gateways is enumerated as key/value pairs and only the values are mapped. A null
            // gateway collection gives a null list, not an empty one.
            var gateways = settings.Gateways?.Select(x => x.Value.ToHorizonGatewayModel()).ToList();
            return new HorizonUagSettingsModel(username, keyChainId, gateways);
        }
        /// <summary>
        /// Copies the five gateway fields that the reverse merge writes back per key.
        /// </summary>
        private static HorizonGatewayModel ToHorizonGatewayModel(this HorizonGatewaySettings gateway)
            => new HorizonGatewayModel(
                gateway.Id,
                gateway.Name,
                gateway.Address,
                gateway.Port,
                gateway.Enabled);
    }
}
