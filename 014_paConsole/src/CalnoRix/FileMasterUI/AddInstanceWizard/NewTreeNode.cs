/*
 * Defines an empty tree node type with only a parameterless constructor.
 */
using System.Windows.Forms;


namespace CalnoRix.FileMasterUI.AddInstanceWizard
{
    public class NewTreeNode : System.Windows.Forms.TreeNode
        {
        public NewTreeNode()
        {
        }
    }
    }
