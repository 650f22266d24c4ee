using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;


namespace CalnoRix.FSData.DAL
{
    /// <summary>
    /// Reads records one after another or by index, starting at the table's data address.
    /// </summary>
    public class FileTableReader : FileTableCommand, IDisposable
    {
        long startPosition;
        public FileTableReader(FileTableConnection connection, IContext context)
            : base(connection, context)
        {
            // Records the stream position before the reader moves it to the data start.
            startPosition = connection.Stream.Position;
            Initialize();
        }

        private void Initialize()
        {
            long startPosition = connection.Header.Data.DataAddress;
            connection.Stream.Seek(startPosition, SeekOrigin.Begin);
        }


        private object[] Read2()
        {
            object[] result = new object[columns.Length];
            for (int i = 0; i < columns.Length; i++)
            {
                TypeSerializer serializer = SerializationFactory.GetSerializer(columns[i]);
                // Fields are read in column order, and each read advances the stream by that
                // field's length.
                result[i] = serializer.GetObject(connection.Stream, context);
            }
            return result;
        }

        /// <summary>
        /// Moves the reader forward to a given record position.
        /// </summary>
        /// <param name="recordIndex">The index of the record in the file.</param>
        /// <returns>The reader.</returns>
        public FileTableReader GoTo(int recordIndex)
        {
            long startPosition = connection.Header.Data.DataAddress;
            // Offset is the data address plus index times record size: record 3 with 20-byte
            // records at address 100 starts at 160.
            startPosition += (long)recordIndex * (long)recordMinSize;
            connection.Stream.Seek(startPosition, SeekOrigin.Begin);
            return this;
        }

        /// <summary>
        /// Returns ath most x amoung of records from current position
        /// </summary>
        /// <param name="count">The records to return.</param>
        /// <returns>Row collection.</returns>
        public IEnumerable<Domain.FileDataRow> Get(int count)
        {
            // Stops at count records or when less than one whole record remains, so a trailing
            // partial record is never read.
            while (count > 0 && connection.Stream.Position + recordMinSize <= connection.Stream.Length)
            {
                Domain.FileDataRow row = Read();
                yield return row;
                count--;
            }
        }

        /// <summary>
        /// Returns all records from the current position.
        /// </summary>
        public IEnumerable<Domain.FileDataRow> Get()
        {
            while (connection.Stream.Position + recordMinSize <= connection.Stream.Length)
            {
                Domain.FileDataRow row = Read();
                yield return row;
            }
        }
        

        /// <summary>
        /// Returns the current record index.
        /// </summary>
        public int RecordIndex
        {
            get
            {
                // Integer division: a position partway into a record reports that record's index.
                return (int)((connection.Stream.Position - connection.Header.Data.DataAddress) / recordMinSize);
            }
        }

        /// <summary>
        /// Reads the data from the current position.
        /// </summary>
        /// <returns>Current record.</returns>
        public Domain.FileDataRow Read()
        {
            object[] items = Read2();
            // The row comes from the table so it carries the table's columns; the values read
            // replace its items.
            Domain.FileDataRow result = connection.DataTable.NewRow();
            result.Properties.Items = items;
            return result;
        }
        /// <summary>
        /// The number of records.
        /// </summary>
        public int Count
        {
            get
            {
                long startPosition = connection.Header.Data.DataAddress;
                // Bytes after the data address divided by the record size; a trailing partial
                // record is not counted.
                return (int)((connection.Stream.Length - startPosition) / recordMinSize);
            }
        }

        public void Dispose()
        {
        }
    }
}
