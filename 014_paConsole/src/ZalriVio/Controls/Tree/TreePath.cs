using System;

namespace ZalriVio.Controls.Tree
{
    /// <summary>
    /// The path of a node in a tree model: the nodes from the top down to it. The empty path
    /// stands for the tree's root.
    /// </summary>
    public class TreePath
    {
        public static readonly TreePath Empty = new TreePath();

        private readonly object[] _path;

        public TreePath()
        {
            _path = new object[0];
        }

        public TreePath(object node)
        {
            _path = new object[] { node };
        }

        public TreePath(object[] path)
        {
            _path = path ?? new object[0];
        }

        public object[] FullPath
        {
            get { return _path; }
        }

        /// <summary>
        /// The node the path leads to, or null for the empty path.
        /// </summary>
        public object LastNode
        {
            get { return _path.Length > 0 ? _path[_path.Length - 1] : null; }
        }

        public object FirstNode
        {
            get { return _path.Length > 0 ? _path[0] : null; }
        }

        public bool IsEmpty()
        {
            return _path.Length == 0;
        }
    }
}
