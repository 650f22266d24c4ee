namespace CalnoRix.ZalriVio
{
    /// <summary>
    /// How an active window rule matches a title; sent to the agents as its number.
    /// </summary>
    public enum ActiveWindowRuleType
    {
        Wildcard,
        Regex
    }
}
