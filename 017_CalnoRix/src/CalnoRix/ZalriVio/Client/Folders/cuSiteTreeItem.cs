/*
 * Tree node marked as a site; its path is resolved the same way as a cluster node's.
 */
namespace CalnoRix.ZalriVio.Client.Folders
{
    public class cuSiteTreeItem : cuFolderTreeItem
    {
        public cuSiteTreeItem()
        {
            _eType = eItemType.Site;
        }

        internal override void ResolvePath(cuTreeItem pParent)
        {
            if (pParent != null)
            {
                // The parent's Path is read as it stands, so the parent must be resolved before
                // its children.
                Path = pParent.Path + "\\" + GetFolderKey();
            }
            else
            {
                Path = GetFolderKey();
            }
        }
    }
}
