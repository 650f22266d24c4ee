namespace paConsole.UI.Operations
{
    /// <summary>
    /// Base of the tree builders: a builder orders the items it places (Compare) and gives each one
    /// its key and the caption its node shows.
    /// </summary>
    public abstract class TreeBuilder<T>
    {
        public abstract int Compare(T x, T y);

        public abstract string GetKey(T node);

        public abstract string GetCaption(T node);
    }
}
