using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CalnoRix.Controls
{
    /// <summary>
    /// Raised after tree nodes moved, with the State set before the move.
    /// </summary>
    public class NodesMovedEventArgs : EventArgs
    {
        public List<TreeNode> Nodes { get; set; }

        public object State { get; set; }
    }
}
