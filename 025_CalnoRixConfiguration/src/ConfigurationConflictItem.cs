namespace CalnoRix.Configuration
{
    /// <summary>
    /// One element of a unique conflict: its settings object and the version it was last updated at.
    /// </summary>
    public class ConfigurationConflictItem
    {
        public ConfigurationConflictItem(ConfigurationElementInfo elementInfo, string restrictionId)
        {
            ElementInfo = elementInfo;
            RestrictionId = restrictionId;
        }

        public ConfigurationElementInfo ElementInfo { get; }

        public string RestrictionId { get; }

        public object ConfigurationObject => ElementInfo.Instance;

        public long LastUpdateVersion => ElementInfo.Element == null ? 0 : ElementInfo.Element.Version;
    }
}
