/*
 * Periodically deletes stored events-for-correlation records that are older than a configured
 * retention period. The repeat interval and the retention period both come from the settings
 * provider. Each run first reads every record in the EventsForCorrelation resource and collects
 * the IDs of those past the cutoff, then removes them in a single transaction. Cancellation is
 * rethrown up through both methods, while any other error is only logged.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB;

namespace CalnoRix.ZalriVio.Client.CitrixConnectionFailureSecurityCorrelation
{
    public class EventsForCorrelationCleanupJob : RepetitiveAsyncJob
    {
        private static readonly ILog _logger = LogManager.GetLogger("EventsForCorrelationCleanupJob");
        private readonly IRecordsDB _localRecordsDb;
        private readonly IConnectionFailureSecurityCorrelationSettingsProvider _settingsProvider;


        public EventsForCorrelationCleanupJob(
            IRecordsDB recordsDb,
            IConnectionFailureSecurityCorrelationSettingsProvider settingsProvider)
        {
            // Null arguments are rejected here, so later runs use both fields without null checks.
            _localRecordsDb = recordsDb ?? throw new ArgumentNullException(nameof(recordsDb));
            _settingsProvider = settingsProvider ?? throw new ArgumentNullException(nameof(settingsProvider));
        }

        protected override TimeSpan GetJobInterval()
        {
            // The provider is read on every call, not cached here.
            return _settingsProvider.Interval;
        }

        protected override void OnStarting()
        {
            _logger.Info($"event_name=StartedEventsForCorrelationCleanupJob");
        }

        protected override void OnStopping()
        {
            _logger.Info($"event_name=StoppingEventsForCorrelationCleanupJob");
        }

        /// <summary>
        /// Only OperationCanceledException leaves this method; any other exception is logged and
        /// not rethrown.
        /// </summary>
        protected override async Task DoJob(CancellationToken token)
        {
            try
            {
                CleanupLocalDatabase(token);
            }
            catch (OperationCanceledException)
            {
                _logger.Info($"event_name=EventsForCorrelationCleanupJobCanceled");
                throw;
            }
            catch (Exception exc)
            {
                _logger.Error("Error in EventsForCorrelationCleanupJob", exc);
            }
        }

        private void CleanupLocalDatabase(CancellationToken token)
        {
            try
            {
                // For example, with a retention of 24 hours, an event 25 hours old has ticks below
                // this cutoff and is removed. An event exactly at the cutoff is kept because the
                // comparison is strict.
                var currentTimestamp = DateTime.UtcNow.Subtract(_settingsProvider.DataRetentionPeriod).Ticks;
                var resource = new ResourceDescriptor("EventsForCorrelation", RecordsDBQueryType.Records);
                // Cast is lazy, so a record of another type throws during the loop below and is
                // caught by the generic handler.
                var records = _localRecordsDb.Query(resource).Cast<paEventForCorrelationRecord>();
                // IDs are gathered first, so nothing is removed while the query result is still
                // being read.
                var removalList = new List<string>();
                foreach (var record in records)
                {
                    token.ThrowIfCancellationRequested();
                    if (record.EventTimeUtcTicks < currentTimestamp)
                    {
                        removalList.Add(record.ID);
                    }
                }

                if (removalList.Count > 0)
                {
                    var transaction = _localRecordsDb.CreateTransaction(DBTransactionType.None);
                    foreach (var recordId in removalList)
                    {
                        // If cancellation happens here, Commit is never reached.
                        token.ThrowIfCancellationRequested();
                        transaction.RemoveRecord("EventsForCorrelation", recordId, false);
                    }
                    transaction.Commit();
                    
                    _logger.Debug($"event_name=CleanupLocalDatabase removed_count={removalList.Count}");
                }
            }
            catch (OperationCanceledException)
            {
                // Rethrown so that DoJob can log the cancellation and pass it on.
                throw;
            }
            catch (Exception exc)
            {
                _logger.Error("Error cleaning up local database", exc);
            }
        }
    }
}
