using System;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor
{
    /// <summary>
    /// Like the elapsed-time extractor, this passes the value through without a null check, a
    /// numeric form or the default value.
    /// </summary>
    public class ElapsedTimeStartTimeRecordValueExtractor : RecordValueExtractorBase
    {
        /*
         * Don't remove this!
         * What is left here is the default behavior of IValueExtractor in the old version,
         * that extracts value from record property using PRIMITIVE and ELAPSED value extractor.
         */
        private IValueExtractor _valueExtractor = new ElapsedTimeStartTimeValueExtractor();
        public override RecordValueExtractorType ExtractorType => RecordValueExtractorType.ElapsedTimeStartTime;

        public override IValueExtractor ValueExtractor
        {
            get => _valueExtractor;
            set => _valueExtractor = value;
        }

        public override bool TryExtractValue(RecordProperty recordProperty, object defaultValue, DateTime updateTime, IRecordEventArgs recordEventArgs,
            out CalcState calcState, out CalcLastDurationState calcLastDurationState, out  object extractedValue, out float? extractedNumericValue)
        {
            calcState = null;
            calcLastDurationState = null;
            // The conversion is left entirely to the value extractor, and a null result is still
            // returned with true.
            extractedValue = ValueExtractor.ExtractValue(recordProperty.Value);
            extractedNumericValue = null;
            return true;
        }
    }
}
