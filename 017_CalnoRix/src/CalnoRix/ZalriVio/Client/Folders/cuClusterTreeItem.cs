/*
 * Tree node marked as a cluster, whose path is rebuilt from its parent's path and its own folder
 * key.
 */
namespace CalnoRix.ZalriVio.Client.Folders
{
    public class cuClusterTreeItem : cuFolderTreeItem
    {
        public cuClusterTreeItem()
        {
            _eType = eItemType.Cluster;
        }

        internal override void ResolvePath(cuTreeItem pParent)
        {
            if (pParent != null)
            {
                Path = pParent.Path + "\\" + GetFolderKey();
            }
            else
            {
                // With no parent, the folder key alone is the path, so this item is a root.
                Path = GetFolderKey();
            }

        }

    }
}
