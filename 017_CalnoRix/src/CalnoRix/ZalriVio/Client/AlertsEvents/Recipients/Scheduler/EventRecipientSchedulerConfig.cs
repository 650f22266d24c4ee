/*
 * Configuration form of a recipient schedule: a keyed collection of AlertSchedulerConfig entries,
 * one per day name. ToScheduler rebuilds the runtime EventRecipientScheduler. SyncElement merges
 * another schedule into this one day by day over the seven AlertSchedulerDays names.
 */
using CalnoRix.Configuration;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.AlertsEvents.Recipients.Scheduler
{
    public class EventRecipientSchedulerConfig
    {
        private CalnoRix.Configuration.KeyedConfigurationCollection<AlertSchedulerConfig> _AlertSchedule = null;

        /// <summary>
        /// Starts with an empty collection, so ToScheduler and SyncElement can enumerate and look
        /// up days without a null check.
        /// </summary>
        public EventRecipientSchedulerConfig()
        {
            this._AlertSchedule = new CalnoRix.Configuration.KeyedConfigurationCollection<AlertSchedulerConfig>();
        }

        [CalnoRix.Configuration.ConfigElement(IsCollection = true)]
        public CalnoRix.Configuration.KeyedConfigurationCollection<AlertSchedulerConfig> AlertSchedule
        {
            get { return this._AlertSchedule; }
            set { this._AlertSchedule = value; }
        }

        public EventRecipientScheduler ToScheduler()
        {
            EventRecipientScheduler s = new EventRecipientScheduler();
            foreach (string day in this.AlertSchedule.Keys)
            {                
                // The stored uint is cast straight back to AlertSchedulerHours with no range
                // check.
                s.AddSchedule(day, (AlertSchedulerHours)this.AlertSchedule[day].Hour);
            }
            return s;
        }

        public EventRecipientSchedulerConfig Clone()
        {
            return CalnoRix.Configuration.ConfigManager.CloneElement(this);
        }

        /// <summary>
        /// Only these seven day names are merged; entries under any other key are left as they are.
        /// </summary>
        public void SyncElement(EventRecipientSchedulerConfig other)
        {
            SynchronizeFor(AlertSchedulerDays.SUNDAY, other);
            SynchronizeFor(AlertSchedulerDays.MONDAY, other);
            SynchronizeFor(AlertSchedulerDays.TUESDAY, other);
            SynchronizeFor(AlertSchedulerDays.WEDNESDAY, other);
            SynchronizeFor(AlertSchedulerDays.THURSDAY, other);
            SynchronizeFor(AlertSchedulerDays.FRIDAY, other);
            SynchronizeFor(AlertSchedulerDays.SATURDAY, other);
        }

        /// <summary>
        /// Mirrors other for one day: it updates our hour in place, clones a missing entry, or
        /// removes ours if other lacks the day. Example: this {MONDAY: 3, FRIDAY: 4} against other
        /// {MONDAY: 5, SUNDAY: 7} leaves MONDAY at 5, adds a clone of SUNDAY and removes FRIDAY.
        /// </summary>
        private void SynchronizeFor(string day, EventRecipientSchedulerConfig other)
        {
            AlertSchedulerConfig oAsch;
            if (other.AlertSchedule.TryGetValue(day, out oAsch))
            {
                AlertSchedulerConfig ourAsch;
                if (this.AlertSchedule.TryGetValue(day, out ourAsch))
                {
                    ourAsch.Hour = oAsch.Hour;
                }
                else
                {
                    // Cloned so the two schedules never share an entry object.
                    AlertSchedule[day] = oAsch.Clone();
                }
            }
            else
            {
                if (this.AlertSchedule.ContainsKey(day))
                    this.AlertSchedule.Remove(day);
            }
        }
    }
}
