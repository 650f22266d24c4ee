/*
 * Keeps NetScaler folder tree items and NetScalerFolderModel objects in step through the
 * BasicFolderItemHandler base, which uses the collection, copy and conversion members defined
 * here. When instance configuration is applied, ordinary folders whose names clash with the
 * NetScaler root name get a "_Renamed" suffix, and presets are then defined on each NetScaler
 * folder in the batch.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;

using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.CoreComponents;

namespace FolderTreeSync
{
    internal class FolderSync : BasicFolderItemHandler<cuNetScalerFolderTreeItem, NetScalerFolderModel>
    {
        public FolderSync(
            IComponentDependenciesProvider innerDependencies, IJsonSerializer serializer) : base(innerDependencies,
            serializer)
        {
        }

        /// <summary>
        /// Limits this handler to the NetScalerFolder item type, so it takes no other folder kinds.
        /// </summary>
        public override IEnumerable<FolderItemType> SupportedItemTypes
        {
            get 
            {
                yield return FolderItemType.NetScalerFolder;
            }
        }

        public override void ApplyInstanceConfiguration(ConfigurationInstanceDescriptor targetConfigInstance,
            cuFolderTreeConfiguration sourceConfiguration, BatchFolderUpdate update)
        {
            foreach (var folder in update.Folders)
            {
                // Folders carrying this one fixed ObjectGuid are left out of the rename check and
                // keep their name.
                if(folder.ObjectGuid == "178EF5B4-FA53-4104-BF88-CDD35E335F7F")
                    continue;

                // A folder named X that matches a NetScaler root name becomes "X_Renamed". The new
                // name is built before the delegate so the delegate assigns a value that is
                // already computed.
                if (cuFolderTreeConfiguration.IsNameOfNetScalerRootName(folder.sName))
                {
                    // Renames conflicting NetScaler folders
                    var newName = folder.sName + "_Renamed";
                    update.UpdateItem(folder,delegate(cuFolderTreeItem f)
                                                 {
                                                     f.sName = newName;
                                                 });
                }
            }
            // Runs after the rename loop, so presets are defined once all renames in this batch
            // are queued.
            foreach (var netScalerFolderTreeItem in update.NetScalerFolders)
            {
                netScalerFolderTreeItem.DefinePresets(update);
            }
        }

        /// <summary>
        /// Replaces a null NetScalerFolders with an empty collection. Without this,
        /// GetItemCollection could hand the base class null.
        /// </summary>
        public override void ApplyConfiguration(cuFolderTreeConfiguration sourceConfiguration)
        {
            sourceConfiguration.NetScalerFolders = sourceConfiguration.NetScalerFolders ??
                                                    new KeyedConfigurationCollection<cuNetScalerFolderTreeItem>();
        }

        /// <summary>
        /// Returns the stored collection as is. It is only sure to be non-null once
        /// ApplyConfiguration has run.
        /// </summary>
        protected override KeyedConfigurationCollection<cuNetScalerFolderTreeItem> GetItemCollection(
            cuFolderTreeConfiguration sourceConfiguration)
        {
            return sourceConfiguration.NetScalerFolders;
        }

        protected override void CopyModelToItem(cuNetScalerFolderTreeItem treeItem,
            NetScalerFolderModel model)
        {
            ModelMapping.CopyNetScalerFolder(treeItem, model);
        }

        /// <summary>
        /// The constructor takes positional arguments, so their order must match
        /// NetScalerFolderModel's parameter order. Presets go through ModelMapping rather than
        /// being passed directly.
        /// </summary>
        protected override FolderItemModel ConvertToModel(cuNetScalerFolderTreeItem treeItem)
        {
            return new NetScalerFolderModel(
                treeItem.ParentGuid,
                treeItem.sName,
                treeItem.Description,
                treeItem.ObjectGuid,
                treeItem.ExcludeFromMonitor,
                treeItem.SiteId,
                treeItem.Weight,
                treeItem.PreferredWeight,
                ModelMapping.GetViewPresets(treeItem),
                treeItem.OverridePresets,
                treeItem.FolderType,
                treeItem.LastChangeSet);
        }
    }
}
