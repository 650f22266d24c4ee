/*
 * Always succeeds, taking the value from the event's type rather than from the record property, so
 * neither the property nor the default value plays any part.
 */
using System;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor
{
    public class EventTypeValueExtractor : RecordValueExtractorBase
    {
        public override RecordValueExtractorType ExtractorType => RecordValueExtractorType.EventType;

        public override bool TryExtractValue(RecordProperty recordProperty, object defaultValue, DateTime updateTime, IRecordEventArgs recordEventArgs, out CalcState calcState, out CalcLastDurationState calcLastDurationState, out object extractedValue, out float? extractedNumericValue)
        {
            calcState = null;
            calcLastDurationState = null;
            // Calculation states and the numeric value stay null, because the event type is not
            // treated as a number.
            extractedValue = recordEventArgs.EventType;
            extractedNumericValue = null;
            return true;
        }
    }
}
