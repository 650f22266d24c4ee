/*
 * Removes duplicate application instance records that share an application id, session key and
 * start date. Each group goes through FilterGroup. A record with no duplicate is kept. A group
 * where no record has a usable end date is dropped entirely. In any other group, a record is kept
 * if it is still open or if it ran longer than ten seconds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cloud.Obrotro.Monitor.Model;

namespace Monitoring
{
    internal static class ApplicationInstanceFilters
    {
        private static readonly TimeSpan MinimumDuration = TimeSpan.FromSeconds(10.0);
        public static List<ApplicationInstance> RemoveDuplicateInstances(this IEnumerable<ApplicationInstance> instances)
        {
            // A null sequence yields an empty list rather than throwing.
            if (instances == null)
            {
                return new List<ApplicationInstance>();
            }

            // The anonymous-type key compares by value across all three fields, so records with
            // identical ApplicationId, SessionKey and StartDate fall into one group.
            return (from grouping in instances.ToList().GroupBy(delegate (ApplicationInstance instance)
                {
                    return new
                    {
                        ApplicationId = instance.ApplicationId,
                        SessionKey = instance.SessionKey,
                        StartDate = instance.StartDate
                    };
                })
                let filtered = FilterGroup(grouping.ToList())
                from candidate in filtered
                select candidate).ToList();
        }
        private static List<ApplicationInstance> FilterGroup(List<ApplicationInstance> instances)
        {
            if (instances.Count <= 1)
            {
                return instances;
            }

            // For example, two still-open records with the same key produce no output at all.
            if (instances.All((ApplicationInstance instance) => !HasValidEnd(instance)))
            {
                return new List<ApplicationInstance>();
            }

            // A record ending exactly 10 seconds after it starts (12:00:00 to 12:00:10) is
            // removed, because the comparison is strictly greater.
            return (from candidate in instances
                where !HasValidEnd(candidate) || IsLongerThanMinimum(candidate)
                select candidate).ToList();
        }
        private static bool HasValidEnd(ApplicationInstance instance)
        {
            DateTimeOffset? endDate = instance.EndDate;
            if (!endDate.HasValue)
            {
                return false;
            }

            // MinValue counts as an unset end, the same as null.
            return endDate.GetValueOrDefault() != DateTimeOffset.MinValue;
        }
        private static bool IsLongerThanMinimum(ApplicationInstance instance)
        {
            return GetDuration(instance) > MinimumDuration;
        }
        private static TimeSpan GetDuration(ApplicationInstance instance)
        {
            DateTimeOffset? endDate = instance.EndDate;
            // This is reached only after HasValidEnd returned true, so the default value never
            // enters the subtraction.
            return endDate.GetValueOrDefault() - instance.StartDate;
        }
    }
}
