/*
 * Wraps another stream so reads and writes pass straight through, while Length reports a fixed
 * value given by the caller and Position counts the bytes moved through this wrapper. Seeking,
 * setting Position and resizing are refused.
 */
using System;
using System.IO;

namespace A
{
    internal class CJB : Stream
    {
        private Stream innerStream;

        /// <summary>
        /// Set once in the constructor and never compared with the bytes actually read or written.
        /// </summary>
        private long length;

        private long position;

        public override bool CanRead => innerStream.CanRead;

        /// <summary>
        /// Always false, even when the inner stream can seek.
        /// </summary>
        public override bool CanSeek => false;

        public override bool CanWrite => innerStream.CanWrite;

        public override long Length => length;

        public override long Position
        {
            get
            {
                return position;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public CJB(Stream innerStream, long length)
        {
            this.innerStream = innerStream;
            this.length = length;
        }

        public override void Flush()
        {
            innerStream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int num = innerStream.Read(buffer, offset, count);
            // Position advances by the bytes actually returned, which may be fewer than count, and
            // by nothing at end of stream.
            position += num;
            return num;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            innerStream.Write(buffer, offset, count);
            // Write advances Position by the full count requested.
            position += count;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Disposing the wrapper disposes the inner stream, and any exception from that is
                // swallowed.
                innerStream.Dispose();
            }
            catch
            {
            }
        }
    }
}
