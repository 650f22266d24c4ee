/*
 * Formats a value for an input column map, either as a string or as an object.
 */
using CalnoRix.ZalriVio.Client.Streaming.DataTypes;
using CalnoRix.ZalriVio.Client.Streaming.Converters.NumberConverters;

namespace CalnoRix.ZalriVio.Client.Streaming.FieldDataBuilders
{
    public interface IActivityFormatter
    {
        string GetValueString(object value, InputColumnMap col);
        object GetValue(object value, InputColumnMap col);
    }
}
