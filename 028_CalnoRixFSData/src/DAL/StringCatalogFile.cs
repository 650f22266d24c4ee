/*
 * Keeps a file of unique strings and hands out a long key for each, equal to the byte position
 * where its serialized form sits or will sit in the file. OpenOrCreate must run first: it either
 * writes a fresh header or reads the header and every stored string into two dictionaries mapping
 * strings to keys and back. WriteString appends unseen strings to an in-memory buffer, and Commit
 * copies that buffer to the stream and rewrites the data pointer so later keys continue from the
 * new end.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Data;
using CalnoRix.FSData.Domain;

namespace CalnoRix.FSData.DAL {
    public class StringCatalogFile : IStringCatalog {
        private string path;
        private Stream stream;
        private MemoryStream pending;
        private Encoding encoding;
        private CatalogHeader header;
        private FileContext context;
        private TypeSerializer stringSerializer;
        private IStreamFactory streamFactory;
        /// <summary>
        /// Byte position in the file where UpdateDataPointer overwrites an Int64 with the current
        /// end of written data.
        /// </summary>
        private const int DataPointerOffset = 2;
        public StringCatalogFile (string connectionString, Encoding encoding)
            : this (connectionString, encoding, FileStreamFactory.Default) {
        }
        #region Reverse

        private Dictionary<CatalogString, long> positions = new Dictionary<CatalogString, long> ();
        private Dictionary<long, CatalogString> strings = new Dictionary<long, CatalogString> ();

        #endregion
        
        public StringCatalogFile (string connectionString, Encoding encoding, IStreamFactory factory) {
            this.path = connectionString;
            this.pending = new MemoryStream ();
            this.header = new CatalogHeader ();
            header.Role = FileRole.Catalog;
            this.encoding = encoding;
            header.CodePage = encoding.CodePage;
            this.streamFactory = factory;
            this.stringSerializer = SerializationFactory.GetSerializer (DbType.String);
        }

        private void OpenStream () {
            stream = streamFactory.OpenStream (path);
        }

        /// <summary>
        /// Opens the catalog if it already exists, otherwise creates it
        /// </summary>
        public void OpenOrCreate () {
            if (streamFactory.CheckExistance (path)) {
                Load ();
            }else {
                Create ();
            }
        }

        /// <summary>
        /// Writes the header at byte 0 with the empty context, then stores the position just after
        /// it as the data address, so the first string written gets that position as its key.
        /// </summary>
        private void Create () {
            OpenStream ();

            StructureSerializer s = new StructureSerializer ();
            stream.Seek (0, SeekOrigin.Begin);
            s.WriteObject (header, FileContext.Empty, stream);
            UpdateDataPointer ();
            stream.Flush ();
            context = new FileContext ();
            context.Encoding = encoding;
        }

        public IEnumerable<string> GetAllStrings () {
            foreach (CatalogString str in strings.Values) {
                yield return str.ToString ();
            }
        }

        /// <summary>
        /// Copies everything after the header into pending and deserializes strings back to back
        /// until its end, keying each by its offset in pending plus the header's end position. For
        /// example, a string 10 bytes into the data after a 20-byte header gets key 30. A string
        /// stored twice keeps both keys in strings, while positions keeps the later one. Pending is
        /// emptied afterwards so these bytes are not written again by Commit.
        /// </summary>
        private void Load () {            
            OpenStream ();

            StructureSerializer s = new StructureSerializer ();
            stream.Seek (0, SeekOrigin.Begin);
            header = (CatalogHeader)s.ReadObject (stream, FileContext.Empty, typeof (CatalogHeader));
            encoding = Encoding.GetEncoding (header.CodePage);

            context = new FileContext ();
            context.Encoding = encoding;

            long dataStartPosition = stream.Position;
            byte[] bufferData = new byte[4096];
            int count = 0;
            while ((count = stream.Read (bufferData, 0, bufferData.Length)) > 0) {
                pending.Write (bufferData, 0, count);
            }
            long currentMemoryPosition = pending.Length;
            pending.Seek (0, SeekOrigin.Begin);
            while (pending.Position < currentMemoryPosition){
                long currentPosition = pending.Position + dataStartPosition;                
                CatalogString value = new CatalogString ((string)stringSerializer.GetObject(pending, context));
                positions[value] = currentPosition;
                strings[currentPosition] = value;
            }
            ResetBuffer ();
        }

        private void ResetBuffer () {
            pending.Close ();
            pending.Dispose ();
            pending = new MemoryStream ();
        }

        /// <summary>
        /// Stores the current stream position, which after Create or Commit is the end of written
        /// data, at DataPointerOffset and in header.DataAddress, then seeks back so later writes
        /// still append at that end.
        /// </summary>
        private void UpdateDataPointer () {
            long originalPosition = stream.Position;
            stream.Seek (DataPointerOffset, SeekOrigin.Begin);
            SerializationFactory.GetSerializer (DbType.Int64).Write (stream, originalPosition, FileContext.Empty);
            stream.Seek (originalPosition, SeekOrigin.Begin);
            header.DataAddress = originalPosition;
        }

        /// <summary>
        /// Returns the existing key for a known string. Otherwise the key is DataAddress plus the
        /// bytes already pending, e.g. DataAddress 100 with 7 pending bytes gives 107, which is
        /// where Commit will place the string. Null is treated as the empty string.
        /// </summary>
        public long WriteString (string str) {
            CatalogString rstr = new CatalogString (str);
            long result = 0;
            if (!positions.TryGetValue (rstr, out result)) {
                result = header.DataAddress + pending.Position;
                stringSerializer.Write (pending, str, context);
                positions[rstr] = result;
                strings[result] = rstr;
            }
            return result;
        }

        public string GetString (long key) {
            CatalogString rstr;
            if (strings.TryGetValue (key, out rstr)) {
                return rstr.ToString ();
            }
            // Keys not produced by Load or WriteString fall back to this marker text instead of
            // throwing.
            return "[Not Found]";
        }

        /// <summary>
        /// Appends pending at the current stream position, empties it, then updates the data
        /// pointer; returns the byte count written, or 0 when nothing was pending.
        /// </summary>
        public long Commit () {
            long lenght = pending.Length;
            if (lenght > 0) {
                int count = 0;
                byte[] bufferData = new byte[4096];
                pending.Seek (0, SeekOrigin.Begin);
                while ((count = pending.Read (bufferData, 0, bufferData.Length)) > 0) {
                    stream.Write (bufferData, 0, count);
                }
                ResetBuffer ();
                UpdateDataPointer ();
                stream.Flush ();
            }
            return lenght;
        }
        #region IStringCatalog Members


        public Encoding Encoding {
            get { return encoding; }
        }

        public void Close () {
            if (pending.Length > 0) {
                Commit ();
            }
            if (stream != null) {
                stream.Close ();
                stream.Dispose ();
                stream = null;
            }
        }

        /// <summary>
        /// Bytes written by WriteString but not yet committed; the table writer adds this to its
        /// own pending size.
        /// </summary>
        public long BufferSize {
            get {
                return pending.Length;
            }
        }

        internal long S () {
            return 2 + 4 + 8;
        }
        #endregion       
        #region Internal Structures
        private class CatalogString {
            private string value;
            public CatalogString (string value) {
                this.value = value;
                if (this.value == null) {
                    this.value = string.Empty;
                }
            }

            public override string ToString () {
                return value;
            }

            public override int GetHashCode () {
                return value.GetHashCode ();
            }

            /// <summary>
            /// Compares against the other object's string form, so two CatalogStrings with the same
            /// text are equal and hash alike.
            /// </summary>
            public override bool Equals (object obj) {
                return value.Equals (Convert.ToString (obj));
            }
        }

        private struct CatalogHeader {
            public FileRole Role;
            public long DataAddress;
            public int CodePage;
        }

        #endregion
    }
}
