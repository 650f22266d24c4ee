/*
 * Ignores the record and always succeeds, using the caller's default value as the extracted value
 * and leaving both calculation states and the numeric value null.
 */
using System;
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor
{
	public class DefaultValueExtractor : RecordValueExtractorBase
	{
        public override RecordValueExtractorType ExtractorType => RecordValueExtractorType.DefaultValue;

        public override bool TryExtractValue(RecordProperty recordProperty, object defaultValue, DateTime updateTime, IRecordEventArgs recordEventArgs,
            out CalcState calcState, out CalcLastDurationState calcLastDurationState, out object extractedValue, out float? extractedNumericValue)
        {
            // No state or numeric value is produced, so even a null default counts as a successful
            // extraction.
            calcState = null;
            calcLastDurationState = null;
            extractedValue = defaultValue;
            extractedNumericValue = null;
            return true;
        }
	}
}
