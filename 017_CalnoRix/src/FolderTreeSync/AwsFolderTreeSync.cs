/*
 * Handles the AWS folder items of a folder tree configuration, which are kept in
 * configuration.AwsFolders and mapped to and from AwsFolderModel. ApplyConfiguration replaces a
 * null collection with an empty one, so GetItemCollection returns a non-null collection after that
 * call. ApplyInstanceConfiguration first stages renames on a batch and then defines presets on
 * each AWS folder the batch holds.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Configuration;
using ZalriVio.ConfigurationModels.Models.SharedModels;

namespace FolderTreeSync
{
    internal class AwsFolderTreeSync : BasicFolderItemHandler<cuAwsFolderTreeItem, AwsFolderModel>
    {
        public AwsFolderTreeSync(IComponentDependenciesProvider dependenciesProvider, IJsonSerializer jsonSerializer) : base(dependenciesProvider, jsonSerializer)
        {
        }

        public override IEnumerable<FolderItemType> SupportedItemTypes
        {
            get
            {
                yield return FolderItemType.AwsFolder;
            }
        }

        public override void ApplyInstanceConfiguration(ConfigurationInstanceDescriptor descriptor, cuFolderTreeConfiguration configuration, BatchFolderUpdate batchUpdate)
        {
            foreach (var item in batchUpdate.Folders)
            {
                // Every folder whose name counts as an AWS root name gets the suffix, except the
                // folder with this fixed ObjectGuid.
                if (item.ObjectGuid != "1F5A2FA5-9369-4211-9D75-5BBA047527EC" && cuFolderTreeConfiguration.IsNameOfAWSRootName(item.sName))
                {
                    // The new name is computed once, outside the delegate, so the staged action
                    // sets the same value each time it runs.
                    var newName = item.sName + "_Renamed";
                    batchUpdate.UpdateItem(item, delegate (cuFolderTreeItem folder)
                    {
                        folder.sName = newName;
                    });
                }
            }
            // Presets are defined only after all renames have been staged.
            foreach (cuAwsFolderTreeItem awsFolder in batchUpdate.AwsFolders)
            {
                awsFolder.DefinePresets(batchUpdate);
            }
        }

        public override void ApplyConfiguration(cuFolderTreeConfiguration configuration)
        {
            // An existing collection is kept, and an empty one is created only when it is null.
            configuration.AwsFolders = configuration.AwsFolders ?? new KeyedConfigurationCollection<cuAwsFolderTreeItem>();
        }

        protected override KeyedConfigurationCollection<cuAwsFolderTreeItem> GetItemCollection(cuFolderTreeConfiguration configuration)
        {
            return configuration.AwsFolders;
        }

        protected override void CopyModelToItem(cuAwsFolderTreeItem item, AwsFolderModel model)
        {
            ModelMapping.CopyAwsFolder(item, model);
        }

        protected override FolderItemModel ConvertToModel(cuAwsFolderTreeItem item)
        {
            // Presets are read through ModelMapping, while the other fields are copied straight
            // from the item.
            return new AwsFolderModel(item.ParentGuid, item.sName, item.Description, item.ObjectGuid, item.ExcludeFromMonitor, item.SiteId, item.Weight, item.PreferredWeight, ModelMapping.GetViewPresets(item), item.OverridePresets, item.FolderType);
        }
    }
}
