/*
 * Extension methods for substring matching, joining, null-tolerant comparison and parsing.
 * FindFirstMatch builds on MatchesAt, and IsEmpty is the null-or-empty test shared by
 * ConcatWithSeparator, ConvertOrNull and FindFirstMatch. No method keeps state, so they can be
 * called in any order.
 */
using Embedded;
using System;
using System.Collections.Generic;
using System.Text;

namespace Embedded
{
    internal static class StringHelpers
    {
        /// <summary>
        /// Compares value char by char from startIndex; the length check first rejects values that
        /// would run past the end, e.g. "abc".MatchesAt(2, "cd") needs 2+2=4 chars and returns
        /// false.
        /// </summary>
        public static bool MatchesAt(this string str, int startIndex, string value)
        {
            int valueLength = value.Length;
            if (str.Length < startIndex + valueLength)
            {
                return false;
            }

            for (int i = 0; i < valueLength; ++i)
            {
                if (str[startIndex + i] != value[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The separator goes only before items after the first, so {1,2,3} with ", " gives "1, 2,
        /// 3" and an empty sequence gives an empty string.
        /// </summary>
        public static string JoinWith<T>(this IEnumerable<T> enumerable, string separator)
        {
            StringBuilder builder = new StringBuilder();
            bool first = true;
            foreach (T value in enumerable)
            {
                if (!first)
                {
                    builder.Append(separator);
                }

                builder.Append(value);
                first = false;
            }
            return builder.ToString();
        }

        public static bool IsEmpty(this string str) => string.IsNullOrEmpty(str);

        /// <summary>
        /// Joins only when both parts are non-empty, otherwise returns whichever is set: ("a", "-",
        /// "b") gives "a-b", ("", "-", "b") gives "b".
        /// </summary>
        public static string ConcatWithSeparator(this string str, string separator, string backupValue)
        {
            if (str.IsEmpty())
            {
                return backupValue;
            }

            if (backupValue.IsEmpty())
            {
                return str;
            }

            return str + separator + backupValue;
        }

        /// <summary>
        /// The same reference, including both null, counts as equal; otherwise the lengths must
        /// match and pred must accept each pair of chars at the same index.
        /// </summary>
        public static bool EqualsByComparer(this string str1, string str2, Func<char, char, bool> pred)
        {
            if (ReferenceEquals(str1, str2))
            {
                return true;
            }

            if (str1 == null || str2 == null)
            {
                return false;
            }

            if (str1.Length != str2.Length)
            {
                return false;
            }

            int length = str1.Length;
            for (int i = 0; i < length; i++)
            {
                if (!pred(str1[i], str2[i]))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Null or empty input yields null without calling selector.
        /// </summary>
        public static T? ConvertOrNull<T>(this string str, Func<string, T> selector)
            where T : struct
        {
            if (str.IsEmpty())
            {
                return null;
            }

            return selector(str);
        }

        /// <summary>
        /// Walks end positions left to right and tries candidates in array order at each, so the
        /// match ending earliest wins, with ties going to the lower anyOf index; both outputs stay
        /// null when nothing matches.
        /// </summary>
        public static void FindFirstMatch(this string value, string[] anyOf, out int? startIndex, out int? anyOfIndex)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            if (anyOf == null || anyOf.Length == 0)
            {
                throw new ArgumentException(nameof(anyOf));
            }

            startIndex = null;
            anyOfIndex = null;
            for (int index = 0; index < value.Length; index++)
            {
                for (int i = 0; i < anyOf.Length; i++)
                {
                    var candidate = anyOf[i];
                    // An empty candidate would match at every position, so it is skipped, as is
                    // null.
                    if (candidate.IsEmpty())
                    {
                        continue;
                    }

                    // Start of a candidate ending at index, e.g. value "abcd", anyOf {"cd","b"}:
                    // at index 1 "cd" would start at 0 and fails, "b" starts at 1 and matches.
                    int candidateStart = index - candidate.Length + 1;
                    if (candidateStart >= 0 && value.MatchesAt(candidateStart, candidate))
                    {
                        startIndex = candidateStart;
                        anyOfIndex = i;
                        return;
                    }
                }
            }
        }
    }
}
