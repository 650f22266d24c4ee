/*
 * Wraps another stream and keeps a running CRC32 over the bytes that pass through Read and Write.
 * All other members are passed straight to the wrapped stream. Seeking or setting Position does
 * not reset or change the checksum. The value therefore covers only the bytes actually
 * transferred, in the order they were transferred.
 */
using System;
using System.IO;
using Force.Crc32;

namespace FolderTreeSync
{
    /// <summary>
    /// Stream wrapper calculating a CRC32 checksum of the data read or written through it
    /// </summary>
    internal class ChecksumStream : Stream
    {
        private readonly Stream _stream;
        /// <summary>
        /// Starts at 0, which is the seed passed to the first Append call. If no bytes pass
        /// through, the checksum stays 0.
        /// </summary>
        private uint _calculatedChecksum;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="stream">The wrapped stream</param>
        public ChecksumStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            _stream = stream;
        }

        /// <summary>
        /// The CRC32 checksum of the data passed through the stream so far
        /// </summary>
        public uint CalculatedChecksum
        {
            get => _calculatedChecksum;
            private set => _calculatedChecksum = value;
        }

        public override bool CanRead => _stream.CanRead;

        public override bool CanSeek => _stream.CanSeek;

        public override bool CanWrite => _stream.CanWrite;

        public override long Length => _stream.Length;

        public override long Position
        {
            get => _stream.Position;
            set => _stream.Position = value;
        }

        public override void Flush()
        {
            _stream.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return _stream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            _stream.SetLength(value);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int bytesRead = _stream.Read(buffer, offset, count);
            // Hashes bytesRead, not count, so only the bytes the inner stream actually filled are
            // included. At end of stream bytesRead is 0 and the checksum is unchanged.
            UpdateChecksum(buffer, offset, bytesRead);
            return bytesRead;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // The checksum is updated before the inner write. If that write throws, these bytes
            // have already been counted.
            UpdateChecksum(buffer, offset, count);
            _stream.Write(buffer, offset, count);
        }

        private void UpdateChecksum(byte[] buffer, int offset, int count)
        {
            // Append carries on from the previous CRC value. Reading the data in chunks gives the
            // same result as one call over the joined bytes.
            CalculatedChecksum = Crc32Algorithm.Append(CalculatedChecksum, buffer, offset, count);
        }
    }
}
