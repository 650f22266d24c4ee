using System;
using CalnoRix.Controls;

namespace paConsole.UI.TreeViews
{
    /// <summary>
    /// Asks to copy the displayed folder's settings to the tree nodes that the user selected.
    /// </summary>
    public class PropagateSettingsEventArgs : EventArgs
    {
        public PropagateSettingsEventArgs(TreeViewSelectedNodes nodes)
        {
            SelectedNodes = nodes;
        }

        public TreeViewSelectedNodes SelectedNodes { get; private set; }
    }
}
