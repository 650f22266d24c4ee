/*
 * Keeps AWS folder items of the folder tree configuration in step with AwsFolderModel objects by
 * supplying the tree collection, the detail copy and the model construction that the base updater
 * works with. After a save, it renames folders whose names count as an AWS root name, except the
 * folder with one fixed ObjectGuid. It then has every AWS folder in the batch define its presets.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Contracts;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using ZalriVio.ConfigurationModels.Models.TreeItems;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.Client.Folders;
using CalnoRix.ZalriVio.Client.InformationSources;
using CalnoRix.ZalriVio.Client.PasswordAndCreds;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.Aws;
using CalnoRix.ZalriVio.Client.Records.Azure;
using CalnoRix.ZalriVio.CoreComponents;
using CalnoRix.Core.CalnoRix.Crypto.KeyChain;

namespace ZalriVio.Client.Core.FoldersUpdateManager.Services.TreeConfigurationItemsUpdaters
{
    internal class AwsFolderTreeConfigurationItemsUpdater : ConfigurationItemsUpdaterBase<cuAwsFolderTreeItem, AwsFolderModel>
    {
        public AwsFolderTreeConfigurationItemsUpdater(IComponentDependenciesProvider dependenciesProvider, IJsonSerializer jsonSerializer) :
            base(dependenciesProvider, jsonSerializer)
        {
        }

        #region Overrides of BaseConfigurationItemsUpdater

        /// <summary>
        /// Only AwsFolder items are routed to this updater.
        /// </summary>
        public override IEnumerable<FolderItemType> SupportedFolderItemTypes => new[] { FolderItemType.AwsFolder };

        #endregion

        #region Overrides of BaseTreeConfigurationItemsUpdater

        public override void OnConfigurationSaved(ConfigurationInstanceDescriptor descriptor, cuFolderTreeConfiguration treeModel, BatchFolderUpdate batchFolderUpdate)
        {
            foreach (var folder in batchFolderUpdate.Folders)
            {
                // The fixed ObjectGuid is exempt, so that folder keeps its root name while any
                // other folder whose name counts as a root name is renamed.
                if (folder.ObjectGuid != "1F5A2FA5-9369-4211-9D75-5BBA047527EC" &&
                    cuFolderTreeConfiguration.IsNameOfAWSRootName(folder.sName))
                {
                    // A folder named "N" becomes "N_Renamed".
                    var newName = $"{folder.sName}_Renamed";
                    // The rename goes through the batch's UpdateItem rather than setting sName on
                    // the folder directly.
                    batchFolderUpdate.UpdateItem(folder, awsFolder => awsFolder.sName = newName);
                }
            }

            // Runs after the rename loop, so presets are defined against the batch once the
            // renames have been queued.
            foreach (var cloudFolder in batchFolderUpdate.AwsFolders)
            {
                cloudFolder.DefinePresets(batchFolderUpdate);
            }
        }

        #endregion

        #region Overrides of ConfigurationItemsUpdaterBase<cuOnPremFolderTreeItem,OnPremFolderModel>

        public override void PrepareTreeUpdate(cuFolderTreeConfiguration treeConfiguration)
        {
            // Replaces a null collection with an empty one, so once this has run
            // GetTreeItemsCollection never returns null.
            treeConfiguration.AwsFolders = treeConfiguration.AwsFolders ?? new KeyedConfigurationCollection<cuAwsFolderTreeItem>();
        }

        protected override KeyedConfigurationCollection<cuAwsFolderTreeItem> GetTreeItemsCollection(cuFolderTreeConfiguration treeConfiguration)
        {
            return treeConfiguration.AwsFolders;
        }

        protected override void UpdateItemDetails(cuAwsFolderTreeItem treeItem, AwsFolderModel item)
        {
            FoldersUpdateManagerUtils.UpdateSharedFolderDetails(treeItem, item);
        }

        protected override FolderItemModel CreateConfigurationItemObject(cuAwsFolderTreeItem item)
        {
            // Only the shared folder fields and presets are copied; an AWS folder carries no
            // connection-specific settings here.
            return new AwsFolderModel(item.ParentGuid, item.sName, item.Description, item.ObjectGuid, item.ExcludeFromMonitor,
                item.SiteId, item.Weight, item.PreferredWeight, FoldersUpdateManagerUtils.CollectPresetsCollection(item),
                item.OverridePresets, item.FolderType);
        }

        #endregion
    }
  }
