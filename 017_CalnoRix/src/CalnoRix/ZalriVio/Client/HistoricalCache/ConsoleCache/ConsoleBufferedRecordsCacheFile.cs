/*
 * Buffers console record items (computer snapshots, computer removals and record event
 * collections) in an in-memory queue and writes them in batches to a ConsoleRecordsCacheFile on a
 * background worker. The Append methods enqueue under a lock on Queue. A one-shot timer fires five
 * seconds later and TimerTaskTimerCallback posts TaskScheduler_work to the worker, which dequeues
 * a batch, hands it to the cache file and re-arms the timer. Enabled starts and stops this whole
 * chain, and ReadConsoleCacheFileSettings sets the path, size limit and Enabled from the registry.
 */
using libCalnoRixCommon.CalnoRix.Configuration;
using libCalnoRixCommon.CalnoRix.Threading;
using log4net;
using Microsoft.Win32;
using CalnoRix.ZalriVio.Communication.Data;
using CalnoRix.ZalriVio.Communication.Services;
using CalnoRix.ZalriVio.HistoricalCache;
using System;
using System.Collections.Generic;
using System.IO.Packaging;
using System.Threading;

namespace CalnoRix.ZalriVio.Client.HistoricalCache.ConsoleCache
{
    public class ConsoleBufferedRecordsCacheFile
    {
        private static readonly ILog log = LogManager.GetLogger("CalnoRix.ZalriVio.HistoricalCache.ConsoleCache");

        int rollingTimeInMilliseconds;
        int rollingIntervalTimeInMilliseconds;

        bool enabled = false;
        Timer timerTask;
        Timer rollingTimerTask;
        sxBackgroundWorker TaskScheduler;
        ConsoleRecordsEventsQueue Queue;
        ConsoleRecordsCacheFile cacheFile;

        public ConsoleBufferedRecordsCacheFile()
        {
            rollingTimeInMilliseconds = 60000;
            rollingIntervalTimeInMilliseconds = 30000;

            // The timer is created disarmed (Infinite due time and period). Enabled arms it as a
            // one-shot 5000 ms tick and each finished batch re-arms it, so at most one tick is
            // pending at a time.
            timerTask = new Timer(TimerTaskTimerCallback, null, Timeout.Infinite, Timeout.Infinite);

            cacheFile = new ConsoleRecordsCacheFile(CompressionOption.Maximum);
            cacheFile.SetRollingTime(rollingTimeInMilliseconds, rollingIntervalTimeInMilliseconds);

            rollingTimerTask = new Timer(RollingTimerTaskTimerCallback, null, Timeout.Infinite, Timeout.Infinite);

            TaskScheduler = new sxBackgroundWorker();

            Queue = new ConsoleRecordsEventsQueue();
        }

        /// <summary>
        /// Setting either value only updates the field. The cache file keeps the 60000/30000 passed
        /// to SetRollingTime in the constructor, and RollingTimeInMilliseconds is read again only
        /// as the rolling timer's due time the next time Enabled turns true.
        /// </summary>
        public int RollingTimeInMilliseconds { get => rollingTimeInMilliseconds; set => rollingTimeInMilliseconds = value; }
        public int RollingIntervalTimeInMilliseconds { get => rollingIntervalTimeInMilliseconds; set => rollingIntervalTimeInMilliseconds = value; }

        public bool Enabled
        {
            get => enabled;
            set
            {
                // Setting the current value again does nothing, so timers are not re-armed and an
                // existing file is not backed up a second time.
                if (enabled == value)
                    return;

                enabled = false;

                enabled = value;

                cacheFile.Enabled = value;

                if (enabled)
                {
                    // Starts the worker, arms the first batch tick 5000 ms out and the rolling
                    // timer rollingTimeInMilliseconds out (both one-shot), then backs up any cache
                    // file already present.
                    TaskScheduler.Start();

                    bool result = timerTask.Change(5000, Timeout.Infinite);
                    bool result1 = rollingTimerTask.Change(rollingTimeInMilliseconds, -1);
                    cacheFile.SetLastRollingTime();
                    Queue.Start();
                    if (cacheFile.Exists)
                    {
                        cacheFile.BackupFile();
                    }
                }
                else
                {
                    if (TaskScheduler.Started)
                    {
                        // The disposed worker is replaced by a new, unstarted one so that a later
                        // enable can call Start on it. The timers are stopped only when the worker
                        // had been started.
                        TaskScheduler.Dispose();
                        TaskScheduler = new sxBackgroundWorker();
                        bool result = timerTask.Change(Timeout.Infinite, Timeout.Infinite);
                        bool result1 = rollingTimerTask.Change(Timeout.Infinite, Timeout.Infinite);
                    }
                    // Buffered items not yet written are discarded. The lock keeps this from
                    // interleaving with Append calls or a running DequeueBatch.
                    lock (Queue)
                    {
                        Queue.Stop();
                        Queue.Clear();
                    }
                }
            }
        }

        public ulong MaxLength
        {
            get => cacheFile.MaxLength;
            set => cacheFile.MaxLength = value;
        }

        public ConsoleRecordsCacheFile File
        {
            get { return cacheFile; }
        }

        private void RollingTimerTaskTimerCallback(object state)
        {
        }

        private void TimerTaskTimerCallback(object state)
        {
            try
            {
                InvokeToTaskScheduler();
            }
            catch (Exception ex)
            {
                log.Error("Unexpected error occurred during task scheduler tick.", ex);
            }
        }

        private void InvokeToTaskScheduler()
        {
            // This runs on a timer thread, and the check stops work from being posted after a
            // disable.
            if (!enabled) return;
            sxExecutionRequest er =
               TaskScheduler.Add(new Action(TaskScheduler_work));
  
        }

        private void TaskScheduler_work()
        {
            try
            {
                if (!enabled) return;
                List<ConsoleRecordsEventsQueueItem> queueItems = null;

                lock (Queue)
                {
                    queueItems = Queue.DequeueBatch();
                }
                // An empty batch skips the file write but still reaches the re-arm below.
                if (queueItems.Count > 0)
                {
                    log.Debug("Appending information events to record cache file.");
                    cacheFile.HandleItems(queueItems);
                }

                // The next tick is armed only after this batch is handled. If anything above
                // throws, the catch logs it and this path schedules no further tick.
                timerTask.Change(5000, Timeout.Infinite);
            }

            catch (Exception ex)
            {
                log.Error("Error save information events.", ex);
            }
        }

        public void AppendSnapshot(ComputerSnapshot snapshot, SnapshotOptions sendOptions, string computerId)
        {
            // Items offered while disabled are dropped silently. The lock is shared with
            // DequeueBatch and with the disable path.
            if (!enabled) return;
            lock (Queue)
            {
                Queue.Enqueue(new ConsoleRecordsEventsQueueItem(snapshot, sendOptions, computerId));
                log.DebugFormat("Add Snapshot. Buffer Count: {0}\r\n", Queue.Count);
            }
        }

        public void AppendRemoveComputer(string computerId, string computerName)
        {
            if (!enabled) return;
            lock (Queue)
            {
                Queue.Enqueue(new ConsoleRecordsEventsQueueItem(computerId, computerName));
                log.DebugFormat("Remove Snapshot. Buffer Count: {0}\r\n", Queue.Count);
            }
        }

        public void AppendEvents(RecordEventCollection recordEventCollection, string computerId)
        {
            if (!enabled) return;
            lock (Queue)
            {
                Queue.Enqueue(new ConsoleRecordsEventsQueueItem(computerId, recordEventCollection));
                log.DebugFormat("Add Event. Buffer Count: {0}\r\n", Queue.Count);
            }
        }

        public void SetPath(string path)
        {
            // The comparison ignores letter case, so a path that differs only in case counts as
            // unchanged and nothing is restarted.
            if (string.Compare(cacheFile.FullPath, path, true) == 0)
                return;

            // Switching off and back on around SetPath stops the timers and clears the queue, then
            // reruns the enable steps against the new path, including the backup of a file already
            // there. It stays off if it was off.
            bool enabled = Enabled;
            Enabled = false;
            cacheFile.SetPath(path);
            Enabled = enabled;
        }

        public void ReadConsoleCacheFileSettings()
        {
            try
            {
                // The RecordsCache subkey under Utils.REG_CONSOLE_PATH is opened read-only from
                // HKEY_LOCAL_MACHINE.
                string configPath = string.Format(@"{0}\RecordsCache", Utils.REG_CONSOLE_PATH);

                ReadCacheFileSettings(configPath);
            }
            catch (Exception ex)
            {
                log.Error("Unexpected error occurred during read console cache file settings.", ex);
            }
        }

        private void ReadCacheFileSettings(string configPath)
        {
            try
            {
                using (RegistryKey rkey = global::Microsoft.Win32.Registry.LocalMachine.OpenSubKey(configPath, false))
                {
                    // Without the key, caching is turned off.
                    if (rkey != null)
                    {
                        // Surrounding double quotes are trimmed and environment variables such as
                        // %TEMP% are expanded. An empty Path keeps the current location.
                        string path = Convert.ToString(rkey.GetValue("Path", "")).Trim(new char[] { '\"' });
                        path = Environment.ExpandEnvironmentVariables(path);

                        if (!String.IsNullOrEmpty(path))
                        {
                            try
                            {
                                SetPath(path);
                            }
                            catch (Exception e)
                            {
                                // A failed path change disables caching and returns before MaxSize
                                // and Enabled are read.
                                log.Error(String.Format("Error while changing records cache file location. Path: {0}", path), e);
                                Enabled = false;
                                return;
                            }
                        }

                        // Missing values default to an unlimited size (UInt64.MaxValue) and to
                        // enabled, because 1 converts to true.
                        MaxLength = Convert.ToUInt64(rkey.GetValue("MaxSize", UInt64.MaxValue));
                        Enabled = Convert.ToBoolean(rkey.GetValue("Enabled", 1));
                    }
                    else
                        Enabled = false;
                }
            }
            catch (Exception e)
            {
                log.Error(String.Format("Error while reading record cache settings from the registry."), e);
            }
        }
    }
}
