namespace WelteRel.API.Models
{
    /// <summary>
    /// How often, in seconds, the scheduler runs each kind of collection; zero or less turns that
    /// kind off.
    /// </summary>
    public class MonitorDataSchedulerConfig
    {
        /// <summary>
        /// A full reload every hour, a partial one every fifteen minutes, an incremental update
        /// every minute and a validation every five minutes.
        /// </summary>
        public static MonitorDataSchedulerConfig Default => new MonitorDataSchedulerConfig
        {
            FullReloadIntervalInSec = 3600,
            PartialReloadIntervalInSec = 900,
            IncrementalUpdateIntervalInSec = 60,
            ValidateIntervalInSec = 300
        };

        public int FullReloadIntervalInSec { get; set; }

        public int PartialReloadIntervalInSec { get; set; }

        public int IncrementalUpdateIntervalInSec { get; set; }

        public int ValidateIntervalInSec { get; set; }
    }
}
