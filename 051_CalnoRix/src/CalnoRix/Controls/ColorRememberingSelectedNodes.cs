using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace CalnoRix.Controls
{
    /// <summary>
    /// Selected nodes that get back their own colours, as they were before selection, instead of
    /// the tree's when deselected.
    /// </summary>
    public class ColorRememberingSelectedNodes : TreeViewSelectedNodes
    {
        private readonly Dictionary<TreeNode, Color[]> m_oldColors = new Dictionary<TreeNode, Color[]>();

        public ColorRememberingSelectedNodes(TreeView tree) : base(tree)
        {
        }

        protected override void HighlightNode(TreeNode node)
        {
            m_oldColors[node] = new[] { node.BackColor, node.ForeColor };
            base.HighlightNode(node);
        }

        protected override void UnhighlightNode(TreeNode node)
        {
            Color[] colors;
            if (!m_oldColors.TryGetValue(node, out colors))
            {
                base.UnhighlightNode(node);
                return;
            }
            m_oldColors.Remove(node);
            node.BackColor = colors[0];
            node.ForeColor = colors[1];
        }
    }
}
