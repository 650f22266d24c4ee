/*
 * Extends IMenuOperationsHandler with tree-changing members. They apply a concurrent map of folder
 * updates keyed by string, prune duplicates from secondary folders, and move items given as pairs
 * of cuComputerTreeItem together with FoldersUpdateData.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.ClusterMonitor;
using CalnoRix.ZalriVio.Client.FolderTreeSync.Models;
using CalnoRix.ZalriVio.CoreComponents;

namespace CalnoRix.ZalriVio.Client
{
    internal interface IMenuTreeNotifier : IMenuOperationsHandler
    {
        void UpdateTree(ConcurrentDictionary<string, cuComputerTreeItem> foldersUpdates);
        void RemoveDuplicateItemsFromSecondaryFolders();
        void MoveBetweenFolders(IEnumerable<System.Tuple<cuComputerTreeItem, cuComputerTreeItem>> foldersUpdates, FoldersUpdateData updateData);
    }
}
