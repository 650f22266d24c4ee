/*
 * Extends the configuration handler with tree sync: applying a concurrent string-keyed map of tree
 * items, resetting the tree, and applying folder moves given as item pairs.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreComponents;

namespace FolderTreeSync
{
    internal interface IFolderTreeSyncHandler : IFolderTreeConfigurationHandler
    {
        void ApplyTreeItems(ConcurrentDictionary<string, cuComputerTreeItem> treeItems);

        void ResetTree();

        /// <summary>
        /// Each move is a tuple of two cuComputerTreeItem values, recorded into the shared
        /// FoldersUpdateData.
        /// </summary>
        void ApplyFolderMoves(IEnumerable<Tuple<cuComputerTreeItem, cuComputerTreeItem>> moves, FoldersUpdateData updateData);
    }
}
