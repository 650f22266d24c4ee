namespace ZalriVio.Horizon.API.Rest
{
    /// <summary>
    /// License usage figures of the connection servers; the highest connection usage gives the
    /// connection limit.
    /// </summary>
    public class ConnectionServerMonitorLicenseUsageMetrics
    {
        public UsageMetrics connection_highest_usage { get; set; }

        public class UsageMetrics
        {
            public int maxConnecions { get; set; }
        }
    }
}
