/*
 * Base for commands over a file table: the constructor copies each column's DbType from the
 * connection's data table and sums the columns' field sizes, so subclasses can choose a serializer
 * per column and compute record offsets.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace CalnoRix.FSData.DAL
{
    public class FileTableCommand
    {
        protected FileTableConnection connection;
        protected Domain.FileDataTable dataTable;
        protected DbType[] columns;
        protected List<int> byRef;
        /// <summary>
        /// Sum of each column header's field size; zero when the table has no columns.
        /// </summary>
        protected int recordMinSize;
        protected MemoryStream buffer;
        protected IContext context;

        public FileTableCommand(FileTableConnection connection, IContext context)
        {
            this.connection = connection;
            this.dataTable = connection.DataTable;
            this.context = context;
            columns = new DbType[dataTable.Columns.Count];
            byRef = new List<int>();
            recordMinSize = 0;
            buffer = new MemoryStream();
            for (int i = 0; i < dataTable.Columns.Count; i++)
            {
                columns[i] = dataTable.Columns[i].FieldType;
                recordMinSize += SerializationFactory.GetFieldSize(dataTable.Columns[i].Header);
            }
        }
    }
}
