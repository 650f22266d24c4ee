using System;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor
{
    /// <summary>
    /// Returns the extracted elapsed value without a numeric form and with null states, so this
    /// column takes no numeric handling.
    /// </summary>
    public class ElapsedTimeElapsedRecordValueExtractor : RecordValueExtractorBase
    {
        /*
         * Don't remove this!
         * What is left here is the default behavior of IValueExtractor in the old version,
         * that extracts value from record property using PRIMITIVE and ELAPSED value extractor.
         */
        private IValueExtractor _valueExtractor = new ElapsedTimeValueExtractor();
        public override RecordValueExtractorType ExtractorType => RecordValueExtractorType.ElapsedTimeElapsed;

        public override IValueExtractor ValueExtractor
        {
            get => _valueExtractor;
            set => _valueExtractor = value;
        }

        public override bool TryExtractValue(RecordProperty recordProperty, object defaultValue, DateTime updateTime, IRecordEventArgs recordEventArgs, out CalcState calcState, out CalcLastDurationState calcLastDurationState, out object extractedValue, out float? extractedNumericValue)
        {
            calcState = null;
            calcLastDurationState = null;
            // The value is passed straight to the extractor without a null check, and defaultValue
            // is never used here.
            extractedValue = ValueExtractor.ExtractValue(recordProperty.Value);
            extractedNumericValue = null;
            // Always returns true, so a null result is still shown.
            return true;
        }
    }
}
