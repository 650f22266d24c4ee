using CalnoRix.ZalriVio.Client.Records;
using System.Collections.Generic;
using System.Windows.Forms;

namespace paConsole.UI.Forms.Computers.ExtractedClasses
{
    internal static class TreeNodeCollectionExtensions
    {
        /// <summary>
        /// Indexes all nodes in this collection for easy referencing as a dictionary, with the paRepositoryRecord ID as the key.
        /// </summary>
        /// <returns>A dictionary with key of paRepositoryRecord ID, and the value as the TreeNode, including the given collection itself.</returns>
        public static Dictionary<string, TreeNode> IndexByIDRecurisvely(this TreeNodeCollection nodes)
        {
            var result = new Dictionary<string, TreeNode>();
            foreach (TreeNode node in nodes)
            {
                var nodeRecord = node.Tag as paRepositoryRecord;
                result.Add(nodeRecord.ID, node);
                IndexByIDRecurisvely(node, result);
            }

            return result;
        }

        private static void IndexByIDRecurisvely(TreeNode node, Dictionary<string, TreeNode> result)
        {
            foreach (TreeNode childNode in node.Nodes)
            {
                var childNodeRecord = childNode.Tag as paRepositoryRecord;
                result.Add(childNodeRecord.ID, childNode);
                IndexByIDRecurisvely(childNode, result);
            }
        }
    }
}
