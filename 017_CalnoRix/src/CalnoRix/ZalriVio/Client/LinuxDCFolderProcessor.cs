/*
 * Connects Linux data collector folder tree items to the shared hypervisor folder processing base.
 * It reports the one element type it handles and makes sure the LinuxDCFolders collection exists.
 * It builds folder models directly from config item fields. Its preset pass renames clashing
 * root-named folders and then lets each Linux data collector folder define its own presets.
 */
using ZalriVio.ConfigurationModels.Models.TreeItems;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Configuration;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client
{
    internal class LinuxDCFolderProcessor : HypervisorFoldersProcessorBase<cuLinuxDCFolderTreeItem, LinuxDCFolderModel>
    {
        public LinuxDCFolderProcessor(IComponentDependenciesProvider dependenciesProvider, IJsonSerializer jsonSerializer) : base(dependenciesProvider, jsonSerializer) { }

        public override IEnumerable<global::ZalriVio.Common.Enums.FolderItemType> ElementTypes
        {
            get
            {
                yield return global::ZalriVio.Common.Enums.FolderItemType.LinuxDCFolder;
            }
        }

        /// <summary>
        /// Any folder with a Linux data collector root name whose GUID is not the fixed one
        /// (case-sensitive comparison) gets "_Renamed" appended. After that, each Linux data
        /// collector folder adds its own presets to the batch.
        /// </summary>
        public override void UpdateCategoriesPresets(ConfigurationInstanceDescriptor confInstance, cuFolderTreeConfiguration config, BatchFolderUpdate updates)
        {
            foreach (var f in updates.Folders)
            {
                if (f.ObjectGuid != "21a2b8cf-0b7f-4f21-b36c-57ad7b1cd5d0" &&
                    cuFolderTreeConfiguration.IsNameOfLinuxDCRootName(f.sName))
                {
                    // The name is computed before the callback, so the lambda assigns a fixed
                    // value.
                    var newName = f.sName + "_Renamed";
                    updates.UpdateItem(f, (ff) => ff.sName = newName);
                }
            }

            foreach (var ldcFolder in updates.LinuxDCFolders)
            {
                ldcFolder.DefinePresets(updates);
            }
        }

        public override void InitiateCategory(cuFolderTreeConfiguration configuration)
        {
            // An existing collection is kept; a missing one is replaced with an empty one.
            configuration.LinuxDCFolders = configuration.LinuxDCFolders ?? new KeyedConfigurationCollection<cuLinuxDCFolderTreeItem>();
        }

        protected override KeyedConfigurationCollection<cuLinuxDCFolderTreeItem> GetConfigurationCollection(cuFolderTreeConfiguration config)
        {
            return config.LinuxDCFolders;
        }

        protected override void SetItemProperties(cuLinuxDCFolderTreeItem configItem, LinuxDCFolderModel item)
        {
            SetProperties(configItem, item);
        }

        protected override global::ZalriVio.ConfigurationModels.Models.SharedModels.FolderItemModel CreateItemModel(cuLinuxDCFolderTreeItem configItem)
        {
            // Builds the model from the common folder fields only. Unlike the connection model,
            // there is no user name, keychain or connect-via data.
            return new LinuxDCFolderModel(
                configItem.ParentGuid,
                configItem.sName,
                configItem.Description,
                configItem.ObjectGuid,
                configItem.ExcludeFromMonitor,
                configItem.SiteId,
                configItem.Weight,
                configItem.PreferredWeight,
                GetProperties(configItem),
                configItem.OverridePresets,
                configItem.FolderType,
                configItem.LastChangeSet
                );
        }
    }
}
