/*
 * Reads a named value under an HKEY_LOCAL_MACHINE subkey as a string, returning null when anything
 * is missing or fails.
 */
using log4net;

using Microsoft.Win32;

using System;

namespace CalnoRix.ZalriVio.Client.Interfaces.Impl.Director
{
    public class RegistryURLProvider : IURLProvider
    {
        public RegistryURLProvider(string registryPath = @"SOFTWARE\CalnoRix\ZalriVio\Console\ActivityFile")
        {
            RegistryPath = registryPath;
        }

        protected static ILog _logger = LogManager.GetLogger(
            typeof(RegistryURLProvider));

        public string RegistryPath { get; }

        /// <summary>
        /// Returns null in three cases: the subkey does not exist, the value is absent, or opening
        /// or reading throws, which is logged as a warning rather than passed on.
        /// </summary>
        public string GetValueByKey(string key)
        {
            try
            {
                //must be using or registry key will not be closed properly which is causing a crash #20272
                using (RegistryKey rkey = Registry.LocalMachine.OpenSubKey(RegistryPath))
                {
                    if (rkey != null)
                    {
                        var url = rkey.GetValue(key, null);
                        _logger.Debug(
                            $"got url={url} from registry={RegistryPath}:{key}");
                        // Non-string registry values, such as a DWORD, are converted to their
                        // string form.
                        return url == null ? null : Convert.ToString(url);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Warn("Failed at GetMasterBrokerURLFromRegistry.", ex);
            }

            return null;
        }
    }
}
