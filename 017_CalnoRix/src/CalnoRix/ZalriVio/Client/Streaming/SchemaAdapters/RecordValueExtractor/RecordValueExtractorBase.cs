using System;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor
{
    /// <summary>
    /// Abstract base class for extracting values from record properties with support for different extraction strategies and validation
    /// </summary>
    public abstract class RecordValueExtractorBase : IRecordValueExtractor
    {
        #region Constructor

        /// <summary>
        /// Protected constructor for derived classes
        /// </summary>
        protected RecordValueExtractorBase()
        {
        }

        #endregion

        #region Public members

        /// <summary>
        /// Gets the extractor type identifier for this implementation
        /// </summary>
        public abstract RecordValueExtractorType ExtractorType { get; }

        /// <summary>
        /// Gets the value extractor used for parsing the value. Defaults to PrimitiveTypeValueExtractor
        /// </summary>
        public virtual IValueExtractor ValueExtractor { get; set; } = new PrimitiveTypeValueExtractor();
        /// <summary>
        /// Attempts to extract a value from a record property with full calculation state management
        /// This is the main extraction method that all derived classes must implement
        /// </summary>
        /// <param name="recordProperty">The record property containing the value to extract</param>
        /// <param name="defaultValue">Default value to use if the property value is null or invalid</param>
        /// <param name="updateTime">The time when this update is being processed</param>
        /// <param name="recordEventArgs">Additional context about the record event</param>
        /// <param name="calcState">Calculation state for tracking current field status</param>
        /// <param name="calcLastDurationState">Calculation state for tracking duration metrics</param>
        /// <param name="extractedValue">The extracted and processed value</param>
        /// <param name="extractedNumericValue">The extracted value as a float, if it's numeric</param>
        /// <returns>True if the value was successfully extracted and is valid</returns>
        public abstract bool TryExtractValue(RecordProperty recordProperty,
                                                    object defaultValue,
                                                    DateTime updateTime,
                                                    IRecordEventArgs recordEventArgs,
                                                    out CalcState calcState,
                                                    out CalcLastDurationState calcLastDurationState,
                                                    out object extractedValue,
                                                    out float? extractedNumericValue);
        #endregion
    }
}
