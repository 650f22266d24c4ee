/*
 * Applies one incoming record change to the records repository once for each schema table adapter
 * mapped to the record's entity name. For each adapter it skips and counts filtered records, asks
 * the adapter for the event type, narrows it to the adapter's relevant type, builds update data
 * through the factory and calls the matching repository operation. Successful operations add up to
 * the returned change count. All adapter work for one event runs between BeginRead and EndRead on
 * the repository. Updates for the application-instance entity are also reported with their start
 * and end dates, and update times earlier than any seen before are logged.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using FolderTreeSync;
using CalnoRix.ZalriVio.Client.HistoricalReporting;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Client.Streaming.Components;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;
using CalnoRix.ZalriVio.Schema.Properties;
using log4net;

namespace CalnoRix.ZalriVio.Client.Streaming.DataUpdaters
{
    public class DataUpdaterBySchema : IDataUpdaterBySchema
    {
        private readonly RecordDataUpdateFactory _dataUpdateFactory;
        private readonly IRecordsDataRepository _recordsDataRepository;
        private readonly ISchemaAdapterClient _schemaAdapter;
        private readonly IAppInstancesUpdatesReporter _appInstancesUpdatesReporter;
        /// <summary>
        /// Count of records skipped by an adapter's filter. It is kept as a long so Interlocked can
        /// add to it from concurrent callers, and FilterCount exposes it as an int.
        /// </summary>
        private long _filterCount = 0;
        private readonly StreamingSplunkLogger _streamingSplunkLogger;
        private static readonly ILog logger = LogManager.GetLogger(typeof(DataUpdaterBySchema));
        /// <summary>
        /// Lowest update time seen so far. Only LogTimeSyncEvent changes it, and only ever lowers
        /// it; MaxValue means no event has been checked yet.
        /// </summary>
        private DateTime _lastUpdateTime = DateTime.MaxValue;
        
        /// <summary>
        /// The streaming logger is optional, and every use of it goes through ?., so passing null
        /// just skips those reports.
        /// </summary>
        public DataUpdaterBySchema(ISchemaAdapterClient schemaAdapter,
            IRecordsDataRepository recordsDataRepository,
            RecordDataUpdateFactory recordDataUpdateFactory, IAppInstancesUpdatesReporter appInstancesUpdatesReporter,
            StreamingSplunkLogger streamingSplunkLogger = null)
        {
            _schemaAdapter = schemaAdapter;
            _recordsDataRepository = recordsDataRepository;
            _dataUpdateFactory = recordDataUpdateFactory;
            _appInstancesUpdatesReporter = appInstancesUpdatesReporter;
            _streamingSplunkLogger = streamingSplunkLogger;
        }

        /// <summary>
        /// Both accessors go through Interlocked so the 64-bit counter is read and written whole.
        /// The getter's int cast truncates counts above int.MaxValue in the default unchecked
        /// context.
        /// </summary>
        public int FilterCount
        {
            get => (int)Interlocked.Read(ref _filterCount);
            set => Interlocked.Exchange(ref _filterCount, value);
        }


        /// <summary>
        /// Returns the number of repository changes made for this event across all matching
        /// adapters. It is 0 when no adapter maps the entity name, when every adapter filters the
        /// record out, or when every update fails.
        /// </summary>
        public int TryUpdateRecordData(IRecordEventArgs recordEventArgs)
        {
            var changeCount = 0;
            if (_schemaAdapter.TryGetTableAdaptersByEntityName(recordEventArgs.Record.EntityName,
                    out IEnumerable<SchemaTableAdapter> schemaTableAdapters))
            {
                // The time check runs only for entity names that have adapters, and it runs before
                // any repository access.
                LogTimeSyncEvent(recordEventArgs);
                _recordsDataRepository.BeginRead(); // Protect against commit

                // The finally makes EndRead pair with BeginRead even when an exception escapes the
                // loop.
                try
                {
                    foreach (var schemaTableAdapter in schemaTableAdapters)
                    {
                        // Each adapter has its own try, so a failure in one table is logged and
                        // reported while the remaining adapters still run.
                        try
                        {
                            if (schemaTableAdapter.IsBlackListedRecord(recordEventArgs))
                            {
                                // Interlocked keeps the count correct if several threads process
                                // events at once.
                                Interlocked.Add(ref _filterCount, 1);
                                if (logger.IsDebugEnabled)
                                {
                                    logger.Debug(string.Format("Filtered out record {0}-{1}",
                                        recordEventArgs.Record.GetRecordIdentifier(), recordEventArgs.Record.IncidentSubject)
                                        );
                                }

                                continue;
                            }

                            // The event type comes from the adapter rather than straight from
                            // recordEventArgs.EventType, and the adapter is handed the repository
                            // along with the event.
                            var eventType = schemaTableAdapter.GetEventType(recordEventArgs, _recordsDataRepository);
                            changeCount += UpdateRepository(eventType, recordEventArgs, schemaTableAdapter);
                        }
                        catch (Exception exc)
                        {
                            logger.Warn("DoHandleUpdate failed. EntityName=" + recordEventArgs.Record.EntityName +
                                        ", IncidentSubject=" + recordEventArgs.Record.IncidentSubject + ", " +
                                        $"RecordID={recordEventArgs.Record.GetRecordIdentifier()}, " +
                                        $"EventType={recordEventArgs.EventType}, " +
                                        $"UpdateTime={recordEventArgs.UpdateTime:yyyy-MM-dd HH:mm:ss.fff}, " +
                                        "schemaTableAdapter.TableName=" + schemaTableAdapter.TableName,  exc);
                            _streamingSplunkLogger?.ReportSchemaStatusError(exc,
                                Tuple.Create("EntityName", (object) recordEventArgs.Record.EntityName),
                                Tuple.Create("IncidentSubject", (object)recordEventArgs.Record.IncidentSubject),
                                Tuple.Create("RecordID", (object)recordEventArgs.Record.GetRecordIdentifier()),
                                Tuple.Create("EventType", (object)recordEventArgs.EventType),
                                Tuple.Create("UpdateTime", (object)recordEventArgs.UpdateTime.ToString("yyyy-MM-dd HH:mm:ss.fff")),
                                Tuple.Create("TableName", (object)schemaTableAdapter.TableName)
                            );
                        }
                    }
                }
                finally
                {
                    _recordsDataRepository.EndRead();
                }
            }

            return changeCount;
        }

        /// <summary>
        /// Returns 1 when the update data was built and the repository step for the adjusted event
        /// type went through, otherwise 0. An adjusted type with no case below changes nothing and
        /// returns 0.
        /// </summary>
        public int UpdateRepository(EventTypeEnum eventType,
            IRecordEventArgs recordEventArgs, SchemaTableAdapter schemaTableAdapter)
        {
            var changeCount = 0;
            RecordDataUpdateArgs recordDataUpdateArgs = null;
            // The adjusted type only picks which repository operation runs. The factory still
            // receives the unadjusted eventType.
            EventTypeEnum adjustEventType = schemaTableAdapter.GetRelevantEventType(eventType);
            // The check skips building this long message when debug logging is off.
            if (logger.IsDebugEnabled)
            {
                logger.Debug("DoHandleUpdate::recordEventArgs EntityName=" + recordEventArgs.Record.EntityName +
                             ", IncidentSubject=" + recordEventArgs.Record.IncidentSubject + ", " +
                             $"RecordID={recordEventArgs.Record.GetRecordIdentifier()}, " +
                             $"EventType={recordEventArgs.EventType}, " +
                             $"adjustEventType={adjustEventType}, " +
                             $"UpdateTime={recordEventArgs.UpdateTime:yyyy-MM-dd HH:mm:ss.fff}, " +
                             $"recordEventArgs.Record.Properties.Count={recordEventArgs.Record.Properties.Count}, " +
                             "schemaTableAdapter.TableName=" + schemaTableAdapter.TableName);
            }

            switch (adjustEventType)
            {
                case EventTypeEnum.Add:
                    // Add, Connect and Event count a change as soon as the factory builds the
                    // update data, whatever the repository call does. Close, Disconnect and Update
                    // count only when the repository call also returns true.
                    if (_dataUpdateFactory.TryCreateRecordUpdate(eventType, recordEventArgs, schemaTableAdapter, out recordDataUpdateArgs))
                    {
                        _recordsDataRepository.Add(recordDataUpdateArgs.RecordId, recordDataUpdateArgs.UpdateData);
                        changeCount++;
                    }

                    break;

                case EventTypeEnum.Connect:
                    if (_dataUpdateFactory.TryCreateRecordUpdate(eventType, recordEventArgs, schemaTableAdapter, out recordDataUpdateArgs))
                    {
                        _recordsDataRepository.TryMarkAsConnected(recordDataUpdateArgs.RecordId, recordDataUpdateArgs.UpdateData);
                        changeCount++;
                    }

                    break;

                case EventTypeEnum.Close:
                    // No need new record data. Only need to delete record
                    if (_dataUpdateFactory.TryCreateDefaultRecordUpdate(recordEventArgs, schemaTableAdapter, out recordDataUpdateArgs)
                        && _recordsDataRepository.TryRemove(recordDataUpdateArgs.RecordId, recordDataUpdateArgs.UpdateData))
                        changeCount++;

                    break;

                case EventTypeEnum.Disconnect:
                    // No need new record data. Only need to mark as disconnected
                    if (_dataUpdateFactory.TryCreateDefaultRecordUpdate(recordEventArgs, schemaTableAdapter, out recordDataUpdateArgs)
                        && _recordsDataRepository.MarkAsDisconnected(recordDataUpdateArgs.RecordId, recordDataUpdateArgs.UpdateData))
                        changeCount++;

                    break;
                case EventTypeEnum.Update:
                    // Both steps must succeed: the factory builds the data, then TryUpdate returns
                    // true.
                    if (_dataUpdateFactory.TryCreateRecordUpdate(eventType, recordEventArgs, schemaTableAdapter, out recordDataUpdateArgs) &&
                        _recordsDataRepository.TryUpdate(recordDataUpdateArgs.RecordId, recordDataUpdateArgs.UpdateData))
                        changeCount++;

                    break;

                case EventTypeEnum.Event:
                    // No new data and the record will not be removed
                    if (_dataUpdateFactory.TryCreateRecordUpdate(eventType, recordEventArgs, schemaTableAdapter, out recordDataUpdateArgs))
                    {
                        _recordsDataRepository.AddEvent(recordDataUpdateArgs.RecordId, recordDataUpdateArgs.UpdateData);
                        changeCount++;
                    }

                    break;
            }

            // This runs after every case, whether or not a change was counted. With no matching
            // case recordDataUpdateArgs is still null, and the report below is skipped.
            ReportAppInstanceUpdate(recordDataUpdateArgs, recordEventArgs.Record);

            return changeCount;
        }

        /// <summary>
        /// Reports only when the update data's entity name is XD_Application_Instances and the
        /// record is not null. The pairs are built inside a delegate handed to the reporter, which
        /// decides when to invoke it.
        /// </summary>
        private void ReportAppInstanceUpdate(RecordDataUpdateArgs recordDataUpdateArgs, paRecord record)
        {
            var updateData = recordDataUpdateArgs?.UpdateData;
            if (updateData?.EntityName == "XD_Application_Instances" && record != null)
            {
                _appInstancesUpdatesReporter.ReportEvent("AppInstanceStreamingUpdate", () => {
                        // A date from the update's fields is null when the field is absent or its
                        // value is not a DateTime.
                        var startDateFromFields = updateData.FieldByName.TryGetValue("appInstanceStartTime", out IUpdateableFieldData startDateField) ? startDateField.Value as DateTime? : null;
                        var endDateFromFields = updateData.FieldByName.TryGetValue("appInstanceEndTime", out IUpdateableFieldData endDateField) ? endDateField.Value as DateTime? : null;
                        // Start and end dates are taken from both the record's properties and the
                        // update's fields so the two can be compared. Every `as` cast yields null
                        // on a type mismatch, Guids use the D format, and dates are converted to
                        // UTC and written in the u pattern yyyy-MM-dd HH:mm:ssZ.
                        return new[]
                        {
                            Tuple.Create("eventType", (object) updateData.EventType.ToString() ),
                            Tuple.Create("recordId", (object) record.ID),
                            Tuple.Create("connectionId", (object) (record.GetPropertyData("XDSiteGuid") as string)),
                            Tuple.Create("sessionKey", (object) (record.GetPropertyData("xdInstanceSessionKey") as Guid?)?.ToString("D")),
                            Tuple.Create("applicationName", (object) record.ObjectName),
                            Tuple.Create("applicationId", (object) (record.GetPropertyData("xdInstanceApplicationId") as Guid?)?.ToString("D")),
                            Tuple.Create("applicationInstanceId", (object) (record.GetPropertyData("xdInstanceInstanceID") as long?)),
                            Tuple.Create("startDateFromRecord", (object) (record.GetPropertyData("xdInstanceStartDate") as DateTime?)?.ToUniversalTime().ToString("u")),
                            Tuple.Create("startDateFromUpdate", (object) startDateFromFields?.ToUniversalTime().ToString("u")),
                            Tuple.Create("endDateFromRecord", (object) (record.GetPropertyData("xdInstanceEndDate") as DateTime?)?.ToUniversalTime().ToString("u")),
                            Tuple.Create("endDateFromUpdate", (object) endDateFromFields?.ToUniversalTime().ToString("u")),
                            Tuple.Create("hasUpdateOfStartDate", (object) updateData.FieldByName.ContainsKey("appInstanceStartTime")),
                            Tuple.Create("hasUpdateOfEndDate", (object) updateData.FieldByName.ContainsKey("appInstanceEndTime")),
                        };
                    }
                );
            }
        }

        /// <summary>
        /// Warns each time an event's update time falls below the lowest one seen so far. For
        /// example, times 10:00, 10:05, 09:58 first set the value to 10:00, then leave it
        /// unchanged, then warn with a 2-minute time_diff and set it to 09:58.
        /// </summary>
        private void LogTimeSyncEvent(IRecordEventArgs recordEventArgs)
        {
            if (recordEventArgs.UpdateTime < _lastUpdateTime)
            {
                // The first event replaces MaxValue without a warning.
                if (_lastUpdateTime != DateTime.MaxValue)
                {
                    logger.Warn($"LogTimeSyncEvent lastUpdateTime is later than current recordEventArgs.UpdateTime. " +
                                $"_lastUpdateTime={_lastUpdateTime} recordEventArgs.UpdateTime={recordEventArgs.UpdateTime}");
                    // time_diff is the TimeSpan by which this event's update time falls short of
                    // the previous lowest.
                    _streamingSplunkLogger?.ReportEvent("TimeSync", new RecordEnvelope<string>(recordEventArgs.Record.IncidentSubject), 
                        Tuple.Create("time_diff", (object) (_lastUpdateTime - recordEventArgs.UpdateTime)));
                }

                _lastUpdateTime = recordEventArgs.UpdateTime;
            }
        }
    }
}
