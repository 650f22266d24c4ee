using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace CalnoRix.ZalriVio.Client.Extensions
{
    /// <summary>
    /// An implementation of <see cref="IConnectionNamingService"/> that would handle
    /// unifying names before saving. The first connection would not have an number
    /// at the end of its name but the next ones would have.
    /// </summary>
    public class ConnectionNamingService: IConnectionNamingService
    {   
        /// <summary>
        /// Unify the connection name - appends a number at the end to guarantee its uniqueness
        /// </summary>
        /// <param name="name">The connection name</param>
        /// <param name="existingNames">The existing unified names to scan for duplicates</param>
        public string GetConnectionName(string name, IReadOnlyCollection<string> existingNames)
        {
            // Zero means the name is free as given, so no suffix is appended.
            var number = GetNumberForNextDuplicate(name, existingNames);

            // A null name with no clash becomes an empty string; with a clash it renders as "
            // (n)".
            return number == 0 ? name ?? string.Empty : $"{name} ({number})";
        }

        private int GetNumberForNextDuplicate(string myName, IReadOnlyCollection<string> existingNames)
        {
            // No existing names means no clash, so the name is returned unchanged.
            if (existingNames == null || existingNames.Count == 0)
                return 0;

            // A null name throws here once existingNames is non-empty.
            var name = myName.ToLower();
            var existingInstancesNames = existingNames.Select(x => x.ToLower()).ToList();
            var isDuplicated = existingInstancesNames.Any(x => x.Equals(name, StringComparison.OrdinalIgnoreCase));

            if (!isDuplicated)
                return 0;

            // Escaping keeps characters like dots or brackets in the name literal inside the
            // pattern.
            var escapedString = Regex.Escape(name);
            var pattern = $@"{escapedString} \((\d+)\)";

            // Names without a " (n)" suffix map to 0, so the bare duplicate itself occupies 0 and
            // numbering starts at 1. Example: "a", "a (1)", "a (3)" gives 0,1,3 and the result is
            // 2.
            var existingNumbers = existingInstancesNames.Select(x =>
            {
                var match = Regex.Match(x, pattern);
                // A digit run longer than Int32 allows makes Convert.ToInt32 throw
                // OverflowException.
                return match.Success ? Convert.ToInt32(match.Groups[1].Value) : 0;
            }).OrderBy(x => x).ToList();

            return GetFirstNotUsedInt(existingNumbers);
        }

        // assumption, list is sorted in ascending order
        private static int GetFirstNotUsedInt(List<int> input)
        {
            // The hash set makes the scan independent of order, so sorting is not actually
            // required for correctness.
            var inputHashSet = new HashSet<int>(input);
            var n = 0;

            while (inputHashSet.Contains(n)) n++;

            return n;
        }
    }
}
