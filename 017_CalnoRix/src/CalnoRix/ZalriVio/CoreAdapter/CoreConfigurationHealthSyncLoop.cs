/*
 * Periodically checks whether the Core configuration service is reachable and keeps the latest
 * answer in IsCoreConfigAccessible. Activate creates a repeating job on a background runspace that
 * runs CheckHealth at the given interval, and Deactivate aborts it and clears the failure count.
 * Each failed check is logged and counted. Once three checks in a row have failed, the job slows
 * to a five-minute interval, and the next successful check restores the interval given to
 * Activate. The lock covers the client call and the counter reset, while the failure branch runs
 * outside it.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces;
using CalnoRix.ZalriVio.CoreAdapter.Interfaces.Threading;
using System;

namespace CalnoRix.ZalriVio.CoreAdapter
{
    public class CoreConfigurationHealthSyncLoop : ICoreConfigurationHealthSyncLoop, IDeactivatable
    {
        private static readonly ILog Logger = LogManager.GetLogger("CalnoRix.ZalriVio.CoreAdapters.CoreConfigurationHealthSyncLoop");
        private readonly IReadCorePublicConfigurationClient _readCoreConfigurationClient;
        private readonly ICoreRunspace _runspace;

        private ICoreJob _job;
        private const int MaxFailedRequestsCount = 3;
        private TimeSpan SyncLoopInterval { get => _syncLoopInterval; set => _syncLoopInterval = value; }
        private TimeSpan _syncLoopInterval;
        private int FailedRequestsCount { get => _failedRequestsCount; set => _failedRequestsCount = value; }
        private int _failedRequestsCount;
        private static readonly TimeSpan FailureSyncLoopInterval = TimeSpan.FromMinutes(5);
        public bool IsCoreConfigAccessible { get => _isCoreConfigAccessible; set => _isCoreConfigAccessible = value; }
        private bool _isCoreConfigAccessible;

        private readonly object _healthCheckLock = new object();

        public CoreConfigurationHealthSyncLoop(IReadCorePublicConfigurationClient readCoreConfigurationClient, ICoreRunspaceFactory runspaceFactory)
        {
            _readCoreConfigurationClient = readCoreConfigurationClient ?? throw new ArgumentNullException(nameof(readCoreConfigurationClient));
            // Only the client is null-checked. The runspace is created once here and reused by
            // every Activate.
            _runspace = runspaceFactory.CreateBackgroundCoreRunspace(nameof(CoreConfigurationHealthSyncLoop));
        }

        public void Activate(TimeSpan syncLoopInterval)
        {
            SyncLoopInterval = syncLoopInterval;

            _job = _runspace.Create(CheckHealth);
            _job.RepeatExecution(syncLoopInterval);
            _job.Begin();
        }

        public void Deactivate()
        {
            _job?.Abort();
            _job = null;
            FailedRequestsCount = 0;
        }

        private void CheckHealth()
        {
            try
            {
                lock (_healthCheckLock)
                {
                    // Blocks the job thread until the async check completes. If it throws, the
                    // reset below is skipped and control goes to the catch.
                    IsCoreConfigAccessible = _readCoreConfigurationClient.CheckAccessibility().GetAwaiter().GetResult();

                    if (FailedRequestsCount > 0)
                    {
                        FailedRequestsCount = 0;
                        SetRepeatInterval(SyncLoopInterval);
                    }
                }
            }
            catch (Exception ex)
            {
                // A null job means Deactivate has run, so a failure from an aborted check is
                // dropped without logging or counting.
                if (_job == null)
                {
                    return;
                }

                Logger.Warn("An error occurred while Core Configuration Service health check.", ex);

                // Example: with the counter at 2, a third failure makes it 3, which reaches the
                // limit and switches to five minutes. Further failures leave the interval
                // unchanged because SetRepeatInterval skips equal values.
                if (++FailedRequestsCount >= MaxFailedRequestsCount)
                {
                    SetRepeatInterval(FailureSyncLoopInterval);
                }
            }
        }

        private void SetRepeatInterval(TimeSpan interval)
        {
            if (_job.RepeatInterval != interval)
            {
                Logger.Info($"Setting health check interval to {interval:g}");
                _job.RepeatExecution(interval);
            }
        }
    }
}
