using System;
using System.Globalization;
using CalnoRix.ZalriVio.Uploader;
using InputColumnMap = CalnoRix.ZalriVio.Client.Streaming.DataTypes.InputColumnMap;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting.Formatters
{
    /// <summary>
    /// Formatter for columns whose values the schema maps: a value that the column's ValuesMapping
    /// holds is replaced by its mapped value, and the result is formatted by the provider's default
    /// formatter. Other values pass through unchanged.
    /// </summary>
    public class ActivityFormatterValuesMapping : ActivityFormatter
    {
        public ActivityFormatterValuesMapping(IActivityFormatProvider provider) : base(provider)
        {
        }

        public override string GetValueString(object value, InputColumnMap col)
        {
            return _provider.DefaultFormatter.GetValueString(MapValue(value, col), col);
        }

        public override object GetValue(object value, InputColumnMap col)
        {
            return _provider.DefaultFormatter.GetValue(MapValue(value, col), col);
        }

        private static object MapValue(object value, InputColumnMap col)
        {
            ValueMappingInfo mapping;
            if (value == null || col == null || !col.HasValuesMapping ||
                !col.ValuesMapping.TryGetValue(Convert.ToString(value, CultureInfo.InvariantCulture), out mapping))
                return value;
            return mapping.Value;
        }
    }
}
