/*
 * Provides string helpers. Like does wildcard matching with '%' allowed only at the ends,
 * ToCamelCase lowercases the first character, and GetAllHierarchicalPaths expands a separated path
 * into its cumulative prefixes.
 */
using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Extensions
{
    public static class StringExtensions
    {
        private const char NON_ENGLISH_DYNAMIC_VALIDATION_CHARACTER = '%';

        public static bool Like(this string toSearch, string toFind)
        {
            if (string.IsNullOrEmpty(toSearch) || string.IsNullOrEmpty(toFind))
            {
                return false;
            }

            // Only a leading or trailing '%' counts as a wildcard. "%ab%" becomes Contains("ab"),
            // "%ab" becomes EndsWith("ab") and "ab%" becomes StartsWith("ab"). A '%' in the middle
            // is literal, and a pattern with no '%' at either end returns false.
            bool isWildCardAtStart = toFind[0] == StringExtensions.NON_ENGLISH_DYNAMIC_VALIDATION_CHARACTER;
            bool isWildCardAtEnd = toFind[toFind.Length - 1] == StringExtensions.NON_ENGLISH_DYNAMIC_VALIDATION_CHARACTER;
            if (isWildCardAtStart && isWildCardAtEnd)
            {
                toFind = toFind.SubStrWildCardStart();
                toFind = toFind.SubStrWildCardEnd();
                return toSearch.Contains(toFind);
            }
            if (isWildCardAtStart)
            {
                return toSearch.EndsWith(toFind.SubStrWildCardStart());
            }
            if (isWildCardAtEnd)
            {
                return toSearch.StartsWith(toFind.SubStrWildCardEnd());
            }
            return false;
        }


        public static bool StrContained(this string toSearch, string toFind)
        {
            return toSearch.Contains(toFind);
        }
        
        /// <summary>
        /// remove % at the end and return the inner value between % and % only
        /// </summary>
        /// <param name="toFind"></param>
        /// <returns></returns>
        private static string SubStrWildCardEnd(this string toFind)
        {
            // This guard matters for the pattern "%". Stripping the start leaves "", which is
            // returned unchanged, so Like becomes Contains("") and is true for any non-empty
            // input.
            if (toFind.Length == 0) return toFind;
            int lastIndex = toFind.Length - 1;
            return toFind.Remove(lastIndex, 1);
        }
        /// <summary>
        /// remove % at the beginning and return the inner value between % and % only
        /// </summary>
        /// <param name="toFind"></param>
        /// <returns></returns>
        private static string SubStrWildCardStart(this string toFind)
        {
            return toFind.Substring(1);
        }
        public static string ToCamelCase(this string str)
        {
            // Strings of one character are returned unchanged, so "A" stays "A". Longer strings
            // lowercase only the first character with the invariant culture.
            if (string.IsNullOrEmpty(str) || str.Length <= 1)
                return str;

            return char.ToLowerInvariant(str[0]) + str.Substring(1);
        }
        public static List<string> GetAllHierarchicalPaths(this string path, char hierachySeparator = '\\')
        {
            var splitted = path.Split(new[] { hierachySeparator });
            var hierarchicalPaths = string.Empty;
            
            // The lambda reassigns the captured accumulator, and ToList runs it immediately.
            // "a\\b\\c" yields ["a", "a\\b", "a\\b\\c"]. A leading separator gives an empty first
            // entry, so "\\a" yields ["", "a"].
            return splitted.Select(value => hierarchicalPaths = string.IsNullOrEmpty(hierarchicalPaths) ? value : $"{hierarchicalPaths}{hierachySeparator}{value}").ToList();
        }
    }
}
