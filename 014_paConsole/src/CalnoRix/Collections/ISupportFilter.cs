namespace CalnoRix.Collections
{
    /// <summary>
    /// An item that a list's text filter can keep or drop: Satisfies says whether it matches.
    /// </summary>
    public interface ISupportFilter
    {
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
