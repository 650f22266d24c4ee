namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// How a multi-value index splits a field value into its keys.
    /// </summary>
    public enum IndexDelimiterSpliter
    {
        None,
        Comma,
    }
}
