/*
 * Maps hypervisor folder items between the folder tree configuration and their models, and adjusts
 * folders during instance configuration. ApplyInstanceConfiguration queues its edits through the
 * BatchFolderUpdate rather than changing items directly. It renames ordinary folders whose names
 * clash with the hypervisors root name, and gives hypervisor folders a default Folders view preset
 * when they lack one.
 */
using System.Collections.Generic;
using log4net;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using CalnoRix.ZalriVio.Client;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels;

namespace FolderTreeSync
{
    internal class HypervisorFolderSync : BasicFolderItemHandler<cuHyperFolderTreeItem, HypervisorFolderModel>
    {
        public HypervisorFolderSync(IComponentDependenciesProvider componentDependenciesProvider, IJsonSerializer jsonSerializer) : base(componentDependenciesProvider, jsonSerializer)
        {
        }

        public override IEnumerable<FolderItemType> SupportedItemTypes
        {
            get { yield return FolderItemType.Machine; }
        }

        public override void ApplyInstanceConfiguration(ConfigurationInstanceDescriptor configurationInstanceDescriptor, cuFolderTreeConfiguration folderTreeConfiguration, BatchFolderUpdate batchUpdate)
        {
            foreach (var folder in batchUpdate.Folders)
            {
                // The folder with this one fixed ObjectGuid is left as is, so it may keep a
                // hypervisors root name.
                if (folder.ObjectGuid != "B038F852-470F-46B3-9F70-A0B38AE892CD")
                {
                    if (cuFolderTreeConfiguration.IsNameOfHypervisorsRootName(folder.sName))
                    {
                        // The new name is built from the current name; for example, a clashing
                        // folder named X becomes X_Renamed.
                        var newName = folder.sName + "_Renamed";
                        batchUpdate.UpdateItem(folder, item => item.sName = newName);
                    }
                }
            }

            foreach (var item in batchUpdate.HypervisorFolders)
            {
                // Folders that already have a Folders preset keep it; only those missing the key
                // get the default.
                if (!item.GetViewPresets().ContainsKey("Folders"))
                {
                    batchUpdate.UpdateItem(item, itemToUpdate =>
                        {
                            itemToUpdate.SetViewPreset("Folders", "Hypervisors Default");
                            // OverridePresets is set together with the preset on the same queued
                            // update.
                            itemToUpdate.OverridePresets = true;
                        });
                }
            }
        }

        public override void ApplyConfiguration(cuFolderTreeConfiguration cuFolderTreeConfiguration)
        {
            // Replaces a null HFolders collection with an empty one; GetItemCollection returns the
            // property as is, so it stays null until this has run.
            cuFolderTreeConfiguration.HFolders = cuFolderTreeConfiguration.HFolders ?? new KeyedConfigurationCollection<cuHyperFolderTreeItem>();
        }

        protected override KeyedConfigurationCollection<cuHyperFolderTreeItem> GetItemCollection(cuFolderTreeConfiguration cuFolderTreeConfiguration)
        {
            return cuFolderTreeConfiguration.HFolders;
        }

        protected override void CopyModelToItem(cuHyperFolderTreeItem entity, HypervisorFolderModel model)
        {
            ModelMapping.CopyHypervisorFolder(entity, model);
        }

        protected override FolderItemModel ConvertToModel(cuHyperFolderTreeItem entity)
        {
            return ModelMapping.ToHypervisorFolderModel(entity);
        }
    }
}
