using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalnoRix.Controls
{
    /// <summary>
    /// Raised before tree nodes move under a new parent; setting Cancel stops the move, and State
    /// is handed on to the moved event.
    /// </summary>
    public class BeforeNodesMoveEventArgs : CancelEventArgs
    {
        public TreeNode Destination { get; set; }

        public List<TreeNode> Nodes { get; set; }

        public object State { get; set; }
    }
}
