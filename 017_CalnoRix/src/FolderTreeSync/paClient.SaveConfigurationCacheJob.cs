/*
 * Runs a caller-supplied cache-save action on a background job at a fixed period, but only when
 * the console engine reports it is a monitor. Activate reads the period from the registry, waits
 * one full period before the first run, and then repeats at that period. Deactivate aborts the
 * job. Each run logs its start, success or failure. Because SaveCache catches every exception, a
 * failing action is logged at Info level and does not stop the repeating job.
 */
using Microsoft.Win32;
using CalnoRix.ZalriVio.Client;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces.Threading;
using log4net;
using System;
using CalnoRix.Threading.Declarations;

namespace FolderTreeSync
{
    internal class SaveConfigurationCacheJob2 : ISaveConfigurationCacheJob
    {
        public SaveConfigurationCacheJob2(ICoreRunspaceFactory runspaceFactory, paConsoleEngine consoleEngine)
        {
            this._runspace = runspaceFactory.CreateBackgroundCoreRunspace("SaveConfigurationCacheJob");
            this._consoleEngine = consoleEngine ?? throw new ArgumentNullException("consoleEngine");
        }
        private static readonly ILog Logger = LogManager.GetLogger("SaveConfigurationCacheJob");
        private readonly ICoreRunspace _runspace;
        private readonly paConsoleEngine _consoleEngine;
        private ICoreJob _job;
        private ICoreJob Job { get { return _job; } set { _job = value; } }
        public void Activate(Action saveCacheAction)
        {
            // On a non-monitor engine no job is created, so a later Deactivate finds Job null and
            // returns.
            if (!_consoleEngine.IsMonitor)
            {
                Logger.Info("event_name=skipPeriodicConfigurationCacheSave");
                return;
            }

            Job = _runspace.Create(() => SaveCache(saveCacheAction));

            var interval = GetSaveInterval();

            Logger.Info($"event_name=periodicConfigurationCacheSaveInterval interval={interval}");

            Job.StartIn(interval);
            Job.RepeatExecution(interval);
            Job.Begin();
        }

        public void Deactivate()
        {
            if (Job == null)
                return;

            Job?.Abort();
            Job = null;
        }

        private static void SaveCache(Action saveCacheAction)
        {
            try
            {
                Logger.Info("event_name=periodicConfigurationCacheSave");

                saveCacheAction();

                Logger.Info("event_name=periodicConfigurationCacheSaveSucceeded");
            }
            catch (Exception ex)
            {
                Logger.Info("event_name=periodicConfigurationCacheSaveFailed", ex);
            }
        }

        private static TimeSpan GetSaveInterval()
        {
            try
            {
                // Reads SaveConfigurationCacheInterval, in seconds, from the MonitorSvc key under
                // the S-1-5-20 user hive.
                using (var monitorKey = Microsoft.Win32.Registry.Users.OpenSubKey(@"S-1-5-20\SOFTWARE\CalnoRix\ZalriVio\MonitorSvc"))
                {
                    var intervalValue = monitorKey?.GetValue("SaveConfigurationCacheInterval");

                    // Only an int value is used. A missing key, a missing or non-integer value, or
                    // any registry error falls back to six hours. Example: a value of 3600 gives a
                    // one-hour interval.
                    if (intervalValue is int value)
                        return TimeSpan.FromSeconds(value);
                }
            }
            catch { }

            return TimeSpan.FromHours(6);
        }
    }
}
