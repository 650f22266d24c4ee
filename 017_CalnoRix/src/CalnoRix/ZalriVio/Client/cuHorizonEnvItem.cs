/*
 * Declares a tree item type that adds nothing to cuXDFolderTreeItem.
 */
namespace CalnoRix.ZalriVio.Client
{
    public class cuHorizonEnvItem : cuXDFolderTreeItem
    {
        public cuHorizonEnvItem() : base()
        {
        }
    }
}
