using System;
using System.IO;

namespace CalnoRix.FSData
{
    /// <summary>
    /// Base of the per-type serializers: a field is read by first asking its length, then
    /// decoding that many bytes.
    /// </summary>
    public abstract class TypeSerializer : ITypeSerializer
    {
        protected TypeSerializer()
        {
        }

        public abstract byte[] GetBytes(object obj, IContext context);

        public abstract object GetObject(byte[] data, IContext context, int start);

        public abstract int GetFieldLength(Stream stream, IContext context);

        /// <summary>
        /// Reads one field at the stream's position and moves past it.
        /// </summary>
        public object GetObject(Stream stream, IContext context)
        {
            int length = GetFieldLength(stream, context);
            byte[] data = new byte[length];
            int read = 0;
            while (read < length)
            {
                int count = stream.Read(data, read, length - read);
                if (count <= 0)
                {
                    throw new EndOfStreamException();
                }
                read += count;
            }
            return GetObject(data, context, 0);
        }

        /// <summary>
        /// Writes the field at the stream's position.
        /// </summary>
        public void Write(Stream stream, object obj, IContext context)
        {
            byte[] data = GetBytes(obj, context);
            stream.Write(data, 0, data.Length);
        }

        /// <summary>
        /// The next bytes of the stream, leaving its position where it was.
        /// </summary>
        protected static byte[] Peek(Stream stream, int count)
        {
            long position = stream.Position;
            byte[] data = new byte[count];
            int read = stream.Read(data, 0, count);
            stream.Seek(position, SeekOrigin.Begin);
            if (read < count)
            {
                throw new EndOfStreamException();
            }
            return data;
        }
    }
}
