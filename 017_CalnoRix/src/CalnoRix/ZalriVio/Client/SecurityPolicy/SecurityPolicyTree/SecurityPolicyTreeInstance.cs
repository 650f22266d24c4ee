/*
 * Holds a tree of policy nodes and fills it from a scheme. Each scheme item is wrapped in a node
 * and added with a null parent argument.
 */
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.SecurityPolicy;

namespace CalnoRix.ZalriVio.Client.SecurityPolicy.SecurityPolicyTree
{
    public class SecurityPolicyTreeInstance
    {
        Tree<global::FolderTreeSync.SecurityPolicyTreeNode> tree = new Tree<global::FolderTreeSync.SecurityPolicyTreeNode>();

        public SecurityPolicyTreeInstance()
        {
        }

        public void BuildTree(SecurityPolicyScheme scheme)
        {
            // Items are added in the enumeration order of the collection's Values.
            foreach (var item in scheme.Items.Values)
            {
                this.tree.AddNode(null, new TreeNode<global::FolderTreeSync.SecurityPolicyTreeNode>(new global::FolderTreeSync.SecurityPolicyTreeNode(item)));
            }
        }

    }
}
