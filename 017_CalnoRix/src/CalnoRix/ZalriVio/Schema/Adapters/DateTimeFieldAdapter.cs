using System;
using System.Globalization;

namespace CalnoRix.ZalriVio.Schema.Adapters
{
    /// <summary>
    /// Date-time fields travel in UTC and are held in local time. Text is read with the
    /// invariant culture.
    /// </summary>
    public class DateTimeFieldAdapter : ZalriVioFieldAdapter
    {
        public DateTimeFieldAdapter()
        {
        }

        public override object ConvertDataType(object value, ZalriVioFieldDescriptor field)
        {
            string text = value as string;
            if (text != null && GetDataType(field) != typeof(string))
            {
                return text.Length == 0 ? (object)null : DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal);
            }
            return base.ConvertDataType(value, field);
        }

        public override object PrepareValueForSerialization(object value, ZalriVioFieldDescriptor field)
        {
            return value is DateTime ? ((DateTime)value).ToUniversalTime() : value;
        }

        public override object PrepareValueAfterDeserialization(object value, ZalriVioFieldDescriptor field)
        {
            return value is DateTime ? ((DateTime)value).ToLocalTime() : base.PrepareValueAfterDeserialization(value, field);
        }
    }
}
