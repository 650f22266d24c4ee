using System;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor
{
    /// <summary>
    /// Extracts the record update time as the value
    /// </summary>
    public class UpdateTimeValueExtractor : RecordValueExtractorBase
    {
        #region Constructor

        /// <summary>
        /// Unlike validated extractors, this extractor never rejects a record.
        /// </summary>
        public UpdateTimeValueExtractor()
        {
        }

        #endregion

        #region Public members

        /// <summary>
        /// Gets the record update time extractor type identifier
        /// </summary>
        public override RecordValueExtractorType ExtractorType => RecordValueExtractorType.UpdateTime;

        /// <summary>
        /// Extracts the record update time as the value
        /// </summary>
        /// <param name="recordProperty">The record property (may be ignored)</param>
        /// <param name="defaultValue">Default value (unused by this extractor)</param>
        /// <param name="updateTime">The record update time</param>
        /// <param name="recordEventArgs">Additional context about the record event</param>
        /// <param name="calcState">Calculation state for tracking current field status (set to null for this extractor)</param>
        /// <param name="calcLastDurationState">Calculation state for tracking duration metrics (set to null for this extractor)</param>
        /// <param name="extractedValue">The record update time</param>
        /// <param name="extractedNumericValue">The extracted value as a float, if it's numeric</param>
        /// <returns>Always returns true as <see cref="UpdateTimeValueExtractor" /> uses the record update time as the value by design</returns>
        public override bool TryExtractValue(RecordProperty recordProperty,
                                                    object defaultValue,
                                                    DateTime updateTime,
                                                    IRecordEventArgs recordEventArgs,
                                                    out CalcState calcState,
                                                    out CalcLastDurationState calcLastDurationState,
                                                    out object extractedValue,
                                                    out float? extractedNumericValue)
        {
            calcState = null;
            calcLastDurationState = null;

            // A DateTime carried by the property wins over the processing time. A null property, a
            // non-DateTime value, or default(DateTime) (DateTime.MinValue) falls back to
            // updateTime.
            if (recordProperty?.Value is DateTime dt && dt != default)
            {
                extractedValue = dt;
            }
            else
            {
                // This fallback keeps the output a non-default DateTime whenever updateTime itself
                // is one.
                extractedValue = updateTime;
            }

            // A DateTime is never reported as numeric.
            extractedNumericValue = null;
            // Success does not depend on the property. Every call yields a timestamp.
            return true;
        }

        #endregion
    }
}
