namespace CalnoRix.Configuration
{
    /// <summary>
    /// The unique key an element gives for one of its restrictions.
    /// </summary>
    public class UniqueElementEntry
    {
        public UniqueElementEntry(string key, RestrictionInfo restriction, ConfigurationElementInfo elementInfo)
        {
            Key = key;
            Restriction = restriction;
            ElementInfo = elementInfo;
        }

        public string Key { get; }

        public RestrictionInfo Restriction { get; }

        public ConfigurationElementInfo ElementInfo { get; }

        public string Path => ElementInfo.Path;
    }
}
