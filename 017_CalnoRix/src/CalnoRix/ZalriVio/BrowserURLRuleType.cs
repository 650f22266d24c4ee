namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// How a browser URL rule matches; sent to the agents as its number.
    /// </summary>
    public enum BrowserURLRuleType
    {
        None,
        DataField,
        DataPattern,
        Range,
        Regex
    }
}
