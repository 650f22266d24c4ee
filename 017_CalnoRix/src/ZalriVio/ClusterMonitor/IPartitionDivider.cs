using CalnoRix.ZalriVio.Client;

namespace ZalriVio.ClusterMonitor
{
    /// <summary>
    /// Cuts the repository tree into partitions and keeps the partitions in step with the tree.
    /// </summary>
    public interface IPartitionDivider
    {
        void Divide(cuFolderTreeConfiguration treeConfig, string siteIdFilter);

        void SyncRepostory(cuFolderTreeConfiguration treeConfig, string siteIdFilter);

        void AddRecord(cuTreeItem record, string nodeId = null);

        void RemoveRecord(cuTreeItem record);

        void MoveRecord(cuTreeItem item, bool siteIdChanged, string nodeId = null);
    }
}
