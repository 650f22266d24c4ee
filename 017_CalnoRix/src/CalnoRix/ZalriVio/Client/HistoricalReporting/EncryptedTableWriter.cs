using libCoderDecoder.Convert;
using CalnoRix.ZalriVio.Client.Records;
using CalnoRix.ZalriVio.Performance;
using libSecureStream;
using CalnoRix.ZalriVio.Uploader;
using FolderTreeSync;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using InputColumnMap = CalnoRix.ZalriVio.Client.Streaming.DataTypes.InputColumnMap;

namespace CalnoRix.ZalriVio.Client.HistoricalReporting
{
    /// <summary>
    /// Text rows go through StreamWriter, then gzip, then the counting A.OMW, then the
    /// crypto stream, and finally the file.
    /// </summary>
    public class EncryptedTableWriter : StreamTableWriter
    {

        private GZipStream _gzCompressStream;
        A.OMW _tableStream;
        private Stream _cryptoStream;
        public object writerLocker = new object();
        // Constructor 
        public EncryptedTableWriter(TableWriterCreationArgs args) : base(args)
        {
            _baseStream = SecureStream.GetFileStream(_path, FileMode.OpenOrCreate);
            _cryptoStream = args.Factory.GetEncryptoCryptoStream(_baseStream);
            _tableStream = new A.OMW(_cryptoStream);
            // The gzip stream is created with leaveOpen set, so disposing it does not close the
            // encryption stream. Dispose reads the final length from that stream afterwards.
            _gzCompressStream = new GZipStream(_tableStream, CompressionMode.Compress, true);
            _writer = new StreamWriter(_gzCompressStream);
            _writer.AutoFlush = false;
            _columns = args.Columns ?? new List<InputColumnMap>(); 
        }

        /// <summary>
        /// Returns how many bytes reached the encryption stream during this flush. DataSize is
        /// taken after the gzip flush, so it counts the compressed bytes written so far.
        /// </summary>
        public override long Flush(bool writeToDisk)
        {
            var oldPosition = _tableStream.Length;
            _writer.Flush();
            _gzCompressStream.Flush();
            //if sum of bytes added by stream flush is less than table stream it means that we didn't have enough bytes to compress and push.
            //then we can flush the gzip stream before we update the DataSize attribute
            DataSize = _tableStream.Length;
            _cryptoStream.Flush();
            if (writeToDisk)
            {
                _baseStream.Flush();
            }
            var diff = _tableStream.Length - oldPosition;
            return diff;
        }

        private static bool CheckCellValue(UpdateEntryBase entry, int index, object value)
        {
            bool shouldReplace = false;
            if (entry.IsTimeColumn(index))
            {
                if (value is DateTime)
                {
                    if (((DateTime)value).Kind != DateTimeKind.Utc)
                    {
                        shouldReplace = true;
                    }
                }
            }

            return shouldReplace;
        }

        /// <summary>
        /// The order matters: each layer is closed before the stream under it. Closing gzip writes
        /// its trailer, and only after that is DataSize final.
        /// </summary>
        public override void Dispose()
        {
            var bs = Flush(true);
            _writer.Dispose();
            // now we are safe to dispose stream
            _gzCompressStream.Dispose();

            _tableStream.Dispose();

            DataSize = _tableStream.Length;

            _cryptoStream.Dispose();
            _baseStream.Dispose();
        }

        internal void EnterWriteLock()
        {
            System.Threading.Monitor.Enter(writerLocker);
        }

        internal void ExitWriteLock()
        {
            System.Threading.Monitor.Exit(writerLocker);
        }
    }



}
