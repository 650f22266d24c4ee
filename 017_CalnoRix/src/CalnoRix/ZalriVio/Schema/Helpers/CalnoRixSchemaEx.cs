using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;

namespace CalnoRix.ZalriVio.Schema.Helpers
{
    internal static class CalnoRixSchemaEx
    {
        /// <summary>
        /// Adds a new flat field to the start of the properties fields, using a PropertyUpdate object
        /// </summary>
        /// <param name="record"></param>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        public static void AddField(this ZalriVioRecordData record, string propertyName, object value)
        {
            var properties = record.Properties;
            var index = 0;
            var update = new DefaultUpdate { PropertyName = propertyName, Value = value };

            // Inserted at position 0 without looking for a field of the same name, so a repeated
            // name leaves two entries.
            properties.Insert(index, update);
        }
    }
}
