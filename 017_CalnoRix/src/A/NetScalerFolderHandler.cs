/*
 * Keeps the NetScaler folders of a folder tree configuration in step with their
 * NetScalerFolderModel form. During a configuration instance update it first renames any folder
 * whose name matches a NetScaler root name, unless it has one fixed ObjectGuid, by appending
 * "_Renamed". It then has each NetScaler folder in the batch define its presets. The other
 * overrides make sure a NetScalerFolders collection exists, hand that collection to the base
 * class, and copy values between tree items and models through ModelMapping.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.CoreComponents;
using FolderItemType = ZalriVio.Common.Enums.FolderItemType;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using static A.FolderItemModelHelper;
using FolderTreeSync;

namespace A
{
    ///<summary>
    /// It handles the NetScaler folders of the folderTree configuration instance.
    ///</summary>
    class NetScalerFolderHandler : LZP<cuNetScalerFolderTreeItem, NetScalerFolderModel>
    {
        public NetScalerFolderHandler(IComponentDependenciesProvider componentDependenciesProvider, IJsonSerializer serializer)
            : base(componentDependenciesProvider, serializer)
        { }

        public override IEnumerable<FolderItemType> SupportedFolderItemTypes => new FolderItemType[] { FolderItemType.NetScalerFolder };

        /// <summary>
        /// configurationUpgradeContext and newConfiguration are not read here; every change is
        /// requested through batchUpdate rather than by setting properties on the items directly.
        /// </summary>
        public override void HandleConfigurationInstanceUpdate(ConfigurationInstanceDescriptor configurationUpgradeContext, cuFolderTreeConfiguration newConfiguration, BatchFolderUpdate batchUpdate)
        {
            foreach (var newStoreItem in batchUpdate.Folders)
            {
                // Only the folder with this fixed ObjectGuid may keep a NetScaler root name. Any
                // other folder with such a name, such as one called X, is changed to "X_Renamed".
                if (newStoreItem.ObjectGuid != "178EF5B4-FA53-4104-BF88-CDD35E335F7F"
                    && cuFolderTreeConfiguration.IsNameOfNetScalerRootName(newStoreItem.sName))
                {
                    // The new name is computed before the call, so the lambda assigns this fixed
                    // string rather than reading sName again when it runs.
                    var newName = $"{newStoreItem.sName}_Renamed";
                    batchUpdate.UpdateItem(newStoreItem, item => item.sName = newName);
                }
            }
            
            // Preset definition runs in a second pass, after all renames have been requested, and
            // each folder is given the whole batch.
            foreach (var newFolder in batchUpdate.NetScalerFolders)
            {
                newFolder.DefinePresets(batchUpdate);
            }
        }

        public override void PrepareConfiguration(cuFolderTreeConfiguration configuration)
        {
            // The null-coalescing assignment keeps an existing collection and creates an empty one
            // only when none is present, so repeated calls do not drop items.
            configuration.NetScalerFolders = configuration.NetScalerFolders ?? new KeyedConfigurationCollection<cuNetScalerFolderTreeItem>();
        }

        protected override KeyedConfigurationCollection<cuNetScalerFolderTreeItem> GetConfigurationCollection(cuFolderTreeConfiguration configuration)
        {
            return configuration.NetScalerFolders;
        }

        protected override void UpdateItemFromParameters(cuNetScalerFolderTreeItem item, NetScalerFolderModel model)
        {
            ModelMapping.CopyNetScalerFolder(item, model);
        }

        /// <summary>
        /// Carries the common tree item fields plus presets, the override flag, folder type and
        /// last change set, with no address or credential fields.
        /// </summary>
        protected override FolderItemModel GetItemSettingsParameters(cuNetScalerFolderTreeItem item)
        {
            return new NetScalerFolderModel(
                item.ParentGuid,
                item.sName,
                item.Description,
                item.ObjectGuid,
                item.ExcludeFromMonitor,
                item.SiteId,
                item.Weight,
                item.PreferredWeight,
                ModelMapping.GetViewPresets(item),
                item.OverridePresets,
                item.FolderType,
                item.LastChangeSet);
        }
    }
}
