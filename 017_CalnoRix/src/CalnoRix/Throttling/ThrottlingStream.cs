using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace CalnoRix.Throttling
{
    /// <summary>
    /// Passes reads and writes to the stream it wraps; with a limit, it sleeps as needed so that
    /// no more than that many kilobytes a second go through.
    /// </summary>
    public class ThrottlingStream : Stream
    {
        private readonly Stream _baseStream;
        private readonly long _bytesPerSecond;
        private readonly Stopwatch _sinceStart = new Stopwatch();
        private long _bytesSinceStart;

        public ThrottlingStream(Stream baseStream) : this(baseStream, 0)
        {
        }

        public ThrottlingStream(Stream baseStream, long kbPerSecond)
        {
            _baseStream = baseStream;
            _bytesPerSecond = kbPerSecond * 1024;
        }

        private void Throttle(int count)
        {
            if (_bytesPerSecond <= 0 || count <= 0)
                return;

            if (!_sinceStart.IsRunning)
                _sinceStart.Start();

            _bytesSinceStart += count;
            long dueMs = _bytesSinceStart * 1000 / _bytesPerSecond;
            long waitMs = dueMs - _sinceStart.ElapsedMilliseconds;
            if (waitMs > 0)
                Thread.Sleep((int)Math.Min(waitMs, int.MaxValue));
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            int read = _baseStream.Read(buffer, offset, count);
            Throttle(read);
            return read;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            Throttle(count);
            _baseStream.Write(buffer, offset, count);
        }

        public override bool CanRead => _baseStream.CanRead;

        public override bool CanSeek => _baseStream.CanSeek;

        public override bool CanWrite => _baseStream.CanWrite;

        public override long Length => _baseStream.Length;

        public override long Position
        {
            get { return _baseStream.Position; }
            set { _baseStream.Position = value; }
        }

        public override void Flush()
        {
            _baseStream.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return _baseStream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            _baseStream.SetLength(value);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _baseStream.Dispose();
            base.Dispose(disposing);
        }
    }
}
