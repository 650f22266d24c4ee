/*
 * Write-only pass-through stream that forwards every write to an inner stream and counts the bytes
 * written. Length and Position both grow by each write's count, while reading, seeking, setting
 * Position and resizing are refused.
 */
using System;
using System.IO;

namespace A
{
    internal class OMW : Stream
    {
        private Stream innerStream;

        private long length;

        private long position;

        /// <summary>
        /// Always false, even if the inner stream is readable.
        /// </summary>
        public override bool CanRead => false;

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

        public OMW(Stream innerStream)
        {
            this.innerStream = innerStream;
        }

        public override void Flush()
        {
            innerStream.Flush();
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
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
            // Length and Position stay equal because every Write adds count to both, without
            // checking how many bytes the inner stream took.
            length += count;
            position += count;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposing the wrapper disposes the inner stream too.
            innerStream.Dispose();
        }
    }
}
