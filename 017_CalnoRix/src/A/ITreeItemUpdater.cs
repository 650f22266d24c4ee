/*
 * Applies an update action to the typed item behind a tree item, or clears all items.
 */
using System;
using CalnoRix.ZalriVio.Client;

namespace A
{
    internal interface ITreeItemUpdater<out TItem>
    {
        void UpdateItem(cuTreeItem item, Action<TItem> updateAction);

        void ClearItems();
    }
}
