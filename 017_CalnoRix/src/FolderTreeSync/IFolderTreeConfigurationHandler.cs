/*
 * Contract for folder tree configuration that reports its supported item types and applies either
 * a whole configuration or a single instance's configuration within a BatchFolderUpdate. It also
 * looks up, finds, updates and removes folder items and handles configuration update events. The
 * update members take a FoldersUpdateData that the caller passes in along with each change.
 */
using System.Collections.Generic;
using ZalriVio.Common.Enums;
using ZalriVio.ConfigurationModels.Models.SharedModels;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;

namespace FolderTreeSync
{
    internal interface IFolderTreeConfigurationHandler
    {
        IEnumerable<FolderItemType> SupportedItemTypes { get; }

        void ApplyConfiguration(cuFolderTreeConfiguration configuration);

        void ApplyInstanceConfiguration(ConfigurationInstanceDescriptor descriptor, cuFolderTreeConfiguration configuration, BatchFolderUpdate batchUpdate);

        /// <summary>
        /// Try-pattern lookup: the bool reports whether an item was found, and the out value should
        /// be used only when it is true.
        /// </summary>
        bool TryGetFolderItem(cuTreeItem treeItem, out FolderItemModel folderItem);

        void UpdateFolderItem(ModelWrapper<FolderItemModel> model, FoldersUpdateData updateData);

        /// <summary>
        /// Lookup needs both the id and the item type, so the same id under another FolderItemType
        /// is a separate key.
        /// </summary>
        FolderItemModel FindFolderItem(string id, FolderItemType itemType);

        void HandleConfigurationUpdate(ConfigurationUpdateEventsArgs args, FoldersUpdateData updateData);

        void RemoveFolder(string name);
    }
}
