namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    using Schema.Properties;

    /// <summary>
    /// Base for builders that turn one record property into updateable field data for a schema
    /// column. Implementations are expected to return false instead of throwing.
    /// </summary>
    public abstract class FieldDataBuilderBase :
        IFieldDataBuilder
    {
        protected FieldDataBuilderBase() {; }

        #region Protected members

        /// <summary>
        /// Static and shared by every builder instance and subclass. Being protected and not
        /// readonly, any subclass can replace it for all of them.
        /// </summary>
        protected static Components.StreamingSplunkLogger s_splunkLogger = new Components.StreamingSplunkLogger();

        #endregion Protected members

        /// <summary>
        /// Tries to create field data updater
        /// </summary>
        /// <param name="recordProperty">the property which will be updated/converted</param>
        /// <param name="dbFieldName">the field name as arrived from the data base</param>
        /// <param name="schemaColumnName">the target schema column name</param>
        /// <param name="defaultValue">the target default value</param>
        /// <param name="dataUpdater">the data updater to be updated</param>
        /// <param name="updateTime">the metrics timestamp</param>
        /// <param name="dataExtractor">extractor convert types, calc durations etc...</param>
        /// <param name="recordEventArgs">record event arguments from the DB</param>
        /// <param name="updateableFieldData">The actual field data updater which will update the schema table</param>
        /// <returns>True got field data and False otherwise.</returns>
        public abstract bool TryBuild(RecordProperty recordProperty,
                                      string dbFieldName,
                                      string schemaColumnName,
                                      object defaultValue,
                                      SchemaAdapters.DataUpdaters.IFieldDataUpdater dataUpdater,
                                      System.DateTime updateTime,
                                      SchemaAdapters.RecordValueExtractor.IRecordValueExtractor dataExtractor,
                                      Observables.DBEvents.IRecordEventArgs recordEventArgs,
                                      out DataTypes.IUpdateableFieldData updateableFieldData);
    }


}
