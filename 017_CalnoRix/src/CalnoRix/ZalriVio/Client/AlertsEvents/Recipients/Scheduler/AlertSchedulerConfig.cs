/*
 * One day's entry in a recipient schedule: a day name used as the collection key, and an hour
 * value holding an AlertSchedulerHours number as uint. EventRecipientScheduler creates these in
 * ToSchedulerConfig, and EventRecipientSchedulerConfig reads and merges them by day.
 */
namespace CalnoRix.ZalriVio.Client.AlertsEvents.Recipients.Scheduler
{
    public class AlertSchedulerConfig : CalnoRix.Configuration.IKeyedItem
    {
        private uint _Hour;
        private string _Day;        

        public AlertSchedulerConfig()
        { }

        public AlertSchedulerConfig(string day, uint hour)
        {
            this.Hour = hour;
            this.Day = day;
        }

        [CalnoRix.Configuration.ConfigAttribute()]
        public uint Hour
        {
            get { return this._Hour; }
            set { this._Hour = value; }
        }

        /// <summary>
        /// Must use day name as key so it will be unique
        /// </summary>
        [CalnoRix.Configuration.ConfigAttribute(IsCollectionKey = true)]
        public string Day
        {
            get { return this._Day; }
            set { this._Day = value; }
        }

        #region IKeyedItem Members

        /// <summary>
        /// Returns the day name, so a schedule holds at most one entry per day string.
        /// </summary>
        public string GetKey()
        {
            return this.Day;
        }

        #endregion

        public AlertSchedulerConfig Clone()
        {
            return CalnoRix.Configuration.ConfigManager.CloneElement(this);
        }
    }
}
