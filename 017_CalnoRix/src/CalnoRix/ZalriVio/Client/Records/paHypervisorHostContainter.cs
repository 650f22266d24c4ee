using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>
    /// A folder of the hypervisor tree that can hold hosts: the connection itself, a data centre,
    /// a cluster or a plain hypervisor folder. Its kind comes from its hypervisor tree item.
    /// </summary>
    public class paHypervisorHostContainter : paFolderRecord
    {
        public paHypervisorHostContainter(FolderRecordCreationParams p) : base(p)
        {
        }

        /// <summary>
        /// The tree item must be a cuHyperFolderTreeItem, or the cast throws.
        /// </summary>
        public HFolderType FolderType => ((cuHyperFolderTreeItem)treeItem).FolderType;
    }
}
