/*
 * Displays a repository hierarchy as a checkable tree and cascades check state between related
 * nodes. ShowData takes the data source, and FillTree builds nodes recursively from its root. Each
 * node starts checked and fully expanded. When the user checks or unchecks a node, the change is
 * copied to every descendant. Each ancestor is then rechecked from its children and shown bold
 * when only some of its children are checked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace paConsole.UI.TreeViews
{
    /// <summary>
    /// Represents repository tree.
    /// </summary>
    internal class RepositoryTree : CalnoRix.Controls.msTreeView
    {
        /// <summary>
        /// Supplies the image list whose indexes are chosen in BuildFolderNode.
        /// </summary>
        private readonly RepositoryTreeImages images;
        private IRepositoryTree _tree;

        public RepositoryTree(IContainer container)
            : base(false)
        {
            images = new RepositoryTreeImages(container);
        }

        /// <summary>
        /// A null tree is rejected before any drawing. BeginUpdate and EndUpdate in try/finally
        /// keep the control from redrawing while it is filled, even if filling throws.
        /// </summary>
        public void ShowData(IRepositoryTree tree)
        {
            _tree = tree ?? throw new ArgumentNullException(nameof(tree));

            try
            {
                this.BeginUpdate();

                // set image list
                this.ImageList = images.RepositoryImageList;

                FillTree();
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// The root node is fully built and expanded before it is added to the control.
        /// </summary>
        private void FillTree()
        {
            var rootItem = _tree.Root();
            var node = BuildFolderNode(rootItem);
            FillNode(rootItem, node);

            node.ExpandAll();

            this.Nodes.Add(node);
        }

        /// <summary>
        /// Recurses depth-first. At each level, children are ordered by folder type and then by
        /// name.
        /// </summary>
        private void FillNode(RepositoryTreeItem node, TreeNode treeNode)
        {
            var children = node.Children.ToList();
            if (!children.Any())
            {
                return;
            }

            foreach (var child in node.Children.OrderBy(i => i.Data.Type).ThenBy(i => i.Data.Name).ToList())
            {
                var newTreeNode = BuildFolderNode(child);

                FillNode(child, newTreeNode);

                treeNode.Nodes.Add(newTreeNode);
            }
        }

        /// <summary>
        /// Each folder type maps to an index in the repository image list. Region and any unlisted
        /// type share index 0.
        /// </summary>
        private TreeNode BuildFolderNode(RepositoryTreeItem node)
        {
            int imageIndex;
            switch (node.Data.Type)
            {
                case RepositoryData.FolderType.Subscription:
                    imageIndex = 191;
                    break;

                case RepositoryData.FolderType.Region:
                    imageIndex = 0;
                    break;

                case RepositoryData.FolderType.ResourceGroup:
                    imageIndex = 190;
                    break;

                default:
                    imageIndex = 0;
                    break;
            }

            // Every node starts checked and in a regular font, which matches a tree where
            // everything is selected.
            return new TreeNode
            {
                Tag = node.Data,
                Text = node.Data.Name,
                Checked = true,
                ImageIndex = imageIndex,
                SelectedImageIndex = imageIndex,
                NodeFont = new Font(Font, FontStyle.Regular)
            };
        }

        /// <summary>
        /// Only user actions cascade. Checked assignments made by code report
        /// TreeViewAction.Unknown, so the cascade's own changes do not start it again.
        /// </summary>
        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            if (e.Action != TreeViewAction.Unknown)
            {
                SetCheckedFromItselfAndParentAndDescendants(e.Node, e.Node.Checked);
            }
            base.OnAfterCheck(e);
        }

        /// <summary>
        /// When called from another thread, the work is posted to the UI thread and this call
        /// returns at once.
        /// </summary>
        public void SetCheckedFromItselfAndParentAndDescendants(TreeNode node, bool isChecked)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() => SetCheckedFromItselfAndParentAndDescendants(node, isChecked)));

                return;
            }
            try
            {
                this.BeginUpdate();

                node.Checked = isChecked;
                node.NodeFont = new Font(node.NodeFont, FontStyle.Regular);
                trySetAllParentsCheckedAndBoldChildren(node.Parent);
                SetAllDescendantsChecked(node.Nodes, node.Checked);
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Works upward to the root. A parent is checked if any child is checked. It is bold when
        /// its children are partly checked or any child is bold. For example, with 2 of 3 children
        /// checked, the parent is checked and bold, and every ancestor above it also turns bold.
        /// </summary>
        private void trySetAllParentsCheckedAndBoldChildren(TreeNode parent)
        {
            if (parent == null) return;

            var children = parent.Nodes.Cast<TreeNode>().ToList();

            var anyChildIsChecked = children.Any(n => n.Checked);
            var allChildrenAreChecked = children.All(n => n.Checked);
            var someChildIsBold = children.Any(n => n.NodeFont.Bold);

            parent.Checked = anyChildIsChecked;
            parent.NodeFont = someChildIsBold || (anyChildIsChecked && !allChildrenAreChecked) ? new Font(parent.NodeFont, FontStyle.Bold) : new Font(parent.NodeFont, FontStyle.Regular);

            trySetAllParentsCheckedAndBoldChildren(parent.Parent);
        }

        /// <summary>
        /// Forces the whole subtree to the same check state with regular fonts, clearing any bold
        /// markers below.
        /// </summary>
        private void SetAllDescendantsChecked(TreeNodeCollection children, bool isChecked)
        {
            foreach (TreeNode child in children)
            {
                child.Checked = isChecked;
                child.NodeFont = new Font(child.NodeFont, FontStyle.Regular);

                SetAllDescendantsChecked(child.Nodes, isChecked);
            }
        }

        /// <summary>
        /// Left-button double clicks are discarded before the base tree view handles them; all
        /// other messages pass through.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_LBUTTONDBLCLK = 515;
            if (m.Msg == WM_LBUTTONDBLCLK)
            {
                m.Result = IntPtr.Zero;
                return;
            }

            base.WndProc(ref m);
        }
    }
}
