/*
 * Reads integration settings from named values under one HKLM registry key and falls back to
 * built-in defaults when a value is absent or unreadable. Each reader opens the key read-only per
 * call, and the reader catches and logs any failure, so registry problems never reach callers as
 * exceptions. The three age settings are read from the registry at most once per process, while
 * the other getters reread it on every call. GetServerUrl combines the SSL flag, the given address
 * and an optional port override into the base URL the data providers build on.
 */
using System;
using log4net;
using Microsoft.Win32;

namespace XenDesktopMonitor.Internal
{
    /// <summary>
    /// Provider of settings for CvadIntegration from registry.
    /// </summary>
    internal static class SettingsProvider
    {
        private static readonly ILog Log = LogManager.GetLogger("SettingsProvider");

        /// <summary>
        /// Defaults to 240 minutes, that is 4 hours.
        /// </summary>
        private static readonly Lazy<TimeSpan> LazyMaxConnectionsAge =
            new Lazy<TimeSpan>(() => TimeSpan.FromMinutes(ReadNumericValue("MaxConnectionsAgeInMinutes", 240)));

        /// <summary>
        /// Defaults to 60 minutes.
        /// </summary>
        private static readonly Lazy<TimeSpan> LazyMaxConnectionFailureLogsAge =
            new Lazy<TimeSpan>(() => TimeSpan.FromMinutes(ReadNumericValue("MaxConnectionFailureLogsAgeInMinutes", 60)));

        /// <summary>
        /// Defaults to 24 hours.
        /// </summary>
        private static readonly Lazy<TimeSpan> LazyMaxAgeForClosedApplications =
            new Lazy<TimeSpan>(() => TimeSpan.FromHours(ReadNumericValue("MaxAgeForClosedApplicationsInHours", 24)));

        /// <summary>
        /// Age of connection that should be refreshed
        /// </summary>
        public static TimeSpan MaxConnectionsAge => LazyMaxConnectionsAge.Value;

        /// <summary>
        /// Age of connection failure logs that should be refreshed
        /// </summary>
        public static TimeSpan MaxConnectionFailureLogsAge => LazyMaxConnectionFailureLogsAge.Value;

        /// <summary>
        /// As a field initializer this is read when the class is first initialized. Static
        /// initializers run in textual order, so it depends on LazyMaxAgeForClosedApplications
        /// being declared above it.
        /// </summary>
        public static TimeSpan MaxAgeForClosedApplications = LazyMaxAgeForClosedApplications.Value;

        /// <summary>
        /// Force the use of a check on a specific version of the OData API.
        /// </summary>
        public static string GetForcedApiVersion()
        {
            // Null means the value is missing, unreadable or not a string.
            if (!TryReadStringValue("ApiVersion", out string apiVersion))
                return null;

            return apiVersion;
        }

        public static Uri GetServerUrl(string serverAddress)
        {
            const string format = "{0}://{1}";
            string serverProtocol = ReadServerProtocolFromRegistry();
            string serverUrl = string.Format(format, serverProtocol, serverAddress);
            int? serverPort = ReadServerPortFromRegistry();

            if (serverPort.HasValue)
            {
                serverUrl = ReplacePort(serverUrl, serverPort.Value);
            }

            Log.Debug("CVAD URL: " + serverUrl);

            // The Uri always ends with a slash after the host; the callers append their path to it.
            return new Uri(serverUrl);
        }

        public static int GetRetryCount()
        {
            // Defaults to 3 when unset. A stored value is returned as is, including zero or
            // negatives.
            if (!TryReadNumericValue("RetryCount", out int retriesCount))
            {
                return 3;
            }

            return retriesCount;
        }

        public static int GetPageSize()
        {
            // Defaults to 1000 items when unset.
            if (!TryReadNumericValue("PageLimit", out int pageLimit))
            {
               return 1000;
            }

            return pageLimit;
        }

        #region Private methods

        /// <summary>
        /// Read the setting of SSL usage from registry:
        /// HKEY_LOCAL_MACHINE\SOFTWARE\CalnoRix\ZalriVio\Agent\XenDesktop Data Collection\EnableODataOverSSL
        /// Returns http if key doesn't exist or value can't be retrieved
        /// </summary>
        private static string ReadServerProtocolFromRegistry()
        {
            bool sslEnabled = false;

            try
            {
                // A missing key gives null, which the null-conditional below turns into "no
                // value", so the protocol falls back to http.
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalnoRix\ZalriVio\Agent\XenDesktop Data Collection", false))
                {
                    object sslSettings = regKey?.GetValue("EnableODataOverSSL");

                    if (sslSettings != null)
                    {
                        // A DWORD is true when it is nonzero, and a string must be "true" or
                        // "false". Any other string throws, is caught, and leaves http.
                        sslEnabled = Convert.ToBoolean(sslSettings);
                    }
                }
            }
            catch
            {
                Log.Error("Unexpected error during Read XD Uri Protocol From Registry");
            }

            return sslEnabled ? "https" : "http";
        }

        private static int? ReadServerPortFromRegistry()
        {
            // Zero or a negative number counts as no override, so the default port of the protocol
            // is used.
            if (TryReadNumericValue("ODataPort", out int port) && port > 0)
            {
                return port;
            }

            return null;
        }

        private static bool TryReadStringValue(string valueName, out string value)
        {
            try
            {
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalnoRix\ZalriVio\Agent\XenDesktop Data Collection", false))
                {
                    object val = regKey?.GetValue(valueName);
                    if (val != null)
                    {
                        // A non-string value such as a DWORD makes this cast throw. The catch
                        // below then treats it as missing.
                        value = (string)val;
                        return true;
                    }
                }
            }
            catch
            {
                Log.Error("Unexpected error during Read XD Uri Protocol From Registry");
            }

            value = null;
            return false;
        }

        private static bool TryReadNumericValue(string valueName, out int value)
        {
            try
            {
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalnoRix\ZalriVio\Agent\XenDesktop Data Collection", false))
                {
                    object val = regKey?.GetValue(valueName);
                    if (val != null)
                    {
                        // Accepts DWORD values and numeric strings. A non-numeric string throws
                        // FormatException, which is caught and reported as missing.
                        value = Convert.ToInt32(val);
                        return true;
                    }
                }
            }
            catch
            {
                Log.Error($"Failed to read registry value {valueName} from SOFTWARE\\CalnoRix\\ZalriVio\\Agent\\XenDesktop Data Collection");
            }

            // The out parameter must be assigned on every failure path, so zero is used with a
            // false result.
            value = 0;
            return false;
        }

        private static int ReadNumericValue(string valueName, int defaultValue)
        {
            if (!TryReadNumericValue(valueName, out int value))
            {
                value = defaultValue;
            }

            return value;
        }

        private static string ReplacePort(string url, int newPort)
        {
            // Null or empty input is returned unchanged, since UriBuilder would throw on it.
            if (string.IsNullOrEmpty(url))
                return url;

            var uriBuilder = new UriBuilder(url)
            {
                Port = newPort
            };

            // Uri.ToString normalizes the result and adds the trailing slash after the host or
            // port.
            return uriBuilder.Uri.ToString();
        }

        #endregion
    }
}
