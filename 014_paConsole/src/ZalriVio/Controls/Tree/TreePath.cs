namespace ZalriVio.Controls.Tree
{
    /// <summary>
    /// The path of a node in a tree model: the nodes from the top down to it. The empty path
    /// stands for the tree's root.
    /// </summary>
    public class TreePath
    {
        public static readonly TreePath Empty = new TreePath(new object[0]);

        private readonly object[] _path;

        public TreePath(object[] path)
        {
            _path = path;
        }

        /// <summary>
        /// The node the path leads to, or null for the empty path.
        /// </summary>
        public object LastNode
        {
            get { return _path.Length > 0 ? _path[_path.Length - 1] : null; }
        }

        public bool IsEmpty()
        {
            return _path.Length == 0;
        }
    }
}
