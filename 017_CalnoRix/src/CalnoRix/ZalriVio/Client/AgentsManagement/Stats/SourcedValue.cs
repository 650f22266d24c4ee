namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    /// <summary>
    /// A value together with the source it was reported by, such as a session and the broker type
    /// that reported it.
    /// </summary>
    public class SourcedValue<TValue, TSource>
    {
        public readonly TSource source;

        public SourcedValue(TValue value, TSource source)
        {
            Value = value;
            this.source = source;
        }

        public TValue Value { get; }
    }
}
