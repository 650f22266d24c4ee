namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    /// <summary>
    /// Ensures that we only use one type of fieldBuilder for each column in the schema
    /// </summary>
    [System.Flags] // works like flag in health_factor_map.json file
    public enum DataFieldBuilderType : uint
    {
        Empty = 0,
        Default = 1,
        /// <summary>
        /// PerfData is 2; combined with Default the value is 3.
        /// </summary>
        PerfData = 1 << 1
    }
}
