/*
 * Provides static checks for event log rule input: the org ID, event IDs, event ID ranges, levels,
 * and how these combine. None of the checks throws directly. Each one reports a failure by calling
 * the supplied throwValidationError delegate with an error ID and a message.
 * CreateValidationErrorRecord builds an ErrorRecord that such a delegate can throw. If the
 * delegate returns instead of throwing, the loops keep going and can report several problems. A
 * null or empty array is treated as an absent filter and passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using ZalriVio.PowerShell.Common.Contract.EventLog.Data;

namespace ZalriVio.PowerShell.User.Cmdlets.EventLogRule
{
    internal static class EventLogRuleValidationHelper
    {
        /// <summary>
        /// Event IDs must fall between 0 and 65535 inclusive, which is the span of an unsigned
        /// 16-bit value.
        /// </summary>
        public const int MinEventId = 0;
        public const int MaxEventId = 65535;
        public const int MinLevel = 1;
        public const int MaxLevel = 5;
        public const int InformationLevel = 4;

        /// <summary>
        /// Only Guid.Empty is refused; every other GUID passes.
        /// </summary>
        public static void ValidateOrgId(Guid orgId, Action<string, string> throwValidationError)
        {
            if (orgId == Guid.Empty)
            {
                throwValidationError("EventLogRule.InvalidOrgId", "OrgId is required and cannot be an empty GUID.");
            }
        }

        public static void ValidateEventIds(int[] eventIds, string parameterName, string displayName, Action<string, string> throwValidationError)
        {
            if (eventIds == null || eventIds.Length == 0)
                return;

            // Add returns false for an ID already in the set. For input {5, 7, 5}, the duplicate
            // is therefore reported at the second 5. The range check runs first for each ID.
            var seen = new HashSet<int>();
            foreach (var id in eventIds)
            {
                if (id < MinEventId || id > MaxEventId)
                    throwValidationError($"EventLogRule.Invalid{parameterName}", $"Event ID {id} is out of the valid range ({MinEventId}-{MaxEventId}).");

                if (!seen.Add(id))
                    throwValidationError($"EventLogRule.Duplicate{parameterName}", $"Duplicate event ID {id} found in {displayName}.");
            }
        }

        public static void ValidateEventIdRanges(EventIdRange[] ranges, string parameterName, string displayName, Action<string, string> throwValidationError)
        {
            if (ranges == null || ranges.Length == 0)
                return;

            // Validate each range individually
            foreach (var range in ranges)
            {
                if (range.Start < MinEventId || range.Start > MaxEventId)
                    throwValidationError($"EventLogRule.Invalid{parameterName}Start", $"Event ID range Start value {range.Start} is out of the valid range ({MinEventId}-{MaxEventId}).");

                if (range.End < MinEventId || range.End > MaxEventId)
                    throwValidationError($"EventLogRule.Invalid{parameterName}End", $"Event ID range End value {range.End} is out of the valid range ({MinEventId}-{MaxEventId}).");

                // A Start equal to End is allowed and covers a single ID, for example [100-100].
                if (range.Start > range.End)
                    throwValidationError($"EventLogRule.Invalid{parameterName}", $"Event ID range [{range.Start}-{range.End}] is invalid: Start must be less than or equal to End.");
            }

            // Check for overlapping ranges
            var sorted = ranges.OrderBy(r => r.Start).ToArray();
            // After sorting by Start, only neighbouring ranges need to be compared. [1-10] and
            // [10-20] overlap because 10 >= 10, while [1-10] and [11-20] pass. A range lying
            // inside an earlier, wider one is caught the same way, because its Start is not past
            // the earlier End.
            for (int i = 0; i < sorted.Length - 1; i++)
            {
                if (sorted[i].End >= sorted[i + 1].Start)
                    throwValidationError($"EventLogRule.Overlapping{parameterName}", $"Event ID ranges [{sorted[i].Start}-{sorted[i].End}] and [{sorted[i + 1].Start}-{sorted[i + 1].End}] overlap.");
            }
        }

        /// <summary>
        /// Cross-checks single IDs against ranges from the same filter, for example ID 15 against
        /// [10-20]. A filterType of "exclude" changes only the message wording; any other value
        /// uses the include wording. Every overlapping ID/range pair is reported.
        /// </summary>
        public static void ValidateEventIdOverlaps(int[] eventIds, EventIdRange[] ranges, string filterType, Action<string, string> throwValidationError)
        {
            if (eventIds == null || eventIds.Length == 0 || ranges == null || ranges.Length == 0)
                return;

            foreach (var id in eventIds)
            {
                foreach (var range in ranges)
                {
                    if (id >= range.Start && id <= range.End)
                    {
                        string source = filterType == "exclude" ? "Exclude event" : "Event";
                        string target = filterType == "exclude" ? "exclude range" : "range";
                        throwValidationError("EventLogRule.OverlappingIdWithRange", $"{source} ID {id} overlaps with {target} [{range.Start}-{range.End}].");
                    }
                }
            }
        }

        public static void ValidateLevels(int[] levels, Action<string, string> throwValidationError)
        {
            if (levels == null || levels.Length == 0)
                return;

            var seen = new HashSet<int>();
            foreach (var level in levels)
            {
                if (level < MinLevel || level > MaxLevel)
                    throwValidationError("EventLogRule.InvalidLevel", $"Level {level} is invalid. Valid levels are: 1 (Critical), 2 (Error), 3 (Warning), 4 (Information), 5 (Verbose).");

                if (!seen.Add(level))
                    throwValidationError("EventLogRule.DuplicateLevel", $"Duplicate level {level} found in -Levels.");
            }
        }

        public static void ValidateInformationLevelRequiresFilter(int[] levels, int[] eventIds, EventIdRange[] eventIdRanges, Action<string, string> throwValidationError)
        {
            // Only a levels array containing 4 is checked. Levels {2, 4} with no event IDs and no
            // ranges are reported, while levels {2, 3} pass without any filter.
            if (levels == null || !levels.Contains(InformationLevel))
                return;

            bool hasFilter = (eventIds != null && eventIds.Length > 0) || (eventIdRanges != null && eventIdRanges.Length > 0);
            if (!hasFilter)
            {
                throwValidationError("EventLogRule.InformationLevelRequiresFilter", "Information level (4) requires an Event ID filter (-EventIds or -EventIdRanges). Collecting all Information events is not supported due to high volume.");
            }
        }

        public static ErrorRecord CreateValidationErrorRecord(string errorId, string message)
        {
            // The ArgumentException carries the message and errorId identifies the record. The
            // record has no target object.
            return new ErrorRecord(new ArgumentException(message), errorId, ErrorCategory.InvalidData, null);
        }
    }
}
