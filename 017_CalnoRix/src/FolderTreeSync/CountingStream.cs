/*
 * Wraps another stream and counts the bytes that pass through it. It reports a length supplied by
 * the caller and a position that only moves forward. Reads add the count the inner stream actually
 * returned, while writes add the requested count. Seeking, setting the position and changing the
 * length all throw, which is why CanSeek reports false.
 */
using System;
using System.IO;

namespace FolderTreeSync
{
    class CountingStream : Stream
    {
        private Stream stream;
        private long length;
        /// <summary>
        /// Bytes read or written so far, starting at 0 and independent of the inner stream's own
        /// position.
        /// </summary>
        private long position;

        public CountingStream(Stream stream, long length)
        {
            this.stream = stream;
            this.length = length;
        }

        public override bool CanRead => stream.CanRead;

        public override bool CanSeek => false;

        public override bool CanWrite => stream.CanWrite;

        public override void Flush()
        {
            stream.Flush();
        }

        /// <summary>
        /// Returns the constructor's value, even if the inner stream's length differs.
        /// </summary>
        public override long Length => length;

        public override long Position { get => position; set => throw new NotSupportedException(); }

        public override int Read(byte[] buffer, int offset, int count)
        {
            // The returned count can be less than the requested count, and is 0 at end of stream,
            // so position stays accurate.
            var max = stream.Read(buffer, offset, count);
            position += max;
            return max;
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
            stream.Write(buffer, offset, count);
            position += count;
        }

        /// <summary>
        /// Disposes the wrapped stream too, and any exception thrown while doing so is swallowed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                stream.Dispose();
            }
            catch
            {
            }
        }
    }
}
