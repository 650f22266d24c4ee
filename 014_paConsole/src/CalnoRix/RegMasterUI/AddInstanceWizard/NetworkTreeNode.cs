using System.Windows.Forms;

namespace CalnoRix.RegMasterUI.AddInstanceWizard
{
    /// <summary>
    /// A node of the network branch of sxFolderBrowser (the network root, its servers and their
    /// shares); the browser tells these nodes from local folder nodes by this type when it expands
    /// them.
    /// </summary>
    public class NetworkTreeNode : TreeNode
    {
    }
}
