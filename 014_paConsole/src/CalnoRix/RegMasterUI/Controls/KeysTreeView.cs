using System.Windows.Forms;

namespace CalnoRix.RegMasterUI.Controls
{
    /// <summary>
    /// The tree of registry keys that a registry operation picks its key from: a copy of the
    /// dashboard's key tree, whose nodes keep their full paths.
    /// </summary>
    public class KeysTreeView : TreeView
    {
        /// <summary>
        /// Whether more than one key may be picked; the dialogs pick one.
        /// </summary>
        public bool MultiSelect { get; set; }

        /// <summary>
        /// Replaces the tree with copies of the given nodes (the dashboard's own tree is left
        /// as it is).
        /// </summary>
        public void Fill(TreeNodeCollection nodes)
        {
            BeginUpdate();
            Nodes.Clear();
            foreach (TreeNode node in nodes)
            {
                Nodes.Add((TreeNode)node.Clone());
            }
            EndUpdate();
        }

        /// <summary>
        /// Selects the node of a full path ("HKEY_LOCAL_MACHINE\SOFTWARE\..."), opening its
        /// parents; a path with no node leaves the selection as it is.
        /// </summary>
        public void SelectNode(string fullPath)
        {
            TreeNodeCollection level = Nodes;
            TreeNode found = null;
            foreach (string part in fullPath.Split(new[] { PathSeparator }, System.StringSplitOptions.None))
            {
                found = null;
                foreach (TreeNode node in level)
                {
                    if (string.Equals(node.Text, part, System.StringComparison.OrdinalIgnoreCase))
                    {
                        found = node;
                        break;
                    }
                }
                if (found == null)
                {
                    return;
                }
                level = found.Nodes;
            }
            SelectedNode = found;
            found.EnsureVisible();
        }
    }
}
