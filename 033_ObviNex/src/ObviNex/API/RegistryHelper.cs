/*
 * Reads tuning settings from one registry key under HKEY_LOCAL_MACHINE and falls back to a
 * caller-supplied default when the key, the value or its type does not fit; the string constants
 * are the value names callers pass to GetRegistryValueData.
 */
using log4net;
using Microsoft.Win32;

namespace ObviNex.API
{
    public static class RegistryHelper
    {
        /// <summary>
        /// This subkey is opened read-only on every call and nothing is cached, so a changed value
        /// is seen on the next read.
        /// </summary>
        public const string CitrixRootKey = @"SOFTWARE\CalnoRix\ZalriVio\Agent\Citrix";

        public const string SnapshotCacheTimeout = "SnapshotCacheTimeoutMinutes";
        public const string RetryCount = "RetryCount";
        public const string EnableProviderLog = "EnableProviderLog";
        public const string ObviNexApi = "ObviNexApi";
        public const string MinPageSize = "MinPageSize";
        public const string DataLossThresholdPercentage = "DataLossThresholdPercentage";

        public const string DataLossHttpStatusCodes = "DataLossHttpStatusCodes";

        public const string ScopeIdsChunkSize = "ScopeIdsChunkSize";
        public const string DeliveryGroupPageSize = "DeliveryGroupPageSize";
        public const string MaxConnectionsAgeInMinutes = "MaxConnectionsAgeInMinutes";
        public const string MaxAgeForClosedApplicationsInHours = "MaxAgeForClosedApplicationsInHours";
        public const string UseODataPagination = "UseODataPagination";
        public const string SlipDelaySeconds = "SlipDelaySeconds";
        public const string MaxSlipCount = "MaxSlipCount";

        private static readonly ILog Log = LogManager.GetLogger("ObviNex.API.RegistryHelper");

        /// <summary>
        /// The catch-all makes every failure yield the default, so callers cannot tell a missing
        /// value from a failed read.
        /// </summary>
        public static T GetRegistryValueData<T>(string valueName, T defaultValue)
        {
            var value = defaultValue;
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(CitrixRootKey, false))
                {
                    if (key != null)
                    {
                        // A DWORD comes back as a boxed int, so reading it with T=long throws
                        // InvalidCastException and the catch returns the default.
                        value = (T)key.GetValue(valueName, defaultValue);
                        Log.Debug($"Value {value} of registry {valueName} was read successfully");
                    }

                    // When the subkey is missing, value is still the default.
                    return value;
                }
            }
            catch
            {
                // value still holds the default unless the failure came after the cast succeeded.
                return value;
            }
        }
    }
}
