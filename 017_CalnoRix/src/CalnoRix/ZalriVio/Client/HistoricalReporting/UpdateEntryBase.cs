/*
 * Holds one row for an input table as an object array, where each column's 1-based Order maps to
 * array slot Order-1. Cells are set and read by column name through the indexer, and the time
 * column's slot is recorded for IsTimeColumn.
 */
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Schema.Properties;
using CalnoRix.ZalriVio.Uploader;
using CalnoRix.Net.RemoteCalls;
using System.Collections.Generic;
using InputColumnMap = CalnoRix.ZalriVio.Client.Streaming.DataTypes.InputColumnMap;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public class UpdateEntryBase
    {
        InputTable _table;
        int _timeIndex;

        public UpdateEntryBase(InputTable table)
        {
            _table = table;
            ItemsArray = new object[table.ColumnsByName.Count];
            // TimeColumnOrder is 1-based; for example, order 3 means slot 2 is the time column.
            _timeIndex = table.TimeColumnOrder - 1;
        }

        public UpdateEntryBase(List<InputColumnMap> inputColumnMaps)
        {

        }


        /// <summary>
        /// A name that is not a column of the table reads as null, and setting it has no effect.
        /// </summary>
        public object this[string property]
        {
            get
            {
                InputColumnMap map;

                if (_table.ColumnsByName.TryGetValue(property, out map))
                {
                    return ItemsArray[map.Order - 1];
                }

                return null;
            }
            set
            {
                InputColumnMap map;

                if (_table.ColumnsByName.TryGetValue(property, out map))
                {
                    ItemsArray[map.Order - 1] = value;
                }
            }
        }

        public bool IsTimeColumn(int i)
        {
            return _timeIndex == i;
        }

        /// <summary>
        /// The argument is used directly as a 0-based slot in both ColumnsArray and ItemsArray. An
        /// empty mapping in that slot yields an empty string.
        /// </summary>
        internal string GetFormattedValue(int sqltype)
        {
            var mapping = _table.ColumnsArray[sqltype];
            if (mapping == null)
            {
                return string.Empty;
            }
            return mapping.Formatter.GetValueString(ItemsArray[sqltype], mapping);
        }

        public string TableName => _table.TableName;
        public InputTable Table => _table;

        public object[] ItemsArray { get; private set; }
    }
}
