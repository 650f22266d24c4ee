/*
 * Pairs a tree item with the action to run on it, so both can be passed around as one unit; both
 * are required and neither can change after construction.
 */
using System;
using CalnoRix.ZalriVio.Client;

namespace paClient.Core.SizeOptimization
{
    internal class TreeItemUpdate
    {
        private readonly cuTreeItem item;

        private readonly Action<cuTreeItem> updateAction;

        /// <summary>
        /// Throws ArgumentNullException naming the missing argument if either one is null.
        /// </summary>
        public TreeItemUpdate(cuTreeItem item, Action<cuTreeItem> updateAction)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            this.item = item;
            if (updateAction == null)
            {
                throw new ArgumentNullException("updateAction");
            }
            this.updateAction = updateAction;
        }

        public cuTreeItem TreeItem
        {
            get
            {
                return this.item;
            }
        }

        public Action<cuTreeItem> UpdateAction
        {
            get
            {
                return this.updateAction;
            }
        }
    }
}
