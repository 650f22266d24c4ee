using System;
using System.Collections.Generic;
using InputColumnMap = CalnoRix.ZalriVio.Client.Streaming.DataTypes.InputColumnMap;

namespace CalnoRix.ZalriVio.Uploader
{
    /// <summary>
    /// One upload table of an entity, made from its schema description. The columns are filled in
    /// by the schema adapter, by name and by their 1-based Order.
    /// </summary>
    public class InputTable
    {
        public InputTable(InputTableInfo tableInfo)
        {
            TableName = tableInfo.TableName;
            Alias = tableInfo.Alias;
            EntityName = tableInfo.Entity;
            // Counters and events tables have their own rows; every other table holds the
            // entity's plain fields.
            IsHeader = !tableInfo.IsCounter && !tableInfo.IsEventsTable;
            Filters = Filter.Parse(tableInfo.Filter);
        }

        public string TableName { get; }

        public string Alias { get; }

        public string EntityName { get; }

        public bool IsHeader { get; }

        public List<Filter> Filters { get; }

        public Dictionary<string, InputColumnMap> ColumnsByName { get; } = new Dictionary<string, InputColumnMap>(StringComparer.InvariantCultureIgnoreCase);

        public InputColumnMap[] ColumnsArray { get; set; }

        /// <summary>
        /// The columns by their DB field, which is the column name.
        /// </summary>
        public Dictionary<string, InputColumnMap> DBColumns => ColumnsByName;

        public int TimeColumnOrder { get; set; }
    }
}
