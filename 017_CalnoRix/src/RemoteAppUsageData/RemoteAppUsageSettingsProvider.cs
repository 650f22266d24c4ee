/*
 * Loads remote app usage settings from integer registry values under one HKEY_LOCAL_MACHINE key
 * and caches them after the first read. Settings calls Init on first access. Init reads each value
 * through GetRegistryValue, which returns null when the value is missing, unreadable or not an
 * integer. Init then substitutes defaults: enabled, and intervals of 5, 30 and 30 seconds.
 * Registry changes made after the first read are not picked up.
 */
namespace RemoteAppUsageData
{
    using System;

    using log4net;

    using Microsoft.Win32;

    internal static class RemoteAppUsageSettingsProvider
    {
        /// <summary>
        /// Null until Settings is first read, then reused for all later reads.
        /// </summary>
        private static RemoteAppUsageSettings settings;
        private static readonly ILog _logger = LogManager.GetLogger("RemoteAppUsageSettingsProvider");

        public static RemoteAppUsageSettings Settings
        {
            get { return settings ?? (settings = RemoteAppUsageSettingsProvider.Init()); }
        }

        private static RemoteAppUsageSettings Init()
        {
            // With a lifted comparison, null != 0 is true, so a missing IsEnabled value counts as
            // enabled and only an explicit 0 disables.
            var isEnabled = RemoteAppUsageSettingsProvider.GetRegistryValue("IsEnabled") != 0;

            // The pattern matches only a non-null value above zero, so 10 gives 10 while null, 0
            // or -1 give the default of 5.
            var localAggregatorIntervalInSec = RemoteAppUsageSettingsProvider.GetRegistryValue("LocalAggregatorIntervalInSec") is > 0 and var localAggregatorIntervalInSecValue
                ? localAggregatorIntervalInSecValue
                : 5;

            var centralAggregatorIntervalInSec = RemoteAppUsageSettingsProvider.GetRegistryValue("CentralAggregatorIntervalInSec") is > 0 and var centralAggregatorIntervalInSecValue
                ? centralAggregatorIntervalInSecValue
                : 30;

            var aggregatorRequesterIntervalInSec = RemoteAppUsageSettingsProvider.GetRegistryValue("AggregatorRequesterIntervalInSec") is > 0 and var aggregatorRequesterIntervalInSecValue
                ? aggregatorRequesterIntervalInSecValue
                : 30;

            return new RemoteAppUsageSettings
            {
                IsEnabled = isEnabled,
                LocalAggregatorIntervalInSec = localAggregatorIntervalInSec,
                CentralAggregatorIntervalInSec = centralAggregatorIntervalInSec,
                AggregatorRequesterIntervalInSec = aggregatorRequesterIntervalInSec,
            };
        }

        private static int? GetRegistryValue(string registryEntryName)
        {
            try
            {
                // A missing key or value yields the null default, and a non-int value such as a
                // string "10" fails the type test; both end as null.
                return Registry.GetValue(
                    RegistryPath.MonitorSvcRemoteAppUsageKeyFullName,
                    registryEntryName,
                    null) is int value
                    ? value
                    : null;
            }
            catch (Exception e)
            {
                _logger.Warn($"event_name=RegistryGetValueFault value_name={registryEntryName}.", exception: e);
                // The default of int? is null, so a read error is handled the same as a missing
                // value.
                return default;
            }
        }

        private static class RegistryPath
        {
            public const string RootKeyName = "HKEY_LOCAL_MACHINE";
            public const string MonitorSvcRemoteAppUsageKeyName = "Software\\CalnoRix\\ZalriVio\\MonitorSvc\\RemoteAppUsage";
            /// <summary>
            /// Registry.GetValue expects the full key name starting with the root hive name.
            /// </summary>
            public const string MonitorSvcRemoteAppUsageKeyFullName = RootKeyName + "\\" + MonitorSvcRemoteAppUsageKeyName;

            /// <summary>
            /// nameof yields just the member name, for example "IsEnabled", matching the literals
            /// used in Init.
            /// </summary>
            public static class ValueNames
            {
                public const string IsEnabled = nameof(settings.IsEnabled);
                public const string LocalAggregatorIntervalInSec = nameof(settings.LocalAggregatorIntervalInSec);
                public const string CentralAggregatorIntervalInSec = nameof(settings.CentralAggregatorIntervalInSec);
                public const string AggregatorRequesterIntervalInSec = nameof(settings.AggregatorRequesterIntervalInSec);
            }
        }
    }
}
