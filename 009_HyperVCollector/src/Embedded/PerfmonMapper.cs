using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Embedded
{
    /// <summary>
    /// Turns an English performance counter, category or instance name into the name this
    /// machine's language gives it, through the two name tables of the Perflib registry key
    /// (English under 009, local under CurrentLanguage). A name with no entry is returned as it is.
    /// </summary>
    internal static class PerfmonMapper
    {
        private const string PerflibKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Perflib\";

        private static readonly Lazy<Dictionary<string, string>> englishToLocal = new Lazy<Dictionary<string, string>>(Load);

        public static string Map(string englishName)
        {
            return englishToLocal.Value.TryGetValue(englishName, out var localName) ? localName : englishName;
        }

        private static Dictionary<string, string> Load()
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                var english = ReadTable(PerflibKey + "009");
                var local = ReadTable(PerflibKey + "CurrentLanguage");
                foreach (var entry in english)
                {
                    if (local.TryGetValue(entry.Key, out var localName) && !result.ContainsKey(entry.Value))
                        result[entry.Value] = localName;
                }
            }
            catch (Exception)
            {
                // No name tables: every name stays English.
            }
            return result;
        }

        // The Counter value is a list of index/name pairs.
        private static Dictionary<string, string> ReadTable(string keyName)
        {
            var table = new Dictionary<string, string>();
            using (var key = Registry.LocalMachine.OpenSubKey(keyName))
            {
                var pairs = key?.GetValue("Counter") as string[] ?? new string[0];
                for (var i = 0; i + 1 < pairs.Length; i += 2)
                    table[pairs[i]] = pairs[i + 1];
            }
            return table;
        }
    }
}
