/*
 * Stores one day's entry of an incident schedule as two raw numbers, a day-of-week number and an
 * hour value, with enum-typed views over each for export and audit translators for display. The
 * day number, as a string, is the collection key, and Synchronize copies both fields from another
 * entry.
 */
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Incidents;
using System;

namespace CalnoRix.ZalriVio.Client.ScheduleElements
{
    public class IncidentScheduleItemConfig : IKeyedItem
    {
        public IncidentScheduleItemConfig() : base()
        {

        }
        public IncidentScheduleItemConfig(int day, uint hour) : base()
        {
            Day = day;
            Hour = hour;
        }
        [ConfigAttribute(AuditValTranslator = typeof(EnumValTranslator<global::ZalriVio.Common.Enums.IncidentScheduleHour>))]
        public uint Hour { get; set; }

        [IncludeIntoTriggersExport()]
        public global::ZalriVio.Common.Enums.IncidentScheduleHour HourEnum { get { return (global::ZalriVio.Common.Enums.IncidentScheduleHour)Hour; }  set { Hour = (uint)value; } }

        [ConfigAttribute(NotNull = true, IsCollectionKey = true, AuditValTranslator = typeof(EnumValTranslator<DayOfWeek>), AuditOnUpdate = true)]
        /// <summary>
        /// System.DayOfWeek cast to int
        /// </summary>
        public int  Day { get; set; }
        [IncludeIntoTriggersExport()]
        public System.DayOfWeek DayEnum { get { return (System.DayOfWeek)Day; }  set { Day = (int)value; } }

        public string GetKey()
        {
            return Day.ToString();
        }

        public void Synchronize(IncidentScheduleItemConfig newSchedule)
        {
            if (Hour != newSchedule.Hour)
                Hour = newSchedule.Hour;
            if (Day != newSchedule.Day)
                Day = newSchedule.Day;
        }
    }
}
