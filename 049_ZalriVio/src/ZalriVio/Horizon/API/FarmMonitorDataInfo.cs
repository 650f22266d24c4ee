namespace ZalriVio.Horizon.API
{
    /// <summary>
    /// Details about the farm or pool status
    /// </summary>
    public class FarmMonitorDataInfo
    {
        /// <summary>
        /// ID of the farm or pool
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// status of the farm or pool
        /// </summary>
        public string Status { get; set; }
    }
}
