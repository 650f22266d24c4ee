/*
 * Supplies the sync-mode timeout, read once from a local-machine registry value under the product
 * key. It falls back to 60 seconds when the key or value is missing, the value is not an int, or
 * the read throws. One shared static instance exposes it.
 */
namespace FolderTreeSync
{
    using System;
    using Microsoft.Win32;

    class SyncModeTimeoutSettings : ITimeoutProvider
    {

        private readonly Lazy<TimeSpan> _submitTimeout = new Lazy<TimeSpan>(() =>
        {
            try
            {
                using (RegistryKey subKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalnoRix\ZalriVio"))
                {
                    const string valueName = "SyncModeTimeoutInSecods";
                    if (subKey != null)
                    {
                        var timeout = subKey.GetValue(valueName, null);
                        // Only a DWORD registry value comes back boxed as int, so string or QWORD
                        // values fall through to the 60-second default.
                        if (timeout is int)
                        {
                            return TimeSpan.FromSeconds((int)timeout);
                        }
                    }
                }
            }
            catch { }

            return TimeSpan.FromSeconds(60);
        });

        public SyncModeTimeoutSettings()
        { }

        private static readonly ITimeoutProvider _options = new SyncModeTimeoutSettings();
        public static ITimeoutProvider Instance => _options;

        public TimeSpan Timeout => _submitTimeout.Value;

    }
}
