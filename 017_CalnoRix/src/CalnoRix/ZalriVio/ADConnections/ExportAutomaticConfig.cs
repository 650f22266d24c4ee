/*
 * Holds the settings for automatic, scheduled exports per entity type and decides when an export
 * is due. ExportAutomaticConfig stores the schedule (selected weekdays, a daily time window, a
 * repeat interval) plus an export path and a retention period. ShouldExportNow combines these with
 * its own last-export time to approve at most one export per interval. DayOfTheWeekResolver
 * converts between DayOfWeek and the DayOfWeekSelection flags the schedule stores.
 * ExportAutomaticConfigCollection finds a config by entity type, and ExportAutomaticConfigList
 * keeps configs keyed by Key, guarding its own add, remove and snapshot methods with a private
 * lock.
 */
using CalnoRix.Configuration;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace CalnoRix.ZalriVio.ADConnections
{
    /// <summary>
    /// Data-contract serialization only includes members marked DataMember, so lastExportTime and
    /// EntityTypeEnum are not persisted.
    /// </summary>
    [Serializable, DataContract]
    public class ExportAutomaticConfig: IKeyedItem
    {
        public ExportAutomaticConfig()
        {
            // Each new instance gets a fresh Guid key that identifies it in keyed lists; the copy
            // constructor keeps the source's key instead.
            Key = Guid.NewGuid().ToString();

            // The %appdata% placeholder is stored literally; nothing here expands it.
            ExportPath = @"%appdata%\ZalriVio\Reports";

            EntityTypeEnum = eEntityType.Folder;

            // Every day flag is set, so a new config is active on all seven days.
            Days = DayOfWeekSelection.Sunday | DayOfWeekSelection.Monday | DayOfWeekSelection.Tuesday | DayOfWeekSelection.Wednesday | DayOfWeekSelection.Thursday | DayOfWeekSelection.Friday | DayOfWeekSelection.Saturday;
            Interval = 1;
            IntervalType = TimePeriodType.Hours;
            OldExportsPeriod = 7;
            PeriodType = TimePeriodType.Days;

            IsDeleteOlderThan = true;

            // ShouldExportNow uses only the time of day of StartTime and EndTime, so the default
            // window is 09:00 to 17:00 on any date.
            var currentTime = DateTime.Now.Date;
            StartTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 9, 0, 0);
            EndTime =  new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 17, 0, 0);
        }

        /// <summary>
        /// Copies every persisted setting from the source, Key included, but replaces the entity
        /// type. lastExportTime starts at its default, so the source's export history does not
        /// throttle the copy.
        /// </summary>
        public ExportAutomaticConfig(ExportAutomaticConfig exportAutomaticConfig, eEntityType entityType)
        {
            this.EntityTypeEnum = entityType;
            this.Key = exportAutomaticConfig.Key;
            this.Days = exportAutomaticConfig.Days;
            this.IsExportAutomatic = exportAutomaticConfig.IsExportAutomatic;
            this.StartTime = exportAutomaticConfig.StartTime;
            this.EndTime = exportAutomaticConfig.EndTime;
            this.Interval = exportAutomaticConfig.Interval;
            this.IntervalType = exportAutomaticConfig.IntervalType;
            this.ExportPath = exportAutomaticConfig.ExportPath;
            this.IsDeleteOlderThan = exportAutomaticConfig.IsDeleteOlderThan;
            this.OldExportsPeriod = exportAutomaticConfig.OldExportsPeriod;
            this.PeriodType = exportAutomaticConfig.PeriodType;
            this.IncludeAssociations = exportAutomaticConfig.IncludeAssociations;
        }

        /// <summary>
        /// Persisted as text so the enum is read back by name; EntityTypeEnum is the typed view
        /// over this string.
        /// </summary>
        [DataMember, XmlElement("EntityType")]
        public string EntityType { get; set; }

        [XmlElement("IsExportAutomatic"), DataMember]
        public bool IsExportAutomatic { get; set; }
        
        [XmlElement("Days"), DataMember]
        public DayOfWeekSelection Days { get; set; }
        
        [XmlElement("StartTime"), DataMember]
        public DateTime StartTime { get; set; }
        
        [XmlElement("EndTime"), DataMember]
        public DateTime EndTime { get; set; }

        [XmlElement("Interval"), DataMember]
        public int Interval { get; set; }
        
        [XmlElement("IntervalType"), DataMember]
        public TimePeriodType IntervalType { get; set; }
        
        [XmlElement("ExportPath"), DataMember]
        public string ExportPath { get; set; }
        
        [XmlElement("IsDeleteOlderThan"), DataMember]
        public bool IsDeleteOlderThan { get; set; }

        [XmlElement("OldExportsPeriod"), DataMember]
        public int OldExportsPeriod { get; set; }

        [XmlElement("PeriodType"), DataMember]
        public TimePeriodType PeriodType { get; set; }

        [XmlElement("Key"), DataMember]
        public string Key { get; set; }

        [XmlElement("IncludeAssociations"), DataMember]
        public bool IncludeAssociations { get; set; }

        [XmlIgnore]
        public eEntityType EntityTypeEnum
        {
            get
            {
                return GetEntityTypeEnum();
            }
            set
            {
                EntityType = value.ToString();
            }
        }

        /// <summary>
        /// Parses case-insensitively, so "folder" gives Folder; a null, empty or unrecognized
        /// string also falls back to Folder.
        /// </summary>
        eEntityType GetEntityTypeEnum()
        {
            if (Enum.TryParse<eEntityType>(EntityType, true, out var result))
            {
                return result;
            }

            return eEntityType.Folder;
        }


        /// <summary>
        /// Converts Interval using IntervalType, so 1 with Hours gives one hour; a period type
        /// other than Minutes, Hours or Days yields TimeSpan.MaxValue.
        /// </summary>
        public TimeSpan GetIntervalTime()
        {
            switch (IntervalType)
            {
                case TimePeriodType.Minutes: return TimeSpan.FromMinutes(Interval);
                case TimePeriodType.Hours: return TimeSpan.FromHours(Interval);
                case TimePeriodType.Days: return TimeSpan.FromDays(Interval);
                default: return TimeSpan.MaxValue;
            }
        }

        /// <summary>
        /// Does the same conversion for the retention period; the defaults of 7 and Days give seven
        /// days.
        /// </summary>
        public TimeSpan GetOldFilesAge()
        {
            switch (PeriodType)
            {
                case TimePeriodType.Minutes: return TimeSpan.FromMinutes(OldExportsPeriod);
                case TimePeriodType.Hours: return TimeSpan.FromHours(OldExportsPeriod);
                case TimePeriodType.Days: return TimeSpan.FromDays(OldExportsPeriod);
                default: return TimeSpan.MaxValue;
            }
        }

        /// <summary>
        /// Time of the last approved export, truncated to the minute. It is held only in memory and
        /// starts at DateTime.MinValue, so with ordinary intervals the first in-window call passes
        /// the interval check.
        /// </summary>
        DateTime lastExportTime;
        /// <summary>
        /// Returns true when today is selected, the current minute is inside the window and a full
        /// interval has passed since the last approval. A true result also records the current
        /// minute as the last export, so each call that returns true counts as an export.
        /// </summary>
        public bool ShouldExportNow()
        {
            // The day test uses the current calendar day, so in an overnight window the hours
            // after midnight need the following day to be selected.
            if ((Days & DayOfTheWeekResolver.Convert(DateTime.Now.DayOfWeek)) == DayOfWeekSelection.None)
            {
                return false;
            }

            var now = DateTime.Now;
            // Seconds and smaller units are dropped, so every comparison below works at minute
            // granularity.
            var today = new TimeSpan(0, now.Hour, now.Minute, 0, 0);
            var currentTime = now.Date.Add(today);
            // Puts the time-of-day parts of StartTime and EndTime onto today's date and ignores
            // the dates they were saved with.
            var minTime = now.Date.Add(StartTime.Subtract(StartTime.Date));
            var maxTime = now.Date.Add(EndTime.Subtract(EndTime.Date));

            // An end earlier than the start means the window crosses midnight. With 22:00 to
            // 06:00, a check at 12:00 is rejected, at 23:00 the end moves to 06:00 tomorrow, and
            // at 03:00 the start moves back to 22:00 yesterday.
            if (maxTime < minTime)
            {
                if (currentTime > maxTime && currentTime < minTime)
                {
                    return false;
                }

                if (currentTime >= minTime)
                {
                    maxTime = maxTime.AddDays(1);
                }
                else if (currentTime <= maxTime)
                {
                    minTime = minTime.AddDays(-1);
                }
            }

            // Both bounds are inclusive: with 09:00 to 17:00, a check at 17:00 passes and one at
            // 17:01 fails.
            if (currentTime < minTime || currentTime > maxTime)
            {
                return false;
            }

            var intervalTime = GetIntervalTime();
            // With a one-hour interval and the last export at 10:00, a check at 10:59 is rejected
            // and one at 11:00 passes.
            if (lastExportTime.Add(intervalTime) > currentTime)
            {
                return false;
            }

            lastExportTime = currentTime;

            return true;
        }

        /// <summary>
        /// Compares every persisted setting in turn, and two nulls count as equal. Key and
        /// ExportPath use culture-sensitive, case-sensitive comparison. Entity types are compared
        /// after parsing, so two different unparseable EntityType strings both count as Folder.
        /// lastExportTime is not compared.
        /// </summary>
        public static bool Equals(ExportAutomaticConfig settings1, ExportAutomaticConfig settings2)
        {
            if (settings1 == null && settings2 == null)
            {
                return true;
            }

            if ((settings1 == null && settings2 != null)
                || (settings1 != null && settings2 == null))
            {
                return false;
            }

            if (string.Compare(settings1.Key, settings2.Key) != 0)
            {
                return false;
            }

            if (settings1.EntityTypeEnum != settings2.EntityTypeEnum)
            {
                return false;
            }

            if (settings1.IsExportAutomatic != settings2.IsExportAutomatic)
            {
                return false;
            }

            if (settings1.Days != settings2.Days)
            {
                return false;
            }

            if (settings1.StartTime != settings2.StartTime)
            {
                return false;
            }

            if (settings1.EndTime != settings2.EndTime)
            {
                return false;
            }

            if (settings1.Interval != settings2.Interval)
            {
                return false;
            }

            if (settings1.IntervalType != settings2.IntervalType)
            {
                return false;
            }

            if (string.Compare(settings1.ExportPath, settings2.ExportPath) != 0)
            {
                return false;
            }

            if (settings1.IsDeleteOlderThan != settings2.IsDeleteOlderThan)
            {
                return false;
            }

            if (settings1.OldExportsPeriod != settings2.OldExportsPeriod)
            {
                return false;
            }

            if (settings1.PeriodType != settings2.PeriodType)
            {
                return false;
            }

            if (settings1.IncludeAssociations != settings2.IncludeAssociations)
            {
                return false;
            }

            return true;
        }  

        /// <summary>
        /// Supplies Key for the IKeyedItem contract.
        /// </summary>
        public string GetKey()
        {
            return Key;
        }
    }

    /// <summary>
    /// Translates between the DayOfWeek enum and the DayOfWeekSelection flags stored in Days.
    /// </summary>
    public static class DayOfTheWeekResolver
    {
        /// <summary>
        /// Days come out in DayOfWeek value order, Sunday through Saturday; None gives an empty
        /// list.
        /// </summary>
        public static List<DayOfWeek> FromFlagsToDaysOfWeek(DayOfWeekSelection flag)
        {
            var result = new List<DayOfWeek>();

            foreach (DayOfWeek day in Enum.GetValues(typeof(DayOfWeek)))
            {
                if ((Convert(day) & flag) != DayOfWeekSelection.None)
                {
                    result.Add(day);
                }
            }

            return result;
        }

        /// <summary>
        /// ORs each day's flag together; an empty list gives None, and a repeated day changes
        /// nothing.
        /// </summary>
        public static DayOfWeekSelection FromDaysOfWeekToFlags(List<DayOfWeek> days)
        {
            DayOfWeekSelection result = DayOfWeekSelection.None;

            foreach (DayOfWeek day in days)
            {
                var flag = Convert(day);
                result |= flag;
            }

            return result;
        }

        /// <summary>
        /// Maps a single flag to its day; None or a combination of flags returns
        /// (DayOfWeek)Int32.MaxValue, which matches no defined day.
        /// </summary>
        public static DayOfWeek Convert(DayOfWeekSelection flag)
        {
            switch (flag)
            {
                case DayOfWeekSelection.Sunday: return DayOfWeek.Sunday;
                case DayOfWeekSelection.Monday: return DayOfWeek.Monday;
                case DayOfWeekSelection.Tuesday: return DayOfWeek.Tuesday;
                case DayOfWeekSelection.Wednesday: return DayOfWeek.Wednesday;
                case DayOfWeekSelection.Thursday: return DayOfWeek.Thursday;
                case DayOfWeekSelection.Friday: return DayOfWeek.Friday;
                case DayOfWeekSelection.Saturday: return DayOfWeek.Saturday;
                default: return (DayOfWeek)Int32.MaxValue;
            }
        }
        /// <summary>
        /// Any value outside the seven defined days maps to None, which matches no selection.
        /// </summary>
        public static DayOfWeekSelection Convert(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Friday: return DayOfWeekSelection.Friday;
                case DayOfWeek.Monday: return DayOfWeekSelection.Monday;
                case DayOfWeek.Saturday: return DayOfWeekSelection.Saturday;
                case DayOfWeek.Sunday: return DayOfWeekSelection.Sunday;
                case DayOfWeek.Thursday: return DayOfWeekSelection.Thursday;
                case DayOfWeek.Tuesday: return DayOfWeekSelection.Tuesday;
                case DayOfWeek.Wednesday: return DayOfWeekSelection.Wednesday;
                default: return DayOfWeekSelection.None;
            }
        }
    }

    [Serializable]
    public class ExportAutomaticConfigCollection : System.Collections.ObjectModel.Collection<ExportAutomaticConfig>
    {
        public ExportAutomaticConfigCollection() : base()
        {
        }

        /// <summary>
        /// Scans linearly while locked on the collection itself and returns the first config with
        /// that entity type, or null if none matches.
        /// </summary>
        public ExportAutomaticConfig GetItemByEntityType(eEntityType type)
        {
            lock (this)
            {
                foreach (ExportAutomaticConfig arg in this)
                {
                    if (arg.EntityTypeEnum == type) return arg;
                }

                return null;
            }
        }
    }    

    /// <summary>
    /// Keyed by each config's Key; _guard serializes the methods declared here against each other.
    /// </summary>
    [Serializable(), DataContract]
    public class ExportAutomaticConfigList : KeyedConfigurationCollection<ExportAutomaticConfig>
    {
        private object _guard = new object();

        public ExportAutomaticConfigList() : base()
        {
        }

        /// <summary>
        /// Adds each config from an ExportAutomaticConfigCollection through Add, keyed by its Key,
        /// all under one lock.
        /// </summary>
        public void AddOldConfigToNewConfig(ExportAutomaticConfigCollection exportAutomaticConfigCollection)
        {
            lock (_guard)
            {
                foreach (var conf in exportAutomaticConfigCollection)
                {
                    this.Add(conf.Key, conf);
                }
            }
        }

        /// <summary>
        /// Builds an array sized from Count and fills it while the lock is held, so callers can
        /// iterate the result while the list keeps changing.
        /// </summary>
        public ExportAutomaticConfig[] GetItems()
        {
            lock (_guard)
            {
                ExportAutomaticConfig[] ret = null;
                ret = new ExportAutomaticConfig[Count];
                this.Values.CopyTo(ret, 0);
                return ret;
            }
        }

        public void ClearSafe()
        {
            lock (_guard)
            {
                this.Clear();
            }
        }

        /// <summary>
        /// Gets the source list's snapshot through GetItems, which takes the source's own guard
        /// while this list's guard is held, then adds each item through Add.
        /// </summary>
        public void AddRangeSafe(ExportAutomaticConfigList exportAutomaticConfigList)
        {
            lock (_guard)
            {
                var rec = exportAutomaticConfigList.GetItems();
                foreach (var item in rec)
                {
                    this.Add(item.Key, item);
                }
            }
        }

        /// <summary>
        /// Stores through the indexer keyed by Key, whereas AddRangeSafe and
        /// AddOldConfigToNewConfig use Add.
        /// </summary>
        public void AddSettings(ExportAutomaticConfig exportScheduleSettings)
        {
            lock (_guard)
            {
                this[exportScheduleSettings.Key] = exportScheduleSettings;
            }
        }

        public void RemoveSettings(string key)
        {
            lock (_guard)
            {
                // The ContainsKey check makes removing an absent key a no-op.
                if (ContainsKey(key))
                {
                    Remove(key);
                }
            }
        }

        /// <summary>
        /// Does the same indexer write as AddSettings for each item, all under one lock so no other
        /// guarded call can interleave.
        /// </summary>
        public void AddSettingsRange(List<ExportAutomaticConfig> settingsList)
        {
            lock (_guard)
            {
                foreach (var item in settingsList)
                {
                    this[item.Key] = item;
                }
            }
        }
    }
}
