/*
 * Builds the updateable aggregated field data for one schema column from a database record
 * property. TryBuild asks the extractor for the value, its numeric form and the calculation and
 * last-duration states. It then wraps these, together with the data updater, through the
 * overridable CreateUpdateableFieldData. On failure it logs, sets the output to null and returns
 * false.
 */
namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    using log4net;
    using System;

    public class AggregatedFieldDataBuilder :
        FieldDataBuilderBase
    {
        public AggregatedFieldDataBuilder() {; }

        #region Private members

        private static readonly ILog s_logger = LogManager.GetLogger("CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders.AggregatedFieldDataBuilder");

        #endregion Private members

        /// <summary>
        /// Fails with a warning when dbFieldName is null or extraction fails. Any exception is
        /// logged, tagged with "error_info" in its Data and reported through the logger shared from
        /// FieldDataBuilderBase.
        /// </summary>
        public override bool TryBuild(Schema.Properties.RecordProperty recordProperty, string dbFieldName, string schemaColumnName, object defaultValue, SchemaAdapters.DataUpdaters.IFieldDataUpdater dataUpdater, DateTime updateTime, SchemaAdapters.RecordValueExtractor.IRecordValueExtractor dataExtractor, Observables.DBEvents.IRecordEventArgs recordEventArgs, out DataTypes.IUpdateableFieldData updateableFieldData)
        {
            try
            {
                if (null != dbFieldName)
                {
                    DataTypes.CalcState calcState;
                    DataTypes.CalcLastDurationState calcLastDurationState;
                    object extractedData;
                    float? extractedNumericValue;
                    if (dataExtractor.TryExtractValue(recordProperty, defaultValue, updateTime, recordEventArgs, out calcState, out calcLastDurationState, out extractedData, out extractedNumericValue))
                    {
                        // Virtual hook so a subclass can choose another updateable field type for
                        // the same extracted values.
                        updateableFieldData = CreateUpdateableFieldData(schemaColumnName, dataUpdater, extractedData, extractedNumericValue, updateTime, calcState, calcLastDurationState);

                        return true;
                    }
                }

                s_logger.Warn($"TryBuild failed on recordProperty of dbFieldName={dbFieldName} recordProperty.MetaData.ColumnType={recordProperty.MetaData.ColumnType}");
            }
            catch (Exception ex)
            {
                string errorInfo = $"AggregatedFieldDataBuilder TryBuild failed on dbFieldName={dbFieldName} defaultValue={defaultValue}, updateTime={updateTime}, recordProperty.Value={recordProperty.Value}, recordProperty.MetaData.ColumnType={recordProperty.MetaData.ColumnType}";
                s_logger.Error(errorInfo, ex);
                ex.Data.Add("error_info", errorInfo);
                s_splunkLogger.ReportSchemaStatusError(ex);
            }

            // Reached on every failure path, so the out parameter is always assigned.
            updateableFieldData = null;
            return false;
        }

        protected virtual DataTypes.IUpdateableFieldData CreateUpdateableFieldData(string schemaColumnName, SchemaAdapters.DataUpdaters.IFieldDataUpdater dataUpdater, object extractedData, float? extractedNumericValue, DateTime updateTime, DataTypes.CalcState calcState, DataTypes.CalcLastDurationState calcLastDurationState)
        {
            return new DataTypes.UpdateableAggregatedFieldData(new DataTypes.AggregatedFieldData(schemaColumnName, extractedData, updateTime, calcState, calcLastDurationState, extractedNumericValue), dataUpdater);
        }
    }
}
