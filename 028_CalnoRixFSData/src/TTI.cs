/*
 * Serializes unsigned 16-bit integers with BitConverter after Convert.ToUInt16 and reads from the
 * given start offset. Every field occupies the fixed size for DbType.UInt16, so GetFieldLength
 * never reads the stream.
 */
using System;
using System.IO;
using System.Text;
using System.Data;



namespace CalnoRix.FSData
{
    class TTI : TypeSerializer
    {
        int fixedSize = SerializationFactory.GetFixedSize(DbType.UInt16);

        public TTI()
            : base()
        {
        }

        public override byte[] GetBytes(object obj, IContext context)
        {
            return BitConverter.GetBytes(Convert.ToUInt16(obj));
        }

        public override object GetObject(byte[] data, IContext context, int start)
        {
            return BitConverter.ToUInt16(data, start);
        }

        public override int GetFieldLength(Stream stream, IContext context)
        {
            return fixedSize;
        }
    }
}
