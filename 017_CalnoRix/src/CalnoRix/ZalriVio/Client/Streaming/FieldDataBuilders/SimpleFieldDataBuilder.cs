using System;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.DataUpdaters;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor;
using CalnoRix.ZalriVio.Schema.Properties;
using log4net;

namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
	/// <summary>
	/// Simplest builder//
	/// </summary>
	public class SimpleFieldDataBuilder : FieldDataBuilderBase
	{
		#region Constructor and Attributes
		/// <summary>
		/// Default constructor
		/// </summary>
		public SimpleFieldDataBuilder() {}
		//***********************************************************

		/// <summary>
		/// Static Logger
		/// </summary>
		private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		//***********************************************************
		#endregion Constructor and Attributes

		#region Member functions
		/// <summary>
		/// Tries to build an updatable field data from the value extracted out of the given record property
		/// </summary>
		/// <param name="recordProperty">Given record to be built</param>
		/// <param name="dbFieldName">DB Field Name</param>
		/// <param name="schemaColumnName">Schema column Name</param>
		/// <param name="defaultValue">Default value to be used if the real one cold not be extracted from the property</param>
		/// <param name="dataUpdater">Updater which defines weighting colors whether a remaining value was updated within schema view</param>
		/// <param name="updateTime">DB update time</param>
		/// <param name="dataExtractor">Extractor of the real value from the given record whether the value really exist</param>
		/// <param name="recordEventArgs">DB received event</param>
		/// <param name="updateableFieldData">Built output Updatable field data</param>
		/// <returns>Successful extraction indicator. True if it has updatable field, otherwise False</returns> 
		public override bool TryBuild(RecordProperty recordProperty, string dbFieldName, string schemaColumnName, object defaultValue, IFieldDataUpdater dataUpdater, DateTime updateTime, IRecordValueExtractor dataExtractor, IRecordEventArgs recordEventArgs, out IUpdateableFieldData updateableFieldData)
		{
			// Any exception is logged and reported, and the method then returns false with a null
			// output rather than letting the exception reach the caller.
			try
			{				
				if(!dataExtractor.TryExtractValue(recordProperty,
												  defaultValue,
												  updateTime,
												  recordEventArgs,
												  out CalcState calcState,
												  out CalcLastDurationState calcLastDurationState,
												  out object extractedValue,
												  out float? extractedNumericValue))
                {
                    // A rejected extraction, including one blocked by threshold filters, yields no
                    // field data, so the column is not updated for this record.
                    updateableFieldData = null;

                    return false;
                };

                // Only the extracted value is used here; the calculation states and the numeric
                // value from the extractor are discarded.
                updateableFieldData = BuildUpdateableFieldData(schemaColumnName, dataUpdater, extractedValue);

				return true;
			}
			catch(Exception exception)
			{
				// This message reads recordProperty.Value and MetaData, so a null recordProperty
				// would throw again inside the catch block.
				string err_info = $"SimpleFieldDataBuilder TryBuild failed on dbFieldName={dbFieldName} defaultValue={defaultValue}, updateTime={updateTime}, recordProperty.Value={recordProperty.Value}, recordProperty.MetaData.ColumnType={recordProperty.MetaData.ColumnType}";

				Logger.Error(err_info, exception);

				// Data.Add throws if the key "error_info" is already present on this exception.
				exception.Data.Add("error_info", err_info);

				//********************************************************
				//Report to SplunkLogger
				//********************************************************
				s_splunkLogger.ReportSchemaStatusError(exception);
				//********************************************************
				//*******************************************************************************
			}
			updateableFieldData = null;
			return false;
			//*******************************************************************************
			//*******************************************************************************
		}

        protected static IUpdateableFieldData BuildUpdateableFieldData(string schemaColumnName, IFieldDataUpdater dataUpdater, object val)
        {
            // The field is keyed by the schema column name, not the database field name.
            var updateableFieldData = new UpdateableFieldData<IFieldData>(new FieldData(schemaColumnName, val), dataUpdater);
            return updateableFieldData;
        }
		//#########################################################################

		#endregion Member functions
	}
}
