/*
 * Holds the parsing and matching helpers shared by the DNS and site mappings. Mapping text is
 * split into line records, and each record is parsed into an optional mode, a pattern and a
 * target. Patterns are matched as case-insensitive wildcard substrings against a machine name or a
 * folder path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ZalriVio.Common.Enums;
using CalnoRix.ZalriVio.Client.FolderTreeSync;

namespace FolderTreeSync
{

    static class MappingRules
    {

        internal static IEnumerable<string> SplitRecords(string sourceText)
        {
            // Null text yields no records. Splitting uses only Environment.NewLine, so text with a
            // different line break stays one record.
            if (sourceText == null) yield break;

            foreach (var line in sourceText.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
                if (!string.IsNullOrWhiteSpace(line))
                    yield return line;
        }

        internal static bool TryParseMappingRecord(string record, out BuiltInSyncMappingMode mode, out string pattern, out string target)
        {
            mode = default;
            pattern = string.Empty;
            target = string.Empty;
            if (string.IsNullOrWhiteSpace(record)) return false;
            var parts = record.Split(',');

            // A two-field record leaves mode at the enum's default value.
            if (parts.Length == 2)
            {
                pattern = parts[0].Trim();
                target = parts[1].Trim();
                return true;
            }

            if (parts.Length == 3)
            {
                // IsDefined rejects numeric text such as "42", which TryParse accepts even though
                // no enum member has that value.
                if (!(Enum.TryParse<BuiltInSyncMappingMode>(parts[0].Trim(), out var modeEnum) && Enum.IsDefined(typeof(BuiltInSyncMappingMode), modeEnum))) return false;

                mode = modeEnum;
                pattern = parts[1].Trim();
                target = parts[2].Trim();
                return true;
            }
            return false;
        }

        internal static bool MatchesPattern(BuiltInSyncMappingMode mode, string pattern, string machineName, string folderPath, bool allowShortName)
        {
            // Pattern "web*01" becomes ".*web.*01.*" and so matches anywhere in the input. Other
            // regex characters are escaped and match literally.
            var regEx = $".*{Regex.Escape(pattern).Replace("\\*", ".*")}.*";

            if (mode == BuiltInSyncMappingMode.ComputersOnly) return Regex.IsMatch(machineName, regEx, RegexOptions.IgnoreCase);
            if (mode == BuiltInSyncMappingMode.FoldersOnly) return Regex.IsMatch(folderPath, regEx, RegexOptions.IgnoreCase);

            // Any mode other than ComputersOnly or FoldersOnly tries the folder path first, then the machine
            // name.
            if (Regex.IsMatch(folderPath, regEx, RegexOptions.IgnoreCase)) return true;
            // A dotless machine name falls through to name matching only when allowShortName is
            // true.
            if (!allowShortName && !machineName.Contains(".")) return false;

            return Regex.IsMatch(machineName, regEx, RegexOptions.IgnoreCase);
        }
    }
}
