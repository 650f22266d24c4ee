/*
 * Turns a performance data property into a value with its calculation states. Whether the property
 * is invalid is decided by the overridable NotValidPropValue, which subclasses can tighten. An
 * invalid property, or a null result from the value extractor, yields the default value with the
 * null and disconnect states. Anything else gets the null-number and connect states. It always
 * returns true.
 */
using System;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor
{
    public class PerfDataRecordValueExtractor : RecordValueExtractorBase
    {
        /*
         * Don't remove this!
         * What is left here is the default behavior of IValueExtractor in the old version,
         * that extracts value from record property using CORE_DLL_PERF_DATA value extractor.
         */
        private IValueExtractor _valueExtractor = new PerfDataValueExtractor();

        public override RecordValueExtractorType ExtractorType => RecordValueExtractorType.PerfData;

        public override IValueExtractor ValueExtractor
        {
            get => _valueExtractor;
            set => _valueExtractor = value;
        }

        public override bool TryExtractValue(RecordProperty recordProperty, object defaultValue, DateTime updateTime, IRecordEventArgs recordEventArgs,
            out CalcState calcState, out CalcLastDurationState calcLastDurationState, out object extractedValue, out float? extractedNumericValue)
        {
            // The || short-circuits, so the value extractor runs only for a valid property. Its
            // result is assigned before the null test and is then replaced by the default if the
            // test fails.
            if(NotValidPropValue(recordProperty) || (extractedValue = ValueExtractor.ExtractValue(recordProperty.Value)) == null)
            {
                calcState = CalcState.NullNullCalcState;
                calcLastDurationState = CalcLastDurationState.DisconnectCalcLastDurationState;

                extractedValue = defaultValue;
                extractedNumericValue = null;
            }
            else
            {
                calcState = CalcState.NullNumberCalcState;
                calcLastDurationState = CalcLastDurationState.ConnectCalcLastDurationState;

                extractedNumericValue = (float?)extractedValue;
            }

            return true;
        }

        /// <summary>
        /// Base rule: only a null property value is invalid.
        /// </summary>
        protected virtual bool NotValidPropValue(RecordProperty recordProperty)
        {
            return recordProperty.Value == null;
        }
    }
}
