/*
 * Buffers audit entries in one collection per storage provider type name and writes them to
 * storage in the background. Commits are triggered by a timer every 30000 ms or by a collection's
 * RawEntriesThresholdReached event. TriggerCommit uses a lock-guarded flag so that a new commit
 * starts only when no other commit is running. CommitEntries drains each provider's collection
 * into that provider alone and clears the flag when it finishes. Init and each settings update
 * push new size limits to every existing collection. Stop halts the timer, unsubscribes from the
 * collections and runs one last commit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Auditing.Interfaces;
using CalnoRix.ZalriVio.CoreComponents;
using ZalriVio.ConfigurationModels.Models.AuditSettings;
using CalnoRix.Core.Auditing;
using log4net;
using System.Timers;

namespace Auditing
{
    public partial class AuditingAsyncDataCollector : AuditingBaseDataCollector
    {
        // How long to wait for aggregation of entries before committing them
        private const int TIMEOUT_TO_COMMIT_MS = 30000;
        // Timer offers a fixed interval for data comittment from the aggregation storage
        private readonly ITimer _commitDataTimer;
        // Flag for whether a commit is already in progress, being protected by the commit object
        private bool _isCommitingEntries;
        // Lock for the commit data
        private readonly object _commitSyncObj = new object();
        // Task factory implementation
        private readonly ITaskFactory _taskFactory;

        // Factory for comitments instances
        private readonly IAuditEntryCollectionFactory _auditEntryAggregationFactory;

        /// <summary>
        /// Number of entries after which the component will force the accumulated entries comitment without respecting the interval.
        /// The aggregated entries will do this as soon as above 90% of the entries have been accumulated.
        /// </summary>
        private int _maxForcedEntries = 1000;

        // Storage provider to Aggregation comitments
        private readonly Dictionary<string, IAuditEntryCollection> _synchronizedAuditEntryCollections = new Dictionary<string, IAuditEntryCollection>();

        // Logger instance
        private readonly ILog _log = LogManager.GetLogger("AuditingAsyncDataCollector");


        /// <summary>
        /// The factory and timer are checked for null, and the interval and elapsed handler are set
        /// up here, but the timer runs only after Start.
        /// </summary>
        public AuditingAsyncDataCollector(ITaskFactory taskFactory, IAuditEntryCollectionFactory collectionFactory, ITimer timer, IAuditSettingsComponent component)
            : base(component)
        {
            _auditEntryAggregationFactory = collectionFactory ?? throw new ArgumentNullException(nameof(collectionFactory));
            _commitDataTimer = timer ?? throw new ArgumentNullException(nameof(timer));
            _commitDataTimer.IntervalMilliseconds = TIMEOUT_TO_COMMIT_MS;
            _commitDataTimer.TimerElapsed += CommitDataTimer_TimerElapsed;
            _taskFactory = taskFactory;
        }

        public override void Init(AuditSettingsModel settings)
        {
            base.Init(settings);
            // Limits are applied at Init and again on every settings update, so collections that
            // already exist pick up new sizes.
            UpdateSettings(settings);
        }

        protected override void OnAuditSettingsUpdated(object sender, ObjectUpdatedEventArgs<AuditSettingsModel> e)
        {
            base.OnAuditSettingsUpdated(sender, e);
            UpdateSettings(e.NewObject);
        }

        // Handles updating settings
        private void UpdateSettings(AuditSettingsModel settings)
        {
            _maxForcedEntries = settings.MaxAsyncCollectionSize;
            var d = _synchronizedAuditEntryCollections.Values.ForEach(ApplyCollectionLimits);
        }

        // Applies the current limits to a collection
        private void ApplyCollectionLimits(IAuditEntryCollection collection)
        {
            collection.FaultEntriesLimit = _maxForcedEntries;
            // The threshold is 90% of the limit, rounded down. For example, 1000 gives 900, and 15
            // gives floor(13.5) = 13.
            collection.RawEntriesThreshold = (int)Math.Floor(_maxForcedEntries * 0.9);
        }

        public override void Start()
        {
            base.Start();

            // The timer is started before subscribing to collections that already exist.
            _commitDataTimer.Start();
            var a = _synchronizedAuditEntryCollections.Values.ForEach(SubscribeToCollection);
        }

        private void CommitDataTimer_TimerElapsed(object sender, ElapsedEventArgs e)
        {
            TriggerCommit();
        }

        private void Collection_RawEntriesThresholdReached(object sender, EventArgs e)
        {
            TriggerCommit();
        }


        public async override Task<bool> AddAuditingData(AuditEntry entry)
        {
            Task<bool> ret;
            if (entry == null)
                ret = Task.FromResult(true);
            else
            {
                // The copy made by ShallowCopy is added, not the caller's instance.
                entry = entry.ShallowCopy();
                // The provider list is copied before the loop, so changes to DataStorageProviders
                // during the awaits do not affect this iteration.
                var all = new List<IAuditingDataStorageProvider>(DataStorageProviders);                

                foreach (var item in all)
                {
                    // A provider type seen for the first time gets its collection here. Providers
                    // that share a TypeName share one collection, and the entry is added to it
                    // once per such provider.
                    EnsureCollection(item.TypeName);
                    await _synchronizedAuditEntryCollections[item.TypeName].AddEntry(entry);
                }
                ret = Task.FromResult(true);

            }
            var task = await ret;

            return task;
        }

        private void EnsureCollection(string typeName)
        {
            if (_synchronizedAuditEntryCollections.ContainsKey(typeName))
                return;
            var aa = _auditEntryAggregationFactory.CreateCollection(typeName);
            ApplyCollectionLimits(aa);
            aa.RawEntriesThresholdReached += Collection_RawEntriesThresholdReached;
            // A collection created after Start is subscribed here, so it can trigger commits
            // without another call to Start.
            _synchronizedAuditEntryCollections.Add(typeName, aa);
        }

        private void TriggerCommit()
        {
            lock (_commitSyncObj)
            {
                // If a commit is already running, this trigger is dropped, not queued. Entries
                // left behind wait for the next timer tick or threshold event.
                if (_isCommitingEntries)
                    return;
                _isCommitingEntries = true;
            }

            // The task is started outside the lock, so the lock only guards the flag check and
            // set.
            _taskFactory.StartTask(CommitEntries);
        }

        private async void CommitEntries()
        {
            try
            {
                _log.Debug("event_name=AuditEntriesPreCommit");

                var tasks = new List<Task>();

                var all = new List<IAuditingDataStorageProvider>(DataStorageProviders);

                foreach (var item in all)
                {
                    // A provider type with no entries added yet has no collection and is skipped.
                    if (!_synchronizedAuditEntryCollections.ContainsKey(item.TypeName))
                        continue;
                    // Each collection commits its entries only to the provider it was looked up
                    // for, through the single-item array.
                    var task = _synchronizedAuditEntryCollections[item.TypeName].HandleEntries(
                        async entry => await CommitAuditEntry(entry, new[] { item }).ConfigureAwait(false));
                    // The HandleEntries tasks for all providers run together and are awaited as a
                    // group below. The count logged after them is the number of providers handled.
                    tasks.Add(task);
                }

                // Wait for all of them to finish
                await Task.WhenAll(tasks).ConfigureAwait(false);
                _log.Debug($"event_name=AuditEntriesPostCommit action_count={tasks.Count}");
            }
            catch (Exception exception)
            {
                // An AggregateException is flattened before logging. Any other exception is logged
                // as it is.
                _log.Error($"event_name=AuditEntriesCommitFault", (exception as AggregateException)?.Flatten() ?? exception);
            }
            finally
            {
                // The flag is cleared in finally, so a failed commit does not block later
                // triggers.
                lock (_commitSyncObj)
                {
                    _isCommitingEntries = false;
                }
            }
        }

        public override void Stop()
        {
            _log.Debug("event_name=StoppingAsyncAuditing");

            base.Stop();

            _commitDataTimer.Stop();
            // Unsubscribing before the final CommitEntries call keeps threshold events from
            // starting more commits. That final call is made directly, without going through
            // TriggerCommit.
            var a = _synchronizedAuditEntryCollections.Values.ForEach(UnsubscribeFromCollection);
            // Commit all entries before stopping
            CommitEntries();

            _log.Debug("event_name=AsyncAuditingStopped");
        }

        private void SubscribeToCollection(IAuditEntryCollection collection)
        {
            collection.RawEntriesThresholdReached += Collection_RawEntriesThresholdReached;
        }

        private void UnsubscribeFromCollection(IAuditEntryCollection collection)
        {
            collection.RawEntriesThresholdReached -= Collection_RawEntriesThresholdReached;
        }


    }
}
