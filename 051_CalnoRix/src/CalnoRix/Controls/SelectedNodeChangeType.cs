namespace CalnoRix.Controls
{
    /// <summary>
    /// How a tree's selection changed: nodes added to it, removed from it, or the whole selection
    /// replaced.
    /// </summary>
    public enum SelectedNodeChangeType
    {
        Add,
        Remove,
        Reset
    }
}
