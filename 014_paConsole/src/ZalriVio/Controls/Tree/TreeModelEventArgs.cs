namespace ZalriVio.Controls.Tree
{
    /// <summary>
    /// Tells a tree which children of a parent path were changed, inserted or removed; Indices,
    /// when given, are the children's positions under the parent.
    /// </summary>
    public class TreeModelEventArgs : TreePathEventArgs
    {
        public TreeModelEventArgs(TreePath parent, object[] children)
            : this(parent, null, children)
        {
        }

        public TreeModelEventArgs(TreePath parent, int[] indices, object[] children)
            : base(parent)
        {
            Indices = indices;
            Children = children;
        }

        public object[] Children { get; private set; }

        public int[] Indices { get; private set; }
    }
}
