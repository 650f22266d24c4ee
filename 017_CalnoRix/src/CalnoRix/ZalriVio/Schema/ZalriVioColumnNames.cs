namespace CalnoRix.ZalriVio.Schema
{
    /// <summary>
    /// Names of schema columns that the counter builders name.
    /// </summary>
    public static class ZalriVioColumnNames
    {
        public const string ConnectorStatus = "ConnectorStatus";
        public const string VersionState = "VersionState";
        public const string Level = "Level";
        public const string CPU = "CPU";
        public const string AppLoadTime = "AppLoadTime";
    }
}
