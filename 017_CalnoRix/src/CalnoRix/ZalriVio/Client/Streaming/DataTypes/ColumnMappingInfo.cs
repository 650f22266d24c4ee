/*
 * Names a column and its value mappings; the constructor starts ValuesMap empty, though its setter
 * can still replace it.
 */
using System.Collections.ObjectModel;

namespace CalnoRix.ZalriVio.Client.Streaming.DataTypes
{
    public class ColumnMappingInfo
    {
        public ColumnMappingInfo()
        {
            ValuesMap = new Collection<ValueMappingInfo>();
        }

        public string ColumnName { get; set; }

        public Collection<ValueMappingInfo> ValuesMap { get; set; }
    }
}
