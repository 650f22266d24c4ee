/*
 * Groups records by a hierarchy path column so that paths differing only in trailing backslashes
 * share a group, and drops any empty path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Logging;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.AgentsManagement.Stats
{
    public partial class FolderStatsDataCollector
    {
        private static IEnumerable<IGrouping<string, T>> GroupHierarchyByPath<T>(IEnumerable<T> records, string hierarchyColumnName) where T:paRecord
        {
            // TrimEnd strips every trailing backslash, so Root\Sub\ and Root\Sub share the key
            // Root\Sub.
            var trimmedByLastSeparator = records.Select(r =>
                new Tuple<string, T>(
                    Convert.ToString(r.GetValue(hierarchyColumnName))
                    .TrimEnd('\\')
                    , r));

            // Empty keys are filtered after grouping, which also removes values made only of
            // backslashes.
            return trimmedByLastSeparator
                .GroupBy(r => r.Item1, r => r.Item2)
                .Where(group => string.IsNullOrEmpty(group.Key) == false);
        }
    }
}
