namespace CalnoRix.ZalriVio.Client.Cache
{
    /// <summary>The kinds of change the activity cache collects.</summary>
    public enum UpdateKind
    {
        Entity,
        Field,
        CounterTag,
        Channel
    }
}
