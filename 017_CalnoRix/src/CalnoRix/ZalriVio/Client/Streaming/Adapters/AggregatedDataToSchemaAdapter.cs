/*
 * Converts one raw interval summary into a schema interval summary that groups record summaries by
 * table name. For each record whose table has an adapter, Convert2SchemaTableSummaryTyped fills
 * aggregation columns, then lazy columns, then checks the blacklist filter, and adds
 * after-aggregate columns only if the record was not filtered out. Each column value goes through
 * the adapter's formatter and optional values map, and falls back to the column default when
 * conversion fails. Conversion failures collect in one list that is passed by ref through every
 * call and reported once per distinct error after all records are processed.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.Adapters
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using log4net;
    using Newtonsoft.Json;
    using CalnoRix.ZalriVio.Client.Cache;

    /// <summary>
    /// Adapts the AggregatedData into KVM table
    /// </summary>
    public class AggregatedDataToSchemaAdapter : Interfaces.IAggregatedDataToSchemaAdapter
    {
        /// <summary>
        /// Factory that creates both the lazy fields and the after-aggregate fields, so both column
        /// passes depend on it.
        /// </summary>
        private readonly RecordDataUpdateFactory _recordDataUpdateFactory;

        public AggregatedDataToSchemaAdapter(RecordDataUpdateFactory recordDataUpdateFactory)
        {
            this._recordDataUpdateFactory = recordDataUpdateFactory;
        }

        #region Private members

        private static readonly ILog s_logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.Adapters.AggregatedDataToSchemaAdapter");
        private static readonly Components.StreamingSplunkLogger s_splunkLogger = new Components.StreamingSplunkLogger();
        #endregion

        /// <summary>
        /// Records keep their arrival order inside each table's LinkedList. FilteredRecordsCount
        /// counts only records that the blacklist rejected. Records with no table adapter, or whose
        /// conversion threw, are not counted. Example: of 5 summaries, 1 has no adapter, 1 is
        /// filtered out and 1 throws, so 2 are stored and FilteredRecordsCount is 1.
        /// </summary>
        public SchemaIntervalSummary Convert2SchemaTableSummary(HistoricalReporting.ISchemaAdapterClient schemaAdapterClient, RawIntervalSummary intervalSummary)
        {
            SchemaIntervalSummary schemaTableSummary = new SchemaIntervalSummary(intervalSummary.SchemaVersion, intervalSummary.ID)
            {
                TimeStamp = intervalSummary.TimeStamp
            };

            var totalFilteredOutRecords = 0;
            // Shared by every record and column conversion in this call and drained by
            // ReportErrors only after the loop.
            IList<Exception> encounteredErrors = new List<Exception>();
            foreach (DataTypes.RecordDataSummary recordDataSummary in intervalSummary.RecordsSummaries)
            {
                try
                {
                    // A table with no adapter makes the record vanish from the result without
                    // being counted or logged.
                    if (schemaAdapterClient.TryGetTableAdaptersByTableName(
                        recordDataSummary.TableName,
                        out FieldDataBuilders.SchemaTableAdapter tableAdapters))
                    {
                        var schemaRecordSummary = Convert2SchemaTableSummaryTyped(recordDataSummary, tableAdapters, intervalSummary.TimeStamp, ref encounteredErrors);
                        if (schemaRecordSummary != null)
                        {
                            // The first record of a table creates that table's list, and later
                            // records of the same table append to it.
                            if (!schemaTableSummary.RecordsSummariesByTable.TryGetValue(schemaRecordSummary.TableName, out LinkedList<SchemaRecordSummary> linkedList))
                            {
                                linkedList = new LinkedList<SchemaRecordSummary>();
                                schemaTableSummary.RecordsSummariesByTable.Add(schemaRecordSummary.TableName, linkedList);
                            }

                            var linkedListNode = linkedList.AddLast(schemaRecordSummary);
                        }
                        else
                        {
                            totalFilteredOutRecords++;
                        }
                    }
                }
                catch (Exception e)
                {
                    s_logger.Warn($"Failed to convert recordDataSummary.Id={recordDataSummary} of TableName={recordDataSummary.TableName} to schema recordDataSummary", e);
                }
            }

            // With an empty list this reports nothing.
            ReportErrors(encounteredErrors);
            s_logger.Debug($"Convert2SchemaTableSummary:: total filtered out records={totalFilteredOutRecords}");
            schemaTableSummary.FilteredRecordsCount = totalFilteredOutRecords;
            return schemaTableSummary;
        }

        /// <summary>
        /// Errors are de-duplicated by a key built from type name, message and stack trace, so
        /// repeats of one error are reported once. Errors created in ConvertFieldDataValue are
        /// never thrown, so their StackTrace is null and they are told apart by message, which
        /// includes the column name, value and adapter JSON.
        /// </summary>
        private static void ReportErrors(IList<Exception> encounteredErrors)
        {
            var exceptionHashes = new HashSet<string>();
            foreach (var encounteredException in encounteredErrors)
            {
                //report/log unique exceptions (by type, message and stack trace).
                string exceptionKey = $"exception=\"{encounteredException.GetType().Name}\" exceptionMessage=\"{encounteredException.Message}\" exceptionDetails=\"{encounteredException.StackTrace}\"";
                if (exceptionHashes.Contains(exceptionKey))
                {
                    continue;
                }
                exceptionHashes.Add(exceptionKey); //report first occurrence

                // For errors built in ConvertFieldDataValue, the inner exception is the exception
                // the conversion actually threw.
                var innerExceptionData = Tuple.Create<string, object>("inner_exception", encounteredException.InnerException);
                s_splunkLogger.ReportSchemaStatusError(encounteredException, innerExceptionData);
            }
        }

        /// <summary>
        /// Order matters here. Aggregation and lazy columns must be in FieldName2Data before
        /// GetFilterStatus reads them. After-aggregate fields are built after filtering because the
        /// factory receives the filter status. Returns null only when the filter status is
        /// FilteredOut.
        /// </summary>
        private SchemaRecordSummary Convert2SchemaTableSummaryTyped(DataTypes.RecordDataSummary recordDataSummary, FieldDataBuilders.SchemaTableAdapter schemaTableAdapters, DateTime updateTime, ref IList<Exception> encounteredErrors)
        {
            SchemaRecordSummary schemaRecordSummary = new SchemaRecordSummary(recordDataSummary.EntityName, recordDataSummary.TableName);
            ConvertIntoSchemaRecordSummary(recordDataSummary.FieldsDataByName, schemaTableAdapters.AggregationColumnsAdapters.Values, schemaRecordSummary, ref encounteredErrors);
            AddLazyColumns(schemaRecordSummary, schemaTableAdapters.LazyColumnsAdapters.Values, recordDataSummary, ref encounteredErrors);

            // None means the table has no blacklist filter for this record, so the record is kept.
            var filterStatus = GetFilterStatus(schemaRecordSummary, schemaTableAdapters);

            if (s_logger.IsDebugEnabled)
            {
                s_logger.Debug($"schemaRecordSummary filterStatus={filterStatus} schemaRecordSummary={schemaRecordSummary}");
            }
            if (Streaming.DataTypes.FilterStatusEnum.FilteredOut == filterStatus)
            {
                return null;
            }

            // ToDictionary throws on a duplicate column name. That exception escapes to the
            // per-record catch in Convert2SchemaTableSummary and drops the record.
            ConvertIntoSchemaRecordSummary(_recordDataUpdateFactory.TryAddFieldsByColumnsAdapters(schemaTableAdapters.AfterAggregateColumnsAdapters.Values, filterStatus, updateTime).ToDictionary(kvPair => kvPair.Key, kvPair => (DataTypes.IFieldData)kvPair.Value),
                                           schemaTableAdapters.AfterAggregateColumnsAdapters.Values,
                                           schemaRecordSummary,
                                           ref encounteredErrors);

            return schemaRecordSummary;
        }

        /// <summary>
        /// Each lazy field is created for the record's last update time and then evaluated against
        /// the whole record summary through GetFieldData. The results are converted like any other
        /// column.
        /// </summary>
        private void AddLazyColumns(SchemaRecordSummary schemaRecordSummary, IEnumerable<FieldDataBuilders.SchemaFieldAdapter> columnsAdapters, DataTypes.RecordDataSummary recordDataSummary, ref IList<Exception> encounteredErrors)
        {
            ConvertIntoSchemaRecordSummary(_recordDataUpdateFactory.CreateLazyFields(
              columnsAdapters,
              recordDataSummary.LastUpdateTime).ToDictionary(kvPair => kvPair.Key, kvPair => kvPair.Value.GetFieldData(recordDataSummary, recordDataSummary.LastUpdateTime)),
              columnsAdapters,
              schemaRecordSummary,
              ref encounteredErrors);

        }

        /// <summary>
        /// Returns None when there is no blacklist filter, FilteredIn when its threshold is
        /// crossed, and FilteredOut otherwise.
        /// </summary>
        private static DataTypes.FilterStatusEnum GetFilterStatus(SchemaRecordSummary schemaRecordSummary, FieldDataBuilders.SchemaTableAdapter schemaTableAdapters)
        {
            if (!schemaTableAdapters.TryGetBlackListFilter(schemaRecordSummary, out FieldDataBuilders.BlacklistFilter blackListFilter))
            {
                return DataTypes.FilterStatusEnum.None;
            }
            if (blackListFilter.IsThresholdCrossed(schemaRecordSummary.FieldName2Data))
            {
                return DataTypes.FilterStatusEnum.FilteredIn;
            }
            else
            {
                return DataTypes.FilterStatusEnum.FilteredOut;
            }
        }

        /// <summary>
        /// Every adapter yields a column, even one absent from propertyName2Value. The indexer
        /// overwrites an existing entry, so a later pass (lazy or after-aggregate) replaces an
        /// earlier column with the same name.
        /// </summary>
        private static void ConvertIntoSchemaRecordSummary(
            IDictionary<string, DataTypes.IFieldData> propertyName2Value,
            IEnumerable<FieldDataBuilders.SchemaFieldAdapter> schemaFieldAdapters,
            SchemaRecordSummary schemaRecordSummary,
            ref IList<Exception> encounteredErrors)
        {
            foreach (var columnAdapter in schemaFieldAdapters)
            {
                // A missing key leaves fieldData null, which makes ConvertFieldDataValue return
                // the adapter's default.
                propertyName2Value.TryGetValue(columnAdapter.Name, out DataTypes.IFieldData fieldData);

                schemaRecordSummary.FieldName2Data[columnAdapter.Name] = ConvertFieldDataBaseValue(fieldData, columnAdapter, ref encounteredErrors);
            }
        }

        /// <summary>
        /// The pair always carries the adapter's target type, even when the value is the default
        /// because conversion failed.
        /// </summary>
        private static DataTypes.ValueTypePair ConvertFieldDataBaseValue(DataTypes.IFieldData fieldData, FieldDataBuilders.SchemaFieldAdapter columnAdapter, ref IList<Exception> encounteredErrors)
        {
            return new DataTypes.ValueTypePair(ConvertFieldDataValue(fieldData, columnAdapter, ref encounteredErrors), columnAdapter.TargetType);
        }

        /// <summary>
        /// Starts from the column default and replaces it only when the formatter succeeds. The
        /// result is then the values-map result if the map matched, otherwise the formatted value.
        /// A null fieldData, a failed TryConvert, or any exception (including from the values map)
        /// leaves the default in place.
        /// </summary>
        private static object ConvertFieldDataValue(DataTypes.IFieldData fieldData, FieldDataBuilders.SchemaFieldAdapter columnAdapter, ref IList<Exception> encounteredErrors)
        {
            object resultValue = columnAdapter.DefaultValue;

            try
            {
                if (fieldData != null)
                {
                    if (columnAdapter.Formatter.TryConvert(fieldData.Value, columnAdapter.TargetType, out object finalValue))
                    {
                        // The values map is looked up with the already formatted value, not the
                        // raw fieldData.Value.
                        if (TryConvertByValuesMap(columnAdapter, finalValue, out var convertedValue))
                        {
                            if (s_logger.IsDebugEnabled)
                            {
                                s_logger.Debug($"ConvertFieldDataValue columnAdapter.Name={columnAdapter.Name} fieldData.Value={fieldData.Value} fieldData.Value={finalValue} TryConvertByValuesMap converted to {convertedValue}");
                            }

                            resultValue = convertedValue;
                        }
                        else
                        {
                            if (s_logger.IsDebugEnabled)
                            {
                                s_logger.Debug($"ConvertFieldDataValue columnAdapter.Name={columnAdapter.Name} fieldData.Value={fieldData.Value} resultValue={resultValue} Formatter.TryConvert converted to {finalValue}");
                            }
                            resultValue = finalValue;
                        }
                    }
                    else
                    {
                        if (s_logger.IsDebugEnabled)
                        {
                            s_logger.Debug($"ConvertFieldDataValue columnAdapter.Name={columnAdapter.Name} fieldData.Value={fieldData.Value} resultValue={resultValue} converted to resultValue={resultValue}");
                        }
                    }
                }
                else
                {
                    if (s_logger.IsDebugEnabled)
                    {
                        s_logger.Debug($"ConvertFieldDataValue columnAdapter.Name={columnAdapter.Name} fieldData.Value={fieldData?.Value} resultValue={resultValue} converted to resultValue={resultValue}");
                    }
                }

            }
            catch (Exception convertException)
            {
                // The adapter is serialized to JSON so the recorded error shows its full
                // configuration.
                var errorMsg =
                    $"ConvertFieldDataValue failed converting columnAdapter.Name={columnAdapter.Name} fieldData.Value={fieldData?.Value} resultValue={resultValue} columnAdapter={JsonConvert.SerializeObject(columnAdapter)}. Default value ({resultValue}) will be returned.";

                // Recorded for ReportErrors instead of rethrown, so one bad column does not fail
                // the record.
                encounteredErrors.Add(new Exception(errorMsg, convertException));
                s_logger.Error(errorMsg);
            }

            return resultValue;
        }

        /// <summary>
        /// The lookup key is the string form of the value, with "NULL" used when that string is
        /// null. Example: value 3 and map {"3": "Active"} with target type string gives "Active"
        /// and true. A null mapped string gives a null result. Convert.ChangeType throws when the
        /// mapped string cannot become TargetType, and the caller catches that.
        /// </summary>
        private static bool TryConvertByValuesMap(FieldDataBuilders.SchemaFieldAdapter columnAdapter, object entryValue, out object resultValue)
        {
            if (null != columnAdapter.ValuesMap)
            {
                if (columnAdapter.ValuesMap.TryGetValue(Convert.ToString(entryValue) ?? "NULL", out string stringValue))
                {
                    resultValue = null != stringValue ? Convert.ChangeType(stringValue, columnAdapter.TargetType) : null;
                    return true;
                }
            }

            // No map, or no match, returns the input unchanged with false, so the caller keeps the
            // formatter's value.
            resultValue = entryValue;
            return false;
        }
    }
}
