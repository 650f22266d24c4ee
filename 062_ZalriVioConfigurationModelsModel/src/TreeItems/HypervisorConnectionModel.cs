/*
 * Describes a hypervisor connection as a tree item. The constructor forwards its first thirteen
 * arguments to HypervisorFolderModel: the shared folder fields plus folder type, hyper object key
 * and hypervisor id. It then stores the remaining fourteen connection-specific values in get-only
 * properties. Nested settings such as DataCollectorSettingsModel items, HypervisorAttributesModel
 * and GpuSettingsModel arrive as ready-built objects and are held by reference without checks.
 * ItemType is overridden to mark the node as a hypervisor connection.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using System.Collections.Generic;

namespace ZalriVio.ConfigurationModels.Models.TreeItems
{
    public class HypervisorConnectionModel : HypervisorFolderModel
    {
        public HypervisorConnectionModel(
            string parentGuid,
            string name,
            string description,
            string objectGuid,
            int excludeFromMonitor,
            string siteId,
            int weight,
            double preferredWeight,
            IEnumerable<ViewPresetModel> viewPresets,
            bool overridePresets,
            HFolderType folderType,
            string hyperObjectKey,
            string hypervisorId,
            string url,
            string regionDisplayName,
            string accountName,
            string runActionUserId,
            long lastChangeSet,
            ExtensionTypes hypervisorType,
            string hypervisorClusterName,
            bool isClusterConnection,
            string excludedDatastores,
            string excludedVDisks,
            IReadOnlyCollection<DataCollectorSettingsModel> dataCollectors,
            HypervisorAttributesModel hypervisorAttributes,
            string keyChainId,
            GpuSettingsModel gpuSettings)
            : base(
                parentGuid,
                name,
                description,
                objectGuid,
                excludeFromMonitor,
                siteId,
                weight,
                preferredWeight,
                viewPresets,
                overridePresets, 
                folderType,
                hyperObjectKey,
                hypervisorId)
        {
            // No argument is checked, so nulls pass through to the properties unchanged.
            Url = url;
            RegionDisplayName = regionDisplayName;
            AccountName = accountName;
            RunActionUserId = runActionUserId;
            LastChangeSet = lastChangeSet;
            HypervisorType = hypervisorType;
            HypervisorClusterName = hypervisorClusterName;
            IsClusterConnection = isClusterConnection;
            // ExcludedDatastores and ExcludedVDisks are kept as single strings rather than
            // collections, so any splitting is left to the reader.
            ExcludedDatastores = excludedDatastores;
            ExcludedVDisks = excludedVDisks;
            DataCollectors = dataCollectors;
            HypervisorAttributes = hypervisorAttributes;
            KeyChainId = keyChainId;
            GpuSettings = gpuSettings;
        }
        /// <summary>
        /// The value is fixed for every instance, independent of the folderType argument passed to
        /// the base.
        /// </summary>
        public override FolderItemType ItemType => FolderItemType.HypervisorConnection;
        public string Url { get; }
        public string RegionDisplayName { get; }
        public string AccountName { get; }
        public string RunActionUserId { get; }
        /// <summary>
        /// LastChangeSet is a long stored as given, and this class neither compares nor advances
        /// it.
        /// </summary>
        public long LastChangeSet { get; }
        public ExtensionTypes HypervisorType { get; }
        public string HypervisorClusterName { get; }
        public bool IsClusterConnection { get; }
        public string ExcludedDatastores { get; }
        public string ExcludedVDisks { get; }
        public IReadOnlyCollection<DataCollectorSettingsModel> DataCollectors { get; }
        public HypervisorAttributesModel HypervisorAttributes { get; }
        public string KeyChainId { get; }
        public GpuSettingsModel GpuSettings { get; }
    }
}
