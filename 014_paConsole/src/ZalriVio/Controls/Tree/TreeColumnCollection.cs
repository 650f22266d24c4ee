/*
 * Keeps each TreeColumn linked to the TreeViewAdv that owns this collection. Every insert,
 * replace, remove or clear first sets or clears the column's TreeView and then calls
 * UpdateColumns, so the view can refresh its columns.
 */
using System;
using System.Collections.ObjectModel;

namespace ZalriVio.Controls.Tree
{
    internal class TreeColumnCollection : Collection<TreeColumn>
    {
        private TreeViewAdv _treeView;

        /// <summary>
        /// init
        /// </summary>
        public TreeColumnCollection(TreeViewAdv treeView)
        {
            _treeView = treeView;
        }

        protected override void InsertItem(int index, TreeColumn item)
        {
            base.InsertItem(index, item);
            // Only the inserted item gets its Index set here, from the position it was inserted
            // at.
            item.Index = index;
            item.TreeView = _treeView;
            _treeView.UpdateColumns();
        }

        protected override void RemoveItem(int index)
        {
            // The outgoing column is detached before base.RemoveItem, while this[index] still
            // refers to it.
            this[index].TreeView = null;
            base.RemoveItem(index);
            _treeView.UpdateColumns();
        }

        protected override void SetItem(int index, TreeColumn item)
        {
            // This detaches the column being replaced. After base.SetItem, this[index] is the new
            // item, which is then linked to the view.
            this[index].TreeView = null;
            base.SetItem(index, item);
            item.Index = index;
            this[index].TreeView = _treeView;
            _treeView.UpdateColumns();
        }

        protected override void ClearItems()
        {
            // Columns are detached before Items.Clear, because afterwards the collection can no
            // longer reach them.
            foreach (TreeColumn col in this.Items)
                col.TreeView = null;
            Items.Clear();
            _treeView.UpdateColumns();
        }
    }
}
