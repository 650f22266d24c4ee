/*
 * Reads two feature switches from the same local-machine registry key. Each method opens the key
 * on every call and returns false when the key or value is missing or the read fails.
 */
using Microsoft.Win32;

namespace paConsole.UI.Common
{
    public static class RegistryHelper
    {
        private const string consoleRegistryKey = @"SOFTWARE\CalnoRix\ZalriVio\Console";

        public static bool IsMonitorClusterAdvancedManagementEnabled()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RegistryHelper.consoleRegistryKey))
                {
                    var mcRegKey = key?.GetValue("MC");

                    // Any nonzero integer turns this on, so 2 or -1 both return true. A value
                    // stored with a non-integer type makes the cast throw, and the catch turns
                    // that into false.
                    if (mcRegKey != null && (int)mcRegKey != 0)
                    {
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        public static bool IsIncidentsTabEnabled()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RegistryHelper.consoleRegistryKey))
                {
                    var mcRegKey = key?.GetValue("EnableIncidentsTab");

                    // Unlike the MC switch, only exactly 1 enables the tab, so a stored 2 returns
                    // false.
                    if (mcRegKey != null && (int)mcRegKey == 1)
                    {
                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
            return false;
        }
    }
}
