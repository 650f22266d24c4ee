namespace CalnoRix.ZalriVio.Client.Records
{
    /// <summary>Names of process record properties.</summary>
    public static class ProcessRecord
    {
        public static class ProcessConstants
        {
            /// <summary>The property holding the process start time.</summary>
            public const string STARTTIME = "dtStartTime";
        }
    }
}
