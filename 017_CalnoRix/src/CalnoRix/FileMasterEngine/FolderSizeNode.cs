using System.Collections.Generic;

namespace CalnoRix.FileMasterEngine
{
    /// <summary>
    /// One folder of one machine in the folder size tree: its size once calculated and its
    /// subfolders by name (case-insensitive).
    /// </summary>
    public class FolderSizeNode
    {
        private readonly Dictionary<string, FolderSizeNode> children = new Dictionary<string, FolderSizeNode>(System.StringComparer.OrdinalIgnoreCase);

        public FolderSizeNode(FolderSizeNode parent, string relativePath)
        {
            Parent = parent;
            RelativePath = relativePath;
            State = FolderSizeNodeState.NotCalculated;
        }

        public FolderSizeNode Parent { get; private set; }

        public string RelativePath { get; private set; }

        public FolderSizeNodeState State { get; set; }

        public long Size { get; set; }

        /// <summary>
        /// The calculated subfolders left out of the running calculation: the machine does not
        /// count them again, so their sizes are added to what it reports.
        /// </summary>
        internal List<FolderSizeNode> Excluded { get; set; }

        public IEnumerable<FolderSizeNode> Children
        {
            get { lock (children) { return new List<FolderSizeNode>(children.Values); } }
        }

        public void StartCaluculating()
        {
            State = FolderSizeNodeState.Calculating;
        }

        internal FolderSizeNode GetChild(string name, string relativePath)
        {
            lock (children)
            {
                FolderSizeNode child;
                if (!children.TryGetValue(name, out child))
                {
                    child = new FolderSizeNode(this, relativePath);
                    children[name] = child;
                }
                return child;
            }
        }
    }
}
