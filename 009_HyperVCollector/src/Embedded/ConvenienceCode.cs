using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace Embedded
{
    class MarkerAttribute : Attribute
    {
    }

    internal static class WmiHelpers
    {
        [System.Diagnostics.DebuggerStepThrough]
        public static T GetPropertyValue<T>(this ManagementBaseObject managementObject, string propertyName)
        {
            // Casts the boxed property value straight to T, so T must be the exact boxed type; a
            // uint32 property read as int fails the unboxing cast.
            return (T)managementObject.Properties[propertyName].Value;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static IEnumerable<ManagementObject> QueryWmi(string query, string wmiNamespace = @"root\cimv2")
        {
            using (var searcher = new ManagementObjectSearcher(wmiNamespace, query))
            {
                return searcher.Get().Cast<ManagementObject>();
            }
        }

        public static IEnumerable<ManagementObject> QueryWmiAsUser(string query, string wmiNamespace, string user, string password)
        {
            try
            {
                // "dom\svc" splits into domain "dom" and name "svc"; any other shape, with no
                // backslash or more than one, is used whole as the user name with an empty domain.
                var split = user.Split('\\');
                string username = "";
                string domain = "";
                if (split != null)
                    if (split.Length == 2)
                    {
                        domain = split[0];
                        username = split[1];
                    }
                    else
                        username = user;


                // The password is converted to a SecureString, and impersonation starts before the
                // scope and searcher exist so the query is issued under that identity.
                var imp = CalnoRix.General.sxImpersonator.CreateNetOnlyImpersonator(username, domain, CalnoRix.Core.CalnoRix.Crypto.PasswordStore.PasswordStore.StringToSecureString(password));
                var impersonationresult = imp.Impersonate();

                ManagementScope scope = new ManagementScope(wmiNamespace);
                SelectQuery selectQuery = new SelectQuery(query);
                using (var searcher = new ManagementObjectSearcher(scope, selectQuery))
                {
                    var managementObjects = searcher.Get().Cast<ManagementObject>();
                    // Impersonation is undone right after Get returns and before the results are
                    // handed back.
                    imp.UndoImpersonation();
                    return managementObjects;
                }
            }
            catch (Exception e)
            {
                // Any failure, whether from splitting, impersonating or querying, surfaces as a
                // plain Exception whose message carries the user and the original message.
                throw new Exception("Management Connect to WMI as user " + user + " failed with the following error " + e.Message);
            }
        }

        public static string BuildCaptionFilter()
        {
            try
            {
                // Reads the caption of every Msvm_ComputerSystem in root\virtualization\v2 and
                // stops at the first that is the English caption, compared ignoring case, or a
                // localized caption GetLocalizedCaption knows.
                var managementObjects = QueryWmi(@"select Caption, LastReplicationTime from Msvm_ComputerSystem where CreationClassName = 'Msvm_ComputerSystem'", @"root\virtualization\v2");
                var captions = managementObjects.Select((managementObject) => (string)managementObject.GetPropertyValue<string>(@"Caption")).ToList();
                var captionName = "";
                foreach (var caption in captions)
                {
                    if (string.Compare(caption, "Virtual Machine", true) == 0)
                    {
                        captionName = "Virtual Machine";
                        break;
                    }
                    // For captions ["Host", "Virtuelle Maschine"], "Host" yields null here and the
                    // loop goes on; the second is returned, giving Caption = 'Virtuelle Maschine'.
                    captionName = GetLocalizedCaption(caption);
                    if (!string.IsNullOrEmpty(captionName))
                        break;
                }
                // When nothing matched, or the query or a read threw, the English caption is used,
                // so every path returns a usable filter.
                if (string.IsNullOrEmpty(captionName))
                    captionName = "Virtual Machine";
                return @"Caption = '" + captionName + "'";
            }
            catch (Exception)
            {
                return @"Caption = 'Virtual Machine'";
            }
        }

        /// <summary>
        /// Returns the caption only on an exact, case-sensitive match with a known non-English
        /// caption; the bool values are never read, so the dictionary acts as a set.
        /// </summary>
        private static string GetLocalizedCaption(string caption)
        {
            // English: Virtual Machine
            // German: Virtuelle Maschine
            // French: Machine Virtuelle
            // Korean: 가상 컴퓨터
            Dictionary<string, bool> knownCaptions = new Dictionary<string, bool>{
                { @"Machine Virtuelle", true},
                { @"Virtuelle Maschine", true},
                { @"가상 컴퓨터", true} };
            // TryGetValue throws on a null key, so null is returned before the lookup.
            if (caption == null)
                return null;
            bool found;
            if (knownCaptions.TryGetValue(caption, out found))
                return caption;
            return null;
        }
    }

    internal static class DictionaryExtensions
    {
        public static Dictionary<TKey, TValue> ToDictionaryFromTuples<TKey, TValue>(this IEnumerable<Tuple<TKey, TValue>> source)
        {
            // Duplicate Item1 keys make ToDictionary throw ArgumentException instead of
            // overwriting.
            return source.ToDictionary(tuple => tuple.Item1, tuple => tuple.Item2);
        }

        public static Dictionary<TKey, TValue> ToDictionaryWithComparer<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> source, IEqualityComparer<TKey> comparer = null)
        {
            // A null comparer falls back to the key type's default equality.
            comparer = comparer ?? EqualityComparer<TKey>.Default;
            return source.ToDictionary(pair => pair.Key, pair => pair.Value, comparer);
        }

        public static Dictionary<TKey, TResult> Merge<TKey, TLeft, TRight, TResult>(this Dictionary<TKey, TLeft> left, Dictionary<TKey, TRight> right, Func<TLeft, TRight, TResult> combine)
        {
            // The result holds the union of both key sets, compared with default equality. A key
            // missing on one side gets default for that side: left {a:1}, right {a:2, b:3},
            // combine l + r on ints gives {a:3, b:3}.
            var result = new Dictionary<TKey, TResult>(Math.Max(left.Count, right.Count));
            foreach (var key in ToHashSet<TKey>(left.Keys.Concat(right.Keys)))
            {
                left.TryGetValue(key, out var leftValue);
                right.TryGetValue(key, out var rightValue);
                result[key] = combine(leftValue, rightValue);
            }
            return result;
        }

        public static HashSet<T> ToHashSet<T>(this IEnumerable<T> source, IEqualityComparer<T> comparer = null)
        {
            comparer = comparer ?? EqualityComparer<T>.Default;
            return new HashSet<T>(source, comparer);
        }

        public static Tuple<TValue, TKey> AggregateWithArgExtreme<TKey, TValue>(this IEnumerable<KeyValuePair<TKey, TValue>> source, Func<TValue, TValue, TValue> aggregate, Func<TValue, TValue, bool> isBetter, Func<TValue, TValue> finalize = null)
        {
            // The first pair seeds both aggregate and extreme without calling aggregate or
            // isBetter. Each later value is folded in and replaces the extreme only when
            // isBetter(extreme, value) is true, so ties keep the earlier key. Example: a:3, b:7,
            // c:5 with sum and (e, v) => v > e gives (15, b).
            bool isFirst = true;
            TValue aggregated = default(TValue);
            TValue extreme = default(TValue);
            TKey extremeKey = default(TKey);
            foreach (var pair in source)
            {
                var value = pair.Value;
                if (isFirst)
                {
                    aggregated = value;
                    extreme = value;
                    extremeKey = pair.Key;
                }
                else
                {
                    aggregated = aggregate(aggregated, value);
                    if (isBetter(extreme, value))
                    {
                        extreme = value;
                        extremeKey = pair.Key;
                    }
                }
                isFirst = false;
            }
            // An empty source returns null rather than a tuple of defaults; finalize changes only
            // the aggregate, which comes first in the tuple.
            if (isFirst)
                return null;
            if (finalize != null)
                aggregated = finalize(aggregated);
            return Tuple.Create(aggregated, extremeKey);
        }

        /// <summary>
        /// A missing key yields default(TValue), such as null for reference types or 0 for int.
        /// </summary>
        public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            value = default(TValue);
            dictionary.TryGetValue(key, out value);
            return value;
        }
    }
}
