using ZalriVio.Common.Enums;
using System;
using System.Collections.Generic;

namespace ZalriVio.Common.Utils
{
    /// <summary>
    /// Reads the built-in sync folder mapping rules: one rule a line, each "mode,wildcard,path".
    /// </summary>
    internal static class BuiltInSyncUtils
    {
        /// <summary>
        /// Splits the rule set into its rules on Environment.NewLine; empty lines give no rule.
        /// </summary>
        internal static IEnumerable<string> SplitSyncRules(string syncFolders)
        {
            return syncFolders.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// False when the rule does not hold exactly three comma-separated parts or its first part
        /// names no mapping mode; the out values are then left at their defaults.
        /// </summary>
        internal static bool ParseSyncRule(this string syncRule, out BuiltInSyncMappingMode mode, out string pattern, out string path)
        {
            mode = default;
            pattern = string.Empty;
            path = string.Empty;

            var parts = syncRule.Split(',');
            if (parts.Length != 3)
            {
                return false;
            }

            if (!(Enum.TryParse(parts[0], out BuiltInSyncMappingMode parsedMode) && Enum.IsDefined(typeof(BuiltInSyncMappingMode), parsedMode)))
            {
                return false;
            }

            mode = parsedMode;
            pattern = parts[1];
            path = parts[2];
            return true;
        }
    }
}
