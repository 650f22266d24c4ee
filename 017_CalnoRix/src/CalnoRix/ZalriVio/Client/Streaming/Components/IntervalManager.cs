/*
 * Ends each streaming interval by taking the aggregated activity data up to a timestamp,
 * converting it into schema tables, building packet descriptions and serializing each one. Flush
 * runs under one lock, accepts only a timestamp later than the last accepted one, and hands the
 * work to the current IIntervalFlusher before putting back the default flusher.
 * PrepareSchemaChange swaps in a flusher that, after the normal flush, stops the activity
 * observer, clears the records repository, reinitializes the schema adapter client and restarts
 * the observer with the entities that client reports. The nested flushers reach the manager's
 * private collaborators through the manager reference they hold.
 */
using log4net;
using CalnoRix.ZalriVio.Client.Cache;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Records.DB.Observers;
using CalnoRix.ZalriVio.Client.Streaming.Adapters;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.Repositories;
using CalnoRix.ZalriVio.MasterService.Contracts;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace CalnoRix.ZalriVio.Client.Streaming.Components
{
    public class IntervalManager
    {
        private static readonly ILog _log = log4net.LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.Components.IntervalManager");
        private readonly IStreamingActivityStateElapsed _activityState;
        private readonly AggregatedDataToSchemaAdapter _aggregatedDataToSchemaAdapter;
        private readonly ISchemaAdapterClient _schemaAdapterClient;
        private readonly PacketDescriptionBuilder _descriptionBuilder;
        private readonly RecordsSerializer _recordsSerializer;
        private readonly MasterIdentifier _identifier;
        private readonly RecordsDataRepository _recordsDataRepository;
        private readonly StreamingActivityObserver _streamingActivityObserver;
        /// <summary>
        /// Replaced only under the lock: PrepareSchemaChange installs a schema-change flusher, and
        /// Flush puts back a DefaultIntervalFlusher only after Flush2 returns without throwing.
        /// </summary>
        private IIntervalFlusher _intervalFlusher;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first Flush with any later timestamp is accepted.
        /// </summary>
        private DateTime _lastEndOfIntervalTimeStamp;
        private readonly StreamingSplunkLogger _splunkLogger = new StreamingSplunkLogger();
        private readonly object _updateAndFlushLockObject = new object();

        public IntervalManager(IStreamingActivityStateElapsed activityState, 
            AggregatedDataToSchemaAdapter aggregatedDataToSchemaAdapter, 
            ISchemaAdapterClient schemaAdapterClient, 
            PacketDescriptionBuilder descriptionBuilder, 
            RecordsSerializer recordsSerializer,
            MasterIdentifier identifier,
            RecordsDataRepository recordsDataRepository,
            StreamingActivityObserver streamingActivityObserver)
        {
            _activityState = activityState;
            _aggregatedDataToSchemaAdapter = aggregatedDataToSchemaAdapter;
            _schemaAdapterClient = schemaAdapterClient;
            _descriptionBuilder = descriptionBuilder;
            _recordsSerializer = recordsSerializer;
            _identifier = identifier;
            _recordsDataRepository = recordsDataRepository;
            _streamingActivityObserver = streamingActivityObserver;
            _intervalFlusher = new DefaultIntervalFlusher(this);
        }

       

        public void PrepareSchemaChange(Version newSchemaVersion)
        {
            lock (_updateAndFlushLockObject) // prevent updates while in the middle of flushing
            {
                // Because this waits on the same lock as Flush, a flush already running completes
                // with the old flusher, and the schema change takes effect on the next accepted
                // Flush.
                _intervalFlusher = new SchemaChangeIntervalFlusher(this, newSchemaVersion);
            }
        }

        public void Flush(DateTime endOfIntervalTimeStamp)
        {
            try
            {
                lock (_updateAndFlushLockObject) // prevent updates while in the middle of flushing
                {
                    // An equal or earlier timestamp is only logged as an error; for example, a
                    // repeated call for the same interval end does nothing.
                    if (endOfIntervalTimeStamp > _lastEndOfIntervalTimeStamp)
                    {
                        _log.Debug($"Flush start ({endOfIntervalTimeStamp}) on {DateTime.Now}");
                        // Stored before Flush2 runs, so even if flushing throws, the same
                        // timestamp is rejected on any later call.
                        _lastEndOfIntervalTimeStamp = endOfIntervalTimeStamp;

                        Stopwatch swFlush = Stopwatch.StartNew();

                        _intervalFlusher.Flush2(endOfIntervalTimeStamp);

                        // Skipped when Flush2 throws; the schema-change flusher then stays in
                        // place and runs again on the next accepted Flush.
                        _intervalFlusher = new DefaultIntervalFlusher(this);
                        _log.Debug($"Flush finished ({endOfIntervalTimeStamp}) took {swFlush.Elapsed}");
                    }
                    else
                    {
                        _log.Error($"Flush ({endOfIntervalTimeStamp}) failed because _lastEndOfIntervalTimeStamp={_lastEndOfIntervalTimeStamp}");
                    }
                }
            }
            catch (Exception exp)
            {
                // Exceptions end here after logging, so callers of Flush never receive a flushing
                // failure.
                _log.Error("FlushDataToFs - failed", exp);
            }
        }

        #region Private

        /// <summary>
        /// Strategy that Flush calls with the interval end; the implementation in place decides
        /// whether a schema change follows the data flush.
        /// </summary>
        interface IIntervalFlusher
        {
            void Flush2(DateTime endOfIntervalTimeStamp);
        }


        /// <summary>
        /// Performs the normal data flush and holds the owning manager so it can use the manager's
        /// private collaborators.
        /// </summary>
        internal class DefaultIntervalFlusher : IIntervalFlusher
        {
            protected readonly IntervalManager manager;
            private readonly StreamingSplunkLogger _splunkLogger = new StreamingSplunkLogger();
            public DefaultIntervalFlusher(IntervalManager intervalManager)
            {
                manager = intervalManager;
            }

            /// <summary>
            /// Takes the interval's summary from the activity state and passes it to FlushSummary;
            /// any exception is logged and reported through _splunkLogger instead of being
            /// propagated.
            /// </summary>
            public virtual void Flush2(DateTime endOfIntervalTimeStamp)
            {
                try
                {
                    _log.Info($"Flush - calling _activityState.GetAndResetAggregatedData({endOfIntervalTimeStamp})");
                    var summary = manager._activityState.GetAndResetAggregatedData(endOfIntervalTimeStamp);
                    FlushSummary(summary);
                }
                catch (Exception exp)
                {
                    _log.Error("Flush - failed", exp);
                    _splunkLogger.ReportPackageStatusError(exp, "Flush - failed");
                }
            }

            /// <summary>
            /// Runs three timed stages in order: conversion to a schema summary, packet
            /// descriptions for the manager's MonitorId, then serialization of each description.
            /// Exceptions propagate to Flush2, but the finally block still reports the interval
            /// once conversion has succeeded.
            /// </summary>
            public void FlushSummary(RawIntervalSummary summary)
            {
                SchemaIntervalSummary schemaIntervalSummary = null;
                // Stays zero if description building does not finish, and the finally block
                // reports that zero.
                long descSplitTime = 0; 
                long convertSplitTime = 0;
                IList<PacketDescription> desc = null;

                try
                {
                    _log.Info($"FlushData - calling Convert2SchemaTableSummary on RawIntervalSummary.RecordsSummariesByTable.Count ={summary.RecordsSummaries.Count()}");

                    Stopwatch sw = Stopwatch.StartNew();
                    schemaIntervalSummary = manager._aggregatedDataToSchemaAdapter.Convert2SchemaTableSummary(manager._schemaAdapterClient,
                                                                                    summary);
                    convertSplitTime = sw.ElapsedMilliseconds;

                    _log.Info($"FlushData - finished Convert2SchemaTableSummary, start create packets from summary.TimeStamp={summary.TimeStamp} RecordsCount={schemaIntervalSummary.RecordsCount}" +
                        " Convert2SchemaTableSummary finished");

                    // sw is not restarted again after this point, so the duration logged after
                    // serialization covers description building plus serialization.
                    sw.Restart();
                    desc = manager._descriptionBuilder.CreatePacketDescriptions(schemaIntervalSummary, manager._identifier.MonitorId);
                    descSplitTime = sw.ElapsedMilliseconds;
                    _log.Info($"FlushData - start Serialize on summary.TimeStamp={summary.TimeStamp} CreatePacketDescriptions finished " +
                            $"creating {desc.Count} descriptions splitMilliseconds={descSplitTime}");

                    foreach (var packageDescription in desc)
                    {
                        Stopwatch innerSw = Stopwatch.StartNew();
                        manager._recordsSerializer.Serialize(packageDescription);
                        // Each description keeps its own serialization time, measured by a
                        // separate stopwatch.
                        packageDescription.SerializationDuration = innerSw.ElapsedMilliseconds;
                    }
                    _log.Info($"FlushData - on summary.TimeStamp={summary.TimeStamp} finished serializing {desc.Count} descriptions " +
                            $"with {desc.Sum(packageDescription => packageDescription.Files2Upload.Count)} files {desc.Sum(packageDescription => packageDescription.Files2Upload.Sum(file => file.TotalBytes))} TotalBytes " +
                            $"Serialize duration in milliseconds={sw.ElapsedMilliseconds}");
                }
                finally
                {
                    // Reported whenever conversion produced a summary, even if description
                    // building or serialization threw afterwards.
                    if (null != schemaIntervalSummary)
                    {
                        manager._splunkLogger.ReportIntervalSummary(summary, schemaIntervalSummary, convertSplitTime, descSplitTime);
                    }
                }
            }
        }


        /// <summary>
        /// Used for a single accepted Flush after PrepareSchemaChange: it flushes the interval as
        /// usual and then rebuilds the observation setup.
        /// </summary>
        private class SchemaChangeIntervalFlusher : DefaultIntervalFlusher
        {
            private readonly Version _newSchemaVersion;
            public SchemaChangeIntervalFlusher(IntervalManager intervalManager, Version newSchemaVersion) : base(intervalManager)
            {
                _newSchemaVersion = newSchemaVersion;
            }
            public override void Flush2(DateTime endOfIntervalTimeStamp)
            {
                _log.Debug($"SchemaChangedIntervalFlusher Flush started endOfIntervalTimeStamp={endOfIntervalTimeStamp}");

                //aggregated data is sent as usual. 
                //Actual schema change with the old resources is applied from this point onwards
                base.Flush2(endOfIntervalTimeStamp);

                // Stop comes first and Start only at the end of InitActivityObserver, so clearing
                // the repository and the schema adapter Init happen while the observer is stopped.
                manager._streamingActivityObserver.Stop();

                //recordsData is cleared because its data is  no longer relevant.
                //if SW doesn't wait for new schema it has no need to even have it
                manager._recordsDataRepository.Clear();

                //re-init activitySchemaAdapter. This will trigger creation of a new schema aligned with whatever version is currently running
                bool ret2 = manager._schemaAdapterClient.Init();

                //re-init _streamingActivityObserver with the new subset of resources
                InitActivityObserver();

                _log.Debug($"SchemaChangedIntervalFlusher Flush started endOfIntervalTimeStamp={endOfIntervalTimeStamp} finished successfully");
            }

            /// <summary>
            /// Passes the entities reported by the reinitialized schema adapter client to the
            /// observer and then starts it; if Init returns false it throws before Start, which
            /// leaves the observer stopped, and Flush logs the exception.
            /// </summary>
            private void InitActivityObserver()
            {
                var observedEntities = manager._schemaAdapterClient.ObservedEntities;
                var ret = manager._streamingActivityObserver.Init(observedEntities);
                if (false == ret)
                {
                    throw new Exception("Failed to _activityObserver.Init");

                }
                manager._streamingActivityObserver.Start();
            }
        }

        #endregion
    }
}
