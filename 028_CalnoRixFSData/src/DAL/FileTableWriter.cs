/*
 * Serializes table rows into an in-memory buffer and copies them to the connection's stream on
 * Commit, starting at the header's data offset, which the constructor seeks to. Dispose commits,
 * so rows added inside a using block reach the stream.
 */
using System;
using CalnoRix.FSData.Domain;
using System.IO;

namespace CalnoRix.FSData.DAL {
    public class FileTableWriter : FileTableCommand, IDisposable {
        public FileTableWriter (FileTableConnection connection, IContext context)
            : base (connection, context) {
                SeekToDataStart();
        }

        private void SeekToDataStart () {
            long offset = connection.Header.Data.Offset;
            connection.Stream.Seek(offset, SeekOrigin.Begin);
        }

        public FileDataRow NewRow () {
            return connection.DataTable.NewRow ();
        }

        /// <summary>
        /// Writes each item with the serializer for the column at the same index, then returns how
        /// much the pending size grew, counting strings the catalog buffered too. For example, 100
        /// row bytes plus 20 catalog bytes before and 130 plus 32 after gives 42.
        /// </summary>
        public long AddRow (FileDataRow row) {
            long lenght = GetPendingLength ();
            for (int i = 0; i < row.ItemsArray.Length; i++) {
                object obj = row.ItemsArray[i];
                SerializationFactory.GetSerializer (columns[i]).Write (buffer, obj, context);
            }
            return (GetPendingLength () - lenght);
        }

        private long GetPendingLength () {
            long lenght = buffer.Length;
            if (context != null && context.Catalog != null) {
                lenght += context.Catalog.BufferSize;
            }
            return lenght;
        }

        /// <summary>
        /// Copies the whole buffer in 4096-byte chunks, starts a fresh buffer and then commits the
        /// catalog. Returns row bytes plus catalog bytes; when no row bytes are pending nothing is
        /// written, the catalog included.
        /// </summary>
        public long Commit () {
            long lenght = 0;
            if (buffer.Length > 0) {
                lenght = buffer.Length;
                buffer.Seek (0, SeekOrigin.Begin);
                byte[] bufferData = new byte[4096];
                int count = 0;
                while ((count = buffer.Read (bufferData, 0, bufferData.Length)) > 0) {
                    connection.Stream.Write (bufferData, 0, count);
                }
                connection.U ();
                connection.Stream.Flush ();
                buffer.Dispose ();
                buffer = new MemoryStream ();
                if (context.Catalog != null) {
                    lenght += context.Catalog.Commit ();
                }
            }
            return lenght;
        }


        #region IDisposable Members

        public void Dispose () {
            Commit ();
        }

        #endregion
    }
}
