/*
 * Configuration form of one recipient: a user name, the medium as a ushort and a nested schedule
 * element, keyed by RecipientId. It converts to and from the runtime EventRecipient, turning the
 * enum medium into a number and the scheduler into EventRecipientSchedulerConfig. SyncElement
 * merges another copy in place and reaches down into the schedule.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AlertsEvents.Recipients
{
    public class EventRecipientConfig : CalnoRix.Configuration.IKeyedItem
    {
        private string _RecipientId = null;
        private string _ZalriVioUser = null;
        private ushort _Medium = 0;
        private Scheduler.EventRecipientSchedulerConfig _Schedule = null;

        /// <summary>
        /// Creates an empty schedule, so ToEventRecipient and SyncElement have a Schedule to work
        /// on even when none was assigned. RecipientId stays null until it is set.
        /// </summary>
        public EventRecipientConfig()
        {
            this._Schedule = new Scheduler.EventRecipientSchedulerConfig();
        }

        public EventRecipientConfig(string user, EventRecipientsMedium medium, Scheduler.EventRecipientScheduler schedule)
        {
            this.ZalriVioUser = user;
            // The medium enum is stored by its underlying number; Convert throws OverflowException
            // for a value outside the UInt16 range.
            this.Medium = Convert.ToUInt16(medium);
            this.Schedule = schedule.ToSchedulerConfig();
            // A new GUID is drawn here. Callers converting an existing recipient overwrite it with
            // that recipient's own id.
            this.RecipientId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// ID of the recipient for recording purposes
        /// </summary>
        [CalnoRix.Configuration.ConfigAttribute(IsCollectionKey = true)]
        public string RecipientId
        {
            get { return this._RecipientId; }
            set { this._RecipientId = value; }
        }

        [CalnoRix.Configuration.ConfigAttribute()]
        public string ZalriVioUser
        {
            get { return this._ZalriVioUser; }
            set { this._ZalriVioUser = value; }
        }

        [CalnoRix.Configuration.ConfigAttribute()]
        public ushort Medium
        {
            get { return this._Medium; }
            set { this._Medium = value; }
        }

        [CalnoRix.Configuration.ConfigElement(Category = "EventRecipientConfigSchedule")]
        public Scheduler.EventRecipientSchedulerConfig Schedule
        {
            get { return this._Schedule; }
            set { this._Schedule = value; }
        }

        /// <summary>
        /// Casting the stored ushort back to EventRecipientsMedium does no range check. The runtime
        /// constructor draws a new GUID, so the config id is copied over it.
        /// </summary>
        public EventRecipient ToEventRecipient()
        {
            var o = new EventRecipient(this.ZalriVioUser, (EventRecipientsMedium)this.Medium, this.Schedule.ToScheduler());
            o.RecipientId = this.RecipientId;
            return o;
        }

        public EventRecipientConfig Clone()
        {
            return CalnoRix.Configuration.ConfigManager.CloneElement(this);
        }

        /// <summary>
        /// Merges other into this instance without touching RecipientId, the key. The user name
        /// changes only when it differs ignoring case, so "Admin" against "ADMIN" keeps "Admin".
        /// The medium is copied outright, and the schedule is merged day by day.
        /// </summary>
        public void SyncElement(EventRecipientConfig other)
        {
            if (string.Compare(this.ZalriVioUser, other.ZalriVioUser, true) != 0)
                this.ZalriVioUser = other.ZalriVioUser;

            this.Medium = other.Medium;
            this.Schedule.SyncElement(other.Schedule);            
        }

        #region IKeyedItem Members

        public string GetKey()
        {
            return this.RecipientId;
        }

        #endregion
    }
}
