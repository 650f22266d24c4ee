using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CalnoRix.Controls
{
    /// <summary>
    /// A change of a tree's selected nodes: the nodes added or removed, or for a reset the new
    /// selection.
    /// </summary>
    public class SelectedTreeNodesChangedEventArgs : EventArgs
    {
        public SelectedTreeNodesChangedEventArgs(SelectedNodeChangeType actionType, List<TreeNode> nodes)
        {
            ActionType = actionType;
            Nodes = nodes;
        }

        public SelectedNodeChangeType ActionType { get; private set; }

        public List<TreeNode> Nodes { get; private set; }
    }
}
