/*
 * Supplies the sync-mode task wait time from the HKLM registry; the value is read at most once per
 * instance and shared through a static singleton.
 */
using System;
using Microsoft.Win32;

namespace ZalriVio.Core.Services
{
    class BackupLogWriterSettingsRepository : ITaskWaitTimeRepository
    {
        /// <summary>
        /// Lazy defers the registry read until TaskWaitTime is first used and then caches the
        /// result.
        /// </summary>
        private readonly Lazy<TimeSpan> _taskWaitTime = new Lazy<TimeSpan>(ReadTaskWaitTime);

        private static readonly ITaskWaitTimeRepository _instance = new BackupLogWriterSettingsRepository();

        public static ITaskWaitTimeRepository Instance => _instance;

        public BackupLogWriterSettingsRepository()
        {
        }

        public TimeSpan TaskWaitTime => _taskWaitTime.Value;

        /// <summary>
        /// Only an integer registry value counts: a missing key, a value of another type or any
        /// exception gives the 60-second default, and an integer 30 gives 30 seconds.
        /// </summary>
        private static TimeSpan ReadTaskWaitTime()
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalnoRix\ZalriVio"))
                {
                    if (key != null)
                    {
                        var value = key.GetValue("SyncModeTimeoutInSecods", null);
                        if (value is int seconds)
                        {
                            return TimeSpan.FromSeconds(seconds);
                        }
                    }
                }
            }
            catch {}

            // Default value
            return TimeSpan.FromSeconds(60);
        }
    }
}
