/*
 * Connects hypervisor folder tree items to the shared hypervisor folder processing base. It
 * reports the one element type it handles and makes sure the HFolders collection exists. It hands
 * that collection to the base and maps config items to models through the base's helpers. Its
 * preset pass first renames any folder that carries a hypervisors-root name but not the fixed
 * GUID, then gives hypervisor folders without a "Folders" view preset a default one.
 */
using ZalriVio.ConfigurationModels.Models.TreeItems;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Configuration;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client
{
    internal class HyperFoldersProcessor : HypervisorFoldersProcessorBase<cuHyperFolderTreeItem, HypervisorFolderModel>
    {
        public HyperFoldersProcessor(IComponentDependenciesProvider dependenciesProvider, IJsonSerializer jsonSerializer) : base(dependenciesProvider, jsonSerializer) { }

        public override IEnumerable<global::ZalriVio.Common.Enums.FolderItemType> ElementTypes
        {
            get
            {
                yield return global::ZalriVio.Common.Enums.FolderItemType.HypervisorFolder;
            }
        }

        /// <summary>
        /// Runs two passes over the batch. The first renames clashing root-named folders, so only
        /// the folder with the fixed GUID keeps the root name. The second fills in missing view
        /// presets.
        /// </summary>
        public override void UpdateCategoriesPresets(ConfigurationInstanceDescriptor confInstance, cuFolderTreeConfiguration config, BatchFolderUpdate updates)
        {
            foreach (var f in updates.Folders)
            {
                // The GUID test uses string inequality, which is case-sensitive. Any other folder
                // whose name counts as a hypervisors root name is renamed; for example, the root
                // name with "_Renamed" appended.
                if (f.ObjectGuid != "B038F852-470F-46B3-9F70-A0B38AE892CD" &&
                    cuFolderTreeConfiguration.IsNameOfHypervisorsRootName(f.sName))
                {
                    // The new name is computed outside the lambda, so the update callback assigns
                    // a fixed value and does not read the item's current name.
                    var newName = f.sName + "_Renamed";
                    updates.UpdateItem(f, (ff) => ff.sName = newName);
                }
            }

            foreach (var folder in updates.HypervisorFolders)
            {
                // Only folders that lack the "Folders" key are updated, so a preset already chosen
                // is left alone. OverridePresets is set so the assigned preset takes effect.
                if (!folder.GetViewPresets().ContainsKey("Folders"))
                {
                    updates.UpdateItem(folder, (f) => {
                        f.SetViewPreset("Folders", "Hypervisors Default");
                        f.OverridePresets = true;
                    });
                }
            }
        }

        public override void InitiateCategory(cuFolderTreeConfiguration configuration)
        {
            // The null-coalescing keeps an existing collection and its items. Only a missing
            // collection is replaced with an empty one, so calling this again is harmless.
            configuration.HFolders = configuration.HFolders ?? new KeyedConfigurationCollection<cuHyperFolderTreeItem>();
        }

        protected override KeyedConfigurationCollection<cuHyperFolderTreeItem> GetConfigurationCollection(cuFolderTreeConfiguration config)
        {
            return config.HFolders;
        }

        protected override void SetItemProperties(cuHyperFolderTreeItem configItem, HypervisorFolderModel item)
        {
            SetProperties(configItem, item);
        }

        protected override global::ZalriVio.ConfigurationModels.Models.SharedModels.FolderItemModel CreateItemModel(cuHyperFolderTreeItem configItem)
        {
            return CreateFolderItemModel(configItem);
        }
    }
}
