/*
 * Keeps the folder tree's LinuxDC folder items and LinuxDCFolderModel objects in step through the
 * BasicFolderItemHandler overrides for collection access, model copying and model conversion.
 * Before presets are defined, applying an instance configuration renames every ordinary folder,
 * other than the one with a fixed guid, whose name IsNameOfLinuxDCRootName accepts, by appending
 * _Renamed.
 */
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Configuration;
using System.Collections.Generic;

namespace FolderTreeSync
{
    internal class LinuxDCFolderSynchronizer : BasicFolderItemHandler<cuLinuxDCFolderTreeItem, LinuxDCFolderModel>
    {
        public LinuxDCFolderSynchronizer(IComponentDependenciesProvider dependenciesProvider, IJsonSerializer jsonSerializer)
            : base(dependenciesProvider, jsonSerializer)
        {
        }

        public override IEnumerable<FolderItemType> SupportedItemTypes
        {
            get
            {
                yield return FolderItemType.LinuxDCFolder;
            }
        }

        public override void ApplyInstanceConfiguration(ConfigurationInstanceDescriptor instanceDescriptor, cuFolderTreeConfiguration configuration, BatchFolderUpdate batchUpdate)
        {
            // The renaming pass walks the general Folders collection, not LinuxDCFolders; for
            // example, a folder with any other guid whose name is accepted as a LinuxDC root name
            // is queued to become that name followed by _Renamed.
            using (var enumerator = batchUpdate.Folders.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var current = enumerator.Current;
                    if (current.ObjectGuid != "21a2b8cf-0b7f-4f21-b36c-57ad7b1cd5d0" && cuFolderTreeConfiguration.IsNameOfLinuxDCRootName(current.sName))
                    {
                        // newName is declared inside the loop, so each queued update lambda
                        // captures its own folder's new name.
                        var newName = current.sName + "_Renamed";
                        batchUpdate.UpdateItem(current, (cuFolderTreeItem folder) => folder.sName = newName);
                    }
                }
            }

            // Presets for each LinuxDC folder are defined on the batch after the renames have been
            // queued.
            using (var enumerator = batchUpdate.LinuxDCFolders.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    enumerator.Current.DefinePresets(batchUpdate);
                }
            }
        }

        public override void ApplyConfiguration(cuFolderTreeConfiguration configuration)
        {
            var local = configuration;
            var keyedConfigurationCollection = configuration.LinuxDCFolders;
            if (keyedConfigurationCollection == null)
            {
                keyedConfigurationCollection = new KeyedConfigurationCollection<cuLinuxDCFolderTreeItem>();
            }
            local.LinuxDCFolders = keyedConfigurationCollection;
        }

        protected override KeyedConfigurationCollection<cuLinuxDCFolderTreeItem> GetItemCollection(cuFolderTreeConfiguration configuration)
        {
            return configuration.LinuxDCFolders;
        }

        protected override void CopyModelToItem(cuLinuxDCFolderTreeItem item, LinuxDCFolderModel model)
        {
            ModelMapping.CopyLinuxDCFolder(item, model);
        }

        protected override FolderItemModel ConvertToModel(cuLinuxDCFolderTreeItem item)
        {
            // Unlike the connection model, this one is built from the shared folder fields only,
            // with view presets mapped through ModelMapping.
            return new LinuxDCFolderModel(item.ParentGuid, item.sName, item.Description, item.ObjectGuid, item.ExcludeFromMonitor, item.SiteId, item.Weight, item.PreferredWeight, ModelMapping.GetViewPresets(item), item.OverridePresets, item.FolderType, item.LastChangeSet);
        }
    }
}
