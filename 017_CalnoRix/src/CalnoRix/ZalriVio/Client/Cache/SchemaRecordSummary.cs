using System.Collections.Generic;
using CalnoRix.ZalriVio.Client.Streaming.Interfaces;

namespace CalnoRix.ZalriVio.Client.Cache
{
    /// <summary>
    /// One record of an interval summary in the streaming schema's form: its entity and table,
    /// and its column values by column name, in the order the columns were filled.
    /// </summary>
    public class SchemaRecordSummary
    {
        public SchemaRecordSummary(string entityName, string tableName)
        {
            EntityName = entityName;
            TableName = tableName;
        }

        public string EntityName { get; private set; }

        public string TableName { get; private set; }

        public IDictionary<string, IValueTypePair> FieldName2Data { get; } = new Dictionary<string, IValueTypePair>();
    }
}
