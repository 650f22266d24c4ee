/*
 * Receives a shared string-keyed dictionary of computer items, can be reset, and updates folders
 * from pairs of computer items with folder update data.
 */
using System.Collections.Concurrent;
using CalnoRix.ZalriVio.Client;

namespace A
{
    internal interface IComputerTreeUpdater : CNP
    {
        void SetComputers(ConcurrentDictionary<string, cuComputerTreeItem> computers);

        void Reset();

        void UpdateFolders(System.Collections.Generic.IEnumerable<System.Tuple<cuComputerTreeItem, cuComputerTreeItem>> computerChanges, global::CalnoRix.ZalriVio.CoreComponents.FoldersUpdateData foldersUpdateData);
    }
}
