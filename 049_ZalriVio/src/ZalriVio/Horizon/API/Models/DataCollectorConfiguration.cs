/*
 * Holds the data collector's settings, and most of them start with default values.
 */
namespace ZalriVio.Horizon.API.Models
{
    public class DataCollectorConfiguration
    {
        public DataCollectorConfiguration()
        {
        }

        /// <summary>
        /// UserInfoCollect starts at zero and UrlConfigFolder at null, because neither has an
        /// initializer.
        /// </summary>
        public int Interval { get; set; } = 10;
        public int UserInfoCollect { get; set; }
        public int QueryCreatePageSize { get; set; } = 1000;
        public int MaxFailures { get; set; } = 3;
        public int MaxValidTime { get; set; } = 30;
        public int FaultyPeriod { get; set; } = 60;
        /// <summary>
        /// SSL errors are ignored unless this is set to false.
        /// </summary>
        public bool IgnoreSslErrors { get; set; } = true;
        public double MediumFrequency { get; set; } = 180;
        public double LowFrequency { get; set; } = 600;
        public double UagStatsFrequency { get; set; } = 30;
        public string UrlConfigFolder { get; set; }
    }
}
