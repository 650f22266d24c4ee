/*
 * Collects folder tree items under one update root object. RemoveStressSettingsForFolder only
 * records the folder, and IsEmpty stays true until the first folder is recorded.
 */
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client;


namespace CalnoRix.ZalriVio.CoreComponents
{
    public class BatchStressRemoval
    {
        private readonly object _updateRoot;
        private readonly List<cuFolderTreeItem> _folderItems = new List<cuFolderTreeItem>();

        public BatchStressRemoval(object updateRoot)
        {
            _updateRoot = updateRoot;
        }

        public object UpdateRoot => _updateRoot;
        public IEnumerable<cuFolderTreeItem> FolderItems => _folderItems;

        public bool IsEmpty => !FolderItems.Any();

        public void RemoveStressSettingsForFolder(cuFolderTreeItem folderItem)
        {
            // A List keeps call order and accepts the same folder more than once.
            _folderItems.Add(folderItem);
        }
    }
}
