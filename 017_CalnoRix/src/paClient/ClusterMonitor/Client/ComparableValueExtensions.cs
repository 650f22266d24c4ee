/*
 * Turns a field value into something that can be compared, such as for sorting. It returns false
 * for null, and for values it cannot convert unless a schema enum field passes them through.
 */
using System;
using CalnoRix.ZalriVio;
using CalnoRix.ZalriVio.Client.ClusterMonitor.RemoteDataAccess;
using CalnoRix.ZalriVio.Schema;

namespace paClient.ClusterMonitor.Client
{
	internal static class ComparableValueExtensions
	{
		public static bool TryExtractComparableValue(this object value, QueryJsonOptions options, string table, string fieldName, out object comparableValue)
		{
			if (value == null)
			{
				comparableValue = null;
				return false;
			}
			if (value is IComparableFieldValue)
			{
				comparableValue = ((IComparableFieldValue)value).GetComparableValue();
				return true;
			}
			if (value is TimeSpan)
			{
				// Durations compare as tick counts, so one second becomes 10,000,000 and sorts
				// below one minute (600,000,000).
				comparableValue = ((TimeSpan)value).Ticks;
				return true;
			}
			// Enum values pass through unchanged only when the request asks for enum translation
			// and the schema says the column is an enum type.
			if (options.translateEnums)
			{
				var field = ZalriVioSchemaFactory.Schema.GetField(table, fieldName);
				if (field != null && field.ColumnType.IsEnum)
				{
					comparableValue = value;
					return true;
				}
			}
			comparableValue = null;
			return false;
		}
	}
}
