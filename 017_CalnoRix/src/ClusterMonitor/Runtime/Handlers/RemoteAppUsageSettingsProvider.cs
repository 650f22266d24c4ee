/*
 * Reads the remote app usage tracker settings once from four integer values under a fixed
 * HKEY_LOCAL_MACHINE key and caches them for the life of the process. Instance builds the settings
 * on first access through GetOrCreateSettings. That method asks GetRegistryValueOrDefault for each
 * value and applies a default wherever the value is missing, unreadable or out of range.
 */
using System;
using log4net;
using Microsoft.Win32;

namespace ClusterMonitor.Runtime.Handlers
{
    internal static class RemoteAppUsageSettingsProvider
    {
        private static RemoteAppUsageTrackerSettings _instance;
        private static readonly ILog _logger = LogManager.GetLogger(nameof(RemoteAppUsageSettingsProvider));

        private static class RegistryDescriptors
        {
            public const string RootKey = @"HKEY_LOCAL_MACHINE";
            public const string KeyPath = @"Software\CalnoRix\ZalriVio\MonitorSvc\RemoteAppUsage";
            /// <summary>
            /// Only this full path is passed to Registry.GetValue, which takes the hive name as the
            /// first segment of the key.
            /// </summary>
            public const string Key = @"HKEY_LOCAL_MACHINE\Software\CalnoRix\ZalriVio\MonitorSvc\RemoteAppUsage";

            public static class Values
            {
                public const string IsEnabled = nameof(IsEnabled);
                public const string LocalAggregatorIntervalInSec = nameof(LocalAggregatorIntervalInSec);
                public const string CentralAggregatorIntervalInSec = nameof(CentralAggregatorIntervalInSec);
                public const string AggregatorRequesterIntervalInSec = nameof(AggregatorRequesterIntervalInSec);
            }
        }

        /// <summary>
        /// Once built, the settings are never re-read, so registry changes take effect only in a
        /// new process.
        /// </summary>
        public static RemoteAppUsageTrackerSettings Instance => _instance ?? (_instance = GetOrCreateSettings());

        private static RemoteAppUsageTrackerSettings GetOrCreateSettings()
        {
            var isEnabled = GetRegistryValueOrDefault(RegistryDescriptors.Values.IsEnabled);
            // A missing value means enabled; a stored 0 disables, and any other number enables.
            var isEnabledValue = isEnabled.HasValue ? isEnabled.Value != 0 : true;

            var localAggregatorIntervalInSec = GetRegistryValueOrDefault(RegistryDescriptors.Values.LocalAggregatorIntervalInSec);
            // GetValueOrDefault turns a missing value into 0, so missing, zero and negative values
            // all fall back: -3 in the registry gives 5 seconds.
            var localAggregatorIntervalInSecValue = localAggregatorIntervalInSec.GetValueOrDefault() > 0 ? localAggregatorIntervalInSec.Value : 5;

            var centralAggregatorIntervalInSec = GetRegistryValueOrDefault(RegistryDescriptors.Values.CentralAggregatorIntervalInSec);
            // Same rule as the local interval, with a 30-second default.
            var centralAggregatorIntervalInSecValue = centralAggregatorIntervalInSec.GetValueOrDefault() > 0 ? centralAggregatorIntervalInSec.Value : 30;

            var aggregatorRequesterIntervalInSec = GetRegistryValueOrDefault(RegistryDescriptors.Values.AggregatorRequesterIntervalInSec);
            // Same rule again, also defaulting to 30 seconds.
            var aggregatorRequesterIntervalInSecValue = aggregatorRequesterIntervalInSec.GetValueOrDefault() > 0 ? aggregatorRequesterIntervalInSec.Value : 30;
            
            return new RemoteAppUsageTrackerSettings()
            {
                IsEnabled = isEnabledValue,
                LocalAggregatorIntervalInSec = localAggregatorIntervalInSecValue,
                CentralAggregatorIntervalInSec = centralAggregatorIntervalInSecValue,
                AggregatorRequesterIntervalInSec = aggregatorRequesterIntervalInSecValue
            };
        }

        private static int? GetRegistryValueOrDefault(string valueName)
        {
            try
            {
                var value = Registry.GetValue(RegistryDescriptors.Key, valueName, null);

                // Registry.GetValue yields null when the key or value is absent, and only a value
                // that comes back as int (a DWORD) is used; a string such as "10" is treated as
                // missing.
                return value is int result ? (int?)result : null;
            }
            catch (Exception e)
            {
                // Errors such as denied access are logged and treated like a missing value, so the
                // caller applies its default.
                _logger.Warn($"event_name=RegistryGetValueFault value_name={valueName}.", e);

                return null;
            }
        }
    }
}
