namespace CalnoRix.ZalriVio.RealTimeStats.Contracts
{
    /// <summary>
    /// One reported value of a record: a property, or a performance counter with its tag.
    /// </summary>
    public class RealTimeStatsColumn
    {
        public RealTimeStatsColumn()
        {
        }

        public RealTimeStatsColumn(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public RealTimeStatsColumn(string name, string value, string tag) : this(name, value)
        {
            Tag = tag;
        }

        public string Name { get; set; }

        public string Value { get; set; }

        public string Tag { get; set; }
    }
}
