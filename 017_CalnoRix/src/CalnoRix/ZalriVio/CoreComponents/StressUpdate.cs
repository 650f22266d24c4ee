/*
 * Holds a pending stress-settings edit for one folder tree item. The constructor seeds
 * StressDescriptor from the folder's custom settings. VerifyTreeItem lets callers confirm that the
 * item they are about to change is the folder this edit was built for.
 */
using System;

namespace CalnoRix.ZalriVio.CoreComponents
{
    public class StressUpdate
    {
        private readonly Client.cuFolderTreeItem _folderItem;
        private readonly Client.RecordStressDescriptor _stressDescriptor;

        public StressUpdate(Client.cuFolderTreeItem folderItem)
        {
            _folderItem = folderItem ?? throw new ArgumentNullException(nameof(folderItem));
            // Starts from a clone of the folder's custom settings. When the folder has none, it
            // starts from a new, empty descriptor, so StressDescriptor is never null.
            _stressDescriptor = FolderItem.CustomStressSettings?.Clone() ?? new Client.RecordStressDescriptor();
        }

        public Client.cuFolderTreeItem FolderItem
        {
            get => _folderItem;
        }

        public Client.RecordStressDescriptor StressDescriptor
        {
            get => _stressDescriptor;
        }

        public void VerifyTreeItem(Client.cuTreeItem treeItem)
        {
            // Throws rather than returning false, so the caller cannot go on to change the wrong
            // item.
            if (FolderItem != treeItem)
            {
                throw new InvalidOperationException("Current item does not match item for which stress settings are updated");
            }
        }
    }
}
