/*
 * Checks sync folder rule text, where an empty or missing value counts as valid. IsValid and
 * ValidateSyncRulePaths split the text with BuiltInSyncUtils.SplitSyncRules and parse each rule
 * with ParseSyncRule. SyncRuleValidity splits the text on Environment.NewLine instead and checks
 * each line's fields itself. Each check stops at the first rule that fails.
 */
using ZalriVio.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriVio.Common.Utils
{
    internal static class SyncUtilsExtentions
    {
        /// <summary>
        /// Characters that make a parsed path invalid in IsValid; only a space is listed.
        /// </summary>
        private static List<char> _silenceErrorCharaterList = new() { ' ' };

        /// <summary>
        /// Returns false at the first rule that fails to parse or whose path contains a listed
        /// character.
        /// </summary>
        internal static bool IsValid(this string SyncFolders)
        {

            if (SyncFolders.IsNullOrEmpty())
            {
                return true;
            }

            var allRules = BuiltInSyncUtils.SplitSyncRules(SyncFolders);

            BuiltInSyncMappingMode mode;
            string pattern;
            string path;

            foreach (var syncFolder in allRules)
            {
                if (!syncFolder.ParseSyncRule(out mode, out pattern, out path))
                {
                    return false;
                }

                // For example, a path "My Docs" contains a space, so the whole text is rejected.
                if (_silenceErrorCharaterList.Any(c => path.Contains(c)))
                {
                    return false;
                }
            }
                
            return true;
        }

        /// <summary>
        /// On failure because a path is not available, invalidMappings holds only that first path;
        /// on a parse failure it is empty, so an empty list does not mean success.
        /// </summary>
        internal static bool ValidateSyncRulePaths(this string syncFolders, IEnumerable<string> availableMappings, out IEnumerable<string> invalidMappings)
        {
            if (syncFolders.IsNullOrEmpty())
            {
                invalidMappings = Enumerable.Empty<string>();
                return true;
            }

            var allRules = BuiltInSyncUtils.SplitSyncRules(syncFolders);

            string path = string.Empty;
            BuiltInSyncMappingMode mode;
            string pattern;

            var invalidMappingsList = new List<string>();

            foreach (var syncFolder in allRules)
            {
                if (!syncFolder.ParseSyncRule(out mode, out pattern, out path))
                {
                    invalidMappings = invalidMappingsList;
                    return false;
                }

                // The comparison is ordinal and ignores case, so "data" matches an available
                // "DATA".
                if (!availableMappings.Contains(path, StringComparer.OrdinalIgnoreCase))
                {
                    invalidMappingsList.Add(path);

                    invalidMappings = invalidMappingsList;
                    return false;
                }

            }
                
            invalidMappings = invalidMappingsList;
            return true;
        }

        /// <summary>
        /// Unlike IsValid, this reports why a rule failed, and the text must use the current
        /// platform's line separator.
        /// </summary>
        internal static bool SyncRuleValidity (this string SyncFolders, string availableOptions, out string ErrorMessage)
        {
            ErrorMessage = string.Empty;

            if (SyncFolders.IsNullOrEmpty())
            {
                return true;
            }
            
            var (ruleNumber, isValid, errorMessage) = ValidityCascadeRecursive(SyncFolders.Split(new[] { Environment.NewLine }, StringSplitOptions.None), availableOptions);
            
            if (!isValid)
            {
                // The index is zero-based, so a failing second line is reported as "index 1".
                ErrorMessage = $"Folder mapping record at index {ruleNumber} is not valid. {errorMessage}";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns at the first failing line with its index; on success the index is 0 and carries
        /// no meaning.
        /// </summary>
        private static (int RuleNumber, bool isValid, string errorMessage) ValidityCascadeRecursive(string[] SyncFolderRulesArray, string availableOptions)
        {
            // The tuple returns the rule number to the caller; the first item is the rule number.
            for (int i = 0; i < SyncFolderRulesArray.Count(); i ++)
            {
                // Exactly three fields are required, so "mode,*.txt" fails, and so does a path
                // containing a comma.
                var syncFolderRuleArr = SyncFolderRulesArray[i].Split(',');
                if (syncFolderRuleArr.Length != 3)
                {
                    return (i, false, "Folder mapping record must contain 3 parameters.");
                }

                var mode = syncFolderRuleArr[0];
                var wildcard = syncFolderRuleArr[1];
                var path = syncFolderRuleArr[2];

                // Enum.TryParse also accepts any number, such as "99", so IsDefined rejects values
                // outside the enum.
                if (!(Enum.TryParse(mode, out BuiltInSyncMappingMode hopa) && Enum.IsDefined(typeof(BuiltInSyncMappingMode), hopa)))
                {
                    return (i, false, "Sync mode parameter is incorrect.");
                }

                if (wildcard.IsNullOrEmpty())
                {
                    return (i, false, "Wildcard parameter is empty.");
                }

                if (path.IsNullOrEmpty())
                {
                    return (i, false, "Path parameter is empty.");
                }

                // A trailing backslash is rejected, so "a\b\" fails while "a\b" passes.
                if (path.EndsWith(@"\", StringComparison.CurrentCultureIgnoreCase))
                {
                    return (i, false, "Path parameter should not end with \"\\\"");
                }

                // A backslash is not in this list, so it stays allowed as a path separator.
                if (path.IndexOfAny(new char[] { '/', ':', '*', '?', '"', '<', '>', '|', '{', '}' }) >= 0)
                {
                    return (i, false, "Path parameter should not contain following characters: '/', ':', '*','?','\"','<','>','|','{','}'");
                }

            }

            return (0, true, string.Empty);
        }
    }
}
