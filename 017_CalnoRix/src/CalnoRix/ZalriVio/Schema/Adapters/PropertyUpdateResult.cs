namespace CalnoRix.ZalriVio.Schema.Adapters
{
    /// <summary>
    /// The outcome of updating one property: whether it changed, and its new and old values.
    /// </summary>
    public class PropertyUpdateResult
    {
        public static readonly PropertyUpdateResult NoUpdate = new PropertyUpdateResult();

        private PropertyUpdateResult()
        {
        }

        public PropertyUpdateResult(object newValue)
            : this(newValue, null)
        {
        }

        public PropertyUpdateResult(object newValue, object oldValue)
        {
            HasUpdate = true;
            NewValue = newValue;
            OldValue = oldValue;
        }

        public bool HasUpdate { get; private set; }

        public object NewValue { get; private set; }

        public object OldValue { get; private set; }
    }
}
