/*
 * Runs queued database adapter work items in time-limited pulses. The pulse budget and the
 * decision to skip a pulse depend on the queue length and on a threshold policy loaded at
 * construction. The threading mode is read from the registry once, in the constructor. On the
 * dedicated DB thread, pulses are never skipped and never time-limited. Items are taken from the
 * shared `queue` under a lock on that queue, and a performance counter tracks its size: it is
 * incremented when an item is queued and decremented when one is removed. Failures from items or
 * from bucket commits go to the error callback given to the constructor.
 */
using log4net;
using Microsoft.Win32;
using CalnoRix.ZalriVio.Client.Logging;
using CalnoRix.ZalriVio.Components;
using System;
using System.Data;

namespace CalnoRix.ZalriVio.Client
{
    public class DBAdapterTaskQueue : SyncTaskQueue<paQueueItem>
    {
        /// <summary>
        /// May be null, in which case exceptions are only logged.
        /// </summary>
        private Action<Exception> mOnError;
        private DBTaskQueueConfig acceleratorPolicy;
        /// <summary>
        /// Counts consecutive dismissed pulses and is reset to 0 by the first pulse that is not
        /// dismissed.
        /// </summary>
        private int dismissCount = 0;
        private DBThreadingOptions threadingOptions;

        public DBAdapterTaskQueue(Action<Exception> onError)
        {
            mOnError = onError;
            acceleratorPolicy = new DBTaskQueueConfig();
            // Reads the policy before `InitThreadingOptions` runs; thresholds not overridden in
            // the registry keep their constructor defaults.
            acceleratorPolicy.ReadSettings();
            InitThreadingOptions();
        }

        public DBThreadingOptions ThreadingOptions {  get { return threadingOptions; } }

        /// <summary>
        /// Checks the current user's key first and the machine key only if nothing valid was found.
        /// A stored value counts only if it is not -1 and names a defined enum member; otherwise
        /// `UIThread` is kept. An exception such as a non-numeric value ends the whole lookup, so
        /// the machine key is skipped too, and the option stays `UIThread` with a warning.
        /// </summary>
        private void InitThreadingOptions()
        {
            DBThreadingOptions optionedWin = DBThreadingOptions.UIThread;
            int readed = -1;
            bool isReaded = false;
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\CalnoRix\ZalriVio\Console", false))
                {
                    if (key != null)
                    {
                        readed = Convert.ToInt32(key.GetValue(@"DBThreadingOptions", -1));
                        if (readed != -1)
                        {
                            if (Enum.IsDefined(typeof(DBThreadingOptions), readed))
                            {
                                optionedWin = (DBThreadingOptions)readed;
                                isReaded = true;
                            }
                        }
                    }
                }

                if (!isReaded)
                {
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\CalnoRix\ZalriVio\Console", false))
                    {
                        if (key != null)
                        {
                            readed = Convert.ToInt32(key.GetValue(@"DBThreadingOptions", -1));
                            if (readed != -1)
                            {
                                if (Enum.IsDefined(typeof(DBThreadingOptions), readed))
                                {
                                    optionedWin = (DBThreadingOptions)readed;
                                    isReaded = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DBRequestsAdapter.Log.Warn("Failed to read DB threading options preferences", e);
            }

            // Only an explicitly configured value is logged; the silent default is not.
            if (isReaded)
                DBRequestsAdapter.Log.InfoFormat("DB threading options are set to use {0}.", optionedWin == DBThreadingOptions.UIThread ? "UI thread" : "dedicated thread");

            threadingOptions = optionedWin;
        }

        protected override void PullTasks()
        {
            int pulledCounter = 0;

            // Each pass takes one item. The time check is made only after the first item, so every
            // pulse runs at least one item even when over budget.
            while (queue.Count > 0)
            {
                // is there something to get doesn't matter that we don't lock, in the worst
                // case we will check the "if" statement below twice and there is a check for that 
                // while locking in the handle method.
                if (pulledCounter > 0 && GetCurrentPulseDuration().TotalMilliseconds > GetCurrentPulseRegulator())
                {
                    break;
                }

                paQueueItem currentItem = null;
                lock (queue)
                {
                    currentItem = queue.First.Value;
                    queue.RemoveFirst();

                    // Decremented under the same lock as the removal, so the counter stays paired
                    // with the increment in `OnItemQueued`.
                    DBRequestsAdapter.Performance.DataSetQueueSize.Decrement();
                }
                pulledCounter++;

                try
                {
                    PerformanceLogs.VerboseDBActions("Executing DB Adapter item. In queue {0}, total executed {1}", queue.Count, pulledCounter);
                    currentItem.ExecuteSynchronicaly();
                }
                catch (Exception e)
                {
                    PerformanceLogs.DBAdapter.Error(string.Format("Error executing DB Adapter item: {0}", currentItem.sName), e);
                    OnException(e);
                }
                finally
                {
                    PerformanceLogs.VerboseDBActions("Executing DB Adapter item: {0}, Time: {1}", currentItem.sName, currentItem.ExecutionTime);
                }
            }
        }

        /// <summary>
        /// Take the max time we can pull on the UI thread depending on the queue length,
        /// </summary>
        private double GetCurrentPulseRegulator()
        {
            if (threadingOptions == DBThreadingOptions.DeticatedDBThread || queue.Count > acceleratorPolicy.CriticalQueueHelth)
            {
                return int.MaxValue;
            }
            if (queue.Count > acceleratorPolicy.BadQueueHelth)
            {
                return acceleratorPolicy.BadPulseRegulator;
            }
            if (queue.Count > acceleratorPolicy.LowQueueHelth)
            {
                return acceleratorPolicy.LowPulseRegulator;
            }
            if (queue.Count > acceleratorPolicy.MidQueueHelth)
            {
                return acceleratorPolicy.MidPulseRegulator;
            }
            return acceleratorPolicy.NormalPulseRegulator;
        }

        protected override void OnException(Exception exp)
        {
            if (mOnError != null)
            {
                mOnError(exp);
            }
        }

        /// <summary>
        /// Routes commit failures through the same error callback as item failures.
        /// </summary>
        public void ReportBucketException(Exception exp)
        {
            PerformanceLogs.DBAdapter.Error(string.Format("Error while commiting DB operations."), exp);
            OnException(exp);
        }

        /// <summary>
        /// Currently task will be pulled only when the pulse should be dismissed
        /// due to the queue height etc...
        /// <br/>
        /// If there is a long queue and not much time have elapse we rather not dismiss the task!
        /// </summary>
        protected override bool DismissPulse()
        {
            if (threadingOptions == DBThreadingOptions.DeticatedDBThread)
                return false;

            // With defaults, a pulse is skipped only while fewer than 5 have been skipped in a
            // row, fewer than 6 items are queued, and the UI appears busy. The sixth consecutive
            // candidate resets the counter and runs, so work is never starved.
            bool dismissed = dismissCount < acceleratorPolicy.MaxDismissedPulses
                                && queue.Count < acceleratorPolicy.DismissMaxQueueLength && IsUIDemanding();
            if (dismissed)
            {
                dismissCount += 1;
                return dismissed;
            }
            else
            {
                dismissCount = 0;
                return dismissed;
            }
        }

        protected override void OnItemQueued(paQueueItem item)
        {
            DBRequestsAdapter.Performance.DataSetQueueSize.Increment();
        }

        /// <summary>
        /// True when the last pulse took at least `DismissByLastDurationThreshold` ms and the time
        /// since that pulse is less than its duration times the ratio. For example, a 200 ms pulse
        /// followed by 450 ms elapsed is under 600, so this returns true; a 90 ms pulse always
        /// returns false.
        /// </summary>
        public bool IsUIDemanding()
        {
            var duration = LastPulseDuration.TotalMilliseconds;
            if (duration < acceleratorPolicy.DismissByLastDurationThreshold)
                return false;

            if (GetTimeFromLastPulse().TotalMilliseconds < duration * acceleratorPolicy.DismissElapsedDurationRatio)
                return true;

            return false;
        }
    }
}
