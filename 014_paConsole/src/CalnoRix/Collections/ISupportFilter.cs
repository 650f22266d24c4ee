namespace CalnoRix.Collections
{
    /// <summary>
    /// An item that a list's text filter can keep or drop: Satisfies says whether it matches.
    /// </summary>
    public interface ISupportFilter
    {
        bool Satisfies(string filter);
    }
}
