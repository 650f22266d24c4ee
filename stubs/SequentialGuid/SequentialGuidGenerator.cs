// Stands in for the SequentialGuid library's SequentialGuidGenerator: GUIDs whose text form sorts
// by the time they were made (the UTC ticks lead, eight random bytes follow).
using System;
using System.Security.Cryptography;
using System.Threading;

namespace SequentialGuid
{
    public sealed class SequentialGuidGenerator
    {
        private static readonly RandomNumberGenerator Random = RandomNumberGenerator.Create();
        private long _lastTicks;

        private SequentialGuidGenerator()
        {
        }

        public static SequentialGuidGenerator Instance { get; } = new SequentialGuidGenerator();

        /// <summary>
        /// A new GUID; each one made later, even within the same tick, sorts after the ones before.
        /// </summary>
        public Guid NewGuid()
        {
            long ticks, last;
            do
            {
                last = Interlocked.Read(ref _lastTicks);
                ticks = Math.Max(DateTime.UtcNow.Ticks, last + 1);
            }
            while (Interlocked.CompareExchange(ref _lastTicks, ticks, last) != last);

            var tail = new byte[8];
            lock (Random)
            {
                Random.GetBytes(tail);
            }
            return new Guid((int)(ticks >> 32), (short)(ticks >> 16), (short)ticks, tail);
        }
    }
}
