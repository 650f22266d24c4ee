/*
 * Wraps a numeric property reading in a new WeightedSummary that holds one entry and is returned
 * as the extracted value. The ValueExtractor has no initial value and must be assigned for real
 * readings to come through. When it is missing or returns null, the default value fills the entry
 * and the states become null and disconnect.
 */
using System;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor
{
    public class WeightedSummaryRecordValueExtractor : RecordValueExtractorBase
    {
        private IValueExtractor _valueExtractor;

        public override RecordValueExtractorType ExtractorType => RecordValueExtractorType.WeightedSummary;

        public override IValueExtractor ValueExtractor
        {
            get => _valueExtractor;
            set => _valueExtractor = value;
        }

        public override bool TryExtractValue(RecordProperty recordProperty, object defaultValue, DateTime updateTime, IRecordEventArgs recordEventArgs,
            out CalcState calcState, out CalcLastDurationState calcLastDurationState, out object extractedValue, out float? extractedNumericValue)
        {

            // The null-conditional call turns a missing extractor into a null value, which sends
            // the reading to the default branch instead of throwing.
            var val = ValueExtractor?.ExtractValue(recordProperty.Value);

            var weightedSummary = new WeightedSummary();
            extractedValue = weightedSummary;

            if (val == null)
            {
                extractedNumericValue = null;
                calcState = CalcState.NullNullCalcState;
                calcLastDurationState = CalcLastDurationState.DisconnectCalcLastDurationState;
                weightedSummary.AddOrUpdate((float?)defaultValue, 0);
            }
            else
            {
                extractedNumericValue = new float?((float)val);
                calcState = CalcState.NullNumberCalcState;
                calcLastDurationState = CalcLastDurationState.ConnectCalcLastDurationState;
                // Both branches add one entry with 0 as its second argument; only the first
                // argument and the states differ.
                weightedSummary.AddOrUpdate(extractedNumericValue, 0);
            }

            return true;
        }
    }
}
