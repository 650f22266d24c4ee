using System.Collections.Generic;
using System.Linq;

namespace CalnoRix.FSData.Domain
{
    /// <summary>
    /// The layout of a file table, made from its table header: a column per field.
    /// </summary>
    public class FileDataTable
    {
        public FileDataTable(TableHeader header)
        {
            TableName = header.TableName;
            Columns = new List<FileDataColumn>();
            foreach (var field in header.Fields ?? new FieldHeader[0])
            {
                Columns.Add(new FileDataColumn(field) { Index = Columns.Count });
            }
        }

        public string TableName { get; private set; }

        public List<FileDataColumn> Columns { get; private set; }

        public FileDataRow NewRow()
        {
            return new FileDataRow(this);
        }

        /// <summary>
        /// The table header as the columns now describe it.
        /// </summary>
        public TableHeader GetHeader()
        {
            return new TableHeader { TableName = TableName, Fields = Columns.Select(c => c.Header).ToArray() };
        }
    }
}
