using System;
using ZalriVio.Common.Enums;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace paClient.Core.FolderTreeSync.Mappings
{
    /// <summary>Static class contains methods for processing DNS mapping with a RegEx pattern</summary>
    internal static class DNSNameMappingParser
    {
        /// <summary>
        /// The field delimiter is a comma, so the pattern and the replacement cannot contain a
        /// comma.
        /// </summary>
        private const char _recordDelimiter = ',';
        
        /// <summary>Split a string containing multiple records delimited by environment end line to an enumerable</summary>
        internal static IEnumerable<string> SplitMappingRecords(string mappingRecords)
        {
            // A null input yields an empty sequence, which leaves no rules.
            if (mappingRecords == null)
            {
                yield break;
            }

            // Splits only on Environment.NewLine ("\r\n" on .NET Framework); text with bare "\n"
            // line ends stays as one record and then fails to parse unless it has 2 or 3 comma
            // parts.
            string[] strings = mappingRecords.Split(new[] { System.Environment.NewLine }, 
                System.StringSplitOptions.RemoveEmptyEntries);
            
            foreach (string rec in strings)
            {
                // Skip empty lines or whitespace-only records
                if (string.IsNullOrWhiteSpace(rec))
                {
                    continue;
                }

                yield return rec;
            }
        }

        /// <summary>Parse a single mapping record to get separate parts: mode (optional), regex to match and a value to replace</summary>
        internal static bool TryParseMappingRecord(string mappingRecord, out BuiltInSyncMappingMode mode,
            out string stringToMatch, out string replacement)
        {
            // The out values are set first so they hold defaults on every false return.
            mode = default;
            stringToMatch = string.Empty;
            replacement = string.Empty;
            
            if (string.IsNullOrWhiteSpace(mappingRecord))
            {
                return false;
            }

            var split = mappingRecord.Split(_recordDelimiter);
            if (split.Length == 2)
            {
                // Legacy format: only from,to => default mode
                stringToMatch = split[0].Trim();
                // A two-part record keeps the default mode, which the matcher handles in its
                // default branch: folder path first, then the DNS name.
                replacement = split[1].Trim();
                return true;
            }
            
            if (split.Length == 3)
            {
                // New format: mode,from,to
                if (!Enum.TryParse(split[0].Trim(),  out BuiltInSyncMappingMode parsedMode))
                {
                    return false;
                }

                // Needed because Enum.TryParse accepts numeric strings such as "99" that name no
                // member.
                if (!Enum.IsDefined(typeof(BuiltInSyncMappingMode), parsedMode))
                {
                    return false;
                }

                mode = parsedMode;

                stringToMatch = split[1].Trim();
                replacement = split[2].Trim();
                return true;
            }
        
            // Not enough or too many parts => invalid
            return false;
        }

        /// <summary>
        /// isSecondCheck lets the default mode test the DNS name even when it has no dot.
        /// </summary>
        internal static bool IsMatchMappingRecord(BuiltInSyncMappingMode mode, 
            string stringToMatch, string dnsName, string originalFolderPath, bool isSecondCheck = false)
        {
            // Escape special characters so they are matched literally; '*' acts as a wildcard
            var regex = $@".*{Regex.Escape(stringToMatch).Replace(@"\*", @".*")}.*";

            switch (mode)
            {
                case BuiltInSyncMappingMode.ComputersOnly:
                    // Match only against the DNS name
                    return Regex.IsMatch(dnsName, regex, RegexOptions.IgnoreCase);

                case BuiltInSyncMappingMode.FoldersOnly:
                    // Match only against the original folder path
                    return Regex.IsMatch(originalFolderPath, regex, RegexOptions.IgnoreCase);

                default:
                    // 1) First try matching against the original folder path
                    if (Regex.IsMatch(originalFolderPath, regex, RegexOptions.IgnoreCase))
                    {
                        return true;
                    }

                    // 2a) If the DNS name is not fully qualified and this is not a second check, there is nothing more to match
                    if (!isSecondCheck && !dnsName.Contains("."))
                    {
                        // A short name with no dot only matches through the folder path unless
                        // this is a second check.
                        return false;
                    }

                    // 2b) Also try matching against the DNS name
                    return Regex.IsMatch(dnsName, regex, RegexOptions.IgnoreCase);
            }
        }
    }
}
