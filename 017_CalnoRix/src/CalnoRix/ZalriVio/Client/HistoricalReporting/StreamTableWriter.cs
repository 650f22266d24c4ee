/*
 * Writes a table as comma-separated text. The first Append writes a header of column names sorted
 * by Order, and each Append writes one row of formatted values. Derived classes must assign
 * _writer before the first Append.
 */
using CalnoRix.ZalriVio.Uploader;
using System.Text;
using System.IO;
using System.Collections.Generic;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    public abstract class StreamTableWriter : TableWriterBase
    {
        protected Stream _baseStream;
        protected StreamWriter _writer;

        protected StreamTableWriter(TableWriterCreationArgs args) : base(args) { }

        public override void Append(UpdateEntryBase update)
        {
            // count is 0 only before the first row, so the header is written once and its columns
            // come from the first update's table.
            if (count == 0)
            {
                OnTableAdded(update.Table);
            }

            int tillNow = update.ItemsArray.Length - 1;

            for (int i = 0; i < update.ItemsArray.Length; i++)
            {
                _writer.Write(update.GetFormattedValue(i));
                if (i < tillNow)
                {
                    _writer.Write(',');
                }
            }
            _writer.WriteLine();
            count++;
        }

        private void OnTableAdded(InputTable table)
        {
            this._columns.AddRange(table.ColumnsByName.Values);
            // Example: columns a (Order 2) and b (Order 1) give the header b,a. Row values are
            // written in ItemsArray order.
            this._columns.Sort((c1, c2) =>
            {
                var c1OrderFromCollector = c1.Order;
                return c1OrderFromCollector.CompareTo(c2.Order);
            }
            );

            var columns = new StringBuilder();
            foreach (var col in _columns)
            {
                columns.Append(col.Name).Append(',');
            }
            if (columns.Length > 0)
            {
                columns.Length -= 1;
            }
            _writer.WriteLine(columns.ToString());
        }
    }
}
