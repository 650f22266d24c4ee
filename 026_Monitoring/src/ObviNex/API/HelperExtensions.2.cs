/*
 * Extension helpers for the API. They wrap items in DataSet with Total set to the number of items
 * added. They load a stream as XML with DTDs prohibited and read node text as typed values,
 * falling back to defaults. They await tasks and log failures through one shared logger, either
 * swallowing or rethrowing the error. The dictionary helpers build lookups from awaited results
 * and use them to update items in place, skipping null or missing keys.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Xml;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace ObviNex.API
{
    public static partial class HelperExtensions
    {
        private static readonly ILog _logger = LogManager.GetLogger("ObviNex.API");

        /// <summary>
        /// Returns default(T) for an absent key, but a null key throws from ContainsKey, unlike
        /// Lookup below.
        /// </summary>
        public static T GetValueOrDefault<K, T>(this Dictionary<K, T> dict, K key) => 
            dict.ContainsKey(key) ? dict[key] : default(T);

        public static DataSet<T> ItemToSet<T>(this T item) where T : class
        {
            var set = new DataSet<T>();

            set.Add(item);
            set.Total = 1;

            return set;
        }

        public static DataSet<T> ItemsToSet<T>(this IEnumerable<T> item) where T : class
        {
            var set = new DataSet<T>();

            set.AddRange(item);
            set.Total = set.Count;

            return set;
        }

        public static XmlDocument ToXml(this Stream stream)
        {
            // Both the document and the reader clear their resolvers and prohibit DTDs, so input
            // containing a DOCTYPE fails to load instead of resolving or expanding entities.
            var xmlDoc = new XmlDocument() { XmlResolver = null };

            var xmlReader = new XmlTextReader(new StreamReader(stream));
            xmlReader.XmlResolver = null;
            xmlReader.DtdProcessing = DtdProcessing.Prohibit;

            xmlDoc.Load(xmlReader);

            return xmlDoc;
        }

        public static int GetIntValue(this XmlNode node)
        {
            int result;
            // A missing node, empty text or text such as "12a" fails TryParse, which leaves result
            // at 0.
            int.TryParse(node?.InnerText ?? string.Empty, out result);
            return result;
        }

        public static bool GetBoolValue(this XmlNode node)
        {
            bool result;
            // Only "true" or "false" in any letter case parses; anything else gives false.
            bool.TryParse(node?.InnerText ?? string.Empty, out result);
            return result;
        }

        public static long GetLongValue(this XmlNode node)
        {
            long result;
            long.TryParse(node?.InnerText ?? string.Empty, out result);
            return result;
        }

        public static string GetStringValue(this XmlNode node)
            => node?.InnerText;

        /// <summary>
        /// Null or malformed text throws rather than yielding Guid.Empty.
        /// </summary>
        public static Guid ToGuid(this string str) =>
            new Guid(str);

        public static async Task<T> ContinueOnError<T>(this Task<T> asyncTask, string taskName = null)
        {
            // The error is logged and swallowed, so callers receive default(T), for example null,
            // and must tolerate it.
            var result = default(T);
            try
            {
                result = await asyncTask;
            }
            catch (Exception ex)
            {
                _logger.Error($"Error on {taskName ?? "async task"}. Continue sequence.", ex);
            }
            return result;
        }

        public static async Task<T> TraceError<T>(this Task<T> asyncTask, string taskName = null)
        {
            try
            {
                return await asyncTask;
            }
            catch (Exception ex)
            {
                _logger.Error($"Error executing data collection task - {taskName ?? "async task"}.", ex);
                // The bare throw keeps the original stack trace, so callers still see the failure
                // after it is logged.
                throw;
            }
        }

        /// <summary>
        /// ToDictionary throws if the selector returns a duplicate or null key.
        /// </summary>
        internal static async Task<Dictionary<TKey, TOut>> ToDictionaryAsync<TKey, TOut>(this Task<IEnumerable<TOut>> task, Func<TOut, TKey> keySelector) 
            => (await task).ToDictionary(keySelector);

        /// <summary>
        /// This overload is needed because Task&lt;DataSet&lt;T&gt;&gt; does not convert to
        /// Task&lt;IEnumerable&lt;T&gt;&gt;.
        /// </summary>
        internal static async Task<Dictionary<TKey, TValue>> ToDictionaryAsync<TKey, TValue>(this Task<DataSet<TValue>> task, Func<TValue, TKey> keySelector)
            where TValue: class
                => (await task).ToDictionary(keySelector);

        public static TValue Lookup<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key)
            => key == null ? default(TValue) : dict.TryGetValue(key, out var value) ? value : default(TValue);

        public static void Enrich<T, TEntity, TKey>(this IEnumerable<T> col, Dictionary<TKey, TEntity> entity, Func<T, TKey> getKey, Action<T, TEntity> update)
        {
            foreach (var t in col)
            {
                var key = getKey(t);
                // Items whose key is null or absent from the dictionary are left unchanged.
                if( key != null && entity.TryGetValue(key, out var value) ) 
                    update(t, value);
            }
        }

    }
}
