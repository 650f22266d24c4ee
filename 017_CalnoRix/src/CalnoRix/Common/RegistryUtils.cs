using System;
using log4net;
using Microsoft.Win32;

namespace CalnoRix.Common
{
    /// <summary>
    /// Reads, writes and deletes registry values by full key path, hive name first (for example
    /// HKEY_LOCAL_MACHINE\SOFTWARE\...).
    /// </summary>
    public static class RegistryUtils
    {
        private static readonly ILog log = LogManager.GetLogger(nameof(RegistryUtils));

        /// <summary>
        /// The value converted to T; the default when the key or the value is missing, or when
        /// it cannot be read or converted. Such a failure is logged unless logErrors is false.
        /// </summary>
        public static T GetValueOrDefault<T>(string keyPath, string valueName, T defaultValue = default(T), bool logErrors = true)
        {
            try
            {
                object value = Registry.GetValue(keyPath, valueName, null);
                if (value == null)
                {
                    return defaultValue;
                }
                if (value is T)
                {
                    return (T)value;
                }
                return (T)Convert.ChangeType(value, typeof(T));
            }
            catch (Exception ex)
            {
                if (logErrors)
                {
                    log.Warn($"Could not read registry value {valueName} of {keyPath}: {ex.Message}");
                }
                return defaultValue;
            }
        }

        /// <summary>
        /// Writes the value, creating the key when it is missing. A value that is neither a
        /// number nor a string (a date, say) is stored as its text.
        /// </summary>
        public static void CreateKeyByName<T>(string keyPath, string valueName, T value)
        {
            Registry.SetValue(keyPath, valueName, value);
        }

        /// <summary>
        /// Deletes the value; false when the key or the value was not there.
        /// </summary>
        public static bool DeleteValue(string keyPath, string valueName)
        {
            int slash = keyPath.IndexOf('\\');
            string hive = slash < 0 ? keyPath : keyPath.Substring(0, slash);
            string subKey = slash < 0 ? string.Empty : keyPath.Substring(slash + 1);
            RegistryKey root;
            switch (hive.ToUpperInvariant())
            {
                case "HKEY_LOCAL_MACHINE": root = Registry.LocalMachine; break;
                case "HKEY_CURRENT_USER": root = Registry.CurrentUser; break;
                case "HKEY_USERS": root = Registry.Users; break;
                case "HKEY_CLASSES_ROOT": root = Registry.ClassesRoot; break;
                case "HKEY_CURRENT_CONFIG": root = Registry.CurrentConfig; break;
                default: throw new ArgumentException("Unknown registry hive: " + hive, nameof(keyPath));
            }
            using (RegistryKey key = root.OpenSubKey(subKey, true))
            {
                if (key == null || key.GetValue(valueName) == null)
                {
                    return false;
                }
                key.DeleteValue(valueName);
                return true;
            }
        }
    }
}
