/*
 * Holds the settings of a schedule-based trigger as a mutable object that compares by value rather
 * than by reference. The constructor copies each argument into a settable property, replacing a
 * null weekly-day collection with an empty list. Equals checks every property in turn and compares
 * the weekly days after sorting both sides by Day, so listing order does not matter. GetHashCode
 * folds each property's hash into one running integer with a multiply-and-add step. IEquatable's
 * Equals routes through the object overload, so both entry points give the same answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio;

namespace ZalriVio.ConfigurationModels.Models.Triggers
{
    /// <summary>
    /// Contains a schedule trigger settings
    /// </summary>
    public class ScheduleTriggerSettingsModel : IEquatable<ScheduleTriggerSettingsModel>
    {
        public ScheduleTriggerSettingsModel(
            SchedulerType scheduleType,
            TimeUnits timeUnits,
            TimeSpan triggerStressMdt,
            CalnoRix.ZalriVio.eEntityType triggerRecordType,
            DateTime startTime,
            DateTime endTime,
            TimeSpan interval,
            IReadOnlyCollection<ScheduledDayModel> weeklyDays,
            MonthlyBy monthlyBy,
            eDateInternalFlags monthlyDays,
            eWeeksFlags weeks,
            eMonthsFlags months)
        {
            ScheduleType = scheduleType;
            TimeUnits = timeUnits;
            TriggerStressMdt = triggerStressMdt;
            TriggerRecordType = triggerRecordType;
            StartTime = startTime;
            EndTime = endTime;
            Interval = interval;
            // A null argument becomes an empty list, so WeeklyDays is non-null straight after
            // construction. The public setter can still assign null later, which is why Equals
            // also guards against it.
            WeeklyDays = weeklyDays ?? new List<ScheduledDayModel>();
            MonthlyBy = monthlyBy;
            MonthlyDays = monthlyDays;
            Weeks = weeks;
            Months = months;
        }
        
        
        public SchedulerType ScheduleType { get; set; }
        
        public TimeUnits TimeUnits { get; set; }
        
        public TimeSpan TriggerStressMdt { get; set; }
        
        public eEntityType TriggerRecordType { get; set; }
        
        public DateTime StartTime { get; set; }
        
        public DateTime EndTime { get; set; }
        
        public TimeSpan Interval { get; set; }
        
        public IReadOnlyCollection<ScheduledDayModel> WeeklyDays { get; set; }
        
        public MonthlyBy MonthlyBy { get; set; }
        
        public eDateInternalFlags MonthlyDays { get; set; }
        
        public eWeeksFlags Weeks { get; set; }
        
        public eMonthsFlags Months { get; set; }

        public override bool Equals(object obj)
        {
            // The pattern match fails for null and for objects of unrelated types, so both fall
            // through to false without throwing.
            if (obj is ScheduleTriggerSettingsModel objScheduleTriggerSettingsModel)
            {
                // DateTime equality compares ticks only, so a local and a UTC value with the same
                // ticks count as equal. Weekly days are sorted by Day before SequenceEqual, so
                // [Tue, Mon] matches [Mon, Tue]. OrderBy is stable, so entries that share a Day
                // keep their original relative order. A null collection on either side is treated
                // as empty.
                return ScheduleType == objScheduleTriggerSettingsModel.ScheduleType
                       && TimeUnits == objScheduleTriggerSettingsModel.TimeUnits
                       && TriggerStressMdt.Equals(objScheduleTriggerSettingsModel.TriggerStressMdt)
                       && TriggerRecordType == objScheduleTriggerSettingsModel.TriggerRecordType
                       && StartTime == objScheduleTriggerSettingsModel.StartTime
                       && EndTime == objScheduleTriggerSettingsModel.EndTime
                       && Interval.Equals(objScheduleTriggerSettingsModel.Interval)
                       && (WeeklyDays ?? Enumerable.Empty<ScheduledDayModel>()).OrderBy(w => w.Day).SequenceEqual((objScheduleTriggerSettingsModel.WeeklyDays ?? Enumerable.Empty<ScheduledDayModel>()).OrderBy(w => w.Day))
                       && MonthlyBy == objScheduleTriggerSettingsModel.MonthlyBy
                       && MonthlyDays == objScheduleTriggerSettingsModel.MonthlyDays
                       && Weeks == objScheduleTriggerSettingsModel.Weeks
                       && Months == objScheduleTriggerSettingsModel.Months;
            }
            
            return false;
        }

        /// <summary>
        /// Casting to object and calling the override keeps a single comparison path, and a null
        /// argument yields false.
        /// </summary>
        public bool Equals(ScheduleTriggerSettingsModel other)
        {
            return Equals((object)other);
        }

        public override int GetHashCode()
        {
            // The running value overflows on most inputs, and unchecked makes it wrap rather than
            // throw if the build enables overflow checking.
            unchecked
            {
                var hashCode = -1090612519;
                // Each step multiplies the running value by the same constant before adding the
                // next property's hash, so swapping two fields usually changes the result.
                hashCode = hashCode * -1521134295 + ScheduleType.GetHashCode();
                hashCode = hashCode * -1521134295 + TimeUnits.GetHashCode();
                hashCode = hashCode * -1521134295 + TriggerStressMdt.GetHashCode();
                hashCode = hashCode * -1521134295 + TriggerRecordType.GetHashCode();
                hashCode = hashCode * -1521134295 + StartTime.GetHashCode();
                hashCode = hashCode * -1521134295 + EndTime.GetHashCode();
                hashCode = hashCode * -1521134295 + Interval.GetHashCode();
                hashCode = hashCode * -1521134295 + EqualityComparer<IReadOnlyCollection<ScheduledDayModel>>.Default.GetHashCode(WeeklyDays);
                hashCode = hashCode * -1521134295 + MonthlyBy.GetHashCode();
                hashCode = hashCode * -1521134295 + MonthlyDays.GetHashCode();
                hashCode = hashCode * -1521134295 + Weeks.GetHashCode();
                hashCode = hashCode * -1521134295 + Months.GetHashCode();
                return hashCode;
            }
        }
    }
}
