namespace CalnoRix.Collections
{
    /// <summary>
    /// An item of a list that can be filtered by a search text.
    /// </summary>
    public interface ISupportFilter
    {
        /// <summary>
        /// Whether the item matches the filter text.
        /// </summary>
        bool Satisfies(string filter);
    }
}
