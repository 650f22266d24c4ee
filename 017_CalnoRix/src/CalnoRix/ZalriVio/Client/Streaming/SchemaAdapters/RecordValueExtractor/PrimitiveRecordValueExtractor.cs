/*
 * Extracts a plain value from a property through a replaceable value extractor and derives a float
 * when the result is numeric. It never checks the property or uses the default, sets no
 * calculation states, and always returns true.
 */
using System;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor
{
    public class PrimitiveRecordValueExtractor : RecordValueExtractorBase
    {
        /*
         * Don't remove this!
         * What is left here is the default behavior of IValueExtractor in the old version,
         * that extracts value from record property using PRIMITIVE value extractor.
         */
        private IValueExtractor _valueExtractor = new PrimitiveTypeValueExtractor();

        public override RecordValueExtractorType ExtractorType => RecordValueExtractorType.Primitive;

        public override IValueExtractor ValueExtractor
        {
            get => _valueExtractor;
            set => _valueExtractor = value;
        }

        public override bool TryExtractValue(RecordProperty recordProperty, object defaultValue, DateTime updateTime, IRecordEventArgs recordEventArgs,
            out CalcState calcState, out CalcLastDurationState calcLastDurationState, out object extractedValue, out float? extractedNumericValue)
        {
            // Both states are null here, unlike in the memory size and performance data
            // extractors.
            calcState = null;
            calcLastDurationState = null;
            extractedValue = ValueExtractor.ExtractValue(recordProperty.Value);

            // For example, an int 42 gives 42f and a double 2.5 gives 2.5f. A string result stays
            // in extractedValue as the string, with a null numeric value.
            switch(extractedValue)
            {
                case float extractedFloatValue:
                    extractedNumericValue = extractedFloatValue;
                    break;
                case int extractedIntValue:
                    extractedNumericValue = extractedIntValue;
                    break;
                case double extractedDoubleValue:
                    // Narrowing to float can lose precision for large or finely divided doubles.
                    extractedNumericValue = (float)extractedDoubleValue;
                    break;
                default:
                    extractedNumericValue = null;
                    break;
            }

            return true;
        }
    }
}
