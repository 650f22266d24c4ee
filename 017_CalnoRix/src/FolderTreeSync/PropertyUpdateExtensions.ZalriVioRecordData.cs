/*
 * Adds a DefaultUpdate for a named property at the front of a record's Properties, ahead of any
 * existing entries.
 */
using CalnoRix.ZalriVio.Schema;
using CalnoRix.ZalriVio.Schema.Properties;

namespace FolderTreeSync
{
    static class PropertyUpdateExtensions
    {
        public static void InsertPropertyUpdate(this ZalriVioRecordData record, string propertyName, object value)
            => record.Properties.Insert(0, new DefaultUpdate { PropertyName = propertyName, Value = value });
    }
}
