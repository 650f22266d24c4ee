/*
 * Reads aggregation settings from registry values under the local machine hive and keeps them in a
 * static cache. The Settings getter calls LoadSettings on first use, which reads four integers
 * through ReadRegistryInt. Values that are missing, not integers or unreadable come back as null,
 * and defaults apply.
 */
using System;
using Microsoft.Win32;

namespace FolderTreeSync
{
    internal static class AppUsageSettingsProvider
    {
        private static AggregationSettings cachedSettings;
        private static readonly log4net.ILog Log =
            log4net.LogManager.GetLogger("RemoteAppUsageSettingsProvider");

        public static AggregationSettings Settings
        {
            get
            {
                // Reads the cache into a local so the null check and the return use one reference;
                // once loaded, later calls skip the registry.
                var result = cachedSettings;
                if (result == null)
                    result = LoadSettings();

                cachedSettings = result;
                return result;
            }
        }

        private static AggregationSettings LoadSettings()
        {
            var enabled = ReadRegistryInt(
                RegistryPaths.SettingNames.IsEnabled);
            var localAggMod = ReadRegistryInt(
                RegistryPaths.SettingNames.LocalAggregatorIntervalInSec);
            var centralAggMod = ReadRegistryInt(
                RegistryPaths.SettingNames.CentralAggregatorIntervalInSec);
            var aggReqMod = ReadRegistryInt(
                RegistryPaths.SettingNames.AggregatorRequesterIntervalInSec);

            // A missing IsEnabled turns the feature on, and any nonzero value is true. Null, zero
            // or negative intervals fall back; for example -3 or null for the local interval gives
            // 5, because null > 0 is false.
            return new AggregationSettings
            {
                IsEnabled = (enabled == null) ? true : enabled != 0,
                LocalAggregatorIntervalInSec = (localAggMod > 0 ? localAggMod : 5) ?? 5,
                CentralAggregatorIntervalInSec = (centralAggMod > 0 ? centralAggMod : 30) ?? 30,
                AggregatorRequesterIntervalInSec = (aggReqMod > 0 ? aggReqMod : 30) ?? 30
            };
        }

        private static int? ReadRegistryInt(string valueName)
        {
            try
            {
                var r = Registry.GetValue(RegistryPaths.FullKeyPath, valueName, null);
                // Only DWORD values arrive as int; strings, QWORDs or absent values give null.
                return (r is int) ? (int) r : (int?) null;
            }
            catch (Exception e) {
                // Failures such as denied access are logged and treated as absent, so defaults
                // apply.
                Log.Warn($"event_name=RegistryGetValueFault value_name={valueName}.", e);
                return null;
            }
        }

        private static class RegistryPaths
        {
            public const string RootKeyName = "HKEY_LOCAL_MACHINE";
            public const string KeyPath = "Software\\CalnoRix\\ZalriVio\\MonitorSvc\\RemoteAppUsage";
            /// <summary>
            /// Registry.GetValue needs a full path that begins with a root key name.
            /// </summary>
            public const string FullKeyPath = RootKeyName + "\\" +  KeyPath;

            public static class SettingNames
            {
                public const string IsEnabled = "IsEnabled";
                public const string LocalAggregatorIntervalInSec = "LocalAggregatorIntervalInSec";
                public const string CentralAggregatorIntervalInSec = "CentralAggregatorIntervalInSec";
                public const string AggregatorRequesterIntervalInSec = "AggregatorRequesterIntervalInSec";
            }
        }
    }
}
