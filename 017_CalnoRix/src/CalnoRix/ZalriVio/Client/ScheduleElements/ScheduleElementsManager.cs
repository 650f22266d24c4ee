/*
 * Keeps the collection of user-defined incident schedules keyed by schedule ID and answers lookups
 * on it. Synchronize merges an incoming schedule only into an existing one with the same ID;
 * unknown IDs are ignored, so a new schedule must first go through Add. The methods that check
 * whether now is in a schedule, get minimum hours and get display names look in the stored
 * collection first. IsInSchedule then asks AlertsFactory.Current, and IsInSchedule and
 * GetScheduleFriendlyName then fall back to built-in schedules on IncidentSchedule.
 */
using CalnoRix.Configuration;
using CalnoRix.ZalriVio.Client.Auditing;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.ScheduleElements
{
    public class ScheduleElementsManager
    {
        public ScheduleElementsManager()
        {
            Schedules = new KeyedConfigurationCollection<IncidentScheduleConfig>();
        }

        /// <summary>
        /// Each read creates a new, empty manager, with no schedules seeded.
        /// </summary>
        public static ScheduleElementsManager Default
        {
            get
            {
                return new ScheduleElementsManager();
            }
        }

        [ConfigElement(Category = "ScheduleElements", IsCollection = true)]
        public KeyedConfigurationCollection<IncidentScheduleConfig> Schedules { get; set; }

        public static readonly string UnkownScheduleDisplayName = "<Unknown>";

        public void Synchronize(IncidentScheduleConfig newIncidentScheduleConfig)
        {
            IncidentScheduleConfig existingIncidentScheduleConfig;
            if (Schedules.TryGetValue(newIncidentScheduleConfig.GetKey(), out existingIncidentScheduleConfig))
            {
                // This name comparison is case-sensitive, so a change only in letter case is still
                // copied.
                if (string.Compare(existingIncidentScheduleConfig.FriendlyName, newIncidentScheduleConfig.FriendlyName) != 0)
                {
                    existingIncidentScheduleConfig.FriendlyName = newIncidentScheduleConfig.FriendlyName;
                }
                synchronizeSchedules(existingIncidentScheduleConfig.IncidentSchedules,newIncidentScheduleConfig.IncidentSchedules);
            }

        }

        public void Synchronize(IncidentSchedule newIncidentSchedule)
        {
            var newIncidentScheduleConfig = newIncidentSchedule.GetConfigItem();
            Synchronize(newIncidentScheduleConfig);
        }

        /// <summary>
        /// Matching day keys are updated in place, keys found only in newSchedules are added, and
        /// keys found only in existingSchedule are removed once enumeration has finished.
        /// </summary>
        private void synchronizeSchedules(KeyedConfigurationCollection<IncidentScheduleItemConfig> existingSchedule, KeyedConfigurationCollection<IncidentScheduleItemConfig> newSchedules)
        {
            var itemsToRemove = new List<IncidentScheduleItemConfig>();
            foreach (var configItem in existingSchedule.Values)
            {
                IncidentScheduleItemConfig newItemConfig;
                if (newSchedules.TryGetValue(configItem.GetKey(), out newItemConfig))
                {
                    configItem.Synchronize(newItemConfig);
                }
                else
                {
                    itemsToRemove.Add(configItem);
                }
            }
            foreach (IncidentScheduleItemConfig newScheduleItem in newSchedules.Values)
            {
                if (!existingSchedule.ContainsKey(newScheduleItem.GetKey()))
                {
                    existingSchedule.Add(newScheduleItem);
                }
            }
            foreach (var itemToRemove in itemsToRemove)
            {
                var removed=existingSchedule.Remove(itemToRemove.GetKey());
            }
        }

        /// <summary>
        /// Adding an ID that already exists is skipped silently; the stored config is kept and not
        /// replaced.
        /// </summary>
        public void Add(IncidentScheduleConfig scheduleConfig)
        {
            IncidentScheduleConfig existingIncidentScheduleConfig;
            if (!Schedules.TryGetValue(scheduleConfig.GetKey(), out existingIncidentScheduleConfig))
            {
                Schedules.Add(scheduleConfig);
            }
        }

        /// <summary>
        /// Both Remove overloads look up the key first, so an absent ID does nothing.
        /// </summary>
        public void Remove(IncidentScheduleConfig scheduleConfig)
        {
            IncidentScheduleConfig existingIncidentScheduleConfig;
            if (Schedules.TryGetValue(scheduleConfig.GetKey(), out existingIncidentScheduleConfig))
            {
                Schedules.Remove(scheduleConfig.GetKey());
            }
        }

        public void Remove(string scheduleConfigId)
        {
            IncidentScheduleConfig existingIncidentScheduleConfig;
            if (Schedules.TryGetValue(scheduleConfigId, out existingIncidentScheduleConfig))
            {
                var removed= Schedules.Remove(scheduleConfigId);
            }
        }

        /// <summary>
        /// Returns false only for a null or empty ID, or for a resolved schedule that excludes the
        /// current time. An ID that resolves to nothing returns true; for example, an unknown ID
        /// "x" leaves sched null and yields true.
        /// </summary>
        public bool IsInSchedule(string scheduleId)
        {
            if (string.IsNullOrEmpty(scheduleId))
                return false;
            IncidentSchedule sched = null;
            IncidentScheduleConfig scheduleConfig;
            if (Schedules.TryGetValue(scheduleId, out scheduleConfig))
            {
                sched = new IncidentSchedule(scheduleConfig);
            }
            else if (!AlertsFactory.Current.TryGetSchedule(scheduleId, out sched))
            {
                if (string.Compare(IncidentSchedule.AllDays.ID, scheduleId, true) == 0)
                {
                    sched = IncidentSchedule.AllDays;
                }
                else if (string.Compare(IncidentSchedule.Weekdays.ID, scheduleId, true) == 0)
                {
                    sched = IncidentSchedule.Weekdays;
                }
                else if (string.Compare(IncidentSchedule.Weekends.ID, scheduleId, true) == 0)
                {
                    sched = IncidentSchedule.Weekends;
                }
            }
            if (sched != null)
                return sched.InSchedule(DateTime.Now);
            return true;
        }

        /// <summary>
        /// Only stored schedules are consulted; built-in schedules, unknown IDs and empty IDs all
        /// give 0.
        /// </summary>
        public int GetMinHoursInDay(string scheduleId)
        {
            if (string.IsNullOrEmpty(scheduleId))
                return 0;
            IncidentScheduleConfig scheduleConfig;
            if (Schedules.TryGetValue(scheduleId, out scheduleConfig))
            {
                return scheduleConfig.GetMinHoursInDay();
            }
            return 0;
        }

        /// <summary>
        /// Resolution order is the stored collection, then the four built-ins by case-insensitive
        /// ID, then the "&lt;Unknown&gt;" placeholder, which is also returned for a null or empty
        /// ID.
        /// </summary>
        internal string GetScheduleFriendlyName(string scheduleId)
        {
            if (string.IsNullOrEmpty(scheduleId))
                return UnkownScheduleDisplayName;
            IncidentScheduleConfig scheduleConfig;
            if (Schedules.TryGetValue(scheduleId, out scheduleConfig))
            {
                return scheduleConfig.FriendlyName;
            }
            else if (string.Compare(IncidentSchedule.AllDays.ID, scheduleId, true) == 0)
            {
                return IncidentSchedule.AllDays.FriendlyName;
            }
            else if (string.Compare(IncidentSchedule.Weekdays.ID, scheduleId, true) == 0)
            {
                return IncidentSchedule.Weekdays.FriendlyName;
            }
            else if (string.Compare(IncidentSchedule.Weekends.ID, scheduleId, true) == 0)
            {
                return IncidentSchedule.Weekends.FriendlyName;
            }
            else if (string.Compare(IncidentSchedule.NonWorkingHours.ID, scheduleId, true) == 0)
            {
                return IncidentSchedule.NonWorkingHours.FriendlyName;
            }
            return UnkownScheduleDisplayName;
        }
    }

}
