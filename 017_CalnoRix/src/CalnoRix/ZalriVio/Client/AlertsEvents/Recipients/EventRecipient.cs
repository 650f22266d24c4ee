/*
 * Runtime form of one alert recipient: a user, a delivery medium and a weekly schedule, identified
 * by a GUID string and convertible to EventRecipientConfig.
 */
using System;

namespace CalnoRix.ZalriVio.Client.AlertsEvents.Recipients
{
    public class EventRecipient
    {
        private string _RecipientId = null;
        private string _ZalriVioUser = null;
        private Scheduler.EventRecipientScheduler _Schedule;

        /// <summary>
        /// Always assigns a new GUID. Code that rebuilds an existing recipient, such as
        /// EventRecipientConfig.ToEventRecipient, overwrites RecipientId afterwards so the id
        /// survives the round trip.
        /// </summary>
        public EventRecipient(string user, EventRecipientsMedium medium, Scheduler.EventRecipientScheduler schedule)
        {
            this.ZalriVioUser = user;
            this.Medium = medium;
            this.Schedule = schedule;
            this.RecipientId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// ID of the recipient for recording purposes
        /// </summary>
        public string RecipientId
        {
            get { return this._RecipientId; }
            set { this._RecipientId = value; }
        }

        public string ZalriVioUser
        {
            get { return this._ZalriVioUser; }
            set { this._ZalriVioUser = value; }
        }

        public EventRecipientsMedium Medium { get; set; }

        public Scheduler.EventRecipientScheduler Schedule
        {
            get { return this._Schedule; }
            set { this._Schedule = value; }
        }

        public EventRecipientConfig ToEventRecipientConfig()
        {
            // The config constructor draws its own GUID and calls ToSchedulerConfig on the
            // schedule, so Schedule must not be null. The config's id is then replaced to match
            // this recipient.
            var cfg = new EventRecipientConfig(this.ZalriVioUser, this.Medium, this.Schedule);
            // insert recipient id manually, even though we don't have use to this right now
            cfg.RecipientId = this.RecipientId;
            return cfg;
        }
    }
}
