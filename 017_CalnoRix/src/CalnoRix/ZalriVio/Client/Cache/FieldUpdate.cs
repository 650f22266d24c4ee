using System;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema;

namespace CalnoRix.ZalriVio.Client.Cache
{
	public class FieldUpdate : UpdateBase
	{
		public ZalriVioFieldDescriptor Field;
		public object Value;

		public FieldUpdate(paRecord record, ZalriVioFieldDescriptor field, object value, DateTime? time)
		{
			UpdateKind = UpdateKind.Field;

			_time = time;

			RecordId = record.GetRecordIdentifier();

			Field = field;
			Value = value;
		}

		public virtual string GetFieldName() => Field.Name;

		/// <summary>
		/// Sets the value for the updated field to be updated from <paramref name="recentData"/> instance unless there is a timestamp.
		/// </summary>
		public bool UpdateValuesUnlessHasTime(FieldUpdate recentData)
		{
			// An update carrying its own timestamp keeps its value. The return value tells the
			// caller whether it took the newer value.
			if (HasDate)
				return false;

			Value = recentData.Value;

			return true;
		}
	}
}
