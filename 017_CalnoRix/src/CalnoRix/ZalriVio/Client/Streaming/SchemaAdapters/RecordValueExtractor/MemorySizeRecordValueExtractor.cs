/*
 * Extracts a memory size reading and tags it with calculation and connection states. A null
 * property falls back to the default value with the null and disconnect states. Any other value
 * goes through the float-converting value extractor and is marked as number and connected; a
 * caller may swap that extractor through ValueExtractor. The method always returns true.
 */
using System;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor
{
    public class MemorySizeRecordValueExtractor : RecordValueExtractorBase
    {
        private IValueExtractor _valueExtractor = new Value2FloatValueExtractor();

        public override RecordValueExtractorType ExtractorType => RecordValueExtractorType.MemorySize;

        public override IValueExtractor ValueExtractor
        {
            get => _valueExtractor;
            set => _valueExtractor = value;
        }

        public override bool TryExtractValue(RecordProperty recordProperty, object defaultValue, DateTime updateTime, IRecordEventArgs recordEventArgs,
            out CalcState calcState, out CalcLastDurationState calcLastDurationState, out object extractedValue, out float? extractedNumericValue)
        {
            // Only a null property counts as missing; any other value takes the connected branch,
            // even one the extractor cannot turn into a number.
            if(recordProperty.Value == null)
            {
                calcState = CalcState.NullNullCalcState;
                calcLastDurationState = CalcLastDurationState.DisconnectCalcLastDurationState;

                extractedValue = defaultValue;
                extractedNumericValue = null;
            }
            else
            {
                calcState = CalcState.NumberNumberCalcState;
                calcLastDurationState = CalcLastDurationState.ConnectCalcLastDurationState;

                extractedValue = ValueExtractor.ExtractValue(recordProperty.Value);

                // Only float, int and double results give a numeric value; any other type,
                // including null, leaves it null while the raw result stays in extractedValue.
                switch(extractedValue)
                {
                    case float extractedFloatValue:
                        extractedNumericValue = extractedFloatValue;
                        break;
                    case int extractedIntValue:
                        extractedNumericValue = extractedIntValue;
                        break;
                    case double extractedDoubleValue:
                        extractedNumericValue = (float)extractedDoubleValue;
                        break;
                    default:
                        extractedNumericValue = null;
                        break;
                }
            }

            return true;
        }
    }
}
