/*
 * Collects general-purpose helpers as extension methods, plus small support types. They cover
 * exception chains, enum descriptions, Unix time, sequence segmentation, database value
 * conversion, cache lookups, numeric guards, a weak-reference event list, reflection-based CSV and
 * detail text, binary search and deterministic name-based Guids. Several helpers lean on each
 * other: Description delegates to EnumUtils.GetDescription, ToCsvRow expands complex property
 * values through ToDetailedString, and BinarySearch validates its list with EnsureNotNull.
 * WeakEvent guards its handler set with one reader-writer lock, reading during invocation and
 * writing during registration and pruning.
 */
namespace System
{
    using ComponentModel;
    using Linq;
    using Globalization;
    using Text;
    using Threading;
    using Collections.Generic;
    using System.Runtime.Caching;

    public static class ExceptionUtils
    {
        /// <summary>
        /// Checks root first, then each InnerException down the chain, and returns the first match;
        /// a null root or no match gives null.
        /// </summary>
        public static Exception GetThisOrInnerExceptionWhere(this Exception root, Func<Exception, bool> predicate)
        {
            for (var e = root; e != null; e = e.InnerException)
            {
                if (predicate(e))
                    return e;
            }

            return null;
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// The text of the member's DescriptionAttribute, the member name when it has none.
        /// </summary>
        public static string Description(this Enum value)
        {
            return CalnoRix.Common.EnumUtils.GetDescription(value);
        }

        /// <summary>
        /// Whole seconds from 1970-01-01 00:00:00 to the time, which is taken as UTC.
        /// </summary>
        public static long ToUnixTime(this DateTime time)
        {
            // For example, 1970-01-02 00:00:30 gives 86430, and a time before 1970 gives a
            // negative count; the fractional seconds are truncated toward zero by the cast.
            return (long) (time - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// Splits the items, in their order, into runs of neighbours: an item joins the run of the
        /// one before it while sameSegment(previous, item) holds.
        /// </summary>
        public static IEnumerable<List<T>> Segment<T>(this IEnumerable<T> items, Func<T, T, bool> sameSegment)
        {
            // Only the last item of the current run is compared with the new item, so for 1,2,4,5
            // with (a, b) => b == a + 1 the result is [1,2] then [4,5]; empty input yields
            // nothing.
            List<T> segment = null;
            foreach (var item in items)
            {
                if (segment != null && !sameSegment(segment[segment.Count - 1], item))
                {
                    yield return segment;
                    segment = null;
                }
                if (segment == null)
                {
                    segment = new List<T>();
                }
                segment.Add(item);
            }
            if (segment != null)
            {
                yield return segment;
            }
        }

        public static Nullable<T> ToNullable<T>(this object dbValue) where T : struct
        {
            // The cast is an unbox, so the boxed value must already be exactly T; a boxed long
            // read as int throws, unlike ToDefault below.
            return (dbValue == null || dbValue is DBNull) ? (Nullable<T>) null : (T) dbValue;
        }

        public static T ToDefault<T>(this object dbValue)
        {
            // Convert.ChangeType allows a widening or narrowing conversion, such as a boxed long
            // read as int; null and DBNull both give default(T).
            return (dbValue == null || dbValue is DBNull) ? default(T) : (T)Convert.ChangeType(dbValue, typeof(T));
        }

        public static S NullableSelect<T, S>(this T value, Func<T, S> selector)
            where T : class
        {
            return
                value == null ? 
                    default(S) : 
                    selector(value);
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            // Any() only looks for a first element, so a lazy sequence is not fully enumerated.
            return source == null || !source.Any();
        }

        public static void EnsureNotNull<T>(this T o, string valueDescription = null)
            where T: class
        {
            // Without a description the exception gets no custom message and falls back to the
            // framework default text.
            if ( o == null )
                throw new NullReferenceException(valueDescription.IsNullOrEmpty() ? null : valueDescription + " can't be null");
        }

        public static string ConvertToYesNo(this bool value)
        {
            return value ? "Yes" : "No";
        }

        public static IEnumerable<T> Randomize<T>(this IEnumerable<T> source)
        {
            var random = new Random();
            // Each item gets one random key drawn once per call, so the order changes from call to
            // call and the source is left untouched.
            return source.OrderBy(item => random.Next());
        }

        public static IO.Stream ToStream(this string str, Encoding enc = null)
        {
            enc = enc ?? Encoding.UTF8;
            // A null string yields an empty stream; the stream starts at position zero and
            // GetBytes writes no byte-order mark.
            var streamString = new IO.MemoryStream(enc.GetBytes(str ?? ""));
            return streamString;
        }

        public static bool TryGetItem(this MemoryCache cache, string key, out object item, string regionName = null)
        {
            // A missing key comes back from MemoryCache.Get as null, so null in the out value and
            // false go together.
            return (item = cache.Get(key, regionName)) != null;
        }
        public static bool TryGetItem<T>(this MemoryCache cache, string key, out T item, string regionName = null)
            where T : class
        {
            object value;
            var result = cache.TryGetItem(key, out value);
            // The as-cast turns an entry of another type into null, so true means both found and
            // of type T.
            item = value as T;
            return result && item != null;
        }

        public static List<T> ItemToList<T>(this T item, bool skipNull)
        {
            var list = new List<T>();
            // With skipNull false a null item is still added, giving a one-element list holding
            // null.
            if (!skipNull || item != null)
                list.Add(item);
            return list;
        }
    }

    public static class NumericExtensions
    {
        public static void EnsureNonNegative(this int number, string argName = null)
        {
            argName = argName ?? "The specified number";
            // Zero passes; only values below zero throw.
            if (number < 0)
                throw new ArgumentException(string.Format("{0} must not be negative", argName));
        }

        public static void EnsureGreaterThanZero(this int number, string argName = null)
        {
            argName = argName ?? "The specified number";
            // Zero throws here, unlike EnsureNonNegative.
            if (number <= 0)
                throw new ArgumentException(string.Format("{0} must be greater than 0", argName));
        }

        public static Guid ToGuid(this int value)
        {
            byte[] bytes = new byte[16];
            // The int's bytes, in BitConverter's machine order, fill the first four bytes and the
            // rest stay zero; on a little-endian machine 1 gives
            // 00000001-0000-0000-0000-000000000000.
            BitConverter.GetBytes(value).CopyTo(bytes, 0);
            return new Guid(bytes);
        }

        public static bool IsWithin(this int value, int minimum, int maximum)
        {
            // Both bounds are inclusive, so 5.IsWithin(5, 5) is true, and a minimum above the
            // maximum makes every value fail.
            return value >= minimum && value <= maximum;
        }
    }

    /// <summary>
    /// Keeps event handlers as method plus weakly held target, so registering does not by itself
    /// keep a subscriber alive, and rebuilds a delegate for each live entry on Invoke.
    /// </summary>
    public class WeakEvent
    {
        public void Register(EventHandler handler)
        {
            // A static handler has no target, so the StaticTarget sentinel stands in; the sentinel
            // is held strongly by this instance and so never reads as collected.
            var weakHandler = new WeakEventHandler(handler.Method, handler.Target ?? StaticTarget);

            try
            {
                rwLock.EnterWriteLock();
                delegates.Add(weakHandler);
            }
            finally
            {
                rwLock.ExitWriteLock();
            }
        }
        public void Unregister(EventHandler action)
        {
            var weakHandler = new WeakEventHandler(action.Method, action.Target ?? StaticTarget);

            try
            {
                rwLock.EnterWriteLock();
                delegates.Remove(weakHandler);
            }
            finally
            {
                rwLock.ExitWriteLock();
            }
        }

        public void Invoke(object sender, EventArgs args)
        {
            int invalidDelegatesCount = 0;
            try
            {
                rwLock.EnterReadLock();
                foreach (var weakHandler in delegates)
                {
                    // A null here means the subscriber was collected; that entry is skipped and
                    // counted so it can be pruned afterwards.
                    var targetObject = weakHandler.Target.Target;
                    if (targetObject != null)
                    {
                        // The sentinel is turned back into null so a static method is bound
                        // without an instance.
                        var del = targetObject == this.StaticTarget ? null : targetObject;
                        var command = (EventHandler) Delegate.CreateDelegate(typeof(EventHandler), del,
                            weakHandler.Method);
                        // Handlers run while the read lock is held, and a write lock cannot be
                        // entered on this lock from inside that read lock, so handlers must not
                        // call Register or Unregister on the same instance.
                        command(sender, args);
                    }
                    else
                    {
                        invalidDelegatesCount++;
                    }
                }
            }
            finally
            {
                rwLock.ExitReadLock();
            }
            // Pruning waits until the read lock is released, because taking the write lock while
            // still holding the read lock is not allowed on this lock.
            if (invalidDelegatesCount > 0)
            {
                try
                {
                    rwLock.EnterWriteLock();
                    delegates.RemoveWhere(w => !w.Target.IsAlive);
                }
                finally
                {
                    rwLock.ExitWriteLock();
                }
            }
        }

        readonly ReaderWriterLockSlim rwLock = new ReaderWriterLockSlim();
        readonly HashSet<WeakEventHandler> delegates = new HashSet<WeakEventHandler>();
        object StaticTarget = new object();
    }
}

namespace CalnoRix.ZalriVio.ServiceBehaviors
{
    using System.Diagnostics;

    /// <summary>
    /// Holds a Stopwatch and an arbitrary object together in one settable pair.
    /// </summary>
    public class BeforeCallObject
    {
        public Stopwatch Stopwatch { get; set; }

        public object Object { get; set; }
    }
}

namespace CalnoRix.Common
{
    using Common;
    using System.ComponentModel;
    using System.Linq;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using libSecureStream;
    using System.Reflection;
    using System.Text;
    using System.Security.Cryptography;

    public static class Algorithms
    {
        public static int BinarySearch<T>(
            this IList<T> list,
            T item,
            Func<T, T, int> comparer = null)
        {
            // The range passed is the whole list, 0 to Count - 1, so an empty list gives maxIndex
            // -1 and fails the bounds check below.
            return list.BinarySearch(item, 0, list.Count - 1, comparer);
        }

        public static int BinarySearch<T>(
            this IList<T> list,
            T item,
            int minIndex,
            int maxIndex,
            Func<T, T, int> comparer = null)
        {
            list.EnsureNotNull("list");

            comparer = comparer ?? Comparer<T>.Default.Compare;

            // The list must already be sorted by the same comparer; the bounds are inclusive at
            // both ends.
            if (minIndex < 0 || minIndex > maxIndex || maxIndex >= list.Count)
                throw new Exception("minIndex and/or maxIndex don't match list bounds");

            while (maxIndex >= minIndex)
            {
                // Written as min + (max - min) / 2 rather than (min + max) / 2 so the sum cannot
                // overflow int.
                int mid = minIndex + (maxIndex - minIndex) / 2;

                int res = comparer(item, list[mid]);

                if (res == 0)/*equal*/
                    return mid;
                if (res > 0)/*bigger (go right)*/
                    minIndex = mid + 1;
                else/*smaller (go left)*/
                    maxIndex = mid - 1;
            }
            // On a miss minIndex is the insertion point, returned complemented so it is negative;
            // in [1, 3, 5] searching 4 ends with minIndex 2 and returns ~2 = -3.
            return ~minIndex;
        }
    }

    public static class CSVExtension
    {
        public static string ToCsvHeader(this object obj) 
        {
            // Only public instance properties declared on the runtime type itself are used, not
            // inherited ones, so headers and rows built by these methods line up column for
            // column.
            var props = obj.GetType().GetProperties(
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

            StringBuilder result = new StringBuilder();

            Array.ForEach(props,
                (prop) =>
                {
                    result.Append(prop.Name.Replace("\"", "'") + ",");
                });

            var str = result.ToString();
            // Strips the trailing comma; a type with no such properties gives an empty string.
            return string.IsNullOrEmpty(str) ? str : str.Substring(0, result.Length-1);
        }

        public static string ToCsvRow(this object obj) 
        {
            var props = obj.GetType().GetProperties(
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

            StringBuilder result = new StringBuilder();

            Array.ForEach(props,
                (prop) =>
                {
                    var propValue = prop.GetValue(obj, null);

                    // Property types outside System namespaces and not enums are treated as
                    // complex and flattened with ToDetailedString.
                    if (!prop.PropertyType.IsEnum && !prop.PropertyType.Namespace.StartsWith("System"))
                        propValue = propValue?.ToDetailedString();

                    // Each value is wrapped in double quotes with inner double quotes turned into
                    // single quotes, so a null value becomes a pair of empty quotes.
                    propValue = "\"" + propValue?.ToString().Replace("\"", "'") + "\"";

                    result.Append(propValue + ",");
                });

            var str = result.ToString();
            return string.IsNullOrEmpty(str) ? str : str.Substring(0, result.Length-1);
        }

        public static string ToDetailedString(this object obj)
        {
            var type = obj.GetType();
            var props = type.GetProperties(
                BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);

            StringBuilder result = new StringBuilder();

            Array.ForEach(props,
                (prop) =>
                {
                    object value = null;
                    // A getter that throws is swallowed and the property is written with an empty
                    // value.
                    try
                    {
                        value = prop.GetValue(obj, null);
                    }
                    catch { }

                    // Collection values are flattened into one string, each element followed by ";
                    // ", with complex elements expanded recursively.
                    if (value is IEnumerable)
                    {
                        StringBuilder sb = new StringBuilder();

                        foreach (var x in value as IEnumerable)
                        {
                            type = x.GetType();
                            
                            if (!type.IsEnum && !type.Namespace.StartsWith("System"))
                                sb.Append((x?.ToDetailedString()) + "; ");
                            else
                                sb.Append((x?.ToString().Replace("\"", "'")) + "; ");
                        }

                        value = sb.ToString();
                    }

                    // Each property goes on its own line as "Name: value; ", and the final
                    // character of the text is removed before returning.
                    result.AppendLine(prop.Name + ": " + value + "; ");
                });

            var str = result.ToString();
            return string.IsNullOrEmpty(str) ? str : str.Substring(0, result.Length-1);
        }
    }

    public static class EnumUtils
    {
        public static TAttribute GetAttribute<TAttribute>(this Enum value)
            where TAttribute : Attribute
        {
            var enumType = value.GetType();
            var enumName = Enum.GetName(enumType, value);
            // Reads the attributes on the enum field that has the value's name; SingleOrDefault
            // gives null when the field has none and throws when it has several.
            return enumType.GetField(enumName).GetCustomAttributes(false).OfType<TAttribute>().SingleOrDefault();
        }

        public static string GetDescription(this Enum value)
        {
            var attribute = value.GetAttribute<DescriptionAttribute>();
            // Falls back to the enum's own ToString text when no DescriptionAttribute is present.
            return attribute?.Description ?? value.ToString();
        }
    }

    /// <summary>
    /// Attribute carrying one Public flag set through its constructor.
    /// </summary>
    public class PublicEnumMember : Attribute
    {
        public bool Public { get; }

        public PublicEnumMember(bool isPublic)
        {
            Public = isPublic;
        }
    }


    public static class GuidUtils
    {
        public static readonly Guid AzureNamespace  = new Guid("AAA2A4B3-7842-4D67-92CB-F62CE9A9056B");
        public static readonly Guid CitrixNamespace = new Guid("eb3eecdd-d702-44cc-81e0-525f54dec975");
        public static readonly Guid DnsNamespace   = new Guid("6ba7b810-9dad-11d1-80b4-00c04fd430c8");
        public static readonly Guid UrlNamespace   = new Guid("6ba7b811-9dad-11d1-80b4-00c04fd430c8");
        public static readonly Guid IsoOidNamespace = new Guid("6ba7b812-9dad-11d1-80b4-00c04fd430c8");

        /// <summary>
        /// The same namespace and name always produce the same Guid; this overload uses version 5.
        /// </summary>
        public static Guid CreateByName(Guid namespaceId, string name)
        {
            return CreateByName(namespaceId, name, 5);
        }

        public static Guid CreateAwsFolder(string name)
        {
            // The name is prefixed with "AwsFolder" and hashed under a fixed namespace, so the
            // same folder name gives the same id on every call.
            return CreateByName(new Guid("EE070A93-F81C-4D84-AA51-A65EBAB4948A"), "AwsFolder" + name);
        }

        public static Guid CreateUnassignedMachinesDesktopGroupId(string url)
        {
            // Depends only on the url, so one url always maps to one id under the fixed namespace
            // field defined in this class.
            return CreateByName(CitrixNamespace, url + ":Unassigned Machines");
        }


        public static Guid CreateByName(Guid namespaceId, string name, int version)
        {
            if (name == null)
                throw new ArgumentNullException("name");

            if (version != 3 && version != 5)
                throw new ArgumentOutOfRangeException("version", "version must be either 3 or 5.");

            byte[] nameBytes = Encoding.UTF8.GetBytes(name);
            byte[] namespaceBytes = namespaceId.ToByteArray();
            // Guid.ToByteArray stores its first three fields little-endian; swapping puts them in
            // big-endian order before hashing, as name-based UUIDs expect.
            SwapByteOrder(namespaceBytes);

            byte[] hash;
            // Version 3 hashes with MD5 and version 5 with SHA-1; the namespace bytes go in first
            // and the name bytes finish the hash.
            using (HashAlgorithm algo = version == 3 ? SecureCryptographic.InvokeMD5Method("Create") : SecureCryptographic.InvokeSHA1Method("Create"))
            {
                algo.TransformBlock(namespaceBytes, 0, namespaceBytes.Length, null, 0);
                algo.TransformFinalBlock(nameBytes, 0, nameBytes.Length);
                hash = algo.Hash;
            }

            byte[] newGuid = new byte[16];
            // Only the first 16 bytes of the digest are kept.
            Array.Copy(hash, 0, newGuid, 0, 16);

            // Replaces the high nibble of byte 6 with the version, so version 5 turns 0x3A into
            // 0x5A.
            newGuid[6] = (byte)((newGuid[6] & 0x0F) | (version << 4));
            // Sets the top two bits of byte 8 to binary 10, the standard UUID variant, so 0xFF
            // becomes 0xBF.
            newGuid[8] = (byte)((newGuid[8] & 0x3F) | 0x80);

            // Converts back to the little-endian field layout the Guid byte-array constructor
            // reads.
            SwapByteOrder(newGuid);

            return new Guid(newGuid);
        }

        /// <summary>
        /// Reverses bytes 0 to 3, then 4 and 5, then 6 and 7, and leaves bytes 8 to 15 as they are;
        /// applying it twice restores the input.
        /// </summary>
        internal static void SwapByteOrder(byte[] guid)
        {
            SwapBytes(guid, 0, 3);
            SwapBytes(guid, 1, 2);
            SwapBytes(guid, 4, 5);
            SwapBytes(guid, 6, 7);
        }

        static void SwapBytes(byte[] guid, int left, int right)
        {
            byte temp = guid[left];
            guid[left] = guid[right];
            guid[right] = temp;
        }

        public static bool IsGuidEmpty(this string origin)
        {
            if (origin == null)
                return false;

            Guid checkedGuid = Guid.Empty;
            // Compares against Guid.Empty's default hyphenated ToString form only, so braced or
            // hyphen-less spellings of the empty Guid give false, and null gives false too.
            return checkedGuid.ToString() == origin;
        }
    }
}
