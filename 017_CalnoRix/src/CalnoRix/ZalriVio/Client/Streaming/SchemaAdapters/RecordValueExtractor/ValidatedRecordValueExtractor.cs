using System;
using System.Linq;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.DataValidators;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors;
using CalnoRix.ZalriVio.Performance;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor
{
    /// <summary>
    /// A record value extractor that validates extracted values using data validators before processing
    /// </summary>
    public class ValidatedRecordValueExtractor : RecordValueExtractorBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance with the specified data validator
        /// </summary>
        /// <param name="dataValidator">The validator to use for value validation</param>
        public ValidatedRecordValueExtractor(IDataValidator dataValidator)
        {
            // The validator decides both whether a value is accepted and which extractor type this
            // instance reports. A null validator fails here, at construction, rather than on the
            // first record.
            _validatedRecordValueStrategy = dataValidator;
            _extractorType = dataValidator.ExtractorType;
        }

        #endregion

        #region Public members

        /// <summary>
        /// Gets the extractor type from the underlying data validator
        /// </summary>
        public override RecordValueExtractorType ExtractorType => _extractorType;

        /// <summary>
        /// Attempts to extract and validate a value from a record property
        /// </summary>
        /// <param name="recordProperty">The record property containing the value to extract</param>
        /// <param name="defaultValue">Default value to use if the property value is null or invalid</param>
        /// <param name="updateTime">The time when this update is being processed</param>
        /// <param name="recordEventArgs">Additional context about the record event</param>
        /// <param name="calcState">Calculation state for tracking current field status (set to null for validated extractors)</param>
        /// <param name="calcLastDurationState">Calculation state for tracking duration metrics (set to null for validated extractors)</param>
        /// <param name="extractedValue">The extracted and processed value</param>
        /// <param name="extractedNumericValue">The extracted value as a float, if it's numeric</param>
        /// <returns>True if the value was successfully extracted and passes validation</returns>
        public override bool TryExtractValue(RecordProperty recordProperty,
                                                    object defaultValue, 
                                                    DateTime updateTime,
                                                    IRecordEventArgs recordEventArgs,
                                                    out CalcState calcState,
                                                    out CalcLastDurationState calcLastDurationState,
                                                    out object extractedValue,
                                                    out float? extractedNumericValue)
        {
            // Validated extractors don't deal with calculation states
            calcState = null;
            // Both states are cleared before validation so they are assigned on the success path
            // and the failure path alike.
            calcLastDurationState = null;

            // Validation runs on the raw property value, before ValueExtractor transforms it. A
            // validator therefore sees, for example, the whole PerfData rather than the float
            // taken from it.
            if (_validatedRecordValueStrategy.IsValid(recordProperty.Value))
            {
                extractedValue = ValueExtractor.ExtractValue(recordProperty.Value);

                // Only float, int and double give a numeric value. Long, decimal, short and other
                // numeric types still return true, but with a null numeric value. For example, int
                // 7 gives 7f, while long 7 gives null.
                extractedNumericValue = extractedValue switch
                {
                    float floatValue => floatValue,
                    int intValue => (float)intValue,
                    double doubleValue => (float)doubleValue,
                    _ => null
                };
                return true;
            }
            // On rejection both outputs are null, so callers must rely on the return value rather
            // than on extractedValue.
            extractedValue = null;
            extractedNumericValue = null;
            return false;
        }

        #endregion

        #region Fields

        private readonly IDataValidator _validatedRecordValueStrategy; // Validator for checking data before extraction
        private readonly RecordValueExtractorType _extractorType; // Extractor type from the validator

        #endregion
    }
}
