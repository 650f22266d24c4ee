/*
 * Looks up a named setting in a `DebugConfig.txt` beside the executing assembly and returns null
 * when the file or the setting is missing.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace CalnoRix.ZalriVio.Client
{
    public class DebugConfig
    {
        public DebugConfig()
        {
        }

        /// <summary>
        /// Get the debug file "DebugConfig.txt" and look for the setting value
        /// </summary>
        public static string GetSettingValue(string settingName)
        {
            string settingValue = null;
            try
            {
                string debugFile = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "DebugConfig.txt");
                if(File.Exists(debugFile))
                {
                    // Each non-`#` line is split at `:` into a key and the text up to any second
                    // colon. A line with no colon or a repeated key throws inside the `try`, so
                    // the method returns null for every setting.
                    File.ReadAllLines(debugFile)
                        .Where(x => !x.StartsWith("#"))
                        .ToList()
                        .Select(x => x.Split(':'))
                        .ToDictionary(x => x[0], x => x[1])
                        .TryGetValue(settingName, out settingValue);
                }
            }
            catch { }
            return settingValue;
        }
    }
}
