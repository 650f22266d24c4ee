namespace CalnoRix.ZalriVio.Schema.Adapters
{
    /// <summary>
    /// Asks a counter property to take a value and a tag, without sending a whole PerfData.
    /// </summary>
    public class PerfCounterUpdateRequest
    {
        public static readonly PerfCounterUpdateRequest NA = new PerfCounterUpdateRequest(0f, Performance.PerfData.NA.Tag);

        public static readonly PerfCounterUpdateRequest ERR = new PerfCounterUpdateRequest(0f, Performance.PerfData.ERR.Tag);

        public PerfCounterUpdateRequest(float value)
            : this(value, null)
        {
        }

        public PerfCounterUpdateRequest(float value, string tag)
        {
            Value = value;
            Tag = tag;
        }

        public float Value { get; private set; }

        public string Tag { get; private set; }
    }
}
