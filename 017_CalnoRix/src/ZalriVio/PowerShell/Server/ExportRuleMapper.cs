/*
 * Converts export rules between the PowerShell contract shape and the stored configuration model,
 * in both directions. Start and end times of day go through today's UTC date on the way in, and
 * only the time of day is kept on the way out. Intervals are stored as a count plus a unit code.
 * Views and entity types map one to one through two switches that mirror each other. SetPsRule
 * applies a partial update by copying a rule and overlaying only the fields the request supplies.
 */
using System;
using System.Linq;
using ZalriVio.PowerShell.Common.Contract.ExportRule.Data;
using ZalriVio.ConfigurationModels.Models.MonitorSharedConfig;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.ADConnections;
using ZalriVio.PowerShell.Common.Contract.ExportRule;

namespace ZalriVio.PowerShell.Server
{
    public static class ExportRuleMapper
    {
        public static ExportScheduleModel ConvertPsRuleToConfigObj(PsExportRule ps)
        {
            // A rule without an id gets a new GUID, so each conversion of an id-less rule creates
            // a distinct rule.
            var id = ps.RuleId ?? Guid.NewGuid().ToString();
            var entityType = ConvertViewToEntityType(ps.View);
            // Days must be non-null, because ToList throws on null.
            var daysOfWeekValue = (int)DayOfTheWeekResolver.FromDaysOfWeekToFlags(ps.Days.ToList());

            // We used to send them the DateTime.Now of the client for it to be calculated in the client. (ticket #24539)
            // But then we decided to make everything set in the service.  
            // First we will convert the hh:mm timespans to Date objects containing Utc.
            // Second we will calculate the Utc hh:mm.
            // Then we will convert it to the configuration model,which will convert again Utc to local, resulting with the exact time as desired.
            var startUtc = DateTime.UtcNow.Date.Add(ps.StartTime);
            // Example: an EndTime of 17:30 becomes today's UTC date at 17:30 UTC.
            var endUtc = DateTime.UtcNow.Date.Add(ps.EndTime);
            var interval = ConvertTimeSpanIntervalToOldPsModelIntervalAndIntervalType(ps.Interval);
            var isDeleteOlderThan = false;
            // When DeleteOlderThan is null, this placeholder tuple is stored alongside
            // isDeleteOlderThan = false. The read path ignores it because it checks the flag.
            var periodTypeAndPeriodValue = new Tuple<int, int>(1, 1);
            if (ps.DeleteOlderThan != null)
            {
                isDeleteOlderThan = true;
                // The tuple holds the count in Item1 and the unit code in Item2, as produced by
                // the interval converter.
                periodTypeAndPeriodValue =
                    ConvertTimeSpanIntervalToOldPsModelIntervalAndIntervalType(ps.DeleteOlderThan.Value);
            }

            return new ExportScheduleModel(
                id,
                "1827B8ED-1333-4798-AEC2-054F05EB1A98",
                (ulong)entityType,
                false,
                daysOfWeekValue,
                startUtc,
                endUtc,
                interval.Item1,
                interval.Item2,
                isDeleteOlderThan,
                periodTypeAndPeriodValue.Item1,
                ps.IncludeAssociations,
                periodTypeAndPeriodValue.Item2);
        }

        public static PsExportRule ConvertConfigObjToPsRule(ExportScheduleModel obj)
        {
            var id = obj.Key;
            // A stored entity type without a view throws InvalidOperationException, so the rule
            // cannot be read back.
            var view = ConvertEntityTypeToView((eEntityType)obj.EntityType);
            var days = DayOfTheWeekResolver.FromFlagsToDaysOfWeek((DayOfWeekSelection)obj.Days).ToArray();
            // Only hour, minute and second are kept, which drops the date part and any
            // milliseconds.
            var startTime = new TimeSpan(obj.StartTime.Hour, obj.StartTime.Minute, obj.StartTime.Second);
            var endTime = new TimeSpan(obj.EndTime.Hour, obj.EndTime.Minute, obj.EndTime.Second);
            var interval = ConvertOldPsModelIntervalAndIntervalTypeToTimeSpanInterval(obj.Interval, obj.IntervalType);
            TimeSpan? deleteOlderThan = null;
            if (obj.IsDeleteOlderThan)
            {
                // The retention period is rebuilt only when the flag is set. Otherwise
                // DeleteOlderThan stays null, whatever period values are stored.
                deleteOlderThan = ConvertOldPsModelIntervalAndIntervalTypeToTimeSpanInterval(obj.OldExportsPeriod, obj.PeriodType);
            }

            return new PsExportRule
            {
                RuleId = id,
                View = view,
                Days = days,
                StartTime = startTime,
                EndTime = endTime,
                Interval = interval,
                DeleteOlderThan = deleteOlderThan,
                IncludeAssociations = obj.IncludeAssociations,
            };
        }

        /// <summary>
        /// Mirrors ConvertEntityTypeToView over the same seven pairs, so a new view needs a case in
        /// both switches to round-trip.
        /// </summary>
        public static eEntityType ConvertViewToEntityType(PsExportRuleView view)
        {
            switch (view)
            {
                case PsExportRuleView.Machines: return eEntityType.Machine;
                case PsExportRuleView.Sessions: return eEntityType.Session;
                case PsExportRuleView.ApplicationProcesses: return eEntityType.Process;
                case PsExportRuleView.Applications: return eEntityType.ProcessGroup;
                case PsExportRuleView.Disks: return eEntityType.LogicalDisk;
                case PsExportRuleView.Networks: return eEntityType.NIC;
                case PsExportRuleView.UserProfiles: return eEntityType.FsLogixDisk;
                default:
                    throw new InvalidOperationException($"The corresponding EntityType does not exist for the current View ({view}).");
            }
        }

        public static PsExportRuleView ConvertEntityTypeToView(eEntityType type)
        {
            switch (type)
            {
                // Only View-supported eEntityType Should be defined here.
                case eEntityType.Machine : return PsExportRuleView.Machines;
                case eEntityType.Session: return PsExportRuleView.Sessions;
                case eEntityType.Process: return PsExportRuleView.ApplicationProcesses;
                case eEntityType.ProcessGroup: return PsExportRuleView.Applications;
                case eEntityType.LogicalDisk: return PsExportRuleView.Disks;
                case eEntityType.NIC: return PsExportRuleView.Networks;
                case eEntityType.FsLogixDisk: return PsExportRuleView.UserProfiles;
                default:
                    throw new InvalidOperationException($"The corresponding View does not exist for the current EntityType ({type}).");
            }
        }

        /// <summary>
        /// This method should remain until the configure-scheduler module get updated to use PT.
        /// </summary>
        private static Tuple<int, int> ConvertTimeSpanIntervalToOldPsModelIntervalAndIntervalType(TimeSpan interval)
        {
            // Round to whole minutes.
            interval = TimeSpan.FromMinutes(Math.Round(interval.TotalMinutes));

            int intervalValue;
            int intervalType;

            // Uses the largest unit that divides the rounded interval exactly. Unit codes are 0
            // for minutes, 1 for hours and 2 for days. For example, 48h gives (2, 2), 120 minutes
            // gives (2, 1), and 90 minutes gives (90, 0).
            if (interval.TotalDays % 1 == 0)
            {
                // A zero interval, or anything under 30 seconds that rounds to zero, lands here as
                // (0, 2). Math.Round rounds halves to even, so 2.5 minutes becomes 2.
                intervalValue = (int)interval.TotalDays;
                intervalType = 2;
            }
            else if (interval.TotalHours % 1 == 0)
            {
                intervalValue = (int)interval.TotalHours;
                intervalType = 1;
            }
            else
            {
                intervalValue = (int)interval.TotalMinutes;
                intervalType = 0;
            }

            return new Tuple<int, int>(intervalValue, intervalType);
        }

        /// <summary>
        /// This method should remain until the configure-scheduler module get updated to use PT.
        /// </summary>
        private static TimeSpan ConvertOldPsModelIntervalAndIntervalTypeToTimeSpanInterval(int interval, int intervalType)
        {
            // Reverses the converter above. Unit codes other than 0, 1 and 2 throw.
            switch (intervalType)
            {
                case 2: return TimeSpan.FromDays(interval);
                case 1: return TimeSpan.FromHours(interval);
                case 0: return TimeSpan.FromMinutes(interval);
                default:
                    throw new InvalidOperationException($"The corresponding TimeSpan does not exist for the current IntervalType ({intervalType}).");
            }
        }

        public static PsExportRule SetPsRule(PsExportRule ps, SetExportRuleRequest request)
        {
            // Builds a new rule so the input is never changed, though the Days array is the same
            // reference until a request replaces it.
            var result = new PsExportRule
            {
                RuleId = ps.RuleId,
                View = ps.View,
                Days = ps.Days,
                StartTime = ps.StartTime,
                EndTime = ps.EndTime,
                Interval = ps.Interval,
                DeleteOlderThan = ps.DeleteOlderThan,
                IncludeAssociations = ps.IncludeAssociations,
            };

            if (request.View.HasValue)
            {
                result.View = request.View.Value;
            }
            // A null or empty Days list leaves the current days unchanged, so this update cannot
            // clear them.
            if (request.Days?.Any() == true)
            {
                result.Days = request.Days;
            }
            if (request.StartTime.HasValue)
            {
                result.StartTime = request.StartTime.Value;
            }
            if (request.EndTime.HasValue)
            {
                result.EndTime = request.EndTime.Value;
            }
            if (request.Interval.HasValue)
            {
                result.Interval = request.Interval.Value;
            }
            // Uses the separate flag rather than the value, so a request can clear the retention
            // by sending a null DeleteOlderThan.
            if (request.HasDeleteOlderThan)
            {
                result.DeleteOlderThan = request.DeleteOlderThan;
            }
            if (request.IncludeAssociations.HasValue)
            {
                result.IncludeAssociations = request.IncludeAssociations.Value;
            }

            return result;
        }
    }
}
