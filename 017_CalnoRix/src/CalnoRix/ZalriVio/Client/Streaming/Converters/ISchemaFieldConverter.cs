using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.DataUpdaters;
using CalnoRix.ZalriVio.Client.Streaming.SchemaAdapters.RecordValueExtractor;

namespace CalnoRix.ZalriVio.Client.Streaming.Converters
{
    /// <summary>
    /// Converts a value of a column into type that is defined in the JSON schema file.
    /// For example: in the Activity table column Sent_bytes_in_period may be a float (saved in this type at the DB),
    /// but according to the .json file it can be either be in 'bytes' or in 'KB'
    /// </summary>
    public interface ISchemaFieldConverter
    {
        /// <summary>
        /// Tells which ConverterType member this converter implements.
        /// </summary>
        DataTypes.ConverterType ConverterType { get; }

        /// <summary>
        /// Try pattern: returns false instead of throwing when sourceObj cannot become targetType.
        /// Ignore targetObj in that case.
        /// </summary>
        bool TryConvert(object sourceObj, System.Type targetType, out object targetObj);
    }
}
