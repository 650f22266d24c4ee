using System;
using System.IO;
using CalnoRix.FSData.Domain;

namespace CalnoRix.FSData.DAL
{
    /// <summary>
    /// An open table file: the header (role, data address, end of data and table layout) and
    /// the rows after it. A new file gets the header of the given table; an existing file is
    /// read with the layout its header holds.
    /// </summary>
    public class FileTableConnection : IDisposable
    {
        private readonly StructureSerializer structure = new StructureSerializer();
        private FileHeader header;

        public FileTableConnection(string connectionString, TableHeader table)
            : this(connectionString, table, FileStreamFactory.Default)
        {
        }

        public FileTableConnection(string connectionString, TableHeader table, IStreamFactory factory)
        {
            bool exists = factory.CheckExistance(connectionString);
            Stream = factory.OpenStream(connectionString);
            if (exists && Stream.Length > 0)
            {
                Stream.Seek(0, SeekOrigin.Begin);
                header = (FileHeader)structure.ReadObject(Stream, FileContext.Empty, typeof(FileHeader));
            }
            else
            {
                header.Data.Role = FileRole.Table;
                header.Data.EncodingCode = System.Text.Encoding.UTF8.CodePage;
                header.Table = table;
                WriteHeader();
                header.Data.DataAddress = Stream.Position;
                header.Data.Offset = Stream.Position;
                WriteHeader();
            }
            DataTable = new FileDataTable(header.Table);
        }

        public FileHeader Header
        {
            get { return header; }
        }

        public FileDataTable DataTable { get; private set; }

        public Stream Stream { get; private set; }

        /// <summary>
        /// Records the stream's position as the end of the data, where the next rows go.
        /// </summary>
        internal void U()
        {
            long position = Stream.Position;
            header.Data.Offset = position;
            WriteHeader();
            Stream.Seek(position, SeekOrigin.Begin);
        }

        private void WriteHeader()
        {
            Stream.Seek(0, SeekOrigin.Begin);
            structure.WriteObject(header, FileContext.Empty, Stream);
        }

        public void Dispose()
        {
            if (Stream != null)
            {
                Stream.Dispose();
                Stream = null;
            }
        }
    }
}
