using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalnoRix.Controls
{
    /// <summary>
    /// The selected nodes of a multi-select tree, in the order they were selected. Selected nodes
    /// are painted in the highlight colours and given back the tree's colours when deselected;
    /// every change raises SelectedNodesChanged once.
    /// </summary>
    public class TreeViewSelectedNodes : IEnumerable<TreeNode>
    {
        private readonly TreeView m_oTree;
        private readonly List<TreeNode> m_lNodes = new List<TreeNode>();

        public event EventHandler<SelectedTreeNodesChangedEventArgs> SelectedNodesChanged;

        public TreeViewSelectedNodes(TreeView tree)
        {
            m_oTree = tree;
        }

        protected TreeView Tree { get { return m_oTree; } }

        public int Count { get { return m_lNodes.Count; } }

        /// <summary>
        /// The anchor of the selection; null when nothing is selected.
        /// </summary>
        public TreeNode FirstSelected { get { return m_lNodes.Count > 0 ? m_lNodes[0] : null; } }

        public TreeNode LastSelected { get { return m_lNodes.Count > 0 ? m_lNodes[m_lNodes.Count - 1] : null; } }

        public bool IsSelected(TreeNode node)
        {
            return node != null && m_lNodes.Contains(node);
        }

        public void Add(TreeNode node)
        {
            AddRange(new[] { node });
        }

        /// <summary>
        /// Nulls and nodes already selected are skipped; nothing is raised when none is left.
        /// </summary>
        public void AddRange(IEnumerable<TreeNode> nodes)
        {
            List<TreeNode> lAdded = new List<TreeNode>();
            foreach (TreeNode node in nodes)
            {
                if (node == null || m_lNodes.Contains(node))
                    continue;
                m_lNodes.Add(node);
                HighlightNode(node);
                lAdded.Add(node);
            }
            if (lAdded.Count > 0)
                OnSelectedNodesChanged(SelectedNodeChangeType.Add, lAdded);
        }

        public void Remove(TreeNode node)
        {
            if (node == null || !m_lNodes.Remove(node))
                return;
            UnhighlightNode(node);
            OnSelectedNodesChanged(SelectedNodeChangeType.Remove, new List<TreeNode> { node });
        }

        public void ToggelNode(TreeNode node)
        {
            if (IsSelected(node))
                Remove(node);
            else
                Add(node);
        }

        public void Clear()
        {
            Reset(new List<TreeNode>());
        }

        public void Reset(TreeNode node)
        {
            Reset(new List<TreeNode> { node });
        }

        /// <summary>
        /// Replaces the selection with the given nodes (nulls skipped) and raises one Reset with
        /// the new selection.
        /// </summary>
        public void Reset(List<TreeNode> nodes)
        {
            foreach (TreeNode node in m_lNodes.ToArray())
            {
                m_lNodes.Remove(node);
                UnhighlightNode(node);
            }
            foreach (TreeNode node in nodes)
            {
                if (node == null || m_lNodes.Contains(node))
                    continue;
                m_lNodes.Add(node);
                HighlightNode(node);
            }
            OnSelectedNodesChanged(SelectedNodeChangeType.Reset, new List<TreeNode>(m_lNodes));
        }

        protected virtual void HighlightNode(TreeNode node)
        {
            node.BackColor = SystemColors.Highlight;
            node.ForeColor = SystemColors.HighlightText;
        }

        protected virtual void UnhighlightNode(TreeNode node)
        {
            node.BackColor = m_oTree.BackColor;
            node.ForeColor = m_oTree.ForeColor;
        }

        private void OnSelectedNodesChanged(SelectedNodeChangeType actionType, List<TreeNode> nodes)
        {
            if (SelectedNodesChanged != null)
                SelectedNodesChanged(this, new SelectedTreeNodesChangedEventArgs(actionType, nodes));
        }

        public IEnumerator<TreeNode> GetEnumerator()
        {
            return m_lNodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
