/*
 * Day-name strings that serve as schedule keys. EventRecipientSchedulerConfig.SyncElement merges
 * exactly these seven and ignores any other key.
 */
namespace CalnoRix.ZalriVio.Client.AlertsEvents.Recipients.Scheduler
{
    public class AlertSchedulerDays
    {
        public const string SUNDAY = "SUNDAY";
        public const string MONDAY = "MONDAY";
        public const string TUESDAY = "TUESDAY";
        public const string WEDNESDAY = "WEDNESDAY";
        public const string THURSDAY = "THURSDAY";
        public const string FRIDAY = "FRIDAY";
        public const string SATURDAY = "SATURDAY";
    }
}
