namespace CalnoRix.Controls.DS
{
    /// <summary>
    /// A node of the directory tree browser; it stands for one directory object, and
    /// ADTreeNodesChangedEventArgs carries it when it is added to the tree or removed.
    /// </summary>
    public class sxADNode : DevComponents.AdvTree.Node
    {
    }
}
