/*
 * Updates items through an action for each tree item, or clears them all; TItem is covariant.
 */
using System;
using CalnoRix.ZalriVio.Client;

namespace FolderTreeSync
{
    internal interface ITreeItemUpdater<out TItem>
    {
        void UpdateItem(cuTreeItem item, Action<TItem> updateAction);

        void ClearItems();
    }
}
