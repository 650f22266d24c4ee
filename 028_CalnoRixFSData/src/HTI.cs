/*
 * Serializes one byte per field: Convert.ToByte on write, and the byte at the given start offset
 * on read. The field length is fixed.
 */
using System;
using System.IO;
using System.Data;

namespace CalnoRix.FSData
{
    class HTI : TypeSerializer
    {
        int fixedSize = SerializationFactory.GetFixedSize(DbType.Byte);

        public HTI()
            : base()
        {
        }

        public override byte[] GetBytes(object obj, IContext context)
        {
            return new[] { Convert.ToByte(obj) };
        }

        public override object GetObject(byte[] data, IContext context, int start)
        {
            // A null or empty buffer reads as zero instead of throwing.
            if (data == null || data.Length == 0)
            {
                return (byte)0;
            }
            return data[start];
        }
        public override int GetFieldLength(Stream stream, IContext context)
        {
            return fixedSize;
        }
    }
}
