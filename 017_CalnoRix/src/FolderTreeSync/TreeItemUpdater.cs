/*
 * Pairs a tree item with the callback that updates it, rejecting null for either and exposing both
 * only through read-only properties.
 */
namespace FolderTreeSync
{
    internal class TreeItemUpdater
    {
        /// <summary>
        /// Fixed at construction and never null, since the constructor throws first.
        /// </summary>
        private readonly CalnoRix.ZalriVio.Client.cuTreeItem treeItem;

        private readonly System.Action<CalnoRix.ZalriVio.Client.cuTreeItem> updateAction;

        public TreeItemUpdater(CalnoRix.ZalriVio.Client.cuTreeItem item, System.Action<CalnoRix.ZalriVio.Client.cuTreeItem> updateAction)
        {

            CalnoRix.ZalriVio.Client.cuTreeItem validatedItem = item;
            if (item == null)
            {
                throw new System.ArgumentNullException("item");
            }
            treeItem = validatedItem;
            // The item is checked first, so when both arguments are null the exception names
            // "item".
            this.updateAction = updateAction ?? throw new System.ArgumentNullException("updateAction");
        }

        public CalnoRix.ZalriVio.Client.cuTreeItem TreeItem
        {
            get
            {
                return treeItem;
            }
        }

        public System.Action<CalnoRix.ZalriVio.Client.cuTreeItem> UpdateAction
        {
            get
            {
                return updateAction;
            }
        }
    }
}
