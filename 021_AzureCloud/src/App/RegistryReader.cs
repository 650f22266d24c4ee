using System;
using System.Globalization;
using log4net;

namespace App
{
    /// <summary>
    /// Reads the collector's settings from values under HKEY_LOCAL_MACHINE; a missing key or
    /// value, or one that does not convert to the asked type, gives the default.
    /// </summary>
    internal sealed class RegistryReader
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(RegistryReader));

        public static RegistryReader Instance { get; } = new RegistryReader();

        private RegistryReader()
        {
        }

        public T GetKey<T>(string path, string name, T defaultValue)
        {
            return ReadRegistryValue(path, name, defaultValue);
        }

        public T ReadRegistryValue<T>(string path, string name, T defaultValue)
        {
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path))
            {
                var value = key?.GetValue(name);
                if (value == null)
                {
                    return defaultValue;
                }

                try
                {
                    return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
                }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
                {
                    Log.Warn($"Registry value {path}\\{name} is not a {typeof(T).Name}", ex);
                    return defaultValue;
                }
            }
        }

        public bool ValueExists(string path, string name)
        {
            using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(path))
            {
                return key?.GetValue(name) != null;
            }
        }
    }
}
