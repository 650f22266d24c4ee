/*
 * Declares pulling a value from a RecordProperty at an update time for an IRecordEventArgs event,
 * using a settable IValueExtractor.
 */
using CalnoRix.ZalriVio.Client.Observables.DBEvents;
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor.ValueExtractors;
using CalnoRix.ZalriVio.Schema.Properties;
using System;

namespace CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor
{
	public interface IRecordValueExtractor
	{
		 RecordValueExtractorType ExtractorType { get; }
		 IValueExtractor ValueExtractor { get;set; }

		/// <summary>
		/// Results come out through out parameters as the object, an optional float and two
		/// calculation states, beside the bool result.
		/// </summary>
		bool TryExtractValue(RecordProperty recordProperty, object defaultValue, DateTime  updateTime, IRecordEventArgs recordEventArgs,
			out CalcState calcState,
			out CalcLastDurationState calcLastDurationState, out object extractedValue, out float? extractedNumericValue);
	}
}
