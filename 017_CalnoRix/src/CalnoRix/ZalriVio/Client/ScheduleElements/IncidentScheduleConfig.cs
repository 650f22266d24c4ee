/*
 * Represents a named incident schedule as a collection of per-day hour values, keyed by the
 * day-of-week number. Its string ID serves as its collection key and as its audit object id. A
 * schedule is built either empty or from a day-to-hour dictionary. Synchronize merges another
 * instance into this one in place: when the IDs match (ignoring case) the day entries are merged,
 * and otherwise the ID and the whole day collection are replaced. The minimum hours per day come
 * from handing this config to IncidentSchedule.
 */
using CalnoRix.Collections;
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Auditing;
using CalnoRix.ZalriVio.Incidents;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ScheduleElements
{
    public class IncidentScheduleConfig : IKeyedItem, IConfigurationAuditElement
    {

        public IncidentScheduleConfig()
        {
            IncidentSchedules = new KeyedConfigurationCollection<IncidentScheduleItemConfig>();
        }

        /// <summary>
        /// Each day is stored under the decimal string of its DayOfWeek number, so Monday goes
        /// under "1", matching IncidentScheduleItemConfig.GetKey. Every call assigns a fresh GUID
        /// as the ID.
        /// </summary>
        public IncidentScheduleConfig(Dictionary<DayOfWeek, global::ZalriVio.Common.Enums.IncidentScheduleHour> schedule, string friendlyName) : this()
        {
            foreach (var daySchedule in schedule)
            {
                IncidentSchedules[((int)daySchedule.Key).ToString()] = new IncidentScheduleItemConfig((int)daySchedule.Key, (uint)daySchedule.Value);
            }
            ID = Guid.NewGuid().ToString();
            FriendlyName = friendlyName;
        }

        [ConfigElement(AuditName = "Day Schedule", IsCollection = true)]
        [IncludeIntoTriggersExport()]
        public KeyedConfigurationCollection<IncidentScheduleItemConfig> IncidentSchedules { get; set; }

        [IncludeIntoTriggersExport()]
        [ConfigAttribute(NotNull = true, IsCollectionKey = true, IsShouldAudit = false)]
        public string ID { get; set; }

        [IncludeIntoTriggersExport()]
        [ConfigAttribute(AuditOnUpdate = true, AuditName = "Name")]
        public string FriendlyName { get; set; }

        internal int GetMinHoursInDay()
        {
            var schedule = new IncidentSchedule(this);
            return schedule.GetMinimumSetHourCount();
        }

        public void Synchronize(IncidentScheduleConfig other)
        {
            // When the IDs differ, the other instance's collection object is assigned rather than
            // copied, so both instances then share it.
            if (string.Compare(ID, other.ID, true) == 0)
            {
                synchronizeSchedules(other);
            }
            else
            {
                ID = other.ID;
                IncidentSchedules = other.IncidentSchedules;
            }
            // The name is copied only when it differs other than by letter case.
            if (string.Compare(FriendlyName, other.FriendlyName, true) != 0)
            {
                FriendlyName = other.FriendlyName;
            }
        }

        /// <summary>
        /// Updates days present in both collections, adds days found only in the new config, and
        /// removes days missing from it. Removals are collected during the first loop and applied
        /// at the end, so the collection isn't changed while its Values are enumerated. Example:
        /// existing days {1,2} and new days {2,3} give day 2 updated, day 3 added and day 1
        /// removed.
        /// </summary>
        private void synchronizeSchedules(IncidentScheduleConfig newIncidentScheduleConfig)
        {
            var newItems = new List<IncidentScheduleItemConfig>();
            foreach (var configItem in IncidentSchedules.Values)
            {
                IncidentScheduleItemConfig newItemConfig;
                if (newIncidentScheduleConfig.IncidentSchedules.TryGetValue(configItem.GetKey(), out newItemConfig))
                {
                    configItem.Synchronize(newItemConfig);
                }
                else
                {
                    newItems.Add(configItem);
                }
            }
            foreach (IncidentScheduleItemConfig newScheduleItem in newIncidentScheduleConfig.IncidentSchedules.Values)
            {
                if (!IncidentSchedules.ContainsKey(newScheduleItem.GetKey()))
                {
                    IncidentSchedules.Add(newScheduleItem);
                }
            }
            foreach (var newItem in newItems)
            {
                IncidentSchedules.Remove(newItem.GetKey());
            }
        }

        #region IKeyedItem Members

        public string GetKey()
        {
            return ID;
        }

        #endregion

        #region IConfigurationAuditElement Members

        public string ObjectGuid
        {
            get { return this.ID; }
        }

        public string Type
        {
            get { return "Schedule"; }
        }

        public string ObjectPath
        {
            get { return ""; }
        }

        public string ObjectType
        {
            get { return "Settings"; }
        }

        public string sName
        {
            get { return FriendlyName; }
        }

        #endregion
    }
}
