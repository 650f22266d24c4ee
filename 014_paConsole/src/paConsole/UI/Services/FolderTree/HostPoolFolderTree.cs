/*
 * A tree view control that renders an IFolderTree as image nodes, all checked at first, and keeps
 * check states consistent in both directions. A user check pushes its state down to every
 * descendant and then recomputes each ancestor up to the root. Left-button double-click messages
 * are discarded before they reach the base control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using paConsole.UI.TreeViews;
using CalnoRix.Controls;
using static paConsole.UI.Services.FolderTree.SyncFolderDetails;

namespace paConsole.UI.Services.FolderTree
{
    class HostPoolFolderTree : msTreeView
    {
        private const int WM_LBUTTONDBLCLK = 0x0203;

        private readonly RepositoryTreeImages _repositoryTreeImages;
        private IFolderTree _folderTree;

        public HostPoolFolderTree(IContainer components) : base(false)
        {
            _repositoryTreeImages = new RepositoryTreeImages(components);
        }

        /// <summary>
        /// The build runs between BeginUpdate and EndUpdate so the control repaints once, and
        /// EndUpdate still runs if the build throws. Existing nodes are not cleared, so each call
        /// appends another root.
        /// </summary>
        public void SetTreeFolders(IFolderTree tree)
        {
            _folderTree = tree ?? throw new ArgumentNullException(nameof(tree));
            try
            {
                BeginUpdate();
                ImageList = _repositoryTreeImages.RepositoryImageList;
                InitTree();
            }
            finally
            {
                EndUpdate();
            }
        }

        private void InitTree()
        {
            ISyncFolder rootData = _folderTree.Root();
            TreeNode root = GetNode(rootData);

            AddChildNodes(rootData, root);

            root.ExpandAll();
            Nodes.Add(root);
        }

        private void AddChildNodes(ISyncFolder data, TreeNode node)
        {
            if (data.Children.Any() == false)
            {
                return;
            }

            // Siblings are sorted by folder type and then by name. Each child's subtree is
            // completed before the child is attached to this node.
            foreach (ISyncFolder child in data.Children.ToList().OrderBy(x => x.Data.Type).ThenBy(x => x.Data.Name).ToList())
            {
                TreeNode childNode = GetNode(child);

                AddChildNodes(child, childNode);

                node.Nodes.Add(childNode);
            }
        }

        private TreeNode GetNode(ISyncFolder data)
        {
            int imgIndex;

            // The numbers are indexes into the repository image list, and types without a case
            // here fall back to index 0.
            switch (data.Data.Type)
            {
                case SyncFolderType.Subscription:
                    imgIndex = 191;
                    break;

                case SyncFolderType.AzureVirtualDesktop:
                    imgIndex = 203;
                    break;

                case SyncFolderType.HostPool:
                    imgIndex = 204;
                    break;

                default:
                    imgIndex = 0;
                    break;
            }

            // The node keeps its SyncFolderDetails in Tag and starts checked.
            return new TreeNode
            {
                Tag = data.Data,
                Text = data.Data.Name,
                Checked = true,
                ImageIndex = imgIndex,
                SelectedImageIndex = imgIndex,
                NodeFont = new Font(Font, FontStyle.Regular),
            };
        }

        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            // Only user checks cascade. The Checked assignments made during the cascade raise
            // AfterCheck with the Unknown action, and this test stops them from recursing.
            if (e.Action != TreeViewAction.Unknown)
            {
                SetNodeChecked(e.Node, e.Node.Checked);
            }

            base.OnAfterCheck(e);
        }

        public void SetNodeChecked(TreeNode node, bool isChecked)
        {
            try
            {
                BeginUpdate();
                node.Checked = isChecked;
                node.NodeFont = new Font(node.NodeFont, FontStyle.Regular);
                UpdateParentNode(node.Parent);
                SetChildNodesChecked(node.Nodes, node.Checked);
            }
            finally
            {
                EndUpdate();
            }
        }

        private void UpdateParentNode(TreeNode node)
        {
            if (node == null)
            {
                return;
            }

            List<TreeNode> children = node.Nodes.Cast<TreeNode>().ToList();
            bool anyChecked = children.Any(x => x.Checked);
            bool allChecked = children.All(x => x.Checked);
            bool anyBold = children.Any(x => x.NodeFont.Bold);

            node.Checked = anyChecked;
            // Worked example: one checked and one unchecked child give a checked, bold parent. All
            // children checked gives a checked, regular parent. No child checked and none bold
            // gives an unchecked, regular parent.
            node.NodeFont = anyBold || anyChecked && !allChecked
                ? new Font(node.NodeFont, FontStyle.Bold)
                : new Font(node.NodeFont, FontStyle.Regular);

            UpdateParentNode(node.Parent);
        }

        private void SetChildNodesChecked(TreeNodeCollection nodes, bool isChecked)
        {
            foreach (TreeNode child in nodes)
            {
                child.Checked = isChecked;
                // Every descendant takes the same state and loses its bold marker, because its
                // subtree is now uniform.
                child.NodeFont = new Font(child.NodeFont, FontStyle.Regular);
                SetChildNodesChecked(child.Nodes, isChecked);
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_LBUTTONDBLCLK)
            {
                m.Result = IntPtr.Zero;
                return;
            }

            base.WndProc(ref m);
        }
    }
}
