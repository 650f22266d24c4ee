/*
 * Carries a counter's tag string as a FieldUpdate whose kind is switched to CounterTag after the
 * base constructor runs.
 */
using System;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Cache
{
	public class CounterTagUpdate : FieldUpdate
	{
		public CounterTagUpdate(paRecord record, ZalriVioFieldDescriptor field, string tag, DateTime? time)
			: base(record, field, tag, time) {
			UpdateKind = UpdateKind.CounterTag;
		}

		public string Tag => Convert.ToString(Value);

		/// <summary>
		/// The suffix reports the tag under its own name, so field X becomes X_Tag.
		/// </summary>
		public override string GetFieldName() => Field.Name + "_Tag";
	}
}
