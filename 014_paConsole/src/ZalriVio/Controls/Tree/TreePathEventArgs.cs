using System;

namespace ZalriVio.Controls.Tree
{
    /// <summary>
    /// Tells a tree that the part of its model under a path has changed.
    /// </summary>
    public class TreePathEventArgs : EventArgs
    {
        public TreePathEventArgs(TreePath path)
        {
            Path = path;
        }

        public TreePath Path { get; private set; }
    }
}
