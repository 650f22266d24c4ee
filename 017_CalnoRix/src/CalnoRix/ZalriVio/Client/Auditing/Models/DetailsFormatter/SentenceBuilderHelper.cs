/*
 * Static helpers that take a value from a details dictionary or a JSON object by a dot-separated
 * key path and render it as a titled line. EfficientValueSearcher walks the path, GetValueOnly
 * turns its result into text, and the Build methods add the title, a colon and usually a trailing
 * newline.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.Auditing.Models.DetailsFormatter
{
    public static class SentenceBuilderHelper
    {
        /// <summary>
        /// No space follows the colon here, unlike TryGetValueString and the before/after builders.
        /// </summary>
        public static string BuildSentence(Dictionary<string, object> dict, string key, string title)
        {
            var value = GetValueOnly(dict, key);
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            return title + ":" + value.ToString();
        }

        /// <summary>
        /// If the path lookup yields nothing, each path segment is tried as a top-level key
        /// instead. For "Owner.Name" with no "Owner" key, a top-level string "Name" of "X" gives
        /// "title: X\n".
        /// </summary>
        public static string BuildSentenceLine(Dictionary<string, object> dict, string key, string title)
        {
            var value = BuildSentence(dict, key, title);
            if (!string.IsNullOrEmpty(value))
                return value + "\n";

            value = TryGetValueString(dict, key, title);
            if (!string.IsNullOrEmpty(value))
                value += '\n';

            return value;
        }

        private static string TryGetValueString(Dictionary<string, object> baseDict, string compoundKey, string title)
        {
            var keys = compoundKey.Split('.');

            foreach (var key in keys)
            {
                if (baseDict.TryGetValue(key, out var result))
                {
                    if (result is string strResult)
                    {
                        if (!string.IsNullOrEmpty(result.ToString()))
                            return title + ": " + result.ToString();
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// A string value prints on one line. Any other non-null value is converted to JSON and
        /// must have Before and After members, which are printed on separate lines after the title.
        /// </summary>
        public static string BuildBeforeAfterSentence(Dictionary<string, object> dict, string key, string title)
        {
            if (!dict.ContainsKey(key))
                return string.Empty;

            if (dict[key] is string)
            {
                var str = dict[key].ToString();
                return title + ": " + str + "\n";
            }
            else if (dict[key] != null)
            {
                var jObject = JObject.FromObject(dict[key]);
                var result = title + "\nBefore:" + jObject["Before"].ToString() + "\nAfter:" + jObject["After"].ToString() + "\n";
                return result;
            }
            return string.Empty;
        }

        public static string BuildAfterSentence(Dictionary<string, object> dict, string key, string title)
        {
            if (!dict.ContainsKey(key))
                return string.Empty;

            if (dict[key] is string)
            {
                var str = dict[key].ToString();
                return title + ": " + str + "\n";
            }
            var jObject = JObject.FromObject(dict[key]);
            var result = title + ":" + jObject["After"].ToString() + "\n";
            return result;
        }

        public static string BuildBeforeAfterSentence(JObject jObj, string key, string title)
        {
            if (!jObj.ContainsKey(key))
                return string.Empty;

            var result = title + "\nBefore:" + jObj["Before"].ToString() + "\nAfter:" + jObj["After"].ToString() + "\n";
            return result;
        }

        /// <summary>
        /// Walks nested Dictionary&lt;string, object&gt; values along the path and returns the
        /// first non-dictionary value it meets, even if segments remain: with {a: {b: 5}}, both
        /// "a.b" and "a.b.c" give 5. A path ending on a dictionary returns its Values collection. A
        /// missing first key, or a failure such as a missing later key, gives an empty string.
        /// </summary>
        public static object EfficientValueSearcher(Dictionary<string, object> dict, string key)
        {
            try
            {
                var keys = key.Split('.');
                if (!dict.ContainsKey(keys[0]))
                    return string.Empty;

                Dictionary<string, object> dic;
                if (dict[keys[0]] is Dictionary<string, object>)
                {
                    dic = dict[keys[0]] as Dictionary<string, object>;
                }
                else
                {
                    return dict[keys[0]];
                }

                for (var i = 1; i < keys.Length; i++)
                {
                    if (dic[keys[i]] is Dictionary<string, object>)
                    {
                        dic = dic[keys[i]] as Dictionary<string, object>;
                    }
                    else
                    {
                        return dic[keys[i]];
                    }
                }

                return dic.Values;
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// A null result becomes empty text. A Values collection formats as its type name, not as
        /// its contents.
        /// </summary>
        public static string GetValueOnly(Dictionary<string, object> dict, string key)
        {
            var result = EfficientValueSearcher(dict, key);
            return result != null ? string.Format("{0}", result) : string.Empty;
        }

        /// <summary>
        /// Follows the path through JToken indexers. A missing segment or a non-container token
        /// ends in an exception, which is caught and turned into an empty string.
        /// </summary>
        private static string TryGetJObjValueString(JObject jObject, string compoundKey)
        {
            try
            {
                var keys = compoundKey.Split('.');

                if (!jObject.ContainsKey(keys[0]))
                    return string.Empty;

                JToken tempVal = jObject[keys[0]];
                for (var i = 1; i < keys.Length; i++)
                {
                    tempVal = tempVal[keys[i]];
                }
                return tempVal.ToString();

            }

            catch
            {
                return string.Empty;
            }
        }
    }
}
