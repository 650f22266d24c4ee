using System;
using System.Linq;
using CalnoRix.Configuration;
using CalnoRix.Core.Auditing;
using CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers;
using CalnoRix.ZalriVio.Client.Incidents.ScheduledTriggers.ScheduledPropertiesModel;
using CalnoRix.ZalriVio.Incidents;
using ZalriVio.Common.Enums;
using eDateInternalFlags = ZalriVio.Common.Enums.eDateInternalFlags;

namespace CalnoRix.ZalriVio.Client
{
    /// <summary>
    /// A scheduled trigger's settings: the kind of schedule (one time, per minute, daily, weekly,
    /// monthly), when it starts and ends, its interval, and the days, weeks and months it runs on.
    /// The enumerations are stored as numbers (the months, weeks and days of a month as flags).
    /// </summary>
    public class ScheduleTriggerSettings
    {
        /// <summary>The months of a year, numbered as the calendar numbers them.</summary>
        public enum eMonthsEnum
        {
            January = 1, February, March, April, May, June, July, August, September, October, November, December
        }

        /// <summary>The weeks of a month, numbered from the first; Last stands for the month's last week.</summary>
        public enum eWeeksEnum
        {
            First = 1, Second, Third, Fourth, Fifth, Sixth, Last
        }

        /// <summary>The days of a week as flags, Sunday the lowest bit, so several days combine.</summary>
        [Flags]
        public enum eDayOfWeek
        {
            None = 0, Sunday = 0x1, Monday = 0x2, Tuesday = 0x4, Wednesday = 0x8, Thursday = 0x10, Friday = 0x20, Saturday = 0x40
        }

        /// <summary>The days of a month, numbered from the first; Last and All stand apart from the numbers.</summary>
        public enum eDateInternalEnum
        {
            None = 0,
            one, Two, Three, Four, Five, Six, Seven, Eight, Nine, Ten,
            Eleven, Twelve, Thirteen, Fourteen, Fifteen, Sixteen, Seventeen, Eighteen, Nineteen, Twenty,
            TwentyOne, TwentyTwo, TwentyThree, TwentyFour, TwentyFive, TwentySix, TwentySeven, TwentyEight, TwentyNine, Thirty,
            ThirtyOne,
            Last,
            All
        }

        [ConfigAttribute(AuditValTranslator = typeof(EnumValTranslator<SchedulerType>), AuditName = "Schedule Type")]
        public int ScheduleType { get; set; }

        [IncludeIntoTriggersExport]
        public SchedulerType ScheduleTypeEnum
        {
            get { return (SchedulerType)ScheduleType; }
            set { ScheduleType = (int)value; }
        }

        [ConfigAttribute(AuditValTranslator = typeof(EnumValTranslator<TimeUnits>))]
        public int TimeUnits { get; set; }

        [IncludeIntoTriggersExport]
        public TimeUnits TimeUnitsEnum
        {
            get { return (TimeUnits)TimeUnits; }
            set { TimeUnits = (int)value; }
        }

        [IncludeIntoTriggersExport]
        [ConfigAttribute(AuditName = "Minimum Duration")]
        public TimeSpan TriggerStressMDT { get; set; }

        [ConfigAttribute(AuditName = "TriggerRecordType")]
        public long TriggerRecordType { get; set; }

        [IncludeIntoTriggersExport]
        public eEntityType TriggerRecordTypeEnum
        {
            get { return (eEntityType)TriggerRecordType; }
            set { TriggerRecordType = (long)value; }
        }

        [IncludeIntoTriggersExport]
        [ConfigAttribute(AuditName = "Start Time")]
        public DateTime StartTime { get; set; }

        [IncludeIntoTriggersExport]
        [ConfigAttribute(AuditName = "End Time")]
        public DateTime EndTime { get; set; }

        [IncludeIntoTriggersExport]
        [ConfigAttribute(AuditName = "Interval")]
        public TimeSpan Interval { get; set; }

        [IncludeIntoTriggersExport]
        [ConfigElement(AuditName = "Weekly Days", IsCollection = true)]
        public KeyedConfigurationCollection<ScheduledDay> WeeklyDays { get; set; }

        [IncludeIntoTriggersExport]
        [ConfigAttribute(AuditValTranslator = typeof(EnumValTranslator<MonthlyBy>), AuditName = "Monthly By")]
        public MonthlyBy monthlyBy { get; set; }

        [ConfigAttribute(AuditName = "Monthly Days")]
        public uint MonthlyDays { get; set; }

        [IncludeIntoTriggersExport]
        public eDateInternalFlags MonthlyDaysEnum
        {
            get { return (eDateInternalFlags)MonthlyDays; }
            set { MonthlyDays = (uint)value; }
        }

        [ConfigAttribute(AuditName = "Weeks")]
        public int Weeks { get; set; }

        [IncludeIntoTriggersExport]
        public eWeeksFlags WeeksEnum
        {
            get { return (eWeeksFlags)Weeks; }
            set { Weeks = (int)value; }
        }

        [ConfigAttribute(AuditName = "Months")]
        public int Months { get; set; }

        [IncludeIntoTriggersExport]
        public eMonthsFlags MonthsEnum
        {
            get { return (eMonthsFlags)Months; }
            set { Months = (int)value; }
        }

        /// <summary>The flag of a month in MonthsEnum: bit n-1 for month n, January the lowest bit.</summary>
        public static eMonthsFlags MonthEnumToFlags(eMonthsEnum month)
        {
            return (eMonthsFlags)(1 << ((int)month - 1));
        }

        /// <summary>The kind of schedule the trigger runs on.</summary>
        public SchedulerType ConvertScheduleTypeToEnum(IncidentTriggerConfig triggerConfig)
        {
            return ScheduleTypeEnum;
        }

        /// <summary>The schedule in words, as the schedule's kind describes it; null for a kind without schedule.</summary>
        public string GetScheduleDescription()
        {
            IScheduleTriggerProperties properties;
            switch (ScheduleTypeEnum)
            {
                case SchedulerType.OneTime: properties = new OneTimeProperties(this, null); break;
                case SchedulerType.Hourly: properties = new HourlyProperties(this, null); break;
                case SchedulerType.Daily: properties = new DailyProperties(this, null); break;
                case SchedulerType.Weekly: properties = new WeeklyProperties(this, null); break;
                case SchedulerType.Monthly: properties = new MonthlyProperties(this, null); break;
                default: return null;
            }
            return properties.GetScheduleDescription();
        }

        public override bool Equals(object obj)
        {
            var other = obj as ScheduleTriggerSettings;
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return ScheduleType == other.ScheduleType && TimeUnits == other.TimeUnits && TriggerStressMDT == other.TriggerStressMDT &&
                   TriggerRecordType == other.TriggerRecordType && StartTime == other.StartTime && EndTime == other.EndTime &&
                   Interval == other.Interval && monthlyBy == other.monthlyBy && MonthlyDays == other.MonthlyDays &&
                   Weeks == other.Weeks && Months == other.Months &&
                   (WeeklyDays?.Keys ?? Enumerable.Empty<string>()).OrderBy(k => k).SequenceEqual((other.WeeklyDays?.Keys ?? Enumerable.Empty<string>()).OrderBy(k => k));
        }

        public override int GetHashCode()
        {
            return ScheduleType ^ StartTime.GetHashCode() ^ Interval.GetHashCode();
        }
    }
}
